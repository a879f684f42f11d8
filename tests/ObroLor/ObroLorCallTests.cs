/*
 * Calls ObroLor's classes directly inside the test process, with no window or separate process. It
 * checks two encoding detectors on the same Japanese text encoded as ISO-2022-JP (50220),
 * Shift_JIS (932), EUC-JP (51932), UTF-8 and UTF-16. It also checks date and millisecond
 * conversion, image scaling into the ForeGC and BackGC folders, and the connection check on port
 * 8803. Finally, it checks that QueryLog.Start clears the GmailLog folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using global::ObroLor;
using Xunit;

namespace Tests.ObroLor
{
    /// <summary>
    /// The program's own calls that nothing in its sources calls yet, called in the test process
    /// (its config points the connection check at 127.0.0.1:8803).
    /// </summary>
    public class ObroLorCallTests
    {
        /// <summary>
        /// Each test instance gets its own temporary folder, so the image and log folders never
        /// carry over between tests.
        /// </summary>
        string dir = Helpers.TempDir();

        [Fact]
        public void GetCodeTellsTheEncodings()
        {
            string text = "日本語のテキストです";
            Assert.Equal(Encoding.ASCII, CharCodeDetector.GetCode(Encoding.ASCII.GetBytes("plain text")));
            Assert.Equal(50220, CharCodeDetector.GetCode(Encoding.GetEncoding(50220).GetBytes(text)).CodePage);
            Assert.Equal(932, CharCodeDetector.GetCode(Encoding.GetEncoding(932).GetBytes(text)).CodePage);
            Assert.Equal(51932, CharCodeDetector.GetCode(Encoding.GetEncoding(51932).GetBytes(text)).CodePage);
            Assert.Equal(Encoding.UTF8, CharCodeDetector.GetCode(Encoding.UTF8.GetBytes(text)));
            // "ab" in UTF-16LE without a byte order mark is 61 00 62 00; the zero bytes alone are
            // enough for it to be recognised.
            Assert.Equal(Encoding.Unicode, CharCodeDetector.GetCode(Encoding.Unicode.GetBytes("ab")));
            // A lone 0x01 control byte makes GetCode return null, whereas detectCharCode reports
            // BINARY for similar input.
            Assert.Null(CharCodeDetector.GetCode(new byte[] { 0x41, 0x01, 0x42 }));
        }

        [Fact]
        public void DetectCharCodeTellsTheEncodings()
        {
            CharCodeDetector detector = new CharCodeDetector();
            // detectCharCode takes the buffer and how many of its bytes to examine; here every
            // byte is examined.
            Func<byte[], CharCode> detect = bytes => detector.detectCharCode(bytes, bytes.Length);
            string text = "日本語のテキストです";
            Assert.Equal(CharCode.ASCII, detect(Encoding.ASCII.GetBytes("plain text")));
            Assert.Equal(CharCode.JIS, detect(Encoding.GetEncoding(50220).GetBytes(text)));
            Assert.Equal(CharCode.SJIS, detect(Encoding.GetEncoding(932).GetBytes(text)));
            Assert.Equal(CharCode.EUC, detect(Encoding.GetEncoding(51932).GetBytes(text)));
            Assert.Equal(CharCode.UTF8N, detect(Encoding.UTF8.GetBytes(text)));
            Assert.Equal(CharCode.UTF16LE, detect(Encoding.Unicode.GetBytes("ab")));
            Assert.Equal(CharCode.UTF16BE, detect(Encoding.BigEndianUnicode.GetBytes("ab")));
            Assert.Equal(CharCode.BINARY, detect(new byte[] { 0x41, 0xFF, 0x01, 0x42 }));
        }

        [Fact]
        public void DatesConvertToMillisecondsAndBack()
        {
            ConvertDataTime convert = new ConvertDataTime();
            DateTime local = new DateTime(2014, 3, 5, 9, 7, 0, DateTimeKind.Local);
            // The expected value is built from the local time converted to UTC, so the test holds
            // in any time zone.
            long msec = (long)(local.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            Assert.Equal(msec, convert.ConvertDataTimeToMilliseconds("2014/03/05 9:07:00"));
            // A time without seconds does not match the expected format and returns -1.
            Assert.Equal(-1, convert.ConvertDataTimeToMilliseconds("2014/03/05 9:07"));
            Assert.Equal(local, convert.ConvertMillisecondsToDataTime(msec));
        }

        [Fact]
        public void ImagesAreScaledTo800PixelsByTheFlooredRatio()
        {
            string images = Path.Combine(dir, "images");
            Directory.CreateDirectory(images);
            new Bitmap(1200, 600).Save(Path.Combine(images, "wide.png"));
            new Bitmap(400, 100).Save(Path.Combine(images, "small.png"));

            // The last argument picks the output folder: 0 writes to ForeGC and 1 to BackGC, each
            // under the given base path and without a file extension.
            ImageScale.Main(dir + "/", images, 0);
            ImageScale.Main(dir + "/", images, 1);

            using (Bitmap wide = new Bitmap(Path.Combine(dir, "ForeGC", "wide")))
            using (Bitmap small = new Bitmap(Path.Combine(dir, "BackGC", "small")))
            {
                // 800/1200 = 0.666… is floored to 0.66, giving 1200×0.66 = 792 and 600×0.66 = 396.
                // For the small image, 800/400 = 2 gives 800×200, so small images are enlarged.
                Assert.Equal(new Size(792, 396), wide.Size);
                Assert.Equal(new Size(800, 200), small.Size);
            }
        }

        [Fact]
        public void TheConnectionCheckIsTrueOnlyWhenTheEndpointAnswers()
        {
            // Nothing listens on 8803 before the stub starts, so the first check must be false.
            Assert.False(new InternetConnectedState().IsInternetConnected());
            System.Diagnostics.Process stub = Helpers.StartStub("google_token_server.py", "", 8803, new StringBuilder());
            try
            {
                Assert.True(new InternetConnectedState().IsInternetConnected());
            }
            finally
            {
                Helpers.Stop(stub);
            }
        }

        [Fact]
        public void QueryLogStartEmptiesTheGmailLogFolderAndStartsTheNativeLog()
        {
            string logs = Path.Combine(dir, "GmailLog");
            Directory.CreateDirectory(logs);
            File.WriteAllText(Path.Combine(logs, "old.txt"), "old");

            QueryLog.Start(dir + "\\cards.db");

            // The old file is removed and only the newly created YmGC.log is left.
            Assert.Equal(new[] { Path.Combine(logs, "YmGC.log") }, Directory.GetFiles(logs));
        }
    }
}
