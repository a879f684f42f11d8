/*
 * An exception that carries one of the integer status codes declared here, read back through
 * getErrorCode. The constructor stores any integer without checking it against the list and passes
 * no message to the base exception. RefreshTokenManager throws it with ERROR_AUTHENTICATION_FAILED
 * or ERROR_INTERNET_CONNECTION.
 */
using System;

namespace ObroLor.RefreshToken
{
    class RefreshTokenException : System.Exception
    {
        public const int SUCCESS = 0;
        public const int ERROR_INTERNET_CONNECTION = 1;
        public const int ERROR_MEMORY = 2;
        public const int PAUSED = 3;
        public const int ERROR_FILE_WRITE = 4;
        public const int ERROR_AUTHENTICATION_FAILED = 5;
        public const int ERROR_UNKNOWN_RESPONSE = 6;
        public const int ERROR_TEMPORARY_ERROR = 7;
        public const int ERROR_PICASA_QUOTA_EXCEEDED = 8;
        public const int NOT_FOUND = 9;
        public const int LOCKED = 10;
        public const int INVAILED_PARAM = 11;
        public const int ERROR_API_CALL_COUNT = 12;
        public const int PHOTO_LIMIT_REACHED = 13;
        public const int ERROR_FILE_READ = 14;
        public const int ERROR_CARDS_NUMBER_OVER = 15;
        public const int ERROR_CONTACTS_QUOTA_EXCEEDED = 16;

        public const int ERROR_INTERNET_CONNECTION_NON_RESPONSE = 17;

        private int errorCode;

        public RefreshTokenException(int errorCode)
        {
            this.errorCode = errorCode;
        }
        public int getErrorCode()
        {
            return errorCode;
        }


    }
}
