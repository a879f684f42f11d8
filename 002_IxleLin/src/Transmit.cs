using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace IxleLin
{
    /// <summary>
    /// The transfer dialog. It takes Connection's parameters from the command line
    /// (/u USER /p PASSWORD /t TOKEN /m Lead|Contact /a Account|NoAccount /f CARDS.csv, or /c for
    /// the connection check) and runs the Connection on a worker thread; Connection's calls
    /// reach the form on its UI thread.
    /// </summary>
    public class Transmit : Form
    {
        private Label statusLabel;
        private ProgressBar progressBar;
        private Button button;
        private Connection connection = new Connection();
        private Thread worker;
        private volatile bool stopping;

        public Transmit()
        {
            this.statusLabel = new Label();
            this.progressBar = new ProgressBar();
            this.button = new Button();
            this.SuspendLayout();
            this.statusLabel.AutoEllipsis = true;
            this.statusLabel.Location = new Point(12, 15);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(360, 18);
            this.progressBar.Location = new Point(12, 40);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(360, 25);
            this.button.Location = new Point(272, 76);
            this.button.Name = "button";
            this.button.Size = new Size(100, 30);
            this.button.Text = "中止";
            this.button.Click += new EventHandler(this.button_Click);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(384, 118);
            this.ControlBox = false;
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.button);
            this.Name = "Transmit";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Salesforce データ転送";
            this.Shown += new EventHandler(this.Transmit_Shown);
            this.ResumeLayout(false);
        }

        private void Transmit_Shown(object sender, EventArgs e)
        {
            bool check = false;
            string[] args = Environment.GetCommandLineArgs();
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "/c")
                {
                    check = true;
                }
                else if (i + 1 < args.Length)
                {
                    switch (args[i])
                    {
                        case "/u": connection.UserName = args[++i]; break;
                        case "/p": connection.UserPassword = args[++i]; break;
                        case "/t": connection.UserSecuToken = args[++i]; break;
                        case "/m": connection.IsLeadContact = args[++i]; break;
                        case "/a": connection.IsCreateAccount = args[++i]; break;
                        case "/f": connection.FilePath = args[++i]; break;
                    }
                }
            }
            connection.transmit = this;

            worker = new Thread(() =>
            {
                if (check)
                {
                    connection.CheckSFSconnect();
                    TransmitClose();
                }
                else
                {
                    connection.GetParameter();
                }
            });
            worker.IsBackground = true;
            worker.Start();
        }

        private void button_Click(object sender, EventArgs e)
        {
            connection.EndDisConnection();
        }

        private void OnUIThread(MethodInvoker action)
        {
            if (stopping && this.InvokeRequired)
            {
                // After 中止 the worker closes the dialog at its next report, between its calls,
                // and waits there for the process to end.
                this.Invoke((MethodInvoker)(() => this.Close()));
                Thread.Sleep(Timeout.Infinite);
            }
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
            {
                // the dialog was closed while the worker still reports
            }
        }

        public void SetText(string text)
        {
            OnUIThread(() => this.statusLabel.Text = text);
        }

        /// <summary>
        /// Shows the message; its code becomes the exit code of the process.
        /// </summary>
        public void ShowErrorMessage(int code, string message)
        {
            Environment.ExitCode = code;
            OnUIThread(() => MessageBox.Show(this, message, "エラー", MessageBoxButtons.OK, MessageBoxIcon.Exclamation));
        }

        public void GetDataSize(UInt32 size)
        {
            OnUIThread(() => this.progressBar.Maximum = (int)size);
        }

        public void GetTransmitDataSize(UInt32 size)
        {
            OnUIThread(() => this.progressBar.Value = (int)size);
        }

        public void SetButtonText(string text)
        {
            OnUIThread(() => this.button.Text = text);
        }

        public void TransmitClose()
        {
            if (!this.InvokeRequired && worker.IsAlive)
            {
                // 中止 hides the dialog; the worker closes it when it is out of its current call.
                stopping = true;
                this.Hide();
                return;
            }
            OnUIThread(() => this.Close());
        }
    }
}
