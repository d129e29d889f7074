/*
 * Keeps the OPC UA address space of the background server in step with the driver's symbols, data
 * blocks, devices and channels. Node IDs are dotted path strings in the instance namespace, and
 * browse names live in the type namespace. The per-symbol setters build signal-conditioning, DBNo,
 * ArraySize and StringOption nodes. With addNodesToNodeManager true they create nodes, most of
 * them only when FindInMemoryNode does not already return one, and they pass values on through
 * SetSymbolChildNodeValue. ReloadConfigFromBGS tears down and rebuilds the whole tree, while
 * AddNewNodes and RemoveOldNodes apply a list of changed ID strings by finding the driver object
 * named after a "Symbols", "DataBlocks", "Devices" or "Channels" segment. Every method catches its
 * own exceptions, writes to the log viewer and the logger, and reports failure through its return
 * value.
 */
namespace LANTAVIA.Background
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using ICSDrvClassLibrary;
    using ICSOPCUAClassLibrary;
    using ICSSharedClassLibrary;
    using S7AClassLibrary;
    using GalvaVan.GALSAREX;
    using NormeTra.UaBase;
    using NormeTra.UaServer;
    using DataTypeIds = NormeTra.UaBase.DataTypeIds;

    using LANTAVIA.Logger;

    public partial class CBackgroundThreads
    {        
        /// <summary>
        /// Set the Nodes of Symbol signal conditions
        /// </summary>
        private bool SetSymbolSignalCondNodes(string nodeIdBase, string symbolName, CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
        {
            // Builds or refreshes the "SignalConditioning" children of one symbol: Name and
            // Description always, EGU_Min/EGU_Max and RawMin/RawMax only when the symbol's
            // parameter set calls for them. In the adding pass, nodes that no longer fit the
            // parameter set are deleted. Returns true unless an exception was caught, including
            // when the property query fails or no signal-conditioning entry matches.
            bool retVal = true;

            try
            {
                // These lists are filled by GetPropertiesOfOpcUaCategory through ref; itemNames
                // and rdSettingNames are read as parallel lists, with the index of a read-setting
                // name selecting its item name.
                CICSDrvSymbol symbolObject = addressInfoObject.SymbolInfo;
                List<string> itemNames = null;
                List<string> dispNames = null;
                List<string> rdSettingNames = null;
                List<Type> rdSettingTypes = null;
                List<bool> mandatoryProps = null;
                List<bool> simTypeProps = null;

                string fieldName = String.Empty;
                string lastChangeName = String.Empty;

                // Deletions are only collected here and run after both the EGU and the raw checks,
                // so no node is removed while the lookups for this symbol are still in progress.
                List<NodeId> nodesToDelete = new List<NodeId>();

                // If the "SigCond" category query returns false, no node is touched and the method
                // still returns true.
                if(symbolObject.GetPropertiesOfOpcUaCategory(
                    "SigCond",
                    ref itemNames,
                    ref dispNames,
                    ref rdSettingNames,
                    ref rdSettingTypes,
                    ref mandatoryProps,
                    ref simTypeProps) == true)
                {
                    // Only the three lists used below are checked; dispNames, mandatoryProps and
                    // simTypeProps are not read in this method.
                    if((itemNames != null) && (rdSettingNames != null) && (rdSettingTypes != null))
                    {
                        CreateVariableSettings vSetting = null;

                        NodeId symbolNodeId = new NodeId(nodeIdBase + "." + symbolName, m_server.InstanceNamespaceIndex);

                        string childNodeIdString = nodeIdBase + "." + symbolName + ".SignalConditioning";
                        // The Contains check keeps the SignalConditioning path in m_ServerNodeList
                        // at most once, even when this method runs again for the same symbol.
                        if (m_ServerNodeList.Contains(childNodeIdString) == false)
                            m_ServerNodeList.Add(childNodeIdString);
                        NodeId childNodeIDToHold = new NodeId(childNodeIdString, m_server.InstanceNamespaceIndex);

                        // Matches the symbol's SigCond id against m_signalCondList; with no match
                        // the entry is null and the whole block below is skipped, so nothing is
                        // set and nodesToDelete stays empty.
                        CSigCondEntry sigCondEntry = m_signalCondList.FirstOrDefault(X => X.SigCondId == addressInfoObject.SymbolInfo.SigCond);

                        // An entry with a negative SigCondId is handled the same as no entry at
                        // all.
                        if (sigCondEntry != null && sigCondEntry.SigCondId >= 0)
                        {
                            fieldName = "Name";
                            // Name and Description come from the signal-conditioning entry, not
                            // from the symbol, so they are passed with the sigCondProp type and
                            // use the field name itself as the change name.
                            SetSymbolChildNodeValue(symbolName, childNodeIdString, fieldName, fieldName, addressInfoObject, DataTypeIds.String, CS7ADrvPropertyValue.EPropertyType.sigCondProp, sigCondEntry.SigCondName, addNodesToNodeManager);

                            fieldName = "Description";
                            SetSymbolChildNodeValue(symbolName, childNodeIdString, fieldName, fieldName, addressInfoObject, DataTypeIds.String, CS7ADrvPropertyValue.EPropertyType.sigCondProp, sigCondEntry.SigCondDescription, addNodesToNodeManager);

                            fieldName = "EGU_Min";

                            // Both EGU nodes are looked up before the branch, because the create
                            // branch needs to know whether they are missing and the else branch
                            // needs to know whether they exist and must be deleted.
                            NodeId propertyNodeId = new NodeId(childNodeIdString + "." + fieldName, m_server.InstanceNamespaceIndex);
                            InstanceNode testNode = m_server.NodeManager.FindInMemoryNode(propertyNodeId) as InstanceNode;

                            fieldName = "EGU_Max";
                            NodeId propertyNodeId2 = new NodeId(childNodeIdString + "." + fieldName, m_server.InstanceNamespaceIndex);
                            InstanceNode testNode2 = m_server.NodeManager.FindInMemoryNode(propertyNodeId2) as InstanceNode;

                            // The EGU pair belongs to the default set and to the
                            // raw-and-engineering-points set; for example, a symbol whose entry
                            // has any other ParamSetId gets no EGU nodes, and in the adding pass
                            // existing ones are deleted.
                            if (sigCondEntry.ParamSetId == CSigCondEntry.EParamSetId.PAR_SET_DEFAULT ||
                                sigCondEntry.ParamSetId == CSigCondEntry.EParamSetId.PAR_SET_RAW_AND_ENG_POINTS)
                            {
                                fieldName = "EGU_Min";

                                // A node is created only in the adding pass and only if it is
                                // missing, so a repeated adding call for the same symbol does not
                                // create a second EGU_Min.
                                if (addNodesToNodeManager == true && testNode == null)
                                {
                                    vSetting = new CreateVariableSettings
                                    {
                                        ParentNodeId = childNodeIDToHold,
                                        ParentAsOwner = true,
                                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                                        RequestedNodeId = propertyNodeId,
                                        BrowseName = new QualifiedName(fieldName, m_server.TypeNamespaceIndex),
                                        TypeDefinitionId = VariableTypeIds.PropertyType,
                                        DataType = DataTypeIds.Double,
                                        AccessLevel = AccessLevels.CurrentRead
                                    };
                                    m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                                }
    
                                // rdSettingNames must contain "EGU_Min"; otherwise IndexOf yields
                                // -1, the indexer throws, and the catch block makes the method
                                // return false.
                                lastChangeName = itemNames[rdSettingNames.IndexOf(fieldName)];

                                // Unlike node creation, this value write runs in both modes;
                                // addNodesToNodeManager is passed on so SetSymbolChildNodeValue
                                // can tell the two apart.
                                SetSymbolChildNodeValue(symbolName, childNodeIdString, fieldName, lastChangeName, addressInfoObject, DataTypeIds.Double, 
                                    CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbolObject.EGUMin, addNodesToNodeManager);

                                fieldName = "EGU_Max";
                                
                                // Same rule as for EGU_Min: create only in the adding pass when
                                // the lookup above found nothing.
                                if (addNodesToNodeManager == true && testNode2 == null)
                                {
                                    vSetting = new CreateVariableSettings
                                    {
                                        ParentNodeId = childNodeIDToHold,
                                        ParentAsOwner = true,
                                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                                        RequestedNodeId = propertyNodeId2,
                                        BrowseName = new QualifiedName(fieldName, m_server.TypeNamespaceIndex),
                                        TypeDefinitionId = VariableTypeIds.PropertyType,
                                        DataType = DataTypeIds.Double,
                                        AccessLevel = AccessLevels.CurrentRead
                                    };
                                    m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                                }

                                // The item name for EGU_Max is found by its position in
                                // rdSettingNames, in the same way as for EGU_Min.
                                lastChangeName = itemNames[rdSettingNames.IndexOf(fieldName)];

                                SetSymbolChildNodeValue(symbolName, childNodeIdString, fieldName, lastChangeName, addressInfoObject, DataTypeIds.Double,
                                    CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbolObject.EGUMax, addNodesToNodeManager);
                            }
                            else
                            {
                                // Outside the adding pass, nodes that do not fit the parameter set
                                // are left in place.
                                if (addNodesToNodeManager == true)
                                {
                                    if (testNode != null)
                                        nodesToDelete.Add(propertyNodeId);
                                    if (testNode2 != null)
                                        nodesToDelete.Add(propertyNodeId2);
                                }
                            }

                            fieldName = "RawMin";

                            // RawMin and RawMax are looked up up front for the same reason as the
                            // EGU pair: both the create branch and the delete branch depend on
                            // whether they already exist.
                            NodeId propertyNodeId3 = new NodeId(childNodeIdString + "." + fieldName, m_server.InstanceNamespaceIndex);
                            InstanceNode testNode3 = m_server.NodeManager.FindInMemoryNode(propertyNodeId3) as InstanceNode;

                            fieldName = "RawMax";

                            NodeId propertyNodeId4 = new NodeId(childNodeIdString + "." + fieldName, m_server.InstanceNamespaceIndex);
                            InstanceNode testNode4 = m_server.NodeManager.FindInMemoryNode(propertyNodeId4) as InstanceNode;

                            // The raw pair exists only for the raw-and-engineering-points set, so
                            // a default-set symbol has EGU nodes but no raw nodes.
                            if (sigCondEntry.ParamSetId == CSigCondEntry.EParamSetId.PAR_SET_RAW_AND_ENG_POINTS)
                            {
                                fieldName = "RawMin";

                                // The raw values are written only in the adding pass; outside it,
                                // this block leaves RawMin and RawMax untouched.
                                if (addNodesToNodeManager == true)
                                {
                                    if (testNode3 == null)
                                    {
                                        vSetting = new CreateVariableSettings
                                        {
                                            ParentNodeId = childNodeIDToHold,
                                            ParentAsOwner = true,
                                            ReferenceTypeId = ReferenceTypeIds.HasProperty,
                                            RequestedNodeId = propertyNodeId3,
                                            BrowseName = new QualifiedName(fieldName, m_server.TypeNamespaceIndex),
                                            TypeDefinitionId = VariableTypeIds.PropertyType,
                                            DataType = DataTypeIds.Double,
                                            AccessLevel = AccessLevels.CurrentRead
                                        };
                                        m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                                    }

                                    lastChangeName = itemNames[rdSettingNames.IndexOf(fieldName)];

                                    // RawMin carries HwoParam1 of the symbol, and RawMax below
                                    // carries HwoParam2.
                                    SetSymbolChildNodeValue(symbolName, childNodeIdString, fieldName, lastChangeName, addressInfoObject, DataTypeIds.Double, 
                                        CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbolObject.HwoParam1, addNodesToNodeManager);

                                    fieldName = "RawMax";
                                    
                                    // The outer block already requires the adding pass, so here
                                    // only the missing-node test decides whether RawMax is
                                    // created.
                                    if (addNodesToNodeManager == true && testNode4 == null)
                                    {
                                        vSetting = new CreateVariableSettings
                                        {
                                            ParentNodeId = childNodeIDToHold,
                                            ParentAsOwner = true,
                                            ReferenceTypeId = ReferenceTypeIds.HasProperty,
                                            RequestedNodeId = propertyNodeId4,
                                            BrowseName = new QualifiedName(fieldName, m_server.TypeNamespaceIndex),
                                            TypeDefinitionId = VariableTypeIds.PropertyType,
                                            DataType = DataTypeIds.Double,
                                            AccessLevel = AccessLevels.CurrentRead
                                        };
                                        m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                                    }

                                    // As for the other fields, "RawMax" must be in rdSettingNames,
                                    // or the lookup throws and the method returns false.
                                    lastChangeName = itemNames[rdSettingNames.IndexOf(fieldName)];

                                    SetSymbolChildNodeValue(symbolName, childNodeIdString, fieldName, lastChangeName, addressInfoObject, DataTypeIds.Double, 
                                        CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbolObject.HwoParam2, addNodesToNodeManager);
                                }
                            }
                            else
                            {
                                // In the adding pass, raw nodes left over from an earlier
                                // raw-and-engineering-points configuration are queued for removal.
                                if (addNodesToNodeManager == true)
                                {
                                    if (testNode3 != null)
                                        nodesToDelete.Add(propertyNodeId3);
                                    if (testNode4 != null)
                                        nodesToDelete.Add(propertyNodeId4);
                                }
                            }
                        }

                        // Deletion runs only in the adding pass; for a default-set symbol, for
                        // example, this removes any RawMin and RawMax but keeps EGU_Min and
                        // EGU_Max.
                        if (addNodesToNodeManager == true)
                        {
                            foreach (var node in nodesToDelete)
                            {
                                m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, node, true);
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {
                // Any exception, such as a failed name lookup or a node manager error, ends the
                // method here with false, and no further nodes for this symbol are set.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Sets the DBNo node of a symbol
        /// </summary>
        private bool SetSymbolDBNoNode(string nodeIdBase, string symbolName, CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
        {
            // Creates and fills the DBNo variable below "<base>.<symbol>.AddressInfo"; with
            // addNodesToNodeManager false the method does nothing and returns true.
            bool retVal = true;

            try
            {
                // The parent AddressInfo node is only referenced here and must already exist for
                // the new variable to be attached to it.
                NodeId addrInfoNodeId = new NodeId(nodeIdBase + "." + symbolName + ".AddressInfo", m_server.InstanceNamespaceIndex);

                string childNodeIdString = nodeIdBase + "." + symbolName + ".AddressInfo.DBNo";
                NodeId childNodeId = new NodeId(childNodeIdString, m_server.InstanceNamespaceIndex);
                CICSDrvSymbol symbolObject = addressInfoObject.SymbolInfo;

                if (addNodesToNodeManager == true)
                {
                    // The existence check lets this run again for a symbol without creating a
                    // second DBNo node.
                    if (m_server.NodeManager.FindInMemoryNode(childNodeId) == null)
                    {
                        var vSetting = new CreateVariableSettings
                        {
                            ParentNodeId = addrInfoNodeId,
                            ParentAsOwner = true,
                            ReferenceTypeId = ReferenceTypeIds.HasProperty,
                            RequestedNodeId = childNodeId,
                            BrowseName = new QualifiedName("DBNo", m_server.TypeNamespaceIndex),
                            TypeDefinitionId = VariableTypeIds.BaseDataVariableType,
                            DataType = DataTypeIds.UInt16,
                            AccessLevel = AccessLevels.CurrentRead
                        };
                        m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                    }

                    // Set node to current data
                    string lastChangeName = ICSDrvClassLibrary.CICSDrvObjectBase.GetPropertyName<uint>(() => addressInfoObject.SymbolInfo.DBNo); 
                    // The change name comes from GetPropertyName on the DBNo property expression,
                    // not from the item-name lists used for signal conditioning.
                    SetSymbolChildNodeValue(symbolName, childNodeIdString, "DBNo", lastChangeName, addressInfoObject, DataTypeIds.UInt32, CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbolObject.DBNo, addNodesToNodeManager);
                }

            }
            catch (Exception err)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Sets the ArraySize node of a symbol
        /// </summary>
        private bool SetSymbolArraySizeNode(string nodeIdBase, string symbolName, CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
        {
            // Creates the ArraySize variable below the symbol's AddressInfo node if it is missing,
            // then writes the symbol's ArraySize in both modes.
            bool retVal = true;

            try
            {
                string addrInfoNodeIdString = nodeIdBase + "." + symbolName + ".AddressInfo";
                NodeId addrInfoNodeId = new NodeId(addrInfoNodeIdString, m_server.InstanceNamespaceIndex);

                string childNodeIdString = addrInfoNodeIdString + ".ArraySize";
                // The path is appended on every call, in both modes and whether or not the node
                // already exists.
                m_ServerNodeList.Add(childNodeIdString);
                NodeId childNodeId = new NodeId(childNodeIdString, m_server.InstanceNamespaceIndex);

                CICSDrvSymbol symbolObject = addressInfoObject.SymbolInfo;

                // Creation needs both the adding pass and a missing node, so repeated calls reuse
                // the existing ArraySize node.
                if (addNodesToNodeManager == true && m_server.NodeManager.FindInMemoryNode(childNodeId) == null)
                {
                    var vSetting = new CreateVariableSettings
                    {
                        ParentNodeId = addrInfoNodeId,
                        ParentAsOwner = true,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        RequestedNodeId = childNodeId,
                        BrowseName = new QualifiedName("ArraySize", m_server.TypeNamespaceIndex),
                        TypeDefinitionId = VariableTypeIds.BaseDataVariableType,
                        DataType = DataTypeIds.UInt16,
                        AccessLevel = AccessLevels.CurrentRead
                    };
                    m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                }

                // Set node to current data
                string lastChangeName = ICSDrvClassLibrary.CICSDrvObjectBase.GetPropertyName<uint>(() => addressInfoObject.SymbolInfo.ArraySize);
                // This write runs even when addNodesToNodeManager is false, so it is the update
                // path for ArraySize.
                SetSymbolChildNodeValue(symbolName, childNodeIdString, "ArraySize", lastChangeName, addressInfoObject, DataTypeIds.UInt32, CS7ADrvPropertyValue.EPropertyType.driverObjectProp, symbolObject.ArraySize, addNodesToNodeManager);
            }
            catch (Exception err)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Adds the StringOption node of a symbol
        /// </summary>
        private bool AddSymbolStringOptionNode(string nodeIdBase, string symbolName, uint hwOption, bool addNodesToNodeManager)
        {
            // Adds a StringOption property directly below the symbol node, not below AddressInfo,
            // and sets its default value to the name of the HWO entry whose id equals hwOption.
            bool retVal = true;

            try
            {
                NodeId symbolNodeId = new NodeId(nodeIdBase + "." + symbolName, m_server.InstanceNamespaceIndex);

                string childNodeIdString = nodeIdBase + "." + symbolName + ".StringOption";
                // The path is recorded in both modes, even though the node itself is only created
                // in the adding pass.
                m_ServerNodeList.Add(childNodeIdString);
                NodeId childNodeId = new NodeId(childNodeIdString, m_server.InstanceNamespaceIndex);

                if (addNodesToNodeManager == true)
                {
                    // Unlike the other setters, there is no FindInMemoryNode check here, so each
                    // adding call requests the same node ID again.
                    var vSetting = new CreateVariableSettings
                    {
                        ParentNodeId = symbolNodeId,
                        ParentAsOwner = true,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        RequestedNodeId = childNodeId,
                        BrowseName = new QualifiedName("StringOption", m_server.TypeNamespaceIndex),
                        TypeDefinitionId = VariableTypeIds.BaseVariableType,
                        DataType = DataTypeIds.String,
                        AccessLevel = AccessLevels.CurrentRead
                    };
                    m_server.NodeManager.CreateVariable(m_server.DefaultRequestContext, vSetting);
                    // Finds the first HWO entry with HwoId equal to hwOption; for example,
                    // hwOption 3 matches only an entry whose HwoId is 3.
                    CHwoEntry hwoObject = m_hwoList.Find(X => X.HwoId == hwOption);
                    // With no matching entry, the node is left without a default value and the
                    // method still returns true.
                    if (hwoObject != null)
                        m_server.NodeManager.SetVariableDefaultValue(childNodeId, new Variant(hwoObject.HwoName));
                }
            }
            catch (Exception err)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
                retVal = false;
            }

            return retVal;
        }


        /// <summary>
        /// Performs a reinitialization of the server.
        /// </summary>
        private bool ReloadConfigFromBGS(string nodeIdStringServer)
        {
            // Rebuilds the whole server tree: it drops the recorded node paths, ends all sessions,
            // deletes the S7A-Server object with its subtree, and creates it again before adding
            // methods, server nodes and channel nodes.
            bool retVal = true;
            try
            {
                // The recorded paths are cleared first, because the rebuild below records every
                // path again.
                this.m_ServerNodeList.Clear();

                // Sessions are shut down before the tree is deleted, so no client keeps working
                // against nodes that are about to disappear.
                m_server.SessionManager.Shutdown();

                NodeId typeDefinitionId = new NodeId(1002u, m_server.TypeNamespaceIndex);
                // Deleting the server object takes its child nodes with it, which makes room for
                // the same node IDs to be requested again below.
                m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, m_opcServerNodeID, true);

                // The driver-object lookup is emptied as well, so AddNewNodes cannot resolve names
                // that belonged to the old tree.
                this.m_DrvObjectDict.Clear();

                //Service creates an object with the name S7A-Server and the server NodeId
                CreateObjectSettings nodeSetting3 = new CreateObjectSettings
                {
                    ParentNodeId = ObjectIds.ObjectsFolder,
                    ReferenceTypeId = ReferenceTypeIds.Organizes,
                    RequestedNodeId = m_opcServerNodeID,
                    BrowseName = new QualifiedName("S7A-Server", m_server.InstanceNamespaceIndex),
                    TypeDefinitionId = typeDefinitionId,
                    NotifierParent = ObjectIds.Server
                };
                // The object keeps the same node ID, m_opcServerNodeID, and m_ServerNode is
                // updated to the newly created node.
                m_ServerNode = m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, nodeSetting3);


                //Add node that have to exist onnly once, to DrivereObject-Node
                AddServerMethodes();

                // Channel nodes are added only after the server nodes succeed.
                bool retState = AddServerNodes("S7A-Server", "S7A-Server", true);

                if (retState == true)
                {
                    // The return value reflects only the AddServerNodes result and exceptions;
                    // this step decides only whether the completion message is logged.
                    retState = AddChannelNodes("S7A-Server", true);

                    if (retState == true)
                    {
                        string logStr = "S7A UA Server Thread: Reload completed";
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, logStr);
                        logger.LogInformation(logStr);
                    }
                }
                else
                {
                    string logStr = "S7A UA Server Thread: Reload: Failed to add server nodes!";
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, logStr);
                    logger.LogError(logStr);

                    // The server object and its methods have already been created at this point,
                    // so a failed reload leaves a partly rebuilt tree.
                    retVal = false;
                }
            }
            catch (Exception err)
            {
                // An exception anywhere in the sequence, including during session shutdown or
                // deletion, stops the reload and returns false.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception in Reload!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        
        /// <summary>
        /// Adds new Nodes to Nodemanager
        /// </summary>
        /// <param name="nodeIDsToAdd">List of NodeIDs to Add</param>
        private int AddNewNodes(IEnumerable<string> nodeIDsToAdd)
        {
            // Builds the nodes for a list of new node ID strings. For each ID it finds the owning
            // driver object and builds that object's whole subtree once. retVal is never changed,
            // so the result is 0 on every path, including after an exception.
            int retVal = 0;
            try
            {
                // Works on a copy, so the caller's sequence is enumerated once and is not modified
                // by the filtering below.
                List<string> itemsToAdd = nodeIDsToAdd.ToList();
                
                string[] stringIdArray = null;
                int position = -1;
                int driverObjectReletatedPosition = -1;
                string driverObjectName = "";
                string driverObjectType = "";
                NodeId driverObjectNodeId;
                CICSDrvObjectBase drvObject = null;

                // Each pass removes at least the current item, so the loop always ends; it can
                // also end early through an exception.
                while (itemsToAdd.Count() > 0)
                {
                    string currentItem = itemsToAdd.First();
                    // The segments are the parts of the dotted ID; for example,
                    // "S7A-Server.Channels.Ch1.Devices.Dev1" splits into five segments.
                    stringIdArray = currentItem.Split('.');
                    position = -1;
                    var checkStringIdArray = stringIdArray.Reverse();
                    // The keywords are tried from the symbol level up to the channel level, so an
                    // ID holding both "Devices" and "Symbols" is handled as a symbol.
                    if (checkStringIdArray.Contains("Symbols"))
                    {
                        // Nodeid = symbol level
                        position = Array.IndexOf(stringIdArray, "Symbols");
                        if (position != -1)
                        {
                            //MyNodeId = "****.Symbols.Symbol-Name"
                            driverObjectReletatedPosition = position + 1;
                            // The segment just before "Symbols" is used as the object type; for
                            // "S.Channels.C1.Devices.D1.Symbols.T.DBNo", position is 5, the type
                            // is "D1", the symbol is "T" and the lookup key is "D1.T".
                            driverObjectType = stringIdArray[driverObjectReletatedPosition - 2];
                            string symbolName = stringIdArray[driverObjectReletatedPosition];
                            driverObjectName = $"{driverObjectType}.{symbolName}";
                            
                            // Truncating after the keyword turns the array into the parent path,
                            // "S.Channels.C1.Devices.D1.Symbols" in that example, which becomes
                            // the parent node ID.
                            Array.Resize(ref stringIdArray, position + 1);
                            // If the key is not in m_DrvObjectDict, drvObject is null and no node
                            // is built, but the item and its descendants are still removed from
                            // the list below.
                            m_DrvObjectDict.TryGetValue(driverObjectName, out drvObject);
                            if (drvObject != null)
                            {
                                driverObjectNodeId = new NodeId(String.Join(".", stringIdArray), m_server.InstanceNamespaceIndex);
                                // The driver object's handle is passed as an unsigned value,
                                // together with the type segment and the symbol name.
                                AddSingleFlatPhysicalSymbolNode(driverObjectType, driverObjectNodeId, (uint)drvObject.Handle, symbolName, true);
                            }
                            // The path up to the symbol name is used for filtering, so the entries
                            // for all properties of this symbol are dropped together.
                            driverObjectName = symbolName;
                        }
                    }
                    else if (checkStringIdArray.Contains("DataBlocks"))
                    {
                        // Nodeid = DataBlock level
                        position = Array.IndexOf(stringIdArray, "DataBlocks");
                        if (position != -1)
                        {
                            //MyNodeId = "****.DataBlocks.DataBlockName"
                            driverObjectReletatedPosition = position + 1;

                            // At data block, device and channel level, the lookup key is only the
                            // segment after the keyword, with no type prefix.
                            driverObjectName = stringIdArray[driverObjectReletatedPosition];
                            Array.Resize(ref stringIdArray, position + 1);
                            m_DrvObjectDict.TryGetValue(driverObjectName, out drvObject);
                            if (drvObject != null)
                            {
                                driverObjectNodeId = new NodeId(String.Join(".", stringIdArray), m_server.InstanceNamespaceIndex);
                                // The dictionary entry is cast to CICSDrvDataBlock; if it is
                                // another kind of object, the cast throws and ends the whole pass.
                                AddNodesOfSingleDataBlock(driverObjectNodeId, (CICSDrvDataBlock)drvObject, true);
                            }
                        }
                    }
                    else if (checkStringIdArray.Contains("Devices"))
                    {
                        // Nodeid = Device level
                        position = Array.IndexOf(stringIdArray, "Devices");
                        if (position != -1)
                        {
                            //MyNodeId = "ICSDrv.Devices.Device Name"
                            driverObjectReletatedPosition = position + 1;

                            driverObjectName = stringIdArray[driverObjectReletatedPosition];
                            Array.Resize(ref stringIdArray, position + 1);
                            m_DrvObjectDict.TryGetValue(driverObjectName, out drvObject);
                            if (drvObject != null)
                            {
                                driverObjectNodeId = new NodeId(String.Join(".", stringIdArray), m_server.InstanceNamespaceIndex);
                                // As at the data block level, a dictionary entry of the wrong kind
                                // throws here and stops all remaining additions.
                                AddNodesOfSingleDevice(driverObjectNodeId, (CICSDrvDevice)drvObject, true);
                            }
                        }
                    }
                    else if (checkStringIdArray.Contains("Channels"))
                    {
                        // Nodeid = Channel level
                        position = Array.IndexOf(stringIdArray, "Channels");
                        if (position != -1)
                        {
                            //MyNodeId = "ICSDrv.Channels.Channel-Name"
                            driverObjectReletatedPosition = position + 1;

                            driverObjectName = stringIdArray[driverObjectReletatedPosition];
                            Array.Resize(ref stringIdArray, position + 1);
                            m_DrvObjectDict.TryGetValue(driverObjectName, out drvObject);
                            if (drvObject != null)
                            {
                                driverObjectNodeId = new NodeId(String.Join(".", stringIdArray), m_server.InstanceNamespaceIndex);
                                // For a channel ID such as "S.Channels.C1.Tag", the parent node is
                                // "S.Channels" and the channel "C1" is built with all its nodes.
                                AddNodesOfSingleChannel(driverObjectNodeId, (CICSDrvChannel)drvObject, true);
                            }
                        }
                    }     
 
                    // Building an object creates its whole subtree, so the current ID and every
                    // remaining ID below the object's path are removed.
                    string driverObjectPath = currentItem;
                    if (position != -1)
                        driverObjectPath = String.Join(".", currentItem.Split('.'), 0, position + 2);
                    // The trailing dot in the prefix test keeps siblings with longer names; for
                    // example, "…Symbols.T2" is kept when "…Symbols.T" was built. For an ID with
                    // no keyword, the path is the ID itself, so only it and its descendants are
                    // dropped.
                    itemsToAdd = itemsToAdd.Where(item => item != currentItem && item != driverObjectPath && item.StartsWith(driverObjectPath + ".") == false).ToList<string>();
                }
            }
            catch (Exception err)
            {
                // An exception leaves the rest of the list unprocessed.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
            }
            return retVal;
        }


        /// <summary>
        /// Removes old Nodes from Nodemanager
        /// </summary>
        /// <param name="nodeIDStringsToRemove">List of NodeID Strings to remove</param>
        private int RemoveOldNodes(IEnumerable<string> nodeIDStringsToRemove)
        {
            // Deletes the nodes for a list of node ID strings that are no longer needed. It uses
            // the same keyword search as AddNewNodes, and IDs without a keyword are ignored. Like
            // AddNewNodes, it returns 0 in every case.
            int retVal = 0;
            try
            {
                string[] stringIdArray = null;
                int position = -1;
                int driverObjectReletatedPosition = -1;
                string driverObjectName = "";
                NodeId driverObjectNodeId;
                List<string> itemsToRemove = nodeIDStringsToRemove.ToList();
                // Each pass removes at least the current first item from the list, so the loop
                // always ends.
                while (itemsToRemove.Count() > 0)
                {
                    string checkItemNodeId = itemsToRemove.First();
                    stringIdArray = checkItemNodeId.Split('.');
                    position = -1;
                    var checkStringIdArray = stringIdArray.Reverse();

                    // The keywords are checked in the same order as in AddNewNodes, so a given ID
                    // is matched to the same level in both methods.
                    if (checkStringIdArray.Contains("Symbols"))
                    {
                        // Nodeid = symbol level
                        position = Array.IndexOf(stringIdArray, "Symbols");
                    }
                    else if (checkStringIdArray.Contains("DataBlocks"))
                    {
                        // Nodeid = DataBlock level
                        position = Array.IndexOf(stringIdArray, "DataBlocks");
                    }
                    else if (checkStringIdArray.Contains("Devices"))
                    {
                        // Nodeid = Device level
                        position = Array.IndexOf(stringIdArray, "Devices");
                    }
                    else if (checkStringIdArray.Contains("Channels"))
                    {
                        // Nodeid = Channel level
                        position = Array.IndexOf(stringIdArray, "Channels");
                    }

                    if (position != -1)
                    {
                        driverObjectReletatedPosition = position + 1;
                        driverObjectName = stringIdArray[driverObjectReletatedPosition];

                        if (driverObjectReletatedPosition == stringIdArray.Count())
                        {
                            //node of driver object (symbol, datablock...)
                            Array.Resize(ref stringIdArray, position + 1);
                            driverObjectNodeId = new NodeId(String.Join(".", stringIdArray), m_server.InstanceNamespaceIndex);
                            // Deleting the driver object's node removes its subtree too, so every
                            // remaining ID below its path is dropped at once.
                            m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, driverObjectNodeId, true);
                            // The trailing dot in the prefix test keeps siblings such as "Name2"
                            // when "Name" is removed.
                            itemsToRemove = itemsToRemove.Where(item => item != checkItemNodeId && item.StartsWith(checkItemNodeId + ".") == false).ToList<string>();
                        }
                        else
                        {
                            // An ID with at least one segment after the keyword, such as
                            // "S.Channels.C1" or "S.Channels.C1.Devices.D1.Symbols.T.DBNo", is
                            // deleted as its own node, and only that exact entry is dropped, so
                            // entries below it are handled in later passes.
                            driverObjectNodeId = new NodeId(checkItemNodeId, m_server.InstanceNamespaceIndex);
                            m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, driverObjectNodeId, true);
                            itemsToRemove.Remove(checkItemNodeId);
                        }

                    }
                    else
                    {
                        // IDs that contain none of the four keywords are dropped from the list
                        // without deleting any node.
                        itemsToRemove.Remove(checkItemNodeId);
                    }
                }
            }
            catch (Exception err)
            {
                // An exception stops the pass, so any IDs still in the list are not deleted.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(err, err.StackTrace);
            }
            return retVal;
        }

    }
}
