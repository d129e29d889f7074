/*
 * Starts or stops a Windows service by name through ServiceController and waits up to 30 seconds
 * for the wanted state. Both calls report success as a bool and pass back the final status text or
 * an error message, plus a Win32 error code. The file also reports whether the process has
 * administrator rights, or root rights on Unix.
 */
using System;
using System.Security.Principal;
using System.ServiceProcess;

namespace GalvaVan.Utilities.UI
{
    /// <summary>
    /// Starts and stops Windows services (the driver and the OPC UA server service) and tells
    /// whether the program runs with administrator rights.
    /// </summary>
    public static class CServiceManager
    {
        /// <summary>
        /// The limit for WaitForStatus. On expiry that call throws, and the catch turns the
        /// exception into false with code -1.
        /// </summary>
        private static readonly TimeSpan timeout = TimeSpan.FromSeconds(30);

        public static bool StartService(string serviceName, out string stateMessage, out int lastWin32Error)
        {
            return Control(serviceName, true, out stateMessage, out lastWin32Error);
        }

        public static bool StopService(string serviceName, out string stateMessage, out int lastWin32Error)
        {
            return Control(serviceName, false, out stateMessage, out lastWin32Error);
        }

        private static bool Control(string serviceName, bool start, out string stateMessage, out int lastWin32Error)
        {
            lastWin32Error = 0;
            try
            {
                using (ServiceController service = new ServiceController(serviceName))
                {
                    ServiceControllerStatus wanted = start ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
                    // A service already in the wanted state gets no command; the call returns true
                    // with its status name.
                    if (service.Status != wanted)
                    {
                        if (start)
                            service.Start();
                        else
                            service.Stop();
                        // WaitForStatus refreshes the cached Status, so the two reads below see
                        // the state reached, not the state before the command.
                        service.WaitForStatus(wanted, timeout);
                    }
                    stateMessage = service.Status.ToString();
                    return service.Status == wanted;
                }
            }
            catch (Exception ex)
            {
                // When the exception wraps a Win32Exception, its native code is returned. Any
                // other failure, such as the timeout, gives -1.
                lastWin32Error = (ex.InnerException as System.ComponentModel.Win32Exception)?.NativeErrorCode ?? -1;
                stateMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// True when the process runs as an administrator (as root where there are no Windows roles).
        /// </summary>
        public static bool AreWeStartetElevated()
        {
            try
            {
                // Windows roles do not exist on Unix, so there the check is whether the user name
                // is root.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    return Environment.UserName == "root";
                using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
                {
                    return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
