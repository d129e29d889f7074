/*
 * Builds the server's address-space nodes for one driver device and its data blocks.
 * AddNodesOfSingleDevice derives a dotted node id string from the devices folder and picks a type
 * definition from the channel's communication way. It creates the device object, fills a fixed set
 * of child folders through AddDriverObjectNodes, and adds SubNet, S7400H and Redundancy branches
 * where they apply. It then calls AddDataBlockNodes, which calls AddNodesOfSingleDataBlock for
 * each data block. Every path built is appended to m_ServerNodeList whatever addNodesToNodeManager
 * says; the flag gates the node-manager calls here and is passed down unchanged.
 */
using System;
using System.ServiceProcess;
using System.Threading;
using System.Security;

using NormeTra.UaBase;
using NormeTra.UaServer;

using LANTAVIA.Logger;
using GalvaVan.GALSAREX;
using ObjectTypeIds = GalvaVan.GALSAREX.ObjectTypeIds;
using System.Threading.Tasks;

namespace LANTAVIA.Background
{
    /// <summary>
    /// CBackgroundThreads
    /// </summary>
    public partial class CBackgroundThreads
    {
        #region " publics "

        /// <summary>
        /// Addds one device to nodes
        /// </summary>
        /// <param name="nodeIdDevicesFolder">given device nodeid</param>
        /// <param name="device">given device</param>
        /// <param name="addNodesToNodeManager">flag to add or update nodes to nodemanager or not</param>
        /// <returns>routine status</returns>
        private bool AddNodesOfSingleDevice(NodeId nodeIdDevicesFolder, ICSDrvClassLibrary.CICSDrvDevice device, bool addNodesToNodeManager)
        {
            // Starts true, so only an exception that reaches the outer catch makes it false; an
            // unmatched communication way or a StatusException handled by the inner catch still
            // returns true.
            bool functionReturnValue = true;

            try
            {
                NodeId nodeIdParentFolder = null;
                // The cast requires the folder NodeId to carry a string identifier; a numeric one
                // throws InvalidCastException, which the outer catch turns into false. Example:
                // folder "Devices" and device "PLC1" give "Devices.PLC1", the prefix of every path
                // built below.
                string nodeIdString = (String)nodeIdDevicesFolder.Identifier + "." + device.Name;

                // The path is recorded before any node is created, so it stays in m_ServerNodeList
                // even when creation later fails or no type definition matches.
                m_ServerNodeList.Add(nodeIdString);
                NodeId nodeIdDevice = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                // The same NodeId instance that names the device node is stored on the driver
                // object.
                device.Tag = nodeIdDevice;    // Assign NodeId to driver object 

                NodeId typeDefinitionNodeId = null;
                bool isRedundancyUsed = false;
                bool isS7400HUsed = false;

                // Only the communication ways listed here get a type definition; any other value
                // leaves typeDefinitionNodeId null, and the whole node-building block below is
                // skipped.
                switch (device.Channel.CommWay)
                {
                    // TCP_S7 is the only case that sets a flag, and because of the else-if below
                    // at most one of the two flags becomes true.
                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_S7:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1019u, m_server.TypeNamespaceIndex);

                        // A DYNAMIC connection type marks the device for SubNet folders under both
                        // PrimarySettings and BackupSettings.
                        if ((device.Channel as S7AClassLibrary.CS7AChannel_TCP_S7).ConnTypeTCPNum == S7AClassLibrary.EConnTypeTCPNum_t.DYNAMIC)
                        {
                            isRedundancyUsed = true;
                        }
                        else if (device as S7AClassLibrary.CS7ADevice_TCP_S7 != null)
                        {
                            // Reached only for a non-DYNAMIC connection on a device of the TCP_S7
                            // device class; either field equal to 1 is enough, so H_Series 0 with
                            // H_SeriesASB 1 still sets the flag.
                            if ((device as S7AClassLibrary.CS7ADevice_TCP_S7).H_Series == 1 || (device as S7AClassLibrary.CS7ADevice_TCP_S7).H_SeriesASB == 1)
                            {
                                isS7400HUsed = true;
                            }
                        }

                        break;

                    // The remaining cases only choose a type definition id and leave both flags
                    // false.
                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_TIA:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1021u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_ALARM:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1022u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_S5:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1020u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.PG_PC_INTERFACE:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1036u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.MPI_PB_CIF_50:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1085u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.SIMOTION:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1087u, m_server.TypeNamespaceIndex);
                        break;

                }

