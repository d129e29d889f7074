using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using GalvaVan.GALSAREX;
using ICSErrorLogger;
using NormeTra.UaBase;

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

            /// <summary>
            /// The server's own text of the error (the methods' string output), if any.
            /// </summary>
            public string ServerText { get; set; } = string.Empty;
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
    /// The link to the server: a background thread that keeps a client session to the server's
    /// endpoint (user name login), checks it every few seconds, reconnects while the server is
    /// away and reports every change of the link's state.
    /// </summary>
    public class COPCUAClientThread
    {
        public enum EUAConnectionState { Connected, Discconnected }

        public delegate void ConnectionStateChangedEventHandler(object sender, EUAConnectionState state);

        public event ConnectionStateChangedEventHandler ConnectionStateChanged;

        /// <summary>
        /// Milliseconds between two checks of the link (and two connection attempts).
        /// </summary>
        private const int CheckInterval = 2000;

        private readonly object sessionLock = new object();
        private NormeTra.UaClient.Session session;
        private ushort instanceNamespaceIndex;
        private Thread thread;
        private ManualResetEvent stop;
        private string userName;
        private string password;

        public EUAConnectionState State { get; private set; } = EUAConnectionState.Discconnected;

        /// <summary>
        /// The endpoint the thread connects to.
        /// </summary>
        public string EndpointUrl { get; private set; }

        internal void SetState(EUAConnectionState state)
        {
            if (State != state)
            {
                State = state;
                ConnectionStateChanged?.Invoke(this, state);
            }
        }

        /// <summary>
        /// Starts the thread; the first connection attempt follows after one check interval, so
        /// the caller can subscribe to the state changes first.
        /// </summary>
        internal void Start(string endpointUrl, string userName, string password, IParentInterface parent)
        {
            Stop();
            EndpointUrl = endpointUrl;
            this.userName = userName;
            this.password = password;
            stop = new ManualResetEvent(false);
            ManualResetEvent ourStop = stop;
            thread = new Thread(() =>
            {
                while (!ourStop.WaitOne(CheckInterval))
                {
                    bool up = CheckOrConnect(userName, password);
                    if (up != (State == EUAConnectionState.Connected))
                    {
                        parent?.WriteToLogViewerFromICSForms(up ? LOG_ENTRY_TYPES.Info : LOG_ENTRY_TYPES.Warning,
                            string.Format(up ? "OPC UA link to the server {0} is up." : "OPC UA link to the server {0} is down.", endpointUrl), null, true);
                        SetState(up ? EUAConnectionState.Connected : EUAConnectionState.Discconnected);
                    }
                }
            });
            thread.IsBackground = true;
            thread.Name = "OPC UA client";
            thread.Start();
        }

        /// <summary>
        /// Ends the thread and closes the session.
        /// </summary>
        internal void Stop()
        {
            if (thread != null)
            {
                stop.Set();
                thread.Join(5000);
                thread = null;
            }
            CloseSession();
            SetState(EUAConnectionState.Discconnected);
        }

        private bool CheckOrConnect(string userName, string password)
        {
            lock (sessionLock)
            {
                if (session != null)
                {
                    try
                    {
                        // any answer of the server shows the session is alive
                        session.Read(new[] { new ReadValueId { NodeId = new NodeId(2259u), AttributeId = Attributes.Value } });
                        return true;
                    }
                    catch (Exception)
                    {
                        // the server is gone or dropped the session (a reload): connect anew
                        CloseSession();
                    }
                }
                try
                {
                    NormeTra.UaClient.Session newSession = new NormeTra.UaClient.Session();
                    newSession.SessionName = "S7A configuration";
                    newSession.UserIdentity = new NormeTra.UaClient.UserIdentity { IdentityType = NormeTra.UaClient.UserIdentityType.UserName, UserName = userName, Password = password };
                    newSession.Connect(EndpointUrl, NormeTra.UaClient.SecuritySelection.None);
                    // the server object below the Objects folder gives the namespace of its node ids
                    ReferenceDescription server = newSession.Browse(ObjectIds.ObjectsFolder).FirstOrDefault(x => x.BrowseName != null && x.BrowseName.Name == COPCUASrv.ServerObjectName);
                    if (server == null)
                    {
                        newSession.Dispose();
                        return false;
                    }
                    instanceNamespaceIndex = server.NodeId.NamespaceIndex;
                    session = newSession;
                    return true;
                }
                catch (Exception)
                {
                    CloseSession();
                    return false;
                }
            }
        }

        private void CloseSession()
        {
            lock (sessionLock)
            {
                if (session != null)
                {
                    try { session.Dispose(); } catch (Exception) { }
                    session = null;
                }
            }
        }

        /// <summary>
        /// Calls a method of the server object S7A-Server; returns its output arguments, or null
        /// with the transport's error when the link is down or the call fails.
        /// </summary>
        internal List<Variant> Call(string method, out OPCUAErrors.CServiceError error, params Variant[] inputs)
        {
            lock (sessionLock)
            {
                if (session == null)
                {
                    error = new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.NotConnected, OPCUAErrors.EServiceStatusCode.ServiceError, OPCUAErrors.EServerStatusCode.ServerStatus_NotConnectedError);
                    return null;
                }
                try
                {
                    List<StatusCode> inputErrors;
                    List<Variant> outputs;
                    StatusCode status;
                    try
                    {
                        status = session.Call(new NodeId(COPCUASrv.ServerObjectName, instanceNamespaceIndex), new NodeId(COPCUASrv.ServerObjectName + "." + method, instanceNamespaceIndex), inputs, out inputErrors, out outputs);
                    }
                    catch (StatusException e) when (e.StatusCode.Code == StatusCodes.BadSessionIdInvalid || e.StatusCode.Code == StatusCodes.BadSessionClosed)
                    {
                        // the server dropped the session (a reload, a restart): a new one, and the call again
                        CloseSession();
                        if (!CheckOrConnect(userName, password))
                        {
                            throw;
                        }
                        status = session.Call(new NodeId(COPCUASrv.ServerObjectName, instanceNamespaceIndex), new NodeId(COPCUASrv.ServerObjectName + "." + method, instanceNamespaceIndex), inputs, out inputErrors, out outputs);
                    }
                    if (status.IsBad())
                    {
                        error = new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.CallFailed, OPCUAErrors.EServiceStatusCode.ServiceError, OPCUAErrors.EServerStatusCode.ServerStatus_StatusExceptionError);
                        return null;
                    }
                    error = new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.Success, OPCUAErrors.EServiceStatusCode.Success);
                    return outputs;
                }
                catch (Exception e)
                {
                    CErrorLogger.LogException(e);
                    error = new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.CallFailed, OPCUAErrors.EServiceStatusCode.ServiceError, OPCUAErrors.EServerStatusCode.ServerStatus_ExceptionError);
                    return null;
                }
            }
        }

        /// <summary>
        /// Calls a server method whose output argument at statusIndex is the server's status
        /// code; a status other than "no error" becomes a service error.
        /// </summary>
        internal List<Variant> CallWithStatus(string method, int statusIndex, out OPCUAErrors.CServiceError error, params Variant[] inputs)
        {
            List<Variant> outputs = Call(method, out error, inputs);
            if (outputs != null)
            {
                OPCUAErrors.EServerStatusCode serverStatus = (OPCUAErrors.EServerStatusCode)outputs[statusIndex].ToUInt32();
                if (serverStatus != OPCUAErrors.EServerStatusCode.ServerStatus_NoError)
                {
                    error = new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.CallFailed, OPCUAErrors.EServiceStatusCode.ServiceError, serverStatus);
                    // the certificate and configuration methods answer their text next to the status
                    int textIndex = statusIndex == 0 ? 1 : statusIndex + 1;
                    if (textIndex < outputs.Count && outputs[textIndex].Value is string text)
                    {
                        error.ServerText = text;
                    }
                }
            }
            return outputs;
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
    /// SetPropertyData; the group's settings are the public writable properties of the class.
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

        private IEnumerable<PropertyInfo> Settings
        {
            get { return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.CanWrite && x.DeclaringType != typeof(CUAObjectBase)); }
        }

        /// <summary>
        /// Reads the group's values from the server (GetPropertyData); a value the server does
        /// not answer keeps the one held.
        /// </summary>
        public OPCUAErrors.CServiceError GetPropertyValues(string propertyGroup)
        {
            List<PropertyInfo> properties = Settings.ToList();
            OPCUAErrors.CServiceError error;
            List<Variant> outputs = ICSDrvOPCUAWrapper.OPCUAClientThread.CallWithStatus("GetPropertyData", 2, out error,
                new Variant((int)GroupId), new Variant(properties.Select(x => x.Name).ToArray()));
            if (error.Status == OPCUAErrors.EBaseStatusCode.Success)
            {
                IcsDrvPropValueDataType[] values = (IcsDrvPropValueDataType[])outputs[0].Value;
                uint[] results = (uint[])outputs[1].Value;
                for (int i = 0; i < properties.Count; i++)
                {
                    if (results[i] == (uint)CPropValue.EMethodStatus.ibEResultSuccess && values[i].Value.Value != null)
                    {
                        properties[i].SetValue(this, Convert.ChangeType(values[i].Value.Value, properties[i].PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                    }
                }
            }
            return error;
        }

        /// <summary>
        /// Hands a new value of one property to the server (SetPropertyData); the value is kept
        /// when the server accepts it. A value the server refuses gives a property error
        /// (PropertyChangedServiceError): the server refuses what it holds as read-only.
        /// </summary>
        public OPCUAErrors.CServiceError ValidatePropertyValue<T>(bool isDirty, Expression<Func<T>> expression, T value, ref CUAPropertyError propertyError)
        {
            PropertyInfo property = (PropertyInfo)((MemberExpression)expression.Body).Member;
            OPCUAErrors.CServiceError error;
            List<Variant> outputs = ICSDrvOPCUAWrapper.OPCUAClientThread.CallWithStatus("SetPropertyData", 1, out error,
                new Variant((int)GroupId), new Variant(new[] { property.Name }),
                new Variant(new[] { new ExtensionObject(new IcsDrvPropValueDataType { Value = new Variant(value) }) }));
            if (error.Status != OPCUAErrors.EBaseStatusCode.Success)
            {
                propertyError = new CUAPropertyError { PropertyName = property.Name };
                return error;
            }
            if (((uint[])outputs[0].Value)[0] != (uint)CPropValue.EMethodStatus.ibEResultSuccess)
            {
                propertyError = new CUAPropertyError { PropertyName = property.Name, Error = (uint)EProperetyValidationState.ValueReadOnly };
                return new OPCUAErrors.CServiceError(OPCUAErrors.EBaseStatusCode.Success, OPCUAErrors.EServiceStatusCode.PropertyChangedServiceError);
            }
            property.SetValue(this, value, null);
            return error;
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
        /// <summary>
        /// The server object whose methods the link calls.
        /// </summary>
        internal const string ServerObjectName = "S7A-Server";

        private IParentInterface parent;

        public CUAApplication Application { get; } = new CUAApplication();
        public CUASecurityProfile SecurityProfile { get; } = new CUASecurityProfile();

        public bool IsConnected { get; set; }

        private static COPCUAClientThread Link
        {
            get { return CUAObjectBase.ICSDrvOPCUAWrapper.OPCUAClientThread; }
        }

        /// <summary>
        /// A port of 0 means no link. Otherwise the link is a session (user OPC_UA_LU) to the
        /// server's endpoint on this machine at that port; it comes up in the background and
        /// reports its state through ConnectionStateChanged.
        /// </summary>
        public void Initialize(IParentInterface parent, string driverAcronym, ushort port)
        {
            this.parent = parent;
            IsConnected = false;
            if (port != 0)
            {
                Link.Start("opc.tcp://localhost:" + port, OPC_UA_LU, OPC_UA_LP, parent);
            }
            else
            {
                Link.Stop();
            }
        }

        public void Deinitialize()
        {
            IsConnected = false;
            Link.Stop();
        }

        /// <summary>
        /// Has the server save a settings group (server method SaveConfiguration).
        /// </summary>
        public OPCUAErrors.CServiceError SaveConfiguration(EUAConfigPropertiesGroupId groupId)
        {
            OPCUAErrors.CServiceError error;
            Link.CallWithStatus("SaveConfiguration", 0, out error, new Variant((int)groupId));
            return error;
        }

        /// <summary>
        /// The server's application certificate (server method GetCurrentCertificate).
        /// </summary>
        public OPCUAErrors.CServiceError GetCurrentCertificate(out X509Certificate2 certificate)
        {
            OPCUAErrors.CServiceError error;
            List<Variant> outputs = Link.CallWithStatus("GetCurrentCertificate", 0, out error);
            certificate = error.Status == OPCUAErrors.EBaseStatusCode.Success ? new X509Certificate2(((IEnumerable<byte>)outputs[2].Value).ToArray()) : null;
            return error;
        }

        /// <summary>
        /// Has the server create a new self-signed application certificate and use it (server
        /// method CreateCertificate).
        /// </summary>
        public OPCUAErrors.CServiceError CreateCertificate()
        {
            OPCUAErrors.CServiceError error;
            Link.CallWithStatus("CreateCertificate", 0, out error);
            return error;
        }

        /// <summary>
        /// Has the server check a certificate, its host name and application URI (server method
        /// ValidateCertificate).
        /// </summary>
        public OPCUAErrors.CServiceError ValidateCertificate(X509Certificate2 certificate, bool ignoreTrust, bool checkAppUriAndHostname, out OPCUAErrors.ECertificateValidationResults result)
        {
            OPCUAErrors.CServiceError error;
            List<Variant> outputs = Link.CallWithStatus("ValidateCertificate", 0, out error, new Variant(certificate.RawData), new Variant(ignoreTrust), new Variant(checkAppUriAndHostname));
            result = error.Status == OPCUAErrors.EBaseStatusCode.Success ? (OPCUAErrors.ECertificateValidationResults)outputs[2].ToUInt32() : OPCUAErrors.ECertificateValidationResults.ServerCertificateInvalid;
            return error;
        }

        /// <summary>
        /// The certificates of one of the server's stores (server method GetCertsFromStore).
        /// </summary>
        public OPCUAErrors.CServiceError GetCertsFromStore(CCertificateStore.EStoreId store, out List<X509Certificate2> certificates)
        {
            OPCUAErrors.CServiceError error;
            List<Variant> outputs = Link.CallWithStatus("GetCertsFromStore", 0, out error, new Variant((uint)store));
            certificates = new List<X509Certificate2>();
            if (error.Status == OPCUAErrors.EBaseStatusCode.Success && outputs[2].Value is IEnumerable<byte[]> raws)
            {
                certificates.AddRange(raws.Select(x => new X509Certificate2(x)));
            }
            return error;
        }

        /// <summary>
        /// Puts a certificate into one of the server's stores (server method SaveCertificateToStore).
        /// </summary>
        public OPCUAErrors.CServiceError SaveCertificateToStore(X509Certificate2 certificate, CCertificateStore.EStoreId store)
        {
            OPCUAErrors.CServiceError error;
            Link.CallWithStatus("SaveCertificateToStore", 0, out error, new Variant(certificate.RawData), new Variant((uint)store));
            return error;
        }

        /// <summary>
        /// Moves a certificate from one of the server's stores to another (server method
        /// MoveCertificateFromTo).
        /// </summary>
        public OPCUAErrors.CServiceError MoveCertificateFromTo(X509Certificate2 certificate, CCertificateStore.EStoreId from, CCertificateStore.EStoreId to)
        {
            OPCUAErrors.CServiceError error;
            Link.CallWithStatus("MoveCertificateFromTo", 0, out error, new Variant(certificate.RawData), new Variant((uint)from), new Variant((uint)to));
            return error;
        }

        /// <summary>
        /// Removes a certificate from one of the server's stores (server method RemoveCertificateFrom).
        /// </summary>
        public OPCUAErrors.CServiceError RemoveCertificateFrom(X509Certificate2 certificate, CCertificateStore.EStoreId store)
        {
            OPCUAErrors.CServiceError error;
            Link.CallWithStatus("RemoveCertificateFrom", 0, out error, new Variant(certificate.RawData), new Variant((uint)store));
            return error;
        }

        /// <summary>
        /// Has the server rebuild its address space (server method ReloadServer).
        /// </summary>
        public OPCUAErrors.CServiceError ReloadServer()
        {
            OPCUAErrors.CServiceError error;
            Link.CallWithStatus("ReloadServer", 0, out error);
            return error;
        }
    }
}
