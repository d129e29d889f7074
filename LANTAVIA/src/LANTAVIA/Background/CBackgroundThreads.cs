/*
 * Runs the OPC UA server's background work on one dedicated thread, driven by a state machine. The
 * constructor starts Server_Thread immediately. Other threads post requests to
 * serverThreadMessageQueue, and the thread removes them one at a time. It steps through start-up
 * (config read, UA start, server node, method nodes, driver connection, server nodes, channel
 * nodes), answers reload and exception-registration requests through each message's ResponseQueue,
 * and polls driver properties and exceptions whenever the queue is empty. Stop asks for shutdown
 * by creating stoppedServerThreadEvent; the thread then ends the channel threads, disconnects from
 * the driver and sets that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.ServiceProcess;
using System.Configuration;
using System.Configuration.Install;
using System.Collections;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;

using ICSDrvClassLibrary;
using NormeTra.UaBase;
using NormeTra.UaServer;
using System.Collections.Concurrent;

using GalvaVan.GALSAREX;
using LANTAVIA.LogMessageBuffer;
using S7AClassLibrary;
using System.Runtime.CompilerServices;

using S7ACallback;
using System.Runtime.Remoting.Messaging;
using LANTAVIA.Logger;
using LANTAVIA.GCHelper;


namespace LANTAVIA.Background
{
    public partial class CBackgroundThreads
    {
        private readonly object totalDataBytesagentThreadListLock = new object();
        /// <summary>
        /// Inbox of the server thread. Other threads add requests here, and Server_Thread removes
        /// at most one per pass of its CheckMessageQueue state.
        /// </summary>
        public CThreadMessageQueue serverThreadMessageQueue;
        protected CThreadMessageQueue forgroundMessageQueue;
        private List<CThreadMessage> m_expectedResponses = new List<CThreadMessage>();

        private Thread serverThread;
        /// <summary>
        /// Also serves as the stop request. Server_Thread treats any non-null value as a signal to
        /// begin terminating. After its loop has ended, it sets the event so that the WaitOne in
        /// Stop can return.
        /// </summary>
        private ManualResetEvent stoppedServerThreadEvent;

        private LANTAVIA.Logger.CErrorLogger logger;
        public LANTAVIA.Logger.CErrorLogger Logger => logger;

        private ServerService.CS7AOPCUAServerService parent;

        private NormeTra.UaBase.ApplicationInstance m_application;

        private string m_ApplicationUriFromAppConfig;
        public string ApplicationUriFromAppConfig { get { return m_ApplicationUriFromAppConfig; } }

        private GalvaVan.GALSAREX.CICSServerManager m_server;
        private List<int> m_fieldHandles;
        private NormeTra.UaBase.EventFilter m_filter;

        private Node m_ServerNode;
        private NodeId m_opcServerNodeID;
        /// <summary>
        /// Channel worker threads keyed by string. TerminateChannelThreads sends a request through
        /// each entry's MessageQueue and then watches its ThreadObject to see when it has ended.
        /// </summary>
        private Dictionary<string, CChannelThreadData> m_channelThreads;

        private CS7ADrv m_s7aDrv;
        CS7ADrvPropertyChangedSink m_drvPropertyChangeSink;
        uint m_drvPropertyChangeSinkCookie;
        private NodeId m_nodeIdDrvRoot;
        private List<CSigCondEntry> m_signalCondList;
        private List<CHwoEntry> m_hwoList;

        /// <summary>
        /// Created by Server_Thread with an initial capacity of 100. The list itself is the lock
        /// object that GetAllLogViewerMessages takes before copying it.
        /// </summary>
        private List<CLogMessageBufferElement> m_logViewerEventRingBuffer;
        private List<string>   m_ServerNodeList;
        private List<string>   m_ServerNodeListCopy;
        private Dictionary<string, ICSDrvClassLibrary.CICSDrvObjectBase> m_DrvObjectDict;
        private Dictionary<string, CS7ADrvPropertyValue> m_DrvVariablesDict;
        private Dictionary<string, CS7ADrvPropertyValue> m_DrvPropertiesDict;
        /// <summary>
        /// The current process, fetched at the start of Server_Thread. Its Id identifies this
        /// process to the driver in every exception registration and deregistration.
        /// </summary>
        private Process m_ourProcess;
        private CGCHandleCookieTable m_GCHandleCookieTable;

        private uint configReadTicks;
        private uint nodeBuildTicks;
        /// <summary>
        /// Registrations and deregistrations are counted separately, so each kind writes its own
        /// debug line on every 100th call.
        /// </summary>
        private uint exceptionRegCounter;
        private uint exceptionUnregCounter;
        private uint valueChangeCallbackCounter;

        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        public CBackgroundThreads(ServerService.CS7AOPCUAServerService parent)
        {
            // The logger and the foreground queue are read from the parent once, here. The parent
            // must therefore already hold them when this object is built.
            this.parent = parent;
            this.logger = this.parent.Logger;
            this.forgroundMessageQueue = this.parent.ForgroundMessageQueue;
            this.serverThreadMessageQueue = new CThreadMessageQueue();
            // The thread starts at once, but the dictionaries, lists, process object and log
            // buffer are only created at the top of Server_Thread. Code on other threads may find
            // them null until that thread has run its first lines.
            serverThread = new Thread(new ThreadStart(this.Server_Thread));
            serverThread.Start();
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        public void Stop()
        {
            // Create the stopping event. 
            stoppedServerThreadEvent = new ManualResetEvent(false);
            // Wait for the server thread to stop
            stoppedServerThreadEvent.WaitOne(10000, true);

            // Close the stopping event. 
            stoppedServerThreadEvent.Close();
            // The WaitOne above gives up after 10000 ms, whether or not the server thread has set
            // the event. The field is reset to null in both cases.
            stoppedServerThreadEvent = null;
        }
        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        public List<LANTAVIA.LogMessageBuffer.CLogMessageBufferElement> GetAllLogViewerMessages()
        {
            // Stays null if the copy throws. That also happens when this is called before
            // Server_Thread has created the buffer, because lock on a null reference throws
            // ArgumentNullException, which is then logged here.
            List<LANTAVIA.LogMessageBuffer.CLogMessageBufferElement> messages = null;
            try
            {
                lock (m_logViewerEventRingBuffer)
                {
                    // ToList copies the elements into a new list while the lock is held. The
                    // caller receives that separate list, not the buffer itself.
                    messages = m_logViewerEventRingBuffer.ToList<LANTAVIA.LogMessageBuffer.CLogMessageBufferElement>();
                }
            }
            catch (Exception e)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: GetAllLogViewerMessages: Exception! See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
            }
            return messages;
        }
        /// <summary>
        /// Adds (register true) or removes (register false) a data-change exception at the driver,
        /// in the OPC UA exception queue of this process. fixBlockType and eguType arrive as bytes
        /// and are cast to the driver's enum types; the other values pass through unchanged.
        /// Returns the driver's boolean result, logging the last COM HRESULT when that is false.
        /// Returns false after logging if anything throws. Shown callers run it on the server
        /// thread only, from the registerException message.
        /// </summary>
        public bool RegisterDataChangeExceptionAtDriver(bool register, UInt32 dataBlockHandle, UInt32 exceptionAddressParam1, UInt32 exceptionAddressParam2, UInt32 exceptionAddressParam3,
            string exceptionAddressParam4, byte fixBlockType, byte eguType, UInt16 noOfElements, IntPtr cookie
            )
        {
            // Both branches overwrite this initial value with the driver's result, or the catch
            // sets it to false.
            bool ret = true;
            try
            {
                string text;

                if (register)
                {
                    exceptionRegCounter++;
                    // For example, the 100th, 200th and 300th registrations each write one debug
                    // line; the calls in between log nothing unless they fail.
                    if (exceptionRegCounter % 100 == 0)
                    {
                        text = string.Format("S7A UA Server Thread::RegisterException called {0} times!", exceptionRegCounter);
                        logger.LogDebugHist(text); 
                    }

                    // The third argument, true, makes this a registration. Everything else matches
                    // the deregistration call below.
                    ret = m_s7aDrv.RegisterException(m_ourProcess.Id, ICSDrvClassLibrary.CICSDrv.CONST_EXCEPTION_QUEUE_OPCUA, true, 
                        dataBlockHandle, exceptionAddressParam1, exceptionAddressParam2, exceptionAddressParam3, exceptionAddressParam4,
                        (ICSDrvClassLibrary.CICSDrv.EFIXBlockTyp_t)fixBlockType, cookie, (ICSDrvClassLibrary.CICSDrv.EEguTyp_t)eguType, noOfElements
                        );
                    if (!ret)
                    {
                        text = string.Format("S7A UA Server Thread::RegisterException failed! Last hr = {0}", m_s7aDrv.Last_COM_HResult);
                        logger.LogError(text);
                    }
                }
                else
                {
                    exceptionUnregCounter++;
                    // Same throttling as for registrations, with its own counter, so the two debug
                    // lines advance independently.
                    if (exceptionUnregCounter % 100 == 0)
                    {
                        text = string.Format("S7A UA Server Thread::DeregisterException called {0} times!", exceptionUnregCounter);
                        logger.LogDebugHist(text);
                    }
                    // Identical call with the flag set to false. The driver receives the same
                    // address, block type, unit type, element count and cookie, so a
                    // deregistration must repeat the values used when registering.
                    ret = m_s7aDrv.RegisterException(m_ourProcess.Id, ICSDrvClassLibrary.CICSDrv.CONST_EXCEPTION_QUEUE_OPCUA, false,
                        dataBlockHandle, exceptionAddressParam1, exceptionAddressParam2, exceptionAddressParam3, exceptionAddressParam4,
                        (ICSDrvClassLibrary.CICSDrv.EFIXBlockTyp_t)fixBlockType, cookie, (ICSDrvClassLibrary.CICSDrv.EEguTyp_t)eguType, noOfElements);
                    if (!ret)
                    {
                        text = string.Format("S7A UA Server Thread::RegisterException failed! Last hr = {0}", m_s7aDrv.Last_COM_HResult);
                        logger.LogError(text);
                    }
                }
            }
            catch (Exception e)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: RegisterDataChangeExceptionAtDriver: Exception! See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                ret = false;
            }
            return ret;
        }

        /////////////////////////////////////////////////////////////////////////////////////////////////////////
        private void Server_Thread()
        {
            // Passed by reference to PollExceptionsAtDrv. The driver connection step sets it to 1
            // when a full OPC UA license is found and to -1 in demo mode. LicenseCheckTime records
            // when demo mode was detected.
            int LicenseState = -1;
            DateTime LicenseCheckTime = DateTime.Now;
            // Created here on the server thread rather than in the constructor, together with the
            // collections below.
            m_ourProcess = System.Diagnostics.Process.GetCurrentProcess();
            m_channelThreads = new Dictionary<string, CChannelThreadData>();

            m_ServerNodeList = new List<string>();
            m_DrvObjectDict = new Dictionary<string, CICSDrvObjectBase>();
            m_DrvVariablesDict = new Dictionary<string, CS7ADrvPropertyValue>();
            m_DrvPropertiesDict = new Dictionary<string, CS7ADrvPropertyValue>();
            m_GCHandleCookieTable = new CGCHandleCookieTable();

            // Two separate states. opState is the server's overall phase, which decides branches
            // such as configLoad acceptance and what follows channel termination. threadState is
            // the step the next loop pass runs. Each pass executes exactly one case.
            EMainOperations opState = EMainOperations.serverStopped;
            EServerThreadStates threadState = EServerThreadStates.CheckMessageQueue;
            // Filled in by AddServerNodeAndStartLogViewerStuff through ref. It is then the parent
            // for server nodes, channel nodes and config reloads, so those steps rely on that step
            // having succeeded first.
            string nodeIdStringServer="";
            // Kept across loop passes. The ReloadConfigFromBGS state runs on the pass right after
            // a serverReload message was taken, and it replies through this variable to that same
            // request.
            CThreadMessage message = null;
            // Starts at the current time, so the first visit to UpdateClientLastContactTime
            // updates the sessions at once.
            DateTime next_updateClientLastContactTime = System.DateTime.Now;
            try
            {
                // The 100 is only the starting capacity of the List; it does not limit the number
                // of elements.
                m_logViewerEventRingBuffer = new List<CLogMessageBufferElement>(100);


                string text = string.Format("S7A UA Server Thread: Started");
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, text);

                // Each iteration runs one state and then performs the stop check at the end of the
                // try block. Only the DiconnectFromDriverProcess state, or an exception while
                // terminating, sets End.
                while (threadState != EServerThreadStates.End)
                {
                    try
                    {
                        switch (threadState)
                        {
                            case EServerThreadStates.CheckMessageQueue:

                                text = string.Format("S7A UA Server Thread: Check Message Queue");
                                // The sleep and the two poll states run only when the queue is
                                // empty. Waiting messages are handled back to back, one per pass,
                                // with no polling between them until the queue drains.
                                if (serverThreadMessageQueue.Count > 0)
                                {
                                    message = serverThreadMessageQueue.Remove();
                                    // A null result leaves threadState at CheckMessageQueue, so
                                    // the next pass simply checks the queue again without sleeping
                                    // or polling.
                                    if (message == null)
                                        break;
                                    switch (message.MsgId)
                                    {
                                        case CThreadMessage.EMessageID.serverStart:
                                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information,
                                                System.String.Format("S7A UA Server Thread: Start command received!"));

                                            // Starts the chain ReadConfig then StartUAStuff. The
                                            // remaining start-up steps continue only after a
                                            // nodeManagerStarted message arrives.
                                            threadState = EServerThreadStates.ReadConfig;
                                            break;
                                        case CThreadMessage.EMessageID.serverStop:
                                            // Only opState changes here. threadState stays
                                            // CheckMessageQueue, and nodes, channel threads and
                                            // the driver connection are left as they are.
                                            opState = EMainOperations.serverStopped;
                                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information,
                                                System.String.Format("S7A UA Server Thread: Stop command received!!"));
                                            break;
                                        case CThreadMessage.EMessageID.serverReload:
                                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information,
                                                System.String.Format("S7A UA Server Thread: Reload command received"));
                                            // The request stays in message, so the
                                            // ReloadConfigFromBGS state can send its result back
                                            // on the next pass.
                                            threadState = EServerThreadStates.ReloadConfigFromBGS;
                                            break;
                                        case CThreadMessage.EMessageID.nodeManagerStarted:
                                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: UA node manager successfully started");
                                            // From here the chain runs one step per pass: log
                                            // viewer and server node, methods, driver connection,
                                            // server nodes, channel nodes. Any failing step sets
                                            // serverStopped and returns to the queue.
                                            opState = EMainOperations.buildNamespaceAgent;
                                            // add config nodes, log viewer
                                            threadState = EServerThreadStates.AddServerNodeAndStartLogViewerStuff;
                                            break;
                                        case CThreadMessage.EMessageID.nodeManagerStartException:
                                            parent.Logger.LogException(message.Exception);
                                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception during start of UA node manager\nSee error log for detailed error information");
                                            opState = EMainOperations.serverStopped;
                                            break;
                                        case CThreadMessage.EMessageID.registerException:
                                            // Every argument is read through an as-cast to
                                            // CServerThreadMessageRegisterExc. A registerException
                                            // message must therefore be of that type.
                                            if (
                                                RegisterDataChangeExceptionAtDriver(
                                                (message as CServerThreadMessageRegisterExc).registerException,
                                                (message as CServerThreadMessageRegisterExc).dataBlockHandle,
                                                (message as CServerThreadMessageRegisterExc).exceptionAddressParam1,
                                                (message as CServerThreadMessageRegisterExc).exceptionAddressParam2,
                                                (message as CServerThreadMessageRegisterExc).exceptionAddressParam3,
                                                (message as CServerThreadMessageRegisterExc).exceptionAddressParam4,
                                                (message as CServerThreadMessageRegisterExc).blockType,
                                                (message as CServerThreadMessageRegisterExc).eguType,
                                                (message as CServerThreadMessageRegisterExc).noOfElements,
                                                (message as CServerThreadMessageRegisterExc).cookie
                                                )
                                                )
                                            {
                                                message.BG_ErrorCode = LANTAVIA.Logger.EBackgroundErrorCodes.ERR_OK;
                                            }
                                            else
                                            {
                                                message.BG_ErrorCode = LANTAVIA.Logger.EBackgroundErrorCodes.ERR_REG_EXC_FAILED;
                                            }

                                            // The same message object goes back as the reply, with
                                            // BG_ErrorCode carrying the outcome. It is posted only
                                            // when the sender supplied a response queue.
                                            if (message.ResponseQueue != null)
                                                message.ResponseQueue.Add(message);
                                            break;

                                        case CThreadMessage.EMessageID.reloadChannels:
                                            {
                                                // The reload runs synchronously on this thread. The
                                                // message then becomes its own reply: source and
                                                // destination are swapped, and it is posted to
                                                // ResponseQueue, which this case expects to be set.
                                                ReloadChannels();
                                                CThreadMessage.EMessageSrcDestThread dest = message.MsgDest;
                                                message.MsgDest = message.MsgSource;
                                                message.MsgSource = dest;
                                                message.ResponseQueue.Add(message);
                                            }
                                            break;
                                        case CThreadMessage.EMessageID.reloadSymbolsFolder:
                                            {
                                                // Same reply pattern as reloadChannels. ParentNodeId
                                                // is read through an as-cast, so the message must be
                                                // a CServerThreadMessageSymbolReload.
                                                ReloadSymbols((message as CServerThreadMessageSymbolReload).ParentNodeId);
                                                CThreadMessage.EMessageSrcDestThread dest = message.MsgDest;
                                                message.MsgDest = message.MsgSource;
                                                message.MsgSource = dest;
                                                message.ResponseQueue.Add(message);
                                            }
                                            break;
                                        case CThreadMessage.EMessageID.reloadSingleSymbol:
                                            {
                                                // Reloads one symbol, identified by SymbolNodeId,
                                                // under ParentNodeId, then replies in the same way.
                                                ReloadSingleSymbol((message as CServerThreadMessageSymbolReload).ParentNodeId, (message as CServerThreadMessageSymbolReload).SymbolNodeId);
                                                CThreadMessage.EMessageSrcDestThread dest = message.MsgDest;
                                                message.MsgDest = message.MsgSource;
                                                message.MsgSource = dest;
                                                message.ResponseQueue.Add(message);
                                            }
                                            break;
                                        case CThreadMessage.EMessageID.reloadTiaBranch:
                                            {
                                                // Uses the same message type and both node ids as
                                                // the single-symbol reload, then replies in the same
                                                // way.
                                                ReloadTiaBranch((message as CServerThreadMessageSymbolReload).ParentNodeId, (message as CServerThreadMessageSymbolReload).SymbolNodeId);
                                                CThreadMessage.EMessageSrcDestThread dest = message.MsgDest;
                                                message.MsgDest = message.MsgSource;
                                                message.MsgSource = dest;
                                                message.ResponseQueue.Add(message);
                                            }
                                            break;

                                        case CThreadMessage.EMessageID.configLoad:
                                            // A configuration load is accepted only while opState
                                            // is serverStopped. The driver opens the file, then the
                                            // channel nodes are rebuilt through the ReloadChannels
                                            // state, after which opState is serverStopped again.
                                            if (opState == EMainOperations.serverStopped)
                                            {
                                                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, System.String.Format("S7A UA Server Thread: Loading configuration..."));
                                                // configFile is read through an as-cast to
                                                // CServerThreadMessage. The driver opens it before
                                                // any channel nodes are removed.
                                                var configFile = (message as CServerThreadMessage).configFile;
                                                m_s7aDrv.OpenConfigurationFile(configFile);
                                                // ChannelReload marks this path, so that
                                                // NodeAddChannels can later set opState back to
                                                // serverStopped.
                                                opState = EMainOperations.ChannelReload;
                                                threadState = EServerThreadStates.ReloadChannels;
                                            }
                                            else
                                            {
                                                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, System.String.Format("S7A UA Server Thread: Configuration load request not allowed while server is running"));
                                            }

                                            break;
                                        default:
                                            break;
                                    }

                                    // This break ends the whole CheckMessageQueue case after a
                                    // message, skipping the 15 ms sleep and the move to the poll
                                    // states below.
                                    break;
                                }
                                Thread.Sleep(15);
                                // An empty queue leads through PollDrvProperties and
                                // PollDrvExceptions, which then return here, forming the idle
                                // cycle.
                                threadState = EServerThreadStates.PollDrvProperties;
                                break;
                            // Removes every channel node together with its children.
                            // NodeAddChannels then rebuilds them under nodeIdStringServer. Reached
                            // from configLoad, and from TerminateChannelThreads when opState is
                            // serverRestarting.
                            case EServerThreadStates.ReloadChannels:
                                DeleteAllChannelNodesAndTheirChildren();
                                threadState = EServerThreadStates.NodeAddChannels;
                                break;
                            case EServerThreadStates.ReadConfig:
                                //////////////////////////////////////////////////////////////////
                                LoadConfigFromAppConfigFile();
                                //////////////////////////////////////////////////////////////////
                                if (opState == EMainOperations.serverRestarting)
                                {
                                    threadState = EServerThreadStates.NodeAddServerNodes;
                                }
                                else
                                {
                                    threadState = EServerThreadStates.StartUAStuff;
                                    // For a fresh start, ConfigurationLoaded holds only until the
                                    // StartUAStuff state replaces it with
                                    // waitForNodeManagerStarted or serverStopped.
                                    opState = EMainOperations.ConfigurationLoaded;

                                }

                                break;

                            case EServerThreadStates.StartUAStuff:
                                //////////////////////////////////////////////////////////////////
                                // A failed start returns to the stopped state; otherwise the thread
                                // now waits in CheckMessageQueue for nodeManagerStarted or
                                // nodeManagerStartException.
                                opState = StartUAStuff() ? EMainOperations.waitForNodeManagerStarted : EMainOperations.serverStopped;
                                //////////////////////////////////////////////////////////////////
                                threadState = EServerThreadStates.CheckMessageQueue;
                                break;

                            // No shown transition leads here; when entered, it does at most one
                            // session update and then returns to the queue check.
                            case EServerThreadStates.UpdateClientLastContactTime:
                                //////////////////////////////////////////////////////////////////
                                if (DateTime.Now >= next_updateClientLastContactTime)
                                {
                                    SessionUpdateClientLastContactTime();

                                    // Adds 5 s to the previous due time, not to the current time.
                                    // After a long gap, each later visit updates again until the
                                    // schedule has caught up with the clock.
                                    next_updateClientLastContactTime += new TimeSpan(0, 0, 5);
                                }
                                //////////////////////////////////////////////////////////////////
                                threadState = EServerThreadStates.CheckMessageQueue;
                                break;

                            case EServerThreadStates.AddServerNodeAndStartLogViewerStuff:
                                //////////////////////////////////////////////////////////////////
                                if (AddServerNodeAndStartLogViewerStuff(ref nodeIdStringServer))
                                {
                                    threadState = EServerThreadStates.AddServerMethodes;
                                }
                                else
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Failed to initialize Log Viewer Variable!");
                                    opState = EMainOperations.serverStopped;
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                //////////////////////////////////////////////////////////////////
                                break;
                            case EServerThreadStates.AddServerMethodes:
                                // Runs only after the log viewer and server node step has
                                // succeeded. On failure the chain stops in the same way.
                                if (AddServerMethodes())
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: All Server Method Nodes added!");
                                    threadState = EServerThreadStates.ConnectToDriverProcess;
                                }
                                else
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Failed to add Server Methods!");
                                    opState = EMainOperations.serverStopped;
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                break;

                            case EServerThreadStates.ConnectToDriverProcess:
                                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: Trying to connect Driver Background Process...");
                                //////////////////////////////////////////////////////////////////
                                if (ConnectToDriverProcess())
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: Driver Background Process connected!");

                                    // Licensed mode needs both conditions: not in demo mode and an
                                    // OPC UA license present. Every other combination, for example
                                    // a demo driver that reports the OPC UA flag, ends in demo
                                    // mode.
                                    if (!m_s7aDrv.LicenseDemoMode && m_s7aDrv.LicenseForOPCUA)
                                    {
                                        LicenseState = 1;
                                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: 'OPC UA' license found! Server runs in licensed mode!");
                                    }
                                    else
                                    {
                                        LicenseState = -1;
                                        // Records when demo mode was detected. The value is passed
                                        // to every later PollExceptionsAtDrv call.
                                        LicenseCheckTime = DateTime.Now;
                                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.warning, "S7A UA Server Thread: No 'OPC UA' license found! Server runs in demo mode!");
                                    }
                                    threadState = EServerThreadStates.NodeAddServerNodes;
                                }
                                else
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Failed to connect to Driver Background Process!");
                                    opState = EMainOperations.serverStopped;
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                break;
                            case EServerThreadStates.NodeAddServerNodes:
                                //////////////////////////////////////////////////////////////////
                                m_ServerNodeList.Clear();
                                // Builds the configuration and statistics nodes under the node
                                // whose id was filled in by the log viewer step.
                                if (AddServerNodes("S7A-Server", nodeIdStringServer, true))
                                {
                                    threadState = EServerThreadStates.NodeAddChannels;
                                }
                                else
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Failed to add driver's configuration and statistics nodes!");
                                    opState = EMainOperations.serverStopped;
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                //////////////////////////////////////////////////////////////////
                                break;

                            case EServerThreadStates.NodeAddChannels:
                                //////////////////////////////////////////////////////////////////
                                if (AddChannelNodes(nodeIdStringServer, true))
                                {
                                    // Only a configuration load arrives here with ChannelReload,
                                    // and it ends in serverStopped. In the start-up chain opState
                                    // stays buildNamespaceAgent.
                                    if (opState == EMainOperations.ChannelReload)
                                    {
                                        opState = EMainOperations.serverStopped;
                                    }
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                else
                                {
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Failed to add the channels to UA node manager!");
                                    opState = EMainOperations.serverStopped;
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                //////////////////////////////////////////////////////////////////
                                break;

                            // Entered only from a serverReload message. Success and failure differ
                            // only in the error code sent back.
                            case EServerThreadStates.ReloadConfigFromBGS:
                                //////////////////////////////////////////////////////////////////
                                if ( ReloadConfigFromBGS(nodeIdStringServer) )
                                {
                                    // The reply reuses the serverReload request: ERR_OK is set and
                                    // source and destination are swapped. Without a response queue
                                    // the result is not reported.
                                    if (message != null )
                                    {
                                        if (message.ResponseQueue != null)
                                        {
                                            message.BG_ErrorCode = LANTAVIA.Logger.EBackgroundErrorCodes.ERR_OK;
                                            CThreadMessage.EMessageSrcDestThread dest = message.MsgDest;
                                            message.MsgDest = message.MsgSource;
                                            message.MsgSource = dest;
                                            message.ResponseQueue.Add(message);
                                        }
                                    }
                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                else
                                {

                                    // Same reply pattern on failure, with ERR_ADD_NODES_FAILED.
                                    if (message != null )
                                    {
                                        if (message.ResponseQueue != null)
                                        {
                                            message.BG_ErrorCode = LANTAVIA.Logger.EBackgroundErrorCodes.ERR_ADD_NODES_FAILED;
                                            CThreadMessage.EMessageSrcDestThread dest = message.MsgDest;
                                            message.MsgDest = message.MsgSource;
                                            message.MsgSource = dest;
                                            message.ResponseQueue.Add(message);
                                        }
                                    }

                                    threadState = EServerThreadStates.CheckMessageQueue;
                                }
                                //////////////////////////////////////////////////////////////////
                                break;
                            // Reached only from an empty-queue pass of CheckMessageQueue, after
                            // the 15 ms sleep.
                            case EServerThreadStates.PollDrvProperties:
                                //////////////////////////////////////////////////////////////////
                                PollPropertiesAtDrv();
                                //////////////////////////////////////////////////////////////////
                                threadState = EServerThreadStates.PollDrvExceptions;
                                break;
                            case EServerThreadStates.PollDrvExceptions:
                                //////////////////////////////////////////////////////////////////
                                PollExceptionsAtDrv(ref LicenseState, LicenseCheckTime);
                                //////////////////////////////////////////////////////////////////
                                threadState = EServerThreadStates.CheckMessageQueue;
                                break;
                            // Entered from the stop check at the bottom of the loop. The branches
                            // below choose the next state from opState once all channel threads
                            // have ended.
                            case EServerThreadStates.TerminateChannelThreads:
                                parent.Logger.LogInformation("S7A UA Server Thread: Termination of channel threads");
                                if (m_channelThreads.Count > 0)
                                {
                                    // send terminate message to channel threads
                                    parent.Logger.LogInformation("S7A UA Server Thread: Send terminate message to channel threads");

                                    foreach (CChannelThreadData chanData in m_channelThreads.Values)
                                    {
                                        // One new terminate request per channel thread.
                                        // AddPriorized is used so that it is queued with priority
                                        // over the requests already waiting.
                                        CThreadMessage message2 = new CThreadMessage(CThreadMessage.EMessageType.Request, CThreadMessage.EMessageID.treadTerminate);

                                        message2.MsgDest = CThreadMessage.EMessageSrcDestThread.AgentThread;
                                        message2.MsgSource = CThreadMessage.EMessageSrcDestThread.ServerThread;
                                        chanData.MessageQueue.AddPriorized(message2);
                                    }

                                    bool isAlive = false;
                                    // The deadline is 10 s from now, checked every 250 ms, so at
                                    // most about 40 rounds before giving up.
                                    DateTime terminateTimeout = System.DateTime.Now + new TimeSpan(0, 0, 10);
                                    do
                                    {
                                        isAlive = false;
                                        
                                        foreach (CChannelThreadData chanData in m_channelThreads.Values)
                                        {
                                            // A thread counts as still running while IsAlive is
                                            // true. Once one alive thread is found, the || skips
                                            // the checks for the rest.
                                            isAlive = isAlive || chanData.ThreadObject.IsAlive;
                                        }
                                        if (isAlive)
                                        {
                                            // at least one thread still running -> wait
                                            parent.Logger.LogInformation("S7A UA Server Thread: At least one channel thread still running!");
                                            Thread.Sleep(250);
                                        }
                                        else
                                        {
                                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, System.String.Format("S7A UA Server Thread: All channel threads are terminated!"));
                                            // With all threads ended, a stop leads to the driver
                                            // disconnect and a restart leads to rebuilding the
                                            // channel nodes. Any other phase goes back to the
                                            // queue.
                                            if (opState == EMainOperations.serverTerminate)
                                            {
                                                threadState = EServerThreadStates.DiconnectFromDriverProcess;
                                            }
                                            else if (opState == EMainOperations.serverRestarting)
                                            {
                                                threadState = EServerThreadStates.ReloadChannels;
                                            }
                                            else
                                            {
                                                threadState = EServerThreadStates.CheckMessageQueue;
                                            }
                                        }
                                    }
                                    while (isAlive && System.DateTime.Now < terminateTimeout);
                                    // After a timeout, threadState is still
                                    // TerminateChannelThreads. The next loop pass therefore sends
                                    // the terminate requests again and waits up to another 10 s.
                                    if (isAlive)
                                    {
                                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.warning, System.String.Format("S7A UA Server Thread: Channel thread termination timed-out!"));
                                    }
                                }
                                else
                                {
                                    // With no channel threads there is nothing to wait for, and
                                    // the next state is chosen from opState exactly as above.
                                    if (opState == EMainOperations.serverTerminate)
                                    {
                                        threadState = EServerThreadStates.DiconnectFromDriverProcess;
                                    }
                                    else if (opState == EMainOperations.serverRestarting)
                                    {
                                        threadState = EServerThreadStates.ReloadChannels;
                                    }
                                    else
                                    {
                                        threadState = EServerThreadStates.CheckMessageQueue;
                                    }
                                }
                                break;

                            // Last step of a stop. Reached only with opState serverTerminate.
                            case EServerThreadStates.DiconnectFromDriverProcess:
                                //////////////////////////////////////////////////////////////////
                                DisconnectFromDriverProcess();
                                //////////////////////////////////////////////////////////////////
                                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: Driver Background Process disconnected!");
                                // End makes the while condition false, so the loop exits after
                                // this pass.
                                threadState = EServerThreadStates.End;
                                break;
                        }
                        // Runs after every step. It turns a Stop request into the termination
                        // sequence once: after opState becomes serverTerminate the check is
                        // skipped. A request is noticed only between steps, so a long-running step
                        // delays it.
                        if (opState != EMainOperations.serverTerminate)
                        {
                            if (threadState != EServerThreadStates.End)
                            {
                                if (stoppedServerThreadEvent != null)
                                {
                                    // stop signal from background service
                                    threadState = EServerThreadStates.TerminateChannelThreads;
                                    opState = EMainOperations.serverTerminate;
                                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: stop event");
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Logged with the stack trace to the error log; the log viewer only gets a
                        // short pointer to that file.
                        parent.Logger.LogException(e, e.StackTrace);
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");

                        // The failing step is abandoned rather than retried, and opState is kept
                        // as it was. The thread returns to waiting for messages, or ends if it
                        // was terminating.
                        threadState = (opState == EMainOperations.serverTerminate) ? EServerThreadStates.End : EServerThreadStates.CheckMessageQueue;
                    }
                }

                // Reached only after a state has set End, or after an exception while opState is
                // serverTerminate.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: State machine exit");
                // Wakes the WaitOne in Stop, which closes the event afterwards.
                stoppedServerThreadEvent.Set();
            }
            catch (Exception e)
            {
                // Catches failures outside the per-step handler, such as those during setup before
                // the loop or at the exit above. In that case the thread ends without setting the
                // stop event.
                parent.Logger.LogException(e, e.StackTrace);
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
            }
            // Written on every way out of this method, including after the outer catch.
            parent.Logger.LogInformation("S7A UA Server Thread: Terminated");
        }
    }
}
