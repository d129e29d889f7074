// Stand-in for the OPC UA stack base library: collections of built-in types and the service enumerations.
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    [Serializable]
    public class StringCollection : List<string>
    {
        public StringCollection() { }
        public StringCollection(int capacity) : base(capacity) { }
        public StringCollection(IEnumerable<string> items) : base(items ?? Array.Empty<string>()) { }
        public static implicit operator StringCollection(string[] items) => items == null ? null : new StringCollection(items);
    }

    [Serializable]
    public class ByteStringCollection : List<byte[]>
    {
        public ByteStringCollection() { }
        public ByteStringCollection(int capacity) : base(capacity) { }
        public ByteStringCollection(IEnumerable<byte[]> items) : base(items ?? Array.Empty<byte[]>()) { }
        public static implicit operator ByteStringCollection(byte[][] items) => items == null ? null : new ByteStringCollection(items);
    }

    [Serializable]
    public class StatusCodeCollection : List<StatusCode>
    {
        public StatusCodeCollection() { }
        public StatusCodeCollection(int capacity) : base(capacity) { }
        public StatusCodeCollection(IEnumerable<StatusCode> items) : base(items ?? Array.Empty<StatusCode>()) { }
        public static implicit operator StatusCodeCollection(StatusCode[] items) => items == null ? null : new StatusCodeCollection(items);
    }

    [Serializable]
    public class DiagnosticInfoCollection : List<DiagnosticInfo>
    {
        public DiagnosticInfoCollection() { }
        public DiagnosticInfoCollection(int capacity) : base(capacity) { }
        public DiagnosticInfoCollection(IEnumerable<DiagnosticInfo> items) : base(items ?? Array.Empty<DiagnosticInfo>()) { }
        public static implicit operator DiagnosticInfoCollection(DiagnosticInfo[] items) => items == null ? null : new DiagnosticInfoCollection(items);
    }

    [Serializable]
    public class DataValueCollection : List<DataValue>
    {
        public DataValueCollection() { }
        public DataValueCollection(int capacity) : base(capacity) { }
        public DataValueCollection(IEnumerable<DataValue> items) : base(items ?? Array.Empty<DataValue>()) { }
        public static implicit operator DataValueCollection(DataValue[] items) => items == null ? null : new DataValueCollection(items);
    }

    [Serializable]
    public class VariantCollection : List<Variant>
    {
        public VariantCollection() { }
        public VariantCollection(int capacity) : base(capacity) { }
        public VariantCollection(IEnumerable<Variant> items) : base(items ?? Array.Empty<Variant>()) { }
        public static implicit operator VariantCollection(Variant[] items) => items == null ? null : new VariantCollection(items);
    }

    [Serializable]
    public class NodeIdCollection : List<NodeId>
    {
        public NodeIdCollection() { }
        public NodeIdCollection(int capacity) : base(capacity) { }
        public NodeIdCollection(IEnumerable<NodeId> items) : base(items ?? Array.Empty<NodeId>()) { }
        public static implicit operator NodeIdCollection(NodeId[] items) => items == null ? null : new NodeIdCollection(items);
    }

    [Serializable]
    public class ExpandedNodeIdCollection : List<ExpandedNodeId>
    {
        public ExpandedNodeIdCollection() { }
        public ExpandedNodeIdCollection(int capacity) : base(capacity) { }
        public ExpandedNodeIdCollection(IEnumerable<ExpandedNodeId> items) : base(items ?? Array.Empty<ExpandedNodeId>()) { }
        public static implicit operator ExpandedNodeIdCollection(ExpandedNodeId[] items) => items == null ? null : new ExpandedNodeIdCollection(items);
    }

    [Serializable]
    public class UInt32Collection : List<uint>
    {
        public UInt32Collection() { }
        public UInt32Collection(int capacity) : base(capacity) { }
        public UInt32Collection(IEnumerable<uint> items) : base(items ?? Array.Empty<uint>()) { }
        public static implicit operator UInt32Collection(uint[] items) => items == null ? null : new UInt32Collection(items);
    }

    [Serializable]
    public class Int32Collection : List<int>
    {
        public Int32Collection() { }
        public Int32Collection(int capacity) : base(capacity) { }
        public Int32Collection(IEnumerable<int> items) : base(items ?? Array.Empty<int>()) { }
        public static implicit operator Int32Collection(int[] items) => items == null ? null : new Int32Collection(items);
    }

    [Serializable]
    public class UInt16Collection : List<ushort>
    {
        public UInt16Collection() { }
        public UInt16Collection(int capacity) : base(capacity) { }
        public UInt16Collection(IEnumerable<ushort> items) : base(items ?? Array.Empty<ushort>()) { }
        public static implicit operator UInt16Collection(ushort[] items) => items == null ? null : new UInt16Collection(items);
    }

    [Serializable]
    public class DoubleCollection : List<double>
    {
        public DoubleCollection() { }
        public DoubleCollection(int capacity) : base(capacity) { }
        public DoubleCollection(IEnumerable<double> items) : base(items ?? Array.Empty<double>()) { }
        public static implicit operator DoubleCollection(double[] items) => items == null ? null : new DoubleCollection(items);
    }

    [Serializable]
    public class BooleanCollection : List<bool>
    {
        public BooleanCollection() { }
        public BooleanCollection(int capacity) : base(capacity) { }
        public BooleanCollection(IEnumerable<bool> items) : base(items ?? Array.Empty<bool>()) { }
        public static implicit operator BooleanCollection(bool[] items) => items == null ? null : new BooleanCollection(items);
    }

    [Serializable]
    public class DateTimeCollection : List<DateTime>
    {
        public DateTimeCollection() { }
        public DateTimeCollection(int capacity) : base(capacity) { }
        public DateTimeCollection(IEnumerable<DateTime> items) : base(items ?? Array.Empty<DateTime>()) { }
        public static implicit operator DateTimeCollection(DateTime[] items) => items == null ? null : new DateTimeCollection(items);
    }

    [Serializable]
    public class QualifiedNameCollection : List<QualifiedName>
    {
        public QualifiedNameCollection() { }
        public QualifiedNameCollection(int capacity) : base(capacity) { }
        public QualifiedNameCollection(IEnumerable<QualifiedName> items) : base(items ?? Array.Empty<QualifiedName>()) { }
        public static implicit operator QualifiedNameCollection(QualifiedName[] items) => items == null ? null : new QualifiedNameCollection(items);
    }

    [Serializable]
    public class LocalizedTextCollection : List<LocalizedText>
    {
        public LocalizedTextCollection() { }
        public LocalizedTextCollection(int capacity) : base(capacity) { }
        public LocalizedTextCollection(IEnumerable<LocalizedText> items) : base(items ?? Array.Empty<LocalizedText>()) { }
        public static implicit operator LocalizedTextCollection(LocalizedText[] items) => items == null ? null : new LocalizedTextCollection(items);
    }

    [Serializable]
    public class ExtensionObjectCollection : List<ExtensionObject>
    {
        public ExtensionObjectCollection() { }
        public ExtensionObjectCollection(int capacity) : base(capacity) { }
        public ExtensionObjectCollection(IEnumerable<ExtensionObject> items) : base(items ?? Array.Empty<ExtensionObject>()) { }
        public static implicit operator ExtensionObjectCollection(ExtensionObject[] items) => items == null ? null : new ExtensionObjectCollection(items);
    }

    [Serializable]
    public class GuidCollection : List<Guid>
    {
        public GuidCollection() { }
        public GuidCollection(int capacity) : base(capacity) { }
        public GuidCollection(IEnumerable<Guid> items) : base(items ?? Array.Empty<Guid>()) { }
        public static implicit operator GuidCollection(Guid[] items) => items == null ? null : new GuidCollection(items);
    }

    /// <summary>A service request travelling to the server.</summary>
    public interface IServiceRequest
    {
        ExpandedNodeId TypeId { get; }
        RequestHeader RequestHeader { get; set; }
    }

    /// <summary>A service response travelling back to the client.</summary>
    public interface IServiceResponse
    {
        ExpandedNodeId TypeId { get; }
        ResponseHeader ResponseHeader { get; set; }
    }

    public enum ApplicationType { Server = 0, Client = 1, ClientAndServer = 2, DiscoveryServer = 3 }
    public enum UserTokenType { Anonymous = 0, UserName = 1, Certificate = 2, IssuedToken = 3 }
    public enum MessageSecurityMode { Invalid = 0, None = 1, Sign = 2, SignAndEncrypt = 3 }
    public enum BrowseDirection { Forward = 0, Inverse = 1, Both = 2 }
    public enum TimestampsToReturn { Source = 0, Server = 1, Both = 2, Neither = 3 }
    public enum HistoryUpdateType { Insert = 1, Replace = 2, Update = 3, Delete = 4 }
    public enum PerformUpdateType { Insert = 1, Replace = 2, Update = 3, Remove = 4 }
    public enum MonitoringMode { Disabled = 0, Sampling = 1, Reporting = 2 }
    public enum DataChangeTrigger { Status = 0, StatusValue = 1, StatusValueTimestamp = 2 }
    public enum DeadbandType { None = 0, Absolute = 1, Percent = 2 }
    public enum ServerState { Running = 0, Failed = 1, NoConfiguration = 2, Suspended = 3, Shutdown = 4, Test = 5, CommunicationFault = 6, Unknown = 7 }
    public enum RedundancySupport { None = 0, Cold = 1, Warm = 2, Hot = 3, Transparent = 4, HotAndMirrored = 5 }
    public enum FilterOperator
    {
        Equals = 0, IsNull = 1, GreaterThan = 2, LessThan = 3, GreaterThanOrEqual = 4, LessThanOrEqual = 5, Like = 6, Not = 7,
        Between = 8, InList = 9, And = 10, Or = 11, Cast = 12, InView = 13, OfType = 14, RelatedTo = 15, BitwiseAnd = 16, BitwiseOr = 17
    }
    /// <summary>
    /// OPC UA also defines the combined masks ReferenceTypeInfo (3) and TargetInfo (60), which this
    /// stub leaves out. Callers here must combine the single flags themselves or use All.
    /// </summary>
    [Flags]
    public enum BrowseResultMask { None = 0, ReferenceTypeId = 1, IsForward = 2, NodeClass = 4, BrowseName = 8, DisplayName = 16, TypeDefinition = 32, All = 63 }
}
