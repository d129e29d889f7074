/*
 * Converts the symbols of a TIA project into an AGLink symbol file from the command line and
 * returns a process exit code. Main reads the channel name, project path, output path and an
 * optional filter into static fields, activates AGLink, then calls LoadFilterAndSaveProject, which
 * reads those fields. Each step is written to a log under the common application data folder. Any
 * failure maps to a nonzero exit code: 2 for too few arguments, 1 for a caught exception, or the
 * raw AGLink return code.
 */
using System;
using System.IO;
using System.Linq;
using ICSErrorLogger;
using System.Threading;
using System.Windows.Forms;
using Accon.AGLink;
using System.Text;

namespace TIAProjectLoader
{
    class Program
    {
        /// <summary>
        /// Main and LoadFilterAndSaveProject use these codes, though the too-few-arguments path in
        /// Main assigns the literal 2 instead of TooLessArgs.
        /// </summary>
        private enum ExitCodes
        {
            Success = 0,
            Exception = 1,
            TooLessArgs = 2,
        }

        /// <summary>
        /// Main sets these fields from the arguments and LoadFilterAndSaveProject reads them, so
        /// they must be filled before that call.
        /// </summary>
        private static string channelName;
        private static string tiaProjectFile;
        private static string aglSymbolFile;
        private static string aglFilterString;
        static int Main(string[] args)
        {
            int exitCode = (int)ExitCodes.Success;
            // Use our handler for unhandled exceptions
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

            // Logs go under the common application data folder, shared by all users, in
            // GALVAVAN\S7A\TIAProjectLoader\Logs.
            CErrorLogger.LogPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GALVAVAN", "S7A"), "TIAProjectLoader", "Logs");

            CErrorLogger.LogInformation($"Program called with {args.Count()} arguments");
            try
            {
                // Three arguments are required; exactly four adds a filter, while three or five or
                // more leave the filter empty and ignore any extra arguments.
                if (args.Count() >= 3)
                {
                    channelName = args[0];
                    tiaProjectFile = args[1];
                    aglSymbolFile = args[2];

                    if (args.Count() == 4)
                    {
                        string filterArgument = args[3];
                        // Each character is cut to its low byte and the bytes are decoded as
                        // UTF-8, so the two characters U+00C3 U+00A4 become bytes C3 A4 and then
                        // the single character "ä"; a character above U+00FF loses its high byte.
                        byte[] filterBytes = new byte[filterArgument.Length];
                        for (int i = 0; i < filterArgument.Length; i++)
                        {
                            filterBytes[i] = (byte)filterArgument[i];
                        }
                        try
                        {
                            aglFilterString = Encoding.UTF8.GetString(filterBytes, 0, filterBytes.Length);
                        }
                        catch (Exception exc)
                        {
                            CErrorLogger.LogException(exc);
                        }
                    }
                    else
                    {
                        // An empty filter is passed to the save call in place of the user filter.
                        aglFilterString = string.Empty;
                    }
                    CErrorLogger.LogInformation($"Channel '{channelName}': A1 = TIA project file = {tiaProjectFile}");
                    CErrorLogger.LogInformation($"Channel '{channelName}': A2 = AGL symbol file = {aglSymbolFile}");
                    CErrorLogger.LogInformation($"Channel '{channelName}': A3 = AGL filter string = {aglFilterString}");

                    AGL4.Activate("<AGLINK-LICENSE-KEY>");

                    // A nonzero AGLink return code becomes the process exit code, so callers
                    // cannot tell it apart from codes 1 and 2 when it happens to equal them.
                    exitCode = LoadFilterAndSaveProject();
                }
                else
                {
                    CErrorLogger.LogError($"Program has been called with too less ({args.Count()}) arguments in command line!");
                    exitCode = 2;
                }
            }
            catch (Exception exc)
            {
                CErrorLogger.LogException(exc);
                exitCode = 1;
            }
            CErrorLogger.LogInformation(string.Format("Program finished\n"));
            return exitCode;
        }

        /// <summary>
        /// Loads the project with an empty filter, then saves the symbols through aglFilterString,
        /// so filtering happens only at save time. It returns 0 on success or the first nonzero
        /// AGLink code, and the save is skipped when the load fails. The result and reserved values
        /// passed by ref are never read afterwards.
        /// </summary>
        public static int LoadFilterAndSaveProject()
        {
            int rtc = 0;
            IntPtr handle = IntPtr.Zero;
            int result = 0;
            int reservedParam = 0;
            try
            {
                CErrorLogger.LogInformation($"Channel '{channelName}': Opening project at location \"{tiaProjectFile}\"...");
                rtc = AGL4.Symbolic_LoadTIAProjectSymbolsWithFilter(tiaProjectFile, ref handle, "", AGL4.TiaFilterFlags.SYMBOLIC_UDP_TIA_SYMPROJ_FLAGS_NO_EMPTY_PATHS, ref result, ref reservedParam);
                if (rtc == 0)
                {
                    CErrorLogger.LogInformation($"Channel '{channelName}': Saving symbols at location \"{aglSymbolFile}\"...");
                    rtc = AGL4.Symbolic_SaveAGLinkSymbolsToFileWithFilter(handle, aglSymbolFile, aglFilterString, AGL4.AglFilterFlags.SYMBOLIC_FLAGS_NONE, ref result, ref reservedParam);
                    // The handle is freed after the save whether or not the save succeeded, and
                    // only when the load returned 0.
                    AGL4.Symbolic_FreeHandle(handle);
                    if (rtc == 0)
                    {
                        CErrorLogger.LogInformation($"Channel '{channelName}': Symbol file successfully saved.");
                    }
                    else
                    {
                        // The code is logged in hex with no prefix, so a return code of 255
                        // appears as "ff".
                        CErrorLogger.LogError($"Channel '{channelName}': Save symbol file failed! AGL RTC={rtc:x}");
                    }
                }
                else
                {
                    CErrorLogger.LogError($"Channel '{channelName}':Open project file failed! AGL RTC={rtc:x}");
                }
            }
            catch (Exception exc)
            {
                CErrorLogger.LogException(exc);
                // A nonzero AGLink code already in rtc is kept as the return value instead of
                // being replaced by 1.
                if (rtc == 0)
                {
                    rtc = (int)ExitCodes.Exception;
                }
            }
            // An exception that leaves rtc at 0 makes this return exit code 1, so Main does not
            // report success.
            return rtc;
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs exc)
        {
            // Shows the message in a dialog box and does not set an exit code.
            MessageBox.Show(exc.Exception.Message, $"Unhandled Thread Exception in {AppDomain.CurrentDomain.FriendlyName}");
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs exc)
        {
            // Shows only the exception message in a dialog box, titled with the application
            // domain's friendly name.
            MessageBox.Show((exc.ExceptionObject as Exception).Message, $"Unhandled UI Exception in {AppDomain.CurrentDomain.FriendlyName}");
        }
    }
}
