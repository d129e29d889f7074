using System;
using System.Diagnostics;
using System.IO;

namespace ICSErrorLogger
{
    /// <summary>
    /// Kinds of log viewer entries; the log viewer (Write2LogViewerInt) handles these.
    /// </summary>
    public enum LOG_ENTRY_TYPES
    {
        None,
        Info,
        Warning,
        Error,
        Debug1,
        Debug2,
        Debug3,
    }

    /// <summary>
    /// Static error logger shared by the programs: writes dated lines to one log file a day
    /// under LogPath, creating the folder when it is missing.
    /// </summary>
    public static class CErrorLogger
    {
        private static readonly object logLock = new object();
        private static string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");

        /// <summary>
        /// LogPath - get/set the folder of the log files.
        /// </summary>
        public static string LogPath
        {
            get { return logPath; }
            set { logPath = value; }
        }

        /// <summary>
        /// LogFilePathAndName - the file today's lines go to.
        /// </summary>
        public static string LogFilePathAndName
        {
            get
            {
                return Path.Combine(logPath, string.Format("{0}_{1:yyyyMMdd}.log", Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName), DateTime.Now));
            }
        }

        /// <summary>
        /// SeeLogs - the hint appended to a message that points the user at the log file.
        /// </summary>
        public static string SeeLogs
        {
            get { return string.Format(" See the log file '{0}' for details.", LogFilePathAndName); }
        }

        public static void LogInformation(string text)
        {
            Write("INFO", text);
        }

        public static void LogWarning(string text)
        {
            Write("WARNING", text);
        }

        public static void LogError(string text)
        {
            Write("ERROR", text);
        }

        public static void LogDebug1(string text)
        {
            Write("DEBUG1", text);
        }

        public static void LogDebug2(string text)
        {
            Write("DEBUG2", text);
        }

        public static void LogDebug3(string text)
        {
            Write("DEBUG3", text);
        }

        public static void LogException(Exception exception)
        {
            LogException(exception, string.Empty);
        }

        public static void LogException(Exception exception, string text)
        {
            Write("EXCEPTION", (string.IsNullOrEmpty(text) ? "" : text + ": ") + exception);
        }

        /// <summary>
        /// GetGenericError - a text naming the method that called it, for the log viewer; with
        /// seeLogs the hint to the log file follows.
        /// </summary>
        public static string GetGenericError(bool seeLogs = true)
        {
            System.Reflection.MethodBase method = new StackFrame(1).GetMethod();
            string where = (method == null) ? "?" : method.DeclaringType?.Name + "." + method.Name;
            return string.Format("Error in {0}.", where) + (seeLogs ? SeeLogs : " ");
        }

        private static void Write(string level, string text)
        {
            lock (logLock)
            {
                try
                {
                    Directory.CreateDirectory(logPath);
                    File.AppendAllText(LogFilePathAndName, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, level, text, Environment.NewLine));
                }
                catch (Exception)
                {
                    // A log that cannot be written must not stop the program.
                }
            }
        }
    }
}
