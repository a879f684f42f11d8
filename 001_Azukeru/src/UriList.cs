using System.Configuration;

namespace Azukeru
{
    public class UriList
    {
        public static string defaultFolderName = "あずけ～る転送";

        public string serverURL;

        /// <summary>
        /// Each /s service flag has its address in App.config as serverURL0, serverURL1, ...
        /// </summary>
        public UriList(int serviceFlag)
        {
            serverURL = ConfigurationManager.AppSettings["serverURL" + serviceFlag];
        }
    }
}
