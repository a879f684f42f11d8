/*
 * Shows a fixed-size modal dialog that lists tag names with checkboxes and returns the checked
 * names as one comma-joined string. The constructor builds the controls, adds the single name
 * column and stores the argument. The Load event then fills the rows from that argument cast to a
 * TagList array. OK stores the joined names in Result and closes with DialogResult.OK. Cancel
 * closes with DialogResult.Cancel and leaves Result null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Azukeru
{
    public class SelectTagList : Form
    {
        private IContainer components;

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tagListView = new ListView();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            //
            // tagListView
            //
            this.tagListView.CheckBoxes = true;
            this.tagListView.Location = new Point(12, 12);
            this.tagListView.Name = "tagListView";
            this.tagListView.Size = new Size(360, 179);
            this.tagListView.TabIndex = 0;
            this.tagListView.UseCompatibleStateImageBehavior = false;
            this.tagListView.ColumnWidthChanging +=
                new ColumnWidthChangingEventHandler(this.tagListView_ColumnWidthChanging);
            this.tagListView.KeyDown +=
                new System.Windows.Forms.KeyEventHandler(this.SelectTagList_KeyDown);
            //
            // okButton
            //
            this.okButton.Location = new Point(170, 197);
            this.okButton.Name = "okButton";
            this.okButton.Size = new Size(121, 23);
            this.okButton.TabIndex = 1;
            this.okButton.Text = "チェックしたタグを付ける";
            this.okButton.UseVisualStyleBackColor = false;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            //
            // cancelButton
            //
            this.cancelButton.Location = new Point(297, 197);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "キャンセル";
            this.cancelButton.UseVisualStyleBackColor = false;
            this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
            //
            // SelectTagList
            //
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(384, 232);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.tagListView);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(400, 270);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 270);
            this.Name = "SelectTagList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "タグ選択";
            this.Load += new EventHandler(this.SelectTagList_Load);
            this.KeyDown += new KeyEventHandler(this.SelectTagList_KeyDown);
            this.ResumeLayout(false);
        }

        public SelectTagList(Object argument)
        {
            this.InitializeComponent();
            // The column is added here, before Load fills the rows, so items land in an existing
            // Details column.
            this.InitializeTagListView();

            // Kept as a plain object and cast only at Load; it must be a TagList array, since
            // another type fails the cast and null fails on Length.
            this.tagsListArgument = argument;
        }

        private void SelectTagList_Load(object sender, EventArgs e)
        {
            // okButton_Click relies on this object, which works because the buttons can only be
            // clicked after Load has run.
            this.messageOutput = new MessageOutput();
            this.RefreshTagListView();
        }

        private void InitializeTagListView()
        {
            this.tagListView.View       = View.Details;        /* 表示形式は詳細表示 */
            this.tagListView.FullRowSelect = true;
            this.tagListView.GridLines  = false;               /* グリッド線なし     */
            this.tagListView.AllowDrop  = false;               /* ドロップは行わない */

            /* 表示する欄を追加する */
            this.columnHeader      = new ColumnHeader();
            this.columnHeader.Text = "タグ名";
            // The 360-pixel list gives a 338-pixel column, 22 pixels narrower than the control.
            this.columnHeader.Width = this.tagListView.Size.Width - 22;

            ColumnHeader[] colHeaderArray = { this.columnHeader };
            this.tagListView.Columns.AddRange(colHeaderArray);
        }

        private void RefreshTagListView()
        {
            this.tagListView.BeginUpdate();

            TagList[] tagsList = (TagList[])this.tagsListArgument;

            ListViewItem[] listItemArray = new ListViewItem[tagsList.Length];
            for(int i=0; i<tagsList.Length; i++)
            {
                // Each row shows only the tag's name, so the row text is what okButton_Click
                // returns.
                listItemArray[i] = new ListViewItem(tagsList[i].tagName);
            }

            this.tagListView.Items.Clear();
            this.tagListView.Items.AddRange(listItemArray);
            this.tagListView.EndUpdate();
        }

        private void SelectTagList_KeyDown(object sender, KeyEventArgs e)
        {
            // Bound to both the list and the form, so Enter flips the focused row's checkbox; with
            // no focused row it does nothing.
            if(e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                ListViewItem focusedItem = this.tagListView.FocusedItem;
                if(focusedItem == null)
                    return;

                if(this.tagListView.Items[focusedItem.Index].Checked == false)
                    this.tagListView.Items[focusedItem.Index].Checked = true;
                else
                    this.tagListView.Items[focusedItem.Index].Checked = false;
            }
        }

        public  Object              Result           { get { return this._result;              }}

        private void okButton_Click(object sender, EventArgs e)
        {
            bool anyChecked = false;

            ArrayList selectTag = new ArrayList();

            for(int i=0; i<this.tagListView.Items.Count; i++)
            {
                if(this.tagListView.Items[i].Checked == true)
                {
                    anyChecked = true;
                    // Names are gathered in list order, so checking the first and third of rows a,
                    // b, c gives a,c.
                    selectTag.Add(this.tagListView.Items[i].Text);
                }
            }
            if(anyChecked == false)
            {
                // With nothing checked, a message is shown and the dialog stays open.
                this.messageOutput.Message(StateList.TAG_NONE_CHECK, PhaseList.TAG);
                return;
            }

            String selectTagString = String.Join(",", (String[])selectTag.ToArray(typeof(String)));

            this._result = selectTagString;
            selectTag.Clear();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void tagListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Restoring the current width and cancelling stops the user from resizing the column.
            e.NewWidth = this.tagListView.Columns[e.ColumnIndex].Width;
            e.Cancel = true;
        }

        private ListView      tagListView;
        private Button        okButton;
        private Button        cancelButton;
        private Object        tagsListArgument = null;
        private Object        _result          = null;
        private ColumnHeader  columnHeader;
        private MessageOutput messageOutput;
    }
}
