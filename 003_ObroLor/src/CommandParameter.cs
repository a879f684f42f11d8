/*
 * Fills public fields from the process's command-line arguments: a database file path, a password,
 * an output width and height, and an account-change flag. The fields keep their defaults (null
 * path, empty password, zeros, false) until GetCommandParameter runs. That method then logs each
 * value to the console except the password.
 */
using System;

namespace ObroLor {
    //コマンド引数
    public class CommandParameter {
        public string dbFilePath;
        public string password = "";
        public int screenX; //VG8.20対応,.sisの出力解像度設定用
        public int screenY; //VG8.20対応,.sisの出力解像度設定用
        public bool accountChangeFlag; //ログイン画面からのアカウント変更要求用

        //コマンド引数の取得
        public void GetCommandParameter() {
            Console.WriteLine ("CommandParameter.cs - GetCommandParameter()");
            string[] cmdLine = Environment.GetCommandLineArgs ();
            // Index 0, the executable path, is scanned too. A switch takes the next argument as
            // its value, and if a switch appears more than once, its last value is kept.
            for (int i = 0; i < cmdLine.Length; i++) {
                switch (cmdLine [i]) {
                case "/d":
                    if (i + 1 < cmdLine.Length) dbFilePath = cmdLine [i + 1];
                    //DBファイルのフルパス
                    break;
                case "/x":
                    // int.Parse throws on a value that is not an integer, such as "/x abc".
                    if (i + 1 < cmdLine.Length) screenX = int.Parse (cmdLine [i + 1]);
                    break;
                case "/y":
                    if (i + 1 < cmdLine.Length) screenY = int.Parse (cmdLine [i + 1]);
                    break;
                case "/ca":
                    accountChangeFlag = true;
                    break;
                case "/p":
                    if (i + 1 < cmdLine.Length) password = (cmdLine [i + 1]);
                    break;
                }
            }
            Console.WriteLine ("コマンド引数");
            Console.WriteLine ("/d: {0}", dbFilePath);
            Console.WriteLine ("/x: {0}", screenX); //VG8.20対応
            Console.WriteLine ("/y: {0}", screenY); //VG8.20対応
            Console.WriteLine ("/ca: {0}", accountChangeFlag); //ログイン画面からのアカウント変更要求
            Console.WriteLine ();
        }
    }
}
