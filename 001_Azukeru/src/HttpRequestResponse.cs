namespace Azukeru
{
    /// <summary>
    /// Values carried into the requests: the session and the folder that the next folder
    /// creation or upload goes to.
    /// </summary>
    public class HttpRequestResponse
    {
        public string HTTP_SESSION_ID;
        public string HTTP_FILE_ID;
    }
}
