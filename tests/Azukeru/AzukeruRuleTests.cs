using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Azukeru;
using Xunit;

namespace Tests.Azukeru
{
    public class AzukeruRuleTests
    {
        [Fact]
        public void TheCsvGivesEveryNonEmptyFieldWithoutItsQuotes()
        {
            string csv = Path.Combine(Helpers.TempDir(), "list.csv");
            // The expected result shows a quoted field keeping its space, a leading space dropped,
            // the blank line and the empty fields of ",e.png," skipped, and the last quoted field
            // keeping its comma while "" becomes one quote.
            File.WriteAllText(csv, "\"C:\\a b.jpg\", d.txt\n\n,e.png,\n\"/r, \"\"f\"\".txt\",/b.txt\n");
            Assert.Equal(new string[] { "C:\\a b.jpg", "d.txt", "e.png", "/r, \"f\".txt", "/b.txt" }, new ConvertCSV().GetFilePathFromCSV(csv));
        }

        [Fact]
        public void TagsAreSplitAtCommasAndTrimmedAndAnEmptyOneIsRefused()
        {
            string[] tags = new string[0];
            Assert.Equal(StateList.SUCCESS, new SplitTag().GetTags(" a ,b", ref tags));
            Assert.Equal(new string[] { "a", "b" }, tags);
            // The empty field between the commas gives TAG_INVALID and leaves tags as the previous
            // call set them.
            Assert.Equal(StateList.TAG_INVALID, new SplitTag().GetTags("a,,b", ref tags));
            Assert.Equal(new string[] { "a", "b" }, tags);
        }

        [Fact]
        public void TheComparerReversesOnTheSameColumnAndStartsAscendingOnAnother()
        {
            ListViewItem a = new ListViewItem(new string[] { "a", "2" });
            ListViewItem b = new ListViewItem(new string[] { "b", "1" });
            ListViewItemComparer comparer = new ListViewItemComparer();
            // Starts on column 0 in ascending order, so "a" sorts before "b".
            Assert.True(comparer.Compare(a, b) < 0);
            comparer.Column = 0;
            // Setting the same column again reverses the order.
            Assert.True(comparer.Compare(a, b) > 0);
            comparer.Column = 1;
            // A new column starts ascending: "2" > "1". Setting column 1 a second time then
            // reverses it.
            Assert.True(comparer.Compare(a, b) > 0);
            comparer.Column = 1;
            Assert.True(comparer.Compare(a, b) < 0);
        }

        [Fact]
        public void EveryStateHasItsOwnMessage()
        {
            // Every public field of StateList is read as an int code, and each code must map to a
            // different message text.
            int[] states = typeof(StateList).GetFields().Select(f => (int)f.GetValue(null)).ToArray();
            Assert.Equal(states.Length, states.Select(MessageOutput.GetText).Distinct().Count());
        }

        [Fact]
        public void TheServiceAnswersEndInStateCodes()
        {
            UploadClient client = new UploadClient(0);
            Assert.Equal(StateList.NETWORK_ERROR, client.Login("user1", "pass1"));

            string dir = Helpers.TempDir();
            Process stub = Helpers.StartStub("azukeru_server.py", "--data " + dir + " --account user1:pass1 --quota 5", 8801, new StringBuilder());
            try
            {
                Assert.Equal(StateList.LOGIN_FAILED, client.Login("user1", "wrong"));
                Assert.Equal(StateList.SUCCESS, client.Login("user1", "pass1"));
                Assert.Equal(StateList.SUCCESS, client.GetFolderList(true, null, "folder"));
                client.GetInstance_HttpRequestResponse().HTTP_FILE_ID =
                    System.Text.RegularExpressions.Regex.Match(client.FoderListResponseBody, "<file_id>(.*?)</file_id>").Groups[1].Value;
                Assert.Equal(StateList.FOLDER_EXIST, client.CreateFolder("スマートフォンフォルダ"));

                string file = Path.Combine(dir, "big.txt");
                Assert.Equal(StateList.FILE_NOT_FOUND, client.FileUpload(file, new string[0]));
                File.WriteAllText(file, "123456");
                // The quota is 5 bytes and "123456" is 6, so the upload fails with CAPACITY_OVER;
                // before the file exists it fails with FILE_NOT_FOUND.
                Assert.Equal(StateList.CAPACITY_OVER, client.FileUpload(file, new string[0]));

                Assert.Equal(StateList.SUCCESS, client.Logout());
                Assert.Equal(StateList.SESSION_ERROR, client.LoginCheck());
            }
            finally
            {
                Helpers.Stop(stub);
            }
        }
    }
}
