using System;
using System.Threading;
using System.Windows.Forms;
using ICSErrorLogger;

namespace LanbeVio
{
    static class Program
    {
        /// <summary>
        /// Starts the configuration GUI: the S7A main form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // An exception on the UI thread goes to the log viewer and the log file, and the GUI goes on.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new CS7AFormMain());
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs exc)
        {
            CICSFormMain.Write2LogViewer(LOG_ENTRY_TYPES.Error, CErrorLogger.GetGenericError(true), exc.Exception, false, false);
        }
    }
}
