using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using Azukeru;
using Xunit;

namespace Tests.Azukeru
{
    /// <summary>
    /// The jobs of Azukeru.exe, run as a process against the storage stand-in.
    /// </summary>
    public class AzukeruJobTests : IDisposable
    {
        const string MainTitle = "フレッツ・あずけ～るへ転送";
        /// <summary>
        /// Scales designer x coordinates for forms that grow with the font. For example, x 605
        /// becomes (int)(605 × 7/6) = 705. The new-folder dialog is clicked with scale 1 instead.
        /// </summary>
        const double W = Helpers.FontScale;
        string dir = Helpers.TempDir();
        StringBuilder stubLog = new StringBuilder();
        /// <summary>
        /// app holds the latest program started by Run, so Dispose can kill it if a test leaves it
        /// running.
        /// </summary>
        Process stub, app;
        string csv;

        public AzukeruJobTests()
        {
            stub = Helpers.StartStub("azukeru_server.py", "--data " + Path.Combine(dir, "data") + " --account user1:pass1", 8801, stubLog);
            File.WriteAllText(Path.Combine(dir, "a.txt"), "aaa");
            File.WriteAllText(Path.Combine(dir, "b.txt"), "bbbb");
            csv = Path.Combine(dir, "list.csv");
            // The single CSV line quotes the path of a.txt but not that of b.txt, so both field
            // forms are exercised.
            File.WriteAllText(csv, "\"" + Path.Combine(dir, "a.txt") + "\"," + Path.Combine(dir, "b.txt") + "\n");
        }

        public void Dispose()
        {
            Helpers.Stop(stub);
            if (app != null)
            {
                Helpers.Stop(app);
            }
        }

        Process Run(string args)
        {
            // The working directory is the temp folder, so relative CSV entries such as "a.txt"
            // resolve there and clientLog.txt is written there.
            return app = Helpers.Start("mono", Path.Combine(Helpers.Root, "001_Azukeru", "src", "bin", "Debug", "Azukeru.exe") + " " + args, dir);
        }

        Process StartMain()
        {
            Process process = Run("/c " + csv + " /i user1 /p pass1");
            Helpers.Window(MainTitle);
            return process;
        }

        /// <summary>
        /// Logs in with the program's own client and lists a folder (the top when fileID is null).
        /// </summary>
        static UploadClient Client()
        {
            UploadClient client = new UploadClient(0);
            // The asserted login lets the later folder, upload and tag calls run in a session.
            Assert.Equal(StateList.SUCCESS, client.Login("user1", "pass1"));
            return client;
        }

        static string FolderID(UploadClient client, string parentID, string name)
        {
            // The first argument is true only when listing the top level. The XPath takes the
            // file_id of the folder element whose folder_name equals the name, and null means no
            // such folder exists.
            Assert.Equal(StateList.SUCCESS, client.GetFolderList(parentID == null, parentID, "folder"));
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(client.FoderListResponseBody);
            XmlNode node = xml.SelectSingleNode("//folder[folder_name='" + name + "']/file_id");
            return node == null ? null : node.InnerText;
        }

        static string DefaultFolderID(UploadClient client)
        {
            // Finds the default folder inside マイフォルダ. If マイフォルダ is missing, the inner call gives
            // null, so the top level is listed again and searched for the default name.
            return FolderID(client, FolderID(client, null, "マイフォルダ"), UriList.defaultFolderName);
        }

        static string Listing(UploadClient client, string folderID)
        {
            Assert.Equal(StateList.SUCCESS, client.GetFolderList(false, folderID, "folder"));
            // Returns the raw XML body; tests look in it for paths such as "/sub/a.txt".
            return client.FoderListResponseBody;
        }

        [Fact]
        public void StartCreatesTheDefaultFolderAndCancelLogsOut()
        {
            Process process = StartMain();
            // Only starting the program, with no clicks yet, has to create the default folder.
            Assert.NotNull(DefaultFolderID(Client()));

            Helpers.Click(Helpers.Window(MainTitle), W, 722, 535);
            Assert.True(Helpers.Exits(process));
            Assert.Equal(StateList.SUCCESS, process.ExitCode);
            Assert.Contains("POST /logout", stubLog.ToString());
            Assert.True(File.Exists(Path.Combine(dir, "clientLog.txt")));
        }

