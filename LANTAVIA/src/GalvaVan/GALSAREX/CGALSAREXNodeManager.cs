/*
 * Serves the S7A information model and the driver-built instance nodes to OPC UA clients. Reads
 * and monitored items on nodes whose handle data is a driver address info use the value object
 * that info holds, and other nodes go to the base class. Each value object keeps a list of its
 * monitored items. When the first item is added to a symbol's list, the symbol's exception is
 * registered with the server thread, and when the last item is removed it is deregistered, with a
 * cookie from GCHandleCookieTable linking driver change entries back to the address info. Method
 * calls that carry a CSystemFunction are padded to their declared output count, then passed to the
 * matching CICSServerManager handler.
 */
using System;
using System.Collections.Generic;
using NormeTra.UaBase;
using NormeTra.UaServer;
using GalvaVan.GALSAREX.Methods;
using LANTAVIA.Background;
using LANTAVIA.Logger;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Node manager of the S7A OPC UA Server. It loads the S7A information model (type namespace),
    /// holds the instance nodes the server thread builds from the driver (S7A-Server, channels,
    /// devices, data blocks, symbols), answers reads of variables whose handle data is an address
    /// info, follows data monitored items on pushed values (and registers the driver exceptions of
    /// symbol values), and dispatches the S7A-Server methods by their CSystemFunction user data to
    /// CICSServerManager's Method* handlers.
    /// </summary>
    public class CGALSAREXNodeManager : BaseNodeManager
    {
        /// <summary>
        /// Embedded resource holding the S7A information model.
        /// </summary>
        public const string ModelResourceName = "GalvaVan.GALSAREX.S7AModel.NodeSet2.xml";

        /// <summary>
        /// Owning server manager: it supplies the logger, the channel to the server thread and
        /// every Method* handler the dispatcher calls.
        /// </summary>
        private readonly CICSServerManager m_server;

        /// <summary>
        /// Both namespace URIs go to the base class here, but their indexes are only known after
        /// Startup.
        /// </summary>
        public CGALSAREXNodeManager(CICSServerManager server)
            : base(server, Namespaces.S7ATypes, Namespaces.S7AInstances)
        {
            m_server = server;
            LastError = EBackgroundErrorCodes.ERR_OK;
            LastErrorText = String.Empty;
        }

        /// <summary>
        /// Set by Startup (reset to OK on success) and by a failed method dispatch; a later
        /// successful dispatch does not clear it.
        /// </summary>
        public EBackgroundErrorCodes LastError { get; private set; }

        public string LastErrorText { get; private set; }

        /// <summary>
        /// Both indexes stay 0 until Startup has run.
        /// </summary>
        public ushort TypeNamespaceIndex { get; private set; }

        public ushort InstanceNamespaceIndex { get; private set; }

        private CErrorLogger Logger
        {
            get { return m_server.Logger; }
        }

        public override void Startup()
        {
            try
            {
                base.Startup();
                // The indexes are fetched before the nodeset import so that CreateNodeId, which
                // compares parents against InstanceNamespaceIndex, sees the real index for nodes
                // created afterwards.
                TypeNamespaceIndex = Server.NamespaceUris.GetIndexOrAppend(Namespaces.S7ATypes);
                InstanceNamespaceIndex = Server.NamespaceUris.GetIndexOrAppend(Namespaces.S7AInstances);
                ImportUaNodeset(typeof(CGALSAREXNodeManager).Assembly, ModelResourceName);
                LastError = EBackgroundErrorCodes.ERR_OK;
                LastErrorText = String.Empty;
            }
            catch (Exception e)
            {
                // The failure is recorded for callers that poll LastError, then rethrown so the
                // startup still fails.
                LastError = EBackgroundErrorCodes.ERR_NODE_MANAGER_STARTUP_EXCEPION;
                LastErrorText = e.Message;
                throw;
            }
        }

        /// <summary>
        /// Instance nodes get string ids built from the parent's id and the browse name
        /// ("S7A-Server.Channels"), so the server thread can address every child by its path.
        /// </summary>
        protected override NodeId CreateNodeId(NodeId parentNodeId, QualifiedName browseName, NodeClass nodeClass, ushort namespaceIndex)
        {
            // Applies only when the parent exists, lies in the instance namespace, has a string id
            // and a browse name is given. Example: parent "S7A-Server" and browse name "Channels"
            // give "S7A-Server.Channels". The new id always uses InstanceNamespaceIndex, whatever
            // namespaceIndex was passed in. Every other case falls back to the base id scheme.
            if (!NodeId.IsNull(parentNodeId) && parentNodeId.NamespaceIndex == InstanceNamespaceIndex && parentNodeId.Identifier is string && browseName != null)
            {
                return new NodeId((string)parentNodeId.Identifier + "." + browseName.Name, InstanceNamespaceIndex);
            }
            return base.CreateNodeId(parentNodeId, browseName, nodeClass, namespaceIndex);
        }

        #region Reads of driver values
        /// <summary>
        /// Variables whose handle data is an address info answer the value it holds.
        /// </summary>
        protected override DataValue Read(
            RequestContext context,
            NodeAttributeHandle nodeHandle,
            string indexRange,
            QualifiedName dataEncoding)
        {
            // Only the Value attribute is redirected. Other attributes, and handles that
            // ReadDriverValue rejects by returning null, take the base path.
            if (nodeHandle.AttributeId == Attributes.Value)
            {
                DataValue dataValue = ReadDriverValue(nodeHandle.UserData);
                if (dataValue != null)
                {
                    return dataValue;
                }
            }
            return base.Read(context, nodeHandle, indexRange, dataEncoding);
        }

        /// <summary>
        /// The current value held by an address info (null for other handle data).
        /// </summary>
        public static DataValue ReadDriverValue(object handleData)
        {
            // A null return means "not a driver node" and sends the caller to the base read. An
            // address info that has no value object yet still answers, with
            // BadWaitingForInitialData.
            CS7ADrvPropertyValue value = null;
            if (handleData is CS7ADrvPropertyAddressInfo)
            {
                value = ((CS7ADrvPropertyAddressInfo)handleData).Value;
            }
            else if (handleData is CS7ADrvProcessDataAddressInfo)
            {
                value = ((CS7ADrvProcessDataAddressInfo)handleData).Value;
            }
            else
            {
                return null;
            }
            if (value == null)
            {
                return new DataValue() { StatusCode = StatusCodes.BadWaitingForInitialData, ServerTimestamp = DateTime.UtcNow };
            }
            // Locks the value object, the same lock StartDataMonitoring takes, so the DataValue is
            // built from a consistent snapshot.
            lock (value)
            {
                return value.ToDataValue();
            }
        }
        #endregion

        #region Data monitoring of pushed values
        protected override DataMonitoringResult StartDataMonitoring(
            RequestContext context,
            MonitoredItemHandle itemHandle,
            MonitoredItemCreateRequest settings,
            DataChangeEventHandler callback)
        {
            // Items on nodes without a pushed value, or on attributes other than Value, are left
            // to the SDK's own monitoring.
            object handleData = itemHandle.NodeHandle.UserData;
            CS7ADrvPropertyValue value = GetPushedValue(handleData);
            if (value == null || settings.ItemToMonitor.AttributeId != Attributes.Value)
            {
                return base.StartDataMonitoring(context, itemHandle, settings, callback);
            }

            bool first;
            // "first" is decided inside the list lock, so only the call that added to an empty
            // list triggers the exception registration.
            lock (value.MonitoredItems)
            {
                first = value.MonitoredItems.Count == 0;
                value.MonitoredItems.Add(new CDataMonitoredItem(itemHandle, callback));
            }
            // Only symbol process values register driver exceptions; driver object variables have
            // no exception to register.
            if (first && handleData is CS7ADrvProcessDataAddressInfo)
            {
                RegisterException((CS7ADrvProcessDataAddressInfo)handleData, true);
            }

            // the first notification carries the value known now
            DataValue initialValue;
            lock (value)
            {
                initialValue = value.ToDataValue();
            }
            // A value object that has never received a value keeps the rest of its ToDataValue
            // result but is marked BadWaitingForInitialData.
            if (!value.HasValue)
            {
                initialValue.StatusCode = StatusCodes.BadWaitingForInitialData;
            }
            // The initial notification is sent synchronously, before the monitoring result is
            // returned to the SDK.
            callback(context, itemHandle, initialValue, false);

            // The requested sampling interval, queue size and discard policy are echoed back
            // unrevised; SdkMustApplyFilter leaves deadband and filter handling to the SDK.
            return new DataMonitoringResult()
            {
                StatusCode = StatusCodes.Good,
                ClientHandle = settings.RequestedParameters.ClientHandle,
                RevisedQueueSize = settings.RequestedParameters.QueueSize,
                DiscardOldest = settings.RequestedParameters.DiscardOldest,
                RevisedSamplingInterval = settings.RequestedParameters.SamplingInterval,
                SdkMustApplyFilter = true
            };
        }

        protected override StatusCode? StopDataMonitoring(RequestContext context, MonitoredItemHandle itemHandle)
        {
            object handleData = itemHandle.NodeHandle.UserData;
            CS7ADrvPropertyValue value = GetPushedValue(handleData);
            if (value == null)
            {
                return base.StopDataMonitoring(context, itemHandle);
            }

            // Items are matched by handle identity. If none matches, the item was created by the
            // base monitoring and is stopped there.
            bool found = false;
            bool last;
            lock (value.MonitoredItems)
            {
                found = value.MonitoredItems.RemoveAll(X => X.ItemHandle == itemHandle) > 0;
                last = value.MonitoredItems.Count == 0;
            }
            if (!found)
            {
                return base.StopDataMonitoring(context, itemHandle);
            }
            // Deregisters the exception only when this removal emptied the list, mirroring the
            // registration in StartDataMonitoring.
            if (last && handleData is CS7ADrvProcessDataAddressInfo)
            {
                RegisterException((CS7ADrvProcessDataAddressInfo)handleData, false);
            }
            return StatusCodes.Good;
        }

        /// <summary>
        /// The value object of handle data whose value the service pushes: a driver object
        /// variable (polled by PollPropertiesAtDrv) or a symbol's process value (driver exceptions).
        /// </summary>
        private static CS7ADrvPropertyValue GetPushedValue(object handleData)
        {
            // Address infos whose value is of another property type return null, so their
            // monitoring stays with the base class.
            if (handleData is CS7ADrvPropertyAddressInfo)
            {
                CS7ADrvPropertyValue value = ((CS7ADrvPropertyAddressInfo)handleData).Value;
                return (value != null && value.PropertyType == CS7ADrvPropertyValue.EPropertyType.driverObjectVar) ? value : null;
            }
            if (handleData is CS7ADrvProcessDataAddressInfo)
            {
                return ((CS7ADrvProcessDataAddressInfo)handleData).Value;
            }
            return null;
        }

        /// <summary>
        /// Asks the server thread to register (or deregister) the symbol's exception at the driver;
        /// the driver's change entries then carry the cookie of the address info.
        /// </summary>
        private void RegisterException(CS7ADrvProcessDataAddressInfo addressInfo, bool register)
        {
            // A process address info without a symbol sends no message and gets no cookie.
            ICSDrvClassLibrary.CICSDrvSymbol symbol = addressInfo.SymbolInfo;
            if (symbol == null)
            {
                return;
            }
            if (register)
            {
                // The cookie is created before the message so that the registration carries it. On
                // deregistration the message still carries the current cookie, and the table entry
                // is dropped and the field zeroed only after sending.
                addressInfo.Cookie = CS7ADrvProcessDataAddressInfo.GCHandleCookieTable.Add(addressInfo);
            }
            CBackgroundThreads.CServerThreadMessageRegisterExc message = new CBackgroundThreads.CServerThreadMessageRegisterExc(
                CBackgroundThreads.CThreadMessage.EMessageType.Request, CBackgroundThreads.CThreadMessage.EMessageID.registerException)
            {
                MsgSource = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.UAServerManager,
                MsgDest = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.ServerThread,
                registerException = register,
                dataBlockHandle = symbol.DriverObjectHandle,
                exceptionAddressParam1 = symbol.ExceptionInfo1,
                exceptionAddressParam2 = symbol.ExceptionInfo2,
                exceptionAddressParam3 = symbol.ExceptionInfo3,
                exceptionAddressParam4 = symbol.FullAddress,
                blockType = (byte)GetFixBlockType(symbol.EguType),
                eguType = (byte)symbol.EguType,
                noOfElements = (UInt16)Math.Max(1u, symbol.ArraySize),
                cookie = addressInfo.Cookie
            };
            m_server.SendMessageToServerThread(message);
            if (!register)
            {
                CS7ADrvProcessDataAddressInfo.GCHandleCookieTable.Remove(addressInfo.Cookie);
                addressInfo.Cookie = IntPtr.Zero;
            }
        }

        /// <summary>
        /// egu_D maps to a digital block, egu_X and egu_U map to a text block, and every other EGU
        /// type maps to an analog block.
        /// </summary>
        private static ICSDrvClassLibrary.CICSDrv.EFIXBlockTyp_t GetFixBlockType(ICSDrvClassLibrary.EEguType eguType)
        {
            switch (eguType)
            {
                case ICSDrvClassLibrary.EEguType.egu_D:
                    return ICSDrvClassLibrary.CICSDrv.EFIXBlockTyp_t.DigitalBlock;
                case ICSDrvClassLibrary.EEguType.egu_X:
                case ICSDrvClassLibrary.EEguType.egu_U:
                    return ICSDrvClassLibrary.CICSDrv.EFIXBlockTyp_t.TextBlock;
                default:
                    return ICSDrvClassLibrary.CICSDrv.EFIXBlockTyp_t.AnalogBlock;
            }
        }
        #endregion

        #region S7A-Server methods
        /// <summary>
        /// Only methods whose MethodData is a CSystemFunction are handled here; the rest use the
        /// base dispatcher.
        /// </summary>
        protected override CallMethodEventHandler GetMethodDispatcher(RequestContext context, MethodHandle methodHandle)
        {
            if (methodHandle.MethodData is CBackgroundThreads.CSystemFunction)
            {
                return DispatchSystemFunction;
            }
            return base.GetMethodDispatcher(context, methodHandle);
        }

        private StatusCode DispatchSystemFunction(
            RequestContext context,
            MethodHandle methodHandle,
            IList<Variant> inputArguments,
            List<StatusCode> inputArgumentResults,
            List<Variant> outputArguments)
        {
            try
            {
                // the handlers write their outputs by index
                int outputCount = GetOutputArgumentCount(methodHandle.MethodId);
                // Example: if the method's OutputArguments property lists 3 arguments and the list
                // arrives empty, three Variant.Null entries are appended.
                while (outputArguments.Count < outputCount)
                {
                    outputArguments.Add(Variant.Null);
                }

                // The handlers report their own results through the output arguments, so the call
                // status is Good whenever a handler returns without throwing. An unknown function
                // returns BadMethodInvalid after the outputs were already padded.
                switch ((ESystemFunctions)((CBackgroundThreads.CSystemFunction)methodHandle.MethodData).Function)
                {
                    case ESystemFunctions.FkGetPropertyData: m_server.MethodGetPropertyData(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkSetPropertyData: m_server.MethodSetPropertyData(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkValidateCertificate: m_server.MethodValidateCertificate(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGetCurrentCertificates: m_server.MethodGetCurrentCertificate(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkCreateNewCertificate: m_server.MethodCreateCertificate(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkSaveConfiguration: m_server.MethodSaveConfiguration(inputArguments, outputArguments); break;
                    // Some functions map to handlers with different names, for example
                    // FkReloadConfiguration to MethodReloadServer and FkParseDiscoveryUrl to
                    // MethodTestEndpoint.
                    case ESystemFunctions.FkReloadConfiguration: m_server.MethodReloadServer(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGDSRegisterServer: m_server.MethodRegisterServerAtGDS(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGDSUpdateApplicationTrustList: m_server.MethodUpdateTrustListFromGDS(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkUpdateServerTrustList: m_server.MethodUpdateTrustListAtLDS(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGDS_StartNewKeyPairRequest: m_server.MethodStartCertificateRequestAtGDS(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGDS_FinishRequest: m_server.MethodFinishCertificateRequestAtGDS(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGDS_FindApplications: m_server.MethodFindGDServers(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGetEndpointUrls: m_server.MethodGetGDSEndpointUrls(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkGetTrustList: m_server.MethodGetCertsFromStore(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkDownloadCertificate: m_server.MethodSaveCertToStore(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkMoveOrCopyCertificate: m_server.MethodMoveCertFromTo(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkRemoveCertificate: m_server.MethodRemoveCertFrom(inputArguments, outputArguments); break;
                    case ESystemFunctions.FkParseDiscoveryUrl: m_server.MethodTestEndpoint(inputArguments, outputArguments); break;
                    default:
                        return StatusCodes.BadMethodInvalid;
                }
                return StatusCodes.Good;
            }
            catch (Exception e)
            {
                // Any exception from a handler is recorded, logged and turned into
                // BadInternalError instead of escaping to the SDK.
                LastError = EBackgroundErrorCodes.ERR_NODE_MANAGER_DISPATCH_METHODE_EXCEPION;
                LastErrorText = e.Message;
                Logger.LogException(e, "CGALSAREXNodeManager: method dispatch failed");
                return StatusCodes.BadInternalError;
            }
        }

        /// <summary>
        /// Number of entries of the method's OutputArguments property (0 without one).
        /// </summary>
        private int GetOutputArgumentCount(NodeId methodId)
        {
            // The lookup relies on the path-style string ids from CreateNodeId, so a method with a
            // numeric id reports 0 outputs and gets no padding.
            if (methodId == null || !(methodId.Identifier is string))
            {
                return 0;
            }
            // The property is found as "<method id>.OutputArguments" in the method's own
            // namespace.
            VariableNode outputs = FindInMemoryNode(new NodeId((string)methodId.Identifier + "." + BrowseNames.OutputArguments, methodId.NamespaceIndex)) as VariableNode;
            if (outputs == null)
            {
                return 0;
            }
            // A property whose value is not an array also counts as 0 outputs.
            Array arguments = outputs.Value.Value as Array;
            return arguments != null ? arguments.Length : 0;
        }
        #endregion
    }
}
