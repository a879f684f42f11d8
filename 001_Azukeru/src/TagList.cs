/*
 * A value type pairing a tag's tagName with its useTime string.
 */
namespace Azukeru
{
    public struct TagList
    {
        public string tagName;
        public string useTime;
    }
}
