/*
 * Starts the Windows Forms message loop with visual styles on, and runs a Transmit form as the
 * main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace IxleLin
{
    class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Application.Run(new Transmit());
        }
    }
}
