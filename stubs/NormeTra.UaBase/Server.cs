// Stand-in for the OPC UA stack base library: ServerBase / SessionServerBase and the server side of
// the plain loopback transport. Each request travels as a BinaryFormatter frame over its own TCP
// connection to the port of the endpoint URL; it enters the server through DispatchRequest as an
// IEndpointIncomingRequest and the response goes back when OperationCompleted is called.
// No OPC UA binary encoding and no message security.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace NormeTra.UaBase
{
    /// <summary>The secure channel a request arrived on.</summary>
    [Serializable]
    public class SecureChannelContext
    {
        [ThreadStatic] private static SecureChannelContext s_current;
        public static SecureChannelContext Current { get => s_current; set => s_current = value; }

        public string SecureChannelId { get; set; }
        public EndpointDescription EndpointDescription { get; set; }
        public RequestEncoding MessageEncoding { get; set; } = RequestEncoding.Binary;
        public MessageSecurityMode SecurityMode => EndpointDescription?.SecurityMode ?? MessageSecurityMode.None;
        public string SecurityPolicyUri => EndpointDescription?.SecurityPolicyUri ?? SecurityPolicies.None;
    }

    public static class SecurityPolicies
    {
        public const string None = "http://opcfoundation.org/UA/SecurityPolicy#None";
        public const string Basic256Sha256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256";
    }

    /// <summary>A request that arrived at an endpoint and waits for its response.</summary>
    public interface IEndpointIncomingRequest
    {
        IServiceRequest Request { get; }
        IServiceResponse Response { get; set; }
        SecureChannelContext SecureChannelContext { get; }
        object UserData { get; set; }
        void OperationCompleted(IServiceResponse response, StatusCode error);
        void CallSynchronously();
    }

    /// <summary>Implemented by the request context so that base code can build diagnostics.</summary>
    public interface IDiagnosticsContext
    {
        DiagnosticsMasks DiagnosticsMasks { get; }
        StringTable StringTable { get; }
    }

    /// <summary>The frame sent by a client.</summary>
    [Serializable]
    public class TransportRequest
    {
        public string SecureChannelId { get; set; }
        public string EndpointUrl { get; set; }
        /// <summary>The security policy of the endpoint the client chose (None when not given).</summary>
        public string SecurityPolicyUri { get; set; }
        public IServiceRequest Request { get; set; }
    }

    /// <summary>Frame reading and writing shared by both ends of the transport.</summary>
    public static class TransportFrame
    {
        public static void Write(Stream stream, object value)
        {
            MemoryStream buffer = new MemoryStream();
            new BinaryFormatter().Serialize(buffer, value);
            byte[] length = BitConverter.GetBytes((int)buffer.Length);
            stream.Write(length, 0, 4);
            buffer.WriteTo(stream);
            stream.Flush();
        }

        public static object Read(Stream stream)
        {
            byte[] length = ReadExactly(stream, 4);
            return new BinaryFormatter().Deserialize(new MemoryStream(ReadExactly(stream, BitConverter.ToInt32(length, 0))));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] data = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(data, offset, count - offset);
                if (read <= 0) throw new StatusException(StatusCodes.BadConnectionClosed, "The connection was closed.");
                offset += read;
            }
            return data;
        }

        /// <summary>Returns the TCP port of an opc.tcp URL (4840 when none is given).</summary>
        public static int GetPort(string url)
        {
            Uri uri = new Uri(url.Replace("opc.tcp://", "http://"));
            return uri.IsDefaultPort ? 4840 : uri.Port;
        }
    }

    /// <summary>The namespace and server tables of a server.</summary>
    public class ServiceMessageContext
    {
        public NamespaceTable NamespaceUris { get; } = new NamespaceTable();
        public StringCollection ServerUris { get; } = new StringCollection();
        public int MaxStringLength { get; set; } = 65535;
        public int MaxByteStringLength { get; set; } = 1048576;
        public int MaxArrayLength { get; set; } = 65535;
        public int MaxMessageSize { get; set; } = 4194304;
        public EncodeableFactory Factory { get; } = new EncodeableFactory();
    }

    /// <summary>The structure types known to a message context (BinaryFormatter carries any serializable type).</summary>
    public class EncodeableFactory
    {
        private readonly List<Type> m_types = new List<Type>();
        public void AddEncodeableType(Type type) { lock (m_types) if (!m_types.Contains(type)) m_types.Add(type); }
        public IList<Type> EncodeableTypes { get { lock (m_types) return m_types.ToArray(); } }
    }

    /// <summary>Runs callbacks on pool threads.</summary>
    public class ServerThreadPool
    {
        public void Queue(object state, Action<object, StatusCode> callback)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(s =>
            {
                try { callback(state, StatusCodes.Good); }
                catch (Exception e) { TraceModuleInfo.Error(e, "Unexpected error in a thread pool callback."); }
            });
        }
    }

    /// <summary>A licence of the SDK; the stand-in never finds one.</summary>
    public class ApplicationLicense
    {
        public string OwnerCompanyName { get; set; }
        public DateTime ExpiryDate { get; set; }
        public bool IsTrial { get; set; }
    }

    /// <summary>Loads SDK licences; the licence file is not shipped, so none is ever loaded.</summary>
    public static class ApplicationLicenseManager
    {
        internal static ApplicationLicense ProductLicense { get; private set; }

        public static void AddProcessLicenses(System.Reflection.Assembly assembly, string resourceName)
        {
            // No licence is made or accepted here: the product licence stays absent.
            ProductLicense = null;
        }
    }

    /// <summary>The base of a server hosted by an ApplicationInstance.</summary>
    public abstract class ServerBase : IDisposable
    {
        private readonly List<TcpListener> m_listeners = new List<TcpListener>();
        private volatile bool m_started;

        public ApplicationInstanceBase Application { get; private set; }
        public ISecurityProvider SecurityProvider => Application?.SecurityProvider;
        public bool IsRunning => m_started;
        public ServiceMessageContext MessageContext { get; } = new ServiceMessageContext();
        public ServerThreadPool ThreadPool { get; } = new ServerThreadPool();

        public ApplicationLicense GetProductLicense() => ApplicationLicenseManager.ProductLicense;

        /// <summary>Starts the server: OnServerStarting, then one listener per endpoint port.</summary>
        public virtual void Start(ApplicationInstanceBase application)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
            OnServerStarting(application);
            HashSet<int> ports = new HashSet<int>();
            foreach (EndpointDescription endpoint in application.Endpoints)
            {
                int port = TransportFrame.GetPort(endpoint.EndpointUrl);
                if (!ports.Add(port)) continue;
                TcpListener listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                m_listeners.Add(listener);
                Thread thread = new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "UaListener:" + port };
                thread.Start();
            }
            m_started = true;
            OnServerStarted(application);
        }

        /// <summary>Stops the listeners and the server.</summary>
        public virtual void Stop()
        {
            if (!m_started) return;
            m_started = false;
            OnServerStopping();
            foreach (TcpListener listener in m_listeners)
            {
                try { listener.Stop(); } catch (SocketException) { }
            }
            m_listeners.Clear();
        }

        protected virtual void OnServerStarting(ApplicationInstanceBase application) { }
        protected virtual void OnServerStarted(ApplicationInstanceBase application) { }
        protected virtual void OnServerStopping() { }

        /// <summary>Runs the callback on a pool thread.</summary>
        public void RunInThreadPool(Action<object, StatusCode> callback, object data)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                try { callback(data, StatusCodes.Good); }
                catch (Exception e) { TraceModuleInfo.Error(e, "Unexpected error in a thread pool callback."); }
            });
        }

        private void AcceptLoop(TcpListener listener)
        {
            while (m_started || m_listeners.Contains(listener))
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                System.Threading.ThreadPool.QueueUserWorkItem(state => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    TransportRequest frame = (TransportRequest)TransportFrame.Read(stream);
                    // the endpoint with the client's URL (port) and security policy; the first one as fallback.
                    string policy = frame.SecurityPolicyUri ?? SecurityPolicies.None;
                    int port = TransportFrame.GetPort(frame.EndpointUrl);
                    EndpointDescription endpoint = Application.Endpoints.Find(e => TransportFrame.GetPort(e.EndpointUrl) == port && e.SecurityPolicyUri == policy)
                        ?? Application.Endpoints.Find(e => TransportFrame.GetPort(e.EndpointUrl) == port) ?? Application.Endpoints.FirstOrDefault();
                    SecureChannelContext channel = new SecureChannelContext { SecureChannelId = frame.SecureChannelId, EndpointDescription = endpoint };
                    IServiceResponse response = Process(frame.Request, channel);
                    TransportFrame.Write(stream, response);
                }
                catch (Exception e)
                {
                    TraceModuleInfo.Error(e, "Transport error.");
                }
            }
        }

        /// <summary>Hands a request to the server and waits for its response.</summary>
        public IServiceResponse Process(IServiceRequest request, SecureChannelContext channel)
        {
            EndpointIncomingRequest incoming = new EndpointIncomingRequest(this as SessionServerBase, request, channel);
            SecureChannelContext.Current = channel;
            try
            {
                ((SessionServerBase)this).Dispatch(incoming);
            }
            catch (Exception e)
            {
                incoming.OperationCompleted(SessionServerBase.CreateFault(request, e), new StatusCode(e));
            }
            return incoming.WaitForResponse();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing) Stop();
        }
    }

    /// <summary>The request object handed to DispatchRequest.</summary>
    public class EndpointIncomingRequest : IEndpointIncomingRequest
    {
        private readonly SessionServerBase m_server;
        private readonly ManualResetEvent m_done = new ManualResetEvent(false);
        private IServiceResponse m_result;

        public EndpointIncomingRequest(SessionServerBase server, IServiceRequest request, SecureChannelContext channel)
        {
            m_server = server; Request = request; SecureChannelContext = channel;
        }

        public IServiceRequest Request { get; }
        public IServiceResponse Response { get; set; }
        public SecureChannelContext SecureChannelContext { get; }
        public object UserData { get; set; }

        public void OperationCompleted(IServiceResponse response, StatusCode error)
        {
            m_result = response ?? SessionServerBase.CreateFault(Request, new StatusException(error));
            m_done.Set();
        }

        public void CallSynchronously()
        {
            SecureChannelContext.Current = SecureChannelContext;
            IServiceResponse response;
            try { response = m_server.CallSynchronously(Request); }
            catch (Exception e) { response = SessionServerBase.CreateFault(Request, e); }
            OperationCompleted(response, StatusCodes.Good);
        }

        public IServiceResponse WaitForResponse()
        {
            uint timeout = Request.RequestHeader != null && Request.RequestHeader.TimeoutHint > 0 ? Request.RequestHeader.TimeoutHint + 5000 : 600000;
            if (!m_done.WaitOne((int)Math.Min(timeout, int.MaxValue)))
                return SessionServerBase.CreateFault(Request, new StatusException(StatusCodes.BadTimeout));
            return m_result;
        }
    }

    /// <summary>A server with sessions: the synchronous service methods and request dispatching.</summary>
    public abstract class SessionServerBase : ServerBase
    {
        internal void Dispatch(IEndpointIncomingRequest request) => DispatchRequest(request);

        /// <summary>Called for each request; the default runs the synchronous service method.</summary>
        protected virtual void DispatchRequest(IEndpointIncomingRequest request) => request.CallSynchronously();

        /// <summary>Completes a request on a pool thread.</summary>
        protected void ScheduleIncomingRequest(IEndpointIncomingRequest incoming)
        {
            ThreadPool.Queue(incoming, (state, error) => incoming.OperationCompleted(incoming.Response, StatusCodes.Good));
        }

        /// <summary>A response header for a request.</summary>
        protected virtual ResponseHeader CreateResponse(RequestHeader requestHeader, StatusCode serviceResult)
        {
            return new ResponseHeader { Timestamp = DateTime.UtcNow, RequestHandle = requestHeader?.RequestHandle ?? 0, ServiceResult = serviceResult, StringTable = new StringCollection() };
        }

        /// <summary>The application description with discovery URLs matching the URL the client used.</summary>
        protected virtual ApplicationDescription GetApplicationDescription(Uri endpointUrl, ApplicationDescription server, LocalizedText applicationName)
        {
            List<string> urls = new List<string>();
            foreach (EndpointDescription endpoint in Application.Endpoints)
            {
                if (!urls.Contains(endpoint.EndpointUrl)) urls.Add(endpoint.EndpointUrl);
            }
            return new ApplicationDescription
            {
                ApplicationUri = server.ApplicationUri, ProductUri = server.ProductUri, ApplicationName = applicationName ?? server.ApplicationName,
                ApplicationType = server.ApplicationType, GatewayServerUri = server.GatewayServerUri, DiscoveryProfileUri = server.DiscoveryProfileUri,
                DiscoveryUrls = new StringCollection(urls)
            };
        }

        /// <summary>The endpoints of the application (for the given profiles; all when none are given).</summary>
        protected virtual EndpointDescriptionCollection GetEndpointDescriptions(Uri endpointUrl, IList<string> profileUris)
        {
            EndpointDescriptionCollection endpoints = new EndpointDescriptionCollection();
            foreach (EndpointDescription endpoint in Application.Endpoints)
            {
                if (profileUris != null && profileUris.Count > 0 && !profileUris.Contains(endpoint.TransportProfileUri)) continue;
                endpoints.Add(endpoint);
            }
            return endpoints;
        }

        /// <summary>Checks the request header.</summary>
        protected virtual void ValidateRequest(RequestHeader requestHeader)
        {
            if (requestHeader == null) throw new StatusException(StatusCodes.BadRequestHeaderInvalid);
        }

        public static ServiceFault CreateFault(IServiceRequest request, Exception e)
        {
            StatusCode error = new StatusCode(e);
            return new ServiceFault
            {
                ResponseHeader = new ResponseHeader
                {
                    Timestamp = DateTime.UtcNow,
                    RequestHandle = request?.RequestHeader?.RequestHandle ?? 0,
                    ServiceResult = error,
                    ServiceDiagnostics = new DiagnosticInfo { AdditionalInfo = e.Message },
                    StringTable = new StringCollection()
                }
            };
        }

        /// <summary>Builds the diagnostics of one operation as far as the context asks for them.</summary>
        public static DiagnosticInfo CreateDiagnostics(IDiagnosticsContext context, StatusCode error)
        {
            if (context == null || context.DiagnosticsMasks == DiagnosticsMasks.None) return null;
            return new DiagnosticInfo(error, context.DiagnosticsMasks, false, context.StringTable);
        }

        /// <summary>Runs the synchronous service method that matches the request.</summary>
        internal IServiceResponse CallSynchronously(IServiceRequest request)
        {
            RequestHeader h = request.RequestHeader;
            switch (request)
            {
                case FindServersRequest r:
                {
                    var rh = FindServers(h, r.EndpointUrl, r.LocaleIds, r.ServerUris, out var servers);
                    return new FindServersResponse { ResponseHeader = rh, Servers = servers };
                }
                case GetEndpointsRequest r:
                {
                    var rh = GetEndpoints(h, r.EndpointUrl, r.LocaleIds, r.ProfileUris, out var endpoints);
                    return new GetEndpointsResponse { ResponseHeader = rh, Endpoints = endpoints };
                }
                case CreateSessionRequest r:
                {
                    var rh = CreateSession(h, r.ClientDescription, r.ServerUri, r.EndpointUrl, r.SessionName, r.ClientNonce, r.ClientCertificate,
                        r.RequestedSessionTimeout, r.MaxResponseMessageSize, out var sessionId, out var token, out var timeout, out var nonce,
                        out var certificate, out var endpoints, out var softwareCertificates, out var signature, out var maxRequest);
                    return new CreateSessionResponse
                    {
                        ResponseHeader = rh, SessionId = sessionId, AuthenticationToken = token, RevisedSessionTimeout = timeout, ServerNonce = nonce,
                        ServerCertificate = certificate, ServerEndpoints = endpoints, ServerSoftwareCertificates = softwareCertificates,
                        ServerSignature = signature, MaxRequestMessageSize = maxRequest
                    };
                }
                case ActivateSessionRequest r:
                {
                    var rh = ActivateSession(h, r.ClientSignature, r.ClientSoftwareCertificates, r.LocaleIds, r.UserIdentityToken, r.UserTokenSignature,
                        out var nonce, out var results, out var diagnostics);
                    return new ActivateSessionResponse { ResponseHeader = rh, ServerNonce = nonce, Results = results, DiagnosticInfos = diagnostics };
                }
                case CloseSessionRequest r:
                    return new CloseSessionResponse { ResponseHeader = CloseSession(h, r.DeleteSubscriptions) };
                case CancelRequest r:
                {
                    var rh = Cancel(h, r.RequestHandle, out uint count);
                    return new CancelResponse { ResponseHeader = rh, CancelCount = count };
                }
                case AddNodesRequest r:
                {
                    var rh = AddNodes(h, r.NodesToAdd, out var results, out var diagnostics);
                    return new AddNodesResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case AddReferencesRequest r:
                {
                    var rh = AddReferences(h, r.ReferencesToAdd, out var results, out var diagnostics);
                    return new AddReferencesResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case DeleteNodesRequest r:
                {
                    var rh = DeleteNodes(h, r.NodesToDelete, out var results, out var diagnostics);
                    return new DeleteNodesResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case DeleteReferencesRequest r:
                {
                    var rh = DeleteReferences(h, r.ReferencesToDelete, out var results, out var diagnostics);
                    return new DeleteReferencesResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case RegisterNodesRequest r:
                {
                    var rh = RegisterNodes(h, r.NodesToRegister, out var ids);
                    return new RegisterNodesResponse { ResponseHeader = rh, RegisteredNodeIds = ids };
                }
                case UnregisterNodesRequest r:
                    return new UnregisterNodesResponse { ResponseHeader = UnregisterNodes(h, r.NodesToUnregister) };
                case CreateSubscriptionRequest r:
                {
                    var rh = CreateSubscription(h, r.RequestedPublishingInterval, r.RequestedLifetimeCount, r.RequestedMaxKeepAliveCount,
                        r.MaxNotificationsPerPublish, r.PublishingEnabled, r.Priority, out uint id, out double interval, out uint lifetime, out uint keepAlive);
                    return new CreateSubscriptionResponse
                    {
                        ResponseHeader = rh, SubscriptionId = id, RevisedPublishingInterval = interval, RevisedLifetimeCount = lifetime, RevisedMaxKeepAliveCount = keepAlive
                    };
                }
                case ModifySubscriptionRequest r:
                {
                    var rh = ModifySubscription(h, r.SubscriptionId, r.RequestedPublishingInterval, r.RequestedLifetimeCount, r.RequestedMaxKeepAliveCount,
                        r.MaxNotificationsPerPublish, r.Priority, out double interval, out uint lifetime, out uint keepAlive);
                    return new ModifySubscriptionResponse { ResponseHeader = rh, RevisedPublishingInterval = interval, RevisedLifetimeCount = lifetime, RevisedMaxKeepAliveCount = keepAlive };
                }
                case SetPublishingModeRequest r:
                {
                    var rh = SetPublishingMode(h, r.PublishingEnabled, r.SubscriptionIds, out var results, out var diagnostics);
                    return new SetPublishingModeResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case SetTriggeringRequest r:
                {
                    var rh = SetTriggering(h, r.SubscriptionId, r.TriggeringItemId, r.LinksToAdd, r.LinksToRemove, out var add, out var addDiagnostics, out var remove, out var removeDiagnostics);
                    return new SetTriggeringResponse { ResponseHeader = rh, AddResults = add, AddDiagnosticInfos = addDiagnostics, RemoveResults = remove, RemoveDiagnosticInfos = removeDiagnostics };
                }
                case DeleteSubscriptionsRequest r:
                {
                    var rh = DeleteSubscriptions(h, r.SubscriptionIds, out var results, out var diagnostics);
                    return new DeleteSubscriptionsResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case TransferSubscriptionsRequest r:
                {
                    var rh = TransferSubscriptions(h, r.SubscriptionIds, r.SendInitialValues, out var results, out var diagnostics);
                    return new TransferSubscriptionsResponse { ResponseHeader = rh, Results = results, DiagnosticInfos = diagnostics };
                }
                case RepublishRequest r:
                {
                    var rh = Republish(h, r.SubscriptionId, r.RetransmitSequenceNumber, out var message);
                    return new RepublishResponse { ResponseHeader = rh, NotificationMessage = message };
                }
            }
            // This switch matches only the discovery, session, node management, subscription and
            // republish requests above. When DispatchRequest is not overridden, Read, Write,
            // Browse, Call, Publish and every other request end here with BadServiceUnsupported,
            // whereas a full OPC UA server stack serves those services.
            throw new StatusException(StatusCodes.BadServiceUnsupported);
        }

        private static StatusException Unsupported() => new StatusException(StatusCodes.BadServiceUnsupported);

        public virtual ResponseHeader FindServers(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection serverUris, out ApplicationDescriptionCollection servers) => throw Unsupported();
        public virtual ResponseHeader GetEndpoints(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection profileUris, out EndpointDescriptionCollection endpoints) => throw Unsupported();
        public virtual ResponseHeader CreateSession(RequestHeader requestHeader, ApplicationDescription clientDescription, string serverUri, string endpointUrl, string sessionName, byte[] clientNonce, byte[] clientCertificate, double requestedSessionTimeout, uint maxResponseMessageSize, out NodeId sessionId, out NodeId authenticationToken, out double revisedSessionTimeout, out byte[] serverNonce, out byte[] serverCertificate, out EndpointDescriptionCollection serverEndpoints, out SignedSoftwareCertificateCollection serverSoftwareCertificates, out SignatureData serverSignature, out uint maxRequestMessageSize) => throw Unsupported();
        public virtual ResponseHeader ActivateSession(RequestHeader requestHeader, SignatureData clientSignature, SignedSoftwareCertificateCollection clientSoftwareCertificates, StringCollection localeIds, ExtensionObject userIdentityToken, SignatureData userTokenSignature, out byte[] serverNonce, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader CloseSession(RequestHeader requestHeader, bool deleteSubscriptions) => throw Unsupported();
        public virtual ResponseHeader Cancel(RequestHeader requestHeader, uint requestHandle, out uint cancelCount) => throw Unsupported();
        public virtual ResponseHeader AddNodes(RequestHeader requestHeader, AddNodesItemCollection nodesToAdd, out AddNodesResultCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader AddReferences(RequestHeader requestHeader, AddReferencesItemCollection referencesToAdd, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader DeleteNodes(RequestHeader requestHeader, DeleteNodesItemCollection nodesToDelete, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader DeleteReferences(RequestHeader requestHeader, DeleteReferencesItemCollection referencesToDelete, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader RegisterNodes(RequestHeader requestHeader, NodeIdCollection nodesToRegister, out NodeIdCollection registeredNodeIds) => throw Unsupported();
        public virtual ResponseHeader UnregisterNodes(RequestHeader requestHeader, NodeIdCollection nodesToUnregister) => throw Unsupported();
        public virtual ResponseHeader CreateSubscription(RequestHeader requestHeader, double requestedPublishingInterval, uint requestedLifetimeCount, uint requestedMaxKeepAliveCount, uint maxNotificationsPerPublish, bool publishingEnabled, byte priority, out uint subscriptionId, out double revisedPublishingInterval, out uint revisedLifetimeCount, out uint revisedMaxKeepAliveCount) => throw Unsupported();
        public virtual ResponseHeader ModifySubscription(RequestHeader requestHeader, uint subscriptionId, double requestedPublishingInterval, uint requestedLifetimeCount, uint requestedMaxKeepAliveCount, uint maxNotificationsPerPublish, byte priority, out double revisedPublishingInterval, out uint revisedLifetimeCount, out uint revisedMaxKeepAliveCount) => throw Unsupported();
        public virtual ResponseHeader SetPublishingMode(RequestHeader requestHeader, bool publishingEnabled, UInt32Collection subscriptionIds, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader SetTriggering(RequestHeader requestHeader, uint subscriptionId, uint triggeringItemId, UInt32Collection linksToAdd, UInt32Collection linksToRemove, out StatusCodeCollection addResults, out DiagnosticInfoCollection addDiagnosticInfos, out StatusCodeCollection removeResults, out DiagnosticInfoCollection removeDiagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader DeleteSubscriptions(RequestHeader requestHeader, UInt32Collection subscriptionIds, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader TransferSubscriptions(RequestHeader requestHeader, UInt32Collection subscriptionIds, bool sendInitialValues, out TransferResultCollection results, out DiagnosticInfoCollection diagnosticInfos) => throw Unsupported();
        public virtual ResponseHeader Republish(RequestHeader requestHeader, uint subscriptionId, uint retransmitSequenceNumber, out NotificationMessage notificationMessage) => throw Unsupported();
    }
}
