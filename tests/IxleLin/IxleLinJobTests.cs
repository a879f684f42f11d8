/*
 * Runs IxleLin.exe as a separate process against a local Salesforce stub listening on port 8802,
 * then checks what the stub stored. Each test writes a card CSV into the stub's folder and starts
 * the program with credentials, a mode (Lead or Contact), an account option and the file path. It
 * then waits for the exit code and reads the stored records back through SalesforceStub.Stored.
 * The output buffer collects the program's console text, and Dispose stops the program before the
 * stub.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace Tests.IxleLin
{
    /// <summary>
    /// The jobs of IxleLin.exe, run as a process against the Salesforce stand-in; the exe runs
    /// from a copy whose config points the web reference at the stand-in.
    /// </summary>
    public class IxleLinJobTests : IDisposable
    {
        const string Title = "Salesforce データ転送";
        /// <summary>
        /// Replaced by StartWithAccounts when a test needs Accounts to exist beforehand, so that
        /// call must come before Run, which copies the exe into this stub's folder.
        /// </summary>
        SalesforceStub sf = new SalesforceStub();
        StringBuilder output = new StringBuilder();
        Process app;

        public void Dispose()
        {
            if (app != null)
            {
                Helpers.Stop(app);
            }
            sf.Dispose();
        }

        void StartWithAccounts(params string[] names)
        {
            sf.Dispose();
            sf = new SalesforceStub(names);
        }

        /// <summary>
        /// The copy is made in sf.Dir and started there under mono, so the program, the card files
        /// and the stub's records.json share one folder.
        /// </summary>
        Process Run(string args)
        {
            string exe = Helpers.CopyProgram("002_IxleLin", "IxleLin.exe", "https://login.salesforce.com", "http://127.0.0.1:8802", sf.Dir);
            app = Helpers.Start("mono", exe + " " + args, sf.Dir, output);
            // Standard input is closed at once, so the process reads end of input rather than
            // waiting for input.
            app.StandardInput.Close();
            return app;
        }

        Process Send(string mode, string account, string file, string token = "TOKEN")
        {
            return Run("/u user@example.com /p pw /t " + token + " /m " + mode + " /a " + account + " /f " + file);
        }

        static void Ends(Process process, int code)
        {
            Assert.True(Helpers.Exits(process));
            Assert.Equal(code, process.ExitCode);
        }

        [Fact]
        public void LeadsAreSentInBlocksWithThePlaceholderCompanyAndOnlyValidEmails()
        {
            // Of the 230 rows, row 0 has an empty company and row 1 has an address without a dot;
            // every other row is valid.
            string cards = sf.Cards(Enumerable.Range(0, 230).Select(i => SalesforceStub.Row(i, i == 0 ? "" : "会社", i == 1 ? "bad@address" : "u@example.com")));
            Process process = Send("Lead", "NoAccount", cards);
            Ends(process, 0);

            var leads = sf.Stored("Lead");
            Assert.Equal(230, leads.Count);
            Assert.Equal("社名なし", leads[0]["Company"]);
            Assert.Equal("", leads[1]["Email"]);
            Assert.Equal("u@example.com", leads[2]["Email"]);
        }

        [Fact]
        public void ContactsWithAccountCreateAMissingAccountOnceAndLinkToIt()
        {
            // Two rows name company A and one names company B, so a correct run creates two
            // Accounts, not three.
            string cards = sf.Cards(new[] { SalesforceStub.Row(0, "会社A", ""), SalesforceStub.Row(1, "会社A", ""), SalesforceStub.Row(2, "会社B", "") });
            Ends(Send("Contact", "Account", cards), 0);

            var accounts = sf.Stored("Account");
            Assert.Equal(new[] { "会社A", "会社B" }, accounts.Select(a => a["Name"]));
            // Contacts come back in row order: rows 0 and 1 both link to the first Account's Id,
            // and row 2 links to the second.
            Assert.Equal(new[] { accounts[0]["Id"], accounts[0]["Id"], accounts[1]["Id"] }, sf.Stored("Contact").Select(c => c["AccountId"]));
        }

        [Fact]
        public void ContactsWithoutAccountLinkOnlyToExistingAccounts()
        {
            StartWithAccounts("会社A");
            string cards = sf.Cards(new[] { SalesforceStub.Row(0, "会社A", ""), SalesforceStub.Row(1, "会社B", "") });
            Ends(Send("Contact", "NoAccount", cards), 0);

            Assert.Single(sf.Stored("Account"));
            var contacts = sf.Stored("Contact");
            Assert.Equal(sf.Stored("Account")[0]["Id"], contacts[0]["AccountId"]);
            // Company B has no Account, and NoAccount mode creates none, so that contact has no
            // AccountId field at all.
            Assert.False(contacts[1].ContainsKey("AccountId"));
        }

        [Fact]
        public void MissingFileEmptyFileAndWrongTokenAreShownAndEndInTheirCodes()
        {
            // Each failing case shows an error dialog, which must be answered before the process
            // can end with its code: 2 for a missing or unreadable file, 3 for a rejected token.
            Process process = Send("Lead", "NoAccount", Path.Combine(sf.Dir, "none.csv"));
            Helpers.Answer("エラー");
            Ends(process, 2);

            process = Send("Lead", "NoAccount", sf.Cards(new[] { "no,quoted,fields" }));
            Helpers.Answer("エラー");
            Ends(process, 2);

            process = Send("Lead", "NoAccount", sf.Cards(new[] { SalesforceStub.Row(0, "会社", "") }), "WRONG");
            Helpers.Answer("エラー");
            // No completion is shown for the seconds it would stay.
            Assert.True(process.WaitForExit(2000));
            Ends(process, 3);
            Assert.Empty(sf.Stored("Lead"));
        }

        [Fact]
        public void TheConnectionCheckLogsInListsTheObjectsAndLogsOut()
        {
            Ends(Run("/u user@example.com /p pw /t TOKEN /c"), 0);
            Assert.Contains("Account\nContact\nLead", output.ToString());
            // Splitting on "POST" yields one more piece than there are POSTs, so this counts
            // exactly three requests.
            Assert.Equal(3, sf.Log.ToString().Split(new[] { "POST" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void StopClosesTheDialogDuringTheTransfer()
        {
            string cards = sf.Cards(Enumerable.Range(0, 400).Select(i => SalesforceStub.Row(i, "会社" + i, "")));
            Process process = Send("Contact", "Account", cards);
            // The click at (322, 91) in the transfer window is expected to stop the job. With 400
            // distinct companies, fewer than 400 Accounts shows the job stopped before the end,
            // yet the exit code is still 0.
            Helpers.Click(Helpers.Window(Title), 1, 322, 91);
            Ends(process, 0);
            Assert.True(sf.Stored("Account").Count < 400);
        }
    
        [Fact]
        public void RowsAreParsedCutAndSentInFullBlocksWithTheEmailRule()
        {
            string[] emails = { "a@b.c", "x.y@z", "@b.c", "a@bc", "ab.c" };
            string[] rows = Enumerable.Range(0, 400).Select(i => SalesforceStub.Row(i, "会社", i < 5 ? emails[i] : "", i == 0 ? new string('9', 25) : "1")).ToArray();
            // A blank line and a two-field row are inserted after row 199. The count of 400 shows
            // both were skipped, and "名399" as the last first name shows the order survives the
            // skipped lines.
            Ends(Send("Lead", "NoAccount", sf.Cards(rows.Take(200).Concat(new[] { "", "\"too\",\"few\"" }).Concat(rows.Skip(200)))), 0);

            var leads = sf.Stored("Lead");
            Assert.Equal(400, leads.Count);
            // Row 0's 25-digit postal code comes back cut to its first 20 characters.
            Assert.Equal(new string('9', 20), leads[0]["PostalCode"]);
            Assert.Equal(new[] { "a@b.c", "x.y@z", "", "", "" }, leads.Take(5).Select(l => l["Email"]));
            Assert.Equal("名399", leads[399]["FirstName"]);
        }

        [Fact]
        public void TheAccountIsFoundOnALaterQueryPage()
        {
            // The stub seeds these 300 Accounts with Ids "Acc0" to "Acc299", so company 280 must
            // link to "Acc280".
            StartWithAccounts(Enumerable.Range(0, 300).Select(i => "会社" + i).ToArray());
            Ends(Send("Contact", "NoAccount", sf.Cards(new[] { SalesforceStub.Row(0, "会社280", "") })), 0);
            Assert.Equal("Acc280", sf.Stored("Contact")[0]["AccountId"]);
        }
    }
}
