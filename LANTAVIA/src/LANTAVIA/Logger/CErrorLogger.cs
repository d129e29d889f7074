/*
 * Appends timestamped, typed lines to rotating log files and prunes old ones. Each public Log
 * method funnels into Write, which under one lock derives the file name from the current clock.
 * When that name differs from the last one used, Write recreates the folder and deletes surplus
 * files before appending. Any failure is swallowed and reported as a false return, so a caller
 * never gets an exception from logging.
 */
using System;
using System.IO;
using System.Linq;

namespace LANTAVIA.Logger
{
    /// <summary>
    /// Log file logger of the S7A OPC UA Server service. Each line carries the time, the process id
    /// and the entry type. A new file is started every day, or every hour when perHour is set; at
    /// most maxFiles files are kept in the folder, the oldest are deleted.
    /// </summary>
    public class CErrorLogger
    {
        private const string FILE_PREFIX = "S7AOPCUAServer_";
        private readonly object logLock = new object();
        private readonly int processId;
        private readonly string logFilePath;
        private readonly int maxFiles;
        private readonly bool perHour;
        private string currentFile;

        public CErrorLogger(int processId, string logFilePath, int maxFiles, bool perHour)
        {
            this.processId = processId;
            this.logFilePath = Path.GetFullPath(logFilePath);
            // A zero or negative maxFiles becomes 1, so only the current file survives pruning.
            this.maxFiles = maxFiles > 0 ? maxFiles : 1;
            this.perHour = perHour;
            Directory.CreateDirectory(this.logFilePath);
        }

        public string LogFilePath
        {
            get { return this.logFilePath; }
        }

        /// <summary>
        /// The file the next line goes to.
        /// </summary>
        public string CurrentLogFile
        {
            get
            {
                DateTime now = DateTime.Now;
                // The hourly form gives names such as S7AOPCUAServer_yyyyMMdd_14.log; both forms
                // sort chronologically as ordinal strings, which RemoveOldFiles relies on.
                string name = FILE_PREFIX + (perHour ? now.ToString("yyyyMMdd_HH") : now.ToString("yyyyMMdd")) + ".log";
                return Path.Combine(this.logFilePath, name);
            }
        }

        public bool LogInformation(string text)
        {
            return Write("INFO", text);
        }

        public bool LogWarning(string text)
        {
            return Write("WARNING", text);
        }

        public bool LogError(string text)
        {
            return Write("ERROR", text);
        }

        public bool Log(string text)
        {
            return Write("LOG", text);
        }

        public bool LogDebugHist(string text)
        {
            return Write("DEBUG", text);
        }

        public bool LogException(Exception ex)
        {
            return LogException(ex, String.Empty);
        }

        public bool LogException(Exception ex, string text)
        {
            // A null exception is logged as the text <null> instead of throwing.
            string message = (ex == null) ? "<null>" : ex.ToString();
            if (!String.IsNullOrEmpty(text))
            {
                message = text + Environment.NewLine + message;
            }
            return Write("EXCEPTION", message);
        }

        private bool Write(string type, string text)
        {
            try
            {
                lock (logLock)
                {
                    string file = CurrentLogFile;
                    // currentFile starts null, so the first write of a process also prunes; after
                    // that, pruning runs only when the day or hour rolls over.
                    if (file != currentFile)
                    {
                        currentFile = file;
                        // A folder removed since construction is created again before appending.
                        Directory.CreateDirectory(this.logFilePath);
                        RemoveOldFiles(file);
                    }
                    File.AppendAllText(file, String.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}{4}", DateTime.Now, processId, type, text, Environment.NewLine));
                }
                return true;
            }
            catch (Exception)
            {
                // Any IO error, including a failed delete while pruning, gives false; currentFile
                // is already updated, so pruning is not retried before the next rollover.
                return false;
            }
        }

        // keeps maxFiles files including the one about to be written
        private void RemoveOldFiles(string newFile)
        {
            // The current file is excluded case-insensitively, so it is neither counted nor
            // deleted.
            var oldFiles = Directory.GetFiles(this.logFilePath, FILE_PREFIX + "*.log")
                .Where(f => !String.Equals(f, newFile, StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(f => Path.GetFileName(f), StringComparer.Ordinal)
                .ToList();
            // Files are ordered newest first. Example: with maxFiles 3 and five older files,
            // indexes 2 to 4 are deleted, leaving two plus the new one.
            for (int i = this.maxFiles - 1; i < oldFiles.Count; i++)
            {
                File.Delete(oldFiles[i]);
            }
        }
    }
}
