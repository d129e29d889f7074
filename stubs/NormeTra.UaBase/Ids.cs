// Stand-in for the OPC UA stack base library: the standard namespace-0 node ids used by the callers.
namespace NormeTra.UaBase
{
    public static class ObjectIds
    {
        public static readonly NodeId RootFolder = new NodeId(84u, 0);
        public static readonly NodeId ObjectsFolder = new NodeId(85u, 0);
        public static readonly NodeId TypesFolder = new NodeId(86u, 0);
        public static readonly NodeId ViewsFolder = new NodeId(87u, 0);
        public static readonly NodeId ObjectTypesFolder = new NodeId(88u, 0);
        public static readonly NodeId VariableTypesFolder = new NodeId(89u, 0);
        public static readonly NodeId DataTypesFolder = new NodeId(90u, 0);
        public static readonly NodeId ReferenceTypesFolder = new NodeId(91u, 0);
        public static readonly NodeId ModellingRule_Mandatory = new NodeId(78u, 0);
        public static readonly NodeId ModellingRule_Optional = new NodeId(80u, 0);
        public static readonly NodeId ModellingRule_ExposesItsArray = new NodeId(83u, 0);
        public static readonly NodeId ModellingRule_OptionalPlaceholder = new NodeId(11508u, 0);
        public static readonly NodeId ModellingRule_MandatoryPlaceholder = new NodeId(11510u, 0);
        public static readonly NodeId Server = new NodeId(2253u, 0);
        public static readonly NodeId Server_ServerCapabilities = new NodeId(2268u, 0);
        public static readonly NodeId Server_ServerCapabilities_ModellingRules = new NodeId(2996u, 0);
        public static readonly NodeId Server_ServerCapabilities_AggregateFunctions = new NodeId(2997u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits = new NodeId(11704u, 0);
        public static readonly NodeId Server_ServerDiagnostics = new NodeId(2274u, 0);
        public static readonly NodeId Server_ServerDiagnostics_SessionsDiagnosticsSummary = new NodeId(3706u, 0);
        public static readonly NodeId Server_VendorServerInfo = new NodeId(2295u, 0);
        public static readonly NodeId Server_ServerRedundancy = new NodeId(2296u, 0);
        public static readonly NodeId Server_Namespaces = new NodeId(11715u, 0);
        public static readonly NodeId HistoryServerCapabilities = new NodeId(11192u, 0);
        public static readonly NodeId HistoryServerCapabilities_AggregateFunctions = new NodeId(11201u, 0);
        public static readonly NodeId ServerConfiguration = new NodeId(12637u, 0);
        public static readonly NodeId ServerConfiguration_CertificateGroups = new NodeId(14053u, 0);
        public static readonly NodeId ServerConfiguration_CertificateGroups_DefaultApplicationGroup = new NodeId(14156u, 0);
        public static readonly NodeId ServerConfiguration_CertificateGroups_DefaultApplicationGroup_TrustList = new NodeId(14157u, 0);
        public static readonly NodeId PublishSubscribe = new NodeId(14443u, 0);
        public static readonly NodeId Aliases = new NodeId(23470u, 0);
        public static readonly NodeId AggregateFunction_Interpolative = new NodeId(2341u, 0);
        public static readonly NodeId AggregateFunction_Average = new NodeId(2342u, 0);
        public static readonly NodeId AggregateFunction_TimeAverage = new NodeId(2343u, 0);
        public static readonly NodeId AggregateFunction_Total = new NodeId(2344u, 0);
        public static readonly NodeId AggregateFunction_Minimum = new NodeId(2346u, 0);
        public static readonly NodeId AggregateFunction_Maximum = new NodeId(2347u, 0);
        public static readonly NodeId AggregateFunction_MinimumActualTime = new NodeId(2348u, 0);
        public static readonly NodeId AggregateFunction_MaximumActualTime = new NodeId(2349u, 0);
        public static readonly NodeId AggregateFunction_Range = new NodeId(2350u, 0);
        public static readonly NodeId AggregateFunction_AnnotationCount = new NodeId(2351u, 0);
        public static readonly NodeId AggregateFunction_Count = new NodeId(2352u, 0);
        public static readonly NodeId AggregateFunction_NumberOfTransitions = new NodeId(2355u, 0);
        public static readonly NodeId AggregateFunction_Start = new NodeId(2357u, 0);
        public static readonly NodeId AggregateFunction_End = new NodeId(2358u, 0);
        public static readonly NodeId AggregateFunction_Delta = new NodeId(2359u, 0);
        public static readonly NodeId AggregateFunction_DurationGood = new NodeId(2360u, 0);
        public static readonly NodeId AggregateFunction_DurationBad = new NodeId(2361u, 0);
        public static readonly NodeId AggregateFunction_PercentGood = new NodeId(2362u, 0);
        public static readonly NodeId AggregateFunction_PercentBad = new NodeId(2363u, 0);
        public static readonly NodeId AggregateFunction_WorstQuality = new NodeId(2364u, 0);
        public static readonly NodeId AggregateFunction_TimeAverage2 = new NodeId(11285u, 0);
        public static readonly NodeId AggregateFunction_Minimum2 = new NodeId(11286u, 0);
        public static readonly NodeId AggregateFunction_Maximum2 = new NodeId(11287u, 0);
        public static readonly NodeId AggregateFunction_Range2 = new NodeId(11288u, 0);
        public static readonly NodeId AggregateFunction_WorstQuality2 = new NodeId(11292u, 0);
        public static readonly NodeId AggregateFunction_Total2 = new NodeId(11304u, 0);
        public static readonly NodeId AggregateFunction_MinimumActualTime2 = new NodeId(11305u, 0);
        public static readonly NodeId AggregateFunction_MaximumActualTime2 = new NodeId(11306u, 0);
        public static readonly NodeId AggregateFunction_DurationInStateZero = new NodeId(11307u, 0);
        public static readonly NodeId AggregateFunction_DurationInStateNonZero = new NodeId(11308u, 0);
        public static readonly NodeId AggregateFunction_StandardDeviationSample = new NodeId(11426u, 0);
        public static readonly NodeId AggregateFunction_StandardDeviationPopulation = new NodeId(11427u, 0);
        public static readonly NodeId AggregateFunction_VarianceSample = new NodeId(11428u, 0);
        public static readonly NodeId AggregateFunction_VariancePopulation = new NodeId(11429u, 0);
        public static readonly NodeId AggregateFunction_StartBound = new NodeId(11505u, 0);
        public static readonly NodeId AggregateFunction_EndBound = new NodeId(11506u, 0);
        public static readonly NodeId AggregateFunction_DeltaBounds = new NodeId(11507u, 0);
    }
    public static class VariableIds
    {
        public static readonly NodeId Server_ServerArray = new NodeId(2254u, 0);
        public static readonly NodeId Server_NamespaceArray = new NodeId(2255u, 0);
        public static readonly NodeId Server_ServerStatus = new NodeId(2256u, 0);
        public static readonly NodeId Server_ServerStatus_StartTime = new NodeId(2257u, 0);
        public static readonly NodeId Server_ServerStatus_CurrentTime = new NodeId(2258u, 0);
        public static readonly NodeId Server_ServerStatus_State = new NodeId(2259u, 0);
        public static readonly NodeId Server_ServerStatus_BuildInfo = new NodeId(2260u, 0);
        public static readonly NodeId Server_ServiceLevel = new NodeId(2267u, 0);
        public static readonly NodeId Server_Auditing = new NodeId(2994u, 0);
        public static readonly NodeId Server_LocalTime = new NodeId(17634u, 0);
        public static readonly NodeId Server_ServerCapabilities_ServerProfileArray = new NodeId(2269u, 0);
        public static readonly NodeId Server_ServerCapabilities_LocaleIdArray = new NodeId(2271u, 0);
        public static readonly NodeId Server_ServerCapabilities_MinSupportedSampleRate = new NodeId(2272u, 0);
        public static readonly NodeId Server_ServerCapabilities_MaxBrowseContinuationPoints = new NodeId(2735u, 0);
        public static readonly NodeId Server_ServerCapabilities_MaxQueryContinuationPoints = new NodeId(2736u, 0);
        public static readonly NodeId Server_ServerCapabilities_MaxHistoryContinuationPoints = new NodeId(2737u, 0);
        public static readonly NodeId Server_ServerCapabilities_MaxArrayLength = new NodeId(11702u, 0);
        public static readonly NodeId Server_ServerCapabilities_MaxStringLength = new NodeId(11703u, 0);
        public static readonly NodeId Server_ServerCapabilities_MaxByteStringLength = new NodeId(12911u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerRead = new NodeId(11705u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryReadData = new NodeId(12165u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryReadEvents = new NodeId(12166u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerWrite = new NodeId(11707u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryUpdateData = new NodeId(12167u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryUpdateEvents = new NodeId(12168u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerMethodCall = new NodeId(11709u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerBrowse = new NodeId(11710u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerRegisterNodes = new NodeId(11711u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerTranslateBrowsePathsToNodeIds = new NodeId(11712u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxNodesPerNodeManagement = new NodeId(11713u, 0);
        public static readonly NodeId Server_ServerCapabilities_OperationLimits_MaxMonitoredItemsPerCall = new NodeId(11714u, 0);
        public static readonly NodeId Server_ServerDiagnostics_EnabledFlag = new NodeId(2294u, 0);
        public static readonly NodeId Server_ServerDiagnostics_ServerDiagnosticsSummary = new NodeId(2275u, 0);
        public static readonly NodeId Server_ServerDiagnostics_SamplingIntervalDiagnosticsArray = new NodeId(2289u, 0);
        public static readonly NodeId Server_ServerDiagnostics_SubscriptionDiagnosticsArray = new NodeId(2290u, 0);
        public static readonly NodeId Server_ServerDiagnostics_SessionsDiagnosticsSummary_SessionDiagnosticsArray = new NodeId(3707u, 0);
        public static readonly NodeId Server_ServerDiagnostics_SessionsDiagnosticsSummary_SessionSecurityDiagnosticsArray = new NodeId(3708u, 0);
    }
    public static class DataTypeIds
    {
        public static readonly NodeId Boolean = new NodeId(1u, 0);
        public static readonly NodeId SByte = new NodeId(2u, 0);
        public static readonly NodeId Byte = new NodeId(3u, 0);
        public static readonly NodeId Int16 = new NodeId(4u, 0);
        public static readonly NodeId UInt16 = new NodeId(5u, 0);
        public static readonly NodeId Int32 = new NodeId(6u, 0);
        public static readonly NodeId UInt32 = new NodeId(7u, 0);
        public static readonly NodeId Int64 = new NodeId(8u, 0);
        public static readonly NodeId UInt64 = new NodeId(9u, 0);
        public static readonly NodeId Float = new NodeId(10u, 0);
        public static readonly NodeId Double = new NodeId(11u, 0);
        public static readonly NodeId String = new NodeId(12u, 0);
        public static readonly NodeId DateTime = new NodeId(13u, 0);
        public static readonly NodeId Guid = new NodeId(14u, 0);
        public static readonly NodeId ByteString = new NodeId(15u, 0);
        public static readonly NodeId XmlElement = new NodeId(16u, 0);
        public static readonly NodeId NodeId = new NodeId(17u, 0);
        public static readonly NodeId ExpandedNodeId = new NodeId(18u, 0);
        public static readonly NodeId StatusCode = new NodeId(19u, 0);
        public static readonly NodeId QualifiedName = new NodeId(20u, 0);
        public static readonly NodeId LocalizedText = new NodeId(21u, 0);
        public static readonly NodeId Structure = new NodeId(22u, 0);
        public static readonly NodeId DataValue = new NodeId(23u, 0);
        public static readonly NodeId BaseDataType = new NodeId(24u, 0);
        public static readonly NodeId DiagnosticInfo = new NodeId(25u, 0);
        public static readonly NodeId Number = new NodeId(26u, 0);
        public static readonly NodeId Integer = new NodeId(27u, 0);
        public static readonly NodeId UInteger = new NodeId(28u, 0);
        public static readonly NodeId Enumeration = new NodeId(29u, 0);
        public static readonly NodeId Duration = new NodeId(290u, 0);
        public static readonly NodeId UtcTime = new NodeId(294u, 0);
        public static readonly NodeId LocaleId = new NodeId(295u, 0);
        public static readonly NodeId Argument = new NodeId(296u, 0);
        public static readonly NodeId AnonymousIdentityToken = new NodeId(319u, 0);
        public static readonly NodeId UserNameIdentityToken = new NodeId(322u, 0);
        public static readonly NodeId X509IdentityToken = new NodeId(325u, 0);
        public static readonly NodeId ServerState = new NodeId(852u, 0);
        public static readonly NodeId StructureDefinition = new NodeId(99u, 0);
        public static readonly NodeId Union = new NodeId(12756u, 0);
    }
    public static class ReferenceTypeIds
    {
        public static readonly NodeId References = new NodeId(31u, 0);
        public static readonly NodeId NonHierarchicalReferences = new NodeId(32u, 0);
        public static readonly NodeId HierarchicalReferences = new NodeId(33u, 0);
        public static readonly NodeId HasChild = new NodeId(34u, 0);
        public static readonly NodeId Organizes = new NodeId(35u, 0);
        public static readonly NodeId HasEventSource = new NodeId(36u, 0);
        public static readonly NodeId HasModellingRule = new NodeId(37u, 0);
        public static readonly NodeId HasEncoding = new NodeId(38u, 0);
        public static readonly NodeId HasDescription = new NodeId(39u, 0);
        public static readonly NodeId HasTypeDefinition = new NodeId(40u, 0);
        public static readonly NodeId GeneratesEvent = new NodeId(41u, 0);
        public static readonly NodeId Aggregates = new NodeId(44u, 0);
        public static readonly NodeId HasSubtype = new NodeId(45u, 0);
        public static readonly NodeId HasProperty = new NodeId(46u, 0);
        public static readonly NodeId HasComponent = new NodeId(47u, 0);
        public static readonly NodeId HasNotifier = new NodeId(48u, 0);
        public static readonly NodeId HasOrderedComponent = new NodeId(49u, 0);
    }
    public static class ObjectTypeIds
    {
        public static readonly NodeId DataTypeEncodingType = new NodeId(76u, 0);
        public static readonly NodeId ModellingRuleType = new NodeId(77u, 0);
        public static readonly NodeId BaseObjectType = new NodeId(58u, 0);
        public static readonly NodeId FolderType = new NodeId(61u, 0);
        public static readonly NodeId ServerType = new NodeId(2004u, 0);
        public static readonly NodeId SessionDiagnosticsObjectType = new NodeId(2029u, 0);
        public static readonly NodeId BaseEventType = new NodeId(2041u, 0);
        public static readonly NodeId AuditEventType = new NodeId(2052u, 0);
        public static readonly NodeId AuditSessionEventType = new NodeId(2069u, 0);
        public static readonly NodeId AuditCreateSessionEventType = new NodeId(2071u, 0);
        public static readonly NodeId AuditActivateSessionEventType = new NodeId(2075u, 0);
        public static readonly NodeId AggregateFunctionType = new NodeId(2340u, 0);
        public static readonly NodeId ConditionType = new NodeId(2782u, 0);
        public static readonly NodeId RefreshStartEventType = new NodeId(2787u, 0);
        public static readonly NodeId RefreshEndEventType = new NodeId(2788u, 0);
        public static readonly NodeId CertificateGroupType = new NodeId(12555u, 0);
        public static readonly NodeId CertificateType = new NodeId(12556u, 0);
        public static readonly NodeId ApplicationCertificateType = new NodeId(12557u, 0);
        public static readonly NodeId HttpsCertificateType = new NodeId(12558u, 0);
        public static readonly NodeId RsaSha256ApplicationCertificateType = new NodeId(12560u, 0);
    }
    public static class VariableTypeIds
    {
        public static readonly NodeId BaseVariableType = new NodeId(62u, 0);
        public static readonly NodeId BaseDataVariableType = new NodeId(63u, 0);
        public static readonly NodeId PropertyType = new NodeId(68u, 0);
        public static readonly NodeId ServerStatusType = new NodeId(2138u, 0);
        public static readonly NodeId SubscriptionDiagnosticsType = new NodeId(2172u, 0);
    }
    public static class MethodIds
    {
        public static readonly NodeId ConditionType_ConditionRefresh = new NodeId(3875u, 0);
        public static readonly NodeId ConditionType_ConditionRefresh2 = new NodeId(12912u, 0);
        public static readonly NodeId TrustListType_AddCertificate = new NodeId(12546u, 0);
        public static readonly NodeId TrustListType_RemoveCertificate = new NodeId(12548u, 0);
    }

    /// <summary>
    /// The stack's Attributes class also maps attribute ids to browse names and data types; this
    /// stub keeps only the id constants and the two IsValid checks.
    /// </summary>
    public static class Attributes
    {
        public const uint NodeId = 1, NodeClass = 2, BrowseName = 3, DisplayName = 4, Description = 5, WriteMask = 6, UserWriteMask = 7,
            IsAbstract = 8, Symmetric = 9, InverseName = 10, ContainsNoLoops = 11, EventNotifier = 12, Value = 13, DataType = 14,
            ValueRank = 15, ArrayDimensions = 16, AccessLevel = 17, UserAccessLevel = 18, MinimumSamplingInterval = 19, Historizing = 20,
            Executable = 21, UserExecutable = 22, DataTypeDefinition = 23, RolePermissions = 24, UserRolePermissions = 25,
            AccessRestrictions = 26, AccessLevelEx = 27;
        public static bool IsValid(uint attributeId) => attributeId >= NodeId && attributeId <= AccessLevelEx;

        /// <summary>True when nodes of the class have the attribute.</summary>
        public static bool IsValid(UaBase.NodeClass nodeClass, uint attributeId)
        {
            if (attributeId >= NodeId && attributeId <= UserWriteMask || attributeId >= RolePermissions && attributeId <= AccessRestrictions) return true;
            switch (nodeClass)
            {
                case UaBase.NodeClass.Object: return attributeId == EventNotifier;
                case UaBase.NodeClass.Variable: return attributeId >= Value && attributeId <= Historizing || attributeId == AccessLevelEx;
                case UaBase.NodeClass.Method: return attributeId == Executable || attributeId == UserExecutable;
                case UaBase.NodeClass.ObjectType: return attributeId == IsAbstract;
                case UaBase.NodeClass.VariableType: return attributeId == IsAbstract || attributeId >= Value && attributeId <= ArrayDimensions;
                case UaBase.NodeClass.ReferenceType: return attributeId >= IsAbstract && attributeId <= InverseName;
                case UaBase.NodeClass.DataType: return attributeId == IsAbstract || attributeId == DataTypeDefinition;
                case UaBase.NodeClass.View: return attributeId == ContainsNoLoops || attributeId == EventNotifier;
            }
            return false;
        }
    }

    public static class AccessLevels
    {
        public const byte None = 0, CurrentRead = 1, CurrentWrite = 2, CurrentReadOrWrite = 3, HistoryRead = 4, HistoryWrite = 8,
            HistoryReadOrWrite = 12, Read = 1, SemanticChange = 16, StatusWrite = 32, TimestampWrite = 64;
    }

    public static class EventNotifiers
    {
        public const byte None = 0, SubscribeToEvents = 1, HistoryRead = 4, HistoryWrite = 8;
    }

    public static class BrowseNames
    {
        public const string EventId = "EventId", EventType = "EventType", Message = "Message", ReceiveTime = "ReceiveTime",
            Severity = "Severity", SourceName = "SourceName", SourceNode = "SourceNode", Time = "Time", LocalTime = "LocalTime",
            InputArguments = "InputArguments", OutputArguments = "OutputArguments";
    }

    public static class Namespaces
    {
        public const string OpcUa = "http://opcfoundation.org/UA/";
    }
}
