/*
 * Exchanges an OAuth authorization code for a refresh token and stores it in the database.
 * InitRefreshToken builds a form-encoded POST body from the code and fixed client settings and
 * sends it to the URL in the TokenURL app setting. It then parses the JSON reply and writes
 * refresh_token through RefreshTokenAccessor, which must be opened with the database path and
 * password before the write. Each step is logged. The two native imports, which hand a token to
 * LibYmGC or test one through it, are not called here.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace ObroLor.RefreshToken
{
    class RefreshTokenManager
    {
        // リフレッシュトークンの取得に必要な情報
        // 詳しくは https://developers.google.com/accounts/docs/OAuth2InstalledApp?hl=ja#offline 参照
        private const String CLIENT_ID = "<CLIENT_ID>";
        private const String CLIENT_SECRET = "<CLIENT_SECRET>";
        private const String REDIRECT_URI = "urn:ietf:wg:oauth:2.0:oob";

        /*
         * リフレッシュトークンをDLLへ直接渡す
         *    - 設定された、リフレッシュトークンを直接DLLへ渡す
         *      値（リフレッシュトークン）そのものを渡す
         */
        [DllImport("LibYmGC.dll", EntryPoint = "SetRefreshTokenDirect", CallingConvention = CallingConvention.Cdecl)]        
        public static extern void SetRefreshTokenDirect(String refreshToken);
        /*
         * リフレッシュトークンをDLLへ渡し、アクセストークン取得処理を行う
         *    - DLLへ渡し、アクセストークン取得処理（GMail API）を行うと
         *      リフレッシュトークンは無効となる事に注意
         */
        [DllImport("LibYmGC.dll", EntryPoint = "TestRefreshTokenDirect", CallingConvention = CallingConvention.Cdecl)]
        public static extern int TestRefreshTokenDirect(byte[] accountName);

        /**
         * リフレッシュトークンの初期化を行う
         * @see https://developers.google.com/accounts/docs/OAuth2InstalledApp?hl=ja#handlingtheresponse
         * @see https://developers.google.com/accounts/docs/OAuth2InstalledApp?hl=ja#exchangetoken
         */
        public void InitRefreshToken(String dbPath, String password, String code)
        {
            Log.ILogWriter log = Log.LogWriterFactory.GetInstance(dbPath);
            log.AddLog("RefreshTokenManager", "InitRefreshToken", "start");

            // トークン取得URL
            String url = System.Configuration.ConfigurationManager.AppSettings["TokenURL"];

            /* リクエストパラメーターの組み立て */
            StringBuilder postDataBuilder = new StringBuilder();
            // Each value is URL-encoded through encode so reserved characters in it cannot break
            // the field boundaries. The fixed grant_type needs no encoding.
            postDataBuilder.Append("code=");            
            postDataBuilder.Append(encode(code));
            postDataBuilder.Append("&");
            postDataBuilder.Append("client_id=");
            postDataBuilder.Append(encode(CLIENT_ID));
            postDataBuilder.Append("&");
            postDataBuilder.Append("client_secret=");
            postDataBuilder.Append(encode(CLIENT_SECRET));
            postDataBuilder.Append("&");
            postDataBuilder.Append("redirect_uri=");           
            postDataBuilder.Append(encode(REDIRECT_URI));
            postDataBuilder.Append("&");
            postDataBuilder.Append("grant_type=authorization_code");
            
            /* トークン取得リクエスト */
            System.Net.WebClient w = new System.Net.WebClient();
            log.AddLog("RefreshTokenManager", "InitRefreshToken", "new WebClient()");

            w.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
          
            // The accessor is created before the request so the catch and finally blocks can close
            // it whichever step fails.
            RefreshTokenAccessor acc = new RefreshTokenAccessor();
            log.AddLog("RefreshTokenManager", "InitRefreshToken", "new RefreshTokenAccessor()");
            
            try
            {
                // UploadString throws WebException for network failures and HTTP error statuses,
                // which the catch below maps to error codes.
                String response = w.UploadString(url, postDataBuilder.ToString());
                log.AddLog("RefreshTokenManager", "InitRefreshToken", "UploadString");
                
                dynamic json = Codeplex.Data.DynamicJson.Parse(response);
                log.AddLog("RefreshTokenManager", "InitRefreshToken", "DynamicJson.Parse");

                //json.refresh_token の値をDBに格納する
                string refresh_token = json.refresh_token;

                log.AddLog("RefreshTokenManager", "InitRefreshToken", "json.refresh_token");
                
                // A null or empty refresh_token counts as an authentication failure. Being a
                // RefreshTokenException rather than a WebException, it leaves through finally
                // only.
                if (refresh_token == null)
                {
                    log.AddLog("RefreshTokenManager", "InitRefreshToken", "Exception 1");
                    throw new RefreshTokenException(RefreshTokenException.ERROR_AUTHENTICATION_FAILED);
                }
                if (refresh_token.Length == 0)
                {
                    log.AddLog("RefreshTokenManager", "InitRefreshToken", "Exception 2");
                    throw new RefreshTokenException(RefreshTokenException.ERROR_AUTHENTICATION_FAILED);
                }

                // The accessor is opened and written only after the token passes both checks, so a
                // rejected reply writes nothing.
                acc.Open(dbPath, password);
                acc.SetRefreshToken(refresh_token);
                acc.Close();
            }
            catch (System.Net.WebException we)
            {
                acc.Close();
                // ProtocolError means the server answered with an error status, which maps to
                // ERROR_AUTHENTICATION_FAILED. Other statuses, such as timeouts or name-resolution
                // failures, map to ERROR_INTERNET_CONNECTION.
                if (we.Status == System.Net.WebExceptionStatus.ProtocolError)
                {
                    log.AddLog("RefreshTokenManager", "InitRefreshToken", "Exception 3");
                    throw new RefreshTokenException(RefreshTokenException.ERROR_AUTHENTICATION_FAILED);
                }
                else
                {
                    log.AddLog("RefreshTokenManager", "InitRefreshToken", "Exception 4");
                    // Exceptions other than WebException, such as a JSON parse error or a database
                    // error, pass through unchanged.
                    throw new RefreshTokenException(RefreshTokenException.ERROR_INTERNET_CONNECTION);
                }
            }
            finally
            {
                // A database error after Open would otherwise leave the shared connection open.
                acc.Close();
            }

        }

        private string encode(string str)
        {

            // HttpUtility.UrlEncode turns spaces into '+', which form-encoded bodies accept.
            return System.Web.HttpUtility.UrlEncode(str);
        }
    }
}
