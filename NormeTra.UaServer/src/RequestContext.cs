// Missing half of NormeTra.UaServer: the request context, the session and subscription limits and
// the scope mapper that gives users their scope ids.
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>The context of one request: server, session, user, channel, locales and diagnostics.</summary>
    public class RequestContext : IDiagnosticsContext
    {
        /// <summary>
        /// Builds a context with no session, header or channel. OperationDeadline 0 means no time
        /// limit.
        /// </summary>
        public RequestContext(ServerManager server, IList<string> preferredLocales, UserIdentity userIdentity, ServiceType requestType)
        {
            Server = server;
            // The locales are copied into a new array, so later changes to the caller's list do
            // not show here. A null list gives an empty array.
            PreferredLocales = preferredLocales == null ? new string[0] : new List<string>(preferredLocales).ToArray();
            UserIdentity = userIdentity;
            RequestType = requestType;
            DiagnosticsStrings = new StringTable();
            OperationDeadline = 0;
        }

        /// <summary>
        /// The session's effective identity is preferred over its identity. A null session gives
        /// empty locales and no identity, and without a request header the diagnostics, audit id
        /// and client handle keep their defaults.
        /// </summary>
        public RequestContext(ServerManager server, Session session, RequestHeader requestHeader, SecureChannelContext channelContext, ServiceType requestType)
            : this(server, session?.PreferredLocales, session?.EffectiveIdentity ?? session?.Identity, requestType)
        {
            Session = session;
            ChannelContext = channelContext;
            if (requestHeader != null)
            {
                // Taken directly from the header's ReturnDiagnostics bits.
                DiagnosticsMasks = (DiagnosticsMasks)requestHeader.ReturnDiagnostics;
                AuditEntryId = requestHeader.AuditEntryId;
                ClientHandle = requestHeader.RequestHandle;
                // The hint is added unchanged to the current tick count. For example, tick 5000
                // with a hint of 2000 gives a deadline of 7000, while a hint of 0 keeps the
                // no-limit value 0.
                if (requestHeader.TimeoutHint > 0) OperationDeadline = Utils.GetTickCount() + requestHeader.TimeoutHint;
            }
        }

        /// <summary>
        /// May be null, which also makes NamespaceUris, ServerUris and SecurityProvider null.
        /// </summary>
        public ServerManager Server { get; private set; }
        public Session Session { get; private set; }
        /// <summary>
        /// Null when the context has no session.
        /// </summary>
        public NodeId SessionId => Session?.Id;
        public UserIdentity UserIdentity { get; private set; }
        /// <summary>
        /// Never null after construction, because the base constructor turns null locales into an
        /// empty array.
        /// </summary>
        public string[] PreferredLocales { get; private set; }
        public ServiceType RequestType { get; private set; }
        /// <summary>The client's request handle.</summary>
        public uint ClientHandle { get; private set; }
        /// <summary>
        /// Filled from the request header by the session constructor, and settable afterwards.
        /// </summary>
        public string AuditEntryId { get; set; }
        public DiagnosticsMasks DiagnosticsMasks { get; set; }
        public StringTable DiagnosticsStrings { get; private set; }
        StringTable IDiagnosticsContext.StringTable => DiagnosticsStrings;
        /// <summary>
        /// The channel id, security mode and security policy uri below are all read through this
        /// context.
        /// </summary>
        public SecureChannelContext ChannelContext { get; set; }
        public string SecureChannelId => ChannelContext?.SecureChannelId;
        /// <summary>
        /// Without a channel context the mode is reported as None.
        /// </summary>
        public MessageSecurityMode SecurityMode => ChannelContext != null ? ChannelContext.SecurityMode : MessageSecurityMode.None;
        public string SecurityPolicyUri => ChannelContext?.SecurityPolicyUri;
        public NamespaceTable NamespaceUris => Server?.NamespaceUris;
        /// <summary>
        /// Taken from the server's message context, or null when there is no server.
        /// </summary>
        public StringCollection ServerUris => Server?.MessageContext.ServerUris;
        public ISecurityProvider SecurityProvider => Server?.Application?.SecurityProvider;
        /// <summary>
        /// With no identity, each access returns a new empty list.
        /// </summary>
        public IList<uint> ScopeIds => UserIdentity != null ? (IList<uint>)UserIdentity.ScopeIds : new List<uint>();
        /// <summary>
        /// Uses reference equality, so only the server's own DefaultRequestContext instance counts.
        /// </summary>
        public bool IsDefaultServerContext => Server != null && ReferenceEquals(this, Server.DefaultRequestContext);
        /// <summary>The tick count (Utils.GetTickCount) when the request times out; 0 = no limit.</summary>
        public long OperationDeadline { get; set; }
        public StatusCode OperationStatus { get; set; }
        public IEndpointIncomingRequest Incoming { get; set; }

        /// <summary>
        /// The request type, a space, then the session id, which is empty when there is no session.
        /// </summary>
        public override string ToString() => RequestType + " " + SessionId;
    }

    /// <summary>The per-session operation limits, from the ServerSettings section of the settings file.</summary>
    public class SessionLimits
    {
        /// <summary>
        /// With no application, or when no settings object is returned, the defaults of a new
        /// SessionLimitSettings apply.
        /// </summary>
        public SessionLimits(ApplicationInstanceBase application)
        {
            SessionLimitSettings settings = application?.GetConfigurationExtension<SessionLimitSettings>(true, null) ?? new SessionLimitSettings();
            MaxSessionCount = settings.MaxSessionCount;
            MinSessionTimeout = settings.MinSessionTimeout;
            MaxSessionTimeout = settings.MaxSessionTimeout;
            MaxRequestAge = settings.MaxRequestAge;
            MaxBrowseContinuationPoints = settings.MaxBrowseContinuationPoints;
            MaxHistoryContinuationPoints = settings.MaxHistoryContinuationPoints;
            MaxQueryContinuationPoints = settings.MaxQueryContinuationPoints;
            // The single MaxNodesPerOperation setting fills every per-call node limit and
            // MaxMonitoredItemsPerCall. To vary one of them, set its property after construction.
            MaxNodesPerRead = MaxNodesPerWrite = MaxNodesPerBrowse = MaxNodesPerMethodCall = settings.MaxNodesPerOperation;
            MaxNodesPerRegisterNodes = MaxNodesPerTranslateBrowsePathsToNodeIds = MaxNodesPerNodeManagement = settings.MaxNodesPerOperation;
            MaxNodesPerHistoryDataRead = MaxNodesPerHistoryDataUpdate = MaxNodesPerHistoryEventRead = MaxNodesPerHistoryEventUpdate = settings.MaxNodesPerOperation;
            MaxMonitoredItemsPerCall = settings.MaxNodesPerOperation;
            // Fixed at 32 rather than read from the settings.
            MinNonceLength = 32;
            // Defaults to true in SessionLimitSettings.
            DisableNonceLengthCheck = settings.DisableNonceLengthCheck;
        }

        public uint MaxSessionCount { get; set; }
        public double MinSessionTimeout { get; set; }
        public double MaxSessionTimeout { get; set; }
        public double MaxRequestAge { get; set; }
        public uint MaxBrowseContinuationPoints { get; set; }
        public uint MaxHistoryContinuationPoints { get; set; }
        public uint MaxQueryContinuationPoints { get; set; }
        public uint MaxNodesPerRead { get; set; }
        public uint MaxNodesPerWrite { get; set; }
        public uint MaxNodesPerBrowse { get; set; }
        public uint MaxNodesPerMethodCall { get; set; }
        public uint MaxNodesPerRegisterNodes { get; set; }
        public uint MaxNodesPerTranslateBrowsePathsToNodeIds { get; set; }
        public uint MaxNodesPerNodeManagement { get; set; }
        public uint MaxNodesPerHistoryDataRead { get; set; }
        public uint MaxNodesPerHistoryDataUpdate { get; set; }
        public uint MaxNodesPerHistoryEventRead { get; set; }
        public uint MaxNodesPerHistoryEventUpdate { get; set; }
        public uint MaxMonitoredItemsPerCall { get; set; }
        public uint MinNonceLength { get; set; }
        public bool DisableNonceLengthCheck { get; set; }
    }

    /// <summary>The settings-file section holding the session limits.</summary>
    public class SessionLimitSettings
    {
        /// <summary>
        /// These initializers are the values SessionLimits copies when no settings object is
        /// obtained.
        /// </summary>
        public uint MaxSessionCount { get; set; } = 100;
        public double MinSessionTimeout { get; set; } = 10000;
        public double MaxSessionTimeout { get; set; } = 3600000;
        public double MaxRequestAge { get; set; } = 600000;
        public uint MaxBrowseContinuationPoints { get; set; } = 10;
        public uint MaxHistoryContinuationPoints { get; set; } = 100;
        public uint MaxQueryContinuationPoints { get; set; } = 10;
        /// <summary>
        /// SessionLimits spreads this one value over all of its per-call node limits.
        /// </summary>
        public uint MaxNodesPerOperation { get; set; } = 10000;
        /// <summary>
        /// Copied to SessionLimits.DisableNonceLengthCheck, while the minimum nonce length itself
        /// is not configurable here.
        /// </summary>
        public bool DisableNonceLengthCheck { get; set; } = true;
    }

    /// <summary>The subscription limits, from the settings file.</summary>
    public class SubscriptionLimits
    {
        public SubscriptionLimits(ApplicationInstanceBase application)
        {
            // Same pattern as SessionLimits: a missing application or settings object falls back
            // to the defaults of a new SubscriptionLimitSettings.
            SubscriptionLimitSettings settings = application?.GetConfigurationExtension<SubscriptionLimitSettings>(true, null) ?? new SubscriptionLimitSettings();
            MinPublishingInterval = settings.MinPublishingInterval;
            MaxPublishingInterval = settings.MaxPublishingInterval;
            MinKeepAliveInterval = settings.MinKeepAliveInterval;
            MinLifetimeInterval = settings.MinLifetimeInterval;
            MaxNotificationsPerPublish = settings.MaxNotificationsPerPublish;
            MaxMessageQueueSize = settings.MaxMessageQueueSize;
            // The queue-size bounds are copied as they are, with no adjustment between the minimum
            // and maximum values.
            MaxDataValueQueueSize = settings.MaxDataValueQueueSize;
            MinEventQueueSize = settings.MinEventQueueSize;
            MaxEventQueueSize = settings.MaxEventQueueSize;
            MaxSubscriptionCount = settings.MaxSubscriptionCount;
            MaxSubscriptionsPerSession = settings.MaxSubscriptionsPerSession;
            MaxPublishRequestsPerSession = settings.MaxPublishRequestsPerSession;
        }

        public double MinPublishingInterval { get; set; }
        public double MaxPublishingInterval { get; set; }
        public double MinKeepAliveInterval { get; set; }
        public double MinLifetimeInterval { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public uint MaxMessageQueueSize { get; set; }
        public uint MaxDataValueQueueSize { get; set; }
        public uint MinEventQueueSize { get; set; }
        public uint MaxEventQueueSize { get; set; }
        public uint MaxSubscriptionCount { get; set; }
        public uint MaxSubscriptionsPerSession { get; set; }
        public uint MaxPublishRequestsPerSession { get; set; }
    }

    /// <summary>The settings-file section holding the subscription limits.</summary>
    public class SubscriptionLimitSettings
    {
        /// <summary>
        /// These initializers are the values SubscriptionLimits copies when no settings object is
        /// obtained.
        /// </summary>
        public double MinPublishingInterval { get; set; } = 50;
        public double MaxPublishingInterval { get; set; } = 3600000;
        public double MinKeepAliveInterval { get; set; } = 5000;
        public double MinLifetimeInterval { get; set; } = 10000;
        public uint MaxNotificationsPerPublish { get; set; } = 10000;
        public uint MaxMessageQueueSize { get; set; } = 100;
        public uint MaxDataValueQueueSize { get; set; } = 1000;
        public uint MinEventQueueSize { get; set; } = 100;
        public uint MaxEventQueueSize { get; set; } = 10000;
        public uint MaxSubscriptionCount { get; set; } = 500;
        public uint MaxSubscriptionsPerSession { get; set; } = 100;
        public uint MaxPublishRequestsPerSession { get; set; } = 20;
    }

    /// <summary>Maps users to the scope ids the node permissions are checked against.</summary>
    public interface IScopeMapper
    {
        /// <summary>Returns the scope ids of a user.</summary>
        List<uint> GetScopeIds(UserIdentity identity);

        /// <summary>Returns the administrator write group and the address space scope.</summary>
        void GetAdministratorScopes(out uint writeGroupId, out uint addressSpaceScopeId);
    }

    /// <summary>
    /// The default mapping: every user has the address space scope (2); administrators also
    /// have the administrator group (1).
    /// </summary>
    public class DefaultScopeMapper : IScopeMapper
    {
        /// <summary>
        /// Fixed values shared by both methods, so the group that GetScopeIds grants matches the
        /// write group that GetAdministratorScopes reports.
        /// </summary>
        public const uint AdministratorGroupId = 1;
        public const uint AddressSpaceScopeId = 2;

        /// <summary>
        /// Returns a new list on each call, with the address space scope first. A null identity or
        /// a non-administrator gets only that scope.
        /// </summary>
        public List<uint> GetScopeIds(UserIdentity identity)
        {
            List<uint> scopes = new List<uint> { AddressSpaceScopeId };
            if (identity != null && identity.IsAdministrator) scopes.Add(AdministratorGroupId);
            return scopes;
        }

        /// <summary>
        /// Always reports the same two constants, whatever user is involved.
        /// </summary>
        public void GetAdministratorScopes(out uint writeGroupId, out uint addressSpaceScopeId)
        {
            writeGroupId = AdministratorGroupId;
            addressSpaceScopeId = AddressSpaceScopeId;
        }
    }
}
