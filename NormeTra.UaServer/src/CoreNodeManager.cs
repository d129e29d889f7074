/*
 * Sets up the server's core address space at startup. It imports the standard nodeset, first from
 * the server's configured assembly and otherwise from the embedded copy, then imports the trace
 * model and adjusts a few references. It also publishes two license properties. Afterwards it
 * handles node access checks, dispatches the two condition refresh methods to the subscription
 * manager, can hand history event handles to a replacement handler, and tells the server about
 * each event monitored item that starts successfully. Trace settings reach the address space
 * through UpdateTraceSettings, which writes values into variables that the trace model import
 * created.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Xml;
using System.IO;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Node manager for the server's own namespaces, built on BaseNodeManager and its in-memory
    /// node handling.
    /// </summary>
    internal class CoreNodeManager : BaseNodeManager
    {
        #region Public Methods

        /// <summary>
        /// Creates a new node manager.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="namespaceUris">The namespace uris.</param>
        public CoreNodeManager(ServerManager server, params string[] namespaceUris)
        :
            base(server, namespaceUris)
        {
        }
       
        /// <summary>
        /// Initializes the node manager when the server starts.
        /// </summary>
        public override void Startup()
        {
            // Everything in Startup runs inside one guard, so a failure at any step is logged as
            // an error and every later step is skipped. Examples are the fallback import or the
            // license variables.
            try
            {
                // A configured nodeset assembly is tried first. If the property is null, or the
                // import from it throws, the embedded resource below is used.
                var nodeSetAssembly = Server.OpcUaNodeSetAssembly;
                if (nodeSetAssembly != null)
                {
                    try
                    {
                        ImportUaNodeset(nodeSetAssembly, "Opc.Ua.NodeSet2.xml");
                    }
                    catch (Exception e1)
                    {
                        NormeTra.UaBase.TraceBase<TraceServerModuleInfo>.Warning(e1, "Could not load NodeSet from the OpcUaNodeSetAssembly ({0})", nodeSetAssembly.GetName().Name);
                        // Clearing the local variable is what sends control into the fallback
                        // import on the next check.
                        nodeSetAssembly = null;
                    }
                }
                if (nodeSetAssembly == null)
                {
                    // find the assembly with the Opc.Ua.NodeSet2.xml file.
                    const string resourceName = "NormeTra.UaBase.Schema.Opc.Ua.NodeSet2.xml";
                    // The fallback loads the embedded nodeset from the assembly that defines
                    // NodeId. If this import throws, the outer catch ends Startup.
                    ImportUaNodeset(NormeTra.UaBase.PlatformUtils.GetAssembly(typeof(NormeTra.UaBase.NodeId)), resourceName);
                }

                // create the server trace object.
                InitializeTraceObject();

                // The Server object is registered as an event notifier with no child notifiers.
                AddNotifier(ObjectIds.Server, new NodeId[0]);
                // Each of the five modelling rule nodes gets an Organizes reference from the
                // ServerCapabilities ModellingRules folder, so clients can browse to them there.
                AddReference(Server.DefaultRequestContext, ObjectIds.Server_ServerCapabilities_ModellingRules, ReferenceTypeIds.Organizes, false, ObjectIds.ModellingRule_Mandatory, false);
                AddReference(Server.DefaultRequestContext, ObjectIds.Server_ServerCapabilities_ModellingRules, ReferenceTypeIds.Organizes, false, ObjectIds.ModellingRule_Optional, false);
                AddReference(Server.DefaultRequestContext, ObjectIds.Server_ServerCapabilities_ModellingRules, ReferenceTypeIds.Organizes, false, ObjectIds.ModellingRule_ExposesItsArray, false);
                AddReference(Server.DefaultRequestContext, ObjectIds.Server_ServerCapabilities_ModellingRules, ReferenceTypeIds.Organizes, false, ObjectIds.ModellingRule_MandatoryPlaceholder, false);
                AddReference(Server.DefaultRequestContext, ObjectIds.Server_ServerCapabilities_ModellingRules, ReferenceTypeIds.Organizes, false, ObjectIds.ModellingRule_OptionalPlaceholder, false);
                // These two calls remove the Organizes reference from ObjectsFolder to Aliases and
                // the HasComponent reference from Server to PublishSubscribe, so neither node is
                // reachable through those references.
                DeleteReference(Server.DefaultRequestContext, ObjectIds.ObjectsFolder, ReferenceTypeIds.Organizes, false, ObjectIds.Aliases, true);
				DeleteReference(Server.DefaultRequestContext, ObjectIds.Server, ReferenceTypeIds.HasComponent, false, ObjectIds.PublishSubscribe, true);

                // set the license values
                string licenseOwner = "None";
                // These defaults stay in place when the server returns no license, giving owner
                // "None" and the evaluation status.
                string licenseStatus = "Evaluation - Expires After 1 Hour";

                // The cast assumes the server object is a ServerBase. Any other type throws here,
                // and the outer catch ends Startup before the license variables are created.
                ApplicationLicense license = ((ServerBase)Server).GetProductLicense();

                if (license != null)
                {
                    licenseOwner = license.OwnerCompanyName;

                    // A DateTime.MinValue expiry means the license has no expiry date. In that
                    // case IsTrial alone chooses between the trial text and "Licensed".
                    if (license.ExpiryDate == DateTime.MinValue)
                    {
                        if (license.IsTrial)
                        {
                            licenseStatus = "Trial - Expires After 1 Hour";
                        }
                        else
                        {
                            licenseStatus = "Licensed";
                        }
                    }
                    else
                    {
                        // A real expiry date is turned into local time and shown only as its date
                        // part in year-month-day form.
                        licenseStatus = String.Format("Expires on {0}", license.ExpiryDate.ToLocalTime().ToString("yyyy-MM-dd"));
                    }
                }

                // The variable is a read-only scalar String property under VendorServerInfo, with
                // a string NodeId and browse name in namespace index 1.
                CreateVariableSettings variable = new CreateVariableSettings();
                variable.ParentNodeId = ObjectIds.Server_VendorServerInfo;
                variable.ReferenceTypeId = ReferenceTypeIds.HasProperty;
                variable.RequestedNodeId = new NodeId("SdkLicenseOwner", 1);
                variable.BrowseName = new NormeTra.UaBase.QualifiedName("SdkLicenseOwner", 1);
                variable.AccessLevel = AccessLevels.CurrentRead;
                variable.DataType = DataTypeIds.String;
                variable.ValueRank = ValueRanks.Scalar;
                variable.MinimumSamplingInterval = 0;
                variable.Historizing = false;
                variable.TypeDefinitionId = VariableTypeIds.PropertyType;
                variable.Value = licenseOwner;

                // Creation uses the server's default request context, so it is not tied to any
                // client session.
                CreateVariable(Server.DefaultRequestContext, variable);

                // A fresh settings object is built instead of reusing the first one, and it
                // mirrors every field except the NodeId, the browse name and the value.
                variable = new CreateVariableSettings();
                variable.ParentNodeId = ObjectIds.Server_VendorServerInfo;
                variable.ReferenceTypeId = ReferenceTypeIds.HasProperty;
                variable.RequestedNodeId = new NodeId("SdkLicenseStatus", 1);
                variable.BrowseName = new NormeTra.UaBase.QualifiedName("SdkLicenseStatus", 1);
                variable.AccessLevel = AccessLevels.CurrentRead;
                variable.DataType = DataTypeIds.String;
                variable.ValueRank = ValueRanks.Scalar;
                variable.MinimumSamplingInterval = 0;
                variable.Historizing = false;
                variable.TypeDefinitionId = VariableTypeIds.PropertyType;
                variable.Value = licenseStatus;

                CreateVariable(Server.DefaultRequestContext, variable);
            }
            catch (Exception e)
            {
                // The message includes the runtime type name, so a subclass that fails is told
                // apart from this class.
                NormeTra.UaBase.TraceBase<TraceServerInternalModuleInfo>.Error(e, "Failed to start node manager: " + GetType().Name);
            }
        }
        #endregion

        #region Trace Methods

        /// <summary>
        /// Loads the embedded server model, points its namespace at the server's namespace at index
        /// 1, and imports it. It then routes the two trace methods to a TraceObjectModel and pushes
        /// any stored TraceSettings into the trace variables. If the model import fails, only a
        /// warning is logged and the rest still runs. UpdateVariable skips any node that cannot be
        /// found.
        /// </summary>
        private void InitializeTraceObject()
        {
            XmlDocument document = new XmlDocument();

            // load the nodeset.
            Stream resourceStream = null;

            try
            {
                // get the nodeset resource.
                string resourceName = "NormeTra.UaServer.ServerModel.servermodel.xml";
                // The resource is looked up in the assembly of the runtime type, which is this
                // node manager's own assembly unless a subclass lives elsewhere.
                resourceStream = NormeTra.UaBase.PlatformUtils.GetAssembly(this.GetType()).GetManifestResourceStream(resourceName);
                document.Load(resourceStream);

                // find the namespace uri.
                XmlNode uri = document.DocumentElement.FirstChild;

                // find the 'NamespaceUris' element.
                for (; uri != null; uri = uri.NextSibling)
                {
                    // Only the first NamespaceUris child of the root is changed. Its content is
                    // replaced with one Uri that holds the server's namespace at index 1, so the
                    // model's namespace-1 nodes end up in that namespace.
                    if (uri.LocalName == "NamespaceUris")
                    {
                        // update the uri with the namespace for the server.
                        uri.InnerXml = "<Uri>" + this.Server.NamespaceUris[1] + "</Uri>";
                        break;
                    }
                }

                // Load the nodeset into the cache.
                using (MemoryStream strm = new MemoryStream())
                {
                    // The edited document is written to memory so that it can be imported as a
                    // stream. The position must go back to 0 first, or the import would start
                    // reading at the end and see no data.
                    document.Save(strm);
                    strm.Position = 0;

                    try
                    {
                        this.ImportUaNodeset(strm);
                    }
                    catch (Exception e)
                    {
                        // A failed model import is logged but not rethrown, so Startup goes on to
                        // the license variables.
                        NormeTra.UaBase.TraceBase<TraceServerModuleInfo>.Warning(e, "Could not load servermodel NodeSet");
                    }
                }
            }
            finally
            {
                // The finally block closes the resource stream whether loading, editing or
                // importing succeeded or threw.
                if (resourceStream != null)
                {
                    resourceStream.Close();
                }
            }
           
            // create the model object.
            var traceObject = new NormeTra.UaServer.Model.TraceObjectModel();
            // The trace model forwards its method calls to the server object. The same instance is
            // registered for both the Configure and the SetTraceLevel method NodeIds.
            traceObject.TraceObjectMethods = Server;

            // assign the handler.
            this.SetMethodDispatcher(new NodeId("Server.Trace.Configure", 1), traceObject);
            this.SetMethodDispatcher(new NodeId("Server.Trace.SetTraceLevel", 1), traceObject);

            // set the initial values.
			var initialSettings = ((ServerBase)Server).Application.ApplicationSettings.Get<NormeTra.UaSchema.TraceSettings>(false, null);

            // When no TraceSettings are stored in the application settings, the trace variables
            // keep the values the model import gave them.
            if (initialSettings != null)
            {
                UpdateTraceSettings(Server.DefaultRequestContext, initialSettings);
            }
        }

        /// <summary>
        /// Writes a new value into an in-memory variable node and stamps it with the current UTC
        /// time and Good status. It then calls ReportDataChanges so monitored items pick up the
        /// change. Nothing happens when the handle lookup fails or the node is not a VariableNode.
        /// </summary>
        private void UpdateVariable(RequestContext context, NodeId nodeId, Variant value)
        {
            NodeAttributeHandle handle = null;

            if (GetNodeHandle(context, nodeId, Attributes.Value, out handle).IsGood())
            {
                VariableNode node = handle.UserData as VariableNode;

                if (node != null)
                {
                    node.Value = value;
                    node.Timestamp = DateTime.UtcNow;
                    node.StatusCode = StatusCodes.Good;
                    ReportDataChanges(context, handle);
                }
            }
        }

        /// <summary>
        /// Updates the trace settings.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">The settings.</param>
        public void UpdateTraceSettings(RequestContext context, NormeTra.UaSchema.TraceSettings settings)
        {
            // Holding InMemoryNodeLock means the six writes happen together with respect to any
            // other code that takes the same lock.
            lock (InMemoryNodeLock)
            {
                int traceLevel = 0;

                // The enum is mapped to an integer level from 0 for Error up to 8 for
                // NetworkPacket, so Debug, for example, is written as 3. Any value not listed
                // leaves 0, the same as Error.
                switch (settings.DefaultTraceLevel)
                {
                    case NormeTra.UaSchema.TraceLevel.Error:   { traceLevel = 0; break; }
                    case NormeTra.UaSchema.TraceLevel.Warning: { traceLevel = 1; break; }
                    case NormeTra.UaSchema.TraceLevel.Info:    { traceLevel = 2; break; }
                    case NormeTra.UaSchema.TraceLevel.Debug:   { traceLevel = 3; break; }
                    case NormeTra.UaSchema.TraceLevel.Trace:   { traceLevel = 4; break; }
                    case NormeTra.UaSchema.TraceLevel.Selective: { traceLevel = 5; break; }
                    case NormeTra.UaSchema.TraceLevel.Performance: { traceLevel = 6; break; }
                    case NormeTra.UaSchema.TraceLevel.Stream:  { traceLevel = 7; break; }
                    case NormeTra.UaSchema.TraceLevel.NetworkPacket:  { traceLevel = 8; break; }
                }

                UpdateVariable(context, new NodeId("Server.Trace.DefaultTraceLevel", 1), traceLevel);
                UpdateVariable(context, new NodeId("Server.Trace.MasterTraceEnabled", 1), settings.MasterTraceEnabled);
                UpdateVariable(context, new NodeId("Server.Trace.TraceFilePath", 1), settings.TraceFile);
                UpdateVariable(context, new NodeId("Server.Trace.MaxLogFileBackups", 1), settings.MaxLogFileBackups);
                UpdateVariable(context, new NodeId("Server.Trace.MaxEntriesPerLog", 1), settings.MaxEntriesPerLog);
                UpdateVariable(context, new NodeId("Server.Trace.FastTrace", 1), settings.FastTrace);
            }
        }
        #endregion

        /// <summary>
        /// Browse access is granted when the node carries no Permissions, when the node is not a
        /// Node, or when the request comes from the server's own default context. Administrators
        /// are checked only against the security mode. Other users are checked for Browse
        /// permission using only their session scope id.
        /// </summary>
        public override bool HasAccess(RequestContext context, BrowseHandle nodeHandle)
        {
            Node node = nodeHandle.UserData as Node;
            if (node == null || node.Permissions == null || context.IsDefaultServerContext)
            {
                return true;
            }
            if (context.UserIdentity.IsAdministrator)
            {
                return node.Permissions.HasAccess(context.SecurityMode);
            }
            List<uint> scopeId = new List<uint>();
            scopeId.Add(context.Session.SessionScopeId);
            return node.Permissions.HasAccess(PermissionType.Browse, scopeId, context.SecurityMode);
        }
        /// <summary>
        /// Attribute access follows the same bypass rules as browsing, but it has no administrator
        /// shortcut. The requested access mask is cast directly to PermissionType. The scope list
        /// holds the session scope id followed by every scope id from the context.
        /// </summary>
        public override bool HasAccess(RequestContext context, NodeAttributeHandle nodeHandle, UserAccessMask accessMasks)
        {
            Node node = nodeHandle.BrowseHandle.UserData as Node;
            if (node == null || node.Permissions == null || context.IsDefaultServerContext)
            {
                return true;
            }
            List<uint> scopeId = new List<uint>();
            scopeId.Add(context.Session.SessionScopeId);
            scopeId.AddRange(context.ScopeIds);
            return node.Permissions.HasAccess((PermissionType)accessMasks, scopeId, context.SecurityMode);
        }
        /// <summary>
        /// Only ConditionRefresh and ConditionRefresh2 called on the ConditionType object get a
        /// handler here. Every other method handle gets null from this override.
        /// </summary>
        protected override CallMethodEventHandler GetMethodDispatcher(RequestContext context, MethodHandle methodHandle)
        {
            if (methodHandle.ObjectId == NormeTra.UaBase.ObjectTypeIds.ConditionType)
            {
                if (methodHandle.MethodId == NormeTra.UaBase.MethodIds.ConditionType_ConditionRefresh)
                {
                    return OnConditionRefresh;
                }
                if (methodHandle.MethodId == NormeTra.UaBase.MethodIds.ConditionType_ConditionRefresh2)
                {
                    return OnConditionRefresh2;
                }
            }
            return null;
        }
        /// <summary>
        /// Following the OPC UA ConditionRefresh signature, argument 0 is read as a UInt32
        /// subscription id and passed to the subscription manager.
        /// </summary>
        private NormeTra.UaBase.StatusCode OnConditionRefresh(RequestContext context, MethodHandle methodHandle, IList<NormeTra.UaBase.Variant> inputArguments, List<NormeTra.UaBase.StatusCode> inputArgumentResults, List<NormeTra.UaBase.Variant> outputArguments)
        {
            try
            {
                Server.SubscriptionManager.ConditionRefresh(context, inputArguments[0].ToUInt32());
                return NormeTra.UaBase.StatusCodes.Good;
            }
            catch (Exception e)
            {
                // Any exception is returned as the method's status and is not thrown. This
                // includes one caused by too few input arguments.
                return new NormeTra.UaBase.StatusCode(e);
            }
        }
        /// <summary>
        /// Reads argument 0 as the subscription id and argument 1 as the monitored item id, both as
        /// UInt32. Exceptions become the returned status, as in OnConditionRefresh.
        /// </summary>
        private NormeTra.UaBase.StatusCode OnConditionRefresh2(RequestContext context, MethodHandle methodHandle, IList<NormeTra.UaBase.Variant> inputArguments, List<NormeTra.UaBase.StatusCode> inputArgumentResults, List<NormeTra.UaBase.Variant> outputArguments)
        {
            try
            {
                Server.SubscriptionManager.ConditionRefresh2(context, inputArguments[0].ToUInt32(), inputArguments[1].ToUInt32());
                return NormeTra.UaBase.StatusCodes.Good;
            }
            catch (Exception e)
            {
                return new NormeTra.UaBase.StatusCode(e);
            }
        }
        /// <summary>
        /// An optional replacement for GetHistoryEventHandle. Setting it to null makes lookups use
        /// the base implementation again.
        /// </summary>
        private GetHistoryEventHandleEventHandler m_GetHistoryEventHandleOverride;
        public void SetGetHistoryEventHandleOverride(GetHistoryEventHandleEventHandler handler)
        {
            m_GetHistoryEventHandleOverride = handler;
        }
        /// <summary>
        /// When an override is set, it fully replaces the base lookup, and its status and handle
        /// are returned unchanged.
        /// </summary>
        public override NormeTra.UaBase.StatusCode GetHistoryEventHandle(RequestContext context, NormeTra.UaBase.NodeId notifierId, out HistoryEventHandle handle)
        {
            if (m_GetHistoryEventHandleOverride != null)
            {
                return m_GetHistoryEventHandleOverride(context, notifierId, out handle);
            }
            return base.GetHistoryEventHandle(context,notifierId,out handle);
        }
        /// <summary>
        /// Event monitoring is created by the base class first. The server is told about the item
        /// only when that creation reports a Good status, and the result is returned unchanged
        /// either way.
        /// </summary>
        protected override EventMonitoringResult StartEventMonitoring(
            RequestContext context,
            NotifierHandle notifierHandle,
            uint monitoredItemId,
            NormeTra.UaBase.MonitoredItemCreateRequest settings,
            EventNotificationEventHandler callback)
        {
            EventMonitoringResult result = base.StartEventMonitoring(context,notifierHandle,monitoredItemId,settings,callback);

            if(StatusCode.IsGood(result.StatusCode))
            {
                Server.StartEventMonitoring(settings,result);
            }

            return result;
        }
    }
}