                // Without a type definition no node is created and no folder is filled, yet the
                // device path and Tag set above remain and the method returns true.
                if (typeDefinitionNodeId != null)
                {
                    // This inner try catches only StatusException; any other exception falls
                    // through to the outer catch and makes the method return false.
                    try
                    {
                        // First we Add the device node
                        if (addNodesToNodeManager)
                        {
                            // The device object is organized under the devices folder, which also
                            // owns it and serves as notifier parent; the browse name is the bare
                            // device name in the type namespace, while the node id lives in the
                            // instance namespace.
                            CreateObjectSettings createObjectSettings = new CreateObjectSettings
                            {
                                ParentNodeId = nodeIdDevicesFolder,
                                ParentAsOwner = true,
                                ReferenceTypeId = ReferenceTypeIds.Organizes,
                                RequestedNodeId = nodeIdDevice,
                                BrowseName = new QualifiedName(device.Name, m_server.TypeNamespaceIndex),
                                TypeDefinitionId = typeDefinitionNodeId,
                                NotifierParent = nodeIdDevicesFolder
                            };

                            // When addNodesToNodeManager is false this call is skipped, but the
                            // paths below are still recorded and every AddDriverObjectNodes call
                            // still runs with the flag false.
                            m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, createObjectSettings);
                        }

                        string settingsPath = string.Empty;
                        string subNodeIdString = "";

                        // Update Runtime Values e.g. Configuration and Statistics-Data
                        device.GetPropertyValues("Configuration");
                        // Both property groups are fetched before any AddDriverObjectNodes call
                        // below.
                        device.GetPropertyValues("Statistics");

                        // Now the root node (e.g. all folders under the device are assigned to the root node. i.e. a subnet under a 407H device is assigned to the root node..)
                        subNodeIdString = "Root";
                        // The Root pass uses the device node itself as parent and nodeIdString
                        // without an extra segment, unlike the folder passes that follow.
                        AddDriverObjectNodes(device, device.Name, nodeIdDevice, nodeIdString, subNodeIdString, addNodesToNodeManager);


                        // PrimarySettings
                        subNodeIdString = "PrimarySettings";
                        // Each folder pass follows the same order: build "device.Folder", record
                        // it, make its NodeId, then fill it. Example: "Devices.PLC1" gives
                        // "Devices.PLC1.PrimarySettings".
                        settingsPath = nodeIdString + "." + subNodeIdString;
                        this.m_ServerNodeList.Add(settingsPath);
                        // No CreateObject is issued for this folder here; its NodeId is only
                        // passed as parent to AddDriverObjectNodes.
                        nodeIdParentFolder= new NodeId(settingsPath, this.m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(device, device.Name, nodeIdParentFolder, settingsPath, subNodeIdString, addNodesToNodeManager);

                        if (isRedundancyUsed)
                        {
                            // The SubNet branch under PrimarySettings is added only for a DYNAMIC
                            // TCP_S7 connection; the helper's return value is not checked.
                            AddDeviceSubNetNodes("PrimarySettings", settingsPath, nodeIdParentFolder, device, addNodesToNodeManager);
                        }


                        // BackupSettings
                        subNodeIdString = "BackupSettings";
                        settingsPath = nodeIdString + "." + subNodeIdString;
                        m_ServerNodeList.Add(settingsPath);
                        nodeIdParentFolder = new NodeId(settingsPath, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(device, device.Name, nodeIdParentFolder, settingsPath, subNodeIdString, addNodesToNodeManager);
                        if (isRedundancyUsed)
                        {
                            // The same SubNet branch is added under BackupSettings, so a DYNAMIC
                            // device gets two SubNet folders, one per settings folder.
                            AddDeviceSubNetNodes("BackupSettings", settingsPath, nodeIdParentFolder, device, addNodesToNodeManager);
                        }
                        // The S7400H branch exists only under BackupSettings; because of the
                        // else-if above it never appears together with the SubNet branch.
                        if (isS7400HUsed)
                        {
                            AddDeviceS7400HNodes("BackupSettings", settingsPath, nodeIdParentFolder, device, addNodesToNodeManager);
                        }
                        
                        // ConfigurationTotals
                        subNodeIdString = "ConfigurationTotals";
                        settingsPath = nodeIdString + "." + subNodeIdString;
                        m_ServerNodeList.Add(settingsPath);
                        nodeIdParentFolder = new NodeId(settingsPath, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(device, device.Name, nodeIdParentFolder, settingsPath, subNodeIdString, addNodesToNodeManager);

                        // CommunicationTotals
                        subNodeIdString = "CommunicationTotals";
                        settingsPath = nodeIdString + "." + subNodeIdString;
                        m_ServerNodeList.Add(settingsPath);
                        nodeIdParentFolder = new NodeId(settingsPath, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(device, device.Name, nodeIdParentFolder, settingsPath, subNodeIdString, addNodesToNodeManager);

                        // Performance
                        subNodeIdString = "Performance";
                        settingsPath = nodeIdString + "." + subNodeIdString;
                        m_ServerNodeList.Add(settingsPath);
                        nodeIdParentFolder = new NodeId(settingsPath, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(device, device.Name, nodeIdParentFolder, settingsPath, subNodeIdString, addNodesToNodeManager);

                        // Redundancy
                        if (device.RedundancySupported)
                        {
                            // The Redundancy node hangs directly off the device node and is placed
                            // between Performance and ConnectionErrorInfo; it depends on
                            // device.RedundancySupported, not on the two flags above.
                            AddDeviceRedundancyNode("Redundancy", nodeIdString, nodeIdDevice, device, addNodesToNodeManager);
                        }

                        // ConnectionErrorInfo
                        subNodeIdString = "ConnectionErrorInfo";
                        settingsPath = nodeIdString + "." + subNodeIdString;
                        m_ServerNodeList.Add(settingsPath);
                        nodeIdParentFolder = new NodeId(settingsPath, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(device, device.Name, nodeIdParentFolder, settingsPath, subNodeIdString, addNodesToNodeManager);

                        // Symbols
                        settingsPath = nodeIdString + ".Symbols";
                        this.m_ServerNodeList.Add(settingsPath);
                        nodeIdParentFolder= new NodeId(settingsPath, this.m_server.InstanceNamespaceIndex);
                        // Device symbol nodes are built synchronously here, while data block
                        // symbols are started on a separate task.
                        this.AddDriverObjectSymbolNodes(device, device.Name, string.Empty, true, nodeIdParentFolder, settingsPath, addNodesToNodeManager);

                        // Data blocks are processed last, after every device folder; their folder
                        // path is derived from nodeIdString.
                        AddDataBlockNodes(nodeIdString, device, addNodesToNodeManager);

                    }
                    catch (StatusException exception)
                    {
                        // A duplicate node id is written to both the log viewer and the logger;
                        // any other status goes only to the logger. In both cases the remaining
                        // folders are skipped and the method returns true.
                        if (exception.StatusCode == StatusCodes.BadNodeIdExists)
                        {
                            string logMessage = string.Format("S7A UA Server Thread: Device '{0}': Node Id '{1}' is already assigned to another agent!", device.Name, nodeIdDevice.Identifier);

                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, logMessage);
                            logger.LogError(logMessage);
                        }
                        else
                            logger.LogException(exception);
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception ends the device here and reports false; nodes created before
                // the failure stay in place and their paths stay in m_ServerNodeList.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Adds a redundancy Node of a device
        /// </summary>
        /// <param name="settings">given device settings (I.E. PrimarySettings or BackupSettings)</param>
        /// <param name="nodeIdString">given nodeid device</param>
        /// <param name="nodeId">given etherlink node</param>
        /// <param name="device">given device</param>
        /// <param name="addNodesToNodeManager">flag to add or update nodes to nodemanager or not</param>
        /// <returns>routine status</returns>
        private bool AddDeviceRedundancyNode(string settings, string nodeIdString, NodeId nodeId, ICSDrvClassLibrary.CICSDrvDevice device, bool addNodesToNodeManager)
        {
            // Starts false and becomes true only after the node and its children were processed
            // without an exception.
            bool functionReturnValue = false;

            try
            {
                string subNodeIdString = "Redundancy";
                // Example: "Devices.PLC1" becomes "Devices.PLC1.Redundancy".
                nodeIdString += "." + subNodeIdString;
                m_ServerNodeList.Add(nodeIdString);

                // The incoming nodeId is kept as the parent, and the parameter is then reused for
                // the new Redundancy node.
                NodeId nodeIdParentFolder = nodeId;
                nodeId = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);

                if (addNodesToNodeManager)
                {
                    // Linked with HasProperty rather than Organizes and without a notifier parent;
                    // the type definition is resolved from ObjectTypeIds through the server's
                    // namespace table.
                    CreateObjectSettings createObjectSettings = new CreateObjectSettings
                    {
                        ParentNodeId = nodeIdParentFolder,
                        ParentAsOwner = true,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        RequestedNodeId = nodeId,
                        BrowseName = new QualifiedName(subNodeIdString, m_server.TypeNamespaceIndex),
                        TypeDefinitionId = ObjectTypeIds.LantaviaDeviceRedundancyInfoType.ToNodeId(m_server.NamespaceUris)
                    };

                    m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, createObjectSettings);
                }

                // subNodeIdString is the bare "Redundancy" here, while the S7400H and SubNet
                // helpers prefix it with the settings folder name.
                AddDriverObjectNodes(device, device.Name, nodeId, nodeIdString, subNodeIdString, addNodesToNodeManager);

                functionReturnValue = true;
            }
            catch (Exception e)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Adds a S7400H Node of a device
        /// </summary>
        /// <param name="settings">given device settings (I.E. PrimarySettings or BackupSettings)</param>
        /// <param name="nodeIdString">given nodeid device</param>
        /// <param name="nodeId">given etherlink node</param>
        /// <param name="device">given device</param>
        /// <param name="addNodesToNodeManager">flag to add or update nodes to nodemanager or not</param>
        /// <returns>routine status</returns>
        private bool AddDeviceS7400HNodes(string settings, string nodeIdString, NodeId nodeId, ICSDrvClassLibrary.CICSDrvDevice device, bool addNodesToNodeManager)
        {
            // Same pattern as the Redundancy helper: false until the node and its children are
            // processed.
            bool functionReturnValue = false;

            try
            {
                // Example: settings "BackupSettings" gives subNodeIdString
                // "BackupSettings.S7400H", while nodeIdString "Devices.PLC1.BackupSettings"
                // becomes "Devices.PLC1.BackupSettings.S7400H".
                string subNodeIdString = settings + "." + "S7400H";
                nodeIdString += "." + "S7400H";
                m_ServerNodeList.Add(nodeIdString);

                NodeId nodeIdParentFolder = nodeId;
                nodeId = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);

                if (addNodesToNodeManager)
                {
                    // Linked from the BackupSettings folder with HasProperty; the browse name is
                    // the fixed "S7400H" whatever settings holds.
                    CreateObjectSettings createObjectSettings = new CreateObjectSettings
                    {
                        ParentNodeId = nodeIdParentFolder,
                        ParentAsOwner = true,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        RequestedNodeId = nodeId,
                        BrowseName = new QualifiedName("S7400H", m_server.TypeNamespaceIndex),
                        TypeDefinitionId = ObjectTypeIds.LantaviaS7aDeviceBackupSettingsS7400H.ToNodeId(m_server.NamespaceUris)
                    };

                    m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, createObjectSettings);
                }

                // AddDriverObjectNodes receives the settings-qualified name, not the bare segment
                // used in the node id.
                AddDriverObjectNodes(device, device.Name, nodeId, nodeIdString, subNodeIdString, addNodesToNodeManager);

                functionReturnValue = true;
            }
            catch (Exception e)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Adds a Sub Net Node of a device
        /// </summary>
        /// <param name="settings">given device settings (I.E. PrimarySettings or BackupSettings)</param>
        /// <param name="nodeIdString">given nodeid device</param>
        /// <param name="nodeId">given etherlink node</param>
        /// <param name="device">given device</param>
        /// <param name="addNodesToNodeManager">flag to add or update nodes to nodemanager or not</param>
        /// <returns>routine status</returns>
        private bool AddDeviceSubNetNodes(string settings, string nodeIdString, NodeId nodeId, ICSDrvClassLibrary.CICSDrvDevice device, bool addNodesToNodeManager)
        {
            bool functionReturnValue = false;

            try
            {
                // Example: settings "PrimarySettings" gives subNodeIdString
                // "PrimarySettings.SubNet", and nodeIdString "Devices.PLC1.PrimarySettings"
                // becomes "Devices.PLC1.PrimarySettings.SubNet".
                string subNodeIdString = settings + "." + "SubNet";
                nodeIdString += "." + "SubNet";
                m_ServerNodeList.Add(nodeIdString);

                NodeId nodeIdParentFolder = nodeId;
                nodeId = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);

                if (addNodesToNodeManager)
                {
                    // Unlike the Redundancy and S7400H nodes, SubNet is linked with Organizes, as
                    // a folder under its settings folder.
                    CreateObjectSettings createObjectSettings = new CreateObjectSettings
                    {
                        ParentNodeId = nodeIdParentFolder,
                        ParentAsOwner = true,
                        ReferenceTypeId = ReferenceTypeIds.Organizes,
                        RequestedNodeId = nodeId,
                        BrowseName = new QualifiedName("SubNet", m_server.TypeNamespaceIndex),
                        TypeDefinitionId = ObjectTypeIds.LantaviaS7aDeviceSubNetType.ToNodeId(m_server.NamespaceUris)
                    };

                    m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, createObjectSettings);
                }

                AddDriverObjectNodes(device, device.Name, nodeId, nodeIdString, subNodeIdString, addNodesToNodeManager);

                functionReturnValue = true;
            }
            catch (Exception e)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Adds nodes of a data block
        /// </summary>
        /// <param name="nodeIdStringDevice">given nodeid device</param>
        /// <param name="device">given device</param>
        /// <param name="addNodesToNodeManager">flag to add or update nodes to nodemanager or not</param>
        /// <returns>routine status</returns>
        private bool AddDataBlockNodes(string nodeIdStringDevice, ICSDrvClassLibrary.CICSDrvDevice device, bool addNodesToNodeManager)
        {
            // Starts true; only an exception that escapes the loop, including one from
            // GetDataBlockList, makes it false, and the per-block results are ignored.
            bool functionReturnValue = true;

            try
            {
                // Example: "Devices.PLC1" gives "Devices.PLC1.DataBlocks"; the path is recorded,
                // but no CreateObject is issued for this folder here.
                NodeId nodeIdDataBlocksFolder = new NodeId(nodeIdStringDevice + ".DataBlocks", m_server.InstanceNamespaceIndex);
                m_ServerNodeList.Add(nodeIdDataBlocksFolder.Identifier.ToString());

                if (addNodesToNodeManager)
                {
                    // Only this configuration call depends on the flag; the folder path is
                    // recorded either way.
                    m_server.NodeManager.SetVariableConfiguration(nodeIdDataBlocksFolder, 0, "DatablocksFolder");
                }

                // Create a datablock folder of a device
                device.GetDataBlockList();
                // GetDataBlockList runs just before the loop reads device.DataBlockList.
                foreach (ICSDrvClassLibrary.CICSDrvDataBlock dataBlock in device.DataBlockList)
                {
                    // m_DrvObjectDict is keyed by name alone, so when two blocks share a name, for
                    // example DB1 on two devices, the first registered object stays; nodes are
                    // still built for every block.
                    if (!m_DrvObjectDict.ContainsKey(dataBlock.Name))
                    {
                        m_DrvObjectDict.Add(dataBlock.Name, dataBlock);
                    }
                    // AddNodesOfSingleDataBlock catches its own exceptions, so one failing block
                    // does not stop the loop, and its false result is not checked.
                    AddNodesOfSingleDataBlock(nodeIdDataBlocksFolder, dataBlock, addNodesToNodeManager);
                }
            }
            catch (Exception e)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        /// <summary>
        /// Addds one datablock to nodes
        /// </summary>
        /// <param name="nodeIdDataBlocksFolder">given datablock nodeid</param>
        /// <param name="dataBlock">given datablock</param>
        /// <param name="addNodesToNodeManager">flag to add or update nodes to nodemanager or not</param>
        /// <returns>routine status</returns>
        private bool AddNodesOfSingleDataBlock(NodeId nodeIdDataBlocksFolder, ICSDrvClassLibrary.CICSDrvDataBlock dataBlock, bool addNodesToNodeManager)
        {
            // True unless an exception reaches the outer catch; a block without a type definition
            // still counts as success.
            bool functionReturnValue = true;
            NodeId nodeIdParentFolder = null;

            try
            {
                // Same string-identifier cast as for devices. Example: "Devices.PLC1.DataBlocks"
                // and "DB10" give "Devices.PLC1.DataBlocks.DB10".
                string nodeIdStringDataBlock = (String)nodeIdDataBlocksFolder.Identifier + "." + dataBlock.Name;
                m_ServerNodeList.Add(nodeIdStringDataBlock);
                NodeId nodeIdDataBlock = new NodeId(nodeIdStringDataBlock, m_server.InstanceNamespaceIndex);
                dataBlock.Tag = nodeIdDataBlock;    // Assign NodeId to driver object 

                // Find the parent type to determine which type nodes should be added to NodeManager
                NodeId typeDefinitionNodeId = null;

                // The type comes from the owning device's channel, reached through
                // dataBlock.Device. TCP_S7, TCP_TIA, TCP_ALARM and PG_PC_INTERFACE share one id,
                // while TCP_S5 and MPI_PB_CIF_50 each have their own.
                switch (dataBlock.Device.Channel.CommWay)
                {
                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_S7:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1037u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_TIA:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1037u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_ALARM:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1037u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.PG_PC_INTERFACE:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1037u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.TCP_S5:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1024u, m_server.TypeNamespaceIndex);
                        break;

                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.MPI_PB_CIF_50:
                        // Need a more specific TypeInformation
                        typeDefinitionNodeId = new NodeId(1038u, m_server.TypeNamespaceIndex);
                        break;

                    // SIMOTION, like any unlisted way, leaves the type null, so its blocks get a
                    // recorded path and a Tag but no nodes.
                    case ICSDrvClassLibrary.CICSDrvChannel.ECommWay_t.SIMOTION:
                        break;
                }

                if (typeDefinitionNodeId != null)
                {
                    try
                    {
                        // First add the data block node
                        if (addNodesToNodeManager)
                        {

                            // Mirrors the device object: organized under the DataBlocks folder,
                            // which also owns it and serves as notifier parent.
                            CreateObjectSettings createObjectSettings = new CreateObjectSettings
                            {
                                ParentNodeId = nodeIdDataBlocksFolder,
                                ParentAsOwner = true,
                                ReferenceTypeId = ReferenceTypeIds.Organizes,
                                RequestedNodeId = nodeIdDataBlock,
                                BrowseName = new QualifiedName(dataBlock.Name, m_server.TypeNamespaceIndex),
                                TypeDefinitionId = typeDefinitionNodeId,
                                NotifierParent = nodeIdDataBlocksFolder
                            };

                            m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, createObjectSettings);
                        }

                        string nodeIdString = string.Empty;
                        // Update runtime values e.g. Datablock-Data
                        string subNodeIdString = "";

                        // Both property groups are fetched before the folder passes below.
                        dataBlock.GetPropertyValues("Configuration");
                        dataBlock.GetPropertyValues("Statistics");

                        // Now the root node
                        subNodeIdString = "Root";
                        // The Root pass uses the data block node as parent, with no extra path
                        // segment.
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdDataBlock, nodeIdStringDataBlock, subNodeIdString, addNodesToNodeManager);

                        //AddressSettings folder
                        subNodeIdString = "AddressSettings";
                        // Seven folder passes follow in fixed order (AddressSettings,
                        // PollSettings, Status, Others, Logging, Performance,
                        // CommunicationTotals), each recording a path such as
                        // "Devices.PLC1.DataBlocks.DB10.PollSettings" before filling it.
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // PollSettings
                        subNodeIdString = "PollSettings";
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // Status
                        subNodeIdString = "Status";
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // Others
                        subNodeIdString = "Others";
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // Logging
                        subNodeIdString = "Logging";
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // Performance
                        subNodeIdString = "Performance";
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // CommunicationTotals
                        subNodeIdString = "CommunicationTotals";
                        nodeIdString = nodeIdStringDataBlock + "." + subNodeIdString;
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        AddDriverObjectNodes(dataBlock, dataBlock.Name, nodeIdParentFolder, nodeIdString, subNodeIdString, addNodesToNodeManager);

                        // Symbols
                        // Das kann zu lange dauern, vor allem bei ganz vielen Symbolen, darum asynchron machen.
                        nodeIdString = nodeIdStringDataBlock + "." + "Symbols";
                        m_ServerNodeList.Add(nodeIdString);
                        nodeIdParentFolder = new NodeId(nodeIdString, m_server.InstanceNamespaceIndex);
                        // Task.Run is not awaited, so this method can return and write its "All
                        // nodes added" entry before the symbol nodes exist, and an exception
                        // inside the task is not seen by the catch blocks here. The lambda
                        // captures dataBlock, nodeIdParentFolder, nodeIdString and the flag, none
                        // of which are reassigned after this line.
                        Task.Run(()=>AddDataBlockSymbolNodesAsync(dataBlock, dataBlock.Name, string.Empty, true, nodeIdParentFolder, nodeIdString, addNodesToNodeManager));
                    }
                    catch (StatusException exception)
                    {
                        // For data blocks a duplicate node id is written only to the log viewer
                        // and any other status only to the logger; the remaining folders are
                        // skipped and processing continues.
                        if (exception.StatusCode == StatusCodes.BadNodeIdExists)
                        {
                            string logMessage = string.Format("S7A UA Server Thread: DataBlock '{0}': Node Id '{1}' is already assigned to another agent!", dataBlock.Name, nodeIdDataBlock.Identifier);
                            
                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, logMessage);
                        }
                        else
                            logger.LogException(exception);
                    }
                }
                // This entry is written for every block that reaches here, including blocks with
                // no type definition and blocks whose StatusException was caught above.
                var logMessageInformation = string.Format("Data block{0}: All nodes added", dataBlock.Name);
                this.parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, logMessageInformation);
            }
            catch (Exception e)
            {
                // Any other exception ends this block with false; the caller's loop still goes on
                // with the next block.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(e, e.StackTrace);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }

        #endregion
    }
}
