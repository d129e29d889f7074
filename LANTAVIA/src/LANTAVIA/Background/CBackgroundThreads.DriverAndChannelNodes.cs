/*
 * Builds the OPC UA address space for a driver process and the objects inside it.
 * ConnectToDriverProcess creates the driver object, subscribes to its property-change events and
 * polls until license data is valid. AddServerNodes then loads the signal conditioning and
 * hardware option lists and creates the server's folders. AddChannelNodes creates one object per
 * channel and, through AddNodesOfSingleChannel and AddDeviceNodes, the channel's devices. All of
 * them share m_s7aDrv, m_DrvObjectDict (name to driver object) and m_ServerNodeList (every node id
 * string created), so the Add methods need a connected m_s7aDrv. Methods catch their own
 * exceptions and log them to the viewer and the log file; most return false instead of throwing.
 */
using System;
using System.Collections.Generic;

using GalvaVan.GALSAREX;
using ICSDrvClassLibrary;

using NormeTra.UaBase;
using NormeTra.UaServer;
using S7AClassLibrary;
using S7ACallback;
using GalvaVan.GALSAREX.Methods;
using ICSDrvClassLibrary.Constants;
using NIOWrapper;

namespace LANTAVIA.Background
{
	public partial class CBackgroundThreads
	{
		#region Services
		/// <summary>
		/// Attaches a CSystemFunction with Address 0 and a function code as user data to each named
		/// child of m_opcServerNodeID. Later calls on those children can then find which system
		/// function to run. All calls share one try block, so an exception in one call leaves every
		/// later child without user data and returns false.
		/// </summary>
		private bool AddServerMethodes()
		{
			bool retVal = true; // No error

			try
			{
				NodeId newNodeId;
				newNodeId = new NodeId("Restart", m_server.TypeNamespaceIndex);
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("GetPropertyData", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGetPropertyData });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("SetPropertyData", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkSetPropertyData });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("ValidateCertificate", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkValidateCertificate });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("GetCurrentCertificate", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGetCurrentCertificates });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("CreateCertificate", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkCreateNewCertificate });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("SaveConfiguration", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkSaveConfiguration });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("ReloadServer", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkReloadConfiguration });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("RegisterServerAtGDS", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGDSRegisterServer });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("UpdateTrustListFromGDS", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGDSUpdateApplicationTrustList });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("UpdateTrustListAtLDS", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkUpdateServerTrustList });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("StartCertificateRequestAtGDS", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGDS_StartNewKeyPairRequest });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("FinishCertificateRequestAtGDS", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGDS_FinishRequest });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("FindGDServers", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGDS_FindApplications });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("GetGDSEndpointUrls", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGetEndpointUrls });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("GetCertsFromStore", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkGetTrustList });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("SaveCertificateToStore", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkDownloadCertificate });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("MoveCertificateFromTo", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkMoveOrCopyCertificate });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("RemoveCertificateFrom", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkRemoveCertificate });
				m_server.NodeManager.SetChildUserData(m_opcServerNodeID, new QualifiedName("TestEndpoint", m_server.TypeNamespaceIndex), new CSystemFunction() { Address = 0, Function = (int)ESystemFunctions.FkParseDiscoveryUrl });
			}

			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}

		#endregion

		#region Private Methods

		#region Connect/Disconnect with the Driver
		private bool ConnectToDriverProcess()
		{
			// Starts as true; only a logged failure sets it to false.
			bool retVal = true; //no Error

			try
			{
				// A driver object that already exists is reused, so Initialize runs only on the
				// first connect or after DisconnectFromDriverProcess has set the field to null.
				if (m_s7aDrv == null)
				{
					m_s7aDrv = new CS7ADrv();

					// A nonzero Initialize result is logged with the COM HRESULT, but the check
					// below still decides whether the connection is used.
					if (m_s7aDrv.Initialize() != 0)
					{
						String strMsg = string.Format("S7A UA Server Thread: Connect to S7ADrv process failed with hResult {0}!", m_s7aDrv.Last_COM_HResult);
						parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, strMsg);
						logger.LogError(strMsg);
						retVal = false;
					}
				}
				// The driver counts as connected only when its last COM HRESULT is S_OK. This
				// covers both a newly created driver and one that already existed.
				if (m_s7aDrv != null && m_s7aDrv.Last_COM_HResult == (int)HRESULTS.S_OK)
				{
					//Register the property change
					m_drvPropertyChangeSink = new CS7ADrvPropertyChangedSink();
					// The sink cookie is returned by reference so the subscription can be
					// identified later; the handler is attached after the sink is registered.
					m_s7aDrv.ConnectToPropertyChangeSink(m_drvPropertyChangeSink, ref m_drvPropertyChangeSinkCookie);
					m_drvPropertyChangeSink.ServerObjectPropertyChanged += new ServerObjectPropertyChangedEventHandler(S7ADrv_ServerObjectPropertyChanged);

					//read the confuration values to make sure the driver is running
					m_s7aDrv.GetPropertyValues("Configuration");
					// check for license and correct it otherwise
					DateTime time = System.DateTime.Now + new TimeSpan(0, 0, 30);	//wait for maximum 30s

					// Queries the license properties again and again with no pause until
					// LicenseInfoValid turns true or the 30-second deadline passes. A driver that
					// never reports a license therefore blocks this thread for about 30 seconds.
					do
					{
						m_s7aDrv.GetPropertyValues("License");
					}
					while ((!m_s7aDrv.LicenseInfoValid) && System.DateTime.Now < time);

					// On this path the license result alone sets retVal, overwriting any earlier
					// value.
					if (m_s7aDrv.LicenseInfoValid)
					{
						retVal = true;	// No Error
					}
					else
					{
						String strMsg = "S7A UA Server Thread: The S7ADrv process does not provide the license information!";
						parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, strMsg);
						logger.LogError(strMsg);
						retVal = false;
					}

					// Runs whether or not the license was valid, as long as the HRESULT check
					// passed.
					NIOAPI.NIO.LoadDriverSpecificNioDLL("S7A"); // Only for correct Information in the NIOModuleHandler Object --> for Debugging

				}
				else
				{
					String strMsg = "S7A UA Server Thread: Unable to connect to S7ADrv process!";
					parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, strMsg);
					logger.LogError(strMsg);

					retVal = false;
				}
			}
			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}

			return retVal;
		}

		private bool DisconnectFromDriverProcess()
		{
			// Returns false only if Deinitialize throws.
			bool retVal = true; //no Error

			try
			{
				if (m_s7aDrv != null)
				{
					// The field is cleared only after Deinitialize returns. If Deinitialize
					// throws, the old instance stays in m_s7aDrv and the next connect reuses it.
					m_s7aDrv.Deinitialize();
					m_s7aDrv = null;
				}
			}
			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}

		#endregion

		#region Server Object Property Change Event
		/// <summary>
		/// Handles property-change notifications from the driver sink. Only a symbol change acts,
		/// reloading the symbols of the object named in the event. Every other operation is
		/// ignored. The handler always returns true, even after logging an exception.
		/// </summary>
		private bool S7ADrv_ServerObjectPropertyChanged(object sender, ServerObjectPropertyChangedEventArgs e)
		{
			try
			{
				// The raw operation value is cast to the driver's enum, so values outside the enum
				// simply fail the comparison below.
				CICSDrv.EPropertyChangeId_t operation = (CICSDrv.EPropertyChangeId_t)e.Operation;

				if (operation == CICSDrv.EPropertyChangeId_t.ePropertyChangeSymbols)
				{
					ReloadSymbols(e.ObjectName);
				}
			}//try ends
			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);
			}
			return true;
		}

		#endregion
		#region Signal Conditioning List and Hardware Options List for the Driver
		//load Driver's Signal Conditioining List
		private bool LoadDriversSignalConditionsList()
		{
			// Loads the driver's signal conditioning names and wraps each one in a CSigCondEntry
			// in m_signalCondList. The list is replaced by an empty one before the query. If the
			// driver returns null or throws, the field stays empty and the method returns false.
			bool retVal = true; //no Error

			try
			{
				List<string> signalCondList = null;

				m_signalCondList = new List<CSigCondEntry>();

				// The driver fills the list through the ref argument; null means it supplied no
				// list at all.
				m_s7aDrv.GetSigCondList(ref signalCondList);

				if (signalCondList != null)
				{
					foreach (string sigCond in signalCondList)
					{

						m_signalCondList.Add(new CSigCondEntry(sigCond));
					}

				}
				else
				{
					//error log
					String strMsg = "S7A UA Server Thread: Signal Conditioning List is empty!";
					parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, strMsg);
					logger.LogError(strMsg);
					retVal = false;
				}
			}
			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}

		//load Drivers Hardware Options List
		private bool LoadDriversHardwareOptionsList()
		{
			// Works like the signal conditioning loader for hardware options: m_hwoList is reset
			// to empty, and each returned string becomes a CHwoEntry. A null result or an
			// exception leaves it empty and returns false.
			bool retVal = true; //no Error

			try
			{
				List<string> hwoList = null;

				m_hwoList = new List<CHwoEntry>();

				m_s7aDrv.GetHardwareOptionList(ref hwoList);

				if (hwoList != null)
				{
					foreach (string hwo in hwoList)
					{
						m_hwoList.Add(new CHwoEntry(hwo));
					}
				}
				else
				{

					//error log
					String strMsg = "S7A UA Server Thread: Hardware Options List is empty!";
					parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, strMsg);
					logger.LogError(strMsg);
					retVal = false;
				}
			}
			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}
		#endregion
		#region Add Server-, Channel- and Device Nodes
		#region Add data item nodes from driver object to server

		//***********************************************************
		//add nodes of Server to server
		private bool AddServerNodes(string driverObjectName, string nodeIdStringServer, bool addNodesToNodeManager)
		{
			// Creates the server object's folders under nodeIdStringServer. For "Srv" it creates
			// root "Srv", then "Srv.ConfigurationTotals", "Srv.CommunicationTotals",
			// "Srv.WriteQueue", "Srv.Performance", "Srv.LicenseInformation" and "Srv.Symbols".
			// Each id string is recorded in m_ServerNodeList. The suffix tells
			// AddDriverObjectNodes which group of properties to add.
			bool retVal = true; //no Error
			NodeId nodeIdFolder = null;

			// Dictionary.Add throws when driverObjectName is already a key. A repeated call with
			// the same name therefore creates no nodes and returns false.
			try
			{
				//add driver object to dictionary at first
				m_DrvObjectDict.Add(driverObjectName, m_s7aDrv);

				//read signalling condition- and hardware options list
				LoadDriversSignalConditionsList();
				// The results of both list loaders are ignored, so node creation goes on even if a
				// list could not be loaded.
				LoadDriversHardwareOptionsList();

				//read all properties
				m_s7aDrv.GetPropertyValues("Configuration");
				// Configuration and Statistics are read before any folder is built, so the
				// property nodes are created from current values.
				m_s7aDrv.GetPropertyValues("Statistics");

				//create some temporary variables
				String nodeIdStringMember = "";
				String nodeIdSuffix = "";

				//add "Root" node folder
				nodeIdSuffix = "Root";
				nodeIdStringMember = nodeIdStringServer;
				m_ServerNodeList.Add(nodeIdStringMember);
				m_nodeIdDrvRoot = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				// The root node id is stored on the driver object so later code can find the
				// driver's node from the object.
				m_s7aDrv.Tag = m_nodeIdDrvRoot;
				AddDriverObjectNodes(m_s7aDrv, driverObjectName, m_nodeIdDrvRoot, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

				//add "ConfigurationTotals" node folder
				nodeIdSuffix = "ConfigurationTotals";
				nodeIdStringMember = nodeIdStringServer + "." + nodeIdSuffix;
				m_ServerNodeList.Add(nodeIdStringMember);
				nodeIdFolder = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				AddDriverObjectNodes(m_s7aDrv, driverObjectName, nodeIdFolder, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

				//add "CommunicationTotals" node folder
				nodeIdSuffix = "CommunicationTotals";
				nodeIdStringMember = nodeIdStringServer + "." + nodeIdSuffix;
				m_ServerNodeList.Add(nodeIdStringMember);
				nodeIdFolder = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				AddDriverObjectNodes(m_s7aDrv, driverObjectName, nodeIdFolder, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

				//add "WriteQueue" node folder
				nodeIdSuffix = "WriteQueue";
				nodeIdStringMember = nodeIdStringServer + "." + nodeIdSuffix;
				m_ServerNodeList.Add(nodeIdStringMember);
				nodeIdFolder = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				AddDriverObjectNodes(m_s7aDrv, driverObjectName, nodeIdFolder, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

				//add "Performance" node folder
				nodeIdSuffix = "Performance";
				nodeIdStringMember = nodeIdStringServer + "." + nodeIdSuffix;
				m_ServerNodeList.Add(nodeIdStringMember);
				nodeIdFolder = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				AddDriverObjectNodes(m_s7aDrv, driverObjectName, nodeIdFolder, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

				//add "LicenseInformation" node folder
				nodeIdSuffix = "LicenseInformation";
				nodeIdStringMember = nodeIdStringServer + "." + nodeIdSuffix;
				m_ServerNodeList.Add(nodeIdStringMember);
				nodeIdFolder = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				AddDriverObjectNodes(m_s7aDrv, driverObjectName, nodeIdFolder, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

				//add "Symbols" node folder
				nodeIdStringMember = nodeIdStringServer + ".Symbols";
				m_ServerNodeList.Add(nodeIdStringMember);
				nodeIdFolder = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				// Symbol nodes start at an empty symbol path; the true argument is passed as
				// given.
				AddDriverObjectSymbolNodes(m_s7aDrv, driverObjectName, string.Empty, true, nodeIdFolder, nodeIdStringMember, addNodesToNodeManager);
			}

			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}
		/// <summary>
		/// Creates the "&lt;server&gt;.Channels" folder and one node tree per channel that the
		/// driver reports. The folder id is recorded even when addNodesToNodeManager is false, so
		/// the node list is complete in both modes.
		/// </summary>
		private bool AddChannelNodes(string nodeIdStringServer, bool addNodesToNodeManager)
		{
			bool retVal = true; //no Error

			try
			{
				//create node folder for channels
				NodeId nodeIdChannelsFolder = new NodeId(nodeIdStringServer + ".Channels", m_server.InstanceNamespaceIndex);
				m_ServerNodeList.Add(nodeIdChannelsFolder.Identifier.ToString());

				if (addNodesToNodeManager)
				{
					m_server.NodeManager.SetVariableConfiguration(nodeIdChannelsFolder, (uint)0, "ChannelsFolder");
				}

				//get channels list 
				m_s7aDrv.GetChannelList();

				//create channel nodes foreach channel in list
				foreach (CICSDrvChannel channel in m_s7aDrv.ChannelList)
				{
					//create dictionary of the channel name and his driver object
					if (!m_DrvObjectDict.ContainsKey(channel.Name))
					{
						// A channel named like an existing entry, such as the server object or an
						// earlier channel, keeps the earlier object in the dictionary, but its
						// nodes are still created.
						m_DrvObjectDict.Add(channel.Name, channel);
					}

					// The return value is ignored; AddNodesOfSingleChannel catches its own
					// exceptions, so one failing channel does not stop the loop.
					AddNodesOfSingleChannel(nodeIdChannelsFolder, channel, addNodesToNodeManager);
				}
			}

			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Creates the object node for one channel, e.g. "Srv.Channels.PLC1", typed by its
		/// communication way. Under it go the Root properties, ConfigurationTotals,
		/// CommunicationTotals, Performance, Symbols and the Devices subtree. Unlike the server
		/// object, a channel gets no WriteQueue or LicenseInformation folder.
		/// </summary>
		private bool AddNodesOfSingleChannel(NodeId nodeIdChannelsFolder, CICSDrvChannel channel, bool addNodesToNodeManager)
		{
			bool retVal = true; //no Error
			NodeId nodeIdFolder = null;

			try
			{
				//create node Folder for single channels
				string nodeIdStringMember = nodeIdChannelsFolder.Identifier + "." + channel.Name;
				NodeId nodeIdMember = new NodeId(nodeIdStringMember, m_server.InstanceNamespaceIndex);
				// The id is recorded and set as the channel's Tag before the type check. Both stay
				// set even when the channel gets no nodes.
				m_ServerNodeList.Add(nodeIdMember.Identifier.ToString());

				//Set argument as tag for later use
				channel.Tag = nodeIdMember;

				NodeId newNodeTypeId = null;

				// A communication way without a case here leaves newNodeTypeId null, and the whole
				// node subtree for that channel is skipped.
				switch (channel.CommWay)
				{
					case CICSDrvChannel.ECommWay_t.TCP_S7:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.EthernetPlc, m_server.TypeNamespaceIndex);
						break;
					case CICSDrvChannel.ECommWay_t.TCP_TIA:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.Rfc1006Plc, m_server.TypeNamespaceIndex);
						break;
					case CICSDrvChannel.ECommWay_t.MPI_PB_CIF_50:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.MpiPlc, m_server.TypeNamespaceIndex);
						break;
					case CICSDrvChannel.ECommWay_t.PG_PC_INTERFACE:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.MpiR0Plc, m_server.TypeNamespaceIndex);
						break;
					case CICSDrvChannel.ECommWay_t.TCP_ALARM:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.Pc_PlcTcpCom, m_server.TypeNamespaceIndex);
						break;
					case CICSDrvChannel.ECommWay_t.SIMOTION:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.PpiPlc, m_server.TypeNamespaceIndex);
						break;
					case CICSDrvChannel.ECommWay_t.TCP_S5:
						newNodeTypeId = new NodeId((uint)ICSOPCUAClassLibrary.CICSPlc.BrowserNodeIds.L3cPlc, m_server.TypeNamespaceIndex);
						break;
				}



				if (newNodeTypeId != null)
				{
					try
					{
						if (addNodesToNodeManager)
						{
							// The new object sits under the channels folder through an Organizes
							// reference. The channel name is its browse name, and the channels
							// folder is both owner and notifier parent.
							var settings = new CreateObjectSettings()
							{
								ParentNodeId = nodeIdChannelsFolder,
								ParentAsOwner = true,
								ReferenceTypeId = ReferenceTypeIds.Organizes,
								RequestedNodeId = nodeIdMember,
								BrowseName = new QualifiedName(channel.Name, m_server.TypeNamespaceIndex),
								TypeDefinitionId = newNodeTypeId,
								NotifierParent = nodeIdChannelsFolder
							};

							m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, settings);
						}

						//create node folder for channel ConfigurationTotals
						string nodeIdStringFolder = string.Empty;
						string nodeIdSuffix = "";

						channel.GetPropertyValues("Configuration");
						channel.GetPropertyValues("Statistics");

						//channel nodes
						nodeIdSuffix = "Root";
						// Root properties go directly on the channel object; its id was already
						// added to m_ServerNodeList above, so it is not added again.
						AddDriverObjectNodes(channel, channel.Name, nodeIdMember, nodeIdStringMember, nodeIdSuffix, addNodesToNodeManager);

						nodeIdSuffix = "ConfigurationTotals";
						nodeIdStringFolder = nodeIdStringMember + "." + nodeIdSuffix;
						m_ServerNodeList.Add(nodeIdStringFolder);
						nodeIdFolder = new NodeId(nodeIdStringFolder, m_server.InstanceNamespaceIndex);
						AddDriverObjectNodes(channel, channel.Name, nodeIdFolder, nodeIdStringFolder, nodeIdSuffix, addNodesToNodeManager);

						//channel nodes
						nodeIdSuffix = "CommunicationTotals";
						nodeIdStringFolder = nodeIdStringMember + "." + nodeIdSuffix;
						m_ServerNodeList.Add(nodeIdStringFolder);
						nodeIdFolder = new NodeId(nodeIdStringFolder, m_server.InstanceNamespaceIndex);
						AddDriverObjectNodes(channel, channel.Name, nodeIdFolder, nodeIdStringFolder, nodeIdSuffix, addNodesToNodeManager);

						//create folder for Performance
						nodeIdSuffix = "Performance";
						nodeIdStringFolder = nodeIdStringMember + "." + nodeIdSuffix;
						m_ServerNodeList.Add(nodeIdStringFolder);
						nodeIdFolder = new NodeId(nodeIdStringFolder, m_server.InstanceNamespaceIndex);
						AddDriverObjectNodes(channel, channel.Name, nodeIdFolder, nodeIdStringFolder, nodeIdSuffix, addNodesToNodeManager);

						//"Symbols" node folder
						nodeIdStringFolder = nodeIdStringMember + ".Symbols";
						m_ServerNodeList.Add(nodeIdStringFolder);
						nodeIdFolder = new NodeId(nodeIdStringFolder, m_server.InstanceNamespaceIndex);
						AddDriverObjectSymbolNodes(channel, channel.Name, string.Empty, true, nodeIdFolder, nodeIdStringFolder, addNodesToNodeManager);

						//all devices of single channel
						AddDeviceNodes(nodeIdStringMember, channel, addNodesToNodeManager);
					}
					catch (StatusException ex)
					{
						// A duplicate node id, or any other status error, skips the rest of this
						// channel's nodes. Both cases are logged, and the method still returns
						// true.
						if (ex.StatusCode == StatusCodes.BadNodeIdExists)
						{
							string strMsg = string.Format("S7A UA Server Thread: Channel '{0}': Node Id '{1}' is already in use!", channel.Name, nodeIdMember.Identifier);
							parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, strMsg);
							logger.LogError(strMsg);
						}
						else
							logger.LogException(ex);
					}
				}
			}

			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}


		/// <summary>
		/// Creates the "&lt;channel&gt;.Devices" folder, e.g. "Srv.Channels.PLC1.Devices", and
		/// builds the nodes of each device in the channel's device list. As with channels, the
		/// folder is configured in the node manager only when addNodesToNodeManager is true, but
		/// its id is always recorded.
		/// </summary>
		private bool AddDeviceNodes(string nodeIdStringChannel, CICSDrvChannel channel, bool addNodesToNodeManager)
		{
			bool retVal = true; //no Error

			try
			{
				//create nodeIds for the devices
				NodeId nodeIdDeviceFolder = new NodeId(nodeIdStringChannel + ".Devices", m_server.InstanceNamespaceIndex);
				m_ServerNodeList.Add(nodeIdDeviceFolder.Identifier.ToString());

				if (addNodesToNodeManager)
				{
					m_server.NodeManager.SetVariableConfiguration(nodeIdDeviceFolder, (uint)0, "DevicesFolder");
				}

				//get device list of single channel
				//in GetDeviceList is the property gettet; in AddNodesOfSingleDevice the setting of the tags happens for the substance
				//if the tag is null, the node can not be deleted
				channel.GetDeviceList();


				//create device nodes foreach device in devicelist
				foreach (CICSDrvDevice device in channel.DeviceList)
				{
					//create dictionary of the device name and his driver object
					if (!m_DrvObjectDict.ContainsKey(device.Name))
					{
						// Device names share the dictionary with channels and the server object,
						// so only the first object registered under a name is kept.
						m_DrvObjectDict.Add(device.Name, device);
					}

					// The result is not checked, so a failing device does not stop the remaining
					// devices.
					AddNodesOfSingleDevice(nodeIdDeviceFolder, device, addNodesToNodeManager);
				}
			}

			catch (Exception ex)
			{
				// log
				parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				logger.LogException(ex, ex.StackTrace);

				retVal = false;
			}
			return retVal;
		}
		#endregion
		#endregion
		#endregion
	}
}
