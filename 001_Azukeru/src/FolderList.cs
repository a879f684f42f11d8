/*
 * A value type grouping fileID, filePath, folderName and thumbURL for one folder.
 */
namespace Azukeru
{
    public struct FolderList
    {
        public string fileID;
        public string filePath;
        public string folderName;
        public string thumbURL;
    }
}
