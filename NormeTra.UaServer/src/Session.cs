/*
 * Represents one client session on the server and keeps its state between requests. The
 * constructor creates a session diagnostics node under the server's sessions summary, links a
 * diagnostics model to it and, when auditing is on, reports a create audit event.
 * ValidateBeforeActivate checks the channel, the application signature and the user token, and
 * Activate then stores the identity, locales and new nonce and either marks the session active or
 * rebinds it to a new channel. Each later service call passes through ValidateRequest, which
 * enforces the channel and activation rules and updates the counters and the contact time that
 * CheckIfExpired measures. Browse, history and query continuation points and registered node
 * aliases are kept per session; Close deletes the node, and Dispose releases the continuation
 * points that remain.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A client session.
    /// </summary>
    public class Session : IDisposable, IMapperContext
    {
        #region IDisposable Members
        /// <summary>
        /// Frees any resources used by the object.
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup path and then suppresses finalization; this class declares
            // no finalizer, so the suppress call matters only for a derived type that adds one.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only the managed path releases continuation points. For each of the three lists, the
            // field is swapped to null under m_lock and the detached list is disposed outside the
            // lock, so no continuation point's Dispose runs while m_lock is held, and a later Save
            // call starts a fresh list instead of reaching disposed entries.
            if (disposing)
            {
                List<ContinuationPoint> browseContinuationPoints = null;

                lock (m_lock)
                {
                    browseContinuationPoints = m_browseContinuationPoints;
                    m_browseContinuationPoints = null;
                }

                if (browseContinuationPoints != null)
                {
                    // Null entries are skipped so that one empty slot cannot stop the remaining
                    // points from being disposed; the Save methods themselves reject null
                    // arguments.
                    for (int ii = 0; ii < browseContinuationPoints.Count; ii++)
                    {
                        IDisposable disposable = browseContinuationPoints[ii];

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }

                // History points follow the same swap-then-dispose pattern. After Close this list
                // is empty but not null, so the loop below runs zero times.
                List<HistoryContinuationPoint> historyContinuationPoints = null;

                lock (m_lock)
                {
                    historyContinuationPoints = m_historyContinuationPoints;
                    m_historyContinuationPoints = null;
                }

                if (historyContinuationPoints != null)
                {
                    for (int ii = 0; ii < historyContinuationPoints.Count; ii++)
                    {
                        IDisposable disposable = historyContinuationPoints[ii];

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }

                // Query continuation points are released only here, because Close disposes only
                // the browse and history lists.
                List<QueryContinuationPoint> queryContinuationPoints = null;

                lock (m_lock)
                {
                    queryContinuationPoints = m_queryContinuationPoints;
                    m_queryContinuationPoints = null;
                }
                if (queryContinuationPoints != null)
                {
                    for (int i = 0; i < queryContinuationPoints.Count; i++)
                    {
                        IDisposable disposable = queryContinuationPoints[i];

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Session"/> class.
        /// </summary>
        /// <param name="context">The server context.</param>
        /// <param name="serverCertificate">The server certificate.</param>
        /// <param name="authenticationToken">The authentication token.</param>
        /// <param name="serverNonce">The server nonce.</param>
        /// <param name="sessionName">Name of the session.</param>
        /// <param name="clientDescription">The client description.</param>
        /// <param name="endpointUrl">The endpoint URL.</param>
        /// <param name="clientCertificate">The client certificate.</param>
        /// <param name="sessionTimeout">The session timeout.</param>
        /// <param name="maxResponseMessageSize">Maximum size of the response message.</param>
        /// <param name="maxRequestAge">The maximum age of requests in milliseconds.</param>
        /// <param name="maxBrowseContinuationPoints">The max number of browse continuation points that can be used by the session.</param>
        /// <param name="maxHistoryContinuationPoints">The max number of history continuation points that can be used by the session.</param>
        /// <param name="maxQueryContinuationPoints">The max number of query continuation points that can be used by the session.</param>
        /// <returns>The session object.</returns>
        public Session(
            RequestContext context,
            ICertificate serverCertificate,
            NodeId authenticationToken,
            byte[] serverNonce,
            string sessionName,
            ApplicationDescription clientDescription,
            string endpointUrl,
            ICertificate clientCertificate,
            double sessionTimeout,
            uint maxResponseMessageSize,
            double maxRequestAge,
            uint maxBrowseContinuationPoints,
            uint maxHistoryContinuationPoints,
            uint maxQueryContinuationPoints)
        {
            // Tracing is gated on IncludeProgramFlow, so the entry and exit strings are built only
            // when flow tracing is on. The exit trace sits in the finally block, so it is written
            // even when construction throws.
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.Constructor()");
            }

            try
            {
                // A channel context is required because the secure channel id, the endpoint
                // description and the message encoding are all read from it below. A missing one
                // is reported as an invalid secure channel rather than as a null argument.
                if (context == null) { throw new ArgumentNullException("context"); }
                if (context.ChannelContext == null) { throw new StatusException(StatusCodes.BadSecureChannelIdInvalid); }

                m_server = context.Server;
                m_context = context;
                m_authenticationToken = authenticationToken;
                m_serverNonce = serverNonce;
                m_sessionName = sessionName;
                m_serverCertificate = serverCertificate;
                m_clientCertificate = clientCertificate;
                // The channel id captured here is what IsSecureChannelValid and
                // ValidateBeforeActivate compare later requests against, until a reactivation in
                // Activate rebinds it to the calling channel.
                m_secureChannelId = context.ChannelContext.SecureChannelId;
                m_maxResponseMessageSize = maxResponseMessageSize;
                m_maxRequestAge = maxRequestAge;
                m_maxBrowseContinuationPoints = maxBrowseContinuationPoints;
                m_maxHistoryContinuationPoints = maxHistoryContinuationPoints;
                m_maxQueryContinuationPoints = maxQueryContinuationPoints;
                m_endpoint = context.ChannelContext.EndpointDescription;
                // Holds in-flight requests between RequestStarted and RequestComplete, so that
                // CancelRequests can reach them by client handle.
                m_requests = new LinkedList<RequestContext>();

                // Last contact is kept as a tick count for CheckIfExpired, while the diagnostics
                // field ClientLastContactTime carries the same moment as a UTC timestamp.
                m_lastContactTime = Utils.GetTickCount();

                // Starts with a default identity, so the security diagnostics below have a display
                // name and token type before any ActivateSession supplies the real user.
                m_identity = new UserIdentity();

                // initialize the diagnostics structure.
                m_diagnostics = new SessionDiagnosticsObjectModel(m_server);

                // SessionId stays null until the node has been created further down, and the
                // locale ids stay null until UpdateLocaleIds records the client's list.
                m_diagnostics.SessionDiagnostics.SessionId = null;
                m_diagnostics.SessionDiagnostics.SessionName = sessionName;
                m_diagnostics.SessionDiagnostics.ClientDescription = clientDescription;
                m_diagnostics.SessionDiagnostics.ServerUri = null;
                m_diagnostics.SessionDiagnostics.EndpointUrl = endpointUrl;
                m_diagnostics.SessionDiagnostics.LocaleIds = null;
                m_diagnostics.SessionDiagnostics.ActualSessionTimeout = sessionTimeout;
                m_diagnostics.SessionDiagnostics.ClientConnectionTime = DateTime.UtcNow;
                m_diagnostics.SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
                m_diagnostics.SessionDiagnostics.CurrentSubscriptionsCount = 0;
                m_diagnostics.SessionDiagnostics.CurrentMonitoredItemsCount = 0;
                m_diagnostics.SessionDiagnostics.CurrentPublishRequestsInQueue = 0;

                // Every ServiceCounterDataType is allocated up front because
                // UpdateDiagnosticCounters increments TotalCount and ErrorCount on them without
                // null checks.
                m_diagnostics.SessionDiagnostics.TotalRequestCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.UnauthorizedRequestCount = 0;

                m_diagnostics.SessionDiagnostics.ReadCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.HistoryReadCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.WriteCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.HistoryUpdateCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.CallCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.CreateMonitoredItemsCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.ModifyMonitoredItemsCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.SetMonitoringModeCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.SetTriggeringCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.DeleteMonitoredItemsCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.CreateSubscriptionCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.ModifySubscriptionCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.SetPublishingModeCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.PublishCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.RepublishCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.TransferSubscriptionsCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.DeleteSubscriptionsCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.AddNodesCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.AddReferencesCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.DeleteNodesCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.DeleteReferencesCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.BrowseCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.BrowseNextCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.TranslateBrowsePathsToNodeIdsCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.QueryFirstCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.QueryNextCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.RegisterNodesCount = new ServiceCounterDataType();
                m_diagnostics.SessionDiagnostics.UnregisterNodesCount = new ServiceCounterDataType();

                // m_sessionId is still null at this point, so this records null; it is overwritten
                // once AddNode has produced the real id.
                m_diagnostics.SessionSecurityDiagnostics.SessionId = m_sessionId;
                m_diagnostics.SessionSecurityDiagnostics.ClientUserIdOfSession = m_identity.DisplayName;
                m_diagnostics.SessionSecurityDiagnostics.AuthenticationMechanism = m_identity.TokenType.ToString();
                m_diagnostics.SessionSecurityDiagnostics.Encoding = context.ChannelContext.MessageEncoding.ToString();

                // The user id history starts with a single entry, the default identity's name.
                // UpdateUserIdentity copies this array and appends each later name, so after one
                // activation with a token the history holds two names.
                m_diagnostics.SessionSecurityDiagnostics.ClientUserIdHistory = new string[1];

                m_diagnostics.SessionSecurityDiagnostics.ClientUserIdHistory[0] = m_identity.DisplayName;

                // m_endpoint was set from this same property, so it is non-null inside the block
                // below. new Uri throws on a malformed or relative endpoint URL, which aborts
                // construction; the URL's scheme becomes the reported transport protocol.
                EndpointDescription endpoint = context.ChannelContext.EndpointDescription;

                if (endpoint != null)
                {
                    Uri url = new Uri(endpoint.EndpointUrl);

                    m_diagnostics.SessionSecurityDiagnostics.TransportProtocol = url.Scheme;
                    m_diagnostics.SessionSecurityDiagnostics.SecurityMode = m_endpoint.SecurityMode;
                    m_diagnostics.SessionSecurityDiagnostics.SecurityPolicyUri = m_endpoint.SecurityPolicyUri;
                }

                // These certificate bytes are also reused as the ClientCertificate field of the
                // create and activate audit events.
                if (clientCertificate != null)
                {
                    m_diagnostics.SessionSecurityDiagnostics.ClientCertificate = clientCertificate.GetRawData(false);
                }

                // Reset just before AddNode, whose out parameter supplies the session's node id.
                m_sessionId = null;

                // The session appears in the address space as a SessionDiagnosticsObjectType
                // object, reached from the server's sessions diagnostics summary by a HasComponent
                // reference and named by the session name. Close deletes this node again.
                AddNodeSettings nodeToAdd = new AddNodeSettings()
                {
                    BrowseName = sessionName,
                    ParentNodeId = ObjectIds.Server_ServerDiagnostics_SessionsDiagnosticsSummary,
                    ReferenceTypeId = ReferenceTypeIds.HasComponent,
                    TypeDefinitionId = ObjectTypeIds.SessionDiagnosticsObjectType,
                    Attributes = new ObjectAttributes()
                };

                // AddNode runs with the creating request's context. Any exception it throws
                // propagates out of the constructor, so no Session object is produced.
                m_server.RootNodeManager.AddNode(context, nodeToAdd, out m_sessionId);

                m_diagnostics.SessionDiagnostics.SessionId = m_sessionId;
                m_diagnostics.SessionSecurityDiagnostics.SessionId = m_sessionId;

                // The returned handle is stored on the model because Close must pass it back to
                // UnlinkModelFromNode before it deletes the node.
                m_diagnostics.ModelHandle = m_server.RootNodeManager.LinkModelToNode(m_sessionId, m_diagnostics, null, null, 1000);

                // A one-element relative path follows a forward HasComponent reference named
                // SubscriptionDiagnosticsArray from the new session node.
                RelativePath path = new RelativePath();

                path.Elements.Add(new RelativePathElement()
                {
                    ReferenceTypeId = ReferenceTypeIds.HasComponent,
                    IsInverse = false,
                    TargetName = "SubscriptionDiagnosticsArray"
                });
                
                BrowsePathResult result = new BrowsePathResult();

                // Translate reports failure in two places, the returned status and the per-path
                // result status. Both must be good and at least one target must exist; otherwise
                // the field stays null and SubscriptionDiagnosticsArrayNodeId returns null. Only
                // the first target is used, cast to NodeId.
                StatusCode status = Server.InternalClient.Translate(context, m_sessionId, path, 0, result);

                if (status.IsGood())
                {
                    if (result.StatusCode.IsGood() && result.Targets.Count > 0)
                    {
                        this.m_subscriptionDiagnosticsArrayNodeId = (NodeId)result.Targets[0].TargetId;
                    }
                }

                // The create audit event is reported only after the node id is known, because the
                // event uses that id as its source and its SessionId field.
                if (Server.IsAuditEnabled)
                {
                    ReportAuditCreateSessionEvent(context);
                }
                
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.Constructor()");
                }
            }
        }

        /// <summary>
		/// Report AuditCreateSessionEvent. 
		/// </summary>
		private void ReportAuditCreateSessionEvent(RequestContext context)
        {
            // Builds an audit event of the create type, with the session node as source and the
            // session name put into the message, and then fills its fields by name. ServerId reads
            // context.ServerUris[0], so the context must carry at least one server URI.
            GenericEvent auditEvent = new GenericEvent(Server.FilterManager);

            LocalizedText message = new LocalizedText(
                    "AuditCreateSessionEvent",
                    "en-US",
                    "Session {0} created.",
                    new object[] { m_sessionName });

            auditEvent.Initialize(
                    null,
                    ObjectTypeIds.AuditCreateSessionEventType,
                    m_sessionId,
                    m_sessionName,
                    EventSeverity.MediumLow,
                    message);

			auditEvent.Set("SessionId", m_sessionId);
            auditEvent.Set("ServerId", context.ServerUris[0]);
            auditEvent.Set("ClientUserId", m_identity.DisplayName);
            auditEvent.Set("ClientAuditEntryId", context.AuditEntryId);
            auditEvent.Set("ClientCertificate", m_diagnostics.SessionSecurityDiagnostics.ClientCertificate);
            auditEvent.Set("SecureChannelId", m_secureChannelId);

            ReportAuditSessionEvent(context, auditEvent);

        }
        /// <summary>
        /// Report AuditActivateSessionEvent. 
        /// </summary>
        private void ReportAuditActivateSessionEvent(RequestContext context)
        {
            // Carries the same fields as the create event but uses the activate event type.
            // ClientUserId now reflects the identity set by UpdateUserIdentity, because Activate
            // calls that method before it reports this event.
            GenericEvent auditEvent = new GenericEvent(Server.FilterManager);

            LocalizedText message = new LocalizedText(
                    "AuditActivateSessionEvent",
                    "en-US",
                    "Session {0} activated.",
                    new object[] { m_sessionName });

            auditEvent.Initialize(
                    null,
                    ObjectTypeIds.AuditActivateSessionEventType,
                    m_sessionId,
                    m_sessionName,
                    EventSeverity.MediumLow,
                    message);

            auditEvent.Set("SessionId", m_sessionId);
            auditEvent.Set("ServerId", context.ServerUris[0]);
            auditEvent.Set("ClientUserId", m_identity.DisplayName);
            auditEvent.Set("ClientAuditEntryId", context.AuditEntryId);
            auditEvent.Set("ClientCertificate", m_diagnostics.SessionSecurityDiagnostics.ClientCertificate);
            auditEvent.Set("SecureChannelId", m_secureChannelId);

            ReportAuditSessionEvent(context, auditEvent);
        }
        /// <summary>
        /// Report AuditCloseSessionEvent. 
        /// </summary>
        private void ReportAuditCloseSessionEvent(RequestContext context)
        {
            // Uses the base AuditSessionEventType and sets only SessionId, unlike the create and
            // activate events. The context passed in by Close is the last one stored by the
            // constructor or by Activate, not the request that is closing.
            GenericEvent auditEvent = new GenericEvent(Server.FilterManager);

            LocalizedText message = new LocalizedText(
                    "AuditCloseSessionEvent",
                    "en-US",
                    "Session {0} closed.",
                    new object[] { m_sessionName });

            auditEvent.Initialize(
                    null,
                    ObjectTypeIds.AuditSessionEventType,
                    m_sessionId,
                    m_sessionName,
                    EventSeverity.MediumLow,
                    message);

            auditEvent.Set("SessionId", m_sessionId);

            ReportAuditSessionEvent(context, auditEvent);

        }

        /// <summary>
        /// Report AuditSessionEvent. 
        /// </summary>
        private void ReportAuditSessionEvent(RequestContext context, GenericEvent e)
        {
            // allBits is ten set bits, 1023. The shift and add steps go 0x3FF to 0xFFC00 to
            // 0xFFFFF, and the final shift gives 0x3FFFFC00: bits 10 to 29 are set, and bits 0 to
            // 9, 30 and 31 are clear. The mask is passed as is to NodeAccessInfo.
            uint allBits = 0x3FF;
            uint allPermissions = allBits;

            allPermissions <<= 10;
            allPermissions += allBits;

            allPermissions <<= 10;

            uint writeGroupId;
            uint addressSpaceScopeId;
            // The event is bound to the administrator write group and address space scope returned
            // by the scope mapper, and then handed to the server for delivery.
            Server.ScopeMapper.GetAdministratorScopes(out writeGroupId, out addressSpaceScopeId);
            e.NodeAccessInfo = new NodeAccessInfo(allPermissions, writeGroupId, addressSpaceScopeId);

            m_server.ReportEvent(e);
        }
        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the session manager.
        /// </summary>
        public ServerManager Server
        {
            get { return m_server; }
        }

        /// <summary>
        /// Gets the context for the Read/Write/HistoryRead/HistoryWrite operation.
        /// </summary>
        internal RequestContext Context
        {
            // Holds the creating request's context until Activate replaces it. Close uses this
            // value for the close audit event.
            get { return m_context; }
        }

        /// <summary>
        /// Gets the session id.
        /// </summary>
        public NodeId Id
        {
            // The node id that AddNode assigned in the constructor. It names the session's
            // diagnostics object and is the source of the session's audit events.
            get { return m_sessionId; }
        }

        /// <summary>
        /// Gets the session scope ID.
        /// </summary>
        public UInt32 SessionScopeId
        {
            // Zero until assembly-internal code sets it. SetDisgnosticNodesPermissions reads it,
            // so it must be set before that call.
            get { return m_sessionScopeId; }
            internal set { m_sessionScopeId = value; }
        }

        /// <summary>
        /// Gets the user identity.
        /// </summary>
        public UserIdentity Identity
        {
            get { return m_identity; }
        }

        /// <summary>
        /// Gets the effective user identity.
        /// </summary>
        public UserIdentity EffectiveIdentity
        {
            // Null until the first activation that carries an identity token.
            get { return m_effectiveIdentity; }
        }

        /// <summary>
        /// Gets the user identity token.
        /// </summary>
        public UserIdentityToken IdentityToken
        {
            get { return m_identityToken; }
        }

        /// <summary>
        /// Gets the diagnostics lock.
        /// </summary>
        public object DiagnosticsLock
        {
            // Returns the diagnostics object itself, so external code that locks on it excludes
            // the same sections this class guards with lock (m_diagnostics), such as
            // CheckIfExpired and UpdateDiagnosticCounters.
            get { return m_diagnostics; }
        }

        /// <summary>
        /// Gets the session diagnostics.
        /// </summary>
        public SessionDiagnosticsObjectModel SessionDiagnostics
        {
            get { return m_diagnostics; }
        }

        /// <summary>
        /// Gets the subscription diagnostics array node id.
        /// </summary>
        public NodeId SubscriptionDiagnosticsArrayNodeId
        {
            get { return m_subscriptionDiagnosticsArrayNodeId; }
        }

        /// <summary>
        /// Gets the name assigned to the session during the CreateSession service.
        /// </summary>
        public string SessionName
        {
            get { return m_sessionName; }
        }

        /// <summary>
        /// Gets the client certificate.
        /// </summary>
        public ICertificate ClientCertificate
        {
            get { return m_clientCertificate; }
        }

        /// <summary>
        /// Gets the locales specified by the client when the session is activated.
        /// </summary>
        public string[] PreferredLocales
        {
            // Null until UpdateLocaleIds records a list. The stored array is handed out directly.
            get { return m_localeIds; }
        }

        /// <summary>
        /// Whether the session has timed out.
        /// </summary>

        public bool CheckIfExpired(uint minSessionTimeout)
        {
            // Both checks add a limit to the tick count of the last contact. An unactivated
            // session also faces minSessionTimeout: with contact at tick 10000 and a minimum of
            // 5000, it expires once the tick passes 15000, even if its negotiated timeout is
            // 60000. The negotiated check applies in every state, so with contact at 10000 and a
            // timeout of 60000 the session expires after 70000, and the smaller limit wins.
            lock (m_diagnostics)
            {
                long currentTime = Utils.GetTickCount();

                // Not activated yet
                if (!m_activated && m_lastContactTime + minSessionTimeout < currentTime)
                {
                    return true;
                }

                // Timeout period expired
                if (m_lastContactTime + m_diagnostics.SessionDiagnostics.ActualSessionTimeout < currentTime)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Whether the session is closed.
        /// </summary>
        internal bool IsClosed
        {
            // Becomes true once Close runs; nothing in this class resets it.
            get { return m_closed; }
        }

        /// <summary>
        /// Whether the session is activated.
        /// </summary>
        public bool Activated
        {
            get { return m_activated; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Validates if the request is valid for the session.
        /// </summary>
        /// <param name="requestHeader">The request header.</param>
        /// <param name="requestType">Type of the request.</param>
        public virtual void ValidateRequest(RequestHeader requestHeader, ServiceType requestType)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.ValidateRequest()");
            }

            try
            {
                // A null header is rejected before any counter is touched, so it is not counted as
                // a request.
                if (requestHeader == null)
                {
                    throw new ArgumentNullException("requestHeader");
                }

                // Runs under m_lock so that the channel id and the activation state are read
                // consistently with a concurrent Activate, which writes both under the same lock.
                lock (m_lock)
                {
                    // The channel is taken from SecureChannelContext.Current rather than from the
                    // header. ActivateSession is exempt because an activated session may be
                    // reactivated from another channel, which Activate then rebinds.
                    var context = SecureChannelContext.Current;
                    if ((requestType != ServiceType.ActivateSession) && (context == null || !IsSecureChannelValid(context.SecureChannelId)))
                    {
                        // Rejected requests count both as errors and as authorization errors and
                        // do not refresh the last contact time, so a stream of rejected calls does
                        // not keep the session alive.
                        UpdateDiagnosticCounters(requestType, true, true);
                        throw new StatusException(StatusCodes.BadSecureChannelIdInvalid);
                    }

                    // Before activation only ActivateSession and CloseSession are accepted; for
                    // example, a Read on a fresh session fails with BadSessionNotActivated.
                    if (!m_activated && requestType != ServiceType.ActivateSession && requestType != ServiceType.CloseSession)
                    {
                        UpdateDiagnosticCounters(requestType, true, true);
                        throw new StatusException(StatusCodes.BadSessionNotActivated);
                    }

                    // A successful validation counts the request and refreshes both contact times,
                    // which keeps CheckIfExpired from firing while the client is active.
                    UpdateDiagnosticCounters(requestType, false, false);
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.ValidateRequest()");
                }
            }
        }

        /// <summary>
        /// Registers the start of a request.
        /// </summary>
        public void RequestStarted(RequestContext context)
        {
            // Requests are kept in arrival order. Each call needs a matching RequestComplete;
            // otherwise the context stays in the list for the life of the session.
            lock (m_lock)
            {
                m_requests.AddLast(context);
            }
        }

        /// <summary>
        /// Registers the end of a request.
        /// </summary>
        public void RequestComplete(RequestContext context)
        {
            lock (m_lock)
            {
                // Matches by reference, not by value, and removes only the first match. A context
                // that was never started is ignored.
                LinkedListNode<RequestContext> current = m_requests.First;

                while (current != null)
                {
                    if (Object.ReferenceEquals(context, current.Value))
                    {
                        m_requests.Remove(current);
                        break;
                    }

                    current = current.Next;
                }
            }
        }

        /// <summary>
        /// Cancels the requests with the specified request handle.
        /// </summary>
        public List<RequestContext> CancelRequests(uint requestHandle)
        {
            // Every in-flight request whose ClientHandle equals the handle is marked
            // BadRequestCancelledByClient, but only those with an Incoming value are returned. All
            // of them stay in the list; removal still happens through RequestComplete. A handle
            // with no match yields an empty list.
            List<RequestContext> requests = new List<RequestContext>();

            lock (m_lock)
            {
                LinkedListNode<RequestContext> current = m_requests.First;

                while (current != null)
                {
                    if (current.Value.ClientHandle == requestHandle)
                    {
                        current.Value.OperationStatus = StatusCodes.BadRequestCancelledByClient;

                        // special case - when cancelling a publish the incoming response
                        // needs to be set immediately, otherwise the client will not get a
                        // good response.
                        if (current.Value.Incoming != null)
                        {
                            requests.Add(current.Value);
                        }
                    }

                    current = current.Next;
                }
            }

            return requests;
        }

        /// <summary>
        /// A notification that the system clock has been changed.
        /// </summary>
        internal void SystemClockChanged()
        {
            // Refreshes both the UTC timestamp and the tick baseline under the diagnostics lock,
            // so expiry is measured from the moment of this notification.
            lock (m_diagnostics)
            {
                m_diagnostics.SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
                m_lastContactTime = Utils.GetTickCount();
            }
        }

        /// <summary>
        /// Whether the secure channel is valid.
        /// </summary>
        public virtual bool IsSecureChannelValid(string secureChannelId)
        {
            // String equality compares values, so any channel with the same id string matches, and
            // a stored null matches only a null id.
            lock (m_lock)
            {
                return m_secureChannelId == secureChannelId;
            }
        }

        /// <summary>
        /// Updates the list of locale ids preferred by the session.
        /// </summary>
        /// <param name="localeIds">The locale ids.</param>
        /// <returns>True if the list has been changed.</returns>
        public bool UpdateLocaleIds(StringCollection localeIds)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.UpdateLocaleIds()");
            }

            try
            {
                // A null collection throws, while an empty one is accepted and recorded as an
                // empty locale list.
                if (localeIds == null)
                {
                    throw new ArgumentNullException("localeIds");
                }

                lock (m_lock)
                {
                    // The cast succeeds only when the collection is a List<string>. Because the
                    // new array is compared with m_localeIds by TypeUtils.IsEqual, sending the
                    // same list twice reports no change.
                    string[] preferredLocales = ((List<string>)localeIds).ToArray();

                    // check if the current locales match the new locales.
                    if (!TypeUtils.IsEqual(preferredLocales, m_localeIds))
                    {
                        // update locales.
                        m_localeIds = preferredLocales;

                        // Nested inside m_lock. Within this class, m_lock is taken before
                        // m_diagnostics wherever both are held, and keeping that order avoids
                        // deadlock between the two locks.
                        lock (m_diagnostics)
                        {
                            // update diagnostics.
                            m_diagnostics.SessionDiagnostics.LocaleIds = new StringCollection(localeIds).ToArray();
                        }

                        // Returns true only when the array differs; Activate folds this into its
                        // own result.
                        return true;
                    }
                }

                return false;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.UpdateLocaleIds()");
                }
            }
        }

        internal void SetDisgnosticNodesPermissions()
        {
            // Builds access info for the session's SessionSecurityDiagnostics child from fixed
            // permission values, SessionScopeId and a further value of 1, and applies it through
            // the core node manager with the final flag set. It needs the session node created by
            // the constructor and a SessionScopeId assigned beforehand.
            ServerManager.SecurityDiagnosticsNodeAccessInfo childNodeAccessInfo =
                new ServerManager.SecurityDiagnosticsNodeAccessInfo(new NodeAccessInfo((PermissionType)11, (PermissionType)11, (PermissionType)9, SessionScopeId, 1));

            m_server.RootNodeManager.CoreNodeManager.SetNodePermissions(m_sessionId, new QualifiedName("SessionSecurityDiagnostics"), childNodeAccessInfo, true);
        }

        /// <summary>
        /// Validates the activate session request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="clientSignature">The client signature.</param>
        /// <param name="clientSoftwareCertificates">The client software certificates.</param>
        /// <param name="userIdentityToken">The user identity token.</param>
        /// <param name="userTokenSignature">The user token signature.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="serverNonce">The server nonce.</param>
        /// <param name="identityToken">The identity token.</param>
        /// <param name="userTokenPolicy">The user token policy.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if the argument is null.</exception>
        public void ValidateBeforeActivate(
            RequestContext context,
            SignatureData clientSignature,
            List<SignedSoftwareCertificate> clientSoftwareCertificates,
            ExtensionObject userIdentityToken,
            SignatureData userTokenSignature,
            StringCollection localeIds,
            byte[] serverNonce,
            out UserIdentityToken identityToken,
            out UserTokenPolicy userTokenPolicy)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.ValidateBeforeActivate()");
            }            

            try
            {
                lock (m_lock)
                {
                    // Requires a non-null context. A missing channel context is rejected as an
                    // invalid channel.
                    if (context.ChannelContext == null)
                    {
                        throw new StatusException(StatusCodes.BadSecureChannelIdInvalid);
                    }

                    // check that the channel security has not been changed.
                    if (context.ChannelContext.SecurityPolicyUri != m_endpoint.SecurityPolicyUri ||
                        context.ChannelContext.SecurityMode != m_endpoint.SecurityMode)
                    {
                        // A channel whose policy URI or security mode differs from the endpoint
                        // the session was created on is refused, so the session cannot continue on
                        // a channel with other security settings.
                        throw new StatusException(StatusCodes.BadSecurityModeRejected);
                    }

                    // verify that the client signed the server certificate and the last server nonce.
                    if (m_endpoint.SecurityPolicyUri != "http://opcfoundation.org/UA/SecurityPolicy#None" && m_clientCertificate != null && m_serverCertificate != null)
                    {
                        // Runs only when the endpoint uses a policy other than None and both
                        // certificates are known. A missing signature fails at once; otherwise the
                        // client's signature must cover the server certificate bytes followed by
                        // the nonce that the constructor or the previous Activate stored.
                        if (clientSignature == null || clientSignature.Signature == null)
                        {
                            TraceBase<TraceServerModuleInfo>.Error("Signature Verification Failed: ClientSignature is null {0}, {1}");
                            throw new StatusException(StatusCodes.BadApplicationSignatureInvalid);
                        }

                        byte[] serverCertificate = m_serverCertificate.GetRawData(false);

                        byte[] dataToVerify = SecurityUtils.Concat(
                            serverCertificate,
                            m_serverNonce);

                        // A crypto provider for the endpoint's policy is created for each check
                        // and disposed when the using block ends.
                        using (var provider = context.SecurityProvider.CreateCryptoProvider(new CryptoProviderSettings { SecurityProfileUri = m_endpoint.SecurityPolicyUri }))
                        {
                            if (!provider.AsymmetricVerify(m_clientCertificate, new ArraySegment<byte>(dataToVerify), new ArraySegment<byte>(clientSignature.Signature)))
                            {
                                //fallback for the issue with trailing zeros in certificates
                                bool verificationSuccess = false;
                                // After a first failure, the data is rebuilt from the endpoint's
                                // stored certificate bytes, but only when their length differs
                                // from the loaded certificate's raw data; equal lengths fail
                                // straight away. The local flag is set when the retry also fails
                                // or when no retry is possible, and it leads to the logged
                                // BadApplicationSignatureInvalid.
                                if (serverCertificate.Length != m_endpoint.ServerCertificate.Length)
                                {
                                    dataToVerify = SecurityUtils.Concat(
                                        m_endpoint.ServerCertificate,
                                        m_serverNonce);
                                    if (!provider.AsymmetricVerify(m_clientCertificate, new ArraySegment<byte>(dataToVerify), new ArraySegment<byte>(clientSignature.Signature)))
                                    {
                                        verificationSuccess = true;
                                    }
                                }
                                else
                                {
                                    verificationSuccess = true;
                                }

                                if (verificationSuccess)
                                {
                                    TraceBase<TraceServerModuleInfo>.Error("Signature Verification Failed: {0}, {1}", SecurityProfiles.GetDisplayName(m_endpoint.SecurityPolicyUri), new ByteString(m_serverNonce));
                                    throw new StatusException(StatusCodes.BadApplicationSignatureInvalid);
                                }
                            }
                        }
                    }

                    // check that the secure channel has not changed.
                    if (!m_activated)
                    {
                        // On the first activation, the request must arrive over the channel that
                        // created the session. Once activated, the channel is not compared here,
                        // because Activate rebinds it.
                        if (m_secureChannelId != context.ChannelContext.SecureChannelId)
                        {
                            throw new StatusException(StatusCodes.BadSecureChannelIdInvalid);
                        }
                    }
                    else
                    {
                        // do not validate software certificates again after session is activated
                        if (clientSoftwareCertificates != null && clientSoftwareCertificates.Count > 0)
                        {
                            // Once activated, any non-empty software certificate list is rejected
                            // with BadInvalidArgument; a null or empty list passes.
                            throw new StatusException(StatusCodes.BadInvalidArgument);
                        }
                    }

                    // validate user identity token.
                    identityToken = ValidateUserIdentityToken(context, userIdentityToken, userTokenSignature, out userTokenPolicy);
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.ValidateBeforeActivate()");
                }
            }
        }

        /// <summary>
        /// Gets called when the session is activated.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="clientSoftwareCertificates">The client software certificates.</param>
        /// <param name="identityToken">The validated identity token.</param>
        /// <param name="identity">The user identity.</param>
        /// <param name="effectiveIdentity">The effective user identity.</param>
        /// <param name="localeIds">The locale ids.</param>
        /// <param name="serverNonce">The new server nonce.</param>
        /// <returns>True if the user identity or the locales changed.</returns>
        public bool Activate(
            RequestContext context,
            List<SignedSoftwareCertificate> clientSoftwareCertificates,
            UserIdentityToken identityToken,
            UserIdentity identity,
            UserIdentity effectiveIdentity,
            StringCollection localeIds,
            byte[] serverNonce)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.Activate()");
            }
            
            try
            {
                // Meant to follow a successful ValidateBeforeActivate, whose validated token it
                // receives. The whole update runs under m_lock; the nested calls re-enter m_lock,
                // which Monitor allows on the same thread, and then take m_diagnostics.
                lock (m_lock)
                {
                    // The new context replaces the stored one, so the Context property and any
                    // later close audit event use the activating request.
                    m_context = context;

                    bool changed = false;

                    // A null token, which the validation returns when an activated session sends
                    // no identity token, leaves the current identity untouched.
                    if (identityToken != null)
                    {
                        if (UpdateUserIdentity(identityToken, identity, effectiveIdentity))
                        {
                            changed = true;
                        }
                    }

                    // localeIds must not be null here, because UpdateLocaleIds throws
                    // ArgumentNullException for null.
                    if (UpdateLocaleIds(localeIds))
                    {
                        changed = true;
                    }

                    // activate the session.
                    if (!m_activated)
                    {
                        // The first activation only sets the flag, since the constructor already
                        // bound the channel. Every later activation takes the else branch and
                        // rebinds the session to the calling channel, which is how a session moves
                        // to a new secure channel.
                        m_activated = true;
                    }

                    // bind session to new secure channel.
                    else
                    {
                        m_secureChannelId = context.ChannelContext.SecureChannelId;
                    }

                    // The fresh nonce replaces the old one, so the next ValidateBeforeActivate
                    // expects signatures over this value.
                    m_serverNonce = serverNonce;

                    if (Server.IsAuditEnabled)
                    {
                        ReportAuditActivateSessionEvent(context);
                    }

                    lock (m_diagnostics)
                    {
                        // Activation counts as client contact and restarts the CheckIfExpired
                        // clock.
                        m_diagnostics.SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
                        m_lastContactTime = Utils.GetTickCount();
                    }

                    return changed;
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.Activate()");
                }
            }
        }

        /// <summary>
        /// Closes the session.
        /// </summary>
        public void Close()
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.Close()");
            }

            try
            {
                // Order matters here: the model is unlinked with the handle saved at construction
                // before the node is deleted. Both steps run outside m_lock with the server's
                // default request context, and if either throws, m_closed stays false and the
                // continuation points are kept.
                m_server.RootNodeManager.UnlinkModelFromNode(m_sessionId, m_diagnostics.ModelHandle);

                m_server.RootNodeManager.DeleteNode(m_server.DefaultRequestContext, m_sessionId, true);
                
                lock (m_lock)
                {
                    // Browse and history points are disposed and their lists cleared but left
                    // non-null, so a later Dispose iterates empty lists. Query points remain for
                    // Dispose to release.
                    m_closed = true;

                    if (m_browseContinuationPoints != null)
                    {
                        foreach (ContinuationPoint browseContinuationPoint in m_browseContinuationPoints)
                        {
                            browseContinuationPoint.Dispose();
                        }

                        m_browseContinuationPoints.Clear();
                    }

                    if (m_historyContinuationPoints != null)
                    {
                        foreach (HistoryContinuationPoint historyContinuationPoint in m_historyContinuationPoints)
                        {
                            historyContinuationPoint.Dispose();
                        }

                        m_historyContinuationPoints.Clear();
                    }

                    // The close audit event is reported while m_lock is still held, after the node
                    // has already been deleted.
                    if (Server.IsAuditEnabled)
                    {
                        ReportAuditCloseSessionEvent(this.Context);
                    }
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.Close()");
                }
            }
        }

        /// <summary>
        /// Saves a continuation point into the session.
        /// </summary>
        public void SaveContinuationPoint(ContinuationPoint continuationPoint)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.SaveContinuationPoint()");
            }

            try
            {
                if (continuationPoint == null)
                {
                    throw new ArgumentNullException("continuationPoint");
                }

                lock (m_lock)
                {
                    // The list is created lazily on the first save. Trimming drops the oldest
                    // entries while the count exceeds the limit and happens before the add, so the
                    // list can end one above the limit. With a limit of 2, the third save finds 2
                    // entries, trims nothing and ends at 3; the fourth trims one and adds one,
                    // staying at 3.
                    if (m_browseContinuationPoints == null)
                    {
                        m_browseContinuationPoints = new List<ContinuationPoint>();
                    }

                    // only keep as many continuation points that the client is allowed to use.
                    while (m_browseContinuationPoints.Count > m_maxBrowseContinuationPoints)
                    {
                        // An evicted point is removed before it is disposed, so the list never
                        // holds a disposed entry. The saved point becomes the session's to
                        // dispose.
                        ContinuationPoint firstPoint = m_browseContinuationPoints[0];
                        m_browseContinuationPoints.RemoveAt(0);
                        firstPoint.Dispose();
                    }

                    // save new continuation point.
                    m_browseContinuationPoints.Add(continuationPoint);
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.SaveContinuationPoint()");
                }
            }
        }

        /// <summary>
        /// Restores a continuation point.
        /// </summary>
        public ContinuationPoint RestoreContinuationPoint(byte[] continuationPoint)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.RestoreContinuationPoint()");
            }

            try
            {
                // The client's bytes must be exactly 16 long and are turned into a Guid, which is
                // compared with each point's Id. A found point is removed and returned without
                // disposal, so the caller owns it and must save it again to keep it. Null means
                // there is no list, the length is wrong or nothing matched.
                lock (m_lock)
                {
                    // session does not have any continutation points.
                    if (m_browseContinuationPoints == null)
                    {
                        return null;
                    }

                    // must a Guid that is the same length as an Id.
                    if (continuationPoint == null || continuationPoint.Length != 16)
                    {
                        return null;
                    }

                    // look for matching continuation point by treating the continuation point as a GUID.
                    Guid id = new Guid(continuationPoint);

                    for (int ii = 0; ii < m_browseContinuationPoints.Count; ii++)
                    {
                        if (m_browseContinuationPoints[ii].Id == id)
                        {
                            ContinuationPoint cp = m_browseContinuationPoints[ii];
                            m_browseContinuationPoints.RemoveAt(ii);
                            return cp;
                        }
                    }

                    return null;
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.RestoreContinuationPoint()");
                }
            }
        }

        /// <summary>
		/// Saves a query continuation point into the session.
		/// </summary>
		/// <param name="continuationPoint">The continuation point.</param>
		public void SaveQueryContinuationPoint(QueryContinuationPoint continuationPoint)
        {
            // Unlike the browse and history variants, these traces are written without checking
            // IncludeProgramFlow.
            TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.SaveQueryContinuationPoint()");

            try
            {
                if (continuationPoint == null)
                {
                    throw new ArgumentNullException("continuationPoint");
                }

                lock (m_lock)
                {
                    // Same lazy creation and oldest-first trimming as browse points, bounded by
                    // m_maxQueryContinuationPoints, so this list can also reach one above the
                    // limit.
                    if (m_queryContinuationPoints == null)
                    {
                        m_queryContinuationPoints = new List<QueryContinuationPoint>();
                    }

                    // only keep as many continuation points that the client is allowed to use.
                    while (m_queryContinuationPoints.Count > m_maxQueryContinuationPoints)
                    {
                        QueryContinuationPoint firstPoint = m_queryContinuationPoints[0];
                        m_queryContinuationPoints.RemoveAt(0);
                        firstPoint.Dispose();
                    }

                    // save new continuation point.
                    m_queryContinuationPoints.Add(continuationPoint);
                }
            }
            finally
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.SaveQueryContinuationPoint()");
            }
        }

        /// <summary>
        /// Restores a query continuation point.
        /// </summary>
        public QueryContinuationPoint RestoreQueryContinuationPoint(byte[] continuationPoint)
        {
            TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.RestoreQueryContinuationPoint()");

            try
            {
                // Same lookup as browse points: a 16-byte Guid match removes the point and hands
                // it to the caller undisposed, and every other case yields null.
                lock (m_lock)
                {
                    // session does not have any continutation points.
                    if (m_queryContinuationPoints == null)
                    {
                        return null;
                    }

                    // must a Guid that is the same length as an Id.
                    if (continuationPoint == null || continuationPoint.Length != 16)
                    {
                        return null;
                    }

                    // look for matching continuation point by treating the continuation point as a GUID.
                    Guid id = new Guid(continuationPoint);

                    for (int ii = 0; ii < m_queryContinuationPoints.Count; ii++)
                    {
                        if (m_queryContinuationPoints[ii].Id == id)
                        {
                            QueryContinuationPoint cp = m_queryContinuationPoints[ii];
                            m_queryContinuationPoints.RemoveAt(ii);
                            return cp;
                        }
                    }

                    return null;
                }
            }
            finally
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.RestoreQueryContinuationPoint()");
            }
        }

        /// <summary>
        /// Saves a history continuation point into the session.
        /// </summary>
        public void SaveHistoryContinuationPoint(HistoryContinuationPoint continuationPoint)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.SaveHistoryContinuationPoint()");
            }

            try
            {
                if (continuationPoint == null)
                {
                    throw new ArgumentNullException("continuationPoint");
                }

                lock (m_lock)
                {
                    // Same lazy creation and oldest-first trimming as browse points, bounded by
                    // m_maxHistoryContinuationPoints.
                    if (m_historyContinuationPoints == null)
                    {
                        m_historyContinuationPoints = new List<HistoryContinuationPoint>();
                    }

                    // only keep as many continuation points that the client is allowed to use.
                    while (m_historyContinuationPoints.Count > m_maxHistoryContinuationPoints)
                    {
                        HistoryContinuationPoint firstPoint = m_historyContinuationPoints[0];
                        m_historyContinuationPoints.RemoveAt(0);
                        firstPoint.Dispose();
                    }

                    // save new continuation point.
                    m_historyContinuationPoints.Add(continuationPoint);
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.SaveHistoryContinuationPoint()");
                }
            }
        }

        /// <summary>
        /// Restores a history continuation point.
        /// </summary>
        public HistoryContinuationPoint RestoreHistoryContinuationPoint(byte[] continuationPoint)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
            {
                TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Session.RestoreHistoryContinuationPoint()");
            }

            try
            {
                // Same Guid lookup as the browse variant; a matching point leaves the list and
                // belongs to the caller from then on.
                lock (m_lock)
                {
                    // session does not have any continutation points.
                    if (m_historyContinuationPoints == null)
                    {
                        return null;
                    }

                    // must a Guid that is the same length as an Id.
                    if (continuationPoint == null || continuationPoint.Length != 16)
                    {
                        return null;
                    }

                    // look for matching continuation point by treating the continuation point as a GUID.
                    Guid id = new Guid(continuationPoint);

                    for (int ii = 0; ii < m_historyContinuationPoints.Count; ii++)
                    {
                        HistoryContinuationPoint cp = m_historyContinuationPoints[ii];

                        if (cp.Id == id)
                        {
                            m_historyContinuationPoints.RemoveAt(ii);
                            return cp;
                        }
                    }

                    return null;
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Session.RestoreHistoryContinuationPoint()");
                }
            }
        }

        /// <summary>
        /// Registers a node.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <returns>The registered node.</returns>
        public RegisteredNode RegisterNode(NodeId nodeId)
        {
            // The counter is incremented before use, so the first alias is built from 1, the next
            // from 2, always with 1 as the second NodeId argument, and ids are not reused after
            // UnregisterNode. The same actual node can be registered many times under different
            // aliases. The indexer assignment replaces an entry with an equal key.
            lock (m_lock)
            {
                if (m_registeredNodes == null)
                {
                    m_registeredNodes = new Dictionary<NodeId, RegisteredNode>();
                }

                m_lastRegisteredNodeId++;
                
                RegisteredNode registeredNode = new RegisteredNode();

                registeredNode.RegisteredNodeId = new NodeId(m_lastRegisteredNodeId, 1);
                registeredNode.ActualNodeId = nodeId;
                m_registeredNodes[registeredNode.RegisteredNodeId] = registeredNode;

                return registeredNode;
            }
        }

        /// <summary>
        /// Finds a registered node.
        /// </summary>
        /// <param name="nodeId">The node id.</param>
        /// <returns>The registered node, or null if it was not found.</returns>
        public RegisteredNode FindRegisteredNode(NodeId nodeId)
        {
            // Looks up by the alias returned from RegisterNode, not by the actual node id. Returns
            // null before any registration or when nothing matches.
            lock (m_lock)
            {
                if (m_registeredNodes != null)
                {
                    RegisteredNode registeredNode = null;

                    if (m_registeredNodes.TryGetValue(nodeId, out registeredNode))
                    {
                        return registeredNode;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Unregisters a node.
        /// </summary>
        /// <param name="nodeId">The registered node id.</param>
        public void UnregisterNode(NodeId nodeId)
        {
            // Removing an unknown alias, or calling before any registration, does nothing, and the
            // counter is not rewound.
            lock (m_lock)
            {
                if (m_registeredNodes != null)
                {
                    m_registeredNodes.Remove(nodeId);
                }
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Finds the user token policy.
        /// </summary>
        /// <param name="identityToken">The identity token.</param>
        /// <returns>The matching user token policy.</returns>
        private UserTokenPolicy FindUserTokenPolicy(ExtensionObject identityToken)
        {
            // Resolves the endpoint user token policy that governs the supplied token and throws a
            // StatusException when none fits. For a non-empty token it also loads the server
            // certificate from the endpoint's bytes if none is held, which the later signature and
            // decryption steps depend on.
            UserTokenPolicy userTokenPolicy = null;

            // no token indicates an anonymous token.
            if (identityToken == null || identityToken.Body == null)
            {
                // cannot reactivate with no token.
                if (m_activated)
                {
                    // An activated session that sends no token gets null back, which the caller
                    // turns into a null token, so Activate keeps the current identity.
                    return null;
                }

                // use first anonymous policy.
                if (m_endpoint.UserIdentityTokens != null && m_endpoint.UserIdentityTokens.Count > 0)
                {
                    // With no token, the first Anonymous policy in endpoint order wins. If the
                    // endpoint lists policies but none is Anonymous, the request is denied; a null
                    // or empty policy list yields a null policy.
                    bool found = false;

                    for (int ii = 0; ii < m_endpoint.UserIdentityTokens.Count; ii++)
                    {
                        if (m_endpoint.UserIdentityTokens[ii].TokenType == UserTokenType.Anonymous)
                        {
                            found = true;
                            userTokenPolicy = m_endpoint.UserIdentityTokens[ii];
                            break;
                        }
                    }

                    if (!found)
                    {
                        throw new StatusException(StatusCodes.BadUserAccessDenied, "Anonymous user token policy not supported.");
                    }
                }

                return userTokenPolicy;
            }

            // user identity tokens must be extension objects.
            if (!typeof(UserIdentityToken).IsInstanceOfType(identityToken.Body))
            {
                throw new StatusException(StatusCodes.BadUserAccessDenied, "Invalid user identity token provided.");
            }

            // The token's PolicyId is first looked up directly among the endpoint's policies.
            UserIdentityToken userToken = (UserIdentityToken)identityToken.Body;

            // check for a user token policy.
            userTokenPolicy = m_endpoint.FindUserTokenPolicy(userToken.PolicyId);

            // if no policy check for anonymous.
            if (userTokenPolicy == null)
            {
                // When the direct lookup fails and the PolicyId differs from this fixed literal,
                // the endpoint policies are scanned in order for one whose token type fits the
                // token's TypeId: Anonymous with AnonymousIdentityToken, UserName with
                // UserNameIdentityToken, Certificate with X509IdentityToken. A PolicyId equal to
                // the literal skips the scan and always ends in BadIdentityTokenInvalid.
                if ("abc123" != userToken.PolicyId)
                {
                    for (int ii = 0; ii < m_endpoint.UserIdentityTokens.Count; ii++)
                    {
                        if (m_endpoint.UserIdentityTokens[ii].TokenType == UserTokenType.Anonymous)
                        {
                            // A type mismatch moves on to the next policy instead of falling
                            // through to the UserName and Certificate tests for the same entry.
                            if (userToken.TypeId != DataTypeIds.AnonymousIdentityToken)
                            {
                                continue;
                            }

                            userTokenPolicy = m_endpoint.UserIdentityTokens[ii];
                            break;
                        }

                        if (m_endpoint.UserIdentityTokens[ii].TokenType == UserTokenType.UserName)
                        {
                            if (userToken.TypeId != DataTypeIds.UserNameIdentityToken)
                            {
                                continue;
                            }

                            userTokenPolicy = m_endpoint.UserIdentityTokens[ii];
                            break;
                        }

                        if (m_endpoint.UserIdentityTokens[ii].TokenType == UserTokenType.Certificate &&
                            userToken.TypeId == DataTypeIds.X509IdentityToken)
                        {
                            userTokenPolicy = m_endpoint.UserIdentityTokens[ii];
                            break;
                        }
                    }
                }

                if (userTokenPolicy == null)
                {
                    throw new StatusException(StatusCodes.BadIdentityTokenInvalid, "User token policy not supported.");
                }
            }

            // check for a server certificate.
            if (m_serverCertificate == null && !ByteString.IsNull(m_endpoint.ServerCertificate))
            {
                // Loaded only when no certificate is held and the endpoint carries certificate
                // bytes. The result stays in m_serverCertificate and is used for the signature and
                // decryption checks from then on.
                m_serverCertificate = SecurityUtils.LoadCertificate(m_endpoint.ServerCertificate, false);
            }

            return userTokenPolicy;
        }

        /// <summary>
        /// Validates the user identity token.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="token">The token.</param>
        /// <param name="userTokenSignature">The user token signature.</param>
        /// <param name="policy">The policy.</param>
        private void ValidateUserIdentityToken(RequestContext context, UserIdentityToken token, SignatureData userTokenSignature, UserTokenPolicy policy)
        {
            // A policy without its own security policy URI inherits the endpoint's, which then
            // selects the algorithms used for verification or decryption.
            string securityPolicyUri = policy.SecurityPolicyUri;

            // check if security policy needs to be taken from endpoint.
            if (String.IsNullOrEmpty(securityPolicyUri))
            {
                securityPolicyUri = m_endpoint.SecurityPolicyUri;
            }

            // check if using certificate validation.
            X509IdentityToken x509Token = token as X509IdentityToken;

            // X509 tokens must carry certificate data, which is loaded into the token's
            // Certificate. When the server certificate is known, the user's signature must cover
            // the server certificate bytes followed by the server nonce, the same data the
            // application signature covers.
            if (x509Token != null)
            {
                if (ByteString.IsNull(x509Token.CertificateData))
                {
                    throw new StatusException(StatusCodes.BadIdentityTokenInvalid);
                }

                x509Token.Certificate = SecurityUtils.LoadCertificate(x509Token.CertificateData, false);

                if (m_serverCertificate != null)
                {
                    byte[] dataToVerify = SecurityUtils.Concat(
                    m_serverCertificate.GetRawData(false),
                    m_serverNonce);

                    if (!token.Verify(
                        context.SecurityProvider,
                        dataToVerify,
                        userTokenSignature,
                        securityPolicyUri))
                    {
                        throw new StatusException(StatusCodes.BadUserSignatureInvalid);
                    }
                }
            }

            // decrypt password.
            else if (m_serverCertificate != null)
            {
                // Every other token type is decrypted with the server certificate, the nonce and
                // the policy. Any exception is logged with the thumbprint, nonce and policy and
                // surfaced as BadIdentityTokenInvalid. Without a server certificate neither branch
                // runs, and the token is returned as sent.
                try
                {
                    token.Decrypt(
                        context.SecurityProvider,
                        m_serverCertificate,
                        m_serverNonce,
                        securityPolicyUri);
                }
                catch (Exception e)
                {
                    TraceBase<TraceServerModuleInfo>.Error(e, "Could not decrypt identity token. Certificate={0} Nonce={1} Policy={2}", m_serverCertificate.Thumbprint, new ByteString(m_serverNonce), securityPolicyUri);
                    throw new StatusException(StatusCodes.BadIdentityTokenInvalid);
                }
            }
        }

        /// <summary>
        /// Validates the user identity token.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="identityToken">The identity token.</param>
        /// <param name="userTokenSignature">The user token signature.</param>
        /// <param name="policy">The policy.</param>
        /// <returns>The final user token policy and policy token.</returns>
        private UserIdentityToken ValidateUserIdentityToken(
            RequestContext context,
            ExtensionObject identityToken,
            SignatureData userTokenSignature,
            out UserTokenPolicy policy)
        {
            // validate user identity token. 
            var token = identityToken != null ? identityToken.Body as UserIdentityToken : null;

            // The raw token is extracted before the policy lookup. A body of another type gives
            // null here, but FindUserTokenPolicy throws for such bodies, so any non-anonymous
            // policy past this point comes with a non-null token.
            policy = FindUserTokenPolicy(identityToken);

            if (policy == null)
            {
                return null;
            }

            // check if user identity is anonymous and no further validation is needed.
            if (policy.TokenType == UserTokenType.Anonymous)
            {
                // For an Anonymous policy, the client's token is replaced by a new
                // AnonymousIdentityToken carrying the policy's id, so anonymous logins skip
                // signature checks and decryption.
                AnonymousIdentityToken anonymousIdentityToken = new AnonymousIdentityToken();
                anonymousIdentityToken.PolicyId = policy.PolicyId;
                return anonymousIdentityToken;
            }

            ValidateUserIdentityToken(context, token, userTokenSignature, policy);

            return token;
        }

        /// <summary>
        /// Updates the user identitity.
        /// </summary>
        /// <param name="identityToken">The identity token.</param>
        /// <param name="identity">The identity.</param>
        /// <param name="effectiveIdentity">The effective identity.</param>
        /// <returns>True if the user identity changed.</returns>
        private bool UpdateUserIdentity(UserIdentityToken identityToken, UserIdentity identity, UserIdentity effectiveIdentity)
        {
            // identity must also be non-null, because its DisplayName and TokenType are read
            // below.
            if (identityToken == null)
            {
                throw new ArgumentNullException("identityToken");
            }

            bool changed = false;

            lock (m_lock)
            {
                // Change detection looks only at the effective identity: going from null to a
                // value counts as a change, and once one is set, an identity that Equals it does
                // not. Reactivating as the same user therefore reports false, even though the
                // token and identity are still replaced.
                changed = m_effectiveIdentity == null && effectiveIdentity != null;

                if (m_effectiveIdentity != null)
                {
                    changed = !m_effectiveIdentity.Equals(effectiveIdentity);
                }

                m_identityToken = identityToken;
                m_identity = identity;
                m_effectiveIdentity = effectiveIdentity;
            }

            lock (m_diagnostics)
            {
                m_diagnostics.SessionSecurityDiagnostics.ClientUserIdOfSession = identity.DisplayName;
                m_diagnostics.SessionSecurityDiagnostics.AuthenticationMechanism = identity.TokenType.ToString();

                // The history is copied to a list, extended and written back as a new array, so an
                // array a reader already holds is never changed. Names accumulate for each
                // activation with a token, duplicates included.
                List<string> userIdHistory = new List<string>(m_diagnostics.SessionSecurityDiagnostics.ClientUserIdHistory);

                userIdHistory.Add(identity.DisplayName);

                m_diagnostics.SessionSecurityDiagnostics.ClientUserIdHistory = userIdHistory.ToArray();
            }

            return changed;
        }

        /// <summary>
        /// Updates the diagnostic counters.
        /// </summary>
        /// <param name="requestType">Type of the request.</param>
        /// <param name="error">if set to <c>true</c> the operation failed.</param>
        /// <param name="authorizationError">if set to <c>true</c> the operation failed due to an authorization error.</param>
        private void UpdateDiagnosticCounters(ServiceType requestType, bool error, bool authorizationError)
        {
            // Every call increments the session total. Failures also increment its error count
            // and, when flagged, the unauthorized count; only a success refreshes the contact
            // times.
            lock (m_diagnostics)
            {
                if (!error)
                {
                    m_diagnostics.SessionDiagnostics.ClientLastContactTime = DateTime.UtcNow;
                    m_lastContactTime = Utils.GetTickCount();
                }

                m_diagnostics.SessionDiagnostics.TotalRequestCount.TotalCount++;

                if (error)
                {
                    m_diagnostics.SessionDiagnostics.TotalRequestCount.ErrorCount++;

                    if (authorizationError)
                    {
                        m_diagnostics.SessionDiagnostics.UnauthorizedRequestCount++;
                    }
                }

                ServiceCounterDataType counter = null;

                // Service types without a case here, including ActivateSession and CloseSession,
                // affect only the session totals.
                switch (requestType)
                {
                    case ServiceType.Read: { counter = m_diagnostics.SessionDiagnostics.ReadCount; break; }
                    case ServiceType.HistoryRead: { counter = m_diagnostics.SessionDiagnostics.HistoryReadCount; break; }
                    case ServiceType.Write: { counter = m_diagnostics.SessionDiagnostics.WriteCount; break; }
                    case ServiceType.HistoryUpdate: { counter = m_diagnostics.SessionDiagnostics.HistoryUpdateCount; break; }
                    case ServiceType.Call: { counter = m_diagnostics.SessionDiagnostics.CallCount; break; }
                    case ServiceType.CreateMonitoredItems: { counter = m_diagnostics.SessionDiagnostics.CreateMonitoredItemsCount; break; }
                    case ServiceType.ModifyMonitoredItems: { counter = m_diagnostics.SessionDiagnostics.ModifyMonitoredItemsCount; break; }
                    case ServiceType.SetMonitoringMode: { counter = m_diagnostics.SessionDiagnostics.SetMonitoringModeCount; break; }
                    case ServiceType.SetTriggering: { counter = m_diagnostics.SessionDiagnostics.SetTriggeringCount; break; }
                    case ServiceType.DeleteMonitoredItems: { counter = m_diagnostics.SessionDiagnostics.DeleteMonitoredItemsCount; break; }
                    case ServiceType.CreateSubscription: { counter = m_diagnostics.SessionDiagnostics.CreateSubscriptionCount; break; }
                    case ServiceType.ModifySubscription: { counter = m_diagnostics.SessionDiagnostics.ModifySubscriptionCount; break; }
                    case ServiceType.SetPublishingMode: { counter = m_diagnostics.SessionDiagnostics.SetPublishingModeCount; break; }
                    case ServiceType.Publish: { counter = m_diagnostics.SessionDiagnostics.PublishCount; break; }
                    case ServiceType.Republish: { counter = m_diagnostics.SessionDiagnostics.RepublishCount; break; }
                    case ServiceType.TransferSubscriptions: { counter = m_diagnostics.SessionDiagnostics.TransferSubscriptionsCount; break; }
                    case ServiceType.DeleteSubscriptions: { counter = m_diagnostics.SessionDiagnostics.DeleteSubscriptionsCount; break; }
                    case ServiceType.AddNodes: { counter = m_diagnostics.SessionDiagnostics.AddNodesCount; break; }
                    case ServiceType.AddReferences: { counter = m_diagnostics.SessionDiagnostics.AddReferencesCount; break; }
                    case ServiceType.DeleteNodes: { counter = m_diagnostics.SessionDiagnostics.DeleteNodesCount; break; }
                    case ServiceType.DeleteReferences: { counter = m_diagnostics.SessionDiagnostics.DeleteReferencesCount; break; }
                    case ServiceType.Browse: { counter = m_diagnostics.SessionDiagnostics.BrowseCount; break; }
                    case ServiceType.BrowseNext: { counter = m_diagnostics.SessionDiagnostics.BrowseNextCount; break; }
                    case ServiceType.TranslateBrowsePathsToNodeIds: { counter = m_diagnostics.SessionDiagnostics.TranslateBrowsePathsToNodeIdsCount; break; }
                    case ServiceType.QueryFirst: { counter = m_diagnostics.SessionDiagnostics.QueryFirstCount; break; }
                    case ServiceType.QueryNext: { counter = m_diagnostics.SessionDiagnostics.QueryNextCount; break; }
                    case ServiceType.RegisterNodes: { counter = m_diagnostics.SessionDiagnostics.RegisterNodesCount; break; }
                    case ServiceType.UnregisterNodes: { counter = m_diagnostics.SessionDiagnostics.UnregisterNodesCount; break; }
                }

                if (counter != null)
                {
                    counter.TotalCount++;

                    if (error)
                    {
                        counter.ErrorCount++;
                    }
                }
            }
        }
        #endregion

        #region Private Fields
        private NodeId m_sessionId;
        private uint m_sessionScopeId;
        private NodeId m_authenticationToken;
        /// <summary>
        /// The context of the creating request, replaced on each Activate; Close reports with it.
        /// </summary>
        private RequestContext m_context;
        private ServerManager m_server;
        private UserIdentityToken m_identityToken;
        private UserIdentity m_identity;
        private UserIdentity m_effectiveIdentity;
        /// <summary>
        /// Set by the first Activate and never cleared. It decides which requests ValidateRequest
        /// admits and which checks ValidateBeforeActivate applies.
        /// </summary>
        private bool m_activated;
        private bool m_closed;
        /// <summary>
        /// Tick count of the last successful contact, written and read under the m_diagnostics
        /// lock.
        /// </summary>
        private long m_lastContactTime;
        private ICertificate m_clientCertificate;
        /// <summary>
        /// The nonce the client must sign next; replaced on every Activate.
        /// </summary>
        private byte[] m_serverNonce;
        private string m_sessionName;
        /// <summary>
        /// The channel the session is bound to; set at construction and rebound by every activation
        /// after the first.
        /// </summary>
        private string m_secureChannelId;
        private EndpointDescription m_endpoint;
        private ICertificate m_serverCertificate;
        private string[] m_localeIds;
        private uint m_maxResponseMessageSize;
        private double m_maxRequestAge;
        /// <summary>
        /// Limits for the saved browse, history and query continuation point lists, enforced by
        /// trimming in the Save methods.
        /// </summary>
        private uint m_maxBrowseContinuationPoints;
        private uint m_maxHistoryContinuationPoints;
        private uint m_maxQueryContinuationPoints;
        /// <summary>
        /// Also serves as the lock object for the counters and contact time, and is exposed as
        /// DiagnosticsLock.
        /// </summary>
        private SessionDiagnosticsObjectModel m_diagnostics;
        private NodeId m_subscriptionDiagnosticsArrayNodeId;
        private List<ContinuationPoint> m_browseContinuationPoints;
        private List<HistoryContinuationPoint> m_historyContinuationPoints;
        private List<QueryContinuationPoint> m_queryContinuationPoints;
        private Dictionary<NodeId, RegisteredNode> m_registeredNodes;
        /// <summary>
        /// Last number used for a registered-node alias; it only grows.
        /// </summary>
        private uint m_lastRegisteredNodeId;
        private LinkedList<RequestContext> m_requests;
        /// <summary>
        /// Guards the continuation point lists, registered nodes, in-flight requests, identity,
        /// locales, the channel id and writes to the activation flag. When both locks are needed it
        /// is taken before m_diagnostics.
        /// </summary>
        private object m_lock = new object();
        #endregion
    }
}
