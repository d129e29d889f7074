// Stand-in for the OPC UA stack base library: server status, diagnostics and other information-model structures as plain data.
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    [Serializable]
    public partial class BuildInfo : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        /// <summary>
        /// TypeId is the null node id here and in every structure below; an OPC UA stack reports
        /// each structure's own DataType node id instead.
        /// </summary>
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string ProductUri { get; set; }
        public string ManufacturerName { get; set; }
        public string ProductName { get; set; }
        public string SoftwareVersion { get; set; }
        public string BuildNumber { get; set; }
        public DateTime BuildDate { get; set; }
    }

    [Serializable]
    public partial class ServerStatusDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public DateTime StartTime { get; set; }
        public DateTime CurrentTime { get; set; }
        public ServerState State { get; set; }
        public BuildInfo BuildInfo { get; set; } = new BuildInfo();
        public uint SecondsTillShutdown { get; set; }
        public LocalizedText ShutdownReason { get; set; }
    }

    [Serializable]
    public partial class ServiceCounterDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint TotalCount { get; set; }
        public uint ErrorCount { get; set; }
    }

    [Serializable]
    public partial class ServerDiagnosticsSummaryDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint ServerViewCount { get; set; }
        public uint CurrentSessionCount { get; set; }
        public uint CumulatedSessionCount { get; set; }
        public uint SecurityRejectedSessionCount { get; set; }
        public uint RejectedSessionCount { get; set; }
        public uint SessionTimeoutCount { get; set; }
        public uint SessionAbortCount { get; set; }
        public uint CurrentSubscriptionCount { get; set; }
        public uint CumulatedSubscriptionCount { get; set; }
        public uint PublishingIntervalCount { get; set; }
        public uint SecurityRejectedRequestsCount { get; set; }
        public uint RejectedRequestsCount { get; set; }
    }

    [Serializable]
    public class SessionDiagnosticsDataTypeCollection : List<SessionDiagnosticsDataType>
    {
        public SessionDiagnosticsDataTypeCollection() { }
        public SessionDiagnosticsDataTypeCollection(int capacity) : base(capacity) { }
        public SessionDiagnosticsDataTypeCollection(IEnumerable<SessionDiagnosticsDataType> items) : base(items) { }
    }

    [Serializable]
    public partial class SessionDiagnosticsDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId SessionId { get; set; }
        public string SessionName { get; set; }
        public ApplicationDescription ClientDescription { get; set; }
        public string ServerUri { get; set; }
        public string EndpointUrl { get; set; }
        public StringCollection LocaleIds { get; set; } = new StringCollection();
        public double ActualSessionTimeout { get; set; }
        public uint MaxResponseMessageSize { get; set; }
        public DateTime ClientConnectionTime { get; set; }
        public DateTime ClientLastContactTime { get; set; }
        public uint CurrentSubscriptionsCount { get; set; }
        public uint CurrentMonitoredItemsCount { get; set; }
        public uint CurrentPublishRequestsInQueue { get; set; }
        public ServiceCounterDataType TotalRequestCount { get; set; } = new ServiceCounterDataType();
        public uint UnauthorizedRequestCount { get; set; }
        public ServiceCounterDataType ReadCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType HistoryReadCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType WriteCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType HistoryUpdateCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType CallCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType CreateMonitoredItemsCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType ModifyMonitoredItemsCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType SetMonitoringModeCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType SetTriggeringCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType DeleteMonitoredItemsCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType CreateSubscriptionCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType ModifySubscriptionCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType SetPublishingModeCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType PublishCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType RepublishCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType TransferSubscriptionsCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType DeleteSubscriptionsCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType AddNodesCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType AddReferencesCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType DeleteNodesCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType DeleteReferencesCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType BrowseCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType BrowseNextCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType TranslateBrowsePathsToNodeIdsCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType QueryFirstCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType QueryNextCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType RegisterNodesCount { get; set; } = new ServiceCounterDataType();
        public ServiceCounterDataType UnregisterNodesCount { get; set; } = new ServiceCounterDataType();
    }

    [Serializable]
    public class SessionSecurityDiagnosticsDataTypeCollection : List<SessionSecurityDiagnosticsDataType>
    {
        public SessionSecurityDiagnosticsDataTypeCollection() { }
        public SessionSecurityDiagnosticsDataTypeCollection(int capacity) : base(capacity) { }
        public SessionSecurityDiagnosticsDataTypeCollection(IEnumerable<SessionSecurityDiagnosticsDataType> items) : base(items) { }
    }

    [Serializable]
    public partial class SessionSecurityDiagnosticsDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId SessionId { get; set; }
        public string ClientUserIdOfSession { get; set; }
        public StringCollection ClientUserIdHistory { get; set; } = new StringCollection();
        public string AuthenticationMechanism { get; set; }
        public string Encoding { get; set; }
        public string TransportProtocol { get; set; }
        public MessageSecurityMode SecurityMode { get; set; }
        public string SecurityPolicyUri { get; set; }
        public byte[] ClientCertificate { get; set; }
    }

    [Serializable]
    public class SubscriptionDiagnosticsDataTypeCollection : List<SubscriptionDiagnosticsDataType>
    {
        public SubscriptionDiagnosticsDataTypeCollection() { }
        public SubscriptionDiagnosticsDataTypeCollection(int capacity) : base(capacity) { }
        public SubscriptionDiagnosticsDataTypeCollection(IEnumerable<SubscriptionDiagnosticsDataType> items) : base(items) { }
    }

    [Serializable]
    public partial class SubscriptionDiagnosticsDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId SessionId { get; set; }
        public uint SubscriptionId { get; set; }
        public byte Priority { get; set; }
        public double PublishingInterval { get; set; }
        public uint MaxKeepAliveCount { get; set; }
        public uint MaxLifetimeCount { get; set; }
        public uint MaxNotificationsPerPublish { get; set; }
        public bool PublishingEnabled { get; set; }
        public uint ModifyCount { get; set; }
        public uint EnableCount { get; set; }
        public uint DisableCount { get; set; }
        public uint RepublishRequestCount { get; set; }
        public uint RepublishMessageRequestCount { get; set; }
        public uint RepublishMessageCount { get; set; }
        public uint TransferRequestCount { get; set; }
        public uint TransferredToAltClientCount { get; set; }
        public uint TransferredToSameClientCount { get; set; }
        public uint PublishRequestCount { get; set; }
        public uint DataChangeNotificationsCount { get; set; }
        public uint EventNotificationsCount { get; set; }
        public uint NotificationsCount { get; set; }
        public uint LatePublishRequestCount { get; set; }
        public uint CurrentKeepAliveCount { get; set; }
        public uint CurrentLifetimeCount { get; set; }
        public uint UnacknowledgedMessageCount { get; set; }
        public uint DiscardedMessageCount { get; set; }
        public uint MonitoredItemCount { get; set; }
        public uint DisabledMonitoredItemCount { get; set; }
        public uint MonitoringQueueOverflowCount { get; set; }
        public uint NextSequenceNumber { get; set; }
        public uint EventQueueOverflowCount { get; set; }
    }

    [Serializable]
    public class SamplingIntervalDiagnosticsDataTypeCollection : List<SamplingIntervalDiagnosticsDataType>
    {
        public SamplingIntervalDiagnosticsDataTypeCollection() { }
        public SamplingIntervalDiagnosticsDataTypeCollection(int capacity) : base(capacity) { }
        public SamplingIntervalDiagnosticsDataTypeCollection(IEnumerable<SamplingIntervalDiagnosticsDataType> items) : base(items) { }
    }

    [Serializable]
    public partial class SamplingIntervalDiagnosticsDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public double SamplingInterval { get; set; }
        public uint MonitoredItemCount { get; set; }
        public uint MaxMonitoredItemCount { get; set; }
        public uint DisabledMonitoredItemCount { get; set; }
    }

    [Serializable]
    public partial class TrustListDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint SpecifiedLists { get; set; }
        public ByteStringCollection TrustedCertificates { get; set; } = new ByteStringCollection();
        public ByteStringCollection TrustedCrls { get; set; } = new ByteStringCollection();
        public ByteStringCollection IssuerCertificates { get; set; } = new ByteStringCollection();
        public ByteStringCollection IssuerCrls { get; set; } = new ByteStringCollection();
    }

    [Serializable]
    public class RedundantServerDataTypeCollection : List<RedundantServerDataType>
    {
        public RedundantServerDataTypeCollection() { }
        public RedundantServerDataTypeCollection(int capacity) : base(capacity) { }
        public RedundantServerDataTypeCollection(IEnumerable<RedundantServerDataType> items) : base(items) { }
    }

    [Serializable]
    public partial class RedundantServerDataType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string ServerId { get; set; }
        public byte ServiceLevel { get; set; }
        public ServerState ServerState { get; set; }
    }

    [Serializable]
    public partial class EUInformation : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public string NamespaceUri { get; set; }
        public int UnitId { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
    }

    [Serializable]
    public partial class Range : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public double Low { get; set; }
        public double High { get; set; }
    }

    [Serializable]
    public class KeyValuePairCollection : List<KeyValuePair>
    {
        public KeyValuePairCollection() { }
        public KeyValuePairCollection(int capacity) : base(capacity) { }
        public KeyValuePairCollection(IEnumerable<KeyValuePair> items) : base(items) { }
    }

    [Serializable]
    public partial class KeyValuePair : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public QualifiedName Key { get; set; }
        public Variant Value { get; set; }
    }

    [Serializable]
    public class RolePermissionTypeCollection : List<RolePermissionType>
    {
        public RolePermissionTypeCollection() { }
        public RolePermissionTypeCollection(int capacity) : base(capacity) { }
        public RolePermissionTypeCollection(IEnumerable<RolePermissionType> items) : base(items) { }
    }

    [Serializable]
    public partial class RolePermissionType : IEncodeable
    {
        public object Clone() => MemberwiseClone();
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public NodeId RoleId { get; set; }
        public uint Permissions { get; set; }
    }

}
