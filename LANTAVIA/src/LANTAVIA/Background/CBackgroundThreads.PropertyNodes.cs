/*
 * Publishes the properties and address details of driver objects and symbols as OPC UA variables
 * in the server's in-memory node manager. SetSymbolPhysAddressInfoNodes passes a symbol to
 * AddDriverObjectNodes, which maps each property's CLR type with GetDataTypeNodeIdFromTypeName,
 * creates missing nodes and configures them through SetPropertyAddressInfoAtVariableNode or
 * SetPropertyAddressInfoAtPropertyNode. SetSymbolTiaAddressInfoNodes reaches the latter through
 * SetSymbolChildNodeValue. The addNodesToNodeManager flag separates a build pass, which creates
 * and configures nodes, from a refresh pass, which only writes new values into existing nodes.
 * Every node identifier string is recorded in the shared m_ServerNodeList.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq.Expressions;

using System.Xml.Serialization;

using LANTAVIA.Logger;
using GalvaVan.GALSAREX;
using S7AClassLibrary;
using ServerService;

using NormeTra.UaBase;
using NormeTra.UaServer;


using DataTypeIds = NormeTra.UaBase.DataTypeIds;
using DataTypes = NormeTra.UaBase.DataTypes;

using S7AClassLibrary;

namespace LANTAVIA.Background
{
    public partial class CBackgroundThreads
    {
        #region Methods

            /// <summary>
            /// Turns every property that drvobject reports for one OPC UA category into a child
            /// variable of parentNodeId. Each node id is nodeIdBase plus "." plus the property's
            /// browse name. With addNodesToNodeManager true, a node is created if missing and then
            /// bound to a data source. With false, only the value held by an existing node's data
            /// object is replaced. Results of the helper calls are not checked, so a property that
            /// fails to bind does not change the return value.
            /// </summary>
            private bool AddDriverObjectNodes(ICSDrvClassLibrary.CICSDrvObjectBase drvobject, string driverObjectName, NodeId parentNodeId, string nodeIdBase, string category, bool addNodesToNodeManager)
            {
                // Becomes false only in the catch block; a failed GetPropertiesOfOpcUaCategory
                // call is logged but still returns true.
                bool retValue = true;

                try
                {
                    // Six parallel lists filled through ref by GetPropertiesOfOpcUaCategory; entry
                    // i of each describes the same property. Only names, descriptions and types
                    // are null-checked below, so a null browse-name, mandatory or public-attribute
                    // list throws and ends in the catch block.
                    List<string> configurationPropertyNames = null;
                    List<string> configurationBrowseNames = null;
                    List<string> configurationPropertyDescriptions = null;
                    List<Type> configurationPropertyTypes = null;
                    List<bool> configurationPropertyMandatories = null;
                    List<bool> configurationPropertyIsPublicAttributes = null;

                    string propertyDescription = string.Empty;
                    string propertyBrowseName = string.Empty;
                    NodeId configurationDataTypeNodeId = null;

                    // Store all Settings in the Service Instance Properties
                    if (drvobject.GetPropertiesOfOpcUaCategory(category, ref configurationPropertyNames, ref configurationBrowseNames, ref configurationPropertyDescriptions, ref configurationPropertyTypes,
                                                               ref configurationPropertyMandatories, ref configurationPropertyIsPublicAttributes))
                    {
                        // Add all configuration properties to the instance.
                        if ((configurationPropertyNames != null) && (configurationPropertyDescriptions != null) && (configurationPropertyTypes != null))
                        {
                            // Position in the parallel lists for the type, mandatory and public
                            // flags. It is advanced at the end of every iteration, including
                            // unsupported types, so it stays aligned with the foreach.
                            int configIndex = 0;

                            foreach (var propertyName in configurationPropertyNames)
                            {
                                // Browse name and description are found by IndexOf, which returns
                                // the first match, while type and flags use configIndex. If a name
                                // appears twice, at indexes 1 and 4, the second pass uses browse
                                // name and description from index 1 and type and flags from index
                                // 4.
                                propertyBrowseName = configurationBrowseNames[configurationPropertyNames.IndexOf(propertyName)];
                                propertyDescription = configurationPropertyDescriptions[configurationPropertyNames.IndexOf(propertyName)];

                                // Get the opc ua datatype id for the data type of the property
                                configurationDataTypeNodeId = GetDataTypeNodeIdFromTypeName(configurationPropertyTypes[configIndex].Name);

                                // A null data type means the CLR type name is not in
                                // GetDataTypeNodeIdFromTypeName's table; the property is logged
                                // and gets no node.
                                if (configurationDataTypeNodeId != null)
                                {
                                    // The identifier lives in the instance namespace, while the
                                    // browse name below uses the type namespace. Example:
                                    // nodeIdBase "Base.Sym.AddressSettings" and browse name
                                    // "Offset" give the string id
                                    // "Base.Sym.AddressSettings.Offset".
                                    NodeId acn = new NodeId(nodeIdBase + "." + propertyBrowseName, m_server.InstanceNamespaceIndex);
                                    // Recorded before any creation and in both passes, with no
                                    // Contains check, unlike SetSymbolChildNodeValue.
                                    m_ServerNodeList.Add(acn.Identifier.ToString());

                                    // Retrieve the property value
                                    var value = drvobject.GetPropertyValueIntern(propertyName);

                                    if (addNodesToNodeManager)
                                    {
                                        // A node is only created when the property is both listed
                                        // as mandatory and reported required by the driver object.
                                        // The configuration step after this block runs for acn
                                        // either way.
                                        if (configurationPropertyMandatories[configIndex] && drvobject.IsPropertyRequired(propertyName))
                                        {
                                            // A missing node is created; a node that already
                                            // exists, for example from an earlier build pass, only
                                            // gets the current value written into its existing
                                            // data object.
                                            if (m_server.NodeManager.FindInMemoryNode(acn) == null)
                                            {
                                                CreateVariableSettings variableSettings = null;

                                                // Public attributes become BaseDataVariableType
                                                // variables and the rest PropertyType properties.
                                                // Both variants are read-only, hang below
                                                // parentNodeId by HasProperty and are owned by the
                                                // parent.
                                                if (configurationPropertyIsPublicAttributes[configIndex])
                                                {
                                                    variableSettings = new CreateVariableSettings
                                                    {
                                                        ParentNodeId = parentNodeId,
                                                        ParentAsOwner = true,

                                                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                                                        RequestedNodeId = acn,
                                                        BrowseName = new QualifiedName(propertyBrowseName, m_server.TypeNamespaceIndex),
                                                        TypeDefinitionId = VariableTypeIds.BaseDataVariableType,
                                                        DataType = configurationDataTypeNodeId,
                                                        AccessLevel = AccessLevels.Read
                                                    };
                                                }
                                                else
                                                {
                                                    variableSettings = new CreateVariableSettings
                                                    {
                                                        ParentNodeId = parentNodeId,
                                                        ParentAsOwner = true,

                                                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                                                        RequestedNodeId = acn,
                                                        BrowseName = new QualifiedName(propertyBrowseName, m_server.TypeNamespaceIndex),
                                                        TypeDefinitionId = VariableTypeIds.PropertyType,
                                                        DataType = configurationDataTypeNodeId,
                                                        AccessLevel = AccessLevels.Read
                                                    };
                                                }

                                                // The result of CreateVariable is not checked; only
                                                // an exception stops the loop, through the catch
                                                // block.
                                                m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, variableSettings);
                                            }
                                            else
                                            {
                                                // Passing false makes
                                                // SetPropertyAddressInfoAtPropertyNode update the
                                                // value in the node's current data object instead of
                                                // building a new address info object. The binding
                                                // step below still runs afterwards.
                                                SetPropertyAddressInfoAtPropertyNode(acn,
                                                                                     configurationDataTypeNodeId,
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     propertyBrowseName,
                                                                                     propertyBrowseName,
                                                                                     value,
                                                                                     false);
                                            }
                                        }

                                        // Public attributes are registered as ExternalPush with a
                                        // typed zero start value; the property value read above is
                                        // not passed on this path.
                                        if (configurationPropertyIsPublicAttributes[configIndex])
                                        {
                                            // Create the Property Monitoring Object
                                            SetPropertyAddressInfoAtVariableNode(acn,
                                                                                 configurationDataTypeNodeId,
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 propertyBrowseName,
                                                                                 propertyBrowseName);
                                        }
                                        else
                                        {
                                            // Other properties are registered as ExternalPolled,
                                            // with a data source seeded from the value just read.
                                            SetPropertyAddressInfoAtPropertyNode(acn,
                                                                                 configurationDataTypeNodeId,
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 propertyBrowseName,
                                                                                 propertyBrowseName,
                                                                                 value,
                                                                                 true);
                                        }
                                    }
                                    else
                                    {
                                        // Refresh pass: no node is created and no binding is made;
                                        // only an existing data object receives the new value.
                                        SetPropertyAddressInfoAtPropertyNode(acn,
                                                                             configurationDataTypeNodeId,
                                                                             driverObjectName,
                                                                             propertyName,
                                                                             propertyBrowseName,
                                                                             propertyBrowseName,
                                                                             value,
                                                                             false);

                                    }
                                }
                                else
                                {
                                    // This case is written only to the log viewer, not to the
                                    // logger.
                                    string errorText = string.Format("S7A UA Server Thread: data type '{0}' not yet supported!'", configurationPropertyTypes[configIndex].Name);
                                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, errorText);
                                }

                                configIndex++;
                            }
                        }
                    }
                    else
                    {
                        // The error text comes from m_s7aDrv.LastErrorString, not from drvobject.
                        string errorText = string.Format("S7A UA Server Thread: S7ADRV caused an exception '{0}'", m_s7aDrv.LastErrorString);
                        parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, errorText);
                        logger.LogError(errorText);
                    }
                }
                catch (Exception e)
                {
                    // Any exception in the loop, such as a null list or a list shorter than
                    // configurationPropertyNames, abandons the remaining properties and returns
                    // false.
                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                    logger.LogException(e, e.StackTrace);
                    retValue = false;
                }

                return retValue;
            }

            /// <summary>
            /// Maps a CLR Type.Name to a data type NodeId, or null when the name is not listed. The
            /// key has no namespace, so typeof(float).Name, "Single", yields DataTypeIds.Float and
            /// typeof(int).Name, "Int32", yields DataTypeIds.Int32.
            /// </summary>
            private NodeId GetDataTypeNodeIdFromTypeName(string dataTypeName)
            {
                NodeId retValue = null;

                switch (dataTypeName)
                {
                    case "String":
                        retValue = DataTypeIds.String;
                        break;

                    case "Byte":
                        retValue = DataTypeIds.Byte;
                        break;

                    case "Int16":
                        retValue = DataTypeIds.Int16;
                        break;

                    case "UInt32":
                        retValue = DataTypeIds.UInt32;
                        break;

                    case "Int32":
                        retValue = DataTypeIds.Int32;
                        break;

                    case "Boolean":
                        retValue = DataTypeIds.Boolean;
                        break;

                    case "Single":
                        retValue = DataTypeIds.Float;
                        break;

                    // The four enum type names map to data types of the GalvaVan.GALSAREX model.
                    // ToNodeId resolves each against m_server.NamespaceUris, so the namespace
                    // index matches the server's runtime namespace table.
                    case "EBlockWriteModeNum_t":
                        retValue = GalvaVan.GALSAREX.DataTypeIds.LantaviaEnumBlockWriteMode.ToNodeId(m_server.NamespaceUris);
                        break;

                    case "ELog2FileNum_t":
                        retValue = GalvaVan.GALSAREX.DataTypeIds.LantaviaEnumDBLogging.ToNodeId(m_server.NamespaceUris);
                        break;

                    case "EMemArea_t":
                        retValue = GalvaVan.GALSAREX.DataTypeIds.LantaviaEnumMemAreasPhys.ToNodeId(m_server.NamespaceUris);
                        break;

                    case "EDataTypeNum_t":
                        retValue = GalvaVan.GALSAREX.DataTypeIds.LantaviaEnumDataTypesPhysS7.ToNodeId(m_server.NamespaceUris);
                        break;

                    // Names such as "Double", "UInt16" or "SByte" land here, and
                    // AddDriverObjectNodes logs them and skips the property.
                    default:
                        retValue = null;
                        break;
                }

                return retValue;
            }


            /// <summary>
            /// Binds nodeId to a new CS7ADrvPropertyAddressInfo whose data source starts at a typed
            /// zero value, using the ExternalPush handle type. Returns false only on an exception.
            /// An unsupported type is logged and leaves the node unbound, yet still returns true.
            /// </summary>
            private bool SetPropertyAddressInfoAtVariableNode(NodeId nodeId,
                                                              NodeId dataTypeNodeId,
                                                              string driverObjectName,
                                                              string propertyName,
                                                              string drvProperyName,
                                                              string browseName)
            {
                bool retValue = true;

                CS7ADrvPropertyAddressInfo variableAddressInfo = null;

                try
                {
                    // Only numeric identifiers are dispatched; a string, GUID or opaque identifier
                    // becomes 0 and falls to the default case.
                    uint dataTypeId = (dataTypeNodeId.Identifier is uint) ? (uint)dataTypeNodeId.Identifier : 0;

                    switch (dataTypeId)
                    {
                        // Each case builds a data source of the matching scalar type with its zero
                        // value (empty string, 0, false or 0.0f), passing false as the last
                        // argument.
                        case DataTypes.String:

                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.String, new Variant(string.Empty), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.Byte:

                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Byte, new Variant(System.Convert.ToByte(0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.UInt16:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.UInt16, new Variant(System.Convert.ToUInt16(0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.Int16:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Int16, new Variant(System.Convert.ToInt16(0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.UInt32:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.UInt32, new Variant(System.Convert.ToUInt32(0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.Int32:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Int32, new Variant(System.Convert.ToInt32(0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.Boolean:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Boolean, new Variant(System.Convert.ToBoolean(false)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        case DataTypes.Float:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Float, new Variant(System.Convert.ToSingle(0.0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;

                        // These four numeric identifiers share one branch and are exposed as Int32
                        // starting at 0.
                        case 3037:
                        case 3039:
                        case 3041:
                        case 3045:
                            variableAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAVariableDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Int32, new Variant(System.Convert.ToInt32(0)), false),
                                                                                 driverObjectName,
                                                                                 propertyName,
                                                                                 drvProperyName,
                                                                                 browseName);
                            break;


                        // Nothing is registered for this type: variableAddressInfo stays null, so
                        // the SetVariableConfiguration call below is skipped.
                        default:

                            string errorText = string.Format("SetPropertyAddressInfoAtVariableNode{0}: data type {1} not yet supported!", propertyName, dataTypeNodeId.Identifier);
                            parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, errorText);
                            logger.LogError(errorText);
                            break;
                    }


                    if(variableAddressInfo != null)
                    {
                        // The handle type here is ExternalPush, whereas
                        // SetPropertyAddressInfoAtPropertyNode registers its data sources as
                        // ExternalPolled.
                        m_server.NodeManager.SetVariableConfiguration(nodeId, NodeHandleType.ExternalPush, variableAddressInfo);
                    }
                }
                catch (Exception e)
                {
                    // A null dataTypeNodeId throws when its Identifier is read and ends here with
                    // false.
                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                    logger.LogException(e, e.StackTrace);
                    retValue = false;
                }

                return retValue;
            }


            /// <summary>
            /// Converts currentValue to the CLR type that matches dataTypeNodeId and wraps it in a
            /// Variant. With createAddressInfoObject true, it binds the node to a new polled data
            /// source holding that value. With false, it writes the value into the data object
            /// already attached to the node's Value attribute. Returns false only on an exception,
            /// including null input or a failing conversion.
            /// </summary>
            private bool SetPropertyAddressInfoAtPropertyNode(NodeId nodeId,
                                                              NodeId dataTypeNodeId,
                                                              string driverObjectName,
                                                              string propertyName,
                                                              string drvProperyName,
                                                              string browseName,
                                                              object currentValue,
                                                              bool createAddressInfoObject)
            {
                bool retValue = true;

                CS7ADrvPropertyAddressInfo propertyAddressInfo = null;

                try
                {
                    // Stays Variant.Null only in the default case.
                    Variant value = Variant.Null;

                    // Non-numeric identifiers become 0 and reach the default case, as in
                    // SetPropertyAddressInfoAtVariableNode.
                    uint dataTypeId = (dataTypeNodeId.Identifier is uint) ? (uint)dataTypeNodeId.Identifier : 0;

                    switch (dataTypeId)
                    {
                        case DataTypes.String:

                            // A null currentValue throws on GetType and returns false from the
                            // catch block. Non-string values are converted through
                            // Convert.ToString, so the Int32 12 becomes "12".
                            if (currentValue.GetType() != typeof(string))
                            {
                                currentValue = System.Convert.ToString(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.String);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.String, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.Byte:

                            // Convert raises OverflowException for values out of range, so an
                            // Int32 of 300 cannot become a Byte and the call returns false from
                            // the catch block.
                            if (currentValue.GetType() != typeof(System.Byte))
                            {
                                currentValue = System.Convert.ToByte(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Byte);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Byte, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.SByte:

                            // Same pattern: the conversion only runs when the runtime type
                            // differs, so an SByte value passes through unchanged.
                            if (currentValue.GetType() != typeof(System.SByte))
                            {
                                currentValue = System.Convert.ToSByte(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.SByte);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.SByte, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.UInt16:

                            // The conversion also rounds fractional inputs, so a Double 2.5
                            // becomes the UInt16 2 and a Double 3.5 becomes 4.
                            if (currentValue.GetType() != typeof(System.UInt16))
                            {
                                currentValue = System.Convert.ToUInt16(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.UInt16);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.UInt16, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.Int16:

                            if (currentValue.GetType() != typeof(System.Int16))
                            {
                                currentValue = System.Convert.ToInt16(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Int16);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Int16, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.UInt32:

                            // Negative inputs overflow here; an Int32 of -1 cannot become a UInt32
                            // and ends in the catch block.
                            if (currentValue.GetType() != typeof(System.UInt32))
                            {
                                currentValue = System.Convert.ToUInt32(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.UInt32);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.UInt32, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.Int32:

                            if(currentValue.GetType() != typeof(System.Int32))
                            {
                                currentValue = System.Convert.ToInt32(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Int32);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Int32, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.Boolean:

                            // Convert.ToBoolean maps any nonzero number to true and parses the
                            // strings "True" and "False" ignoring case; other strings throw
                            // FormatException.
                            if (currentValue.GetType() != typeof(System.Boolean))
                            {
                                currentValue = System.Convert.ToBoolean(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Boolean);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Boolean, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.Float:

                            // A Double input is narrowed to Single and can lose precision, so 0.1
                            // becomes the nearest float.
                            if (currentValue.GetType() != typeof(System.Single))
                            {
                                currentValue = System.Convert.ToSingle(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Float);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Float, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        case DataTypes.Double:

                            if (currentValue.GetType() != typeof(System.Double))
                            {
                                currentValue = System.Convert.ToDouble(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Double);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Double, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        // These four identifiers are stored as Int32. An enum value of the driver
                        // is converted by Convert.ToInt32 to its underlying number, so an enum
                        // member whose value is 2 is stored as 2.
                        case 3037:
                        case 3039:
                        case 3041:
                        case 3045:

                            if (currentValue.GetType() != typeof(System.Int32))
                            {
                                currentValue = System.Convert.ToInt32(currentValue);
                            }

                            value = new Variant(currentValue, NormeTra.UaBase.TypeInfo.Scalars.Int32);

                            if (createAddressInfoObject)
                            {
                                propertyAddressInfo = new CS7ADrvPropertyAddressInfo(CreateOPCUAPropertyDataSourceObject(nodeId, NormeTra.UaBase.TypeInfo.Scalars.Int32, value),
                                                                                     driverObjectName,
                                                                                     propertyName,
                                                                                     drvProperyName,
                                                                                     browseName);
                            }
                            break;

                        // Unsupported type: value stays Variant.Null and no address info is built.
                        // In the update path below, Variant.Null is still written to an existing
                        // scalar data object.
                        default:

                            string errorText = string.Format("SetPropertyAddressInfoAtVariableNode{0}: data type {1} not yet supported!", propertyName, dataTypeNodeId.Identifier);
                            parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, errorText);
                            logger.LogError(errorText);
                            break;
                    }

                    if (createAddressInfoObject)
                    {
                        if(propertyAddressInfo != null)
                        {
                            // The ExternalPolled registration attaches propertyAddressInfo to the
                            // node; the update path below reads it back from the handle's
                            // UserData.
                            m_server.NodeManager.SetVariableConfiguration(nodeId, NodeHandleType.ExternalPolled, propertyAddressInfo);
                        }
                    }
                    else
                    {
                        NodeAttributeHandle readHandle;
                        // Update path: looks up the handle of the node's Value attribute to reach
                        // the data object attached by an earlier ExternalPolled or ExternalPush
                        // registration.
                        uint ret = m_server.NodeManager.GetNodeHandle(m_server.DefaultRequestContext, nodeId, Attributes.Value, out readHandle);

                        // The status check comes first, so readHandle.UserData is only read after
                        // a Good lookup. Nodes without a CS7ADrvPropertyAddressInfo are left
                        // unchanged without any log entry.
                        if ((ret == StatusCodes.Good) && (readHandle.UserData is CS7ADrvPropertyAddressInfo))
                        {
                            var answer = ((CS7ADrvPropertyAddressInfo)readHandle.UserData).Value;

                            // Only scalar-type value objects receive the new Variant; any other
                            // value object is left as it was.
                            if(answer is CDrvPropertyValueOfScalarType)
                            {
                                ((CDrvPropertyValueOfScalarType)answer).Value = value;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                    logger.LogException(e, e.StackTrace);
                    retValue = false;
                }

                return retValue;
            }




        #endregion


        #region Helper Methods

            /// <summary>
            /// Writes one address-info child of a symbol. The child id is nodeIdStringParent plus
            /// "." plus adressInfoValueBrowseName, and the driver object name is the parent's
            /// DrvObjectName plus "." plus symbolName. The work is then handed to
            /// SetPropertyAddressInfoAtPropertyNode, which creates no node: on a build pass it
            /// binds a polled data source, on a refresh pass it updates the existing value.
            /// </summary>
            private bool SetSymbolChildNodeValue(string symbolName, string nodeIdStringParent, string adressInfoValueBrowseName, string addressInfoPropertyName, CS7ADrvProcessDataAddressInfo parentValueAddressInfoObject, NodeId dataTypeNodeId, CS7ADrvPropertyValue.EPropertyType propertyType, object currentValue, bool addNodesToNodeManager)
            {
                bool retValue = true;

                try
                {
                    string nodeIdString = "";
                    NodeId nodeId = null; 
                    NodeId parentId = new NodeId(nodeIdStringParent, m_server.InstanceNamespaceIndex);

                    // Example: parent "Base.Sym.AddressInfo" and browse name "ShMemOffset" give
                    // "Base.Sym.AddressInfo.ShMemOffset".
                    nodeIdString = nodeIdStringParent + "." + adressInfoValueBrowseName;

                    // The Contains check keeps one entry per identifier across repeated build and
                    // refresh passes.
                    if(!m_ServerNodeList.Contains(nodeIdString))
                    {
                        m_ServerNodeList.Add(nodeIdString);
                    }

                    nodeId = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);

                    // Example: DrvObjectName "Plc" and symbolName "Sym" give "Plc.Sym".
                    string drvObject = string.Format("{0}.{1}", parentValueAddressInfoObject.DrvObjectName, symbolName);

                    string browseName = adressInfoValueBrowseName;

                    string drvProperyName = addressInfoPropertyName;

                    // The flag is passed straight through as createAddressInfoObject; the result
                    // of the call is not checked, so retValue only reflects exceptions raised in
                    // this method.
                    if (addNodesToNodeManager)
                    {
                        SetPropertyAddressInfoAtPropertyNode(nodeId, dataTypeNodeId, drvObject, addressInfoPropertyName, drvProperyName, browseName, currentValue, true);
                    }
                    else
                    {
                        SetPropertyAddressInfoAtPropertyNode(nodeId, dataTypeNodeId, drvObject, addressInfoPropertyName, drvProperyName, browseName, currentValue, false);
                    }
                }
                catch (Exception e)
                {
                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                    logger.LogException(e, e.StackTrace);
                    retValue = false;
                }

                return retValue;
            }

            /// <summary>
            /// Publishes a symbol's "AddressSettings" properties below the node
            /// nodeIdBase.symbolName.AddressSettings through AddDriverObjectNodes. It times two
            /// steps: a read of the symbol's "Configuration" property values is added to
            /// configReadTicks, and the node building to nodeBuildTicks.
            /// </summary>
            private bool SetSymbolPhysAddressInfoNodes(string nodeIdBase, string symbolName, GalvaVan.GALSAREX.CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
            {
                bool retValue = true;

                string category = "";
                string nodeIdString = "";

                try
                {
                    NodeId parentId;

                    category = "AddressSettings";

                    ICSDrvClassLibrary.CICSDrvSymbol physAddressNode = addressInfoObject.SymbolInfo;

                    // Example: nodeIdBase "Base" and symbolName "Sym" give
                    // "Base.Sym.AddressSettings", the parent id and the prefix of every property
                    // node created below it.
                    nodeIdString = nodeIdBase + "." + symbolName + "." + category;
                    // Added without a Contains check, so each call appends this identifier again.
                    m_ServerNodeList.Add(nodeIdString);

                    parentId = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);

                    DateTime dtime1 = DateTime.Now;
                    // The returned values are not used here. The call is only timed into configReadTicks.
                    var dataTypesList = ((ICSDrvClassLibrary.CICSDrvObjectBase)physAddressNode).GetPropertyValues("Configuration");

                    DateTime dtime2 = DateTime.Now;

                    // The tick difference is cast to UInt32. One tick is 100 ns, so a single span
                    // above about 429 s wraps the value. The running sums in configReadTicks and nodeBuildTicks
                    // also wrap.
                    this.configReadTicks += (UInt32)(dtime2.Ticks - dtime1.Ticks);

                    // The symbol's own Name is used as the driver object name. Its result is not
                    // checked, so a failure inside does not make this method return false.
                    AddDriverObjectNodes(addressInfoObject.SymbolInfo, addressInfoObject.SymbolInfo.Name, parentId, nodeIdString, category, addNodesToNodeManager);


                    // The second span starts at dtime2, the end of the first, so it covers only
                    // the AddDriverObjectNodes call.
                    dtime1 = DateTime.Now;

                    this.nodeBuildTicks += (UInt32)(dtime1.Ticks - dtime2.Ticks);
                }

                catch (Exception e)
                {
                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                    logger.LogException(e, e.StackTrace);
                    retValue = false;
                }

                return retValue;
            }


            /// <summary>
            /// Publishes a symbol's fixed address details as UInt32 children below
            /// nodeIdBase.symbolName.AddressInfo. ShMemOffset and DBLoadIndex are always written;
            /// BitNo is written only for bit symbols with bit-number addressing, and Length only
            /// for strings. Every child goes through SetSymbolChildNodeValue with the same
            /// addNodesToNodeManager flag.
            /// </summary>
            private bool SetSymbolTiaAddressInfoNodes(string nodeIdBase, string symbolName, GalvaVan.GALSAREX.CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
            {
                bool retValue = true;

                string category = "";

                try
                {
                    ICSDrvClassLibrary.CICSDrvSymbol symbol = addressInfoObject.SymbolInfo;

                    category = "AddressInfo";

                    // Example: nodeIdBase "Base" and symbolName "Sym" give "Base.Sym.AddressInfo",
                    // the parent part of each child id.
                    var symbolEntryNodeIdString = nodeIdBase + "." + symbolName + "." + category;
                    m_ServerNodeList.Add(symbolEntryNodeIdString);


                    #region Fill the Node-Manager

                    #region Symbol Name

                    // GetPropertyName receives a lambda reading the same member whose value is
                    // passed next, so the name given to the driver and the value sent stay paired.
                    string propertyName = ICSDrvClassLibrary.CICSDrvObjectBase.GetPropertyName<uint>(() => addressInfoObject.SymbolInfo.TiaShMemOffset);
                    // DataTypeIds.UInt32 has a numeric identifier, so
                    // SetPropertyAddressInfoAtPropertyNode takes its UInt32 branch, and a value
                    // that is already a uint needs no conversion.
                    SetSymbolChildNodeValue(symbolName, symbolEntryNodeIdString, "ShMemOffset", propertyName, addressInfoObject, DataTypeIds.UInt32, CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbol.TiaShMemOffset, addNodesToNodeManager);

                    propertyName = ICSDrvClassLibrary.CICSDrvObjectBase.GetPropertyName<uint>(() => addressInfoObject.SymbolInfo.TiaBlockInitIndex);
                    SetSymbolChildNodeValue(symbolName, symbolEntryNodeIdString, "DBLoadIndex", propertyName, addressInfoObject, DataTypeIds.UInt32, CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbol.TiaBlockInitIndex, addNodesToNodeManager);

                    // Both conditions must hold; a bit symbol addressed another way gets no BitNo
                    // child.
                    if ((addressInfoObject.SymbolInfo.DataTypeEnum == ICSDrvClassLibrary.CICSDrv.EDataTypeNum_t.DT_BIT) && (addressInfoObject.SymbolInfo.AddressType == ICSDrvClassLibrary.EAddressType.bitNum))
                    {
                        propertyName = ICSDrvClassLibrary.CICSDrvObjectBase.GetPropertyName<uint>(() => addressInfoObject.SymbolInfo.BitNo);
                        SetSymbolChildNodeValue(symbolName, symbolEntryNodeIdString, "BitNo", propertyName, addressInfoObject, DataTypeIds.UInt32, CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbol.BitNo, addNodesToNodeManager);
                    }

                    // The string length child exists only for string symbols; other data types
                    // skip it.
                    if (addressInfoObject.SymbolInfo.DataTypeEnum == ICSDrvClassLibrary.CICSDrv.EDataTypeNum_t.DT_STRING)
                    {
                        propertyName = ICSDrvClassLibrary.CICSDrvObjectBase.GetPropertyName<uint>(() => addressInfoObject.SymbolInfo.StringLen);
                        SetSymbolChildNodeValue(symbolName, symbolEntryNodeIdString, "Length", propertyName, addressInfoObject, DataTypeIds.UInt32, CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbol.StringLen, addNodesToNodeManager);
                    }
                    #endregion // Symbol Name

                    #endregion // Fill the Node-Manager

                }
                catch (Exception e)
                {
                    // An exception here stops the remaining children, so a failure after
                    // ShMemOffset leaves DBLoadIndex, BitNo and Length unwritten, and the method
                    // returns false.
                    parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                    logger.LogException(e, e.StackTrace);
                    retValue = false;
                }

                return retValue;
            }

        #endregion
    }
}
