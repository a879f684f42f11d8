/*
 * Builds the account authorization window in code and reports whether the database already holds a
 * refresh token. On load it reads the command parameters and then reads the token, so the database
 * path and password are in place before any database access. The Authorize button passes the typed
 * code to RefreshTokenManager.InitRefreshToken with the same path and password. On success it
 * confirms with a message box and reads the token again to refresh the label. On a
 * RefreshTokenException it shows the message for the exception's error code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ObroLor.RefreshToken;

namespace ObroLor
{
    /// <summary>
    /// The account authorization screen: shows whether the database holds a refresh token and
    /// exchanges the authorization code that Google showed the user for a new one.
    /// </summary>
    class ActivationView : Form
    {
        /// <summary>
        /// Filled in by ActivationView_Load; ShowState and the Authorize handler both read
        /// dbFilePath and password from it afterwards.
        /// </summary>
        private CommandParameter commandParameter = new CommandParameter();
        private Label stateLabel;
        private Label codeLabel;
        private TextBox codeTextBox;
        private Button authorizeButton;
        private Button closeButton;

        public ActivationView()
        {
            this.stateLabel = new Label();
            this.codeLabel = new Label();
            this.codeTextBox = new TextBox();
            this.authorizeButton = new Button();
            this.closeButton = new Button();
            // Layout is suspended while every control is set up, then ResumeLayout(false) and
            // PerformLayout lay the form out once at the end.
            this.SuspendLayout();
            this.stateLabel.Location = new Point(12, 15);
            this.stateLabel.Name = "stateLabel";
            this.stateLabel.Size = new Size(400, 18);
            this.codeLabel.Location = new Point(12, 45);
            this.codeLabel.Name = "codeLabel";
            this.codeLabel.Size = new Size(400, 18);
            this.codeLabel.Text = "Googleが表示した認証コードを入力してください";
            this.codeTextBox.Location = new Point(12, 66);
            this.codeTextBox.Name = "codeTextBox";
            this.codeTextBox.Size = new Size(400, 19);
            this.codeTextBox.TabIndex = 0;
            this.authorizeButton.Location = new Point(231, 100);
            this.authorizeButton.Name = "authorizeButton";
            this.authorizeButton.Size = new Size(90, 28);
            this.authorizeButton.TabIndex = 1;
            this.authorizeButton.Text = "認証";
            this.authorizeButton.Click += new EventHandler(this.authorizeButton_Click);
            this.closeButton.Location = new Point(327, 100);
            this.closeButton.Name = "closeButton";
            this.closeButton.Size = new Size(85, 28);
            this.closeButton.TabIndex = 2;
            this.closeButton.Text = "閉じる";
            this.closeButton.Click += new EventHandler(this.closeButton_Click);
            // Pressing Enter in the code box runs authorizeButton_Click.
            this.AcceptButton = this.authorizeButton;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ClientSize = new Size(424, 140);
            this.Controls.Add(this.stateLabel);
            this.Controls.Add(this.codeLabel);
            this.Controls.Add(this.codeTextBox);
            this.Controls.Add(this.authorizeButton);
            this.Controls.Add(this.closeButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ActivationView";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Gmail連絡先 アカウント認証";
            this.Load += new EventHandler(this.ActivationView_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ActivationView_Load(object sender, EventArgs e)
        {
            // Must come before ShowState, which opens the database with the path and password read
            // here.
            commandParameter.GetCommandParameter();
            ShowState();
        }

        private void ShowState()
        {
            // A new accessor is opened and closed on each call, so the read after authorization
            // sees the token that was just stored.
            RefreshTokenAccessor accessor = new RefreshTokenAccessor();
            accessor.Open(commandParameter.dbFilePath, commandParameter.password);
            string refreshToken = accessor.GetRefreshToken();
            accessor.Close();

            // Only null counts as unauthorized; any returned string, even an empty one, shows the
            // authorized text.
            this.stateLabel.Text = (refreshToken != null) ? "Googleアカウントは認証済みです。" : "Googleアカウントは認証されていません。";
        }

        private void authorizeButton_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the token exchange; both branches reset it before showing a
            // dialog.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The code is passed exactly as typed, without trimming.
                new RefreshTokenManager().InitRefreshToken(commandParameter.dbFilePath, commandParameter.password, this.codeTextBox.Text);
                this.Cursor = Cursors.Default;
                MessageBox.Show("Googleアカウントを認証しました。", "認証完了", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Reads the database again so the label switches to the authorized text.
                ShowState();
            }
            catch (RefreshTokenException ex)
            {
                this.Cursor = Cursors.Default;
                // The exception's error code selects the message that is shown.
                MessageOutput.ShowMessage(ex.getErrorCode(), 0, 0);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
