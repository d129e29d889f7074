namespace LANTAVIA.Background
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.InteropServices;
	using LANTAVIA.LogMessageBuffer;
	using ICSDrvClassLibrary;
	using GalvaVan.GALSAREX;
	using NIOWrapper;
	using ServerService;
	using NormeTra.UaBase;
	using NormeTra.UaServer;
	using ObjectTypeIds = NormeTra.UaBase.ObjectTypeIds;

	public partial class CBackgroundThreads
	{
		/// <summary>
		/// Thread Message Base class
		/// </summary>
		public class CThreadMessage
		{
			/// <summary>
			/// Source und Destination of Thread Messages
			/// </summary>
			public enum EMessageSrcDestThread
			{

				Foreground,			//-->	Message from Foreground to Background Thread
				ServerThread,		//	Message from Background Thread (UA Service) to Foreground
				AgentThread,		//	Message from Background Thread (ICS Agent Communication) to Foreground
				CommunicationThread,//	Message from Background Thread (S7 Device Communication) to Foreground
				UAServerManager,	//	Message from UAServerManager to JobManager(UAServerThread)
				UAMethodDispatcher, //	Message from OPCUA Method Dispatcher to Tread StartInvokeMethod
			}

			/// <summary>
			/// Message Type
			/// </summary>
			public enum EMessageType
			{

				Request,			//-->
				Response,			//<--
				Indication,			//<-->
			}

			/// <summary>
			/// Message Identifier
			/// </summary>
			public enum EMessageID
			{

				none = 0x0000,		    //	unknown

				treadTerminate,		//-->	Tell Background Thread, that Service is stopping
				endpointList,		//<->(See: COPCUA_EndpointList)
									//	SServer     ->	List of active Servers (0) or
									//	Client      ->	active Server Endpoint List Result (1)
				serverStart,		//<-->(See: KeyValuePair<int,string>)
									//	SServer     ->	Result of starting Server(0), Server Name(I), Port(II)
									//	Client      ->	Start Server Command(0), Server Name(I), Port(II)
				serverStop,			//<-->(See: KeyValuePair<int,string>)
									//	SServer     ->	Result of stopping Server(0), Server Name(I), Port(II)
									//	Client      ->	Stopp Server Command(0), Server Name(I), Port(II)
				serverReload,		//<-->(See: KeyValuePair<int,string>)
									//	SServer     ->	Result of reloading Server(0), Server Name(I), Port(II)
									//	Client      ->	Reload Server Command(0), Server Name(I), Port(II)
				configLoad,			//<-->(See: String)
									//	SServer     ->	Configuration Load Result(...)
									//	Client      ->	Load Configuration Command(ServerConfigFilePath)
				addAgent,			//<-->(See: PanelAgentInfo)
									//	SServer     ->	Success(1), stored Agent(I...II)
									//	Client      ->	Add new Agent(I...II)
				startAgent,			//<-->(See: KeyValuePair<ushort,short>)
									//	SServer     ->	Success(1)
									//	SServer     ->	Result of starting Agent(0)				
									//	Client      ->	Add new Slave(0), Agent Number(I), Slave Number(II)
				addDevice,			//<-->(See: S7DeviceHandle)
									//	SServer     ->	Success(1), stored handle(I...II)
									//	Client      ->	Add new Slave(0), Agent Number(I), Slave Number(II)
				connectToAgentOrDevice, //<-->	(See: S7ConnectionStatus)
									//  SServer     ->  Success(1), connect status (I...II)
									//  Client      -> Connection-STATE(0), AgentNumber(I), S7DeviceNumber(II)
				deviceCurrentData,	//<<--  (See: S7AOPCUAServerThreadMessageExtensions)
									//  SServer     ->  Write Device "Current-Data" to File
				deviceSampleData,	//<<--  (See: S7AOPCUAServerThreadMessageExtensions)
									//  SServer     ->  Write Device "Sample-Data" to File
				deviceErrorMsg,	    //<<--  (See: S7AOPCUAServerThreadMessageExtensions)
									//  SServer     ->  Write Device "Error-Message" to File
				nodeManagerStarted, //<--
									//	SServer     ->	UaNodeManager erfolgreich gestartet
				nodeManagerStartException, //<<--(See: UaNodeManagerStartException)
									//	SServer     ->	Parsing des NodeManager Config-File miT nexception abgebrochen


			 #region Reload Config Files
				registerException,		//<<--(See: UaNodeManagerRegisterException)
										//	SServer     ->	Exception bei Node-Registrierung im Directory (e.g. DUPLICATE_NODE_NAME)
				reloadChannels,				//<-->//  SServer     ->	(empty)
											//	Client      ->	(empty)
				reloadSymbolsFolder,		//<-->//  SServer     ->	(empty)
											//	Client      ->	(empty)
				reloadSingleSymbol,			//<<--(See: CS7AOPCUAServerThreadMessageSingleSymbolReloadParams)
											//  Client      ->	SyncSingleSymbol Operation
				reloadTiaBranch,			//<-->(See: CS7AOPCUAServerThreadMessageReloadTiaBranch)
											//	Client      ->	Request with new Branch
											//  SServer     ->	Response with Success(1)
			#endregion Reload Config Files

				//Registered UA-Client Sessions
				sessionCreated,				//<<-- (See: S7AOPCUAServerThreadMessageSessionData)
											//  SServer     ->	CreateSessionCompleted,  Args: ClientIp, SessionId, AuthToken
				sessionActivated,			//<<-- (See: S7AOPCUAServerThreadMessageSessionData)
											//  SServer     ->	OnIdentityValidated, Args: AuthToken
				sessionClosed,				//<<-- (See: S7AOPCUAServerThreadMessageSessionData)
											//  SServer     ->	CloseSessionCompleted, Args: SessionId, 
				sessionUpdateClientLastContactTime,	//<<-- (See: S7AOPCUAServerThreadMessageSessionData)

			}

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="_type">Message Type (Request, Response)</param>
			/// <param name="_id">Message Identifier</param>
			public CThreadMessage(EMessageType _type, EMessageID _id)
			{
				this.MsgType = _type;
				this.MsgId = _id;
			}

			/// <summary>
			/// The Message Source
			/// </summary>
			public EMessageSrcDestThread MsgSource { get; set; }
			/// <summary>
			/// The Message Destination
			/// </summary>
			public EMessageSrcDestThread MsgDest { get; set; }
			/// <summary>
			/// The Message Type
			/// </summary>
			public EMessageType MsgType { get; set; }
			/// <summary>
			/// The Message Identifier
			/// </summary>
			public EMessageID MsgId { get; set; }
			/// <summary>
			/// The Response Queue
			/// </summary>
			public CThreadMessageQueue ResponseQueue { get; set; }
			/// <summary>
			/// The Foreground Error Code
			/// </summary>
			public EForgroundErrorCodes FG_ErrorCode { get; set; }
			/// <summary>
			/// The Function Step where an Error occured
			/// </summary>
			public string FunctionStepWhError { get; set; }
			/// <summary>
			/// The Background Error Code
			/// </summary>
			public LANTAVIA.Logger.EBackgroundErrorCodes BG_ErrorCode { get; set; }
			/// <summary>
			/// The Error Text
			/// </summary>
			public string ErrorText { get; set; }
			/// <summary>
			/// The flieled Exception
			/// </summary>
			public Exception Exception { get; set; }
		}


		/// <summary>
		/// Drains the driver's change-notice buffer in batches of up to 100 entries and pushes each
		/// changed value, or a bad status, to the subscribed monitored items. licenseInfo is passed
		/// by ref so the demo-expiry state change is visible to the caller.
		/// </summary>
		private void PollExceptionsAtDrv(ref int licenseInfo, DateTime demoStartTime)
		{
			LBHEX[] excEntries = new LBHEX[100];
			System.UInt16 noOfExcEntries = 0;
			object value = null;
			string logMsg;
			bool showIncSpLbDeviceException = false;

			try
			{
				// licenseInfo -1 marks an unlicensed demo; it is set to -2 once the expiry has
				// been handled, so the warning and the bad-status sweep run only once.
				if (licenseInfo == -1)
				{
					if (demoStartTime + new TimeSpan(0, 120, 0) < DateTime.Now)
					{
						// After the demo window (120 minutes from demoStartTime) runs out, fetched
						// entries are still drained from the driver but no longer applied to any
						// value.
						showIncSpLbDeviceException = true;
					}
				}

				//Loop, fetch as long ther are Excs in the FIFO-Buffer
				do 
				{
					if (NIOAPI.NIO.IsNioDllLoaded)
					{
						//Read available Exceptions from NIO Driver
						NIOAPI.NIO.NIO_fetchOPCUA(ref excEntries, (ushort)excEntries.Length, out noOfExcEntries);

						#region Process the fetched exceptions
						if (showIncSpLbDeviceException == false && noOfExcEntries > 0)
						{
							DateTime timestamp = DateTime.Now;
							for (int entryIndex = 0; entryIndex < noOfExcEntries; entryIndex++)
							{
								var currExcEntry = excEntries[entryIndex];
								//Process all pending Exception-Entries
								try
								{
									//Parse GCHandlecookie and get new clrGCHandle
									IntPtr clrGCHandlePtrCookie = CS7ADrvProcessDataAddressInfo.GCHandleCookieTable.GetHandle((System.IntPtr)currExcEntry.ipn);
									if (clrGCHandlePtrCookie != IntPtr.Zero)
									{
										//Acquire the clrGCHandle
										GCHandle gcHandle = GCHandle.FromIntPtr(clrGCHandlePtrCookie);
										//get the CS7ADrvProcessDataAddressInfo object
										CS7ADrvProcessDataAddressInfo symbolInfo = (CS7ADrvProcessDataAddressInfo)gcHandle.Target;
										if (symbolInfo != null)
										{
											CS7ADrvProcessValue processValueEntry = (symbolInfo.Value as CS7ADrvProcessValue);
											// Items nobody monitors are skipped entirely; no
											// driver read is done for them.
											if (processValueEntry != null && processValueEntry.MonitoredItems != null && processValueEntry.MonitoredItems.Count() > 0)
											{
												// Held for the whole read-convert-notify sequence so
												// the subscriber list cannot change while
												// notifications are sent.
												lock (processValueEntry.MonitoredItems)
												{
													// Reset per entry so a value from the previous entry
													// never leaks into this one.
													value = null;
													// Causes 1 and 2 trigger a fresh read of the value;
													// cause 3 only marks the item out of service; any
													// other cause is ignored.
													if (currExcEntry.cause == 0x0002 || currExcEntry.cause == 0x0001)
													{
														if (NIOAPI.ReadValue(symbolInfo.SymbolInfo, out ushort itemErrorCode, out value, out ushort readQuality, out CICSDrvSymbol newSymbolInfo))
														{
															//NIO Driver Exception Read Call returned with success
															if (itemErrorCode == 0)
															{
																//The Status as Returned by API is Ok!
																NormeTra.UaBase.StatusCode valueStatusCode = Opc.Ua.UAHelper.MapOPCDAQualityToUaStatusCode(readQuality);
																// Only Good and GoodLocalOverride deliver a value;
																// other qualities send just a status.
																if (valueStatusCode == StatusCodes.Good || valueStatusCode == StatusCodes.GoodLocalOverride)
																{
																	if (symbolInfo.SymbolInfo.EguType == EEguType.egu_A || symbolInfo.SymbolInfo.EguType == EEguType.egu_D)
																	{
																		if (value != null)
																		{
																			TypeInfo valueTypeInfo = CTypeMapping.MapDriverDataTypeToUADataType((CICSDrv.EDataTypeNum_t)symbolInfo.SymbolInfo.DataType, symbolInfo.SymbolInfo.ValueType);
																			// Stays Null for an unsupported type, so the Value
																			// check below logs instead of notifying.
																			Variant monitoredItemValue = Variant.Null;
																			if (valueTypeInfo != null)
																			{
																				try
																				{
																					switch (valueTypeInfo.BuiltInType)
																					{
																						case BuiltInType.Boolean:
																							// ValueRank 1 means a one-dimensional array. For
																							// numeric arrays the driver delivers double[], which
																							// is cast element-wise, truncating toward zero; e.g.
																							// 3.9 becomes 3 for Byte, and out-of-range values
																							// wrap rather than throw.
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								// Array reference
																								monitoredItemValue = new Variant((bool[])value);
																							}
																							else
																							{
																								System.Diagnostics.Trace.WriteLine(string.Format("Boolean value {0}", (bool)value));
																								monitoredItemValue = new Variant((bool)value);
																							}
																							break;
																						case BuiltInType.Byte:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								// Array reference: Convert Double -> Byte!
																								byte[] convertedArray = Array.ConvertAll<Double, Byte>((double[])value, x => (byte)x);
																								monitoredItemValue = new Variant();
																								monitoredItemValue.setByteArray(convertedArray);
																							}
																							else
																							{
																								// Scalars use Convert, which rounds (2.5 becomes 2,
																								// 3.5 becomes 4) and throws OverflowException on
																								// out-of-range values; the catch below logs that.
																								monitoredItemValue = new Variant(Convert.ToByte(value));
																							}
																							break;
																						case BuiltInType.SByte:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> SByte!
																								sbyte[] convertedArray = Array.ConvertAll<Double, sbyte>((double[])value, x => (sbyte)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToSByte(value));
																							}
																							break;
																						case BuiltInType.UInt16:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> UInt16!
																								ushort[] convertedArray = Array.ConvertAll<Double, UInt16>((double[])value, x => (ushort)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToUInt16(value));
																							}
																							break;
																						case BuiltInType.Int16:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> Int16!
																								short[] convertedArray = Array.ConvertAll<Double, Int16>((double[])value, x => (short)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToInt16(value));
																							}
																							break;
																						case BuiltInType.UInt32:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> UInt32!
																								uint[] convertedArray = Array.ConvertAll<Double, UInt32>((double[])value, x => (uint)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToUInt32(value));
																							}
																							break;
																						case BuiltInType.Int32:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> Int32!
																								int[] convertedArray = Array.ConvertAll<Double, Int32>((double[])value, x => (int)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToInt32(value));
																							}
																							break;
																						case BuiltInType.Float:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> Float!
																								float[] convertedArray = Array.ConvertAll<Double, float>((double[])value, x => (float)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToSingle(value));
																							}
																							break;
																						case BuiltInType.Double:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								// Array reference
																								monitoredItemValue = new Variant((double[])value);
																							}
																							else
																							{
																								monitoredItemValue = new Variant((double)value);
																							}
																							break;
																						case BuiltInType.UInt64:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> UInt64!
																								ulong[] convertedArray = Array.ConvertAll<Double, UInt64>((double[])value, x => (ulong)x);
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToUInt64(value));
																							}
																							break;
																						case BuiltInType.Int64:
																							if (valueTypeInfo.ValueRank == 1)
																							{
																								//Array reference: Convert Double -> Int64!
																								long[] convertedArray = Array.ConvertAll<Double, Int64>((double[])value, x => (long)x); 
																								monitoredItemValue = new Variant(convertedArray);
																							}
																							else
																							{
																								monitoredItemValue = new Variant(Convert.ToInt64(value));
																							}
																							break;
																						default:
																							logMsg = string.Format("Address '{0}': Data type not supported!", symbolInfo.SymbolInfo.FullAddress);
																							this.Logger.LogDebugHist( logMsg);
																							break;
																					}
																					if (monitoredItemValue.Value != null)
																					{
																						WriteProcessValueAndStatusToNodeManager(processValueEntry, timestamp, monitoredItemValue, valueStatusCode);
																						processValueEntry.LastValue = monitoredItemValue;
																					}
																					else
																					{
																						logMsg = string.Format("Address '{0}': Target value not set!", symbolInfo.SymbolInfo.FullAddress);
																						this.Logger.LogDebugHist(logMsg);
																					}
																				}
																				catch (Exception e)
																				{
																					logMsg = string.Format("Address '{0}': Failed to set value! See below exception message for details", symbolInfo.SymbolInfo.FullAddress);
																					this.Logger.LogError(logMsg);
																					this.Logger.LogException(e);
																				}
																			}
																			else
																			{
																				logMsg = string.Format("Address '{0}': Driver data type couldn't be mapped to UA data type!", symbolInfo.SymbolInfo.FullAddress);
																				this.Logger.LogDebugHist(logMsg);
																			}
																		}
																	}
																	else if (symbolInfo.SymbolInfo.EguType == EEguType.egu_X)
																	{
																		if (value != null)
																		{
																			Variant monitoredItemValue = new Variant(Convert.ToString(value));
																			WriteProcessValueAndStatusToNodeManager(processValueEntry, timestamp, monitoredItemValue, valueStatusCode);
																			processValueEntry.LastValue = monitoredItemValue;
																		}
																	}

																	// The driver may return updated symbol metadata with
																	// a read; it replaces the stored one only on the
																	// good-quality path.
																	if (newSymbolInfo != null)
																	{
																		symbolInfo.SymbolInfo = newSymbolInfo;
																	}
																}
																else if (valueStatusCode != StatusCodes.UncertainNoCommunicationLastUsableValue) //Special checking! (NIO Driver is in sleep mode because of non-existent LB devices!)
																{
																	WriteBadStatusToNodeManager(processValueEntry, valueStatusCode);
																}
															}
															else
															{
																// A nonzero item error code after a successful call
																// is reported as out of service, not as device
																// failure.
																WriteBadStatusToNodeManager(processValueEntry, StatusCodes.BadOutOfService);
															}
														}
														else
														{
															//NIO Driver read call returned with Error
															WriteBadStatusToNodeManager(processValueEntry, StatusCodes.BadDeviceFailure);
															logMsg = string.Format("Address '{0}': NIO read call returned with error code {1}!", symbolInfo.SymbolInfo.FullAddress, itemErrorCode);
															this.Logger.LogDebugHist(logMsg);
														}
												
													}
													else if (currExcEntry.cause == 3)
													{
														WriteBadStatusToNodeManager(processValueEntry, StatusCodes.BadOutOfService);
													}
												} // lock (processValueEntry.MonitoredItems)

											}//if (processValueEntry != null && processValueEntry.MonitoredItems != null && processValueEntry.MonitoredItems.Count()) > 0)
										}//if (symbolInfo != null)
									}
									else
									{
										logMsg = string.Format("Invalid GCHandlePtrCookie {0} received!", currExcEntry.ipn);
										this.Logger.LogDebugHist(logMsg);
									}
								}
								catch (Exception )
								{
								}
							}
						}
						else if (showIncSpLbDeviceException == true && licenseInfo == -1)
						{
							//LIC-State to Evaluated
							licenseInfo = -2;

							parent.Write2LogViewer(ELOG_ENTRY_TYPES.warning, $"S7A UA Server Thread: No 'OPC UA' license found! Demo time expired!");

							//Update all monitored Items to 
							SetAllMonitoredItemsToBadOutOfService();
						}
						#endregion
					}
				} while (noOfExcEntries > 0);
			}
			catch (Exception e)
			{
				string text = string.Format("S7A UA Server Thread: PollExceptionsAtDrv: Exception! See the log file for a detailed fault description");
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, text);
				parent.Logger.LogException(e, e.StackTrace);
			}
		}

		/// <summary>
		/// Wraps a boxed scalar in a Variant by its runtime type; unsupported types return
		/// Variant.Null. A null objValue matches no case and throws on GetType in the default
		/// branch.
		/// </summary>
		private NormeTra.UaBase.Variant BuildVariantFromObject(object objValue)
		{
			// value is of type object!
			Variant monitoredItemValue = Variant.Null;
			switch (objValue)
			{
				case bool valueBool:
					monitoredItemValue = new Variant(valueBool);
					break;
				case string valueString:
					monitoredItemValue = new Variant(valueString);
					break;
				case byte valueByte:
					monitoredItemValue = new Variant(valueByte);
					break;
				case SByte valueSByte:
					monitoredItemValue = new Variant(valueSByte);
					break;
				case UInt16 valueQWord:
					monitoredItemValue = new Variant(valueQWord);
					break;
				case Int16 valueInt16:
					monitoredItemValue = new Variant(valueInt16);
					break;
				case UInt32 valueUint32:
					monitoredItemValue = new Variant(valueUint32);
					break;
				case Int32 valueInt32:
					monitoredItemValue = new Variant(valueInt32);
					break;
				case Single valueSingle:
					monitoredItemValue = new Variant(valueSingle);
					break;
				case Double valueDouble:
					monitoredItemValue = new Variant(valueDouble);
					break;
				default:
					var logmsg = string.Format("Type {0} not yet supported!", objValue.GetType().ToString());
					this.logger.LogError( logmsg);
					break;
			}
			return monitoredItemValue;
		}


		private void SetAllMonitoredItemsToBadOutOfService()
		{
		}

		/// <summary>
		/// Writes a value into a scalar property entry, converting it to the entry's own built-in
		/// type when the incoming Variant's type differs, then notifies all subscribers with the
		/// stored value.
		/// </summary>
		private void WritePropertyValueAndStatusToNodeManager(CS7ADrvPropertyValue valueEntry, DateTime timestamp, Variant currSingleVal, StatusCode valueStatusCode)
		{
			try
			{
				//only update the current Value - Input Data stays as it is
				(valueEntry as CDrvPropertyValueOfScalarType).Timestamp = timestamp;
				// When types match, the Variant is stored as is; otherwise conversion to the
				// property's type keeps the node's declared data type stable.
				if ((valueEntry as CDrvPropertyValueOfScalarType).TypeInfo.BuiltInType == currSingleVal.TypeInfo.BuiltInType)
				{
					(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal;
				}
				else
				{
					switch (valueEntry.TypeInfo.BuiltInType)
					{
						case BuiltInType.Boolean:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToBoolean();
							break;
						case BuiltInType.Byte:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToByte();
							break;
						case BuiltInType.SByte:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToSByte();
							break;
						case BuiltInType.Int16:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToInt16();
							break;
						case BuiltInType.UInt16:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToUInt16();
							break;
						case BuiltInType.Int32:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToInt32();
							break;
						case BuiltInType.UInt32:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToUInt32();
							break;
						case BuiltInType.String:
							(valueEntry as CDrvPropertyValueOfScalarType).Value = currSingleVal.ToString();
							break;
						default:
							var logmsg = string.Format("Type conversion to '{0}' not yet implemented!", valueEntry.TypeInfo.BuiltInType.ToString());
							this.logger.LogError( logmsg);
							break;
					}

				}
				(valueEntry as CDrvPropertyValueOfScalarType).Status = valueStatusCode;
				(valueEntry as CDrvPropertyValueOfScalarType).HasValue = true;

				//Update all subscribers of the monitoredItemValue
				try
				{
					if (valueEntry.MonitoredItems != null)
					{
						DataValue dataValue = new DataValue()
						{
							WrappedValue = (valueEntry as CDrvPropertyValueOfScalarType).Value,
							SourceTimestamp = timestamp,    //SourceTimestamp = accessTime (written by CICSDrv as lastExcTime)
							ServerTimestamp = DateTime.UtcNow,
							StatusCode = valueStatusCode
						};

						foreach (var item in valueEntry.MonitoredItems)
						{
							// The same DataValue instance is passed to every subscriber.
							item.Callback.Invoke(null, item.ItemHandle, dataValue, false);
						}
					}
				}
				catch (Exception )
				{
				}
			}
			catch (Exception e)
			{
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				this.logger.LogException(e, e.StackTrace);
			}
		}

		/// <summary>
		/// Stores the value, timestamp and status on the entry, then notifies each monitored item.
		/// Callers hold the MonitoredItems lock.
		/// </summary>
		private void WriteProcessValueAndStatusToNodeManager(CS7ADrvProcessValue valueEntry, DateTime timestamp, Variant currSingleVal, StatusCode valueStatusCode)
		{
			//only update the current Value - Input Data stays as it is
			(valueEntry as CDrvProcessValueOfScalarType).Timestamp = timestamp;
			(valueEntry as CDrvProcessValueOfScalarType).Value = currSingleVal;
			(valueEntry as CDrvProcessValueOfScalarType).Status = valueStatusCode;
			(valueEntry as CDrvProcessValueOfScalarType).HasValue = true;

			//Update all subscribers of the monitoredItemValue
			try
			{
				if (valueEntry.MonitoredItems != null)
				{
					DataValue dataValue = new DataValue()
					{
						WrappedValue = currSingleVal,
						SourceTimestamp = timestamp,    //SourceTimestamp = accessTime (written by CICSDrv as lastExcTime)
						ServerTimestamp = DateTime.UtcNow,
						StatusCode = valueStatusCode
					};

					foreach (var item in valueEntry.MonitoredItems)
					{
						item.Callback.Invoke(null, item.ItemHandle, dataValue, false);
					}
				}
			}
			catch (Exception )
			{
			}
		}

			/// <summary>
			/// Sends only a status and server timestamp with no value, so clients see the bad
			/// quality without a new value. The stored Value is left unchanged.
			/// </summary>
			private void WriteBadStatusToNodeManager(CS7ADrvProcessValue valueEntry, NormeTra.UaBase.StatusCode valueStatusCode)
			{
		#region clear the value

				valueEntry.Status = valueStatusCode;
				// HasValue stays true so reads report the bad status rather than an empty node.
				valueEntry.HasValue = true;

				//Update all subscribers of the monitoredItemValue
				try
				{
					if (valueEntry.MonitoredItems != null)
					{
						DataValue dataValue = new DataValue()
						{
							ServerTimestamp = DateTime.UtcNow,
							StatusCode = valueStatusCode
						};

						foreach (var item in valueEntry.MonitoredItems)
						{
							item.Callback.Invoke(null, item.ItemHandle, dataValue, false);
						}
					}
				}
				catch (Exception )
				{
				}
		#endregion clear the value
			}

	#region Event History for S7A Log Viewer

		private void Parent_NewLogViewerMessageEvent(object sender, CNewLogViewerMessageEventEventArgs e)
		{
			SendLogViewerMessage(e.MessageType, e.Message);
		}

		/// <summary>
		/// Publishes a log message as an OPC UA event and keeps it in a history of the last 100
		/// events. Severity comes from the message type, with anything unknown mapped to Low.
		/// </summary>
		private void SendLogViewerMessage(ELOG_ENTRY_TYPES messageType, string message)
		{
			try
			{
			#region Create Event

				EventSeverity severity;
					switch (messageType)
					{
						case ELOG_ENTRY_TYPES.error:
							severity = EventSeverity.High;
							break;
						case ELOG_ENTRY_TYPES.warning:
							severity = EventSeverity.Medium;
							break;
						case ELOG_ENTRY_TYPES.information:
							severity = EventSeverity.MediumLow;
							break;
						default:
							severity = EventSeverity.Low;
							break;
					}

				GenericEvent e = new GenericEvent(m_server.FilterManager);
				e.Initialize(
					null,
					new NodeId(1003, m_server.TypeNamespaceIndex),
					this.m_opcServerNodeID,
					"S7A-Server",
					severity,
					(LocalizedText)$"{messageType};{message}");

				//Time 
				var time = DateTime.UtcNow;
				var path = e.ToPath(new QualifiedName("Time", m_server.TypeNamespaceIndex));
				e.Set(path, time);

				//Message
				var msg = new Variant(message);
				path = e.ToPath(new QualifiedName("Message", m_server.TypeNamespaceIndex));
				e.Set(path, msg);

				//MessageType
				path = e.ToPath(new QualifiedName("MessageType", m_server.TypeNamespaceIndex));
				e.Set(path, (ushort)messageType);

				lock (m_logViewerEventRingBuffer)
				{
					// Drops the oldest entries first so the buffer never holds more than 100; with
					// 100 stored, one is removed before each add.
					while (m_logViewerEventRingBuffer.Count >= 100)
					{
						m_logViewerEventRingBuffer.RemoveAt(0);
					}
					m_logViewerEventRingBuffer.Add(new CLogMessageBufferElement(e, message, (ushort)messageType));
				}

				// Reported after buffering, so the history already holds the event if reporting
				// throws.
				m_server.ReportEvent(e.SourceNode, e);
				#endregion
			}
			catch (Exception e)
			{
				string text = string.Format("S7A UA Server Thread: S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, text);
				parent.Logger.LogException(e, e.StackTrace);
			}
		}
	#endregion Event History for S7A Log Viewer

		/// <summary>
		/// Adds one select clause with a matching field handle to the event filter. An empty browse
		/// path selects the ConditionType NodeId; otherwise the property value at that path is
		/// selected.
		/// </summary>
		private void AddField(RequestContext context, FilterManager filterManager, string eventType, string browsePath, NamespaceTable sourceNamespaceUris)
		{
			try
			{
				// convert the event type by mapping the event type path to an ExpandedNodeId.
				NodeId eventTypeId = ObjectTypeIds.BaseEventType;

				if (!String.IsNullOrEmpty(eventType))
				{
					try
					{
						// An unparsable event type falls back to BaseEventType instead of dropping
						// the field.
						eventTypeId = (NodeId)ExpandedNodeId.Parse(eventType, sourceNamespaceUris, context.NamespaceUris);
					}
					catch (Exception exception)
					{
						// assume the event type is an error if its malformed
						TraceBase<TraceServerModuleInfo>.Error(exception, "Unexpected error parsing EventTypeId in event history file. EventTypeId='{0}'", new object[] { eventType });
						eventTypeId = ObjectTypeIds.BaseEventType;
					}
				}

				// add a clause - either to read the condition type or a property.
				SimpleAttributeOperand clause = new SimpleAttributeOperand();
				clause.TypeDefinitionId = eventTypeId;
				clause.AttributeId = (string.IsNullOrEmpty(browsePath)) ? Attributes.NodeId : Attributes.Value;

				// add a placeholder for the condition id.
				if (String.IsNullOrEmpty(browsePath))
				{
					// The ConditionType NodeId is read as a condition-id placeholder; the field
					// handle has no name.
					clause.TypeDefinitionId = ObjectTypeIds.ConditionType;
					m_fieldHandles.Add(filterManager.CreateFieldHandle(null));
					m_filter.SelectClauses.Add(clause);
					return;
				}

				// add a clause to read the value of a property.
				QualifiedName[] paths = null;

				try
				{
					paths = AbsoluteName.ToQualifiedNames(browsePath, sourceNamespaceUris, context.NamespaceUris);
					clause.BrowsePath.AddRange(paths);

					// Field handles and select clauses are appended in pairs, so their indexes
					// stay aligned.
					m_fieldHandles.Add(filterManager.CreateFieldHandle(AbsoluteName.ToString(paths)));
					m_filter.SelectClauses.Add(clause);
				}
				catch (Exception exception)
				{
					// assume the event type is an error if its malformed
					TraceBase<TraceServerModuleInfo>.Error(exception, "Unexpected error parsing BrowsePath in event history file. BrowsePath='{0}'", new object[] { browsePath });
					// On a bad browse path neither a handle nor a clause is added, which keeps the
					// pairs aligned.
					return;
				}
			}
			catch (Exception e)
			{
				parent.Write2LogViewer(ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
				this.logger.LogException(e, e.StackTrace);
			}
		}

	}
}
