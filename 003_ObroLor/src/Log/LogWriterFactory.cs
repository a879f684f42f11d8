/*
 * Builds a log writer for a database path, putting ObroLor.log in the database's folder. Every
 * instance appends lines under one lock shared by the type, so concurrent calls do not interleave
 * their lines.
 */
using System;
using System.IO;

namespace ObroLor.Log
{
    /// <summary>
    /// Gives the log writer of a database: ObroLor.log in the database's folder.
    /// </summary>
    class LogWriterFactory
    {
        public static ILogWriter GetInstance(string dbPath)
        {
            // Keeps everything up to and including the last slash or backslash, so "C:\data\x.mdb"
            // gives "C:\data\ObroLor.log". With no separator, -1 + 1 = 0 leaves just "ObroLor.log"
            // in the working directory.
            return new FileLogWriter(dbPath.Substring(0, dbPath.LastIndexOfAny(new char[] { '\\', '/' }) + 1) + "ObroLor.log");
        }

        class FileLogWriter : ILogWriter
        {
            private string logPath;

            public FileLogWriter(string logPath)
            {
                this.logPath = logPath;
            }

            public void AddLog(string className, string methodName, string message)
            {
                // The lock is on the type object, so it is shared by all writers in the process.
                lock (typeof(FileLogWriter))
                {
                    File.AppendAllText(logPath, string.Format("{0:yyyy/MM/dd HH:mm:ss} {1}.{2}: {3}{4}", DateTime.Now, className, methodName, message, Environment.NewLine));
                }
            }
        }
    }
}
