using System;
using System.Linq.Expressions;
using ICSErrorLogger;

namespace OPCUAClassLibrary
{
    /// <summary>
    /// What the OPC UA link needs from the program that holds it: its log viewer.
    /// </summary>
    public interface IParentInterface
    {
        void WriteToLogViewerFromICSForms(LOG_ENTRY_TYPES type, string logText, Exception exception = null, bool supressDialog = false, bool msgWithTimestamp = false);
    }

    public static partial class OPCUAErrors
    {
        /// <summary>
        /// Outcome of a call over the link (transport level).
        /// </summary>
        public enum EBaseStatusCode : uint
        {
            Success = 0,
            NotConnected = 1,
            CallFailed = 2,
        }

        /// <summary>
        /// Outcome reported by the server method (service level).
        /// </summary>
        public enum EServiceStatusCode : uint
        {
            Success = 0,
            PropertyChangedServiceError = 1,
            ServiceError = 2,
        }

        /// <summary>
        /// Result of a server call: transport status, service status and the server's status code.
        /// </summary>
        public class CServiceError
        {
            public CServiceError(EBaseStatusCode status, EServiceStatusCode serviceStatus, EServerStatusCode serverStatus = EServerStatusCode.ServerStatus_NoError)
            {
                Status = status;
                ServiceStatus = serviceStatus;
                ServerStatus = serverStatus;
            }

            public EBaseStatusCode Status { get; }
            public EServiceStatusCode ServiceStatus { get; }
            public EServerStatusCode ServerStatus { get; }
        }
    }

    /// <summary>
    /// How a property value was judged by the server (CUAPropertyError.Error).
    /// </summary>
    public enum EProperetyValidationState : uint
    {
        ValueOk = 0,
        ValueReadOnly = 1,
        UseValueOutOfAllowedRange = 2,
        UseValueInvalidFormat = 3,
    }

    /// <summary>
    /// Security policies the server's endpoints can offer.
    /// </summary>
    public enum ESupportedSecurityPolicy
    {
        Basic128Rsa15,
        Basic256,
        Basic256Sha256,
        Aes128Sha256RsaOaep,
        Aes256Sha256RsaPss,
    }

    /// <summary>
    /// State of the link to the server and its changes.
    /// </summary>
    public class COPCUAClientThread
    {
        public enum EUAConnectionState { Connected, Discconnected }

        public delegate void ConnectionStateChangedEventHandler(object sender, EUAConnectionState state);

        public event ConnectionStateChangedEventHandler ConnectionStateChanged;

        public EUAConnectionState State { get; private set; } = EUAConnectionState.Discconnected;

        internal void SetState(EUAConnectionState state)
        {
            if (State != state)
            {
                State = state;
                ConnectionStateChanged?.Invoke(this, state);
            }
        }
    }

    /// <summary>
    /// The link the server objects (CUAObjectBase) read and write through.
    /// </summary>
    public class COPCUAWrapper
    {
        public COPCUAClientThread OPCUAClientThread { get; } = new COPCUAClientThread();
    }

    /// <summary>
    /// A group of server settings read with the server method GetPropertyData and written with
    /// SetPropertyData.
    /// </summary>
    public abstract class CUAObjectBase
    {
        /// <summary>
        /// The property a validation refused and why.
        /// </summary>
        public class CUAPropertyError
        {
            public string PropertyName { get; set; }
            public uint Error { get; set; }
        }

        public static COPCUAWrapper ICSDrvOPCUAWrapper { get; } = new COPCUAWrapper();

        protected abstract EUAConfigPropertiesGroupId GroupId { get; }

        /// <summary>
        /// Reads the group's values from the server.
        /// </summary>
        public OPCUAErrors.CServiceError GetPropertyValues(string propertyGroup)
        {
            return CallServer();
        }

