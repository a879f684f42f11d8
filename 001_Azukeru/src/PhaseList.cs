namespace Azukeru
{
    /// <summary>
    /// The step a result code comes from; it names the message title.
    /// </summary>
    public class PhaseList
    {
        public const int LOGIN = 0;
        public const int FOLDER_LIST = 1;
        public const int CREATE_FOLDER = 2;
        public const int TAG = 3;
        public const int UPLOAD = 4;
    }
}
