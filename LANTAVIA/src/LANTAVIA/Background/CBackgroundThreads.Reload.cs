/*
 * Keeps the server's address space in step with the driver objects held in m_DrvObjectDict.
 * ReloadChannels deletes every channel node, prunes both dictionaries and sends one model-change
 * event. The ReloadSymbols overloads find a driver object and resynchronise its "Symbols" folder
 * through UpdateAllSymbolNodesOfDriverObject. ReloadTiaBranch walks up from a node to its TIA data
 * block and hands over to UpdateTiaSymbolNodesOfTiaDB. The Fill helpers read a symbol's address
 * through its handle and parse it, and the Add helpers use them to create nodes. Most methods log
 * exceptions and report them as a false return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalvaVan.GALSAREX;
using ICSDrvClassLibrary;
using NormeTra.UaBase;

namespace LANTAVIA.Background
{
    public partial class CBackgroundThreads
    {
        #region DrvObject reload methods

        /// <summary>
        /// Removes the node of each channel driver object, keeps only the "S7ADrv" driver object
        /// and drops the variables under channel nodes. Returns false only when an exception is
        /// thrown.
        /// </summary>
        private bool ReloadChannels()
        {
            bool retVal = true;

            try
            {
                // Selects the driver objects whose value is a CICSDrvChannel. An empty selection
                // skips the loop, but the dictionaries are still pruned and an empty event is
                // still sent.
                Dictionary<string, ICSDrvClassLibrary.CICSDrvObjectBase> channelDict = m_DrvObjectDict.Where(X => X.Value is ICSDrvClassLibrary.CICSDrvChannel).ToDictionary((X => X.Key), (X => X.Value));
                List<InstanceNode> deletedNodes = new List<InstanceNode>();

                foreach (ICSDrvClassLibrary.CICSDrvObjectBase drvObject in channelDict.Values)
                {
                    // The channel node id is derived from the driver object name; a channel named
                    // "Ch1" maps to "S7A-Server.Channels.Ch1" in the instance namespace.
                    NodeId nodeIdOfDriverObject = new NodeId(string.Format("S7A-Server.Channels.{0}", drvObject.Name), m_server.InstanceNamespaceIndex);
                    // The node is looked up before deletion so it can be reported in the change
                    // event. If no such node exists, the as cast yields null and null goes into
                    // the list.
                    InstanceNode instanceNode = m_server.NodeManager.FindInMemoryNode(nodeIdOfDriverObject) as InstanceNode;
                    deletedNodes.Add(instanceNode);

                    m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, nodeIdOfDriverObject, true);

                }

                // Keeps only the entry keyed "S7ADrv", so every other driver object is removed as
                // well as the channels. If that key is absent, the dictionary ends up empty.
                m_DrvObjectDict = m_DrvObjectDict.Where(X => X.Key == "S7ADrv").ToDictionary((X => X.Key), (X => X.Value));
                // Drops the variables whose key begins with the channel prefix, which is the
                // prefix used for the deleted channel node ids.
                m_DrvVariablesDict = m_DrvVariablesDict.Where(X => !X.Key.StartsWith("S7A-Server.Channels")).ToDictionary((X => X.Key), (X => X.Value));

                // A single NodeDeleted notification covers all channels, sent after the deletions
                // and the dictionary pruning.
                m_server.NodeManager.SendAddressSpaceChangedEvent(deletedNodes, ModelChangeStructureVerbMask.NodeDeleted);

            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }
            return retVal;
        }
        
        /// <summary>
        /// Finds the driver object whose dictionary key equals the DisplayName of the given node,
        /// then updates all its symbol nodes. If the node is missing, or no key matches, an
        /// exception is thrown: First throws when nothing matches. That exception lands in the
        /// catch block and gives false.
        /// </summary>
        private bool ReloadSymbols(NodeId driverObjectNodeId)
        {
            bool retVal = true;

            try
            {
                CICSDrvObjectsWhSymbolList drvObject = null;

                NormeTra.UaBase.Node node = m_server.NodeManager.FindInMemoryNode(driverObjectNodeId);

                 // The key is converted to LocalizedText so it can be compared with the node's
                 // DisplayName. The lookup works only when the display name equals the dictionary
                 // key.
                 KeyValuePair<string, ICSDrvClassLibrary.CICSDrvObjectBase> driverObject = m_DrvObjectDict.First(X => (LocalizedText)X.Key == (node as InstanceNode).DisplayName);

                if (!string.IsNullOrEmpty(driverObject.Key) && driverObject.Value != null)
                {
                    // If the value is not a CICSDrvObjectsWhSymbolList, drvObject is null, and
                    // reading its Name throws into the catch block.
                    drvObject = driverObject.Value as CICSDrvObjectsWhSymbolList;
                    // A false result from the update is logged only. retVal stays true, so the
                    // caller sees false only on an exception.
                    if (!UpdateAllSymbolNodesOfDriverObject(drvObject, drvObject.Name, driverObjectNodeId))
                    {
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: ReloadSymbols: UpdateAllSymbolNodesOfDriverObject() returned error!");
                    }
                }
                else
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: ReloadSymbols: Driver object not in object dictionary!");
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Same as the NodeId overload, but the driver object is found by its exact dictionary key.
        /// Its node id is taken from drvObject.Tag.
        /// </summary>
        private bool ReloadSymbols(string driverObjectName)
        {
            bool retVal = true;

            try
            {
                CICSDrvObjectsWhSymbolList drvObject = null;

                KeyValuePair<string, ICSDrvClassLibrary.CICSDrvObjectBase> driverObject = m_DrvObjectDict.First(X => X.Key == driverObjectName);

                if (!string.IsNullOrEmpty(driverObject.Key) && driverObject.Value != null)
                {
                    drvObject = driverObject.Value as CICSDrvObjectsWhSymbolList;
                    // Tag must hold the driver object's NodeId; otherwise null is passed on, and
                    // the update fails inside its own catch block. The update's return value is
                    // ignored here.
                    UpdateAllSymbolNodesOfDriverObject(drvObject, drvObject.Name, drvObject.Tag as NodeId);
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }
            return retVal;
        }
        
        private bool ReloadSingleSymbol(NodeId parentNodeId, NodeId symbolNodeId)
        {
            bool retVal = true;

            return retVal;
        }

        /// <summary>
        /// Rebuilds the symbols below one TIA data block. It starts at parentNodeId and takes the
        /// block name from the text that follows "Symbols" in the symbol node id. If parentNodeId
        /// is not an ObjectNode in memory, nothing happens and true is returned.
        /// </summary>
        private bool ReloadTiaBranch(NodeId parentNodeId, NodeId symbolNodeId)
        {
            bool retVal = true;

            try
            {
                CICSDrvObjectsWhSymbolList drvObject = null;

                string tiaDbName = string.Empty;

                NormeTra.UaBase.Node node = m_server.NodeManager.FindInMemoryNode(parentNodeId);

                if ((node != null) && (node is ObjectNode))
                {
                    // Skipping "Symbols" plus one separator character leaves the rest of the id.
                    // For example, "X.Symbols.DB10" gives "DB10", and "X.Symbols.DB10.Var" gives
                    // "DB10.Var". An identifier that is not a string throws an
                    // InvalidCastException into the catch block.
                    int startIndex = ((string)symbolNodeId.Identifier).LastIndexOf("Symbols");
                    startIndex += "Symbols".Length + 1;
                    tiaDbName = ((string)symbolNodeId.Identifier).Substring(startIndex);

                    // Walks up ParentNodeId until a node of type LantaviaDataBlockType_TIA is
                    // reached. If the walk reaches a missing node, FindInMemoryNode returns null
                    // and the loop ends with node null, which the check below catches.
                    while ((node is ObjectNode) && (node as ObjectNode).TypeDefinitionId != GalvaVan.GALSAREX.ObjectTypeIds.LantaviaDataBlockType_TIA.ToNodeId(m_server.NamespaceUris))
                    {
                        node = m_server.NodeManager.FindInMemoryNode((node as ObjectNode).ParentNodeId);
                    }

                    // The loop can also stop at a node that is not an ObjectNode. In that case
                    // this holds that node rather than a data block.
                    NormeTra.UaBase.Node driverObjectNode = node;

                    if (driverObjectNode != null)
                    {
                        // The node's display name must equal a dictionary key. First throws when
                        // none does, which returns false through the catch block.
                        KeyValuePair<string, ICSDrvClassLibrary.CICSDrvObjectBase> driverObject = m_DrvObjectDict.First(X => (LocalizedText)X.Key == (driverObjectNode as InstanceNode).DisplayName);

                        if (!string.IsNullOrEmpty(driverObject.Key) && driverObject.Value != null)
                        {
                            drvObject = driverObject.Value as CICSDrvObjectsWhSymbolList;
                            // Passes the node found by the walk, the extracted block name and the
                            // original symbol node id on for the TIA-specific update.
                            UpdateTiaSymbolNodesOfTiaDB(drvObject, drvObject.Name, driverObjectNode.NodeId, tiaDbName, symbolNodeId);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }
            return retVal;
        }
     
        #endregion DrvObject reload methods

        #region private 

        /// <summary>
        /// Loads a symbol by handle only, reads its FullAddress and parses it through NIOAPI. The
        /// parsed symbol then replaces addressInfoObject.SymbolInfo. Each failed step is logged to
        /// the viewer and the logger and returns false. Nothing is assigned unless parsing yields a
        /// symbol.
        /// </summary>
        private bool FillAddressInfoObjectFromPhysicalSymbolObject(string symbolName, uint symbolHandle, ref CS7ADrvProcessDataAddressInfo addressInfoObject)
        {
            bool retVal = true;

            try
            {
                CICSDrvSymbol symbol = new CICSDrvSymbol();

                symbol.Handle = (int)symbolHandle;

                // GetPropertyValue fetches the FullAddress property for the handle set just above.
                // If it returns false, the address is not parsed.
                if (((CICSDrvObjectBase)symbol).GetPropertyValue<string>(() => symbol.FullAddress))
                {
                    CICSDrvSymbol parsedSymbol = null;

                    if (NIOWrapper.NIOAPI.ParseIOAddressAtDrv(symbol.FullAddress, ref parsedSymbol))
                    {
                        if (parsedSymbol != null)
                        {
                            addressInfoObject.SymbolInfo = parsedSymbol;
                            // The handle is set on the parsed symbol so that SymbolInfo carries
                            // the same handle as the driver symbol.
                            addressInfoObject.SymbolInfo.Handle = (int)symbolHandle;
                            string symbolMemAreaString;
                            // The name-to-enum dictionary is searched by value to turn the memory
                            // area enum back into its name. TryGetKey's result is not checked
                            // before the out value is stored.
                            CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetKey(addressInfoObject.SymbolInfo.MemArea, out symbolMemAreaString);
                            addressInfoObject.MemAreaString = symbolMemAreaString;
                        }
                        else
                        {
                            string Msg = string.Format("S7A UA Server Thread: Failed to parse the I/O address {0} of symbol {1}!", symbol.FullAddress, symbolName);
                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                            logger.LogError(Msg);
                            retVal = false;
                        }
                    }
                    else
                    {
                        string Msg = string.Format("S7A UA Server Thread: Failed to parse the I/O address {0} of symbol {1}!", symbol.FullAddress, symbolName);
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                        logger.LogError(Msg);
                        retVal = false;
                    }
                }
                else
                {
                    string Msg = string.Format("S7A UA Server Thread: Failed to get property values of symbol {0}!", symbolName);
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                    logger.LogError(Msg);
                    retVal = false;
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Works like the physical variant, but never sets the handle or MemAreaString. It also
        /// treats a nonzero ParseError on the parsed symbol as a failure. The "Error path" numbers
        /// in the messages tell the three parse failures apart.
        /// </summary>
        private bool FillAddressInfoObjectFromHierarchicalSymbolObject(string symbolName, uint symbolHandle, ref CS7ADrvProcessDataAddressInfo addressInfoObject)
        {
            bool retVal = true;

            try
            {
                CICSDrvSymbol symbol = new CICSDrvSymbol();

                symbol.Handle = (int)symbolHandle;

                if (((CICSDrvObjectBase)symbol).GetPropertyValue<string>(() => symbol.FullAddress))
                {
                    CICSDrvSymbol parsedSymbol = null;

                    if (NIOWrapper.NIOAPI.ParseIOAddressAtDrv(symbol.FullAddress, ref parsedSymbol))
                    {
                        if (parsedSymbol != null)
                        {
                            // SymbolInfo is assigned before ParseError is checked. A failed parse
                            // therefore still leaves the parsed symbol in the address info object.
                            addressInfoObject.SymbolInfo = parsedSymbol;

                            if (addressInfoObject.SymbolInfo.ParseError != 0)
                            {
                                string Msg = string.Format("S7A UA Server Thread: Failed to parse the I/O address {0} of symbol {1}! Error path 1", symbol.FullAddress, symbolName);
                                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                                logger.LogError(Msg);
                                retVal = false;
                            }
                        }
                        else
                        {
                            string Msg = string.Format("S7A UA Server Thread: Failed to parse the I/O address {0} of symbol {1}! Error path 2", symbol.FullAddress, symbolName);
                            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                            logger.LogError(Msg);
                            retVal = false;
                        }
                    }
                    else
                    {
                        string Msg = string.Format("S7A UA Server Thread: Failed to parse the I/O address {0} of symbol {1}!  Error path 3", symbol.FullAddress, symbolName);
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                        logger.LogError(Msg);
                        retVal = false;
                    }
                }
                else
                {
                    string Msg = string.Format("S7A UA Server Thread: Failed to get property values of symbol {0}!", symbolName);
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, Msg);
                    logger.LogError(Msg);
                    retVal = false;
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Builds an address info object whose id is the folder identifier, a dot and the symbol
        /// name. A folder "D.Symbols" and symbol "Temp" give "D.Symbols.Temp". It fills this object
        /// from the hierarchical symbol and creates a leaf node. Helper failures are only logged,
        /// and false comes back only on an exception.
        /// </summary>
        private bool AddSingleHierachicalLeafSymbolNode(string driverObjectName, NodeId symbolsFolderNodeId, uint symbolHandle, string symbolName, bool addNodesToNodeManager)
        {
            bool retVal = true;

            try
            {
                string folderSymbolId = symbolsFolderNodeId.Identifier.ToString();

                CS7ADrvProcessDataAddressInfo addressInfoObject = new CS7ADrvProcessDataAddressInfo(folderSymbolId + "." + symbolName);
                addressInfoObject.DrvObjectName = driverObjectName;

                if (FillAddressInfoObjectFromHierarchicalSymbolObject(symbolName, symbolHandle, ref addressInfoObject))
                {
                    if (!SetSingleHierachicalLeafSymbolNode(true, folderSymbolId, symbolsFolderNodeId, symbolName, addressInfoObject, addNodesToNodeManager))
                    {
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: SetSingleHierachicalLeafSymbolNode() returned with error");
                    }
                }
                else
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: FillAddressInfoObjectFromHierarchicalSymbolObject() returned with error");
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Creates a branch node for the symbol under the given folder through
        /// SetSingleBranchSymbolNode. A false return is logged but not passed on.
        /// </summary>
        private bool AddSingleHierachicalBranchSymbolNode(string driverObjectName, NodeId symbolsFolderNodeId, uint symbolHandle, string symbolName, bool addNodesToNodeManager)
        {
            bool retVal = true;

            try
            {
                string folderSymbolId = symbolsFolderNodeId.Identifier.ToString();

                if (!SetSingleBranchSymbolNode(folderSymbolId, symbolsFolderNodeId, symbolName, addNodesToNodeManager))
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: AddSingleHierachicalBranchSymbolNode: SetSingleBranchSymbolNode() returned with error!");
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Same flow as the hierarchical leaf, but the address info is filled from the physical
        /// symbol and the node is set as a flat physical symbol node.
        /// </summary>
        private bool AddSingleFlatPhysicalSymbolNode(string driverObjectName, NodeId symbolsFolderNodeId, uint symbolHandle, string symbolName, bool addNodesToNodeManager)
        {
            bool retVal = true;

            try
            {
                string folderSymbolId = symbolsFolderNodeId.Identifier.ToString();

                CS7ADrvProcessDataAddressInfo addressInfoObject = new CS7ADrvProcessDataAddressInfo(folderSymbolId + "." + symbolName);
                addressInfoObject.DrvObjectName = driverObjectName;

                if (FillAddressInfoObjectFromPhysicalSymbolObject(symbolName, symbolHandle, ref addressInfoObject))
                {
                    if (!SetSingleFlatPhysicalSymbolNode(folderSymbolId, symbolsFolderNodeId, symbolName, addressInfoObject, addNodesToNodeManager))
                    {
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: AddSingleFlatPhysicalSymbolNode: SetSingleFlatPhysicalSymbolNode() returned with error!");
                    }
                }
                else
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: AddSingleFlatPhysicalSymbolNode: FillAddressInfoObjectFromPhysicalSymbolObject() returned with error!");
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }



        private bool UpdateSingleSymbolNode(string driverObjectName, NodeId symbolsFolderNodeId, NormeTra.UaBase.Node symbolNode, uint symbolHandle, string symbolName)
        {
            bool retVal = true;

            return retVal;
        }


        /// <summary>
        /// Checks one existing symbol node against the driver's current symbol list, matching by
        /// browse name. If the name is still listed, the node is updated with that symbol's handle;
        /// if not, the node is deleted.
        /// </summary>
        private bool UpdateSingleSymbolNodeOfDriverObject(ICSDrvClassLibrary.CICSDrvObjectsWhSymbolList drvObject, string driverObjectName, NodeId driverObjectNodeId, NodeId symbolNodeId)
        {
            bool retVal = true;

            try
            {
                InstanceNode instanceNode = (m_server.NodeManager.FindInMemoryNode(symbolNodeId) as InstanceNode);

                if (instanceNode != null)
                {
                    string browsename = instanceNode.BrowseName.Name;

                    List<uint> symbolHandleListA = new List<uint>();
                    List<string> symbolNameListA = new List<string>();

                    // Fetches parallel lists of handles and names; an entry at the same index in
                    // both lists describes one symbol.
                    if (drvObject.GetSymbols("", false, ref symbolHandleListA, ref symbolNameListA))
                    {
                        // The symbols folder id is the driver object's identifier with ".Symbols"
                        // appended, the same scheme UpdateAllSymbolNodesOfDriverObject uses.
                        NodeId symbolsNodeId = new NodeId(driverObjectNodeId.Identifier.ToString() + ".Symbols", m_server.InstanceNamespaceIndex);

                        int index;

                        // IndexOf finds the first exact match. Its position selects the matching
                        // handle from the parallel handle list.
                        if ((index = symbolNameListA.IndexOf(browsename)) >= 0)
                        {
                            UpdateSingleSymbolNode(driverObjectName, symbolsNodeId, instanceNode, symbolHandleListA[index], browsename);
                        }
                        else
                        {
                            m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, symbolNodeId, true);
                        }
                    }
                    else
                    {
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: UpdateSingleSymbolNodeOfDriverObject: Symbol not found in BGS!");
                    }
                }
                else
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: UpdateSingleSymbolNodeOfDriverObject: Symbol node not in node manager!");
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Resynchronises a driver object's Symbols folder in two passes. First, each symbol the
        /// driver reports is updated if its node exists and added as a flat physical node if not.
        /// Then every child the folder organises is deleted when its browse name was not reported.
        /// For example, if the driver reports A and B and the folder holds A and C: A is updated, B
        /// is added and C is deleted.
        /// </summary>
        private bool UpdateAllSymbolNodesOfDriverObject(ICSDrvClassLibrary.CICSDrvObjectsWhSymbolList drvObject, string driverObjectName, NodeId driverObjectNodeId)
        {
            bool retVal = true;

            try
            {
                List<uint> symbolHandleList = new List<uint>();
                List<string> symbolNameList = new List<string>();

                if (drvObject.GetSymbols("", false, ref symbolHandleList, ref symbolNameList))
                {
                    string symbolsNodeIdStr = driverObjectNodeId.Identifier.ToString() + ".Symbols";
                    NodeId symbolsNodeId = new NodeId(symbolsNodeIdStr, m_server.InstanceNamespaceIndex);

                    // i steps through the name list in step with the handle list. If the name list
                    // is shorter, indexing throws into the catch block.
                    int i = 0;

                    List<string> backSupportList = new List<string>();
                    string symNameString = string.Empty;

                    foreach (uint symHandle in symbolHandleList)
                    {
                        symNameString = symbolNameList[i++];

                        // Collects every name reported by the driver, so the second pass can tell
                        // stale nodes from current ones.
                        backSupportList.Add((symNameString));

                        // Each symbol node id is the folder id, a dot and the symbol name. This
                        // must match the ids created by AddSingleFlatPhysicalSymbolNode.
                        NodeId symNodeId = new NodeId(symbolsNodeIdStr + "." + symNameString, m_server.InstanceNamespaceIndex);
                        NormeTra.UaBase.Node node = m_server.NodeManager.FindInMemoryNode(symNodeId);

                        if (node != null)
                        {
                            UpdateSingleSymbolNode(driverObjectName, symbolsNodeId, node, symHandle, symNameString);
                        }
                        else
                        {
                            // The final true asks for the new node to be added to the node
                            // manager.
                            AddSingleFlatPhysicalSymbolNode(driverObjectName, symbolsNodeId, symHandle, symNameString, true);
                        }
                    }
                    
                    // The references are read after the first pass, so newly added nodes appear
                    // too; their names are in backSupportList, so they are kept. A missing folder
                    // node throws into the catch block.
                    List<ReferenceNode> referenceList = (m_server.NodeManager.FindInMemoryNode(symbolsNodeId) as InstanceNode).FindAllReferences();
                    InstanceNode nodeL = null;

                    foreach(ReferenceNode refNode in referenceList.Where(X => X.ReferenceTypeId == ReferenceTypeIds.Organizes))
                    {
                        // Only forward Organizes references point at child nodes; the inverse
                        // reference leads back to the folder's parent.
                        if(!refNode.IsInverse)
                        {
                            nodeL = (m_server.NodeManager.FindInMemoryNode(refNode.TargetId.ToNodeId(m_server.NamespaceUris)) as InstanceNode);

                            // Stale children are found by comparing browse names, not node ids. A
                            // target missing from memory leaves nodeL null, and the access throws
                            // into the catch block.
                            if (!backSupportList.Contains(nodeL.BrowseName.Name))
                            {
                                m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, nodeL.NodeId, true);
                            }
                        }
                    }
                }
                else
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: UpdateAllSymbolNodesOfDriverObject: Failed to get symbols from BGS!");
                }
            }
            catch (Exception Ex)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(Ex, Ex.StackTrace);
                retVal = false;
            }

            return retVal;
        }

        #endregion private


    }
}
