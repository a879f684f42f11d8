/*
 * Prepares a GmailLog folder beside the given database file and passes its path to the native
 * YMGC_InitLog. Start first deletes every file directly inside that folder. It does nothing if the
 * folder is absent, and it throws from Substring when the path has no backslash.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace ObroLor
{
    public class QueryLog
    {
        [DllImport("LibYmGC.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void YMGC_InitLog(String dir);

        public static void Start(String dbPath)
        {
            int dbPathLast = dbPath.LastIndexOf('\\');
            string dbPathFolder = dbPath.Substring(0, dbPathLast);

            /* GmailLogフォルダへパスを再設定 */
            dbPathFolder = dbPathFolder + "\\GmailLog\\";

            if (Directory.Exists(dbPathFolder))
            {
                /* GmailLogフォルダ内のファイル配列を取得 */
                string[] items = Directory.GetFiles(dbPathFolder);
                foreach (string item in items)
                {
                    //対象ファイルが存在すれば、一旦削除する
                    Console.WriteLine(item);

                    // ファイルを削除する
                    File.Delete(item);
                }
                //YMGC_Initへ送る
                YMGC_InitLog(dbPathFolder);
            }
        }
    }
}
