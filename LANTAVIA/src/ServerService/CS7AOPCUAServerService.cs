/*
 * Runs an OPC UA server as a Windows service. OnStart reads the application configuration, sets up
 * the error logger, creates the foreground message queue and a 500 ms polling timer, then builds
 * the background threads and posts a serverStart request to the server thread's queue. The timer
 * handler drains messages that come back on the foreground queue and turns endpoint and session
 * messages into log-viewer text. Write2LogViewer is the common log path: it raises
 * NewLogViewerMessageEvent when there is a subscriber, buffers the text otherwise, and also writes
 * it to the error logger. Start-up steps depend on the ones before them, and their failures go to
 * the Windows Application event log instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using System.Net.Sockets;
using System.ComponentModel;
using System.Diagnostics;

namespace ServerService
{
    using System.Reflection;
    using System.Runtime.InteropServices;

    using LANTAVIA.Background;
    using static LANTAVIA.Background.CBackgroundThreads;
    using LANTAVIA.LogMessageBuffer;
    using LANTAVIA.Logger;
    using ICSSharedClassLibrary;


    public partial class CS7AOPCUAServerService : ServiceBase
    {
        /// <summary>
        /// Static, and a new instance is created on each OnStart before ReadAppConfig and
        /// InitErrorlogger run; both read from it, so it must be assigned first.
        /// </summary>
        public static IDO_AppConfig_GP IDO_App_GP;
        /// <summary>
        /// Upper bound on messages kept in m_logViewerMainEventBuffer while
        /// NewLogViewerMessageEvent has no subscriber.
        /// </summary>
        private const int LOG_BUFFER_MAX_COUNT = 5000;

        /// <summary>
        /// Created and enabled in OnStart and disabled first thing in OnStop.
        /// </summary>
        private System.Timers.Timer MessageQueueQueryTimer;
        public int OPCUAServerServiceProcessID;			// ProcessID of running S7A OPC UA Server service



        // ServiceBackground background threads and backgroun threads thread communication objects
        private LANTAVIA.Logger.CErrorLogger errorLogger;
        /// <summary>
        /// Set by StartBackgroundThreads, reset to null there on failure and in OnStop; OnStart
        /// posts the serverStart message to its serverThreadMessageQueue.
        /// </summary>
        public CBackgroundThreads backgroundThreads;
        /// <summary>
        /// Assigned in OnStart and assigned again in StartBackgroundThreads, so the instance that
        /// exists after StartBackgroundThreads is the one the timer handler drains through
        /// ForgroundMessageQueue.
        /// </summary>
        public CThreadMessageQueue forgroundMessageQueue;

        private System.ComponentModel.IContainer components;

        public delegate void NewLogViewerMessageEventHandler(object sender, CNewLogViewerMessageEventEventArgs e);
        /// <summary>
        /// Write2LogViewer checks this for subscribers to choose between raising the message now
        /// and buffering it.
        /// </summary>
        public event NewLogViewerMessageEventHandler NewLogViewerMessageEvent;
        /// <summary>
        /// Holds messages written while no subscriber is attached; the next Write2LogViewer call
        /// that finds a subscriber replays them in arrival order.
        /// </summary>
        private List<CLogMessageBufferElement> m_logViewerMainEventBuffer = new List<CLogMessageBufferElement>();


        #region Dll import declarations
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr LoadLibrary(string dllToLoad);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern bool FreeLibrary(IntPtr hModule);

		[DllImport("kernel32.dll")]
		public static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

		[DllImport("advapi32.dll", SetLastError = true)]
		private static extern bool SetServiceStatus(System.IntPtr handle, ref ServiceStatus serviceStatus);

		[DllImport("kernel32.dll")]
		public static extern int GetLastError();
		#endregion


		// constructor of the service
        public CS7AOPCUAServerService()
        {
			// Sets ServiceName, which every event-log write in this class uses as the entry
			// source.
			this.InitializeComponent();
		}

        /// <summary>
        /// Runs the start sequence without the service control manager; OnStart never reads its
        /// args, so null is accepted.
        /// </summary>
        public void OnDebug()
        {
            this.OnStart(null);
        }

		/// <summary>
		/// Each failure path shown is caught and returns normally, so the service control manager
		/// sees a completed start even when setup failed; the cause appears only in the Application
		/// event log.
		/// </summary>
		protected override void OnStart(string[] args)
		{
			try
			{
				// gets the service processes ID for later use
				OPCUAServerServiceProcessID = Process.GetCurrentProcess().Id;

				// get service DLL version to show it later
				string fileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;

				// First, the application  has to read all required application configuration settings from the config file
				IDO_App_GP = new IDO_AppConfig_GP();

				// Configuration must come before the logger, because InitErrorlogger takes the log
				// path, the maximum file count and the per-hour setting from IDO_App_GP.
				if (ReadAppConfig())
				{
					// Init the error logger
					if (!InitErrorlogger())
					{
                        // output to event log
                        EventLog eventLog = new EventLog("Application");
                        eventLog.Source = ServiceName;
                        eventLog.WriteEntry("Unable to initialize the event logger!\nThe service has to be restarted after the issue was fixed.");
                        // Returns before the queue, timer or threads are created, so the service
                        // keeps running with no worker state.
                        return;
					}

					                   
					   // From here on the logger exists, so failures are also written to the log
					   // viewer and the log file.
					   try
					   {
							// create new queues used for communication ebtween the foreground and background process
							forgroundMessageQueue = new CThreadMessageQueue();

							// create and start time for MessageQueue-Polling during runtime
                            this.MessageQueueQueryTimer = new System.Timers.Timer();
                            // Each tick drains the foreground queue, so endpoint and session
                            // messages reach the log viewer roughly half a second after they are
                            // queued.
                            this.MessageQueueQueryTimer.Interval = 500;     // milliseconds
                            this.MessageQueueQueryTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.MessageQueueQueryTimer_Elapsed);
                            // Enabling starts Elapsed callbacks on thread-pool threads, so the
                            // handler can run alongside the rest of OnStart from this point.
                            this.MessageQueueQueryTimer.Enabled = true;

							// Hands the error logger to CS7ADrvProcessDataAddressInfo through its
							// static logger field before the background threads are created.
							GalvaVan.GALSAREX.CS7ADrvProcessDataAddressInfo.logger = errorLogger;

                            // finally start all required threads of the background process
                            if (StartBackgroundThreads())
                            {
                                // send server start message to interpreter thread
                                CServerThreadMessageStart startMessage = new CServerThreadMessageStart(CThreadMessage.EMessageType.Request, CThreadMessage.EMessageID.serverStart);
                                // Source and destination tag the request for routing; when
                                // StartBackgroundThreads returns false this block is skipped with
                                // no further report here, since that method already logged the
                                // failure.
                                startMessage.MsgSource = CThreadMessage.EMessageSrcDestThread.Foreground;
                                startMessage.MsgDest = CThreadMessage.EMessageSrcDestThread.ServerThread;
                                // Background threads must exist for this queue to be there, which
                                // is why the post sits inside the StartBackgroundThreads success
                                // branch.
                                backgroundThreads.serverThreadMessageQueue.Add(startMessage);

                                // output to log file
                                string sLogText = String.Format("S7A OPC UA Server Service V{0} started!", fileVersion);
                                Write2LogViewer(ELOG_ENTRY_TYPES.information, sLogText);

                                EventLog eventLog = new EventLog("Application");
                                eventLog.Source = ServiceName;
                                eventLog.WriteEntry(sLogText);
                            }

					   }
					   catch (Exception ex)
						{
                            // Reports the failure in the log viewer, records the full exception in
                            // the log file, then mirrors the short text to the event log.
                            String sqResult;
                            sqResult = String.Format("S7A OPC UA Server V{0}: Start failed!", fileVersion);
							Write2LogViewer(ELOG_ENTRY_TYPES.error, sqResult);
							Logger.LogException(ex);

                            EventLog eventLog = new EventLog("Application");
                            eventLog.Source = ServiceName;
                            eventLog.WriteEntry(sqResult);
                        }
				}
				else
				{                    
                    // Reached when ReadAppConfig returns false; that method has already written
                    // its own entry, so two event-log entries appear.
                    EventLog eventLog = new EventLog("Application");
                    eventLog.Source = ServiceName;
                    eventLog.WriteEntry("Unable to read the application configuration!\nThe service has to be restarted after the issue was fixed.");
				}
			}
			catch (Exception ex)
			{
                // Also covers failures before the logger exists, so it can only use the event log;
                // it records the stack trace, not the exception message.
                EventLog eventLog = new EventLog("Application");
                eventLog.Source = ServiceName;
                eventLog.WriteEntry(String.Format("Exception '{0}' in OnStart Methode of service!\nThe service has to be restarted after the issue was fixed.", ex.StackTrace));
            }
        }



        private void MessageQueueQueryTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // output message queue elements
                while (ForgroundMessageQueue.Count > 0)
                {
                    // Removes until Count reaches zero, so one tick empties everything queued at
                    // that point plus anything added while it runs; null results are skipped.
                    CThreadMessage recVal = ForgroundMessageQueue.Remove();

                    if (null != recVal)
                    {
                        // Each case casts to the subclass that belongs to the message id; if id
                        // and runtime type disagree, the as cast yields null, the exception lands
                        // in the catch below, and the rest of the queue waits for the next tick.
                        switch ((recVal as CThreadMessage).MsgId)
                        {
                            case CThreadMessage.EMessageID.endpointList:
                                {
                                    string[] text = new string[5];
                                    text[0] = (recVal as CServerThreadMessageEndpoint).endpoint_EndpointUrl;
                                    text[1] = (recVal as CServerThreadMessageEndpoint).endpoint_error;
                                    text[2] = (recVal as CServerThreadMessageEndpoint).endpoint_SecurityPolicyUri;
                                    text[3] = (recVal as CServerThreadMessageEndpoint).endpoint_SecurityMode;
                                    text[4] = (recVal as CServerThreadMessageEndpoint).endpoint_TransportProfileUri;

                                    Write2LogViewer(ELOG_ENTRY_TYPES.information, String.Format("New Endpoint {0}, {1}, {2}, {3}, {4} created!", text[0], text[1], text[2], text[3], text[4]));
                                    break;
                                }

                            // These ids are taken off the queue and discarded without output.
                            case CThreadMessage.EMessageID.addAgent:
                            case CThreadMessage.EMessageID.addDevice:
                            case CThreadMessage.EMessageID.sessionUpdateClientLastContactTime:
                                {
                                    break;
                                }

                            case CThreadMessage.EMessageID.sessionCreated:
                                {
                                    // text[3] stays empty and is not used; the format prints name,
                                    // transport protocol, security policy and mode, connection
                                    // time and last update time.
                                    string[] text = new string[6];
                                    text[0] = (recVal as CServerThreadMessageSession).session_Name;
                                    text[1] = (recVal as CServerThreadMessageSession).session_TransportProtocol;
                                    text[2] = (recVal as CServerThreadMessageSession).session_SecurityPolicyUri_Mode;
                                    text[3] = String.Empty;
                                    text[4] = (recVal as CServerThreadMessageSession).session_ClientConnectionTime;
                                    text[5] = (recVal as CServerThreadMessageSession).session_LastUpdateTime;


                                    Write2LogViewer(ELOG_ENTRY_TYPES.information, String.Format("New Session {0}, {1}, {2}, {3}, {4} created!", text[0], text[1], text[2], text[4], text[5]));
                                    break;
                                }

                            case CThreadMessage.EMessageID.sessionActivated:
                                {
                                    string[] text = new string[2];
                                    text[0] = (recVal as CServerThreadMessageSession).session_Name;
                                    text[1] = (recVal as CServerThreadMessageSession).session_Identity;
                                    
                                    Write2LogViewer(ELOG_ENTRY_TYPES.information, String.Format("Session {0} with identity {1} activated!", text[0], text[1]));
                                    break;
                                }

                            case CThreadMessage.EMessageID.sessionClosed:
                                {
                                    string[] text = new string[1];
                                    text[0] = (recVal as CServerThreadMessageSession).session_Name;
                                   
                                    Write2LogViewer(ELOG_ENTRY_TYPES.information, String.Format("Session {0} closed!", text[0]));
                                    break;
                                }

                            // Unlisted ids are removed and discarded as well.
                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The detailed exception goes only to the log file, and the viewer gets a short
                // pointer to it.
                errorLogger.LogException(ex, String.Empty);
                Write2LogViewer(ELOG_ENTRY_TYPES.error, "Exception in method MessageQueueQueryTimer_Elapsed!\nSee the log file for a detailed fault description");
            }
        }

        protected override void OnStop()
		{
			try
			{
                // Stopping the timer first prevents further queue draining while the background
                // threads are torn down.
                MessageQueueQueryTimer.Enabled = false;

				Logger.LogInformation("S7A OPC UA Server requested to stop!");
                bool sssRtc = false;

				// wait for thread to stop
                Logger.LogInformation(String.Format("S7A OPC UA Server stop pending! sssRtc = {0}, LastError ? {1}", sssRtc, Marshal.GetLastWin32Error()));

				// Null when StartBackgroundThreads failed or an earlier OnStop already cleared it,
				// so Stop runs at most once per created instance.
				if (this.backgroundThreads != null)
				{
					this.backgroundThreads.Stop();
					this.backgroundThreads = null;
				}
				// Waits a fixed 2000 ms before writing the stopped message and calling
				// base.OnStop.
				System.Threading.Thread.Sleep(2000);
				Write2LogViewer(ELOG_ENTRY_TYPES.information, "S7A OPC UA Server stopped!");
				base.OnStop();
			}
			catch (Exception ex)
			{
                // Stop failures are reported only to the event log and not rethrown.
                EventLog eventLog = new EventLog("Application");
                eventLog.Source = ServiceName;
                eventLog.WriteEntry(String.Format("Exception '{0}' in OnStop Methode of service!\nThe service has to be restarted after the issue was fixed.", ex.StackTrace));
            }
		}

		// Properties
		public CErrorLogger Logger
		{
			// Returns null until InitErrorlogger has created the logger.
			get
			{
				return this.errorLogger;
			}
		}

        /// <summary>
        /// Returns whichever queue instance is current; the timer handler reads it again on each
        /// tick.
        /// </summary>
        public CThreadMessageQueue ForgroundMessageQueue
        {
            get { return forgroundMessageQueue; }
        }
		
		// Reads all application settings from the config file
		public bool ReadAppConfig()
		{
			bool success = true;

			#region Read settings from config file
			// Open the current configuration 
			System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

			// Try to Initialize the global config instance
			if (!IDO_App_GP.ReadFromAppSettingSection(config.AppSettings))
			{
                EventLog eventLog = new EventLog("Application");
                eventLog.Source = ServiceName;
                eventLog.WriteEntry(String.Format("Failed to read the application setting from the config file!\nThe service has to be restarted after the issue was fixed."));
                // Returns false instead of throwing; OnStart then writes a second event-log entry
                // and skips the rest of start-up.
                success = false;
			}
			#endregion

			return success;
		}

		// Initialization of error logger
		public bool InitErrorlogger()
		{
			bool success = true;

			try
			{
				string sLogFilePath = "";
				
				// if log file path is present in the appsettings.config:
				if (IDO_App_GP.LogFilePath != "" && IDO_App_GP.LogFilePath != null)
				{
					// Both null and "" fall back to the default path below.
					sLogFilePath = IDO_App_GP.LogFilePath;
				}
				else
				{
					// The default path is CommonApplicationData\GALVAVAN\S7A\OPCUAServer\Logs,
					// built one segment at a time with Path.Combine.
					sLogFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
					sLogFilePath = System.IO.Path.Combine(sLogFilePath, "GALVAVAN");
                    sLogFilePath = System.IO.Path.Combine(sLogFilePath, "S7A");
                    sLogFilePath = System.IO.Path.Combine(sLogFilePath, "OPCUAServer");
                    sLogFilePath = System.IO.Path.Combine(sLogFilePath, "Logs");
				}
				// The last argument is true only when LogFilePer is exactly "Hour"
				// (case-sensitive); any other value, including null, gives false.
				errorLogger = new CErrorLogger (OPCUAServerServiceProcessID, 
																										 sLogFilePath, 
																										 IDO_App_GP.LogFilesMax, IDO_App_GP.LogFilePer == "Hour" ? true : false);
				// The result is whether the first log write succeeded, so a logger that is
				// constructed but cannot write still counts as a failure.
				success = Logger.LogInformation("Logger Started");
			}
			catch (Exception ex)
			{
                EventLog eventLog = new EventLog("Application");
                eventLog.Source = ServiceName;
                eventLog.WriteEntry(String.Format(" Runtime error '{0}' during initialization of the error logger!\nThe service has to be restarted after the issue was fixed.", ex.StackTrace));
                success = false;
			}
			return success;
		}

		// start background threads
		private bool StartBackgroundThreads()
		{
			bool bResult = true;
			
			try 
			{
				// Replaces the queue created in OnStart before the background threads are built
				// with a reference to this service.
				this.forgroundMessageQueue = new CThreadMessageQueue();

				// initialize and start the background threads
				this.backgroundThreads = new CBackgroundThreads(this);
			}
			catch (Exception ex) 
			{
				Logger.LogException(ex);
				Write2LogViewer(ELOG_ENTRY_TYPES.error, "Unable to start the worker threads! See log file for detailed error description.");
                EventLog eventLog = new EventLog("Application");
                eventLog.Source = ServiceName;
                eventLog.WriteEntry(String.Format(" Runtime error '{0}' during start of worker threads!\nThe service has to be restarted after the issue was fixed.", ex.StackTrace));
                // Reset to null so OnStop does not call Stop on an instance whose construction
                // failed.
                this.backgroundThreads = null;
				// OnStart then skips the serverStart message and the started entries.
				bResult = false;
			}

			return bResult;
		}

        public void Write2LogViewer(ELOG_ENTRY_TYPES type, string logText)
        {
            try
            {
                // With a subscriber, every buffered message is replayed in arrival order and the
                // buffer is cleared before the current message is raised; buffered types are
                // stored as UInt16 and cast back.
                if (NewLogViewerMessageEvent != null)
                {
                    // The buffer holds at most LOG_BUFFER_MAX_COUNT messages; the oldest are dropped first.
                    foreach (CLogMessageBufferElement bufEl in m_logViewerMainEventBuffer)
                    {
                        NewLogViewerMessageEvent(this, new CNewLogViewerMessageEventEventArgs((ELOG_ENTRY_TYPES)(bufEl.MtcServerMessageType), bufEl.MtcServerMessage));
                    }
                    // Clearing after the loop keeps the list unchanged while it is enumerated and
                    // delivers each buffered message once.
                    m_logViewerMainEventBuffer.Clear();

                    NewLogViewerMessageEvent(this, new CNewLogViewerMessageEventEventArgs(type, logText));
                }
                else
                {
                    // pufferung des ereignisses, GUI ist noch nicht vorhanden
                    if (m_logViewerMainEventBuffer.Count >= LOG_BUFFER_MAX_COUNT)
                    {
                        // Drops the oldest entry: with 5000 stored, the 5001st call removes index
                        // 0 before adding, so the count stays at 5000.
                        m_logViewerMainEventBuffer.RemoveAt(0);
                    }
                    m_logViewerMainEventBuffer.Add(new CLogMessageBufferElement(null, logText, (UInt16)type));
                }

                // The log-file write happens whether the text was raised or buffered; types other
                // than information, warning and error go to the plain Log call.
                switch (type)
                {
                    case ELOG_ENTRY_TYPES.information:
                        Logger.LogInformation(logText);
                        break;

                    case ELOG_ENTRY_TYPES.warning:
                        Logger.LogWarning(logText);
                        break;

                    case ELOG_ENTRY_TYPES.error:
                        Logger.LogError(logText);
                        break;

                    default:
                        Logger.Log(logText);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from subscribers or the logger are recorded here and not passed to
                // the caller.
                Logger.LogException(ex);
            }
        }
        

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				// components is the container created in InitializeComponent.
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}


		/// <summary>
		/// Creates the component container and sets ServiceName, which later serves as the
		/// event-log source.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            this.ServiceName = "S7A OPC UA Server Service";
        }
	}
}
