/*
 * Drives the upload form: it reads the command line (a CSV of file paths, credentials, window
 * position and a service number), logs in, and opens the default upload folder inside "マイフォルダ",
 * creating it if it is absent. The user can browse folders, pick tags and start the transfer.
 * Three parallel stacks hold the ID, name and path of every folder entered. Each folder listing is
 * fetched through UploadClient, and GetFolderInfo then re-parses the client's last response body,
 * so a successful GetFolderList must come before each RefreshFolderListView. Uploads run in
 * Transfer_DoWork on the Transfer dialog's background worker. Each file it sends is blanked in
 * uploadFiles, so only unsent files are offered again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Azukeru
{
    public partial class Main : Form
    {
        /// <summary>
        /// One comparer per list view; a column click stores the clicked column in it before Sort
        /// is called.
        /// </summary>
        ListViewItemComparer folderListViewItemSorter;
        ListViewItemComparer uploadFileListViewItemSorter;
        /// <summary>
        /// Breadcrumb controls built by RefreshLinkLabel: a clickable LinkLabel for each ancestor
        /// folder, a plain Label for the current folder, and a separator Label between each
        /// neighbouring pair.
        /// </summary>
        LinkLabel[] linkLabel;
        Label currentLinkLabel;
        Label[] linkSymbolLabel;
        UploadClient uploadClient;
        MessageOutput messageOutput;
        /// <summary>
        /// Taken from uploadClient; its HTTP_FILE_ID is set to the target folder before folders are
        /// created or files uploaded.
        /// </summary>
        HttpRequestResponse requestResponse;
        UsageInfo usageInfo;
        ConvertCSV convertCSV;
        SplitTag splitTag;
        ColumnHeader columnHeader;

        /// <summary>
        /// Kept in lockstep: every push or pop touches all three, so the same depth in each stack
        /// describes one folder. The root listing is never pushed; the bottom entry is the first
        /// folder entered in Main_Load, and the top is the folder now shown.
        /// </summary>
        public Stack<String> stackFileID = new Stack<String>();
        public Stack<String> stackFileName = new Stack<String>();
        public Stack<String> stackFilePath = new Stack<String>();

        /// <summary>
        /// Rebuilt by each GetFolderInfo call, which assigns this field as well as returning it.
        /// </summary>
        List<FolderList> folderArrayList;
        FolderList folderList;
        List<FileList> fileArrayList;
        FileList fileList;
        ArrayList fileIDArray;
        TagList[] tagList;
        UriList uriList;
        LogWriter logWriter;

        /// <summary>
        /// Path of the CSV given with /c; it is read for the upload list and also given to the
        /// client and LogWriter for their logs.
        /// </summary>
        String csvPath;
        /// <summary>
        /// Full paths to upload, in CSV order; after a transfer that did not complete, the sent
        /// entries are removed and the rest stay.
        /// </summary>
        String[] uploadFiles;
        String id;
        String password;
        /// <summary>
        /// Set by /a: the process exits right after a successful login with that login's code, so
        /// only the credentials are checked.
        /// </summary>
        bool authentication = false;

        /// <summary>
        /// Service number from /s, passed to UriList and UploadClient; it stays 0 when /s is not
        /// given.
        /// </summary>
        int serviceFlag;
        /// <summary>
        /// Shared status of the last client call. Almost every method overwrites it, including
        /// Transfer_DoWork on the worker thread, so read it right after the call that set it.
        /// </summary>
        int ret;

        /// <summary>
        /// Exposes the client created in Main_Load; it is null until Main_Load has run.
        /// </summary>
        public UploadClient GetInstance_UploadClient()
        {
            return this.uploadClient;
        }

        /// <summary>
        /// Only local objects are built here. Login and the first listing wait for Main_Load,
        /// because they need the parsed command line.
        /// </summary>
        public Main()
        {
            convertCSV = new ConvertCSV();
            splitTag = new SplitTag();
            this.messageOutput = new MessageOutput();

            InitializeComponent();
            InitializeFolderListView();
            InitializeUploadFileListView();

            // The stacks are still empty at this point, so the back button always starts hidden.
            if (stackFileID.Count <= 1)
            {
                this.backButton.Visible = false;
            }
        }

        /// <summary>
        /// Parses options, logs in and navigates. Order matters: UriList and UploadClient need
        /// serviceFlag first, GetFolderInfo needs uriList.serverURL, and every refresh needs a
        /// successful listing before it. A login failure exits the process with the error code. A
        /// failed listing returns early, leaving the lists empty.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            // args[0] is the program path, so a length of 1 means no options were given.
            string[] args = Environment.GetCommandLineArgs();

            if (args.Length <= 1)
            {
                Environment.Exit(StateList.INVALID_COMMAND_PARAM);
            }

            // Every option except /a takes the next argument as its value and skips past it with
            // i++. Unknown arguments are stepped over one at a time.
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "/c")
                {
                    // The upload list is read here as soon as /c is met, not after all options are
                    // parsed.
                    csvPath = args[i + 1];
                    uploadFiles = convertCSV.GetFilePathFromCSV(csvPath);
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/i")
                {
                    id = args[i + 1];
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/p")
                {
                    password = args[i + 1];
                    // The password is masked in console output; the other options echo their
                    // values.
                    Console.WriteLine("{0}: {1}", args[i], "********");
                    i++;
                }
                else if (args[i] == "/x")
                {
                    // Centres the window on the given point, for example x = 1000 with a width of
                    // 800 gives Left = 600.
                    int rect_x = int.Parse(args[i + 1]);
                    this.Left = rect_x - this.Width / 2;
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/y")
                {
                    int rect_y = int.Parse(args[i + 1]);
                    this.Top = rect_y - this.Height / 2;
                    Console.WriteLine("{0}: {1}", args[i], args[i + 1]);
                    i++;
                }
                else if (args[i] == "/a")
                {
                    authentication = true;
                    Console.WriteLine("{0}: {1}", args[i], authentication);
                }
                else if (args[i] == "/s")
                {
                    serviceFlag = int.Parse(args[i + 1]);
                    Console.WriteLine("{0}: {1}", args[i], serviceFlag);
                    i++;
                }
                else
                {
                    continue;
                }
            }

            // Created only after the loop, so /s counts wherever it appears on the command line.
            uriList = new UriList(serviceFlag);
            uploadClient = new UploadClient(serviceFlag);
            requestResponse = uploadClient.GetInstance_HttpRequestResponse();
            usageInfo = uploadClient.GetInstance_UsageInfo();
            uploadClient.SetLogPath(csvPath);
            logWriter = new LogWriter(csvPath, "clientLog.txt");

            // On failure the process exits with the login status as its exit code, after the
            // message is shown.
            ret = uploadClient.Login(id, password);
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.LOGIN);
                Environment.Exit(ret);
            }
            if (authentication)
            {
                Environment.Exit(ret);
            }
            // Usage is shown even if GetUsage fails, since its return value is not checked.
            uploadClient.GetUsage();
            SetUsage();

            // The first call passes true and a null ID, unlike every later call, which passes
            // false and a folder ID.
            ret = uploadClient.GetFolderList(true, null, "folder");
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                return;
            }
            folderArrayList = GetFolderInfo();

            // GetSpecifiedFolder enters the folder it finds: it lists that folder and pushes it.
            // So after each true result, folderArrayList is re-parsed from the new listing before
            // the next name is looked up.
            string myFolderID = null;
            bool isMyFolderExist = GetSpecifiedFolder("マイフォルダ", ref myFolderID);
            if (isMyFolderExist)
            {
                folderArrayList = GetFolderInfo();
            }

            // Searched only among the folders of the level entered last, which is マイフォルダ when that
            // was found.
            string destFileID = null;
            bool isDefaultFolderExist = GetSpecifiedFolder(UriList.defaultFolderName, ref destFileID);
            if (isDefaultFolderExist)
            {
                folderArrayList = GetFolderInfo();
            }
            else
            {
                // As in Transfer_DoWork, the target folder goes to the client through
                // requestResponse.HTTP_FILE_ID, here the folder on top of the stack. A failed
                // create is only reported; the flow goes on to relist, and the later lookup may
                // then find nothing.
                requestResponse.HTTP_FILE_ID = stackFileID.Peek();
                ret = uploadClient.CreateFolder(UriList.defaultFolderName);
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.CREATE_FOLDER);
                }
                // Relists マイフォルダ by the ID saved above, then enters the new folder by name.
                ret = uploadClient.GetFolderList(false, myFolderID, "folder");
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                    return;
                }
                folderArrayList = GetFolderInfo();
                isDefaultFolderExist = GetSpecifiedFolder(UriList.defaultFolderName, ref destFileID);
            }

            // Both refreshes re-parse or reread current state, so they show the folder reached
            // last.
            RefreshFolderListView();
            RefreshUploadFileListView();
            RefreshLinkLabel();
        }

        /// <summary>
        /// Single-column details view with a string comparer. The column is set 22 px narrower than
        /// the control, and column resizing is blocked in folderListView_ColumnWidthChanging.
        /// </summary>
        private void InitializeFolderListView()
        {
            this.folderListView.View = View.Details;
            this.folderListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.folderListView.FullRowSelect = true;
            this.folderListView.GridLines = false;
            this.folderListView.AllowDrop = false;

            this.columnHeader = new ColumnHeader();
            this.columnHeader.Text = "フォルダ名";
            this.columnHeader.Width = this.folderListView.Size.Width - 22;

            this.folderListView.Columns.AddRange(new ColumnHeader[] { this.columnHeader });

            this.folderListViewItemSorter = new ListViewItemComparer();
            this.folderListViewItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[] {
				ListViewItemComparer.ComparerMode.String,
            };

            // With Sorting set to Ascending, items are ordered through this comparer whenever they
            // are added.
            this.folderListView.ListViewItemSorter = this.folderListViewItemSorter;
        }

        private void InitializeUploadFileListView()
        {
            this.uploadFileListView.View = View.Details;
            this.uploadFileListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.uploadFileListView.FullRowSelect = true;
            this.uploadFileListView.GridLines = true;
            this.uploadFileListView.AllowDrop = false;

            this.columnHeader = new ColumnHeader();
            this.columnHeader.Text = "ファイル名";
            // Only 4 px are kept free here, against 22 for the folder list.
            this.columnHeader.Width = this.uploadFileListView.Size.Width - 4;

            this.uploadFileListView.Columns.AddRange(new ColumnHeader[] { this.columnHeader });

            this.uploadFileListViewItemSorter = new ListViewItemComparer();
            this.uploadFileListViewItemSorter.ColumnModes = new ListViewItemComparer.ComparerMode[] {
                ListViewItemComparer.ComparerMode.String,
            };

            this.uploadFileListView.ListViewItemSorter = this.uploadFileListViewItemSorter;
        }

        /// <summary>
        /// Rebuilds the folder list from the client's last folder response, not from the current
        /// contents of folderArrayList, so any code that lists a folder and then calls this shows
        /// that folder.
        /// </summary>
        private void RefreshFolderListView()
        {
            this.folderListView.BeginUpdate();
            
            // Must come before SetFolderImageList, which indexes thumbnails by the new list's
            // positions.
            this.folderArrayList = GetFolderInfo();
            SetFolderImageList();

            ListViewItem[] item = new ListViewItem[folderArrayList.Count];

            for (int i = 0; i < folderArrayList.Count; i++)
            {
                item[i] = new ListViewItem(folderArrayList[i].folderName);
                // Item i takes image i, which matches because SetFolderImageList adds one
                // thumbnail per folder in the same order, e.g. the third folder gets the third
                // downloaded image.
                item[i].ImageIndex = i;
            }

            this.folderListView.Items.Clear();
            this.folderListView.Items.AddRange(item);
            this.folderListView.EndUpdate();
        }

        private void RefreshUploadFileListView()
        {
            this.uploadFileListView.BeginUpdate();
            // The 1×25 list is set as both the small and the state image list; in details view the
            // row height follows the image height, so rows are 25 px tall.
            this.uploadFileListView.StateImageList = this.uploadFileListView.SmallImageList = this.uploadFileImageList;

            ListViewItem[] item = new ListViewItem[uploadFiles.Length];

            for (int i = 0; i < uploadFiles.Length; i++)
            {
                item[i] = new ListViewItem(Path.GetFileName(uploadFiles[i]));
                item[i].ImageIndex = i;
            }

            this.uploadFileListView.Items.Clear();
            this.uploadFileListView.Items.AddRange(item);
            this.uploadFileListView.EndUpdate();
        }

        /// <summary>
        /// Replaces the folder image list with a new 48×48 one, disposing the previous list, and
        /// downloads every folder's thumbnail in turn on the UI thread. A failed download throws
        /// out of this method, and out of the refresh that called it.
        /// </summary>
        private void SetFolderImageList()
        {
            if (folderImageList != null)
            {
                folderImageList.Dispose();
            }
            folderImageList = null;
            folderImageList = new ImageList();
            // This size replaces the 16×16 set in the designer, because a new ImageList is built
            // each time.
            folderImageList.ImageSize = new Size(48, 48);

            Image[] image = new Image[folderArrayList.Count];
            WebClient webClient = new WebClient();
            MemoryStream stream = null;

            for (int i = 0; i < folderArrayList.Count; i++)
            {
                // thumbURL already carries the server prefix added in GetFolderInfo.
                byte[] img = webClient.DownloadData(folderArrayList[i].thumbURL);
                stream = new MemoryStream(img);
                image[i] = Image.FromStream(stream);

                folderImageList.Images.Add(image[i]);
                stream.Dispose();
            }
            webClient.Dispose();
            folderListView.SmallImageList = folderImageList;
        }

        /// <summary>
        /// Rebuilds the breadcrumb in groupBox2 from stackFileName. Earlier labels are removed
        /// first. Each earlier folder becomes a LinkLabel placed 9 px after the one before it, and
        /// wraps to Y = 40 or Y = 60 past the 60 px right margin. A third wrap does not add a row:
        /// the previous link is hidden and an "&gt;... &gt;" separator stands in for it. Every
        /// label is 12 px high, and its width is cut to leave 30 px on the right.
        /// </summary>
        private void RefreshLinkLabel()
        {
            if (currentLinkLabel != null)
            {
                groupBox2.Controls.Remove(currentLinkLabel);
            }
            if (linkLabel != null)
            {
                for (int i = 0; i < linkLabel.Length; i++)
                {
                    groupBox2.Controls.Remove(linkLabel[i]);
                }
            }
            if (linkSymbolLabel != null)
            {
                for (int i = 0; i < linkSymbolLabel.Length; i++)
                {
                    groupBox2.Controls.Remove(linkSymbolLabel[i]);
                }
            }

            // A Stack enumerates from the top, so Reverse gives bottom-first order, e.g. pushes of
            // A, B, C give ["A","B","C"], the outermost folder first.
            string[] stackFileNameArray = (stackFileName.Reverse()).ToArray();
            bool symbolBrake = false;

            currentLinkLabel = new Label();
            // With one name or none, the arrays from the last call are kept but are not added
            // again, because the AddRange at the end is skipped as well.
            if (stackFileNameArray.Length > 1)
            {
                linkLabel = new LinkLabel[stackFileNameArray.Length - 1];
                linkSymbolLabel = new Label[stackFileNameArray.Length - 1];
            }

            // Each index builds its label, places it relative to link i-1, and from i = 1 on
            // creates separator i-1 after link i-1.
            for (int i = 0; i < stackFileNameArray.Length; i++)
            {
                if (i < stackFileNameArray.Length -1)
                {
                    linkLabel[i] = new LinkLabel();
                    linkLabel[i].TabIndex = 3;
                    linkLabel[i].AutoEllipsis = true;
                    linkLabel[i].AutoSize = false;
                    linkLabel[i].Text = stackFileNameArray[i];
                }
                else if (i == stackFileNameArray.Length - 1)
                {
                    currentLinkLabel = new Label();
                    currentLinkLabel.TabIndex = 3;
                    currentLinkLabel.AutoEllipsis = true;
                    currentLinkLabel.AutoSize = false;
                    currentLinkLabel.Text = stackFileNameArray[i];
                }

                if (i < stackFileNameArray.Length - 1)
                {
                    if (i == 0)
                    {
                        // The first label always starts the top row at (10, 20).
                        linkLabel[i].Location = new Point(10, 20);
                    }
                    else if (i > 0)
                    {
                        symbolBrake = false;

                        // With groupBox2 460 px wide the limit is 400: a previous link at X = 10
                        // that is 120 px wide puts this one at 139, on the same row. The 9 px gap
                        // leaves room for the ">" separator drawn at 130.
                        if (linkLabel[i - 1].Location.X
                            + linkLabel[i - 1].Size.Width + 9
                            < groupBox2.Size.Width
                            - 60)
                        {
                            linkLabel[i].Location =
                                new Point(
                                    linkLabel[i - 1].Location.X
                                    + linkLabel[i - 1].Size.Width + 9,
                                    linkLabel[i - 1].Location.Y);
                        }
                        else if (linkLabel[i - 1].Location.X
                                    + linkLabel[i - 1].Size.Width + 9
                                    >
                                    groupBox2.Size.Width
                                    - 60)
                        {
                            // Rows are fixed at Y = 20, 40 and 60; nothing is placed below 60.
                            if (linkLabel[i - 1].Location.Y == 20)
                            {
                                linkLabel[i].Location = new Point(10, 40);
                            }
                            else if (linkLabel[i - 1].Location.Y == 40)
                            {
                                linkLabel[i].Location = new Point(10, 60);
                            }
                            else if (linkLabel[i - 1].Location.Y == 60)
                            {
                                // Past the third row, the previous link is blanked and shrunk to
                                // zero, and this label takes its place. symbolBrake then makes the
                                // separator step replace the two separators around it with one
                                // ">... >".
                                linkLabel[i - 1].Text = "";
                                linkLabel[i - 1].Size = new Size(0, 0);
                                linkLabel[i].Location = linkLabel[i - 1].Location;
                                symbolBrake = true;
                            }
                        }
                    }

                    // The width is capped at what remains of the group width less 30 px, and
                    // AutoEllipsis shortens text that is cut.
                    if (linkLabel[i].PreferredWidth
                        >
                        groupBox2.Size.Width
                        - linkLabel[i].Location.X
                        - 30
                        )
                    {
                        linkLabel[i].Size =
                            new Size(
                                groupBox2.Size.Width
                                - linkLabel[i].Location.X
                                - 30
                                , 12);
                    }
                    else
                    {
                        linkLabel[i].Size =
                            new Size(
                                linkLabel[i].PreferredWidth
                                , 12);
                    }
                    // A handler is attached only to fresh LinkLabel objects, so no label gets it
                    // twice.
                    linkLabel[i].LinkClicked += new LinkLabelLinkClickedEventHandler(linkLabel_LinkClicked);
                }
                else if (i == stackFileNameArray.Length - 1)
                {
                    // The current folder is a plain, non-clickable Label, placed by the same rules
                    // as the links.
                    if (i == 0)
                    {
                        currentLinkLabel.Location = new Point(10, 20);
                    }
                    else if (i > 0)
                    {
                        symbolBrake = false;

                        if (linkLabel[i - 1].Location.X + linkLabel[i - 1].Size.Width + 9
                            < groupBox2.Size.Width - 60)
                        {
                            currentLinkLabel.Location =
                                new Point(
                                    linkLabel[i - 1].Location.X
                                    + linkLabel[i - 1].Size.Width + 9
                                    , linkLabel[i - 1].Location.Y);
                        }
                        else if (linkLabel[i - 1].Location.X + linkLabel[i - 1].Size.Width + 9
                                > groupBox2.Size.Width - 60)
                        {
                            if (linkLabel[i - 1].Location.Y == 20)
                            {
                                currentLinkLabel.Location = new Point(10, 40);
                            }
                            else if (linkLabel[i - 1].Location.Y == 40)
                            {
                                currentLinkLabel.Location = new Point(10, 60);
                            }
                            else if (linkLabel[i - 1].Location.Y == 60)
                            {
                                linkLabel[i - 1].Text = "";
                                linkLabel[i - 1].Size = new Size(0, 0);
                                currentLinkLabel.Location = linkLabel[i-1].Location;
                                symbolBrake = true;
                            }
                        }
                    }

                    if (currentLinkLabel.PreferredWidth
                        > groupBox2.Size.Width - currentLinkLabel.Location.X
                        - 30
                        )
                    {
                        currentLinkLabel.Size =
                            new Size(
                                groupBox2.Size.Width
                                - currentLinkLabel.Location.X
                                - 30
                                , 12);
                    }
                    else
                    {
                        currentLinkLabel.Size =
                            new Size(currentLinkLabel.PreferredWidth
                            , 12);
                    }
                }

                if (i > 0)
                {
                    // symbolBrake can only be set once links reach the third row, which needs i ≥
                    // 3, so separator i-2 already exists when it is read below.
                    linkSymbolLabel[i - 1] = new Label();

                    // `...`は「ファイル名」の変わりに表示
                    if (symbolBrake)
                    {
                        linkSymbolLabel[i - 2].Text = "";
                        linkSymbolLabel[i - 2].Size = new Size(0, 0);

                        linkSymbolLabel[i - 1].Text = ">... >";
                        linkSymbolLabel[i - 1].Location = linkSymbolLabel[i - 2].Location;
                        // If the wider ">... >" text runs into the current-folder label, only that
                        // label is moved 20 px right.
                        if (linkSymbolLabel[i - 1].Location.X
                            + linkSymbolLabel[i - 1].PreferredWidth
                            > currentLinkLabel.Location.X)
                        {
                            currentLinkLabel.Location =
                                new Point(
                                    currentLinkLabel.Location.X + 20,
                                    currentLinkLabel.Location.Y);
                        }
                        linkSymbolLabel[i - 1].Size = new Size(linkSymbolLabel[i - 1].PreferredWidth, 12);
                    }
                    else
                    {
                        // A plain separator sits just after link i-1's right edge, inside the 9 px
                        // gap left before the next label.
                        linkSymbolLabel[i - 1].Text = ">";
                        linkSymbolLabel[i - 1].Location =
                            new Point(
                                linkLabel[i - 1].Location.X +
                                linkLabel[i - 1].Size.Width,
                                linkLabel[i - 1].Location.Y);
                        linkSymbolLabel[i - 1].Size =
                            new Size(
                                linkSymbolLabel[i - 1].PreferredWidth,
                                12);
                    }
                }
            }

            // Added even when the stack is empty, in which case it has no text.
            groupBox2.Controls.Add(currentLinkLabel);
            if (stackFileNameArray.Length > 1)
            {
                groupBox2.Controls.AddRange(linkLabel);
                groupBox2.Controls.AddRange(linkSymbolLabel);
            }
        }

        /// <summary>
        /// Runs on every close, including the Close after a complete upload and the cancel button.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 終了処理を記述
            ret = uploadClient.Logout();
        }

        private void folderListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.folderListView.BeginUpdate();

            // Only one column exists, so this always sorts by folder name.
            this.folderListViewItemSorter.Column = e.Column;
            this.folderListView.Sort();

            this.folderListView.EndUpdate();
        }

        private void folderListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            // Putting back the current width and cancelling keeps the column width fixed.
            e.NewWidth = folderListView.Columns[e.ColumnIndex].Width;
            e.Cancel = true;
        }

        private void folderListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The focused item is matched to a folder by displayed name; with duplicate names
                // the first match in folderArrayList is entered.
                for (int i = 0; i < folderArrayList.Count; i++)
                {
                    if (((ListView)sender).FocusedItem.Text == folderArrayList[i].folderName)
                    {
                        ret = Authenticate();
                        if (ret != StateList.SUCCESS)
                        {
                            return;
                        }

                        // The folder is listed before it is pushed, so a failed listing leaves the
                        // stacks and view unchanged.
                        ret = uploadClient.GetFolderList(false, folderArrayList[i].fileID, "folder");
                        if (ret != StateList.SUCCESS)
                        {
                            messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                            return;
                        }

                        stackFileID.Push(folderArrayList[i].fileID);
                        stackFileName.Push(folderArrayList[i].folderName);
                        stackFilePath.Push(folderArrayList[i].filePath);

                        // Both branches break; the button is shown only once two folders are on
                        // the stack, so there is a parent to go back to.
                        if (stackFileID.Count <= 1) break;
                        this.backButton.Visible = true;
                        break;
                    }
                }
                // Also runs when no name matched, in which case it redraws the last listing.
                RefreshFolderListView();
                RefreshLinkLabel();
            }
        }

        private void folderListView_KeyDown(object sender, KeyEventArgs e)
        {
            // Same steps as the double-click handler, triggered by Enter on the focused item.
            if (e.KeyCode == Keys.Return)
            {
                for (int i = 0; i < folderArrayList.Count; i++)
                {
                    if (((ListView)sender).FocusedItem.Text == folderArrayList[i].folderName)
                    {
                        ret = Authenticate();
                        if (ret != StateList.SUCCESS)
                        {
                            return;
                        }

                        ret = uploadClient.GetFolderList(false, folderArrayList[i].fileID, "folder");
                        if (ret != StateList.SUCCESS)
                        {
                            messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                            return;
                        }

                        stackFileID.Push(folderArrayList[i].fileID);
                        stackFileName.Push(folderArrayList[i].folderName);
                        stackFilePath.Push(folderArrayList[i].filePath);

                        if (stackFileID.Count <= 1) break;
                        this.backButton.Visible = true;
                        break;
                    }
                }
                RefreshFolderListView();
                RefreshLinkLabel();
            }
        }

        private void uploadFileListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            this.uploadFileListView.BeginUpdate();

            this.uploadFileListViewItemSorter.Column = e.Column;
            this.uploadFileListView.Sort();

            this.uploadFileListView.EndUpdate();
        }

        private void uploadFileListView_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
        {
            e.NewWidth = uploadFileListView.Columns[e.ColumnIndex].Width;
            e.Cancel = true;
        }

        private void backButton_Click(object sender, EventArgs e)
        {
            ret = Authenticate();
            if (ret != StateList.SUCCESS)
            {
                return;
            }

            // Pops happen before the listing is fetched, and are pushed back when it fails. The
            // button is visible only when Count > 1, so one entry remains for Peek.
            string fileID = stackFileID.Pop();
            string fileName = stackFileName.Pop();
            string filePath = stackFilePath.Pop();

            // The new top is the parent: e.g. with [A, B, C] the pop above removed C, and B is
            // listed.
            logWriter.AddLog(string.Format("filePath: {0}", stackFilePath.Peek()));
            logWriter.AddLog(string.Format("fileID: {0}", stackFileID.Peek()));
            ret = uploadClient.GetFolderList(false, stackFileID.Peek(), "folder");
            if (ret != StateList.SUCCESS)
            {
                stackFileID.Push(fileID);
                stackFileName.Push(fileName);
                stackFilePath.Push(filePath);
                messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                return;
            }
            RefreshFolderListView();
            RefreshLinkLabel();

            if (stackFileID.Count <= 1)
            {
                this.backButton.Visible = false;
            }
        }

        private void linkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Only a name still in the path is handled; the match is by text, so duplicate folder
            // names in the path resolve to the one nearest the top.
            if (stackFileName.Contains(((LinkLabel)sender).Text))
            {
                ret = Authenticate();
                if (ret != StateList.SUCCESS)
                {
                    return;
                }

                // Copies from which the stacks are restored when the listing fails.
                string[] fileIDs = stackFileID.Reverse().ToArray();
                string[] fileNames = stackFileName.Reverse().ToArray();
                string[] filePaths = stackFilePath.Reverse().ToArray();
                // Pops until the clicked folder is on top, e.g. [A, B, C] with A clicked pops C
                // and B. A is not popped, because it is then relisted and shown.
                while (stackFileName.Count > 0)
                {
                    if (((LinkLabel)sender).Text == stackFileName.Peek())
                    {
                        break;
                    }
                    stackFileID.Pop();
                    stackFileName.Pop();
                    stackFilePath.Pop();
                }

                logWriter.AddLog(string.Format("filePath: {0}", stackFilePath.Peek()));
                logWriter.AddLog(string.Format("fileID: {0}", stackFileID.Peek()));
                ret = uploadClient.GetFolderList(false, stackFileID.Peek(), "folder");
                if (ret != StateList.SUCCESS)
                {
                    // new Stack<T>(IEnumerable) pushes in order, so the bottom-first arrays
                    // rebuild the stacks exactly as they were.
                    stackFileID = new Stack<String>(fileIDs);
                    stackFileName = new Stack<String>(fileNames);
                    stackFilePath = new Stack<String>(filePaths);
                    messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                    return;
                }
                RefreshFolderListView();
                RefreshLinkLabel();

                if (stackFileID.Count <= 1)
                {
                    this.backButton.Visible = false;
                }
            }
        }

        private void createFolderButton_Click(object sender, EventArgs e)
        {
            // The dialog gets no folder ID or client from here. After OK, the current folder is
            // listed again and the view redrawn from that response; the breadcrumb is left as it
            // is.
            CreateFolder dialog = new CreateFolder();
            DialogResult result = dialog.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                ret = Authenticate();
                if (ret != StateList.SUCCESS)
                {
                    return;
                }

                logWriter.AddLog(string.Format("filePath: {0}", stackFilePath.Peek()));
                logWriter.AddLog(string.Format("fileID: {0}", stackFileID.Peek()));
                ret = uploadClient.GetFolderList(false, stackFileID.Peek(), "folder");
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                    return;
                }
                RefreshFolderListView();
            }
        }

        private void tagHistoryButton_Click(object sender, EventArgs e)
        {
            ret = Authenticate();
            if (ret != StateList.SUCCESS)
            {
                return;
            }

            // The tag list is fetched again each time the button is pressed, and parsed from the
            // client's last tag response.
            ret = uploadClient.GetTagList();
            if (ret != StateList.SUCCESS)
            {
                messageOutput.Message(ret, PhaseList.TAG);
                return;
            }
            tagList = GetTagInfo();

            SelectTagList selectTag = new SelectTagList(tagList);
            DialogResult result = selectTag.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                // Replaces any typed tags with the selected result, which is cast to string.
                this.tagTextBox.Text = (string)selectTag.Result;
            }
        }

        private void transferButton_Click(object sender, EventArgs e)
        {
            /* タグのセット */
            string[] tags = new string[0];

            // Empty text uploads with an empty tag array. Otherwise SplitTag parses the
            // comma-separated input, and a failure stops before any upload.
            if (tagTextBox.Text != "")
            {
                ret = splitTag.GetTags(tagTextBox.Text, ref tags);
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.UPLOAD);
                    return;
                }
            }

            /* アップロード開始 */
            Transfer dialog = new Transfer(Transfer_DoWork, uploadFiles, tags);
            // The main form is hidden while the modal Transfer dialog runs Transfer_DoWork with
            // these files and tags.
            this.Hide();
            DialogResult result = dialog.ShowDialog(this);
            // The stop button closes the dialog at once, while the worker still sends its current
            // file and blanks it in uploadFiles; the unsent files are kept only after that.
            while (dialog.BackgroundWorker.IsBusy)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            // Cancel only logs; the blanking of sent files below still trims the list.
            if (result == DialogResult.Cancel)
            {
                logWriter.AddLog("キャンセルされました");
            }
            else if (result == DialogResult.Abort)
            {
                Exception error = dialog.Error;
                logWriter.AddLog(String.Format("エラー: " + error.Message));
                // ret may still hold the success of the file before the error.
                ret = StateList.SERVER_ERROR;
                messageOutput.Message(ret, PhaseList.UPLOAD);
            }
            else if (result == DialogResult.OK)
            {
                // On OK the worker's result is shown as a status message, which may be a failure
                // code for the file that stopped the loop.
                int messageType = (int)dialog.Result;
                messageOutput.Message(messageType, PhaseList.UPLOAD);
            }

            dialog.Dispose();

            /* アップロード終了 */
            if (result == DialogResult.OK && ret == StateList.SUCCESS)
            {
                Close();
                return;
            }

            // Same check-then-login as Authenticate, but without the wait cursor or an error
            // message.
            ret = uploadClient.LoginCheck();
            if (ret != StateList.SUCCESS)
            {
                ret = uploadClient.Login(id, password);
            }
            if (ret == StateList.SUCCESS)
            {
                uploadClient.GetUsage();
                SetUsage();
            }

            // Removes the sent entries, e.g. ["a","b","",""] after two of four files... more
            // precisely ["","","c","d"] after two uploads gives ["c","d"]; i-- rechecks the slot
            // that moved down after each removal.
            List<string> files = new List<string>(uploadFiles);
            for (int i = 0; i < files.Count; i++)
            {
                if (files[i] == "")
                {
                    files.RemoveAt(i);
                    i--;
                }
            }
            uploadFiles = files.ToArray();

            Show();
            RefreshUploadFileListView();
        }

        /// <summary>
        /// Runs on the background worker thread. It uploads each path to the folder on top of the
        /// stack, stops at the first failed upload or a pending cancel, and reports progress after
        /// each file. It shares ret and uploadFiles with the UI thread, which waits for the worker
        /// in transferButton_Click before reading them.
        /// </summary>
        private void Transfer_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            // e.Argument is read as an ArrayList holding the path array at index 0 and the tag
            // array at index 1.
            ArrayList args = (ArrayList)e.Argument;

            string[] filePaths = (string[])args[0];
            string[] tags = (string[])args[1];

            logWriter.AddLog(string.Format("filePath: {0}", stackFilePath.Peek()));
            logWriter.AddLog(string.Format("fileID: {0}", stackFileID.Peek()));

            // Every file in the batch goes to this one folder ID, read once before the loop.
            requestResponse.HTTP_FILE_ID = stackFileID.Peek();

            for (int i = 0; i < filePaths.Length; i++)
            {
                // Cancellation is checked only between files, so the file in progress always
                // finishes.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                // A failure breaks out, leaving that file and every later one unblanked, and ret
                // holds the failing code for e.Result.
                ret = uploadClient.FileUpload(filePaths[i], tags);
                if (ret != StateList.SUCCESS)
                {
                    break;
                }

                // Progress is whole percent, rounded down after each file, e.g. the second of
                // three gives 200/3 = 66 with the text "2/3 name".
                int persent = (i + 1) * 100 / filePaths.Length;
                StringBuilder strBuild = new StringBuilder();
                strBuild.Append((i + 1).ToString());
                strBuild.Append("/");
                strBuild.Append(filePaths.Length);
                strBuild.Append(" ");
                strBuild.Append(Path.GetFileName(filePaths[i]));
                string userState = strBuild.ToString();
                worker.ReportProgress(persent, userState);
                // uploadFiles is blanked by index i, so the i-th path passed in is taken to be the
                // i-th entry of uploadFiles.
                uploadFiles[i] = "";
            }

            Thread.Sleep(1000);
            // SUCCESS after every file was sent, else the first failing code. With no files, ret
            // keeps whatever an earlier call left in it.
            e.Result = ret;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closing runs Main_FormClosing, which logs out.
            Close();
        }
        
        /// <summary>
        /// Shows the client's usage strings as they are. The used rate is parsed with the current
        /// culture and truncated for the bar, e.g. "42.7" gives 42; the bar keeps its designer
        /// range.
        /// </summary>
        private void SetUsage()
        {
            usedCapacityLabel.Text = "使用容量: " + usageInfo.USAGE_USED_CAPACITY;
            freeSpaceLabel.Text = "空き容量: " + usageInfo.USAGE_FREE_SPACE;
            progressBar1.Value = (int)float.Parse(usageInfo.USAGE_USED_RATE);
        }

        /// <summary>
        /// Parses the client's last folder-list XML into FolderList entries. The folder count comes
        /// from the count attribute of the root's folders element, and the fields come from
        /// document-wide element lists. So the first count occurrences of file_id, file_path,
        /// folder_name and thumb_url are taken to be the folders, in the same order.
        /// </summary>
        private List<FolderList> GetFolderInfo()
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(uploadClient.FoderListResponseBody);

            XmlNode root = xmldoc.DocumentElement;
            XmlNode folders = root.SelectSingleNode("folders");
            int folderCount = int.Parse(((XmlElement)folders).GetAttribute("count"));

            folderArrayList = new List<FolderList>();
            folderList = new FolderList();

            XmlNodeList fileIDList = xmldoc.GetElementsByTagName("file_id");
            XmlNodeList filePathList = xmldoc.GetElementsByTagName("file_path");
            XmlNodeList folderNameList = xmldoc.GetElementsByTagName("folder_name");
            XmlNodeList thumbURLList = xmldoc.GetElementsByTagName("thumb_url");

            for (int i = 0; i < folderCount; i++)
            {
                // Two fixed paths under マイフォルダ are left out, so those folders never appear in the
                // list or as navigation targets.
                if ((filePathList[i].InnerText != "//マイフォルダ/スマートフォンフォルダ") &&
                    (filePathList[i].InnerText != "//マイフォルダ/メールアップロードフォルダ"))
                {
                    folderList.fileID = fileIDList[i].InnerText;
                    folderList.filePath = filePathList[i].InnerText;
                    folderList.folderName = folderNameList[i].InnerText;
                    // The thumbnail path in the response is joined to the server URL, ready for
                    // SetFolderImageList.
                    folderList.thumbURL = uriList.serverURL + thumbURLList[i].InnerText;
                    folderArrayList.Add(folderList);
                }
            }

            return folderArrayList;
        }

        /// <summary>
        /// Like GetFolderInfo, but it walks the folder count plus the files element's count over
        /// the same document-wide lists, so folders and files share one list, and it reads no
        /// folder name.
        /// </summary>
        private List<FileList> GetFileInfo()
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(uploadClient.FoderListResponseBody);

            XmlNode root = xmldoc.DocumentElement;
            XmlNode folders = root.SelectSingleNode("folders");
            int folderCount = int.Parse(((XmlElement)folders).GetAttribute("count"));

            XmlNode files = root.SelectSingleNode("files");
            int fileCount = int.Parse(((XmlElement)files).GetAttribute("count"));

            fileArrayList = new List<FileList>();
            fileList = new FileList();

            XmlNodeList fileIDList = xmldoc.GetElementsByTagName("file_id");
            XmlNodeList filePathList = xmldoc.GetElementsByTagName("file_path");
            XmlNodeList thumbURLList = xmldoc.GetElementsByTagName("thumb_url");

            for (int i = 0; i < (folderCount + fileCount); i++)
            {
                if ((filePathList[i].InnerText != "//マイフォルダ/スマートフォンフォルダ") &&
                    (filePathList[i].InnerText != "//マイフォルダ/メールアップロードフォルダ"))
                {
                    fileList.fileID = fileIDList[i].InnerText;
                    fileList.filePath = filePathList[i].InnerText;
                    fileList.thumbURL = uriList.serverURL + thumbURLList[i].InnerText;
                    fileArrayList.Add(fileList);
                }
            }

            return fileArrayList;
        }

        /// <summary>
        /// Builds an array with one entry per tag, sized from the count attribute of the tags
        /// element. The tag_name and use_time elements are taken in document order by index, and
        /// the array is stored in tagList as well as returned.
        /// </summary>
        private TagList[] GetTagInfo()
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(uploadClient.TagListResponseBody);

            XmlNode root = xmldoc.DocumentElement;
            XmlNode tags = root.SelectSingleNode("tags");
            int tagCount = int.Parse(((XmlElement)tags).GetAttribute("count"));

            this.tagList = new TagList[tagCount];

            XmlNodeList tagNameList = xmldoc.GetElementsByTagName("tag_name");
            XmlNodeList useTimeList = xmldoc.GetElementsByTagName("use_time");

            for (int i = 0; i < tagCount; i++)
            {
                this.tagList[i].tagName = tagNameList[i].InnerText;
                this.tagList[i].useTime = useTimeList[i].InnerText;
            }
            return this.tagList;
        }
        
        /// <summary>
        /// Looks for folderName among the current folderArrayList and, on a match, stores its ID in
        /// fileID, lists it and pushes it. The method returns true whenever the name was found,
        /// even if authentication or the listing then failed and nothing was pushed. Callers read
        /// ret to tell these cases apart.
        /// </summary>
        private bool GetSpecifiedFolder(string folderName, ref string fileID)
        {
            bool isFolderExist = false;

            for (int i = 0; i < folderArrayList.Count; i++)
            {
                if (folderArrayList[i].folderName == folderName)
                {
                    isFolderExist = true;
                    // fileID is set before any server call, so a caller gets the ID even when the
                    // later steps fail.
                    fileID = folderArrayList[i].fileID;

                    ret = Authenticate();
                    if (ret != StateList.SUCCESS)
                    {
                        return isFolderExist;
                    }

                    ret = uploadClient.GetFolderList(false, folderArrayList[i].fileID, "folder");
                    if (ret != StateList.SUCCESS)
                    {
                        messageOutput.Message(ret, PhaseList.FOLDER_LIST);
                        return isFolderExist;
                    }

                    // The stacks grow only after a successful listing, so the top always matches
                    // the client's last response.
                    stackFileID.Push(folderArrayList[i].fileID);
                    stackFileName.Push(folderArrayList[i].folderName);
                    stackFilePath.Push(folderArrayList[i].filePath);

                    // On the first push the count is 1, so the back button stays hidden for the
                    // bottom folder.
                    if (stackFileID.Count <= 1) break;
                    this.backButton.Visible = true;
                    break;
                }
            }

            return isFolderExist;
        }

        /// <summary>
        /// Used before every server action: it keeps the current session when LoginCheck succeeds
        /// and otherwise logs in again with the command-line credentials. A failed login shows a
        /// message, and the code is returned for the caller to stop on.
        /// </summary>
        public int Authenticate()
        {
            // The wait cursor is put back after both paths, since neither returns early.
            this.Cursor = Cursors.WaitCursor;
            ret = uploadClient.LoginCheck();
            if (ret != StateList.SUCCESS)
            {
                ret = uploadClient.Login(id, password);
                if (ret != StateList.SUCCESS)
                {
                    messageOutput.Message(ret, PhaseList.LOGIN);
                }
            }
            this.Cursor = Cursors.Default;

            return ret;
        }
    }
}