        [Fact]
        public void WrongArgumentsAndPasswordEndInTheirExitCodes()
        {
            // No arguments at all must end with INVALID_COMMAND_PARAM and no window to dismiss.
            Process process = Run("");
            Assert.True(Helpers.Exits(process));
            Assert.Equal(StateList.INVALID_COMMAND_PARAM, process.ExitCode);

            process = Run("/c " + csv + " /i user1 /p wrong");
            // The wrong password raises a message box titled ログイン, which has to be dismissed
            // before the program exits.
            Helpers.Answer("ログイン");
            Assert.True(Helpers.Exits(process));
            Assert.Equal(StateList.LOGIN_FAILED, process.ExitCode);
        }

        [Fact]
        public void AuthenticationOnlyExitsWithSuccessAndNoFolderWork()
        {
            // With /a the program only logs in, so the default folder must still be missing
            // afterwards.
            Process process = Run("/c " + csv + " /i user1 /p pass1 /a");
            Assert.True(Helpers.Exits(process));
            Assert.Equal(StateList.SUCCESS, process.ExitCode);
            Assert.Null(DefaultFolderID(Client()));
        }

        [Fact]
        public void DoubleClickEntersASubfolderAndTheTransferUploadsThereWithTags()
        {
            UploadClient client = Client();
            Process process = StartMain();
            // The client logs in before the program starts. The default folder exists once
            // StartMain returns, so "sub" is created inside it.
            client.GetInstance_HttpRequestResponse().HTTP_FILE_ID = DefaultFolderID(client);
            Assert.Equal(StateList.SUCCESS, client.CreateFolder("sub"));
            string main = Helpers.Window(MainTitle);
            Helpers.Click(main, W, 90, 208);
            // The test relies on the row at this point being the folder to enter at each of the
            // two levels. The listing of sub checked below shows where the files landed.
            Helpers.Click(main, W, 129, 268, 2);
            Helpers.Click(main, W, 129, 268, 2);
            Helpers.Click(main, W, 625, 457);
            // Typed as one comma-separated string; the tag rules trim it to x and y, which are
            // checked in the tag list.
            Helpers.Type("x, y");
            Helpers.Click(main, W, 605, 535);
            // Dismissing the completion message box lets the program exit.
            Helpers.Answer("転送");
            Assert.True(Helpers.Exits(process));

            string listing = Listing(client, FolderID(client, DefaultFolderID(client), "sub"));
            Assert.Contains("/sub/a.txt", listing);
            Assert.Contains("/sub/b.txt", listing);
            Assert.Equal(StateList.SUCCESS, client.GetTagList());
            Assert.Contains("<tag_name>x</tag_name>", client.TagListResponseBody);
            Assert.Contains("<tag_name>y</tag_name>", client.TagListResponseBody);
        }
    
        [Fact]
        public void NewFolderIsCreatedInTheCurrentFolderAndABlankNameIsRefused()
        {
            Process process = StartMain();
            Helpers.Click(Helpers.Window(MainTitle), W, 393, 208);
            string dialog = Helpers.Window("新規フォルダ作成");
            // An OK with an empty name must be refused with the フォルダ作成 message box. The name is
            // then typed and OK is pressed again on the same dialog.
            Helpers.Click(dialog, 1, 253, 76);
            Helpers.Answer("フォルダ作成");
            Helpers.Click(Helpers.Window("新規フォルダ作成"), 1, 192, 42);
            Helpers.Type("new");
            Helpers.Click(dialog, 1, 253, 76);

            UploadClient client = Client();
            // The program starts in the default folder, so the new folder must appear there.
            Assert.NotNull(FolderID(client, DefaultFolderID(client), "new"));
        }

