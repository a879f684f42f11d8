namespace Azukeru
{
    /// <summary>
    /// Result codes of every step; they end in MessageOutput and become the exit code.
    /// </summary>
    public class StateList
    {
        public const int SUCCESS = 0;
        public const int INVALID_COMMAND_PARAM = 1;
        public const int NETWORK_ERROR = 2;
        public const int LOGIN_FAILED = 3;
        public const int SESSION_ERROR = 4;
        public const int SERVER_ERROR = 5;
        public const int FILE_NOT_FOUND = 6;
        public const int CAPACITY_OVER = 7;
        public const int FOLDER_EXIST = 8;
        public const int FOLDER_NAME_EMPTY = 9;
        public const int TAG_INVALID = 10;
        public const int TAG_NONE_CHECK = 11;
    }
}
