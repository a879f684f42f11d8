/*
 * Holds the three usage values that UploadClient.GetUsage reads from the server's reply.
 */
namespace Azukeru
{
    public class UsageInfo
    {
        public string USAGE_USED_CAPACITY;
        public string USAGE_FREE_SPACE;
        public string USAGE_USED_RATE;
    }
}
