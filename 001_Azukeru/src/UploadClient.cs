/*
 * Each public call builds form fields and passes them to Request. Request adds the session ID,
 * posts to serverURL plus the command name and maps HTTP failures to StateList codes. Login stores
 * the returned session_id in the shared HttpRequestResponse, so it must succeed before the other
 * calls carry a valid session. CreateFolder and FileUpload read the target folder from the same
 * object's HTTP_FILE_ID, which callers set first. Short XML replies are read with ReadValue, and
 * nothing is logged until SetLogPath has been called.
 */
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace Azukeru
{
    /// <summary>
    /// Talks to the storage service at UriList.serverURL. Every call returns a StateList code,
    /// and the listings it loads stay in FoderListResponseBody and TagListResponseBody.
    /// </summary>
    public class UploadClient
    {
        HttpRequestResponse requestResponse = new HttpRequestResponse();
        UsageInfo usageInfo = new UsageInfo();
        /// <summary>
        /// Set once by the constructor; serviceFlag picks the serverURL entry, and every request
        /// goes to that address.
        /// </summary>
        UriList uriList;
        /// <summary>
        /// Null until SetLogPath is called; Request writes no log lines before then.
        /// </summary>
        LogWriter logWriter;

        /// <summary>
        /// Bound straight to Request's out parameter, which sets it to null first, so a failed
        /// listing leaves null rather than the previous reply.
        /// </summary>
        public string FoderListResponseBody;
        public string TagListResponseBody;

        public UploadClient(int serviceFlag)
        {
            uriList = new UriList(serviceFlag);
        }

        public HttpRequestResponse GetInstance_HttpRequestResponse()
        {
            return requestResponse;
        }

        public UsageInfo GetInstance_UsageInfo()
        {
            return usageInfo;
        }

        public void SetLogPath(string csvPath)
        {
            logWriter = new LogWriter(csvPath, "uploadLog.txt");
        }

        public int Login(string id, string password)
        {
            string body;
            int ret = Request("login", new NameValueCollection { { "id", id }, { "password", password } }, null, out body);
            // A refused login arrives as HTTP 401, which Request reports as SESSION_ERROR; here it
            // means wrong credentials.
            if (ret == StateList.SESSION_ERROR)
            {
                return StateList.LOGIN_FAILED;
            }
            if (ret == StateList.SUCCESS)
            {
                requestResponse.HTTP_SESSION_ID = ReadValue(body, "session_id");
            }
            return ret;
        }

        public int LoginCheck()
        {
            string body;
            return Request("logincheck", new NameValueCollection(), null, out body);
        }

        public int Logout()
        {
            string body;
            return Request("logout", new NameValueCollection(), null, out body);
        }

        public int GetUsage()
        {
            string body;
            int ret = Request("usage", new NameValueCollection(), null, out body);
            if (ret == StateList.SUCCESS)
            {
                usageInfo.USAGE_USED_CAPACITY = ReadValue(body, "used_capacity");
                usageInfo.USAGE_FREE_SPACE = ReadValue(body, "free_space");
                usageInfo.USAGE_USED_RATE = ReadValue(body, "used_rate");
            }
            return ret;
        }

        /// <summary>
        /// top lists the root; otherwise the folder fileID is listed.
        /// </summary>
        public int GetFolderList(bool top, string fileID, string type)
        {
            NameValueCollection values = new NameValueCollection { { "type", type } };
            // For example, top true sends top=1 with no file_id, while top false with fileID "12"
            // sends file_id=12.
            values.Add(top ? "top" : "file_id", top ? "1" : fileID);
            return Request("folderlist", values, null, out FoderListResponseBody);
        }

        /// <summary>
        /// Creates the folder in HTTP_FILE_ID.
        /// </summary>
        public int CreateFolder(string folderName)
        {
            string body;
            return Request("createfolder", new NameValueCollection { { "file_id", requestResponse.HTTP_FILE_ID }, { "folder_name", folderName } }, null, out body);
        }

        public int GetTagList()
        {
            return Request("taglist", new NameValueCollection(), null, out TagListResponseBody);
        }

        /// <summary>
        /// Uploads the file into HTTP_FILE_ID with the tags.
        /// </summary>
        public int FileUpload(string filePath, string[] tags)
        {
            // A missing local file is reported without contacting the server or writing a log
            // line.
            if (!File.Exists(filePath))
            {
                return StateList.FILE_NOT_FOUND;
            }
            string body;
            // Tags go as one field joined by newlines, so {"a","b"} becomes "a\nb".
            return Request("upload", new NameValueCollection { { "file_id", requestResponse.HTTP_FILE_ID }, { "tags", string.Join("\n", tags) } }, filePath, out body);
        }

        int Request(string command, NameValueCollection values, string filePath, out string body)
        {
            body = null;
            // Every request carries the stored session_id, which is null before Login succeeds;
            // the collection is changed in place, so each caller passes a fresh one.
            values.Add("session_id", requestResponse.HTTP_SESSION_ID);
            string url = uriList.serverURL + "/" + command;
            if (logWriter != null)
            {
                logWriter.AddLog(url);
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    if (filePath == null)
                    {
                        // Without a file the fields are POSTed as a form, and the reply bytes are
                        // decoded as UTF-8.
                        body = Encoding.UTF8.GetString(client.UploadValues(url, values));
                    }
                    else
                    {
                        // With a file the fields travel in the query string and the file is sent
                        // as the multipart body.
                        client.QueryString = values;
                        body = Encoding.UTF8.GetString(client.UploadFile(url, filePath));
                    }
                }
                // Any reply that raises no exception counts as success; the body is not checked
                // here.
                return StateList.SUCCESS;
            }
            catch (WebException e)
            {
                // No HTTP response, as when the host cannot be reached, leaves NETWORK_ERROR.
                HttpWebResponse response = e.Response as HttpWebResponse;
                int ret = StateList.NETWORK_ERROR;
                if (response != null)
                {
                    switch ((int)response.StatusCode)
                    {
                        case 401: ret = StateList.SESSION_ERROR; break;
                        case 409: ret = StateList.FOLDER_EXIST; break;
                        case 507: ret = StateList.CAPACITY_OVER; break;
                        default: ret = StateList.SERVER_ERROR; break;
                    }
                }
                if (logWriter != null)
                {
                    logWriter.AddLog(e.Message);
                }
                return ret;
            }
        }

        /// <summary>
        /// Returns the text of the first element with that name anywhere in the reply; malformed
        /// XML throws XmlException and a missing element throws NullReferenceException, neither
        /// caught here.
        /// </summary>
        static string ReadValue(string body, string name)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(body);
            return xmldoc.GetElementsByTagName(name)[0].InnerText;
        }
    }
}
