/*
 * Drives the server's start and stop sequence and routes incoming service requests. Start and Stop
 * wrap the base lifecycle and then raise ServerStarted or ServerStopped, while OnServerStopping
 * tears down timers and the subscription, session and root node managers once stopping begins.
 * DispatchRequest answers requests that already carry a response, validates and queues fifteen
 * listed services onto the thread pool for OnDispatchRequest, and runs every other request
 * synchronously. OnDispatchRequest sets the secure channel context and calls the matching Begin
 * method, and both dispatchers turn exceptions into a ServiceFault and count the rejection under
 * the diagnostics lock. ValidateDataMonitoringRequest checks a monitored item's attribute, index
 * range, encoding and filter against node metadata, and FindServers returns one application
 * description per application URI among the server's endpoints.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;

using NormeTra.UaBase;
using NormeTra.UaServer.Model;
using DataTypeIds = NormeTra.UaBase.DataTypeIds;
using ObjectIds = NormeTra.UaBase.ObjectIds;
using System.Reflection;

namespace NormeTra.UaServer
{
    /// <summary>
    /// This class represents the Core Server.
    /// </summary>
    public partial class ServerManager : SessionServerBase, 
        IServerMethods,
        IServerConfigurationMethods,
        ITraceObjectMethods
    {
        #region Virtual Methods

        /// <summary>
        /// Called to register the aggregates supported by the server.
        /// </summary>
        protected virtual void OnRegisterAggregates()
        {
            // Each of the 37 aggregates below is registered under its standard object id and name
            // with the same factory, Aggregators.CreateStandardCalculator; an override that does
            // not call this base method leaves all of them unregistered.
            RegisterAggregate(ObjectIds.AggregateFunction_AnnotationCount, "AnnotationCount", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Average, "Average", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Count, "Count", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Delta, "Delta", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_DeltaBounds, "DeltaBounds", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_DurationBad, "DurationBad", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_DurationGood, "DurationGood", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_DurationInStateNonZero, "DurationInStateNonZero", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_DurationInStateZero, "DurationInStateZero", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_End, "End", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_EndBound, "EndBound", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Interpolative, "Interpolative", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Maximum, "Maximum", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Maximum2, "Maximum2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_MaximumActualTime, "MaximumActualTime", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_MaximumActualTime2, "MaximumActualTime2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Minimum, "Minimum", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Minimum2, "Minimum2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_MinimumActualTime, "MinimumActualTime", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_MinimumActualTime2, "MinimumActualTime2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_NumberOfTransitions, "NumberOfTransitions", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_PercentBad, "PercentBad", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_PercentGood, "PercentGood", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Range, "Range", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Range2, "Range2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_StandardDeviationPopulation, "StandardDeviationPopulation", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_StandardDeviationSample, "StandardDeviationSample", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Start, "Start", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_StartBound, "StartBound", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_TimeAverage, "TimeAverage", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_TimeAverage2, "TimeAverage2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Total, "Total", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_Total2, "Total2", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_VariancePopulation, "VariancePopulation", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_VarianceSample, "VarianceSample", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_WorstQuality, "WorstQuality", Aggregators.CreateStandardCalculator);
            RegisterAggregate(ObjectIds.AggregateFunction_WorstQuality2, "WorstQuality2", Aggregators.CreateStandardCalculator);
        }

        /// <summary>
        /// Called when the server is shutting down.
        /// </summary>
        protected override void OnServerStopping()
        {
            // indicate server is shutting down.
            m_running = false;

            // cancel pending shutdown handler.
            if (m_shutdownTimer != null)
            {
                // Disposing and then nulling the field means a second pass through
                // OnServerStopping skips this block, and later code that checks the field finds no
                // pending shutdown handler.
                m_shutdownTimer.Dispose();
                m_shutdownTimer = null;
            }

            // The countdown timer is checked and disposed while holding the lock on
            // m_serverObject, so the test and the disposal happen as one step relative to any
            // other code that locks the same object.
            lock (m_serverObject)
            {
                // cancel shutdown countdown.
                if (m_secondsTillShutDownTimer != null)
                {
                    m_secondsTillShutDownTimer.Dispose();
                    m_secondsTillShutDownTimer = null;
                }
            }

            // cancel pending registration attempts.
            if (m_registrationTimer != null)
            {
                // The registration timer is disposed and cleared the same way as the two timers
                // above, before any manager is shut down.
                m_registrationTimer.Dispose();
                m_registrationTimer = null;
            }

            // Managers are shut down in this order: subscriptions first, then sessions, then the
            // root node manager, which is the only one also disposed here.
            m_subscriptionManager.Shutdown();
            m_sessionManager.Shutdown();
            m_rootNodeManager.Shutdown();
            m_rootNodeManager.Dispose();
        }

        /// <summary>
        /// Calls the Server.Stop() Method.
        /// </summary>
        /// <remarks>
        /// Add-ins will want to override this method instead of handling the server.Stop method.
        /// </remarks>
        public virtual void Stop(uint secondsTillShutdown, LocalizedText shutdownReason, bool restart)
        {            
            // Uses the server's default request context rather than a caller's and asks for a
            // transition to ServerState.Shutdown, passing the delay, reason and restart flag
            // through unchanged.
            RequestServerStateChange(this.DefaultRequestContext, m_serverObject, ServerState.Shutdown,
                DateTime.MinValue, secondsTillShutdown, shutdownReason, restart);
        }
        #endregion
        #region Override Methods
        /// <summary>
        /// Starts the server. 
        /// </summary>
        /// <param name="application">The application.</param>
        /// <remarks>
        /// Add-ins will want to override this method to set up any resources that they need when the 
        /// server starts up.
        /// </remarks>
        public override void Start(ApplicationInstanceBase application)
        {
            // Entry and exit traces are written only when interface-call tracing is on; the exit
            // trace sits in the finally block, so it is written even when base.Start throws.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.Start");

            // There is no catch here, so an exception from base.Start propagates to the caller and
            // ServerStarted is not raised.
            try
            {
                // exception thrown if the configuration has not been loaded.
                base.Start(application);
             
                        // The event delegate is copied to a local before the null check, so a
                        // handler removed on another thread between the check and the call cannot
                        // cause a null invocation.
                        EventHandler handler = ServerStarted;

                        if (handler != null)
                        {
                            // A handler's exception is logged and swallowed, so a faulty
                            // subscriber cannot make Start fail after the base server has started;
                            // handlers later in the invocation list than the one that threw are
                            // not called.
                            try { handler(this, null); }
                            catch (Exception e) { TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error raising ServerStarted event."); }
                        }
                
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.Start");
            }
        }

        /// <summary>
        /// Stops the server. 
        /// </summary>
        /// <remarks>
        /// Add-ins will want to override this method to release resources allocated in Start.
        /// </remarks>
        public override void Stop()
        {
            // Traced the same way as Start, with the exit trace in the finally block.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.Stop");

            try
            {
                // base.Stop runs first, so ServerStopped is raised only after it returns normally;
                // if it throws, the event is skipped and the exception propagates.
                base.Stop();

                EventHandler handler = ServerStopped;

                if (handler != null)
                {
                    // As with ServerStarted, a handler's exception is logged and not rethrown.
                    try { handler(this, null); }
                    catch (Exception e) { TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error raising ServerStopped event."); }
                }
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.Stop");              
            }
        }
        #endregion
        #region Public Members

        /// <summary>
        /// An event raised after the server has stopped.
        /// </summary>
        public event EventHandler ServerStopped;

        /// <summary>
        /// An event raised after the server has started.
        /// </summary>
        public event EventHandler ServerStarted;

        /// <summary cref="SessionServerBase.NamespaceUris" />
        public NamespaceTable NamespaceUris
        {
            // Read through the message context on every call instead of cached, so it returns
            // whatever table the message context currently holds.
            get { return this.MessageContext.NamespaceUris; }
        }

        /// <summary>
        /// The type manager.
        /// </summary>
        public TypeManager TypeManager
        {
            get { return m_typeManager; }
        }

        /// <summary>
        /// Gets the filter manager.
        /// </summary>
        /// <value>The filter manager.</value>
        public FilterManager FilterManager
        {
            get { return m_filterManager; }
        }

        /// <summary cref="IServerInternal.ScopeMapper" />
        public IScopeMapper ScopeMapper
        {
            get { return m_scopeMapper; }
        }

        /// <summary>
        /// Gets the aggregate manager.
        /// </summary>
        /// <value>The aggregate manager.</value>
        public AggregateManager AggregateManager
        {
            get { return m_aggregateManager; }
        }

        /// <summary>
        /// Gets the subscription manager.
        /// </summary>
        /// <value>The subscription manager.</value>
        public SubscriptionManager SubscriptionManager
        {
            get { return m_subscriptionManager; }
        }

        /// <summary>
        /// Whether the server is running.
        /// </summary>
        public bool IsRunning
        {
            // Set to false at the very start of OnServerStopping, before any timer or manager is
            // torn down.
            get { return m_running; }
        }

        /// <summary>
        /// Whether the server is currently restarting.
        /// </summary>
        public bool IsRestartInProgress
        {
            // Only this class can change the flag, through the private setter.
            get;
            private set;
        }

        /// <summary>
        /// Whether OPC UA Auditing is enabled for the server.
        /// </summary>
        public bool IsAuditEnabled
        {
            // Read from the server object on each call, so a change to its Auditing value is seen
            // at once.
            get { return m_serverObject.Auditing; }
        }
        
        /// <summary>
        /// The default request context used by the server.
        /// </summary>
        public RequestContext DefaultRequestContext
        {
            get { return m_defaultRequestContext; }
        }

        /// <summary>
        /// The lock used to synchronize access to diagnostic objects.
        /// </summary>
        public object DiagnosticsLock
        {
            // Returns the same object as ServerDiagnostics; DispatchRequest and OnDispatchRequest
            // lock this object while updating the rejected-request counters, so other code that
            // updates those counters should lock it as well.
            get { return m_diagnostics; }
        }

        /// <summary>
        /// The server diagnostics object.
        /// </summary>
        public ServerDiagnosticsModel ServerDiagnostics
        {
            get { return m_diagnostics; }
        }

        /// <summary>
        /// The server settings.
        /// </summary>
        public ServerSettings Settings
        {
            get { return m_settings; }
        }

        /// <summary>
        /// The certificate groups recognized by the server.
        /// </summary>
        public Dictionary<NodeId, CertificateGroupModel> CertificateGroups
        {
            // Returns the field's dictionary itself, so changes made by a caller change the
            // server's set of certificate groups.
            get { return m_certificateGroups; }
        }

        /// <summary>
        /// The assembly containing the generated NodeSet2.Server.NodeSet2.Modelled.xml file.
        /// </summary>
        public Assembly OpcUaNodeSetAssembly
        {
            get;
            set;
        }
        #endregion

        #region Service Handlers
        /// <summary cref="SessionServerBase.DispatchRequest" />
        protected override void DispatchRequest(IEndpointIncomingRequest request)
        {
            // Set inside the switch but acted on only after the try block, so the synchronous call
            // runs outside the catch and its exceptions are not turned into a ServiceFault here.
            bool callSynchronously = false;

            // check if the request was completed synchronously.
            if (request.Response != null)
            {
                // A response already attached to the request is sent back with Good status, and no
                // further dispatch takes place.
                request.OperationCompleted(request.Response, StatusCodes.Good);
                return;
            }

            try
            {
                // The switch key is the numeric identifier of the request's type id; if the
                // identifier is not a boxed uint the cast throws, and the catch below answers that
                // like any other failure.
                switch ((uint)request.Request.TypeId.Identifier)
                {
                    case 525: // Browse
                    case 531: // BrowseNext
                    case 552: // TranslateBrowsePathsToNodeIds
                    case 613: // QueryFirst
                    case 619: // QueryNext
                    case 629: // Read
                    case 662: // HistoryRead
                    case 671: // Write
                    case 698: // HistoryUpdate
                    case 710: // Call
                    case 749: // CreateMonitoredItems
                    case 761: // ModifyMonitoredItems
                    case 767: // SetMonitoringMode
                    case 779: // DeleteMonitoredItems
                    case 824: // Publish
                    {
                        // The request header is validated before queueing, so a bad header fails
                        // on the receiving thread and is answered through the catch below without
                        // ever reaching the thread pool.
                        ValidateRequest(request.Request.RequestHeader);

                        // process request.
                        RunInThreadPool(OnDispatchRequest, request);
                        // Leaving the switch here keeps callSynchronously false, so a queued
                        // request is not also run synchronously.
                        break;
                    }

                    // Any identifier other than the fifteen listed above is run synchronously on
                    // the calling thread once the try block ends.
                    default:
                    {
                        // process request synchronously.
                        callSynchronously = true;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Both counters change under the diagnostics lock; RejectedRequestsCount grows for
                // every failure and SecurityRejectedRequestsCount only when IsSecurityError
                // classifies the exception, so through this path the second never exceeds the
                // first.
                lock (m_diagnostics)
                {
                    m_diagnostics.ServerDiagnosticsSummary.RejectedRequestsCount++;
                    if (IsSecurityError(e))
                    {
                        m_diagnostics.ServerDiagnosticsSummary.SecurityRejectedRequestsCount++;
                    }
                }
                
                // The exception becomes a StatusCode, shaped by the diagnostics mask the client
                // asked for in its request header.
                StatusCode error = TranslateException((DiagnosticsMasks)request.Request.RequestHeader.ReturnDiagnostics, new StringCollection(), e);

                RequestHeader requestHeader = request.Request.RequestHeader;

                ResponseHeader responseHeader = new ResponseHeader();
                StringTable stringTable = new StringTable();

                // The fault echoes the client's RequestHandle so the client can match it to its
                // request, and is stamped with the current UTC time.
                responseHeader.Timestamp = DateTime.UtcNow;
                responseHeader.RequestHandle = requestHeader.RequestHandle;
                responseHeader.ServiceResult = error;
                // Strings gathered while building the DiagnosticInfo go into stringTable, which is
                // then copied into the header's StringTable so the string indices in
                // ServiceDiagnostics resolve against it.
                responseHeader.ServiceDiagnostics = new DiagnosticInfo(error, (DiagnosticsMasks)requestHeader.ReturnDiagnostics, true, stringTable);
                responseHeader.StringTable = new StringCollection(stringTable);

                ServiceFault fault = new ServiceFault();
                fault.ResponseHeader = responseHeader;

                // The request is completed here with the fault and the translated error, so it is
                // not passed on to any handler.
                request.OperationCompleted(fault, error);
            }

            // call synchronously.
            if (callSynchronously)
            {
                // Reached only when no exception occurred and the type was not one of the queued
                // services.
                request.CallSynchronously();
            }
        }

        /// <summary>
        /// Handles the execution of a service on the server.
        /// </summary>
        protected void OnDispatchRequest(object data, StatusCode statusCode)
        {
            // The thread-pool callback delivers the queued request as an object, and it is cast
            // back to the interface it was queued as.
            IEndpointIncomingRequest request = data as IEndpointIncomingRequest;

            // check if the request was completed synchronously.
            if (request.Response != null)
            {
                // The same early-response check as in DispatchRequest is made again after the
                // request has waited in the thread pool.
                request.OperationCompleted(request.Response, StatusCodes.Good);
                return;
            }

            #region Dispatch BeginXXX

            try
            {
                // the current operation context is used to make the request context available to the response handlers.
                SecureChannelContext.Current = request.SecureChannelContext;
                
                // Each of the fifteen identifiers that DispatchRequest queues has exactly one case
                // below, though in a different order; a value with no case would do nothing in
                // this switch.
                switch ((uint)request.Request.TypeId.Identifier)
                {
                    // 525 and 531 are Browse and BrowseNext, and 552 below is
                    // TranslateBrowsePathsToNodeIds, as listed in DispatchRequest.
                    case 525:
                    {
                        BeginBrowse(request);
                        break;
                    }

                    case 531:
                    {
                        BeginBrowseNext(request);
                        break;
                    }

                    case 552:
                    {
                        BeginTranslate(request);
                        break;
                    }

                    // 629, 671 and 710 are Read, Write and Call.
                    case 629:
                    {
                        BeginRead(request);
                        break;
                    }

                    case 671:
                    {
                        BeginWrite(request);
                        break;
                    }

                    case 710:
                    {
                        BeginCall(request);
                        break;
                    }

                    // 662 and 698 are HistoryRead and HistoryUpdate.
                    case 662:
                    {
                        BeginHistoryRead(request);
                        break;
                    }

                    case 698:
                    {
                        BeginHistoryUpdate(request);
                        break;
                    }

                    // 824 is Publish; 749, 761, 779 and 767 below are CreateMonitoredItems,
                    // ModifyMonitoredItems, DeleteMonitoredItems and SetMonitoringMode.
                    case 824:
                    {
                        BeginPublish(request);
                        break;
                    }

                    case 749:
                    {
                        BeginCreateMonitoredItems(request);
                        break;
                    }

                    case 761:
                    {
                        BeginModifyMonitoredItems(request);
                        break;
                    }

                    case 779:
                    {
                        BeginDeleteMonitoredItems(request);
                        break;
                    }

                    case 767:
                    {
                        BeginSetMonitoringMode(request);
                        break;
                    }

                    // 613 and 619 are QueryFirst and QueryNext.
                    case 613:
                    {
                        BeginQueryFirst(request);
                        break;
                    }

                    case 619:
                    {
                        BeginQueryNext(request);
                        break;
                    }           
                }
            }
            catch (Exception e)
            {
                // Failure handling matches DispatchRequest: the counters are updated under the
                // diagnostics lock, and a ServiceFault carrying the translated status and the
                // client's request handle completes the request.
                lock (m_diagnostics)
                {
                    m_diagnostics.ServerDiagnosticsSummary.RejectedRequestsCount++;
                    if (IsSecurityError(e))
                    {
                        m_diagnostics.ServerDiagnosticsSummary.SecurityRejectedRequestsCount++;
                    }
                }
                
                StatusCode error = TranslateException((DiagnosticsMasks)request.Request.RequestHeader.ReturnDiagnostics, new StringCollection(), e);

                RequestHeader requestHeader = request.Request.RequestHeader;

                ResponseHeader responseHeader = new ResponseHeader();
                StringTable stringTable = new StringTable();

                responseHeader.Timestamp = DateTime.UtcNow;
                responseHeader.RequestHandle = requestHeader.RequestHandle;
                responseHeader.ServiceResult = error;
                responseHeader.ServiceDiagnostics = new DiagnosticInfo(error, (DiagnosticsMasks)requestHeader.ReturnDiagnostics, true, stringTable);
                responseHeader.StringTable = new StringCollection(stringTable);

                ServiceFault fault = new ServiceFault();
                fault.ResponseHeader = responseHeader;

                request.OperationCompleted(fault, error);
            }
            finally
            {
                // Cleared in finally so the pool thread does not keep this request's channel
                // context when it later runs unrelated work, whether the Begin method returned or
                // threw.
                SecureChannelContext.Current = null;
            }
            #endregion
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// The session manager.
        /// </summary>
        public SessionManager SessionManager
        {
            get { return m_sessionManager; }
        }

        /// <summary>
        /// The object used to manage localized resource information.
        /// </summary>
        public ResourceManager ResourceManager
        {
            get { return m_resourceManager; }
        }

        /// <summary>
        /// The root node manager.
        /// </summary>
        public RootNodeManager RootNodeManager
        {
            get { return m_rootNodeManager; }
        }

        /// <summary/>
        public BaseNodeManager CoreNodeManager
        {
            // Read through the root node manager on each call, so it follows whatever core node
            // manager that object currently holds.
            get { return m_rootNodeManager.CoreNodeManager; }
        }

        /// <summary cref="IServerInternal.SetGetHistoryEventHandleOverride" />
        public void SetGetHistoryEventHandleOverride(GetHistoryEventHandleEventHandler handler)
        {
            ((CoreNodeManager)m_rootNodeManager.CoreNodeManager).SetGetHistoryEventHandleOverride(handler);
        }

        /// <summary>
        /// Gets a unique identifier.
        /// </summary>
        /// <value>The unique identifier.</value>
        /// <remarks>Unique identifier wraps around at int.MaxValue.</remarks>
        public uint NextUniqueId
        {
            get
            {
                // The field is passed by reference so the helper updates the shared counter in
                // place; per the remark above, the value wraps around at int.MaxValue instead of
                // overflowing.
                return Utils.IncrementIdentifier(ref m_nextId);
            }
        }

        /// <summary cref="IServerInternal.InternalClient" />
        public ServerInternalClient InternalClient
        {
            get { return m_internalClient;}
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Checks the parameters for a newly created monitored item.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="nodeHandle">The node.</param>
        /// <param name="itemToMonitor">The item to monitor.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="metadata">The node metadata, read from the node if null.</param>
        public DataMonitoringResult ValidateDataMonitoringRequest(
            RequestContext context,
            NodeAttributeHandle nodeHandle,
            ReadValueId itemToMonitor,
            MonitoringParameters parameters,
            NodeMetadata metadata)
        {
            // The result starts as a copy of the client's requested values; nothing below revises
            // queue size, sampling interval or discard policy, and each failed check returns early
            // with only StatusCode added to those copies.
            DataMonitoringResult result = new DataMonitoringResult();

            result.ClientHandle = parameters.ClientHandle;
            result.RevisedQueueSize = parameters.QueueSize;
            result.DiscardOldest = parameters.DiscardOldest;
            result.RevisedSamplingInterval = parameters.SamplingInterval;
            // SdkMustApplyFilter is true in every returned result, whether or not a filter was
            // found.
            result.SdkMustApplyFilter = true;

            // Metadata is looked up only when the caller did not supply it, asking for just the
            // node class and data type; a null lookup means the node was not found and ends
            // validation with BadNodeIdUnknown.
            if (metadata == null)
            {
                // check if the node exists.
                metadata = this.InternalClient.GetNodeMetadata(this.DefaultRequestContext, nodeHandle,
                    NodeMetadataMask.NodeClass |
                    NodeMetadataMask.DataType,
                    NodeClass.Unspecified);

                if (metadata == null)
                {
                    result.StatusCode = StatusCodes.BadNodeIdUnknown;
                    return result;
                }
            }

            // The attribute must be one that the node's class defines, otherwise
            // BadAttributeIdInvalid is returned.
            if (itemToMonitor != null)
            {
                // check if the attributeId is valid.
                if (!Attributes.IsValid(metadata.NodeClass, itemToMonitor.AttributeId))
                {
                    result.StatusCode = StatusCodes.BadAttributeIdInvalid;
                    return result;
                }
            }   
  
            // check for valid filter - only DataChangeFilter and AggregateFilter are supported.
            DataChangeFilter datachangeFilter = ExtensionObject.GetObject<DataChangeFilter>(parameters.Filter);
            // The aggregate filter is tried only when the filter is not a DataChangeFilter, so at
            // most one of the two ends up non-null.
            AggregateFilter aggregateFilter = null;

            if (datachangeFilter == null)
            {
                aggregateFilter = ExtensionObject.GetObject<AggregateFilter>(parameters.Filter);
            }

            // validate index range.
            NumericRange indexRange = NumericRange.Empty;
            // Stays null when itemToMonitor is null, so the encoding checks below are skipped for
            // such requests.
            QualifiedName dataEncoding = null;

            if (itemToMonitor != null)
            {
                // A null or empty IndexRange leaves indexRange as NumericRange.Empty, which skips
                // the range checks further down.
                if (!String.IsNullOrEmpty(itemToMonitor.IndexRange))
                {
                    // Index range only supported for Value attribute.
                    if (itemToMonitor.AttributeId != Attributes.Value)
                    {
                        // An IndexRange on any attribute but Value is rejected before parsing is
                        // attempted.
                        result.StatusCode = StatusCodes.BadIndexRangeInvalid;
                        return result;
                    }

                    try
                    {
                        // If Parse throws, the returned status code is built from that exception.
                        indexRange = NumericRange.Parse(itemToMonitor.IndexRange);
                    }
                    catch (Exception e)
                    {
                        result.StatusCode = new StatusCode(e);
                        return result;
                    }
                }

                dataEncoding = itemToMonitor.DataEncoding;
            }

            // indexRange can be non-empty only when itemToMonitor is non-null, so the dereference
            // inside is reached only in that case.
            if (!indexRange.IsEmpty)
            {
                // Index range only supported with AttributeId equal Value or AttributeId equal ArrayDimensions.
                if (itemToMonitor.AttributeId != Attributes.Value && itemToMonitor.AttributeId != Attributes.ArrayDimensions)
                {
                    result.StatusCode = StatusCodes.BadIndexRangeNoData;
                    return result;
                }

                // Scalar values only support an index range for strings and byte strings.
                if (metadata.ValueRank == ValueRanks.Scalar)
                {
                    switch (TypeUtils.GetBuiltInType(metadata.DataTypeId, this.TypeManager))
                    {
                        case BuiltInType.String:
                        case BuiltInType.ByteString:
                        {
                            break;
                        }

                        default:
                        {
                            result.StatusCode = StatusCodes.BadIndexRangeNoData;
                            return result;
                        }
                    }
                }
            }
             
            // only StructureDataTypes can specify an encoding and it must be valid.
            if (!QualifiedName.IsNull(dataEncoding))
            {       
                // dataEncoding is non-null only when itemToMonitor is non-null, so this
                // dereference is reached only then; an encoding on any attribute other than Value
                // is invalid.
                if (itemToMonitor.AttributeId != Attributes.Value)
                {
                    result.StatusCode = StatusCodes.BadDataEncodingInvalid;
                    return result;
                }

                // The encoding's namespace index must lie inside the server's namespace table:
                // with three URIs, indices 0 to 2 pass and 3 returns BadDataEncodingUnsupported.
                if (dataEncoding.NamespaceIndex >= this.NamespaceUris.Count)
                {
                    result.StatusCode = StatusCodes.BadDataEncodingUnsupported;
                    return result;
                }

                // The data type must be Structure or a subtype of it; BaseDataType is also let
                // through, and any other type gets BadDataEncodingInvalid.
                if (!this.TypeManager.IsTypeOf(metadata.DataTypeId, DataTypeIds.Structure))
                {
                    if (metadata.DataTypeId != DataTypeIds.BaseDataType)
                    {
                        result.StatusCode = StatusCodes.BadDataEncodingInvalid;
                        return result;
                    }
                }
            }
            
            // validate the deadband filter.
            Range range = null;

            if (datachangeFilter != null)
            {
                // deadband only supported on Value attribute.
                if (nodeHandle.AttributeId != Attributes.Value)
                {   
                    result.StatusCode = StatusCodes.BadFilterNotAllowed;
                    return result;
                }

                // check for a valid deadband type.
                if (datachangeFilter.DeadbandType < (uint)DeadbandType.None || datachangeFilter.DeadbandType > (uint)DeadbandType.Percent)
                {
                    // Reached when DeadbandType lies outside the inclusive span from None to
                    // Percent, which in OPC UA covers None, Absolute and Percent.
                    result.StatusCode = StatusCodes.BadMonitoredItemFilterUnsupported;
                    return result;
                }
                    
                // deadband on non-numeric variable values not supported.
                if (datachangeFilter.DeadbandType != (uint)DeadbandType.None)
                {
                    // Any deadband other than None needs a numeric built-in type, so an Absolute
                    // deadband on a String variable returns BadFilterNotAllowed, while a
                    // DataChangeFilter with deadband None is allowed on any type.
                    if (!TypeUtils.IsNumericType(TypeUtils.GetBuiltInType(metadata.DataTypeId, this.TypeManager)))
                    {
                        result.StatusCode = StatusCodes.BadFilterNotAllowed;
                        return result;
                    }
                }

                // check percentage and verify the node has a EURange.
                if (datachangeFilter.DeadbandType == (uint)DeadbandType.Percent)
                {
                    // The percentage bounds are inclusive: 0.0 and 100.0 are accepted, while -1.0
                    // or 100.5 return BadDeadbandFilterInvalid.
                    if (datachangeFilter.DeadbandValue < 0.0 || datachangeFilter.DeadbandValue > 100.0)
                    {
                        result.StatusCode = StatusCodes.BadDeadbandFilterInvalid;
                        return result;
                    }

                    // read the metadata while we are here.
                    range = this.InternalClient.ReadValue<Range>(context, nodeHandle.NodeId, "EURange", null);

                    // A percent deadband needs the node's EURange property; when ReadValue returns
                    // null for it the filter is rejected, otherwise the range is kept in
                    // FilterData next to the filter.
                    if (range == null)
                    {
                        result.StatusCode = StatusCodes.BadMonitoredItemFilterUnsupported;
                        return result;
                    }
                    
                    result.FilterData = range;
                }

                // None and Absolute deadbands reach here with FilterData unset; only Percent
                // attaches the EURange.
                result.Filter = datachangeFilter;
            }
            
            // validate the aggregate filter.
            if (aggregateFilter != null)
            {
                // aggregates only supported on Value attribute.
                if (nodeHandle.AttributeId != Attributes.Value)
                {   
                    result.StatusCode = StatusCodes.BadFilterNotAllowed;
                    return result;
                }

                // aggregates only supported on numeric values.
                if (!TypeUtils.IsNumericType(TypeUtils.GetBuiltInType(metadata.DataTypeId, this.TypeManager)))
                {   
                    // Aggregates also need a numeric built-in type, but this case returns
                    // BadMonitoredItemFilterInvalid rather than the BadFilterNotAllowed used for
                    // deadbands.
                    result.StatusCode = StatusCodes.BadMonitoredItemFilterInvalid;
                    return result;
                }

                // check if the aggregate is supported.
                if (!this.AggregateManager.IsSupported(aggregateFilter.AggregateType))
                {
                    // Only aggregate types that the AggregateManager reports as supported are
                    // accepted.
                    result.StatusCode = StatusCodes.BadAggregateNotSupported;
                    return result;
                }

                // read the stepped flag and cache it.
                result.FilterData = this.InternalClient.ReadValue<bool>(context, nodeHandle.NodeId, new QualifiedName[] { "HA Configuration", "Stepped" }, false);

                // For an aggregate filter, FilterData holds the Stepped flag read from the HA
                // Configuration path under the node, with false passed as the default value.
                result.Filter = aggregateFilter;
            }
            
            // On success StatusCode is left at its default, and Filter holds whichever filter
            // passed, or stays unset when neither filter type was found in the parameters.
            return result;
        }
        #endregion
    
        /// <summary cref="IDiscovery.FindServers(RequestHeader,String,StringCollection,StringCollection,out ApplicationDescriptionCollection)" />
        public override ResponseHeader FindServers(
            RequestHeader requestHeader,
            String endpointUrl,
            StringCollection localeIds,
            StringCollection serverUris,
            out ApplicationDescriptionCollection servers)
        {
            // Parameters are traced only when interface-call tracing is on; the string lists are
            // wrapped in Variant for formatting.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.FindServers");
                TraceBase<TraceServerModuleInfo>.InterfaceCall("EndpointUrl={0}", endpointUrl);
                TraceBase<TraceServerModuleInfo>.InterfaceCall("LocaleIds={0}", new Variant(localeIds));
                TraceBase<TraceServerModuleInfo>.InterfaceCall("ServerUris={0}", new Variant(serverUris));
            }

            try
            {
                // The output collection is created before validation; a failing ValidateRequest
                // throws out of this method, since there is no catch, and only the exit trace in
                // finally runs.
                servers = new ApplicationDescriptionCollection();

                ValidateRequest(requestHeader);

                Uri url = null;

                // url stays null unless endpointUrl is a well-formed absolute URI, so an empty or
                // relative string leaves it null, and GetApplicationDescription receives that null
                // as is.
                if (Uri.IsWellFormedUriString(endpointUrl, UriKind.Absolute))
                {
                    url = new Uri(endpointUrl);
                }

                // Keyed by application URI, so several endpoints of one application yield a single
                // description, built from the first endpoint seen for that URI.
                Dictionary<String, ApplicationDescription> list = new Dictionary<String, ApplicationDescription>();

                foreach (EndpointDescription application in this.Application.Endpoints)
                {
                    if (!list.ContainsKey(application.Server.ApplicationUri))
                    {
                        // check if no uris were provided.
                        bool match = serverUris == null || serverUris.Count == 0;
                        
                        // check if the server uri is known to the server.
                        if (!match)
                        {
                            // Exact, case-sensitive string comparison against each requested URI;
                            // the first match ends the search.
                            for (int i = 0; i < serverUris.Count; i++)
                            {
                                if (serverUris[i] == application.Server.ApplicationUri)
                                {
                                    match = true;
                                    break;
                                }
                            }
                        }

                        // match found.
                        if (match)
                        {
                            // The application name is translated for the locales the client
                            // requested before the description is built.
                            ApplicationDescription description = GetApplicationDescription(
                                url,
                                application.Server,
                                this.ResourceManager.Translate(localeIds, application.Server.ApplicationName));

                            list.Add(description.ApplicationUri, description);
                        }
                    }
                }

                // Descriptions come from the dictionary's values, whose enumeration order is not
                // guaranteed to follow endpoint order.
                servers.AddRange(list.Values);
                // The response is Good even when the list is empty because no requested server URI
                // matched.
                return CreateResponse(requestHeader, StatusCodes.Good);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerManager.FindServers");
            }
        }
    }
}
