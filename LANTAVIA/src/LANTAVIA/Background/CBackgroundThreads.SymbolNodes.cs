/*
 * Builds and refreshes the OPC UA nodes that expose a driver object's symbols, and binds each
 * symbol's value node to its driver address info. Flat driver objects get one object node per
 * symbol under the driver object node, each registered in m_DrvObjectDict by "driver.symbol".
 * Hierarchical data blocks are walked recursively: leaf and folder nodes are created per level,
 * and node identifiers are built by joining the parent identifier, ".", and the symbol name.
 * UpdateTiaSymbolNodesOfTiaDB reconciles one existing branch against the driver's current symbol
 * list. SetSingleFlatPhysicalSymbolNode picks a type definition through GetSymbolTypeDefinitionId,
 * configures the Value variable and records identifiers in the shared m_ServerNodeList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalvaVan.GALSAREX;
using ServerService;
using NormeTra.UaBase;
using NormeTra.UaServer;
using S7AClassLibrary;
using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using System.Threading.Tasks;
using System.Diagnostics;

namespace LANTAVIA.Background
{
	public partial class CBackgroundThreads
	{
		/// <summary>
		/// Reconciles the children of an existing branch node with the driver's current symbols
		/// under branchSymbolPath. Existing child nodes are updated, missing ones are added, and
		/// Organizes children that no longer match a symbol name are deleted. If the branch node is
		/// not an in-memory InstanceNode, nothing is done and true is returned. The method returns
		/// false only when an exception is caught.
		/// </summary>
		private Boolean UpdateTiaSymbolNodesOfTiaDB( CICSDrvObjectsWhSymbolList drvObject, String driverObjectName, NodeId driverObjectNodeId,
			String branchSymbolPath, NodeId branchSymbolNodeId)
		{
			bool retVal = true;
			try
			{
				// hdlList/symList and newHdlList/newSymList are parallel lists: the handle at
				// position i belongs to the name at position i, so the shared index i must advance
				// once per handle.
				List<UInt32> hdlList = new List<uint>();
				List<String> symList = new List<string>();
				List<UInt32> newHdlList = new List<uint>();
				List<String> newSymList = new List<string>();
				Int32 i = 0;
				// Collects every child name seen in this pass, from leaves and from branches. The
				// deletion step at the end uses it as the set of names to keep.
				List<String> branchHierarchicalSymNameList = new List<string>();
				string bn = "";

				if (m_server.NodeManager.FindInMemoryNode(branchSymbolNodeId) is InstanceNode)
				{
					// Passing true asks for leaf symbols directly under branchSymbolPath.
					if (drvObject.GetSymbols(branchSymbolPath, true, ref hdlList, ref symList))	// leaf
					{
						if (hdlList != null && symList != null)
						{
							i = 0;
							foreach (uint hdl in hdlList)
							{
								bn = symList[i++];
								branchHierarchicalSymNameList.Add(bn);

								// Search for existing symbol node
								NodeId nd = new NodeId(branchSymbolNodeId.Identifier + "." + bn, m_server.InstanceNamespaceIndex);
								NormeTra.UaBase.Node existingSymbolNode = m_server.NodeManager.FindInMemoryNode(nd);
									
								if (existingSymbolNode != null)	// Symbol node exists, update it
									UpdateSingleSymbolNode(driverObjectName, branchSymbolNodeId, existingSymbolNode, hdl, bn);
								else
									AddSingleHierachicalLeafSymbolNode(driverObjectName, branchSymbolNodeId, hdl, bn, true);										
							}
						}
					}

					// Passing false asks for branch symbols under the same path.
					if (drvObject.GetSymbols(branchSymbolPath, false, ref newHdlList, ref newSymList))	// Branch
					{
						if (newHdlList != null && newSymList != null)
						{
							i = 0;
							foreach (uint hdl in newHdlList)
							{
								bn = newSymList[i++];
								bool _retVal = true;

								// Handles already handled as leaves are skipped, so a symbol that
								// is reported both as a leaf and as a branch is processed only
								// once.
								if(!hdlList.Contains(hdl))
								{
									branchHierarchicalSymNameList.Add(bn);

									// Search for existing symbol node
									NodeId nd = new NodeId(branchSymbolNodeId.Identifier + "." + bn, m_server.InstanceNamespaceIndex);
									NormeTra.UaBase.Node existingSymbolNode = m_server.NodeManager.FindInMemoryNode(nd);

									if (existingSymbolNode != null)	// Symbol node exists, update it
										UpdateSingleSymbolNode(driverObjectName, branchSymbolNodeId, existingSymbolNode, hdl, bn);
									else
										_retVal = AddSingleHierachicalBranchSymbolNode(driverObjectName, branchSymbolNodeId, hdl, bn, true);										
								}
							}
						}
					}
						
					// If hier sym node of db contains unknown items to be deleted.....
					IEnumerable<ReferenceNode> refList = (m_server.NodeManager.FindInMemoryNode(branchSymbolNodeId) as InstanceNode).FindAllReferences();
					InstanceNode refNode = null;
					foreach(ReferenceNode r in refList.Where(X => X.ReferenceTypeId == ReferenceTypeIds.Organizes))
					{
						if (!r.IsInverse)
						{
							refNode = m_server.NodeManager.FindInMemoryNode(r.TargetId.ToNodeId(m_server.NamespaceUris)) as InstanceNode;  // targetId referenz in nodeid umwandeln
							if (!branchHierarchicalSymNameList.Contains(refNode.BrowseName.Name))
							{
								m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, refNode.NodeId, true);
							}
						}
					}
				}	// existing node				
			}
			catch (Exception e)
			{
				// Any exception aborts the remaining reconciliation. It is logged to the viewer
				// and the log file, and the method returns false.
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(e, e.StackTrace);
				retVal = false;
			}
			
			return retVal;
		}		

		// can be called async-await
		private async Task<bool> AddDataBlockSymbolNodesAsync( CICSDrvObjectsWhSymbolList drvobject,
			String driverObjectName, String parentSymbol, bool leafs, NodeId symbolParentNodeId,
			String symbolParentIdentifier, bool addNodesToNodeManager)
		{
			return (AddDriverObjectSymbolNodes(drvobject, driverObjectName, parentSymbol, leafs, symbolParentNodeId, symbolParentIdentifier, addNodesToNodeManager));
		}

		/// <summary>
		/// Creates symbol nodes for a driver object based on its SymbolStructure. For hier, it
		/// calls itself once per branch level with parentSymbol set to the dotted symbol path. It
		/// returns false only when an exception is caught. If the SymbolStructure property cannot
		/// be read, nothing is done and true is returned.
		/// </summary>
		private Boolean AddDriverObjectSymbolNodes(	CICSDrvObjectsWhSymbolList drvobject,
													String driverObjectName, String parentSymbol, Boolean leafs,
													NodeId symbolParentNodeId, String symbolParentIdentifier, bool addNodesToNodeManager)
		{
			Boolean retVal = true;
			List<UInt32> hdlList = new List<uint>();
			List<String> symList = new List<string>();
			List<UInt32> newHdlList = new List<uint>();
			List<String> newSymList = new List<string>();
			Int32 i = 0;

			try
			{
				// SymbolStructure is read only after GetPropertyValue succeeds for it.
				if (drvobject.GetPropertyValue( () => drvobject.SymbolStructure ))
				{
					if (drvobject.SymbolStructure == ESymbolStruct.flat)
					{
						DateTime before = DateTime.Now;
						// An empty path with the leaf flag set lists every symbol of a flat
						// object.
						if (drvobject.GetSymbols(String.Empty, true, ref hdlList, ref symList))
						{
							if (hdlList != null && symList != null)
							{
								// The shared tick counters are reset to zero at the start of every
								// flat build.
								configReadTicks = 0;
								nodeBuildTicks = 0;
								foreach (uint hdl in hdlList)
								{
									// i indexes symList alongside hdlList and is incremented
									// whether or not the add succeeds, so names stay aligned with
									// handles.
									if (AddSingleFlatPhysicalSymbolNode(driverObjectName, symbolParentNodeId, hdl, symList[i], addNodesToNodeManager))
									{
										// Add symbol to symbol name dictionary
										string sName = String.Format("{0}.{1}", driverObjectName, symList[i]);
										if (!m_DrvObjectDict.ContainsKey(sName))
										{
											CICSDrvSymbol sym = new CICSDrvSymbol();
											sym.Handle = (Int32)hdl;
											m_DrvObjectDict.Add(sName, sym);
										}
										else
											Trace.WriteLine(	String.Format("AddDriverObjectSymbolNodes: Duplicate driver object {0}!", sName));
									}
									else
										Trace.WriteLine(String.Format("AddDriverObjectSymbolNodes: AddSingleFlatPhysicalSymbolNode() failed!"));									
									
									i++;
								}
							}

							TimeSpan execTime = DateTime.Now - before;

							// i equals the number of handles attempted, not the number of symbols
							// added successfully. It stays 0 when either list is null.
							string output = String.Format("DriverObject '{0}': {1} symbols added! runtime = {2}",
								drvobject.Name, i, execTime.TotalSeconds);

							parent.Write2LogViewer(ELOG_ENTRY_TYPES.information, output);
						}
					}
					else if (drvobject.SymbolStructure == ESymbolStruct.hier)
					{
						string outputMsg;
						bool dbSymbolsInitialized = true;
						// Only the top-level call, which has an empty parentSymbol, waits for the
						// data block symbols. Recursive calls always pass a non-empty path and
						// proceed directly.
						if (String.IsNullOrEmpty(parentSymbol))
						{
							dbSymbolsInitialized = false;
							// The loop polls SymbolsInitialized through a CS7ADataBlock_TIA cast
							// every 2 seconds until the symbols are ready or 2 minutes have
							// passed, which is roughly 60 polls.
							DateTime timeOutTime = DateTime.Now + new TimeSpan(0, 2, 0);
							do
							{
								if (drvobject.GetPropertyValue( () => (drvobject as CS7ADataBlock_TIA).SymbolsInitialized ))
								{
									dbSymbolsInitialized = (drvobject as CS7ADataBlock_TIA).SymbolsInitialized;
									if (dbSymbolsInitialized)
										break;

									outputMsg = String.Format("Data block {0}: Waiting for symbols loaded...", driverObjectName);
									parent.Write2LogViewer(ELOG_ENTRY_TYPES.information, outputMsg);
									// Blocks the calling thread between polls.
									System.Threading.Thread.Sleep(2000);
								}
							} while(!dbSymbolsInitialized && DateTime.Now < timeOutTime);

							if (dbSymbolsInitialized)
							{
								outputMsg = String.Format("Data block {0}: Symbols loaded! Adding nodes...", driverObjectName);
								parent.Write2LogViewer(ELOG_ENTRY_TYPES.information, outputMsg);
							}
						}

						if (dbSymbolsInitialized)
						{

							// Leaf nodes at this level are always added with true, independent of
							// addNodesToNodeManager.
							if (drvobject.GetSymbols(parentSymbol, true, ref hdlList, ref symList))	// leaf
							{
								if (hdlList != null && symList != null)
								{
									i = 0;
									foreach (uint hdl in hdlList)
										AddSingleHierachicalLeafSymbolNode(driverObjectName, symbolParentNodeId, hdl, symList[i++], true);
								}
							}
							else
							{
								outputMsg = String.Format("Data block {0}: Failed to load leaf symbols!", driverObjectName);
								parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, outputMsg);
							}

							if (drvobject.GetSymbols(parentSymbol, false, ref newHdlList, ref newSymList))	// Branch
							{
								if (newHdlList != null && newSymList != null)
								{
									i = 0;
									foreach (uint hdl in newHdlList)
									{
										bool bNodeCreationRetVal = true;

										// A branch handle that is also a leaf skips node creation,
										// but bNodeCreationRetVal stays true, so its subtree is
										// still walked.
										if(!hdlList.Contains(hdl))
										{
											bNodeCreationRetVal = AddSingleHierachicalBranchSymbolNode(driverObjectName, symbolParentNodeId, hdl, newSymList[i], addNodesToNodeManager);
										}

										if (bNodeCreationRetVal)
										{
											// The folder identifier becomes the parent identifier
											// for the next recursion level, matching the node id
											// created for this branch.
											string symbolFolderIdentifier = symbolParentIdentifier + "." + newSymList[i];
											NodeId symbolFolderNodeId = new NodeId(symbolFolderIdentifier, m_server.InstanceNamespaceIndex);
											string newParentSymbol = "";

											// At the top level the driver path is just the branch
											// name. Below that, it is the parent path plus "."
											// plus the name.
											if (String.IsNullOrEmpty(parentSymbol))

												newParentSymbol = newSymList[i];
											else
											{
												newParentSymbol = parentSymbol + "." + newSymList[i];

												// Array elements are joined without a dot when the
												// name ends in a bracketed index and starts with the
												// last segment of the parent path. For example,
												// parent "DB1.Values" and name "Values[3]" give
												// "DB1.Values[3]" instead of "DB1.Values.Values[3]".
												// If the parent has no ".", the whole parent path is
												// compared.
												int p0 = newSymList[i].IndexOf('[');
												int p1 = newSymList[i].IndexOf(']');
												if (p0 >= 0 && p1 >= 0 && p1 > p0 && p1 == newSymList[i].Length - 1)
												{
													string delim = parentSymbol.Substring(parentSymbol.LastIndexOf('.')+1);
													if (newSymList[i].StartsWith(delim))
														newParentSymbol = parentSymbol + newSymList[i].Substring(p0);
												}
											}

											// Recurses one level deeper. The result of the
											// recursive call is not checked here, so a failure in
											// a subtree does not stop the sibling branches.
											AddDriverObjectSymbolNodes(	drvobject, driverObjectName, newParentSymbol, true, symbolFolderNodeId, symbolFolderIdentifier, addNodesToNodeManager);
										}
										else
										{
											outputMsg = String.Format("Data block {0}: Symbol {1} Failed to add node!", driverObjectName, newSymList[i]);
											parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, outputMsg);
										}

										i++;
									}
								}
							}
							else
							{
								outputMsg = String.Format("Data block {0}: Failed to load branch symbols!", driverObjectName);
								parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, outputMsg);
								logger.LogError(outputMsg);
							}
						}
						else
						{
							outputMsg = String.Format("Data block {0}: Symbols not available withint 2 minutes!", driverObjectName);
							parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, outputMsg);
							logger.LogError(outputMsg);
						}
					}
					else	// Computer does not know any symbols, delete all hierarchical nodes
						m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, symbolParentNodeId, true);						
				}
			}
			catch (Exception e)
			{
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(e, e.StackTrace);
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Maps a symbol's data type, value type and address type to a type definition NodeId in
		/// the type namespace. Address types standard and list map to the STD variants, while
		/// bitNum, freeCfg and symbolicAT map to the OPT variants. Any other address type, or a
		/// caught exception, returns null, which the caller treats as a missing type definition.
		/// </summary>
		private NodeId GetSymbolTypeDefinitionId(CS7ADrvProcessDataAddressInfo addressInfoObject)
		{
			NodeId typeDefinitionId = null;

			try
			{
				switch (addressInfoObject.SymbolInfo.DataTypeEnum)
				{
					case CICSDrv.EDataTypeNum_t.DT_BIT:	// Boolean
						// Any ValueType other than single takes the array branch. For example,
						// DT_BIT with an array value and the bitNum address type maps to
						// ICSR_S7A_PD_OPT_BOOL_ARRAY.
						if(addressInfoObject.SymbolInfo.ValueType == EValueType.single)
							switch (addressInfoObject.SymbolInfo.AddressType)
							{
								case EAddressType.standard:
								case EAddressType.list:
									typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_STD_BOOLEAN, m_server.TypeNamespaceIndex);
									break;
								case EAddressType.bitNum:
								case EAddressType.freeCfg:
								case EAddressType.symbolicAT:
									typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_OPT_BOOLEAN, m_server.TypeNamespaceIndex);
									break;
								default:
									break;
							}
						else	// Array
							switch (addressInfoObject.SymbolInfo.AddressType)
							{
								case EAddressType.standard:
								case EAddressType.list:
									typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_STD_BOOL_ARRAY, m_server.TypeNamespaceIndex);
									break;
								case EAddressType.bitNum:
								case EAddressType.freeCfg:
								case EAddressType.symbolicAT:
									typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_OPT_BOOL_ARRAY, m_server.TypeNamespaceIndex);
									break;
								default:
									break;
							}
						break;					
					// All non-bit types go here. Strings are split out first, and everything else
					// is chosen by single versus array.
					default:	// Master array types				
					{
						switch (addressInfoObject.SymbolInfo.DataTypeEnum)
						{
							// Strings have no array variant: the choice depends only on the
							// address type.
							case CICSDrv.EDataTypeNum_t.DT_STRING:	// Special string type

								switch (addressInfoObject.SymbolInfo.AddressType)
								{
									case EAddressType.standard:
									case EAddressType.list:
										typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_STD_STRING, m_server.TypeNamespaceIndex);
										break;
									case EAddressType.bitNum:
									case EAddressType.freeCfg:
									case EAddressType.symbolicAT:
										typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_OPT_STRING, m_server.TypeNamespaceIndex);
										break;
									default:
										break;
								}
								break;
							default: 
							{
								if(addressInfoObject.SymbolInfo.ValueType == EValueType.single)
									switch (addressInfoObject.SymbolInfo.AddressType)
									{
										case EAddressType.standard:
										case EAddressType.list:
											typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_STD_BASETYPE, m_server.TypeNamespaceIndex);
											break;
										case EAddressType.bitNum:
										case EAddressType.freeCfg:
										case EAddressType.symbolicAT:
											typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_OPT_BASETYPE, m_server.TypeNamespaceIndex);
											break;
										default:
											break;
									}
								else	// Array
									switch (addressInfoObject.SymbolInfo.AddressType)
									{
										case EAddressType.standard:
										case EAddressType.list:
											typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_STD_BT_ARRAY, m_server.TypeNamespaceIndex);
											break;
										case EAddressType.bitNum:
										case EAddressType.freeCfg:
										case EAddressType.symbolicAT:
											typeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_OPT_BT_ARRAY, m_server.TypeNamespaceIndex);
											break;
										default:
											break;
									}
							}
							break;
						}
					}
					break;
				}
			}
			catch (Exception e)
			{
				// On an exception, the method logs the fault and returns null.
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: GetSymbolTypeDefinitionId: Exception! See the log file for a detailed fault description");
				logger.LogException(e, e.StackTrace);
			}

			return typeDefinitionId;
		}

		/// <summary>
		/// Creates a folder-like object node of type ICSR_S7A_PD_HIERACHY_TOP under
		/// symbolsFolderNodeId, with identifier "folder.symbol". When addNode is false, nothing is
		/// created and true is returned. A StatusException from the node manager is logged without
		/// details and returns false.
		/// </summary>
		private Boolean SetSingleBranchSymbolNode(String symbolsFolderIdentifier, NodeId symbolsFolderNodeId,
												String symbolName, bool addNode)
		{
			Boolean retVal = true;

			try
			{
				NodeId newSymbolTypeDefinitionId = null;
				NodeId newSymbolNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName, m_server.InstanceNamespaceIndex);

				if (addNode)
				{
					newSymbolTypeDefinitionId = new NodeId(UI_TYPES.ICSR_S7A_PD_HIERACHY_TOP, m_server.TypeNamespaceIndex);

					CreateObjectSettings	nodeObj = new CreateObjectSettings();

					nodeObj.ParentNodeId = symbolsFolderNodeId;
					nodeObj.ParentAsOwner = true;
					nodeObj.ReferenceTypeId = ReferenceTypeIds.Organizes;
					nodeObj.RequestedNodeId = newSymbolNodeId;
					// The browse name is created in the type namespace index, as it is for the
					// flat symbol nodes below.
					nodeObj.BrowseName = new QualifiedName(symbolName, m_server.TypeNamespaceIndex);
					nodeObj.TypeDefinitionId = newSymbolTypeDefinitionId;

					m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, nodeObj);
				}
			}
			catch (StatusException)
			{
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: status exception!");
				retVal = false;
			}
			catch (Exception e)
			{
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(e, e.StackTrace);
				retVal = false;
			}
            
			return retVal;
		}




		/// <summary>
		/// Creates or re-binds one symbol node. It creates the object node if needed, attaches
		/// type-specific detail nodes, and configures the "Value" variable with a new data source
		/// and access rights. When addNodesToNodeManager is false, it only reattaches
		/// addressInfoObject as user data on an existing Value node. It returns false for missing
		/// symbol info, a missing type definition, or an exception.
		/// </summary>
		private Boolean SetSingleFlatPhysicalSymbolNode(String symbolsFolderIdentifier, NodeId symbolsFolderNodeId,
			String symbolName, CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
		{
			Boolean retVal = true;
			
			try
			{
				NodeId newSymbolTypeDefinitionId = null;
				NodeId newSymbolNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName, m_server.InstanceNamespaceIndex);

				// m_ServerNodeList tracks node identifiers for the server node count. Contains is
				// checked before every Add, so each identifier appears once.
				if (!m_ServerNodeList.Contains(newSymbolNodeId.Identifier.ToString()))
					m_ServerNodeList.Add(newSymbolNodeId.Identifier.ToString());																	// In order to have the accurate server node number

				// Symbols without SymbolInfo, or with the unknown address type, get no node and
				// return false.
				if (addressInfoObject.SymbolInfo != null && addressInfoObject.SymbolInfo.AddressType != EAddressType.unknown)
				{
					newSymbolTypeDefinitionId = GetSymbolTypeDefinitionId(addressInfoObject);

					if (newSymbolTypeDefinitionId != null)
					{
						// The object node is created only if it is not already in memory, so
						// repeated builds keep existing nodes.
						if(addNodesToNodeManager && m_server.NodeManager.FindInMemoryNode(newSymbolNodeId) == null)
						{
							CreateObjectSettings	nodeObj = new CreateObjectSettings();
					
							nodeObj.ParentNodeId			= symbolsFolderNodeId;
							nodeObj.ParentAsOwner			= true;
							nodeObj.ReferenceTypeId			= ReferenceTypeIds.Organizes;
							nodeObj.RequestedNodeId			= newSymbolNodeId;
							nodeObj.BrowseName				= new QualifiedName(symbolName, m_server.TypeNamespaceIndex);
							nodeObj.TypeDefinitionId		= newSymbolTypeDefinitionId;
					
							m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, nodeObj);

							// Right after creation, the SignalCond.Name and SignalCond.Description
							// children under the new node are deleted.
							NodeId deletedNodeNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName + ".SignalCond.Name", m_server.InstanceNamespaceIndex);
							m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, deletedNodeNodeId, true);

							deletedNodeNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName + ".SignalCond.Description", m_server.InstanceNamespaceIndex);
							m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, deletedNodeNodeId, true);
						}
					}
					else
					{
						String errMsg = String.Format("S7A UA Server Thread: Symbol '{0}': Type definition missing!", symbolName);
						parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, errMsg);
						logger.LogError(errMsg);
						retVal = false;
					}

					// Setting Value
					TypeInfo dataType = new TypeInfo(BuiltInType.Boolean, -1);

					// Detail nodes depend on the data type. Bits get address info nodes, and
					// strings also get a string option node when HardwareOption is non-zero. All
					// other types also get signal conditioning nodes. The ValueNodesOnly setting
					// suppresses all of them.
					switch (addressInfoObject.SymbolInfo.DataTypeEnum)	// Only process values!
					{
						// Master array types
						case CICSDrv.EDataTypeNum_t.DT_BIT:	// Boolean

							if (!ServerService.CS7AOPCUAServerService.IDO_App_GP.ValueNodesOnly)
								SetSymbolPhysAddressInfoNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);

							if (addNodesToNodeManager)
							{
								if (addressInfoObject.SymbolInfo.ValueType == EValueType.isArray)
									dataType = TypeInfo.Arrays.Boolean;
								else
									dataType = TypeInfo.Scalars.Boolean;

								// The data source object starts with an empty Variant and is
								// stored on addressInfoObject.Value, which the access level code
								// below also uses.
								addressInfoObject.Value = CreateDrvProcessDataSourceObject(newSymbolNodeId, dataType, new Variant(), false);
							}
							break;
						case CICSDrv.EDataTypeNum_t.DT_STRING:	// Special string type

							if (!ServerService.CS7AOPCUAServerService.IDO_App_GP.ValueNodesOnly)
							{
								SetSymbolPhysAddressInfoNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);

								if (addressInfoObject.SymbolInfo.HardwareOption != 0)	// String specific info of STEP 7 symbols like max length!
									AddSymbolStringOptionNode(symbolsFolderIdentifier, symbolName, addressInfoObject.SymbolInfo.HardwareOption, addNodesToNodeManager);
							}

							if (addNodesToNodeManager)
							{
								dataType = TypeInfo.Scalars.String;
								// String values start as an empty string instead of an empty
								// Variant.
								addressInfoObject.Value = CreateDrvProcessDataSourceObject(newSymbolNodeId, TypeInfo.Scalars.String, new Variant(String.Empty), false);
							}

							break;
						// Master scalar types
						default:
							if (!ServerService.CS7AOPCUAServerService.IDO_App_GP.ValueNodesOnly)
							{
								SetSymbolPhysAddressInfoNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
								SetSymbolSignalCondNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
							}

							if (addNodesToNodeManager)
							{
								// All other types take their UA type from the driver data type and
								// the single/array value type.
								dataType = GalvaVan.GALSAREX.CTypeMapping.MapDriverDataTypeToUADataType(addressInfoObject.SymbolInfo.DataTypeEnum ,addressInfoObject.SymbolInfo.ValueType);
								addressInfoObject.Value = CreateDrvProcessDataSourceObject(newSymbolNodeId, dataType, new Variant(), false);
							}
							break;
					}
				
					VariableNode valueVariableNode = null;
					if (addNodesToNodeManager)
					{
						// Binds the "Value" child of the symbol node to addressInfoObject for
						// DataValue access. The returned node receives the data type, user data
						// and access rights below.
						valueVariableNode = m_server.NodeManager.SetVariableConfiguration(newSymbolNodeId,
							new QualifiedName("Value", m_server.TypeNamespaceIndex), (uint)EAttributeAccess.DataValue, addressInfoObject );

						if (!m_ServerNodeList.Contains(valueVariableNode.NodeId.Identifier.ToString()))
							m_ServerNodeList.Add(valueVariableNode.NodeId.Identifier.ToString());																	// In order to have the accurate server node number


						valueVariableNode.DataType = TypeUtils.GetDataTypeId(dataType);
						valueVariableNode.UserData = addressInfoObject;

						// Input-like memory areas (inputs, timers and periphery inputs) are
						// exposed read-only. All other
						// areas get read and write access.
						if (	addressInfoObject.SymbolInfo.MemArea == CICSDrvDataBlock.EMemArea_t.MA_I ||
								addressInfoObject.SymbolInfo.MemArea == CICSDrvDataBlock.EMemArea_t.MA_T ||
								addressInfoObject.SymbolInfo.MemArea == CICSDrvDataBlock.EMemArea_t.MA_PI)
							valueVariableNode.AccessLevel = (byte)EAttributeAccess.Read;
						else
							valueVariableNode.AccessLevel = (byte)(EAttributeAccess.Read | EAttributeAccess.Write);
						// The data source gets the same access level as the variable node, so
						// reads and writes are checked the same way in both places.
						addressInfoObject.Value.AccessLevel = valueVariableNode.AccessLevel;

						// Scalars get a single dimension of 0, and arrays get the symbol's
						// ArraySize.
						if (addressInfoObject.SymbolInfo.ValueType == EValueType.single)
							valueVariableNode.ArrayDimensions.Add(0);
						else
							valueVariableNode.ArrayDimensions.Add(addressInfoObject.SymbolInfo.ArraySize);

						String valueNodeIdentifierName = symbolsFolderIdentifier + "." + symbolName + ".Value";
						if (!m_ServerNodeList.Contains(valueNodeIdentifierName))
							m_ServerNodeList.Add(valueNodeIdentifierName);																	// In order to have the accurate server node number
					}
					else	// Just set node user data
					{
						// Rebind-only path: no node is created, and the existing Value node, if
						// found, gets the current address info as user data.
						String valueNodeIdentifierName = symbolsFolderIdentifier + "." + symbolName + ".Value";

						if (!m_ServerNodeList.Contains(valueNodeIdentifierName))
							m_ServerNodeList.Add(valueNodeIdentifierName);																	// In order to have the accurate server node number

						VariableNode existingNode = m_server.NodeManager.FindInMemoryNode(new NodeId(valueNodeIdentifierName, m_server.InstanceNamespaceIndex)) as VariableNode;

						if (existingNode != null)
							existingNode.UserData = addressInfoObject;
					}

					// With ValueNodesOnly set, the AddressSettings and SignalConditioning children
					// are removed from both m_ServerNodeList and the node manager on every call.
					if (ServerService.CS7AOPCUAServerService.IDO_App_GP.ValueNodesOnly)
					{
						String addSetNodeIdentifierName = symbolsFolderIdentifier + "." + symbolName + ".AddressSettings";
						m_ServerNodeList.Remove(addSetNodeIdentifierName);
						NodeId deletedNodeNodeId = new NodeId(addSetNodeIdentifierName, m_server.InstanceNamespaceIndex);
						m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, deletedNodeNodeId, true);
						
						addSetNodeIdentifierName = symbolsFolderIdentifier + "." + symbolName + ".SignalConditioning";
						m_ServerNodeList.Remove(addSetNodeIdentifierName);
						deletedNodeNodeId = new NodeId(addSetNodeIdentifierName, m_server.InstanceNamespaceIndex);
						m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, deletedNodeNodeId, true);
					}
				}
				else
				{
					String errMsg = String.Format("S7A UA Server Thread: Symbol '{0}': Symbol information missing or incomplete", symbolName);
					parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, errMsg);
					logger.LogError(errMsg);
					retVal = false;
				}
			}
			catch (Exception e)
			{
				// Any exception is logged to the viewer and the log file, and the method returns
				// false.
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(e, e.StackTrace);
				retVal = false;
			}
			return retVal;
		}
	}
}