        [Fact]
        public void RecentTagsAreListedAndTheCheckedOnesGoWithTheTransfer()
        {
            Process process = StartMain();
            UploadClient client = Client();
            client.GetInstance_HttpRequestResponse().HTTP_FILE_ID = FolderID(client, null, "マイフォルダ");
            // Uploading the CSV itself with tags t1 and t2 makes them recent tags for the tag
            // dialog to list.
            Assert.Equal(StateList.SUCCESS, client.FileUpload(csv, new string[] { "t1", "t2" }));

            string main = Helpers.Window(MainTitle);
            Helpers.Click(main, W, 698, 496);
            string dialog = Helpers.Window("タグ選択");
            Helpers.Click(dialog, W, 230, 208);
            Helpers.Answer("タグ");
            Helpers.Click(dialog, W, 20, 52);
            Helpers.Click(dialog, W, 230, 208);
            Helpers.Click(main, W, 605, 535);
            Helpers.Answer("転送");
            Assert.True(Helpers.Exits(process));

            string state = File.ReadAllText(Path.Combine(dir, "data", "state.json"));
            Assert.Matches("\"name\": \"a.txt\",[^}]*\"tags\": \\[\\s*\"t2\"\\s*\\]", state);
        }

        [Fact]
        public void AFailedTransferKeepsTheUnsentFilesForTheNextTry()
        {
            string missing = Path.Combine(dir, "c.txt");
            // The missing c.txt sits between a.txt and b.txt, so the first transfer sends a.txt
            // and stops there. The program stays open for a second try.
            File.WriteAllText(csv, "a.txt," + missing + ",b.txt\n");
            Process process = StartMain();
            string main = Helpers.Window(MainTitle);
            Helpers.Click(main, W, 605, 535);
            Helpers.Answer("転送");
            UploadClient client = Client();
            Assert.Contains("/a.txt", Listing(client, DefaultFolderID(client)));
            // Reads the body fetched by the Listing call on the line above.
            Assert.DoesNotContain("/b.txt", client.FoderListResponseBody);

            File.WriteAllText(missing, "c");
            Helpers.Click(Helpers.Window(MainTitle), W, 605, 535);
            Helpers.Answer("転送");
            Assert.True(Helpers.Exits(process));
            string listing = Listing(client, DefaultFolderID(client));
            Assert.Contains("/b.txt", listing);
            Assert.Contains("/c.txt", listing);
            // Counts occurrences: one "/a.txt" splits the listing into 2 pieces, and 2 − 1 = 1, so
            // a.txt was not sent twice.
            Assert.Equal(1, listing.Split(new string[] { "/a.txt" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void AStoppedTransferKeepsTheUnsentFilesForTheNextTry()
        {
            // Sending the named pipe waits until it is written, so the stop comes during that upload.
            string pipe = Path.Combine(dir, "pipe.txt");
            // mkfifo makes a named pipe whose reads block until something writes to it, so the
            // upload of pipe.txt is held open while stop is clicked in the 転送中 window.
            Helpers.Start("mkfifo", pipe, dir).WaitForExit();
            File.WriteAllText(csv, "a.txt," + pipe + ",b.txt\n");
            Process process = StartMain();
            Helpers.Click(Helpers.Window(MainTitle), W, 605, 535);
            Helpers.Click(Helpers.Window("転送中"), W, 322, 95);
            // Writing to the pipe releases the held upload; timeout caps the wait at 20 seconds.
            Helpers.Start("timeout", "20 sh -c \"echo c > " + pipe + "\"", dir).WaitForExit();
            // After a stop the program must return to its main window rather than exit.
            Assert.False(process.WaitForExit(3000));
            UploadClient client = Client();
            // The upload in progress still finishes, but b.txt is not sent.
            Assert.Contains("/pipe.txt", Listing(client, DefaultFolderID(client)));
            Assert.DoesNotContain("/b.txt", client.FoderListResponseBody);

            Helpers.Click(Helpers.Window(MainTitle), W, 605, 535);
            Helpers.Answer("転送");
            Assert.True(Helpers.Exits(process));
            string listing = Listing(client, DefaultFolderID(client));
            Assert.Contains("/b.txt", listing);
            Assert.Equal(1, listing.Split(new string[] { "/pipe.txt" }, StringSplitOptions.None).Length - 1);
        }
    }
}
