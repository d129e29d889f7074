// Stand-in for the OPC UA stack base library: the client side (NormeTra.UaClient) over the plain
// loopback transport: Session (connect, browse, read, write, call, subscriptions) and Discovery.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaClient
{
    public enum ServerConnectionStatus { Disconnected, Connecting, Connected, ConnectionErrorClientReconnect, SessionAutomaticallyRecreated }

    public enum SecuritySelection { None, Preferred, BestAvailable }

    public enum UserIdentityType { Anonymous, UserName, Certificate }

    /// <summary>Per-call settings.</summary>
    public class RequestSettings
    {
        public int OperationTimeout { get; set; } = 10000;
        public IList<string> LocaleIds { get; set; }
        public DiagnosticsMasks DiagnosticsMasks { get; set; }
    }

    /// <summary>The user a session activates with.</summary>
    public class UserIdentity
    {
        public UserIdentityType IdentityType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public ICertificate Certificate { get; set; }
    }

    /// <summary>A server announced on the network.</summary>
    public class ServerOnNetwork
    {
        public uint RecordId { get; set; }
        public string ServerName { get; set; }
        public string DiscoveryUrl { get; set; }
        public StringCollection ServerCapabilities { get; set; }
    }

    /// <summary>Asks a server for its endpoints and servers.</summary>
    public class Discovery : IDisposable
    {
        public Discovery() { }
        public Discovery(ApplicationInstanceBase application) { }

        public List<EndpointDescription> GetEndpoints(string discoveryUrl) => GetEndpoints(discoveryUrl, null, new RequestSettings());

        public List<EndpointDescription> GetEndpoints(string discoveryUrl, IList<string> localeIds, IList<string> profileUris, RequestSettings settings)
            => GetEndpoints(discoveryUrl, profileUris, settings);

        public List<EndpointDescription> GetEndpoints(string discoveryUrl, IList<string> profileUris, RequestSettings settings)
        {
            using (ClientChannel channel = new ClientChannel(discoveryUrl) { OperationTimeout = settings?.OperationTimeout ?? 10000 })
            {
                GetEndpointsResponse response = (GetEndpointsResponse)channel.Send(new GetEndpointsRequest
                {
                    RequestHeader = new RequestHeader { Timestamp = DateTime.UtcNow, TimeoutHint = (uint)(settings?.OperationTimeout ?? 10000) },
                    EndpointUrl = discoveryUrl,
                    ProfileUris = profileUris == null ? new StringCollection() : new StringCollection(profileUris)
                });
                return response.Endpoints.ToList();
            }
        }

        public List<ApplicationDescription> FindServers(string discoveryUrl)
        {
            using (ClientChannel channel = new ClientChannel(discoveryUrl))
            {
                FindServersResponse response = (FindServersResponse)channel.Send(new FindServersRequest { RequestHeader = new RequestHeader(), EndpointUrl = discoveryUrl });
                return response.Servers.ToList();
            }
        }

        /// <summary>Multicast discovery is not served over the loopback transport: only the given discovery server answers.</summary>
        public List<ServerOnNetwork> FindServersOnNetwork(string discoveryUrl, uint startingRecordId, uint maxRecordsToReturn, IList<string> serverCapabilityFilter, RequestSettings settings, out DateTime lastCounterResetTime)
        {
            // In this stub the counter reset time is simply the current time, and record ids are
            // positions 1, 2, 3, ... in the FindServers answer. So startingRecordId 2 with
            // maxRecordsToReturn 0 yields every server from the second on. The capability filter
            // is ignored and each record gets an empty capability list. A real
            // FindServersOnNetwork call returns the record ids, capabilities and reset time kept
            // by the discovery server, and filters by capability.
            lastCounterResetTime = DateTime.UtcNow;
            return FindServers(discoveryUrl).Select((s, i) => new ServerOnNetwork
            {
                RecordId = (uint)i + 1, ServerName = s.ApplicationName?.Text, DiscoveryUrl = s.DiscoveryUrls.FirstOrDefault(), ServerCapabilities = new StringCollection()
            }).Where(s => s.RecordId >= startingRecordId).Take(maxRecordsToReturn == 0 ? int.MaxValue : (int)maxRecordsToReturn).ToList();
        }

        public void Dispose() { }
    }

    /// <summary>A data change of a client monitored item.</summary>
    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(MonitoredItem item, DataValue value) { MonitoredItem = item; Value = value; }
        public MonitoredItem MonitoredItem { get; }
        public DataValue Value { get; }
    }

    /// <summary>An event of a client event monitored item: the fields its filter selects.</summary>
    public class EventReceivedEventArgs : EventArgs
    {
        public EventReceivedEventArgs(MonitoredItem item, VariantCollection fields) { MonitoredItem = item; EventFields = fields; }
        public MonitoredItem MonitoredItem { get; }
        public VariantCollection EventFields { get; }
    }

    /// <summary>A client monitored item (data, or events when a filter is set).</summary>
    public class MonitoredItem
    {
        public MonitoredItem(NodeId nodeId) { NodeId = nodeId; }
        public NodeId NodeId { get; }
        public uint AttributeId { get; set; } = Attributes.Value;
        public double SamplingInterval { get; set; } = 100;
        public uint QueueSize { get; set; } = 1;
        public uint ClientHandle { get; internal set; }
        public uint MonitoredItemId { get; internal set; }
        public StatusCode Status { get; internal set; }
        public object UserData { get; set; }
        public DataValue LastValue { get; internal set; }
        public EventFilter Filter { get; set; }
    }

    /// <summary>A client subscription; its notifications arrive through the session's publish loop.</summary>
    public class Subscription
    {
        private readonly Session m_session;
        private readonly Dictionary<uint, MonitoredItem> m_items = new Dictionary<uint, MonitoredItem>();
        private static int s_nextHandle;

        internal Subscription(Session session) { m_session = session; }

        public uint SubscriptionId { get; internal set; }
        public double PublishingInterval { get; set; } = 100;
        public IList<MonitoredItem> MonitoredItems { get { lock (m_items) return m_items.Values.ToList(); } }
        public event EventHandler<DataChangedEventArgs> DataChanged;
        public event EventHandler<EventReceivedEventArgs> EventReceived;

        /// <summary>Creates the items on the server; returns the status of each.</summary>
        public List<StatusCode> CreateMonitoredItems(IList<MonitoredItem> items)
        {
            CreateMonitoredItemsRequest request = new CreateMonitoredItemsRequest { SubscriptionId = SubscriptionId, TimestampsToReturn = TimestampsToReturn.Both };
            foreach (MonitoredItem item in items)
            {
                item.ClientHandle = (uint)Interlocked.Increment(ref s_nextHandle);
                request.ItemsToCreate.Add(new MonitoredItemCreateRequest
                {
                    ItemToMonitor = new ReadValueId { NodeId = item.NodeId, AttributeId = item.AttributeId },
                    MonitoringMode = MonitoringMode.Reporting,
                    RequestedParameters = new MonitoringParameters { ClientHandle = item.ClientHandle, SamplingInterval = item.SamplingInterval, QueueSize = item.QueueSize, DiscardOldest = true, Filter = item.Filter == null ? null : new ExtensionObject(item.Filter) }
                });
            }
            CreateMonitoredItemsResponse response = (CreateMonitoredItemsResponse)m_session.Send(request, null);
            List<StatusCode> results = new List<StatusCode>();
            for (int ii = 0; ii < items.Count; ii++)
            {
                MonitoredItemCreateResult result = response.Results[ii];
                items[ii].Status = result.StatusCode;
                items[ii].MonitoredItemId = result.MonitoredItemId;
                if (result.StatusCode.IsGood()) lock (m_items) m_items[items[ii].ClientHandle] = items[ii];
                results.Add(result.StatusCode);
            }
            return results;
        }

        internal void OnNotification(NotificationMessage message)
        {
            foreach (ExtensionObject data in message?.NotificationData ?? new ExtensionObjectCollection())
            {
                if (data?.Body is EventNotificationList events)
                {
                    foreach (EventFieldList e in events.Events)
                    {
                        MonitoredItem eventItem;
                        lock (m_items) m_items.TryGetValue(e.ClientHandle, out eventItem);
                        if (eventItem != null) EventReceived?.Invoke(this, new EventReceivedEventArgs(eventItem, e.EventFields));
                    }
                }
                if (!(data?.Body is DataChangeNotification change)) continue;
                foreach (MonitoredItemNotification notification in change.MonitoredItems)
                {
                    MonitoredItem item;
                    lock (m_items) m_items.TryGetValue(notification.ClientHandle, out item);
                    if (item == null) continue;
                    item.LastValue = notification.Value;
                    DataChanged?.Invoke(this, new DataChangedEventArgs(item, notification.Value));
                }
            }
        }
    }

    /// <summary>A session with a server over the loopback transport.</summary>
    public class Session : IDisposable
    {
        private ClientChannel m_channel;
        private NodeId m_authenticationToken;
        private int m_requestHandle;
        private readonly Dictionary<uint, Subscription> m_subscriptions = new Dictionary<uint, Subscription>();
        private Thread m_publishThread;
        private volatile bool m_publishing;

        public Session() { }
        public Session(ApplicationInstanceBase application) { Application = application; }

        public ApplicationInstanceBase Application { get; }
        public UserIdentity UserIdentity { get; set; }
        public RequestSettings DefaultRequestSettings { get; set; } = new RequestSettings();
        public ServerConnectionStatus ConnectionStatus { get; private set; } = ServerConnectionStatus.Disconnected;
        public NodeId SessionId { get; private set; }
        public EndpointDescription Endpoint { get; private set; }
        public NamespaceTable NamespaceUris { get; private set; } = new NamespaceTable();
        public string SessionName { get; set; } = "NormeTra Client";
        public ICertificate Certificate { get; set; }

        public void Connect(string endpointUrl, SecuritySelection securitySelection) => Connect(endpointUrl, securitySelection, null);

        /// <summary>Picks an endpoint of the server (None or the most secure) and connects to it.</summary>
        public void Connect(string endpointUrl, SecuritySelection securitySelection, RequestSettings settings)
        {
            List<EndpointDescription> endpoints = new Discovery().GetEndpoints(endpointUrl, null, settings ?? DefaultRequestSettings);
            EndpointDescription endpoint = securitySelection == SecuritySelection.None
                ? endpoints.FirstOrDefault(e => e.SecurityMode == MessageSecurityMode.None)
                : endpoints.OrderByDescending(e => e.SecurityLevel).FirstOrDefault();
            if (endpoint == null) throw new StatusException(StatusCodes.BadSecurityPolicyRejected, "The server offers no matching endpoint.");
            endpoint = CopyWithUrl(endpoint, endpointUrl);
            Connect(endpoint, settings);
        }

        private static EndpointDescription CopyWithUrl(EndpointDescription endpoint, string url)
        {
            EndpointDescription copy = (EndpointDescription)endpoint.Clone();
            copy.EndpointUrl = url;
            return copy;
        }

        /// <summary>Creates and activates a session on the endpoint.</summary>
        public void Connect(EndpointDescription endpoint, RequestSettings settings)
        {
            if (settings != null) DefaultRequestSettings = settings;
            ConnectionStatus = ServerConnectionStatus.Connecting;
            // The security policy only travels as a field of each frame. Messages are neither
            // signed nor encrypted here, unlike an OPC UA secure channel in Sign or SignAndEncrypt
            // mode.
            m_channel = new ClientChannel(endpoint.EndpointUrl) { OperationTimeout = DefaultRequestSettings.OperationTimeout, SecurityPolicyUri = endpoint.SecurityPolicyUri };
            Endpoint = endpoint;
            try
            {
                CreateSessionResponse created = (CreateSessionResponse)Send(new CreateSessionRequest
                {
                    ClientDescription = new ApplicationDescription { ApplicationUri = Application?.ApplicationUri ?? Certificate?.ApplicationUri ?? "urn:NormeTra:Client", ApplicationName = new LocalizedText(Application?.ApplicationName ?? SessionName), ApplicationType = ApplicationType.Client },
                    EndpointUrl = endpoint.EndpointUrl,
                    SessionName = SessionName,
                    ClientNonce = Guid.NewGuid().ToByteArray().Concat(Guid.NewGuid().ToByteArray()).ToArray(),
                    ClientCertificate = Certificate?.GetRawData(),
                    RequestedSessionTimeout = 60000,
                    MaxResponseMessageSize = 0
                }, null);
                SessionId = created.SessionId;
                m_authenticationToken = created.AuthenticationToken;

                // UserTokenSignature is always empty in this stub, so a certificate identity token
                // carries no signature. OPC UA requires that signature to prove the client holds
                // the identity certificate's private key.
                Send(new ActivateSessionRequest
                {
                    // a client with a certificate signs the server certificate and nonce (policies other than None).
                    ClientSignature = Certificate != null && Certificate.HasPrivateKey
                        ? SecurityUtils.Sign(new DefaultSecurityProvider(), endpoint.SecurityPolicyUri, Certificate, SecurityUtils.Concat(created.ServerCertificate, created.ServerNonce))
                        : new SignatureData(),
                    UserIdentityToken = new ExtensionObject(CreateIdentityToken(endpoint)),
                    UserTokenSignature = new SignatureData(),
                    LocaleIds = new StringCollection(DefaultRequestSettings.LocaleIds ?? new[] { "en-US" })
                }, null);

                DataValue namespaces = Read(new List<ReadValueId> { new ReadValueId { NodeId = VariableIds.Server_NamespaceArray, AttributeId = Attributes.Value } })[0];
                if (namespaces.Value is string[] uris) NamespaceUris = new NamespaceTable(uris);
                ConnectionStatus = ServerConnectionStatus.Connected;
            }
            catch
            {
                ConnectionStatus = ServerConnectionStatus.Disconnected;
                throw;
            }
        }

        private UserIdentityToken CreateIdentityToken(EndpointDescription endpoint)
        {
            UserIdentity identity = UserIdentity ?? new UserIdentity();
            UserTokenType type = identity.IdentityType == UserIdentityType.UserName ? UserTokenType.UserName : identity.IdentityType == UserIdentityType.Certificate ? UserTokenType.Certificate : UserTokenType.Anonymous;
            string policyId = endpoint.UserIdentityTokens?.FirstOrDefault(p => p.TokenType == type)?.PolicyId ?? type.ToString();
            switch (type)
            {
                case UserTokenType.UserName:
                    // The password goes as plain UTF-8 bytes with no encryption algorithm set. In
                    // OPC UA it is encrypted with the server certificate whenever the token's
                    // security policy is not None.
                    return new UserNameIdentityToken { PolicyId = policyId, UserName = identity.UserName, Password = System.Text.Encoding.UTF8.GetBytes(identity.Password ?? String.Empty) };
                case UserTokenType.Certificate:
                    return new X509IdentityToken { PolicyId = policyId, CertificateData = identity.Certificate?.GetRawData() };
            }
            return new AnonymousIdentityToken { PolicyId = policyId };
        }

        /// <summary>Sends a request of this session and returns the response.</summary>
        public IServiceResponse Send(IServiceRequest request, RequestSettings settings)
        {
            if (m_channel == null) throw new StatusException(StatusCodes.BadNotConnected);
            request.RequestHeader = request.RequestHeader ?? new RequestHeader();
            request.RequestHeader.AuthenticationToken = m_authenticationToken;
            request.RequestHeader.Timestamp = DateTime.UtcNow;
            request.RequestHeader.RequestHandle = (uint)Interlocked.Increment(ref m_requestHandle);
            request.RequestHeader.TimeoutHint = (uint)(settings ?? DefaultRequestSettings).OperationTimeout;
            return m_channel.Send(request);
        }

        public List<DataValue> Read(IList<ReadValueId> nodesToRead, RequestSettings settings = null)
        {
            ReadResponse response = (ReadResponse)Send(new ReadRequest { NodesToRead = new ReadValueIdCollection(nodesToRead), TimestampsToReturn = TimestampsToReturn.Both }, settings);
            return response.Results.ToList();
        }

        public List<StatusCode> Write(IList<WriteValue> nodesToWrite, RequestSettings settings = null)
        {
            WriteResponse response = (WriteResponse)Send(new WriteRequest { NodesToWrite = new WriteValueCollection(nodesToWrite) }, settings);
            return response.Results.ToList();
        }

        /// <summary>Browses the forward hierarchical references of a node (follows continuation points).</summary>
        public List<ReferenceDescription> Browse(NodeId nodeId, RequestSettings settings = null)
        {
            BrowseResponse response = (BrowseResponse)Send(new BrowseRequest
            {
                NodesToBrowse = new BrowseDescriptionCollection
                {
                    new BrowseDescription { NodeId = nodeId, BrowseDirection = BrowseDirection.Forward, ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences, IncludeSubtypes = true, ResultMask = (uint)BrowseResultMask.All }
                }
            }, settings);
            BrowseResult result = response.Results[0];
            if (result.StatusCode.IsBad()) throw new StatusException(result.StatusCode);
            List<ReferenceDescription> references = result.References.ToList();
            byte[] continuationPoint = result.ContinuationPoint;
            while (continuationPoint != null && continuationPoint.Length > 0)
            {
                BrowseNextResponse next = (BrowseNextResponse)Send(new BrowseNextRequest { ContinuationPoints = new ByteStringCollection { continuationPoint } }, settings);
                references.AddRange(next.Results[0].References);
                continuationPoint = next.Results[0].ContinuationPoint;
            }
            return references;
        }

        /// <summary>Calls a method; returns its result code.</summary>
        public StatusCode Call(NodeId objectId, NodeId methodId, IList<Variant> inputArguments, out List<StatusCode> inputArgumentErrors, out List<Variant> outputArguments, RequestSettings settings = null)
        {
            CallResponse response = (CallResponse)Send(new CallRequest
            {
                MethodsToCall = new CallMethodRequestCollection { new CallMethodRequest { ObjectId = objectId, MethodId = methodId, InputArguments = new VariantCollection(inputArguments ?? new Variant[0]) } }
            }, settings);
            CallMethodResult result = response.Results[0];
            inputArgumentErrors = result.InputArgumentResults?.ToList() ?? new List<StatusCode>();
            outputArguments = result.OutputArguments?.ToList() ?? new List<Variant>();
            return result.StatusCode;
        }

        /// <summary>Creates a subscription and starts the publish loop.</summary>
        public Subscription CreateSubscription(double publishingInterval)
        {
            CreateSubscriptionResponse response = (CreateSubscriptionResponse)Send(new CreateSubscriptionRequest
            {
                RequestedPublishingInterval = publishingInterval, RequestedLifetimeCount = 600, RequestedMaxKeepAliveCount = 20, PublishingEnabled = true
            }, null);
            Subscription subscription = new Subscription(this) { SubscriptionId = response.SubscriptionId, PublishingInterval = response.RevisedPublishingInterval };
            lock (m_subscriptions) m_subscriptions[subscription.SubscriptionId] = subscription;
            if (m_publishThread == null)
            {
                m_publishing = true;
                m_publishThread = new Thread(PublishLoop) { IsBackground = true, Name = "UaClientPublish" };
                m_publishThread.Start();
            }
            return subscription;
        }

        private void PublishLoop()
        {
            SubscriptionAcknowledgementCollection acks = new SubscriptionAcknowledgementCollection();
            while (m_publishing)
            {
                try
                {
                    PublishResponse response = (PublishResponse)Send(new PublishRequest { SubscriptionAcknowledgements = acks }, new RequestSettings { OperationTimeout = 30000 });
                    acks = new SubscriptionAcknowledgementCollection();
                    if (response.NotificationMessage?.NotificationData != null && response.NotificationMessage.NotificationData.Count > 0)
                    {
                        acks.Add(new SubscriptionAcknowledgement { SubscriptionId = response.SubscriptionId, SequenceNumber = response.NotificationMessage.SequenceNumber });
                    }
                    Subscription subscription;
                    lock (m_subscriptions) m_subscriptions.TryGetValue(response.SubscriptionId, out subscription);
                    subscription?.OnNotification(response.NotificationMessage);
                }
                catch (StatusException e)
                {
                    if (!m_publishing || e.StatusCode.Code == StatusCodes.BadSessionIdInvalid || e.StatusCode.Code == StatusCodes.BadNotConnected || e.StatusCode.Code == StatusCodes.BadConnectionClosed) return;
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>Closes the session.</summary>
        public void Disconnect()
        {
            m_publishing = false;
            if (ConnectionStatus == ServerConnectionStatus.Connected)
            {
                try { Send(new CloseSessionRequest { DeleteSubscriptions = true }, null); }
                catch (StatusException) { }
            }
            ConnectionStatus = ServerConnectionStatus.Disconnected;
            m_channel = null;
        }

        public void Dispose() => Disconnect();
    }
}
