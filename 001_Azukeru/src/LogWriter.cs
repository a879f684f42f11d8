using System;
using System.IO;

namespace Azukeru
{
    /// <summary>
    /// Appends time-stamped lines to a log file in the folder of the CSV.
    /// </summary>
    public class LogWriter
    {
        string logPath;

        public LogWriter(string csvPath, string fileName)
        {
            logPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(csvPath)), fileName);
            File.AppendAllText(logPath, "");
        }

        public void AddLog(string message)
        {
            lock (this)
            {
                File.AppendAllText(logPath, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + message + Environment.NewLine);
            }
        }
    }
}
