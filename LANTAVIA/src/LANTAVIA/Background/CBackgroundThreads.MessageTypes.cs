using System;
using System.Collections.Generic;
using System.Timers;
using System.Threading;
using NormeTra.UaBase;
using NormeTra.UaServer;
using NormeTra.UaSchema;
using ICSDrvClassLibrary;
using S7AClassLibrary;
using NIOWrapper;

namespace LANTAVIA.Background
{
    public partial class CBackgroundThreads
    {
        /// <summary>
        /// A simple message queue which is processed by server control thread handler class
        /// </summary>
        public class CThreadMessageQueue
        {
            /// <summary>
            /// Plain list used as a queue; every access except Count goes through the mutex, which
            /// serializes producers and the control thread.
            /// </summary>
            List<CThreadMessage> queue;
            Mutex mtx;

            public CThreadMessageQueue()
            {
                queue = new List<CThreadMessage>();
                mtx = new Mutex();
            }

            /// <summary>
            /// Read without taking the mutex, so the value may already be stale when used; treat it
            /// as a hint and rely on Remove returning null instead.
            /// </summary>
            public int Count
            {
                get
                {
                    return queue.Count;
                }
            }
            /// <summary>
            /// Drops every pending message, including prioritized ones.
            /// </summary>
            public void Clear()
            {
                mtx.WaitOne();
                queue.Clear();
                mtx.ReleaseMutex();
            }
            /// <summary>
            /// Appends at the tail, so normal messages are handled in the order they were added.
            /// </summary>
            public void Add(CThreadMessage req)
            {
                mtx.WaitOne();
                queue.Add(req);
                mtx.ReleaseMutex();
            }
            /// <summary>
            /// Inserts at the head so this message is taken by the next Remove. Two prioritized
            /// adds come out in reverse order: the later one runs first.
            /// </summary>
            public void AddPriorized(CThreadMessage req)
            {
                mtx.WaitOne();
                queue.Insert(0, req);
                mtx.ReleaseMutex();
            }

            /// <summary>
            /// Takes the head message, or returns null when the queue is empty; it never blocks
            /// waiting for a message.
            /// </summary>
            public CThreadMessage Remove()
            {
                CThreadMessage retval = null;
                mtx.WaitOne();
                if (queue.Count > 0)
                {
                    retval = queue[0];
                    // RemoveAt(0) shifts all remaining entries, so cost grows with queue length.
                    queue.RemoveAt(0);
                }
                // Released on every path; an exception between WaitOne and ReleaseMutex would
                // leave the mutex held by this thread.
                mtx.ReleaseMutex();
                return retval;
            }
        }

        /// <summary>
        /// A server control thread message, sent by the channel handler threads to the server control thread
        /// </summary>
        /// <remarks>
        /// The define types of messages sent by the channel handler threads are defined within CThreadMessage class
        /// </remarks>
        public class CServerThreadMessage : CThreadMessage
        {
            public CServerThreadMessage(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }

            /// <summary>
            /// Only the config file path travels with this message type; type and id come from the
            /// base class.
            /// </summary>
            public string configFile;
        }

        /// <summary>
        /// A server control thread message used for server threads states
        /// </summary>
        public class CServerThreadMessageStart : CThreadMessage
        {
            public CServerThreadMessageStart(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }

            /// <summary>
            /// Extra state value carried with a start or state message; its meaning depends on the
            /// message id.
            /// </summary>
            public int infoValue;
        }

        /// <summary>
        /// A server control thread message which is sent by channel threads to the server thread to reload the symbol information
        /// </summary>
        public class CServerThreadMessageSymbolReload : CThreadMessage
        {
            public CServerThreadMessageSymbolReload(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }
            /// <summary>
            /// The comment on this field and the one below may be swapped; check the handler before
            /// relying on which node is removed and which is rebuilt.
            /// </summary>
            public NodeId ParentNodeId; // node id of the node which must be removed
            public NodeId SymbolNodeId; // node id of the channel folder whose symbol set is to be created anew afterwards
        }

        /// <summary>
        /// A server control thread message which is sent by channel threads to the server thread to reload a whole channel (including connections and symbols)
        /// </summary>
        public class CServerThreadMessageChannelReload : CThreadMessage
        {
            /// <summary>
            /// Carries no payload beyond type and id; the message id alone selects the reload.
            /// </summary>
            public CServerThreadMessageChannelReload(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }
        }

        /// <summary>
        /// A server control thread message which is sent by channel threads to the server thread to create an new agent object
        /// </summary>
        public class CServerThreadMessageAgentDevice : CThreadMessage
        {
            public CServerThreadMessageAgentDevice(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }
            /// <summary>
            /// Both names are plain strings and may be null if the sender does not set them.
            /// </summary>
            public String agent_name;
            public String device_name;
        }

        /// <summary>
        /// Carries endpoint details as strings, including an error text, so the receiver can report
        /// an endpoint without needing SDK endpoint objects.
        /// </summary>
        public class CServerThreadMessageEndpoint : CThreadMessage
        {
            public CServerThreadMessageEndpoint(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }
            public String endpoint_EndpointUrl;
            public String endpoint_error;
            public String endpoint_SecurityPolicyUri;
            public String endpoint_SecurityMode;
            public String endpoint_TransportProfileUri;
        }

