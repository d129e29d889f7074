/*
 * Hosts the UA server runtime: it builds, starts and tears down the managers that serve sessions,
 * subscriptions, nodes, resources and aggregates. OnServerStarting runs in a fixed order. It reads
 * the settings, creates the managers and starts the root node, session and subscription managers.
 * Only then does it link the server, diagnostics, configuration and certificate group models to
 * their nodes and publish the capability values through the internal client. Dispose releases the
 * timers and managers. The trace methods let an administrator or the default server context change
 * trace settings, and RegisterAggregate adds aggregate nodes and their factories.
 */
namespace NormeTra.UaServer
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
  
    using NormeTra.UaBase;
    using NormeTra.UaServer.Model;
    using MethodIds = NormeTra.UaBase.MethodIds;
    using ObjectIds = NormeTra.UaBase.ObjectIds;
    using VariableIds = NormeTra.UaBase.VariableIds;
    using NormeTra.UaSchema;

    /// <summary>
    /// A server for hosting the UA services.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region Private Members
        /// <summary>
        /// Becomes true only near the end of OnServerStarting, after the models and certificate
        /// groups are built, so it stays false if any earlier startup step throws.
        /// </summary>
        private bool                                m_running;
        private ResourceManager                     m_resourceManager;
        private SessionManager                      m_sessionManager;
        private SubscriptionManager                 m_subscriptionManager;
        private AggregateManager                    m_aggregateManager;
        private RootNodeManager                     m_rootNodeManager;
        private TypeManager                         m_typeManager;
        private FilterManager                       m_filterManager;
        private IScopeMapper                        m_scopeMapper;
        private ServerModel                         m_serverObject;
        private ServerDiagnosticsModel              m_diagnostics;
        /// <summary>
        /// Maps a certificate group node id to its model. The default group is stored under the
        /// standard DefaultApplicationGroup id, and each extra group under the "CertificateGroupN"
        /// id requested for it in namespace 1.
        /// </summary>
        private Dictionary<NodeId, CertificateGroupModel> m_certificateGroups;
        /// <summary>
        /// Built in OnServerStarting with a one-element array holding an empty string, a new
        /// UserIdentity and ServiceType.Unknown.
        /// </summary>
        private RequestContext                      m_defaultRequestContext;
        private long                                m_nextId;
        private ServerSettings                      m_settings;
        private SessionLimits                       m_sessionLimits;
        /// <summary>
        /// Created only when registration is enabled, as a one-shot timer, so it can stay null
        /// until Dispose.
        /// </summary>
        private Timer                               m_registrationTimer;
        private Timer                               m_shutdownTimer;
        private Timer                               m_secondsTillShutDownTimer;
        private ServerInternalClient                m_internalClient;
        private ServerConfigurationModel            m_configuration;
        private ICertificate                        m_newCertificate;
        #endregion

        #region Public Fields
        /// <summary>
        /// Raised when event monitoring is started.
        /// </summary>
        public EventHandler<ServerManager.NewMonitoredItemEventArgs> EventMonitoringStarted;
        #endregion

        #region ServerBase Overrides
        /// <summary>
        /// Releases all of the memory used by the object.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> if the object is being disposed (vs. finalized).</param>
        protected override void Dispose(
            bool disposing)
        {
            // clean up when the server shutdown.
            if (disposing)
            {
                // The timers are disposed before the managers. Timer.Dispose stops further
                // callbacks from being queued, although a callback already running is not waited
                // for.
                if (m_registrationTimer != null)
                {
                    m_registrationTimer.Dispose();
                    m_registrationTimer = null;
                }

                if (m_shutdownTimer != null)
                {
                    m_shutdownTimer.Dispose();
                    m_shutdownTimer = null;
                }

                if (m_secondsTillShutDownTimer != null)
                {
                    m_secondsTillShutDownTimer.Dispose();
                    m_secondsTillShutDownTimer = null;
                }

                // Managers are released in the order subscription, session, root node, resource,
                // aggregate. Each field is nulled afterwards, so a second Dispose call skips what
                // is already gone.
                if (m_subscriptionManager != null)
                {
                    m_subscriptionManager.Dispose();
                    m_subscriptionManager = null;
                }

                if (m_sessionManager != null)
                {
                    m_sessionManager.Dispose();
                    m_sessionManager = null;
                }

                if (m_rootNodeManager != null)
                {
                    m_rootNodeManager.Dispose();
                    m_rootNodeManager = null;
                }

                if (m_resourceManager != null)
                {
                    m_resourceManager.Dispose();
                    m_resourceManager = null;
                }

                if (m_aggregateManager != null)
                {
                    m_aggregateManager.Dispose();
                    m_aggregateManager = null;
                }
            }

            // The base class is called on both the dispose and finalize paths; the members above
            // are released only when disposing is true.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Called when the server is starting.
        /// </summary>
        /// <param name="application">The application.</param>
        protected override void OnServerStarting(ApplicationInstanceBase application)
        {
            // The guard keeps the trace call from running when program-flow tracing is off. The
            // same check in the finally block logs the matching exit.
            if (TraceServerModuleInfo.IncludeProgramFlow)
            {
                TraceServerModuleInfo.ProgramFlow("=> ServerManager.OnServerStarting");
            }

            // There is no catch clause: an exception from any construction or startup step
            // propagates to the caller with the server half built, but the exit trace is still
            // written.
            try
            {
                // Settings and limits must come first: the session manager is constructed with
                // m_sessionLimits, and the capability writes further down read from both objects.
                m_settings = new ServerSettings(application);
                m_sessionLimits = new SessionLimits(application);

                // create the resource manager.
                m_resourceManager = new ResourceManager(application);

                // create aggregate manager
                m_aggregateManager = new AggregateManager(this);

                // create the session manager.
                m_sessionManager = new SessionManager(this, m_sessionLimits);

                // create the subscription manager.
                m_subscriptionManager = new SubscriptionManager(this);

                // create root node manager
                m_rootNodeManager = new RootNodeManager(this);

                // create the type manager.
                m_typeManager = new TypeManager(this);
                
                // create the filter manager.
                m_filterManager = new FilterManager(this);

                // create the internal client.
                m_internalClient = new ServerInternalClient(this);

                // load any custom strings.
                LoadDefaultStrings();

                // create default request context.
                m_defaultRequestContext = new RequestContext(
                    this, 
                    new string[] { String.Empty },
                    new UserIdentity(),
                    ServiceType.Unknown);

                // create scope mapper.
                m_scopeMapper = CreateScopeMapper();

                // start up the root notes. this verifies that all the core nodes exist and creates any that are missing.
                m_rootNodeManager.Startup();

                // Each On...Started call comes right after the matching Startup, so it always sees
                // a started manager, in root node, then session, then subscription order.
                OnRootNodeManagerStarted(m_rootNodeManager);

                // start up the session manager.
                m_sessionManager.Startup();

                OnSessionManagerStarted(m_sessionManager);

                // start up the subscription manager.
                m_subscriptionManager.Startup();

                OnSubscriptionManagerStarted(m_subscriptionManager);
                
                // create the server object.
                m_serverObject = new ServerModel(this);
                // The server object is filled from settings before it is linked to its node.
                // CurrentTime and StartTime come from two separate DateTime.UtcNow reads, so they
                // can differ slightly.
                m_serverObject.Auditing = m_settings.IsAuditActivated;
                m_serverObject.ServiceLevel = 0xFF;
                m_serverObject.EstimatedReturnTime = DateTime.MinValue;
                m_serverObject.ServerStatus.CurrentTime = DateTime.UtcNow;
                m_serverObject.ServerStatus.StartTime = DateTime.UtcNow;
                m_serverObject.ServerStatus.State = ServerState.Running;
                m_serverObject.ServerStatus.ShutdownReason = LocalizedText.Null;
                m_serverObject.ServerStatus.SecondsTillShutdown = 0;
                m_serverObject.ServerStatus.BuildInfo.ProductUri = m_settings.ProductUri;
                m_serverObject.ServerStatus.BuildInfo.ProductName = m_settings.ProductName;
                m_serverObject.ServerStatus.BuildInfo.ManufacturerName = m_settings.ManufacturerName;
                m_serverObject.ServerStatus.BuildInfo.SoftwareVersion = m_settings.SoftwareVersion;
                m_serverObject.ServerStatus.BuildInfo.BuildNumber = m_settings.BuildNumber;
                m_serverObject.ServerStatus.BuildInfo.BuildDate = m_settings.BuildDate;            
                m_serverObject.ServerCapabilities.SoftwareCertificates = new SignedSoftwareCertificate[0];
                // Passes this instance, which implements IServerMethods, to the server model as
                // its method handler.
                m_serverObject.ServerMethods = this;

                // link server object with the namespace.
                m_serverObject.ModelHandle = m_rootNodeManager.LinkModelToNode(
                    ObjectIds.Server,
                    m_serverObject);

                // create the server diagnostics object
                m_diagnostics = new ServerDiagnosticsModel(this);
                // The model flag is set here, and the same EnabledFlag node is also written to
                // true through the internal client near the end of startup.
                m_diagnostics.EnabledFlag = true;

                // link server diagnostics with the namespace.
                m_diagnostics.ModelHandle = m_rootNodeManager.LinkModelToNode(
                    ObjectIds.Server_ServerDiagnostics,
                    m_diagnostics);

                // check the registration settings.
                if (m_settings.RegistrationEnabled)
                {
                    // The timer is due after 1000 ms with an infinite period, so it fires once and
                    // does not repeat on its own.
                    m_registrationTimer = new Timer(OnRegisterServer, null, 1000, Timeout.Infinite);
                }

                // set the access rights of the server configuration object, such that only admin is allowed to browse it.
                NodeAccessInfo accessInfo = new NodeAccessInfo((15u << 20) | (15u << 10) | 0x80000000u, 1, 2);
                // The permissions are applied to the ServerConfiguration node through the core
                // node manager before the configuration model is linked to that node. The mask's
                // bit layout belongs to NodeAccessInfo.
                this.CoreNodeManager.SetNodePermissions(ObjectIds.ServerConfiguration, accessInfo, true);

                // create the configuration object.
                m_configuration = new ServerConfigurationModel();
                m_configuration.ServerCapabilities = m_settings.Capabilities;
                // PFX is advertised as the only supported private key format.
                m_configuration.SupportedPrivateKeyFormats = new String[] { "PFX" };  
                m_configuration.MaxTrustListSize = 0;
                m_configuration.MulticastDnsEnabled = false;

                // link model with the namespace.
                m_configuration.ModelHandle = RootNodeManager.LinkModelToNode(
                    ObjectIds.ServerConfiguration,
                    m_configuration);

                // The method handler is attached only after the model has been linked to the
                // ServerConfiguration node.
                m_configuration.ServerConfigurationMethods = this;

                // create a default application group.
                m_certificateGroups = new Dictionary<NodeId, CertificateGroupModel>();

                // Entry 0 of Application.CertificateGroups becomes the default application group,
                // and only its first certificate type is advertised. There must be at least one
                // group with at least one type, or these indexers throw.
                CertificateGroupModel defaultApplicationGroup = new CertificateGroupModel();
                defaultApplicationGroup.CertificateTypes = new NodeId[] { Application.CertificateGroups[0].CertificateTypes[0].Id };
                defaultApplicationGroup.Group = Application.CertificateGroups[0];
                
                // link default certificate group with the namespace.
                defaultApplicationGroup.ModelHandle = RootNodeManager.LinkModelToNode(
                    ObjectIds.ServerConfiguration_CertificateGroups_DefaultApplicationGroup,
                    defaultApplicationGroup);

                // The four trust list requests (read, write, add, remove) are routed to this
                // class's handlers. UserData carries the owning group model alongside the trust
                // list.
                TrustListModel defaultApplicationGroupTrustList = defaultApplicationGroup.TrustList;
                defaultApplicationGroupTrustList.Writable = true;
                defaultApplicationGroupTrustList.UserWritable = true;
                defaultApplicationGroupTrustList.FileMethods = defaultApplicationGroup.TrustList;
                defaultApplicationGroupTrustList.ReadTrustListRequested += OnTrustListRead;
                defaultApplicationGroupTrustList.WriteTrustListRequested += OnTrustListWrite;
                defaultApplicationGroupTrustList.AddCertificateRequested += OnTrustListAddCertificate;
                defaultApplicationGroupTrustList.RemoveCertificateRequested += OnTrustListRemoveCertificate;
                defaultApplicationGroupTrustList.UserData = defaultApplicationGroup;

                // link model with the namespace.
                defaultApplicationGroupTrustList.ModelHandle = RootNodeManager.LinkModelToNode(
                    ObjectIds.ServerConfiguration_CertificateGroups_DefaultApplicationGroup_TrustList,
                    defaultApplicationGroupTrustList);

                // The default group is registered under the fixed standard node id rather than a
                // generated one.
                m_certificateGroups[ObjectIds.ServerConfiguration_CertificateGroups_DefaultApplicationGroup] = defaultApplicationGroup;

                // create additional certificate groups.
                for (int ii = 1; ii < Application.CertificateGroups.Count; ii++)
                {
                    // The loop starts at 1 because entry 0 was handled above. With three
                    // configured groups, ii takes 1 and 2, creating "CertificateGroup1" and
                    // "CertificateGroup2" in namespace 1, each browsed by its group's Name.
                    CertificateGroup certificateGroup = Application.CertificateGroups[ii];

                    // create application group object.
                    CreateObjectSettings group = new CreateObjectSettings();

                    group.ParentNodeId = ObjectIds.ServerConfiguration_CertificateGroups;
                    group.ReferenceTypeId = ReferenceTypeIds.HasComponent;
                    group.RequestedNodeId = new NodeId("CertificateGroup" + ii, 1);
                    group.BrowseName = new QualifiedName(certificateGroup.Name, 1);
                    group.TypeDefinitionId = ObjectTypeIds.CertificateGroupType;
                    
                    // The group object is created with the CertificateGroupType type definition.
                    // Its TrustList child is then found by browse path rather than by a known id.
                    ObjectNode groupNode = this.CoreNodeManager.CreateObject(DefaultRequestContext, group);

                    // create AddCertificate method.
                    NodeId trustListId = GetTrustListNodeId(groupNode);

                    // The AddCertificate method node is created explicitly under the trust list,
                    // with ParentAsOwner set. Its id is the trust list identifier plus a suffix:
                    // an identifier "T" gives "T.AddCertificate" in namespace 1.
                    CreateMethodSettings method = new CreateMethodSettings();

                    method.BrowseName = new QualifiedName("AddCertificate");
                    method.ParentNodeId = trustListId;
                    method.ParentAsOwner = true;
                    method.ReferenceTypeId = ReferenceTypeIds.HasComponent;
                    method.RequestedNodeId = new NodeId(trustListId.Identifier + ".AddCertificate", 1);
                    // The input arguments are read from the TrustListType method declaration, so
                    // this instance method advertises the same argument list as the type.
                    method.InputArguments = InternalClient.ReadValue<Argument[]>(
                        DefaultRequestContext,
                        (ExpandedNodeId)MethodIds.TrustListType_AddCertificate,
                        new QualifiedName("InputArguments"),
                        null);

                    // MethodDeclarationId is set on the returned node so it points back to the
                    // TrustListType declaration.
                    this.CoreNodeManager.CreateMethod(DefaultRequestContext, method).
                        MethodDeclarationId = (ExpandedNodeId)MethodIds.TrustListType_AddCertificate;

                    // create RemoveCertificate method.
                    method = new CreateMethodSettings();

                    // RemoveCertificate follows the same pattern as AddCertificate, giving
                    // "T.RemoveCertificate" for an identifier "T".
                    method.BrowseName = new QualifiedName("RemoveCertificate");
                    method.ParentNodeId = trustListId;
                    method.ParentAsOwner = true;
                    method.ReferenceTypeId = ReferenceTypeIds.HasComponent;
                    method.RequestedNodeId = new NodeId(trustListId.Identifier + ".RemoveCertificate", 1);
                    method.InputArguments = InternalClient.ReadValue<Argument[]>(
                        DefaultRequestContext,
                        (ExpandedNodeId)MethodIds.TrustListType_RemoveCertificate,
                        new QualifiedName("InputArguments"),
                        null);

                    this.CoreNodeManager.CreateMethod(DefaultRequestContext, method).
                        MethodDeclarationId = (ExpandedNodeId)MethodIds.TrustListType_RemoveCertificate;

                    // register group model.
                    defaultApplicationGroup = new CertificateGroupModel();
                    // As with the default group, only the first certificate type of the configured
                    // group is advertised.
                    defaultApplicationGroup.CertificateTypes = new NodeId[] { certificateGroup.CertificateTypes[0].Id };
                    defaultApplicationGroup.ModelHandle = RootNodeManager.LinkModelToNode(
                        groupNode.NodeId,
                        defaultApplicationGroup);

                    defaultApplicationGroup.Group = certificateGroup;
                    defaultApplicationGroupTrustList = defaultApplicationGroup.TrustList;
                    defaultApplicationGroupTrustList.Writable = true;
                    defaultApplicationGroupTrustList.UserWritable = true;
                    defaultApplicationGroupTrustList.FileMethods = defaultApplicationGroup.TrustList;
                    defaultApplicationGroupTrustList.ReadTrustListRequested += OnTrustListRead;
                    defaultApplicationGroupTrustList.WriteTrustListRequested += OnTrustListWrite;
                    defaultApplicationGroupTrustList.AddCertificateRequested += OnTrustListAddCertificate;
                    defaultApplicationGroupTrustList.RemoveCertificateRequested += OnTrustListRemoveCertificate;
                    defaultApplicationGroupTrustList.UserData = defaultApplicationGroup;

                    // The helper links the trust list model only when the TrustList path resolves,
                    // so a failed lookup leaves that model unlinked without an error.
                    LinkTrustlistModelToCertificateGroup(defaultApplicationGroupTrustList, groupNode);

                    // The entry is keyed by the requested node id, the same "CertificateGroupN"
                    // value passed to CreateObject.
                    m_certificateGroups[group.RequestedNodeId] = defaultApplicationGroup;
                }

                // allow clients to read the sessions diagnostics summary array.
                accessInfo = new NodeAccessInfo((11u << 20) | (11u << 10) | 9u, 1, 2);
                // The access info is wrapped in a SecurityDiagnosticsNodeAccessInfo before being
                // applied to the session security diagnostics array.
                SecurityDiagnosticsNodeAccessInfo serverVars = new SecurityDiagnosticsNodeAccessInfo(accessInfo);
                
                CoreNodeManager.SetNodePermissions(
                    VariableIds.Server_ServerDiagnostics_SessionsDiagnosticsSummary_SessionSecurityDiagnosticsArray,
                    serverVars,
                    false);

                // update server status.
                m_running = true;

                // update server capabilities.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_LocaleIdArray,
                    Attributes.Value,
                    m_settings.AvailableLocaleIds);

                // These capability values are published through the internal client, using the
                // default request context, so they pass through the same write path as other
                // attribute writes.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_ServerProfileArray,
                    Attributes.Value,
                    m_settings.AvailableServerProfiles);

                // The MessageContext limits are cast to uint before being written.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_MaxArrayLength,
                    Attributes.Value,
                    (uint)MessageContext.MaxArrayLength);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_MaxStringLength,
                    Attributes.Value,
                    (uint)MessageContext.MaxStringLength);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_MaxByteStringLength,
                    Attributes.Value,
                    (uint)MessageContext.MaxByteStringLength);

                // The continuation point limits are cast to ushort. In the default unchecked
                // context, a configured 70000 would wrap to 4464 (70000 − 65536).
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_MaxBrowseContinuationPoints,
                    Attributes.Value,
                    (ushort)m_sessionLimits.MaxBrowseContinuationPoints);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_MaxHistoryContinuationPoints,
                    Attributes.Value,
                    (ushort)m_sessionLimits.MaxHistoryContinuationPoints);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_MaxQueryContinuationPoints,
                    Attributes.Value,
                    (ushort)m_sessionLimits.MaxQueryContinuationPoints);

                // set internal operation limits.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxMonitoredItemsPerCall,
                    Attributes.Value,
                    m_sessionLimits.MaxMonitoredItemsPerCall);

                // The operation limits are written from SessionLimits as-is, with no cast.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerBrowse,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerBrowse);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryReadData,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerHistoryDataRead);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryReadEvents,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerHistoryEventRead);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryUpdateData,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerHistoryDataUpdate);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerHistoryUpdateEvents,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerHistoryEventUpdate);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerMethodCall,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerMethodCall);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerNodeManagement,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerNodeManagement);
                
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerRead,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerRead);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerRegisterNodes,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerRegisterNodes);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerTranslateBrowsePathsToNodeIds,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerTranslateBrowsePathsToNodeIds);

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerCapabilities_OperationLimits_MaxNodesPerWrite,
                    Attributes.Value,
                    m_sessionLimits.MaxNodesPerWrite);

                // Both nodes are removed from the address space once the capabilities are written,
                // so clients browsing the Server object do not find them.
                m_rootNodeManager.DeleteNode(DefaultRequestContext, VariableIds.Server_ServerDiagnostics_SamplingIntervalDiagnosticsArray, true);
                m_rootNodeManager.DeleteNode(DefaultRequestContext, VariableIds.Server_LocalTime, true);

                // automatically collect diagnostics.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerDiagnostics_EnabledFlag,
                    Attributes.AccessLevel,
                    new Variant((byte)AccessLevels.CurrentRead));

                // AccessLevel and UserAccessLevel are both set to CurrentRead before the value is
                // written true, so clients can read the flag but not change it.
                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerDiagnostics_EnabledFlag,
                    Attributes.UserAccessLevel,
                    new Variant((byte)AccessLevels.CurrentRead));

                InternalClient.WriteAttribute(
                    DefaultRequestContext,
                    VariableIds.Server_ServerDiagnostics_EnabledFlag,
                    Attributes.Value,
                    new Variant(true));

                // activate the configured default aggregates.
                OnRegisterAggregates();
            }
            finally
            {
                // This runs on success and on any exception thrown above, matching the entry
                // trace.
                if (TraceServerModuleInfo.IncludeProgramFlow)
                {
                    TraceServerModuleInfo.ProgramFlow("<= ServerManager.OnServerStarting");
                }
            }
        }

        /// <summary>
        /// Gets the nodeId of the trust list node of a certificate group.
        /// </summary>
        /// <param name="certificateGroupNode">The certificate group node.</param>
        private NodeId GetTrustListNodeId(ObjectNode certificateGroupNode)
        {
            // This result object is filled in by Translate rather than returned from it.
            BrowsePathResult result = new BrowsePathResult();

            // Resolves a single forward HasComponent step named "TrustList", starting from the
            // group node.
            InternalClient.Translate(
                DefaultRequestContext,
                certificateGroupNode.NodeId,
                new RelativePath
                {
                    Elements = new RelativePathElementCollection
                    {
                        new RelativePathElement
                        {
                            TargetName = "TrustList",
                            IsInverse = false,
                            ReferenceTypeId = ReferenceTypeIds.HasComponent
                        }
                    }
                },
                0,
                result);

            if (result.StatusCode.IsGood())
            {
                // Only the first target is used. A non-good status returns null, which
                // LinkTrustlistModelToCertificateGroup checks before linking.
                return (NodeId)result.Targets[0].TargetId;
            }

            return null;
        }

        /// <summary>
        /// Links the trustlist model to a certificate group node.
        /// </summary>
        /// <param name="trustList">The trust list model.</param>
        /// <param name="certificateGroupNode">The certificate group node.</param>
        private void LinkTrustlistModelToCertificateGroup(TrustListModel trustList, ObjectNode certificateGroupNode)
        {
            // Looks up the trust list by browse path, as the method-creation loop does, and links
            // nothing when the lookup returns null.
            NodeId nodeId = GetTrustListNodeId(certificateGroupNode);

            if (nodeId != null)
            {
                trustList.ModelHandle = RootNodeManager.LinkModelToNode(nodeId, trustList);
            }
        }

        #endregion
        
        #region IServerObjectMethods Members

        /// <summary>
        /// Configures the specified trace settings.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="model"></param>
        /// <param name="traceFilePath">The trace file path.</param>
        /// <param name="maxEntriesPerLog">The maximum length of the each log file.</param>
        /// <param name="maxLogFileBackups">The maximum number of log files.</param>
        /// <param name="fastTrace">if set to <c>true</c> immediately write log messages to disk.</param>
        /// <returns></returns>
        public virtual StatusCode Configure(
            RequestContext context,
            TraceObjectModel model,
            string traceFilePath,
            uint maxEntriesPerLog,
            byte maxLogFileBackups,
            bool fastTrace)
        {
            // verify that the caller has administrative access.
            if (!context.IsDefaultServerContext && (context.UserIdentity == null || !context.UserIdentity.IsAdministrator))
            {
                // The default server context skips the check. Any other caller with a null
                // identity, or with a non-administrator identity, is refused before any setting is
                // read or changed.
                return StatusCodes.BadUserAccessDenied;
            }

            // update settings.
            TraceSettings settings = Application.ApplicationSettings.Get<TraceSettings>();
            // The settings object is fetched, changed, and stored back with Set. It is then saved
            // before the core node manager and the global trace are updated, so those updates
            // happen only after the save returns.
            settings.FastTrace = fastTrace;
            settings.MaxLogFileBackups = maxLogFileBackups;
            settings.MaxEntriesPerLog = maxEntriesPerLog;
            settings.TraceFile = traceFilePath;

            Application.ApplicationSettings.Set<TraceSettings>(settings);
            Application.SaveConfiguration(true);
            
            // update the parameters.
            ((CoreNodeManager)CoreNodeManager).UpdateTraceSettings(context, settings);

            // apply the changes.
            TraceBase.ApplyGlobalSettings(settings);
            
            // Good is returned once the settings have been saved, pushed to the core node manager
            // and applied globally.
            return StatusCodes.Good;
        }

        /// <summary>
        /// Sets the trace level.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="model"></param>
        /// <param name="masterTraceEnabled">if set to <c>true</c> enables the tracing.</param>
        /// <param name="defaultTraceLevel">Default level of the trace.</param>
        /// <returns></returns>
        public virtual StatusCode SetTraceLevel(
            RequestContext context, 
            TraceObjectModel model,
            bool masterTraceEnabled, 
            NormeTra.UaServer.Model.TraceLevel defaultTraceLevel)
        {
            // verify that the caller has administrative access.
            if (!context.IsDefaultServerContext && (context.UserIdentity == null || !context.UserIdentity.IsAdministrator))
            {
                // The same administrator check as in Configure is applied before the settings are
                // touched.
                return StatusCodes.BadUserAccessDenied;
            }

            // update settings.
            TraceSettings settings = Application.ApplicationSettings.Get<TraceSettings>();
            settings.MasterTraceEnabled = masterTraceEnabled;

            // Maps the model enum to the schema enum member of the same name. A value outside
            // these cases leaves the stored DefaultTraceLevel unchanged, while MasterTraceEnabled
            // is still updated.
            switch (defaultTraceLevel)
            {
                case Model.TraceLevel.None: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.None; break; }
                case Model.TraceLevel.Error: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.Error; break; }
                case Model.TraceLevel.Warning: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.Warning; break; }
                case Model.TraceLevel.System: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.System; break; }
                case Model.TraceLevel.Info: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.Info; break; }
                case Model.TraceLevel.InterfaceCall: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.InterfaceCall; break; }
                case Model.TraceLevel.Constructor: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.Constructor; break; }
                case Model.TraceLevel.ProgramFlow: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.ProgramFlow; break; }
                case Model.TraceLevel.Data: { settings.DefaultTraceLevel = NormeTra.UaSchema.TraceLevel.Data; break; }
            }

            // Storing, saving, updating nodes and applying globally follow the same order as in
            // Configure.
            Application.ApplicationSettings.Set<TraceSettings>(settings);
            Application.SaveConfiguration(true);

            // update the parameters.
            ((CoreNodeManager)CoreNodeManager).UpdateTraceSettings(context, settings);
            
            // apply the changes.
            TraceBase.ApplyGlobalSettings(settings);

            return StatusCodes.Good;
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Registers the aggregate.
        /// </summary>
        /// <param name="aggregateId">The aggregate id.</param>
        /// <param name="aggregateName">Name of the aggregate.</param>
        /// <param name="factory">The factory.</param>
        protected virtual void RegisterAggregate(
            NodeId aggregateId, 
            QualifiedName aggregateName,
            AggregatorFactory factory)
        {
            // add the aggregate to the capabilities folder.
            var settings = new AddNodeSettings
            {
                ParentNodeId = ObjectIds.Server_ServerCapabilities_AggregateFunctions,
                ReferenceTypeId = ReferenceTypeIds.HasComponent,
                RequestedNodeId = aggregateId,
                BrowseName = aggregateName,
                TypeDefinitionId = ObjectTypeIds.AggregateFunctionType,
                Attributes = new ObjectAttributes()
            };

            NodeId actualId;
            // AddNode tries to create a new AggregateFunctionType object under the standard
            // AggregateFunctions folder, using the requested id.
            StatusCode result = RootNodeManager.AddNode(DefaultRequestContext, settings, out actualId);

            // check if a reference was added.
            if (result == StatusCodes.BadNodeIdExists)
            {
                result = RootNodeManager.AddReference(
                    this.DefaultRequestContext,
                    ObjectIds.Server_ServerCapabilities_AggregateFunctions,
                    ReferenceTypeIds.HasComponent,
                    false,
                    new ExpandedNodeId(aggregateId),
                    true);

                // When the node already exists, AddNode provides no new id, so the requested id is
                // used for the next reference.
                actualId = aggregateId;
            }

            // add the aggregate to history server capabilities.
            if (result.IsGood())
            {
                // The HistoryServerCapabilities reference is added only if the node or the first
                // reference was created successfully.
                result = RootNodeManager.AddReference(
                    this.DefaultRequestContext,
                    ObjectIds.HistoryServerCapabilities_AggregateFunctions,
                    ReferenceTypeIds.HasComponent,
                    false,
                    new ExpandedNodeId(actualId),
                    true);
            }
            
            // A failure in either node step is only traced: the method goes on, and the factory is
            // still registered with the aggregate manager below.
            if (result.IsBad())
            {
                TraceServerModuleInfo.Error(result);
            }

            // register the aggregator.
            m_aggregateManager.RegisterFactory(aggregateId, factory);
        }
        #endregion
    }
}
