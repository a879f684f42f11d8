/*
 * Checks internet reachability by sending a HEAD request to the URL stored under the
 * ConnectionCheckURL application setting. IsInternetConnected returns true as soon as any response
 * arrives. It returns false when the request raises a WebException, such as a timeout, a
 * name-resolution failure or an error status code.
 */
using System;
using System.Net;
using System.Threading;

namespace ObroLor {
    class InternetConnectedState {
        // インターネットの接続状態を確認するメソッド
        // 戻り値が true のとき接続を確認できており
        // false のとき接続を確認できていない
        public bool IsInternetConnected() {
            string url = System.Configuration.ConfigurationManager.AppSettings["ConnectionCheckURL"];

            // WebRequest オブジェクトを作成
            HttpWebRequest req = null;
            HttpWebResponse resp = null;

            try {
                // HEAD asks for headers only. The timeout is set to 20000 ms (20 s), and
                // NoCacheNoStore stops a cached reply from standing in for a live one.
                req = (HttpWebRequest)System.Net.WebRequest.Create(url);

                // 通信方法 HEAD を指定
                req.Method = "HEAD";

                // ユーザー エージェントを指定
                req.UserAgent = ".NET Framework Client";

                // タイムアウトを指定
                req.Timeout = 20000; // 10000 は 10 秒

                // キャッシュを操作
                req.CachePolicy =
                    new System.Net.Cache.RequestCachePolicy(
                        System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                req.KeepAlive = true;

                // 接続します
                resp = (HttpWebResponse)req.GetResponse();

                Console.WriteLine("通信先: " + resp.ResponseUri);

                Console.WriteLine("ステータスコード: {0}/{1}",
                    (int)resp.StatusCode, resp.StatusDescription);

                return true;
            } catch (WebException exc) {
                Console.WriteLine(exc.Status);
                Console.WriteLine(exc.Message);
                // インターネットに接続されていない場合
                return false;
            } finally {
                // 閉じる
                if (resp != null)
                    resp.Close();
            }
        }
    }
}
