// Stand-in for the OPC UA stack base library: declarations filled in by the files beside this one.
using System;

namespace NormeTra.UaBase
{
    public enum BrokerTransportQualityOfService { }
    [Serializable]
    [Serializable]
    public partial class IdentityMappingRuleType { }
    [Serializable]
    public partial class AliasNameDataType { }
    public enum ExceptionDeviationFormat { }
    [Serializable]
    public partial class EndpointType { }
    [Serializable]
    public partial class DataSetMetaDataType { }
    [Serializable]
    public partial class PublishedVariableDataType { }
    [Serializable]
    public partial class FieldTargetDataType { }
    [Serializable]
    public partial class ConfigurationVersionDataType { }
    public enum PubSubState { }
    public enum PubSubDiagnosticsCounterClassification { }
    public enum DataSetOrderingType { }
    [Serializable]
    public partial class ThreeDOrientation { }
    [Serializable]
    public partial class Orientation { }
    [Serializable]
    public partial class ThreeDFrame { }
    [Serializable]
    public partial class Frame { }
    [Serializable]
    public partial class CartesianCoordinates { }
    [Serializable]
    public partial class ThreeDCartesianCoordinates { }
    [Serializable]
    public partial class RationalNumber { }
    [Serializable]
    public partial class ProgramDiagnosticDataType { }
    [Serializable]
    public partial class ProgramDiagnostic2DataType { }
    public enum DiagnosticsLevel { }
    [Serializable]
    public partial class WriterGroupDataType { }
    [Serializable]
    public partial class ReaderGroupDataType { }
    [Serializable]
    public partial class PubSubConnectionDataType { }
    [Serializable]
    public partial class DataSetWriterDataType { }
    [Serializable]
    public partial class DataSetReaderDataType { }
}
namespace NormeTra.Info { public static class PlatformUtils { } }
