/*
 * Builds OPC UA nodes for driver symbols and copies polled driver property values into the node
 * manager. SetSingleHierachicalLeafSymbolNode creates an object node under a symbol folder and
 * adds helper nodes that depend on the symbol's data type. It then binds the object's "Value"
 * variable to address info, which ParseIOAddressAtDrv builds from an address string. The
 * identifiers of created or expected nodes are collected in m_ServerNodeList. Two factories cache
 * data-source objects per node identifier in m_DrvVariablesDict and m_DrvPropertiesDict under
 * locks, and PollPropertiesAtDrv walks m_DrvVariablesDict to read values per driver object and
 * write them back with status and timestamp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using NormeTra.UaBase;
using NormeTra.UaServer;
using S7AClassLibrary;
using ICSDrvClassLibrary;
using static ICSDrvClassLibrary.CICSDrv;
using static ICSDrvClassLibrary.CICSDrvSymbolBase;
using GalvaVan.GALSAREX;

namespace LANTAVIA.Background
{
   public partial class CBackgroundThreads
   {
      #region methods

      /// <summary>
      /// Returns true unless SymbolInfo is missing or an exception is caught. addNode decides
      /// whether the object node and its data source are created. addNodesToNodeManager decides
      /// whether anything touches the node manager; when it is false only identifiers are
      /// collected. The object identifier is the folder identifier, a dot and the symbol name, so
      /// folder "Symbols" and symbol "Motor1" give "Symbols.Motor1".
      /// </summary>
      private bool SetSingleHierachicalLeafSymbolNode(bool addNode, string symbolsFolderIdentifier, NodeId symbolsFolderNodeId, string symbolName, CS7ADrvProcessDataAddressInfo addressInfoObject, bool addNodesToNodeManager)
      {
         bool retVal = true;
         try
         {
            NodeId typeDefinitionId = null;
            NodeId newSymbolObjectNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName, m_server.InstanceNamespaceIndex);
            // The object identifier is recorded on every call, whether or not a node is created.
            m_ServerNodeList.Add(newSymbolObjectNodeId.Identifier.ToString());
            /// Object als Gruppe nur beim ersten Durchlauf (nicht bei Variablennodes) anlegen
            ObjectNode newSymbolObjectNode = null;
            // newSymbolObjectNode stays null unless both flags are true, and each later use of
            // newSymbolObjectNode.NodeId is guarded by that same pair of flags.
            if (addNode)
            {
               if (addNodesToNodeManager)
               {
                  // The type definition comes from the address info, so the created object
                  // receives that type's child nodes, including the SignalCond children removed
                  // below.
                  typeDefinitionId = GetSymbolTypeDefinitionId(addressInfoObject);
                  var settings = new CreateObjectSettings()
                  {
                     ParentNodeId = symbolsFolderNodeId,
                     ParentAsOwner = true,
                     ReferenceTypeId = ReferenceTypeIds.Organizes,
                     RequestedNodeId = newSymbolObjectNodeId,
                     BrowseName = new QualifiedName(symbolName, m_server.TypeNamespaceIndex),
                     TypeDefinitionId = typeDefinitionId
                  };
                  newSymbolObjectNode = m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, settings);

                  // löschen nicht benötigten Nodes
                  NodeId deleleNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName + ".SignalCond.Name", m_server.InstanceNamespaceIndex);
                  // The type creates SignalCond.Name and SignalCond.Description children, and both
                  // are deleted right after the object is created.
                  m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, deleleNodeId, true);
                  deleleNodeId = new NodeId(symbolsFolderIdentifier + "." + symbolName + ".SignalCond.Description", m_server.InstanceNamespaceIndex);
                  m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, deleleNodeId, true);
               }
            }

            // Without SymbolInfo no type-specific nodes and no Value binding are made, and the
            // method returns false; an object node created above stays in place.
            if (addressInfoObject.SymbolInfo != null)
            {
               /// Der wahre Kern der ganzen Methode: Der eigentliche, eigenständige Variablennode
               var dataType = new TypeInfo(BuiltInType.Boolean, ValueRanks.Scalar);
               switch (addressInfoObject.SymbolInfo.DataTypeEnum)
               {
                  // Bit symbols get address-info nodes and, for arrays, an array-size node, but no
                  // signal-condition nodes.
                  case EDataTypeNum_t.DT_BIT:
                     {
                        SetSymbolTiaAddressInfoNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);

                        /// Bei EDataTypeNum_t.BOOL gibt es keine weiteren Nodes

                        if (addressInfoObject.SymbolInfo.ValueType == EValueType.isArray)
                        {
                           SetSymbolArraySizeNode(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
                        }

                        if ((addNode) && (addNodesToNodeManager))
                        {
                           if (addressInfoObject.SymbolInfo.ValueType == EValueType.isArray)
                           {
                              // Bit arrays map to the Boolean array type and single bits map to
                              // the Boolean scalar type.
                              dataType = TypeInfo.Arrays.Boolean;
                           }
                           else
                           {
                              dataType = TypeInfo.Scalars.Boolean;
                           }

                           // The data source starts with a Null variant and HasValue false, so it
                           // holds no value yet.
                           addressInfoObject.Value = CreateDrvProcessDataSourceObject(newSymbolObjectNode.NodeId, dataType, NormeTra.UaBase.Variant.Null, false);
                        }
                     }
                     break;
                  // String symbols get address-info nodes, plus an option node when HardwareOption
                  // is nonzero; no array-size or signal-condition nodes are added.
                  case EDataTypeNum_t.DT_STRING:
                     {
                        SetSymbolTiaAddressInfoNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
                        if (addressInfoObject.SymbolInfo.HardwareOption != 0)
                        {
                           AddSymbolStringOptionNode(symbolsFolderIdentifier, symbolName, addressInfoObject.SymbolInfo.HardwareOption, addNodesToNodeManager);
                        }
                        if ((addNode) && (addNodesToNodeManager))
                        {
                           dataType = TypeInfo.Scalars.String;

                           // Unlike the other branches, the initial value here is an empty string
                           // rather than Null.
                           addressInfoObject.Value = CreateDrvProcessDataSourceObject(newSymbolObjectNode.NodeId, TypeInfo.Scalars.String, new NormeTra.UaBase.Variant(string.Empty), false);
                        }
                     }
                     break;
                  // All other data types get address-info nodes, an array-size node for arrays,
                  // and signal-condition nodes.
                  default:
                     {
                        SetSymbolTiaAddressInfoNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
                        if (addressInfoObject.SymbolInfo.ValueType == EValueType.isArray)
                        {
                           SetSymbolArraySizeNode(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
                        }
                        SetSymbolSignalCondNodes(symbolsFolderIdentifier, symbolName, addressInfoObject, addNodesToNodeManager);
                        if (addNode)
                        {
                           if (addNodesToNodeManager)
                           {
                              // The UA type is mapped from both the driver data type and the value
                              // type, so array symbols can map to array types.
                              dataType = CTypeMapping.MapDriverDataTypeToUADataType(addressInfoObject.SymbolInfo.DataTypeEnum, addressInfoObject.SymbolInfo.ValueType);

                              addressInfoObject.Value = CreateDrvProcessDataSourceObject(newSymbolObjectNode.NodeId, dataType, NormeTra.UaBase.Variant.Null, false);
                           }
                        }
                     }
                     break;
               }

               // Binding happens whenever the node manager is used, even when addNode is false,
               // because the Value identifier is built from the same folder and symbol name.
               if (addNodesToNodeManager)
               {
                  /// Wichtig! Verbindung zwischen Variablennode und DB-Nr/Offset/Datentyp herstellen
                  var symbolValue = m_server.NodeManager.SetVariableConfiguration(newSymbolObjectNodeId, new NormeTra.UaBase.QualifiedName("Value", m_server.TypeNamespaceIndex), NodeHandleType.ExternalPolled, addressInfoObject);
                  // The Value identifier may already be listed from an earlier call, so it is
                  // added only when absent.
                  if (!m_ServerNodeList.Contains(symbolValue.NodeId.Identifier.ToString()))
                  {
                     m_ServerNodeList.Add(symbolValue.NodeId.Identifier.ToString());
                  }
                  // The DataType is taken from the dataType chosen in the switch above.
                  symbolValue.DataType = TypeUtils.GetDataTypeId(dataType);
                  // hardcoded
                  symbolValue.AccessLevel = AccessLevels.CurrentReadOrWrite;
                  // Storing the address info as UserData lets code that holds this node's handle
                  // reach the parsed address.
                  symbolValue.UserData = addressInfoObject;
               }
               else
               {
                  // Without the node manager the expected Value identifier is built as text, for
                  // example "Symbols.Motor1.Value", and added without a duplicate check.
                  string typelessIdentifier = symbolsFolderIdentifier + "." + symbolName + ".Value";
                  m_ServerNodeList.Add(typelessIdentifier);
               }
            }
            else
            {
               string errorDescription = string.Format("S7A UA Server Thread: Symbol '{0}': Symbol information missing", symbolName);
               parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, errorDescription);
               logger.LogError(errorDescription);
               retVal = false;
            }
         }
         catch (System.Exception ex)
         {
            // Any exception is written to the log viewer and the log file, and the method returns
            // false; nodes created before the exception remain.
            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
            logger.LogException(ex, ex.StackTrace);
            retVal = false;
         }
         return retVal;
      }


      /// <summary>
      /// On success addressInfoObject wraps the parsed symbol and its memory-area name. On a parse
      /// failure or an exception it stays null and the method returns false.
      /// </summary>
      private bool ParseIOAddressAtDrv(string addressIdentifier, string ioAddressString, out CS7ADrvProcessDataAddressInfo addressInfoObject)
      {
         bool retVal = true;
         addressInfoObject = null;
         CICSDrvSymbol symbolInfo = new CICSDrvSymbol();
         try
         {
            // The driver fills symbolInfo through the ref argument; a false result means the
            // string could not be parsed.
            if (m_s7aDrv.ParseAddressString(ioAddressString, ref symbolInfo))
            {
               string memAreaString;
               // This is a reverse lookup from the MemArea enum value to its name in the shared
               // name-to-enum dictionary.
               CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetKey(symbolInfo.MemArea, out memAreaString);
               addressInfoObject = new CS7ADrvProcessDataAddressInfo(addressIdentifier)
               {
                  SymbolInfo = symbolInfo,
                  MemAreaString = memAreaString,
               };
            }
            else
            {
               retVal = false;
            }
         }
         catch (Exception ex)
         {
            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
            logger.LogException(ex, ex.StackTrace);

            retVal = false;
         }

         return retVal;
      }

      /// <summary>
      /// Returns the cached data source for this node identifier, or creates one and caches it. A
      /// later call for the same node returns the first object and ignores the new typeInfo, value
      /// and isValid. Returns null if an exception is caught.
      /// </summary>
      private CDrvPropertyValueOfScalarType CreateOPCUAVariableDataSourceObject(NodeId dataNodeId, TypeInfo typeInfo, NormeTra.UaBase.Variant value, bool isValid = false)
      {
         CS7ADrvPropertyValue dataSource = null;

         try
         {
            // Unique ProzessukId für m_DrvVariablesDict
            string drvNodeId = string.Format("{0}", dataNodeId.Identifier.ToString());

            // The lock is needed because PollPropertiesAtDrv enumerates this dictionary while
            // holding the same lock.
            lock (m_DrvVariablesDict)
            {
               if (!m_DrvVariablesDict.ContainsKey(drvNodeId))
               {

                  dataSource = new CDrvPropertyValueOfScalarType()
                  {
                     PropertyType = CS7ADrvPropertyValue.EPropertyType.driverObjectVar,
                     TypeInfo = typeInfo,
                     Timestamp = System.DateTime.UtcNow,
                     Status = NormeTra.UaBase.StatusCode.Good,
                     AccessLevel = (byte)NormeTra.UaBase.AccessLevels.CurrentRead,
                     Value = value,
                     HasValue = isValid
                  };
                  m_DrvVariablesDict.Add(drvNodeId, dataSource);
               }
               else
               {
                  m_DrvVariablesDict.TryGetValue(drvNodeId, out dataSource);
               }
            }
         }
         catch (Exception ex)
         {
            string errorDescription = string.Format("S7A UA Server Thread: CreateOPCUAVariableDataSourceObject: Exception! See the log file for a detailed fault description");
            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, errorDescription);
            parent.Logger.LogException(ex, ex.StackTrace);
         }

         // New entries are CDrvPropertyValueOfScalarType. A cached entry of another
         // CS7ADrvPropertyValue subclass would make the as-cast return null.
         return dataSource as CDrvPropertyValueOfScalarType;
      }
      /// <summary>
      /// Uses the same cache-or-create pattern as CreateOPCUAVariableDataSourceObject, but with
      /// m_DrvPropertiesDict, the driverObjectProp type and a HasValue taken from the value.
      /// </summary>
      private CDrvPropertyValueOfScalarType CreateOPCUAPropertyDataSourceObject(NodeId dataNodeId, TypeInfo typeInfo, NormeTra.UaBase.Variant value)
      {
         CS7ADrvPropertyValue dataSource = null;

         try
         {
            // Unique ProzessukId für m_DrvPropertiesDict
            string drvNodeId = string.Format("{0}", dataNodeId.Identifier.ToString());

            lock (m_DrvPropertiesDict)
            {
               if (!m_DrvPropertiesDict.ContainsKey(drvNodeId))
               {

                  // HasValue follows the value: Variant.Null gives false, and any non-null variant
                  // gives true.
                  bool hasValueHelp = (value.IsNull ? false : true);
                  dataSource = new CDrvPropertyValueOfScalarType()
                  {
                     PropertyType = CS7ADrvPropertyValue.EPropertyType.driverObjectProp,
                     TypeInfo = typeInfo,
                     Timestamp = System.DateTime.UtcNow,
                     Status = NormeTra.UaBase.StatusCode.Good,
                     AccessLevel = (byte)NormeTra.UaBase.AccessLevels.CurrentRead,
                     Value = value,
                     HasValue = hasValueHelp
                  };
                  m_DrvPropertiesDict.Add(drvNodeId, dataSource);
               }
               else
               {
                  m_DrvPropertiesDict.TryGetValue(drvNodeId, out dataSource);
               }
            }
         }
         catch (Exception ex)
         {
            string errorDescription = string.Format("S7A UA Server Thread: CreateOPCUAPropertyDataSourceObject: Exception! See the log file for a detailed fault description");
            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, errorDescription);
            parent.Logger.LogException(ex, ex.StackTrace);
         }

         return dataSource as CDrvPropertyValueOfScalarType;
      }
      /// <summary>
      /// Creates a new object on every call, with no caching. The identifier is cast to string, so
      /// a non-string identifier throws InvalidCastException, which is caught and logged, and the
      /// method returns null.
      /// </summary>
      private CDrvProcessValueOfScalarType CreateDrvProcessDataSourceObject(NodeId dataNodeId, TypeInfo typeInfo, NormeTra.UaBase.Variant value, bool isValid = false)
      {
         CDrvProcessValueOfScalarType dataSource = null;

         try
         {
            dataSource = new CDrvProcessValueOfScalarType()
            {
               NodeIdentifier = (string)dataNodeId.Identifier,
               TypeInfo = typeInfo,
               Timestamp = System.DateTime.UtcNow,
               Status = NormeTra.UaBase.StatusCode.Good,
               AccessLevel = (int)NormeTra.UaBase.AccessLevels.CurrentRead,
               Value = value,
               HasValue = isValid
            };
         }
         catch (Exception ex)
         {
            string errorDescription = string.Format("S7A UA Server Thread: CreateDrvProcessDataSourceObject: Exception! See the log file for a detailed fault description");
            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, errorDescription);
            parent.Logger.LogException(ex, ex.StackTrace);
         }

         return dataSource;
      }

      /// <summary>
      /// The first pass groups data sources from m_DrvVariablesDict that have monitored items by
      /// driver object name. The second pass reads each object's properties in one
      /// GetPropertyValues call and pairs the results with the grouped entries by position. Both
      /// passes run inside the m_DrvVariablesDict lock, so the factory methods wait until polling
      /// ends.
      /// </summary>
      private void PollPropertiesAtDrv()
      {
         try
         {
            // The key is the driver object name, and each list keeps insertion order, which is the
            // order of the property names requested later.
            Dictionary<string, List<CS7ADrvPropertyValue>> propertyValueListDict = new Dictionary<string, List<CS7ADrvPropertyValue>>();

            lock (m_DrvVariablesDict)
            {
               foreach (KeyValuePair<string, CS7ADrvPropertyValue> item in m_DrvVariablesDict)
               {
                  CS7ADrvPropertyValue tempPropertyObject = item.Value;

                  if (tempPropertyObject.MonitoredItems != null)
                  {
                     if (tempPropertyObject.MonitoredItems.Count() > 0)
                     {
                        lock (tempPropertyObject.MonitoredItems)
                        {

                           CS7ADrvPropertyAddressInfo drvPropertyInfoObject = null;

                           // Only the first monitored item's handle is used to find the address
                           // info; entries whose UserData is not CS7ADrvPropertyAddressInfo are
                           // skipped.
                           drvPropertyInfoObject = ((HandleBase)tempPropertyObject.MonitoredItems[0].ItemHandle.NodeHandle).UserData as CS7ADrvPropertyAddressInfo;

                           if (drvPropertyInfoObject != null)
                           {
                              List<CS7ADrvPropertyValue> propertyValueList = null;
                              if (!propertyValueListDict.TryGetValue(drvPropertyInfoObject.DrvObjectName, out propertyValueList))
                              {
                                 propertyValueList = new List<CS7ADrvPropertyValue>();
                                 propertyValueList.Add(tempPropertyObject);
                                 propertyValueListDict.Add(drvPropertyInfoObject.DrvObjectName, propertyValueList);
                              }
                              else
                              {
                                 // The Contains check keeps each data source at most once per
                                 // driver object.
                                 if (!propertyValueList.Contains(tempPropertyObject))
                                 {
                                    propertyValueList.Add(tempPropertyObject);
                                 }
                              }
                           }
                        }
                     }
                  }
               }

               if (propertyValueListDict.Count > 0)
               {
                  ICSDrvClassLibrary.CICSDrvObjectBase drvObject = null;
                  // These buffers are reused for every driver object; the name list is cleared at
                  // the start of each one.
                  List<object> propertyNameList = new List<object>();
                  object[] propertyValueList = null;
                  object propertyStateObject = null;
                  foreach (KeyValuePair<string, List<CS7ADrvPropertyValue>> item in propertyValueListDict)
                  {
                     propertyNameList.Clear();

                     // Names with no entry in m_DrvObjectDict are skipped without logging.
                     if (m_DrvObjectDict.TryGetValue(item.Key, out drvObject))
                     {
                        foreach (var drvPropertyValueObject in item.Value)
                        {
                           if (drvPropertyValueObject.MonitoredItems != null)
                           {
                              lock (drvPropertyValueObject.MonitoredItems)
                              {
                                 // Only driverObjectVar entries contribute a name, which keeps the
                                 // name list in step with the entries in item.Value.
                                 if (drvPropertyValueObject.PropertyType == CS7ADrvPropertyValue.EPropertyType.driverObjectVar)
                                 {
                                    CS7ADrvPropertyAddressInfo drvPropertyInfoObject = ((HandleBase)drvPropertyValueObject.MonitoredItems[0].ItemHandle.NodeHandle).UserData as CS7ADrvPropertyAddressInfo;
                                    propertyNameList.Add(drvPropertyInfoObject.DrvPropertyName);
                                 }
                              }

                           }
                        }


                        // Values and states are returned through the ref arguments; the state
                        // object is enumerated only to drive the loop, one step per returned
                        // property.
                        if (drvObject.GetPropertyValues(propertyNameList.ToArray<object>(), ref propertyValueList, ref propertyStateObject))
                        {
                           int counter = 0;
                           // The time is taken once, so all values of one driver object share a
                           // single timestamp.
                           DateTime m_nowTimeStampObject = System.DateTime.Now;

                           foreach (var item1 in (IEnumerable)propertyStateObject)
                           {
                              // counter indexes both item.Value and propertyValueList, and it
                              // advances only for entries that still have monitored items.
                              CS7ADrvPropertyValue drvPropertyValueObject = item.Value[counter];
                              lock (drvPropertyValueObject)
                              {
                                 if (drvPropertyValueObject.MonitoredItems != null)
                                 {
                                    if (drvPropertyValueObject.MonitoredItems.Count() > 0)
                                    {
                                       CS7ADrvPropertyAddressInfo drvPropertyInfoObject = ((HandleBase)drvPropertyValueObject.MonitoredItems[0].ItemHandle.NodeHandle).UserData as CS7ADrvPropertyAddressInfo;

                                       if (drvPropertyValueObject.PropertyType == CS7ADrvPropertyValue.EPropertyType.driverObjectVar)
                                       {
                                          // When the wrapper name differs, the raw driver value is
                                          // written back to the object and the wrapper property's
                                          // value is read back. The node then receives the
                                          // wrapper's value.
                                          if (drvPropertyInfoObject.WrapperPropertyName != drvPropertyInfoObject.DrvPropertyName)
                                          {
                                             drvObject.SetPropertyValue(drvPropertyInfoObject.DrvPropertyName, propertyValueList[counter]);
                                             propertyValueList[counter] = drvObject.GetPropertyValueIntern(drvPropertyInfoObject.WrapperPropertyName);
                                          }
                                       }

                                       NormeTra.UaBase.Variant drvPropertyValueAsUAVariant;
                                       try
                                       {
                                          // A null value is logged with its property name and
                                          // nothing is written for that entry.
                                          if (propertyValueList[counter] != null)
                                          {
                                             drvPropertyValueAsUAVariant = BuildVariantFromObject(propertyValueList[counter]);
                                             WritePropertyValueAndStatusToNodeManager(drvPropertyValueObject, m_nowTimeStampObject, drvPropertyValueAsUAVariant, StatusCodes.Good);
                                          }
                                          else
                                          {
                                             parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, string.Format("S7A UA Server Thread: Property '{0}': value = null", propertyNameList[counter]));
                                          }

                                       }
                                       catch (Exception ex)
                                       {
                                          // If building the variant throws with this HResult, the
                                          // value is written as text instead. A DateTime uses the
                                          // "dd.MM.yy HH:mm:ss.fff" pattern, and any other type
                                          // uses ToString. Exceptions with other HResult values
                                          // are caught without logging or writing.
                                          if (ex.HResult == -2147024809)
                                          {
                                             if (propertyValueList[counter].GetType() == typeof(DateTime))
                                             {
                                                drvPropertyValueAsUAVariant = new NormeTra.UaBase.Variant(Convert.ToDateTime(propertyValueList[counter]).ToString(@"dd.MM.yy HH:mm:ss.fff"));
                                                WritePropertyValueAndStatusToNodeManager(drvPropertyValueObject, m_nowTimeStampObject, drvPropertyValueAsUAVariant, StatusCodes.Good);
                                             }
                                             else
                                             {
                                                drvPropertyValueAsUAVariant = new NormeTra.UaBase.Variant(propertyValueList[counter].ToString());
                                                WritePropertyValueAndStatusToNodeManager(drvPropertyValueObject, m_nowTimeStampObject, drvPropertyValueAsUAVariant, StatusCodes.Good);
                                             }

                                          }
                                       }

                                       counter++;
                                    }
                                 }
                              }
                           }
                        }
                        else
                        {
                           // When the read fails and the object's last COM HResult equals this
                           // value, every monitored entry gets an empty variant with
                           // BadObjectDeleted. Other read failures write nothing.
                           if (drvObject.Last_COM_HResult == -2147024890)
                           {
                              foreach (CS7ADrvPropertyValue drvPropertyValueObject in item.Value)
                              {
                                 if (drvPropertyValueObject.MonitoredItems != null)
                                 {
                                    if (drvPropertyValueObject.MonitoredItems.Count() > 0)
                                    {
                                       WritePropertyValueAndStatusToNodeManager(drvPropertyValueObject, System.DateTime.Now, new Variant(), StatusCodes.BadObjectDeleted);
                                    }
                                 }
                              }
                           }
                        }
                     }

                  }



               }
            }
         }
         catch (System.Exception ex)
         {
            // An exception ends the rest of this poll cycle; it is logged, and the method returns
            // normally.
            string errorDescription = string.Format("S7A UA Server Thread: PollPropertiesAtDrv: Exception! See the log file for a detailed fault description");
            parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, errorDescription);
            parent.Logger.LogException(ex, ex.StackTrace);
         }
      }



      #endregion

   }
}
