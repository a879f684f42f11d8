/*
 * Holds negative integer codes that report log-output outcomes and image-read or access errors.
 */
namespace ObroLor
{
    class OutputCode
    {
        /* ログ出力に関する定数 */
        public const int OUTPUT_FINISH = -1;
        public const int OUTPUT_NONE_EXIST = -2;      //出力対象が存在しない
        public const int OUTPUT_CLOSE_CONFIRM = -3;
        public const int ERROR_IMAGE_FILE_READ = -4;
        public const int ERROR_ACCESS_DENIED = -5;
    }
}
