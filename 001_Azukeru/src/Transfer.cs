/*
 * Runs a caller-supplied DoWork handler on a BackgroundWorker behind a fixed-size progress dialog
 * that has no control box. The constructor wires up the handler. Once the form is shown, the
 * worker starts with an ArrayList holding the file array at index 0 and the tag array at index 1.
 * Progress reports move the bar and set the count label. Completion stores Result or Error, picks
 * the DialogResult and closes the form.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Azukeru
{
    public class Transfer:Form
    {
        private Object filesArgument = null;
        private Object tagsArgument  = null;
        private Object _result;
        private Exception _error;
        private IContainer components;
        private ProgressBar progressBar2;
        private Button stopButton;
        private Label transCountLabel;
        private BackgroundWorker backgroundWorker;

        public Transfer(DoWorkEventHandler doWork,
                        string[] files, string[] tags)
        {
            this.InitializeComponent();
            this.filesArgument = files;
            this.tagsArgument  = tags;

            this.backgroundWorker.DoWork += doWork;
            // The label starts at 0/N for N files, and a null file array shows 0/0.
            this.transCountLabel.Text = "0/" + (files == null ? 0 : files.Length);
        }

        public Transfer(DoWorkEventHandler doWorkHandler)
            : this(doWorkHandler, null, null)
        {
        }

        private void Transfer_Shown(object sender, EventArgs e)
        {
            // Starting in Shown means progress and completion events arrive after the dialog is on
            // screen.
            this.backgroundWorker.RunWorkerAsync(new ArrayList()
                {
                    this.filesArgument,
                    this.tagsArgument
                });
        }

        private void stopButton_Click(object sender, EventArgs e)
        {
            // Disabling first stops repeat clicks; cancellation only takes effect if the DoWork
            // handler checks CancellationPending.
            this.stopButton.Enabled = false;
            this.backgroundWorker.CancelAsync();
            this.Close();
        }

        public Object              Result           { get { return _result;              }}
        public Exception           Error            { get { return _error;               }}
        public BackgroundWorker    BackgroundWorker { get { return backgroundWorker;     }}

        private void backgroundWorker_ProgressChanged
            (object sender, ProgressChangedEventArgs e)
        {
            // Out-of-range percentages are clamped, so a report of 120 on the default 0–100 bar
            // shows 100.
            if(e.ProgressPercentage < this.progressBar2.Minimum)
                this.progressBar2.Value = this.progressBar2.Minimum;
            else if(this.progressBar2.Maximum < e.ProgressPercentage)
                this.progressBar2.Value = this.progressBar2.Maximum;
            else
                this.progressBar2.Value = e.ProgressPercentage;

            // UserState must be a string such as 3/10, or the cast fails.
            this.transCountLabel.Text = (String)e.UserState;
        }

        private void backgroundWorker_RunWorkerCompleted
            (object sender, RunWorkerCompletedEventArgs e)
        {
            // An error takes precedence over cancellation: it is printed, kept in Error and ends
            // with Abort; Result is set only on success.
            if(e.Error != null)
            {
                Console.WriteLine("エラーが発生しました。\n\n" + e.Error.Message);
                _error = e.Error;
                this.DialogResult = DialogResult.Abort;
            }
            else if(e.Cancelled)
            {
                this.DialogResult =  DialogResult.Cancel;
            }
            else
            {
                this._result = e.Result;
                this.DialogResult = DialogResult.OK;
            }
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(Transfer));
            this.progressBar2 = new System.Windows.Forms.ProgressBar();
            this.stopButton = new System.Windows.Forms.Button();
            this.transCountLabel = new System.Windows.Forms.Label();
            this.backgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // progressBar2
            // 
            this.progressBar2.Location = new System.Drawing.Point(12, 42);
            this.progressBar2.Name = "progressBar2";
            this.progressBar2.Size = new System.Drawing.Size(360, 32);
            this.progressBar2.TabIndex = 0;
            // 
            // stopButton
            // 
            this.stopButton.Location = new System.Drawing.Point(272, 80);
            this.stopButton.Name = "stopButton";
            this.stopButton.Size = new System.Drawing.Size(100, 30);
            this.stopButton.TabIndex = 1;
            this.stopButton.Text = "中止";
            this.stopButton.UseVisualStyleBackColor = false;
            this.stopButton.Click += new System.EventHandler(this.stopButton_Click);
            // 
            // transCountLabel
            // 
            this.transCountLabel.AutoEllipsis = true;
            this.transCountLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular,
                                                                System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.transCountLabel.Location = new System.Drawing.Point(13, 24);
            this.transCountLabel.Name = "transCountLabel";
            this.transCountLabel.Size = new System.Drawing.Size(359, 14);
            this.transCountLabel.TabIndex = 2;
            this.transCountLabel.Text = "件数";
            // 
            // backgroundWorker
            // 
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation  = true;
            this.backgroundWorker.ProgressChanged +=
                new ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
            this.backgroundWorker.RunWorkerCompleted +=
                new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            // 
            // Transfer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 122);
            this.ControlBox = false;
            this.Controls.Add(this.transCountLabel);
            this.Controls.Add(this.stopButton);
            this.Controls.Add(this.progressBar2);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(400, 160);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 160);
            this.Name = "Transfer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "転送中";
            this.Shown += new System.EventHandler(this.Transfer_Shown);
            this.ResumeLayout(false);

        }
    }
}
