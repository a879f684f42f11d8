/*
 * A value type grouping fileID, filePath and thumbURL for one file.
 */
namespace Azukeru
{
    public struct FileList
    {
        public string fileID;
        public string filePath;
        public string thumbURL;
    }
}
