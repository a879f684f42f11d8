namespace Azukeru
{
    partial class Main
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label usedCapacityLabel;
        private System.Windows.Forms.Label freeSpaceLabel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button transferButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ListView folderListView;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.ListView uploadFileListView;
        private System.Windows.Forms.TextBox tagTextBox;
        private System.Windows.Forms.Label tagDescriptionLabel;
        private System.Windows.Forms.Label tagLabel;
        private System.Windows.Forms.Button tagHistoryButton;
        private System.Windows.Forms.Button createFolderButton;
        private System.Windows.Forms.Button backButton;
        private System.Windows.Forms.ImageList uploadFileImageList;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ImageList folderImageList;

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.usedCapacityLabel = new System.Windows.Forms.Label();
            this.freeSpaceLabel = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.transferButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.backButton = new System.Windows.Forms.Button();
            this.createFolderButton = new System.Windows.Forms.Button();
            this.folderListView = new System.Windows.Forms.ListView();
            this.folderImageList = new System.Windows.Forms.ImageList(this.components);
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.tagHistoryButton = new System.Windows.Forms.Button();
            this.tagLabel = new System.Windows.Forms.Label();
            this.tagDescriptionLabel = new System.Windows.Forms.Label();
            this.tagTextBox = new System.Windows.Forms.TextBox();
            this.uploadFileListView = new System.Windows.Forms.ListView();
            this.uploadFileImageList = new System.Windows.Forms.ImageList(this.components);
            this.cancelButton = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(27, 47);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(400, 30);
            this.progressBar1.TabIndex = 0;
            // 
            // usedCapacityLabel
            // 
            this.usedCapacityLabel.AutoSize = true;
            this.usedCapacityLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.usedCapacityLabel.Location = new System.Drawing.Point(25, 30);
            this.usedCapacityLabel.Name = "usedCapacityLabel";
            this.usedCapacityLabel.Size = new System.Drawing.Size(53, 12);
            this.usedCapacityLabel.TabIndex = 1;
            this.usedCapacityLabel.Text = "使用容量";
            // 
            // freeSpaceLabel
            // 
            this.freeSpaceLabel.AutoSize = true;
            this.freeSpaceLabel.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.freeSpaceLabel.Location = new System.Drawing.Point(342, 30);
            this.freeSpaceLabel.Name = "freeSpaceLabel";
            this.freeSpaceLabel.Size = new System.Drawing.Size(50, 12);
            this.freeSpaceLabel.TabIndex = 2;
            this.freeSpaceLabel.Text = "空き容量";
            this.freeSpaceLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Controls.Add(this.freeSpaceLabel);
            this.groupBox1.Controls.Add(this.usedCapacityLabel);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(460, 93);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "使用状況";
            // 
            // transferButton
            // 
            this.transferButton.Location = new System.Drawing.Point(555, 520);
            this.transferButton.Name = "transferButton";
            this.transferButton.Size = new System.Drawing.Size(100, 30);
            this.transferButton.TabIndex = 7;
            this.transferButton.Text = "転送開始";
            this.transferButton.UseVisualStyleBackColor = false;
            this.transferButton.Click += new System.EventHandler(this.transferButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.backButton);
            this.groupBox2.Controls.Add(this.createFolderButton);
            this.groupBox2.Controls.Add(this.folderListView);
            this.groupBox2.Location = new System.Drawing.Point(12, 112);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(460, 402);
            this.groupBox2.TabIndex = 5;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "アップロード先";
            // 
            // backButton
            // 
            this.backButton.Image = global::Azukeru.Properties.Resources.backButtonImage;
            this.backButton.Location = new System.Drawing.Point(17, 85);
            this.backButton.Name = "backButton";
            this.backButton.Size = new System.Drawing.Size(123, 23);
            this.backButton.TabIndex = 1;
            this.backButton.Text = "一つ上に戻る";
            this.backButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.backButton.UseVisualStyleBackColor = false;
            this.backButton.Click += new System.EventHandler(this.backButton_Click);
            // 
            // createFolderButton
            // 
            this.createFolderButton.Image = global::Azukeru.Properties.Resources.createButtonFolderImage;
            this.createFolderButton.Location = new System.Drawing.Point(314, 85);
            this.createFolderButton.Name = "createFolderButton";
            this.createFolderButton.Size = new System.Drawing.Size(134, 23);
            this.createFolderButton.TabIndex = 2;
            this.createFolderButton.Text = "新規フォルダ作成";
            this.createFolderButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.createFolderButton.UseVisualStyleBackColor = false;
            this.createFolderButton.Click += new System.EventHandler(this.createFolderButton_Click);
            // 
            // folderListView
            // 
            this.folderListView.Location = new System.Drawing.Point(17, 114);
            this.folderListView.Name = "folderListView";
            this.folderListView.Size = new System.Drawing.Size(431, 272);
            this.folderListView.SmallImageList = this.folderImageList;
            this.folderListView.TabIndex = 0;
            this.folderListView.UseCompatibleStateImageBehavior = false;
            this.folderListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.folderListView_ColumnClick);
            this.folderListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.folderListView_ColumnWidthChanging);
            this.folderListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.folderListView_KeyDown);
            this.folderListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.folderListView_MouseDoubleClick);
            // 
            // folderImageList
            // 
            this.folderImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.folderImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.folderImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.tagHistoryButton);
            this.groupBox3.Controls.Add(this.tagLabel);
            this.groupBox3.Controls.Add(this.tagDescriptionLabel);
            this.groupBox3.Controls.Add(this.tagTextBox);
            this.groupBox3.Controls.Add(this.uploadFileListView);
            this.groupBox3.Location = new System.Drawing.Point(479, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(293, 502);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "アップロードファイル";
            // 
            // tagHistoryButton
            // 
            this.tagHistoryButton.Location = new System.Drawing.Point(152, 473);
            this.tagHistoryButton.Name = "tagHistoryButton";
            this.tagHistoryButton.Size = new System.Drawing.Size(135, 23);
            this.tagHistoryButton.TabIndex = 6;
            this.tagHistoryButton.Text = "最近付けたタグから選択";
            this.tagHistoryButton.UseVisualStyleBackColor = false;
            this.tagHistoryButton.Click += new System.EventHandler(this.tagHistoryButton_Click);
            // 
            // tagLabel
            // 
            this.tagLabel.AutoSize = true;
            this.tagLabel.Location = new System.Drawing.Point(6, 421);
            this.tagLabel.Name = "tagLabel";
            this.tagLabel.Size = new System.Drawing.Size(22, 12);
            this.tagLabel.TabIndex = 3;
            this.tagLabel.Text = "タグ";
            // 
            // tagDescriptionLabel
            // 
            this.tagDescriptionLabel.AutoSize = true;
            this.tagDescriptionLabel.ForeColor = System.Drawing.Color.Red;
            this.tagDescriptionLabel.Location = new System.Drawing.Point(6, 458);
            this.tagDescriptionLabel.Name = "tagDescriptionLabel";
            this.tagDescriptionLabel.Size = new System.Drawing.Size(244, 12);
            this.tagDescriptionLabel.TabIndex = 2;
            this.tagDescriptionLabel.Text = "複数設定したい場合、「,」区切りで入力してください";
            // 
            // tagTextBox
            // 
            this.tagTextBox.Location = new System.Drawing.Point(6, 436);
            this.tagTextBox.Name = "tagTextBox";
            this.tagTextBox.Size = new System.Drawing.Size(281, 19);
            this.tagTextBox.TabIndex = 5;
            // 
            // uploadFileListView
            // 
            this.uploadFileListView.Location = new System.Drawing.Point(6, 18);
            this.uploadFileListView.Name = "uploadFileListView";
            this.uploadFileListView.Size = new System.Drawing.Size(281, 390);
            this.uploadFileListView.TabIndex = 4;
            this.uploadFileListView.UseCompatibleStateImageBehavior = false;
            this.uploadFileListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.uploadFileListView_ColumnClick);
            this.uploadFileListView.ColumnWidthChanging += new System.Windows.Forms.ColumnWidthChangingEventHandler(this.uploadFileListView_ColumnWidthChanging);
            // 
            // uploadFileImageList
            // 
            this.uploadFileImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.uploadFileImageList.ImageSize = new System.Drawing.Size(1, 25);
            this.uploadFileImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(672, 520);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(100, 30);
            this.cancelButton.TabIndex = 8;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 562);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.transferButton);
            this.Controls.Add(this.groupBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(800, 600);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "Main";
            this.Text = "フレッツ・あずけ～るへ転送";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
