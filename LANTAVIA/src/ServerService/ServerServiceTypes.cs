/*
 * Declares the service layer's log entry kinds, ordered trace levels, and service states with a
 * matching status record. Trace levels rise from None at zero to Detailed at four.
 */
using System;

namespace ServerService
{
    public enum ELOG_ENTRY_TYPES
    {
        dummy = 0,
        error = 1,
        warning = 2,
        information = 3,
        debugCOM = 4,
        debugHist = 5
    };

    public enum ETraceLevel
    {
        None = 0,
        Error = 1,
        ErrorAndWarning = 2,
        ErrorWarningAndInfo = 3,
        Detailed = 4
    };

    /// <summary>
    /// The values 1 to 7 match the Win32 service state constants.
    /// </summary>
    public enum ServiceState
    {
        SERVICE_STOPPED = 1,
        SERVICE_START_PENDING = 2,
        SERVICE_STOP_PENDING = 3,
        SERVICE_RUNNING = 4,
        SERVICE_CONTINUE_PENDING = 5,
        SERVICE_PAUSE_PENDING = 6,
        SERVICE_PAUSED = 7
    };

    /// <summary>
    /// The field order and types mirror the Win32 SERVICE_STATUS structure.
    /// </summary>
    public struct ServiceStatus
    {
        public Int32 dwServiceType;
        public ServiceState dwCurrentState;
        public Int32 dwControlsAccepted;
        public Int32 dwWin32ExitCode;
        public Int32 dwServiceSpecificExitCode;
        public Int32 dwCheckPoint;
        public Int32 dwWaitHint;
    };
}
