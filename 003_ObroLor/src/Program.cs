/*
 * Entry point that allows only one running instance through a named mutex, then runs the
 * ActivationView form until it closes. Unhandled exceptions on the UI thread and in the app domain
 * go to one shared message box that shows the message and stack trace. The mutex is held for the
 * whole message loop and released after Application.Run returns.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System;
using System.Threading;

namespace ObroLor {
    static class Program {
        static string strAppConstName = "ObroLor";

        static Mutex mutex;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main() {
            //未処理例外ハンドラを登録する
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // Both handlers are attached before anything else, so failures during mutex setup or
            // form creation are also reported.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Application_UnhandledException);

            //ミューテックス作成
            bool createdNew;

            //CLR
            string version = RuntimeEnvironment.GetSystemVersion();
            Console.WriteLine("CLR Version: {0}", version);
            Console.WriteLine();

            //NT系(バージョン5以降)なら、strAppConstに"Global\"を付ける
            OperatingSystem os = Environment.OSVersion;
            // On NT 5 and later the Global\ prefix puts the mutex in the machine-wide namespace,
            // so instances in other user sessions also count; the name becomes Global\ObroLor.
            if ((os.Platform == PlatformID.Win32NT) && (os.Version.Major >= 5)) {
                strAppConstName = @"Global\" + strAppConstName;
            }
            //ミューテックス作成
            try {
                // Opening a mutex created by another user can be refused with
                // UnauthorizedAccessException. Both caught cases show a notice and return before
                // any message loop starts.
                mutex = new Mutex(false, strAppConstName, out createdNew);
            }
            catch (ApplicationException) {
                MessageBox.Show("MiroviaGCは別のユーザーが使用しているため実行できません。", "ObroLor",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Application.Exit();
                return;
            }
            catch (UnauthorizedAccessException) {
                MessageBox.Show("MiroviaGCは別のユーザーが使用しているため実行できません。", "ObroLor",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Application.Exit();
                return;
            }

            //二重起動制限
            if (mutex.WaitOne(0, false) == false) {
                MessageBox.Show("MiroviaGCは既に起動しています。", "ObroLor",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                Application.Exit();
                return;
            }

            //メイン
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ActivationView());

            mutex.ReleaseMutex();
            mutex.Close();
        }

        #region　例外処理

        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ShowErrorMessage(e.Exception, "Application_ThreadExceptionによる例外通知です。");
        }

        public static void Application_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ハンドルしなかった例外を処理します
            Exception ex = e.ExceptionObject as Exception;
            // ExceptionObject need not be an Exception, and in that case nothing is shown.
            if (ex != null)
            {
                ShowErrorMessage(ex, "Application_UnhandledExceptionによる例外通知です。");
            }
        }

        public static void ShowErrorMessage(Exception ex, string extraMessage)
        {
            // エラー メッセージを表示します
            MessageBox.Show(
                extraMessage +
                " \n" +
                "――――――――\n" +
                "\n" +
                "エラーが発生しました。開発元にお知らせください\n"+
                "\n"+
                "【エラー内容】\n" +
                ex.Message +
                "\n" +
                "\n" +
                "【スタックトレース】\n" +
                ex.StackTrace
                ,
                "起動エラー"
                );
        }
        #endregion
    }
}