        /// <summary>
        /// Has the server check a new value of one property; the value is kept when accepted.
        /// </summary>
        public OPCUAErrors.CServiceError ValidatePropertyValue<T>(bool isDirty, Expression<Func<T>> expression, T value, ref CUAPropertyError propertyError)
        {
            OPCUAErrors.CServiceError result = CallServer();
            if (result.Status != OPCUAErrors.EBaseStatusCode.Success)
            {
                propertyError = new CUAPropertyError { PropertyName = ((MemberExpression)expression.Body).Member.Name };
            }
            return result;
        }

        /// <summary>
        /// The server methods are reached over the session to the service; this build holds no
        /// OPC UA client session, so every call reports the link as down.
        /// </summary>
        internal static OPCUAErrors.CServiceError CallServer()
        {
            return new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.NotConnected, OPCUAErrors.EServiceStatusCode.ServiceError, OPCUAErrors.EServerStatusCode.ServerStatus_NotConnectedError);
        }
    }

    /// <summary>
    /// The server's application settings (group GrpApplication).
    /// </summary>
    public class CUAApplication : CUAObjectBase
    {
        protected override EUAConfigPropertiesGroupId GroupId => EUAConfigPropertiesGroupId.GrpApplication;

        public ushort Port { get; set; }
        public string NetworkAddress { get; set; } = string.Empty;
        public string LogicalHostName { get; set; } = string.Empty;
        public string OrganizationName { get; set; } = string.Empty;
        public string InstanceName { get; set; } = string.Empty;
        public string EndpointUrl { get; set; } = string.Empty;
        public string ApplicationName { get; set; } = string.Empty;
        public string ApplicationUriFromAppConfig { get; set; } = string.Empty;
    }

    /// <summary>
    /// The server's security modes and policies (group GrpSecurity).
    /// </summary>
    public class CUASecurityProfile : CUAObjectBase
    {
        protected override EUAConfigPropertiesGroupId GroupId => EUAConfigPropertiesGroupId.GrpSecurity;

        public bool NoSecurityEnabled { get; set; }
        public bool SignOnlyEnabled { get; set; }
        public bool SignAndEncryptEnabled { get; set; }
        public bool Basic128Rsa15Enabled { get; set; }
        public bool Basic256Enabled { get; set; }
        public bool Basic256Sha256Enabled { get; set; }
        public bool Aes128Sha256RsaOaepEnabled { get; set; }
        public bool Aes256Sha256RsaPssEnabled { get; set; }
    }

    /// <summary>
    /// The configuration program's link to the S7A OPC UA Server service on this machine.
    /// </summary>
    public partial class COPCUASrv
    {
        private IParentInterface parent;

        public CUAApplication Application { get; } = new CUAApplication();
        public CUASecurityProfile SecurityProfile { get; } = new CUASecurityProfile();

        public bool IsConnected { get; set; }

        /// <summary>
        /// A port of 0 means no link. Otherwise the link would be a session to the server's
        /// endpoint on this machine at that port; this build holds no OPC UA client session, so
        /// the link stays down and that is logged.
        /// </summary>
        public void Initialize(IParentInterface parent, string driverAcronym, ushort port)
        {
            this.parent = parent;
            IsConnected = false;
            if (port != 0)
            {
                parent?.WriteToLogViewerFromICSForms(LOG_ENTRY_TYPES.Warning, string.Format("No OPC UA link to the {0} OPC UA server at port {1}: no OPC UA client session in this build.", driverAcronym, port));
            }
        }

        public void Deinitialize()
        {
            IsConnected = false;
            CUAObjectBase.ICSDrvOPCUAWrapper.OPCUAClientThread.SetState(COPCUAClientThread.EUAConnectionState.Discconnected);
        }

        /// <summary>
        /// Has the server save a settings group (server method SaveConfiguration).
        /// </summary>
        public OPCUAErrors.CServiceError SaveConfiguration(EUAConfigPropertiesGroupId groupId)
        {
            return CUAObjectBase.CallServer();
        }

        /// <summary>
        /// Has the server rebuild its address space (server method ReloadServer).
        /// </summary>
        public OPCUAErrors.CServiceError ReloadServer()
        {
            return CUAObjectBase.CallServer();
        }
    }
}