        /// <summary>
        /// A server control thread message which is sent by channel threads to the server thread to create an new session object
        /// </summary>
        public class CServerThreadMessageSession : CThreadMessage
        {
            public CServerThreadMessageSession(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }
            /// <summary>
            /// All session details, including times, are preformatted strings, so no parsing or
            /// time zone handling happens on the receiving side.
            /// </summary>
            public String session_Name;
            public String session_TransportProtocol;
            public String session_SecurityPolicyUri_Mode;
            public String session_ClientConnectionTime;
            public String session_LastUpdateTime;
            public String session_Identity;
        }


        /// <summary>
        /// A server control thread message which is sent by channel threads to register an exception within S7A-Server
        /// </summary>
        public class CServerThreadMessageRegisterExc : CThreadMessage
        {
            public CServerThreadMessageRegisterExc(EMessageType _type, EMessageID _id)
                : base(_type, _id)
            {
            }
            /// <summary>
            /// Registers an exception when true; other values of the same message otherwise
            /// describe the same block.
            /// </summary>
            public Boolean registerException;
            public UInt32 dataBlockHandle;
            public UInt32 exceptionAddressParam1;
            public UInt32 exceptionAddressParam2;
            public UInt32 exceptionAddressParam3;
            public String exceptionAddressParam4;
            public Byte blockType;
            public Byte eguType;
            public UInt16 noOfElements;
            /// <summary>
            /// Opaque native pointer passed through unchanged; the message does not own what it
            /// points to.
            /// </summary>
            public IntPtr cookie;
        }

        public class CSystemFunction
        {
            public Int32 Address;
            public Int32 Function;
        }

        private enum EMainOperations
        {
            None = 0,               // no action
            /// <summary>
            /// Gives the channels time to initialize before the namespace is built.
            /// </summary>
            waitForNodeManagerStarted = 1,         // give delay such that channels can initialize
            buildNamespaceAgent = 2,        // build namespace based on all agent
            serverStopped = 3,
            serverStarted = 4,
            serverRestarting = 5,
            serverTerminate = 6,
            ChannelReload = 7,
            SymbolReload = 8,
            ConfigurationLoaded = 9,
        }

        private enum EServerThreadStates
        {
            None = 0,               // no action
            /// <summary>
            /// Numeric values are fixed in code, so inserting a state in the middle renumbers
            /// nothing only if explicit values are kept.
            /// </summary>
            CheckMessageQueue = 1,        // processes the message quue
            ReadConfig = 2,             // read configuration file
            StartUAStuff = 3,         // create the server object
            AddServerNodeAndStartLogViewerStuff = 4,         // add the server and agent folder node
            AddServerMethodes = 5,     // add methodes which can be called by clients
            ConnectToDriverProcess = 6,         // connect with S7 driver
            DiconnectFromDriverProcess = 7,// disconnect from S7 driver
            NodeAddServerNodes = 8,      // add the server node to nodemanager
            NodeAddChannels = 9,         // add channels with agents
            ReloadConfigFromBGS = 10,      // reload the server configuration from background server
            ReloadChannels = 11,             // reload the given channel information
            ReloadSymbols = 12,       // reload the given channels symbol information
            UpdateClientLastContactTime = 13,
            TerminateChannelThreads = 14,       // request termination of channel threads
            PollDrvProperties = 15,     // Polling of shared memory properties of item driver
            PollDrvExceptions = 16,     // Polling of occured server exceptions
            End = 17,               // processing has ended
        }

        /// <summary>
        /// Per-channel settings plus the thread and its own message queue, so each channel thread
        /// receives messages separately.
        /// </summary>
        private class CChannelThreadData
        {
            public String AgentsFolderNodeIdString { get; set; }
            public Int32 RetryDelayTime { get; set; }
            public String TraceFileBasePath { get; set; }
            public Int32 MaxTraceFilesPerFolder { get; set; }
            public String SimulationFileBasePath { get; set; }
            public Thread ThreadObject { get; set; }
            public CThreadMessageQueue MessageQueue { get; set; }
        }

        public enum EForgroundErrorCodes
        {
            None = 0,
        }
    }

    /// <summary>
    /// Set Handled to true to report that a subscriber has shown or consumed the popup message.
    /// </summary>
    public class CBackgroundPopupMessageEventArgs : EventArgs
    {
        public CBackgroundPopupMessageEventArgs(Int32 _errorCode, String _errorText)
        {
            this.errorCode = _errorCode;
            this.errorText = _errorText;
        }

        /// <summary>
        /// Defaults to false; code that raises the event can read it afterwards.
        /// </summary>
        public Boolean Handled { get; set; }

        private String errorText;
        public String ErrorText
        {
            get { return this.errorText; }
        }

        private Int32 errorCode;
        public Int32 ErrorCode
        {
            get { return this.errorCode; }
        }
    }
}
