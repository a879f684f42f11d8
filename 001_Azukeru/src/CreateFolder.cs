/*
 * A modal dialog reads a folder name and asks the server to create that folder inside the folder
 * whose ID is on top of the owner's stackFileID. On 作成 it trims the name and refuses an empty one
 * with a message. It then has the owner re-authenticate, points the shared HttpRequestResponse at
 * the current folder and calls UploadClient.CreateFolder. A failing server code is shown and the
 * dialog stays open, while a failed Authenticate returns with no message from this dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Azukeru
{
    /// <summary>
    /// Asks for a folder name and creates it in the owner's current folder. It closes with OK
    /// only when the folder was created.
    /// </summary>
    public class CreateFolder : Form
    {
        private Label folderNameLabel;
        private TextBox folderNameTextBox;
        private Button okButton;
        private Button cancelButton;
        private MessageOutput messageOutput = new MessageOutput();

        public CreateFolder()
        {
            this.folderNameLabel = new Label();
            this.folderNameTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.folderNameLabel.AutoSize = true;
            this.folderNameLabel.Location = new Point(12, 15);
            this.folderNameLabel.Text = "フォルダ名";
            this.folderNameTextBox.Location = new Point(12, 33);
            this.folderNameTextBox.Name = "folderNameTextBox";
            this.folderNameTextBox.Size = new Size(360, 19);
            this.folderNameTextBox.TabIndex = 0;
            // okButton has no DialogResult of its own, so pressing it never closes the dialog by
            // itself; only okButton_Click decides, after the server call succeeds.
            this.okButton.Location = new Point(216, 65);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(75, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "作成";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // Cancel closes the dialog with DialogResult.Cancel and runs no code of this class.
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new Point(297, 65);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "キャンセル";
            // Enter runs okButton_Click and Esc acts as the cancel button.
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new Size(384, 100);
            this.Controls.Add(this.folderNameLabel);
            this.Controls.Add(this.folderNameTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CreateFolder";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "新規フォルダ作成";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            string folderName = this.folderNameTextBox.Text.Trim();
            if (folderName == "")
            {
                this.messageOutput.Message(StateList.FOLDER_NAME_EMPTY, PhaseList.CREATE_FOLDER);
                return;
            }

            // The dialog must be shown with the Main form as Owner; a null Owner fails at the
            // Authenticate call with NullReferenceException.
            Main owner = (Main)this.Owner;
            int ret = owner.Authenticate();
            if (ret != StateList.SUCCESS)
            {
                return;
            }

            UploadClient uploadClient = owner.GetInstance_UploadClient();
            // The stack top is the folder being viewed, so with the root and then folder A pushed,
            // the new folder goes into A; an empty stack makes Peek throw
            // InvalidOperationException.
            uploadClient.GetInstance_HttpRequestResponse().HTTP_FILE_ID = owner.stackFileID.Peek();
            ret = uploadClient.CreateFolder(folderName);
            if (ret != StateList.SUCCESS)
            {
                this.messageOutput.Message(ret, PhaseList.CREATE_FOLDER);
                return;
            }

            // OK is what the caller gets back from ShowDialog only when the server reported
            // success.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
