// Missing half of NormeTra.UaServer: standard numeric ids of namespace 0 used by the model classes.
namespace NormeTra.UaServer.Opc.Ua
{
    /// <summary>Numeric identifiers of the standard ObjectTypes (namespace 0) used by the model classes.</summary>
    public static class ObjectTypes
    {
        /// <summary>
        /// Each constant is a bare uint with no namespace index, so a caller must pair it with
        /// namespace 0 to form a node id. Because these are const fields, their values are copied
        /// into every assembly that uses them at compile time, and a change here only reaches code
        /// that is rebuilt against this class.
        /// </summary>
        public const uint BaseObjectType = 58, FolderType = 61, AggregateFunctionType = 2340, HistoricalDataConfigurationType = 2318,
            HistoryServerCapabilitiesType = 2330, BaseConditionClassType = 11163, MaintenanceConditionClassType = 11164,
            ProcessConditionClassType = 11165, AggregateConfigurationType = 11187, OperationLimitsType = 11564,
            CertificateType = 12556, ApplicationCertificateType = 12557, HttpsCertificateType = 12558,
            RsaMinApplicationCertificateType = 12559, RsaSha256ApplicationCertificateType = 12560, DataSetFolderType = 14477,
            DatagramConnectionTransportType = 15064, BrokerConnectionTransportType = 15155, UserCredentialCertificateType = 15181,
            SecurityGroupFolderType = 15452, AlarmMetricsType = 17279, KeyCredentialConfigurationFolderType = 17496,
            DictionaryFolderType = 17591, BaseInterfaceType = 17602, ConnectionTransportType = 17721,
            AuthorizationServiceConfigurationType = 17852, KeyCredentialConfigurationType = 18001, SafetyConditionClassType = 17218,
            HighlyManagedAlarmConditionClassType = 17219, SystemConditionClassType = 17220, TrainingConditionClassType = 17221,
            TestingConditionSubClassType = 17225, StatisticalConditionClassType = 18665, DataSetReaderMessageType = 21104,
            UadpDataSetReaderMessageType = 21116, JsonDataSetReaderMessageType = 21130, AliasNameType = 23455, IOrderedObjectType = 23513;
    }

    /// <summary>Numeric identifiers of the standard method declarations (namespace 0) used by the model classes.</summary>
    public static class Methods
    {
        /// <summary>
        /// Each name joins the declaring ObjectType and the method with an underscore, so methods
        /// with the same name on different folder types keep separate constants. The values are not
        /// in ascending order, so nothing should rely on sorting them.
        /// </summary>
        public const uint DataSetFolderType_AddPublishedDataItems = 14493, DataSetFolderType_AddPublishedEvents = 14496,
            DataSetFolderType_RemovePublishedDataSet = 14499, DataSetFolderType_AddPublishedDataItemsTemplate = 16935,
            DataSetFolderType_AddPublishedEventsTemplate = 16960, DataSetFolderType_AddDataSetFolder = 16994,
            DataSetFolderType_RemoveDataSetFolder = 16997, SecurityGroupFolderType_AddSecurityGroup = 15454,
            SecurityGroupFolderType_RemoveSecurityGroup = 15457, KeyCredentialConfigurationFolderType_CreateCredential = 17522,
            KeyCredentialConfigurationType_UpdateCredential = 18006, KeyCredentialConfigurationType_DeleteCredential = 18008;
    }

    /// <summary>Numeric identifiers of further standard method declarations used by the model classes.</summary>
    public static class MethodTypes
    {
        /// <summary>
        /// This id sits in its own class, so callers reach it through MethodTypes rather than
        /// Methods. Like the others, it is a plain namespace 0 number with no namespace index
        /// attached.
        /// </summary>
        public const uint AlarmMetricsType_Reset = 18666;
    }
}
