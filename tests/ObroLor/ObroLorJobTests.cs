/*
 * Drives ObroLor.exe's authorization window as a separate process. The tests type an authorization
 * code and click buttons, with a token stub on port 8803 that accepts only the code "GOOD". Each
 * test gets a fresh SQLite card database in its own folder. Results are read from the
 * refresh-token column and from ObroLor.log in that folder. Dispose stops the stub before the
 * program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests.ObroLor
{
    /// <summary>
    /// The authorization screen, run as a process against the token stand-in and a card
    /// database made from stubs/cards_schema.sql.
    /// </summary>
    public class ObroLorJobTests : IDisposable
    {
        const string Title = "Gmail連絡先 アカウント認証";
        string dir = Helpers.TempDir();
        string db;
        StringBuilder output = new StringBuilder();
        Process stub, app;

        public ObroLorJobTests()
        {
            db = NewDatabase(dir);
            // The stub is started here, so tests that need a different reply on 8803 must stop it
            // first to free the port.
            stub = Helpers.StartStub("google_token_server.py", "--code GOOD", 8803, new StringBuilder());
        }

        public void Dispose()
        {
            Helpers.Stop(stub);
            if (app != null)
            {
                Helpers.Stop(app);
            }
        }

        public static string NewDatabase(string dir)
        {
            string db = Path.Combine(dir, "cards.db");
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + db))
            {
                connection.Open();
                // The whole schema file is run as one command, so it must be valid as a single
                // batch.
                new SqliteCommand(File.ReadAllText(Path.Combine(Helpers.Root, "stubs", "cards_schema.sql")), connection).ExecuteNonQuery();
            }
            return db;
        }

        public static object StoredToken(string db)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + db))
            {
                connection.Open();
                // ExecuteScalar returns the column of the first row; DBNull.Value means the Google
                // row exists with no token stored yet.
                return new SqliteCommand("SELECT SynchronizeRefreshToken FROM SynchronizeInfoTable WHERE SynchronizeServer='google'", connection).ExecuteScalar();
            }
        }

        string Start(string more = "")
        {
            string exe = Helpers.CopyProgram("003_ObroLor", "ObroLor.exe", "https://accounts.google.com", "http://127.0.0.1:8803", dir);
            // The program writes its log file into dir, which is its working directory here.
            app = Helpers.Start("mono", exe + " /d " + db + " /p secret" + more, dir, output);
            return Helpers.Window(Title);
        }

        void Authorize(string window, string code)
        {
            // Clicks into the code field, clears any earlier text with select-all and backspace,
            // types the code, then clicks the authorize button at (276, 114).
            Helpers.Click(window, 1, 200, 75);
            Helpers.Xdotool("key ctrl+a BackSpace");
            Helpers.Type(code);
            Helpers.Click(window, 1, 276, 114);
        }

        string Log()
        {
            return File.ReadAllText(Path.Combine(dir, "ObroLor.log"));
        }

        [Fact]
        public void AnAcceptedCodeStoresTheRefreshTokenAndANewStartShowsIt()
        {
            string window = Start();
            // The program echoes its parsed "/d" argument to standard output.
            Assert.Contains("/d: " + db, output.ToString());
            Authorize(window, "GOOD");
            Helpers.Answer("認証完了");
            Assert.StartsWith("1/", (string)StoredToken(db));

            // The button at (369, 114) closes the window, so the process is expected to exit.
            Helpers.Click(window, 1, 369, 114);
            Assert.True(Helpers.Exits(app));
            // The log is deleted so the next assertion can only match lines from the second run.
            File.Delete(Path.Combine(dir, "ObroLor.log"));
            // A value switch given last, with no value, is passed over.
            Start(" /x");
            // The second run finds the token stored by the first and logs its success on start.
            Assert.Contains("GetRefreshToken: success", Log());
        }

        [Fact]
        public void AWrongCodeAndAMissingEndpointAreShownAndLeaveTheDatabase()
        {
            string window = Start();
            Authorize(window, "WRONG");
            Helpers.Answer("同期エラー");
            Assert.Contains("Exception 3", Log());

            // With the stub stopped, nothing answers on 8803, and the program logs a different
            // exception number (4) than for a rejected code (3).
            Helpers.Stop(stub);
            Authorize(window, "GOOD");
            Helpers.Answer("同期エラー");
            Assert.Contains("Exception 4", Log());
            Assert.Equal(DBNull.Value, StoredToken(db));
        }
    
        /// <summary>
        /// Serves one token reply on 127.0.0.1:8803.
        /// </summary>
        static void Reply(int status, string body)
        {
            // The listener handles a single request on a background thread and then stops, so each
            // call serves exactly one reply.
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8803/");
            listener.Start();
            new Thread(() =>
            {
                HttpListenerContext context = listener.GetContext();
                context.Response.StatusCode = status;
                byte[] data = Encoding.UTF8.GetBytes(body);
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
                listener.Stop();
            }).Start();
        }

        [Fact]
        public void AReplyWithoutRefreshTokenFailsTheAuthentication()
        {
            string window = Start();
            Helpers.Stop(stub);
            // The reply is a 200 with an access token but no refresh_token, which the program
            // treats as failure (Exception 1) and stores nothing.
            Reply(200, "{\"access_token\":\"a\",\"expires_in\":3600}");
            Authorize(window, "GOOD");
            Helpers.Answer("同期エラー");
            Assert.Contains("Exception 1", Log());
            Assert.Equal(DBNull.Value, StoredToken(db));
        }
    }
}
