// Stand-in for the OPC UA stack base library: the information-model structures and enumerations that
// the PubSub, alarm, role and program model classes of the server name. The server has no PubSub,
// alarm or program support, so the structures carry no fields.
using System;

namespace NormeTra.UaBase
{
    public enum BrokerTransportQualityOfService { NotSpecified = 0, BestEffort = 1, AtLeastOnce = 2, AtMostOnce = 3, ExactlyOnce = 4 }
    [Serializable]
    public partial class IdentityMappingRuleType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class AliasNameDataType { public object Clone() => MemberwiseClone(); }
    public enum ExceptionDeviationFormat { AbsoluteValue = 0, PercentOfValue = 1, PercentOfRange = 2, PercentOfEURange = 3, Unknown = 4 }
    [Serializable]
    public partial class EndpointType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class DataSetMetaDataType : DataTypeSchemaHeader { }
    [Serializable]
    public partial class PublishedVariableDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class FieldTargetDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class ConfigurationVersionDataType { public object Clone() => MemberwiseClone(); }
    /// <summary>
    /// This stub has no PreOperational member (4), which the OPC UA PubSubState enumeration
    /// defines, so a state of 4 has no name here.
    /// </summary>
    public enum PubSubState { Disabled = 0, Paused = 1, Operational = 2, Error = 3 }
    public enum PubSubDiagnosticsCounterClassification { Information = 0, Error = 1 }
    public enum DataSetOrderingType { Undefined = 0, AscendingWriterId = 1, AscendingWriterIdSingle = 2 }
    [Serializable]
    public partial class ThreeDOrientation : Orientation { }
    [Serializable]
    public partial class Orientation { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class ThreeDFrame : Frame { }
    [Serializable]
    public partial class Frame { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class CartesianCoordinates { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class ThreeDCartesianCoordinates : CartesianCoordinates { }
    [Serializable]
    public partial class RationalNumber { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class ProgramDiagnosticDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class ProgramDiagnostic2DataType { public object Clone() => MemberwiseClone(); }
    public enum DiagnosticsLevel { Basic = 0, Advanced = 1, Info = 2, Log = 3, Debug = 4 }
    [Serializable]
    public partial class WriterGroupDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class ReaderGroupDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class PubSubConnectionDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class DataSetWriterDataType { public object Clone() => MemberwiseClone(); }
    [Serializable]
    public partial class DataSetReaderDataType { public object Clone() => MemberwiseClone(); }
}
