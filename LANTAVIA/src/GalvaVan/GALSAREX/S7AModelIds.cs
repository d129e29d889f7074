using System;
using NormeTra.UaBase;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Namespace URIs of the S7A information model (S7AModel.NodeSet2.xml) and of the service's
    /// instance nodes.
    /// </summary>
    public static class Namespaces
    {
        public const string S7ATypes = "urn:galvavan:s7a:types";
        public const string S7AInstances = "urn:galvavan:s7a:instances";
    }

    /// <summary>
    /// Object types of the S7A information model named by the service code.
    /// </summary>
    public static class ObjectTypeIds
    {
        public static readonly ExpandedNodeId LantaviaServerType = new ExpandedNodeId(1002u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaLogEventType = new ExpandedNodeId(1003u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaDeviceRedundancyInfoType = new ExpandedNodeId(1032u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaS7aDeviceBackupSettingsS7400H = new ExpandedNodeId(1033u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaS7aDeviceSubNetType = new ExpandedNodeId(1034u, Namespaces.S7ATypes);
        // data blocks of TIA channels are created with the general data block type 1037
        public static readonly ExpandedNodeId LantaviaDataBlockType_TIA = new ExpandedNodeId(1037u, Namespaces.S7ATypes);
    }

    /// <summary>
    /// Enumerated data types of the S7A information model.
    /// </summary>
    public static class DataTypeIds
    {
        public static readonly ExpandedNodeId LantaviaEnumBlockWriteMode = new ExpandedNodeId(3037u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaEnumDBLogging = new ExpandedNodeId(3039u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaEnumMemAreasPhys = new ExpandedNodeId(3041u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId LantaviaEnumDataTypesPhysS7 = new ExpandedNodeId(3045u, Namespaces.S7ATypes);
        public static readonly ExpandedNodeId IcsDrvPropValueDataType = new ExpandedNodeId(3050u, Namespaces.S7ATypes);
    }

    /// <summary>
    /// Numeric ids (type namespace) of the symbol object types, by value kind and address type.
    /// </summary>
    public static class UI_TYPES
    {
        public const uint ICSR_S7A_PD_STD_BOOLEAN = 1060;
        public const uint ICSR_S7A_PD_OPT_BOOLEAN = 1061;
        public const uint ICSR_S7A_PD_STD_BOOL_ARRAY = 1062;
        public const uint ICSR_S7A_PD_OPT_BOOL_ARRAY = 1063;
        public const uint ICSR_S7A_PD_STD_STRING = 1064;
        public const uint ICSR_S7A_PD_OPT_STRING = 1065;
        public const uint ICSR_S7A_PD_STD_BASETYPE = 1066;
        public const uint ICSR_S7A_PD_OPT_BASETYPE = 1067;
        public const uint ICSR_S7A_PD_STD_BT_ARRAY = 1068;
        public const uint ICSR_S7A_PD_OPT_BT_ARRAY = 1069;
        public const uint ICSR_S7A_PD_HIERACHY_TOP = 1070;
    }
}
