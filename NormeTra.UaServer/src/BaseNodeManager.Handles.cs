#region Using Directives

using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Resources;
using System.Text;
using NormeTra.UaBase;

#endregion

namespace NormeTra.UaServer
{
    /// <summary>
    /// Provides a basic implementation of a node manager.
    /// </summary>
    /// <remarks>
    /// A node manager is responsible for managing its address space: providing meta data, appliying changes and
    /// providing future change notifications.
    /// As NodeManagers are high-level components their primary goal is to implement an address space.
    /// They operate on top of the lower level services like notification, I/O or security facilities.
    /// </remarks>
    public partial class BaseNodeManager : IDisposable,           // Base object
                                   IObjectMappingManager, // Handling custom UA-objects
                                   IUserAccessManager,    // Controlling public object operation
                                   IAdvancedNodeManager,  // Basic node operations
                                   IEventManagerEx,       // Provide high level event operations
                                   IEventManager,
                                   INotifierManagerCallback,
                                   IConditionMethods,     // Provide access to condition methods
                                   IAlarmConditionMethods,
                                   IAcknowledgeableConditionMethods,
                                   IShelvedStateMachineMethods,
                                   IHistoryReadDataManager, // Provide access to historical data
                                   IHistoryUpdateDataManager,
                                   IHistoryReadEventManager, // Provide access to historical events
                                   IHistoryUpdateEventManager,
                                   IIOManager,          // Provide IO facilities for node manager
                                   IMethodManager,      // Provide method dispatching - (IAdvancedNodeManager has to be implemented)
                                   INodeAccessInfoFactory,
                                   INodeManagementManager,
                                   IDefinitionHelper,
                                   INodeManagerEx,
                                   INodeManager
    {
        #region Private Members
        /// <summary>
        /// Creates copy of the nodes belonging to the type hierarchy and applies inverse references.
        /// </summary>
        private List<Node> CopyNodesFromHierarchy(
            Node root,
            FullyInstantiatedType type,
            IList<string> optionalBrowsePaths)
        {
            // Keys are relative browse paths within the type; the empty key stands for the root so
            // that reference paths naming the root resolve to the instance itself.
            var copiedNodes = new Dictionary<string, Node>();
            copiedNodes.Add(String.Empty, root);
            // create all the nodes under the root node.
            var excludedNodePaths = new List<string>();
            foreach (var child in type.Hierarchy)
            {
                var node = child.Value.Node as InstanceNode;
                // Nodes whose modelling rule does not call for instantiation are never copied, and
                // their children are not excluded by this check alone.
                if (AddNodeBecauseOfModellingRule(node))
                {
                    // check if node's parent is under an optional path
                    bool isParentInExcludedPath = false;
                    // Excluded paths are only added when an earlier entry was skipped, so this
                    // relies on the hierarchy listing parents before their children; otherwise a
                    // child of a skipped optional node would still be copied.
                    foreach (string path in excludedNodePaths)
                    {
                        // Prefix test on the key plus separator: an excluded path "/A" excludes
                        // only the children of "/A", not a sibling such as "/AB".
                        if (child.Key.StartsWith(path + "/"))
                        {
                            isParentInExcludedPath = true;
                            break;
                        }
                    }
                    if (isParentInExcludedPath)
                    {
                        continue;
                    }
                    // check if node and its parent are of Optional type
                    if (node.ModellingRuleId == ObjectIds.ModellingRule_Optional)
                    {
                        // check if NodeManager was asked to add it to AS
                        bool optionalNodeFound = false;
                        if (optionalBrowsePaths != null)
                        {
                            for (int i = 0; i < optionalBrowsePaths.Count; i++)
                            {
                                if (optionalBrowsePaths[i] != null)
                                {
                                    // Matches when the key ends with the requested path and is at
                                    // most one character longer, so only a leading separator may
                                    // precede it. Example: key "/Alarm" matches "Alarm" (6 >= 5),
                                    // but key "/Folder/Alarm" does not, so a bare browse name only
                                    // selects a direct child of the root.
                                    if ((optionalBrowsePaths[i].Length > 0) &&
                                        (child.Key.EndsWith(optionalBrowsePaths[i])) &&
                                        (optionalBrowsePaths[i].Length >= child.Key.Length - 1))
                                    {
                                        optionalNodeFound = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // An optional node that was not requested is left out together with
                        // everything below it.
                        if (!optionalNodeFound)
                        {
                            // exclude node and children
                            excludedNodePaths.Add(child.Key);
                            continue;
                        }
                    }
                    Node copy = this.CopyNode(child.Value.Node, true);
                    // The id of the type's declaration must not be reused for the instance; it is
                    // set below from the root id or generated.
                    copy.NodeId = null;
                    // autogenerate string like nodeids with the help of node's absolut browse names.
                    if (root.NodeId.IdType == IdType.String)
                    {
                        // build the hierarchical node id
                        NodeIdGenerationSettings settings = this.NodeIdGenerationSettings;
                        var builder = new System.Text.StringBuilder();
                        builder.Append(root.NodeId.Identifier);
                        bool firstComponent = true;
                        foreach (var item in AbsoluteName.ToQualifiedNames(child.Key))
                        {
                            // The first delimiter, where nonzero, comes before the first component
                            // only; the component delimiter before the others. Example: root
                            // "Pump1", delimiters '.' and '/', key "/Motor/Speed" gives
                            // "Pump1.Motor/Speed".
                            if (firstComponent && settings.FirstComponentDelimiter != 0)
                            {
                                builder.Append(settings.FirstComponentDelimiter);
                            }
                            else
                            {
                                builder.Append(settings.ComponentDelimiter);
                            }
                            builder.Append(item.Name);
                            firstComponent = false;
                        }

                        copy.NodeId = new NodeId(builder.ToString(), root.NodeId.NamespaceIndex);
                    }

                    InstanceNode instance = copy as InstanceNode;

                    // Design: parentId might not point to root, but to components, so find correct parent
                    if (instance != null)
                    {
                        Node parent = root;
                        // The parent path is the key up to the last '/'. Example: "/Motor/Speed"
                        // has parent key "/Motor"; "/Motor" has parent key "", which is the root.
                        var lastSlashPosition = child.Key.LastIndexOf('/');
                        if (lastSlashPosition >= 0)
                        {
                            // if the parent is in its own InstanceDeclaration, use this parent as root
                            if (!copiedNodes.TryGetValue(child.Key.Substring(0, lastSlashPosition), out parent))
                            {
                                parent = root;
                            }
                        }
                        instance.ParentNodeId = parent.NodeId;
                    }

                    if (copy.NodeId == null)
                    {
                        // Reached only for non-string root ids. This assumes the copy is an
                        // InstanceNode; the generated id ignores the parent and browse name unless
                        // an override uses them.
                        copy.NodeId = CreateNodeId(instance.ParentNodeId, instance.BrowseName, instance.NodeClass, root.NodeId.NamespaceIndex);
                    }
                    // all methods in an instance must have a method declaration id
                    // they point to their parents method node id
                    MethodNode method = copy as MethodNode;
                    if (method != null && NodeId.IsNull(method.MethodDeclarationId))
                    {
                        // Points the instance method at the declaration it was copied from, so
                        // method dispatch can find handlers registered for the declaration id.
                        method.MethodDeclarationId = child.Value.Node.NodeId;
                    }
                    // Recorded under its path so that later children and references can resolve it
                    // as a parent or endpoint.
                    copiedNodes[child.Key] = copy;
                }
            }
            // create references.
            foreach (var reference in type.References)
            {
                // References with no source path start outside the copied hierarchy and are not
                // applied here.
                if (reference.SourcePath == null)
                {
                    // Ignore these references for now
                    continue;
                }
                Node source = null;
                // References whose source was not copied (excluded or not instantiated) are
                // dropped.
                if (copiedNodes.TryGetValue(reference.SourcePath, out source))
                {
                    if (reference.TargetPath != null)
                    {
                        Node target = null;
                        if (copiedNodes.TryGetValue(reference.TargetPath, out target))
                        {
                            if (AddNodeBecauseOfModellingRule(target as InstanceNode))
                            {
                                // Added on the target pointing back to the source, with the
                                // direction flipped, so both ends are stored once per reference
                                // entry.
                                target.AddReference(reference.ReferenceTypeId, !reference.IsInverse, source.NodeId);
                            }
                        }
                    }
                    else
                    {
                        // if target is in memory then check the modelling rule.
                        Node target = FindInMemoryNode(reference.TargetId);

                        // A target outside memory cannot be checked, so the reference is kept; an
                        // in-memory instance target must pass its modelling rule.
                        if (target == null || AddNodeBecauseOfModellingRule(target as InstanceNode))
                        {
                            source.AddReference(reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
                        }
                    }
                }
            }
            // Includes the root itself under the empty key.
            return new List<Node>(copiedNodes.Values);
        }
        #endregion

        #region Protected Members

        ///<summary cref="CreateNodeId">
        /// Create a NodeId by creating a unique Id (e.g. GUID or node id generator based) with the specified namespaceIndex
        ///</summary>
        protected NodeId CreateNodeId(bool persistent, ushort namespaceIndex)
        {
            NodeIdGenerationSettings settings = this.NodeIdGenerationSettings;

            switch (settings.AutogeneratedIdType)
            {
                case IdType.Numeric:
                {
                    // Post-increment hands out the current value and advances the counter, so
                    // consecutive calls yield distinct numeric ids.
                    return new NormeTra.UaBase.NodeId(settings.NextNumericId++, namespaceIndex);
                }

                case IdType.String:
                {
                    return new NormeTra.UaBase.NodeId(Guid.NewGuid().ToString(), namespaceIndex);
                }

                case IdType.Guid:
                {
                    // always return GUIDs if persistent is false.
                    if (!persistent) break;

                    return new NormeTra.UaBase.NodeId(Guid.NewGuid(), namespaceIndex);
                }
            }
            // return default GUID
            return new NormeTra.UaBase.NodeId(Guid.NewGuid(), namespaceIndex);
        }

        ///<summary cref="CreateNodeId">
        /// Create a NodeId by creating a unique Id (e.g. GUID or node id generator based) with the specified parameters.
        ///</summary>
        virtual protected NodeId CreateNodeId(NodeId parentNodeId, QualifiedName browseName, NodeClass nodeClass, ushort namespaceIndex)
        {
            // Always asks for a non-persistent id; derived managers can override this to build ids
            // from the parent and browse name.
            return CreateNodeId(false, namespaceIndex);
        }
        #endregion

        #region INodeManager Members
        ///<summary cref="INodeManager.Startup">
        /// Startup the NodeManager.
        ///</summary>
        virtual public void Startup()
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.Startup()");
            try
            {
                // create the sampling manager.
                if (m_samplingManager == null)
                {
                    // Created lazily here and in the session callbacks, so a session event
                    // arriving before Startup still has a sampling manager.
                    m_samplingManager = new DataSamplingManager(m_server);
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.Startup()");
            }

        }

        ///<summary cref="INodeManager.Shutdown">
        /// Shutdown the NodeManager.
        ///</summary>
        virtual public void Shutdown()
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.Shutdown()");
            try
            {
                if (m_samplingManager != null)
                {
                    m_samplingManager.Dispose();
                    // Cleared so that a later Startup or session call creates a fresh instance
                    // instead of using the disposed one.
                    m_samplingManager = null;
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.Shutdown()");
            }

        }

        ///<summary cref="INodeManager.SessionOpened">
        /// Gets called after a session has been opend (not yet activated).
        ///</summary>
        virtual public void SessionOpened(Session session)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.SessionOpened()");

            try
            {
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.SessionOpened()");
            }
        }

        ///<summary cref="INodeManager.SessionActivated">
        /// Gets called after the session has become active (but will NOT be called after a secure channel renew)
        ///</summary>
        virtual public void SessionActivated(Session session)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.SessionActivated()");

            try
            {
                // create the sampling manager.
                if (m_samplingManager == null)
                {
                    m_samplingManager = new DataSamplingManager(m_server);
                }

                m_samplingManager.SessionActivated(session);
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.SessionActivated()");
            }

        }

        ///<summary cref="INodeManager.SessionClosed">
        /// Gets called before the session is closed.
        ///</summary>
        virtual public void SessionClosed(Session session)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.SessionClosed()");

            try
            {
                // create the sampling manager.
                if (m_samplingManager == null)
                {
                    // Recreated even on close, so the close is always forwarded to a sampling
                    // manager.
                    m_samplingManager = new DataSamplingManager(m_server);
                }

                m_samplingManager.SessionClosed(session);
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.SessionClosed()");
            }
        }

        ///<summary cref="INodeManager.GetBrowseHandle">
        /// Returns a handle to be used for browse operations on the node manager.
        ///</summary>
        virtual public StatusCode GetBrowseHandle(
            RequestContext context,
            ViewHandle view,
            NodeId nodeId,
            out BrowseHandle handle)
        {
            if (context == null) throw new ArgumentNullException("context");

            handle = null;

            if (this.IsNodeIdInvalid(nodeId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            Node node = null;

            lock (m_lock)
            {
                // The lookup is done under the lock; the handle is built outside it from the node
                // reference already obtained.
                if (!m_nodes.TryGetValue(nodeId, out node))
                {
                    return StatusCodes.BadNodeIdUnknown;
                }
            }

            handle = new BrowseHandle(this, this, node.NodeId) // use internal node for permission check
            {
                Type = 0,
                UserData = node,
                NodeData = node.UserData
            };

            return StatusCodes.Good;
        }

        ///<summary cref="INodeManager.GetViewHandle">
        /// Returns a handle to be used for browses within a view.
        ///</summary>
        public StatusCode GetViewHandle(
                RequestContext context,
                ViewDescription view,
                out ViewHandle handle)
        {
            handle = null;

            // Only the default (no) view is supported; any named view is reported as unknown.
            if (view == null)
            {
                return StatusCodes.Good;
            }

            return StatusCodes.BadViewIdUnknown;
        }

        ///<summary cref="INodeManager.GetNodeHandle">
        /// Returns a handle to be used for operations on a specific node and attribute.
        ///</summary>
        virtual public StatusCode GetNodeHandle(
            RequestContext context,
            NodeId nodeId,
            uint attributeId,
            out NodeAttributeHandle handle)
        {
            handle = null;
            if (context == null) throw new ArgumentNullException("context");

            if (this.IsNodeIdInvalid(nodeId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            lock (m_lock)
            {
                NodeAttributeConfiguration configuration = null;

                // use configured node if available
                if (m_configuredNodes.TryGetValue(new NodeAttributeId(nodeId, attributeId), out configuration))
                {
                    handle = new NodeAttributeHandle(this, this, this, nodeId, attributeId)
                    {
                        Type = configuration.HandleType,
                        UserData = configuration.HandleData,
                        NodeData = configuration.Node != null ? configuration.Node.UserData : null,
                    };
                    if (configuration.Node != null)
                    {
                        var node = configuration.Node;
                        // BrowseHandle for UserAccessManager access
                        handle.BrowseHandle = new BrowseHandle(this, this, nodeId)
                        {
                            Type = 0,
                            UserData = node,
                            NodeData = node.UserData
                        };
                    }

                    return StatusCodes.Good;
                }

                // use node if available
                Node node2 = null;
                if (m_nodes.TryGetValue(nodeId, out node2))
                {
                    handle = new NodeAttributeHandle(this, this, this, nodeId, attributeId)
                    {
                        Type = 0,
                        UserData = node2,
                        NodeData = node2.UserData,
                        // BrowseHandle for UserAccessManager access
                        BrowseHandle = new BrowseHandle(this, this, node2.NodeId)
                        {
                            Type = 0,
                            UserData = node2,
                            NodeData = node2.UserData
                        }
                    };
                    return StatusCodes.Good;
                }
            }
            return StatusCodes.BadNodeIdUnknown;
        }
        #endregion

        #region INotifierManager Methods
        ///<summary cref="INotifierManager.GetNotifierHandle">
        /// Returns a handle for a object with sub-notifier flag set.
        ///</summary>
        virtual public StatusCode GetNotifierHandle(
            RequestContext context,
            NodeId nodeId,
            out NotifierHandle handle)
        {
            handle = null;

            if (context == null) throw new ArgumentNullException("context");

            if (this.IsNodeIdInvalid(nodeId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            lock (m_lock)
            {
                Node node = null;
                if (m_nodes.TryGetValue(nodeId, out node))
                {
                    if (node.NodeClass != NodeClass.Object && node.NodeClass != NodeClass.View)
                    {
                        return StatusCodes.BadFilterNotAllowed;
                    }

                    byte subNotifier = 0;

                    if (node.NodeClass == NodeClass.Object)
                    {
                        subNotifier = ((ObjectNode)node).EventNotifier;
                    }
                    else
                    {
                        subNotifier = ((ViewNode)node).EventNotifier;
                    }

                    // Bit 0 of EventNotifier is the SubscribeToEvents flag; nodes without it
                    // cannot be used as event notifiers.
                    if ((subNotifier & 0x1) == 0)
                    {
                        return StatusCodes.BadFilterNotAllowed;
                    }

                    handle = new NotifierHandle(this, this, this, nodeId)
                    {
                        Type = 0,
                        UserData = node,
                        NodeData = node.UserData
                    };
                    return StatusCodes.Good;
                }
            }
            return StatusCodes.BadNodeIdUnknown;
        }
        #endregion

        #region IMethodManager Methods
        ///<summary cref="IMethodManager.GetMethodHandle">
        /// Returns a handle to be used for method calls on the node manager.
        ///</summary>
        virtual public StatusCode GetMethodHandle(
            RequestContext context,
            NodeId objectId,
            NodeId methodId,
            out MethodHandle handle)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.GetMethodHandle(ObjectId={0}, MethodId={1})", objectId, methodId);

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            handle = null;

            try
            {
                // check for existing object
                Node objectNode = null;
                NodeId typeDefinitionId = null;
                IList<ReferenceNode> references = null;
                Node methodNode = null;
                bool isMethodInTree = false;
                if (this.IsNodeIdInvalid(objectId))
                {
                    return StatusCodes.BadNodeIdInvalid;
                }
                if (this.IsNodeIdInvalid(methodId))
                {
                    return StatusCodes.BadNodeIdInvalid;
                }
                lock (m_lock)
                {
                    if (!m_nodes.TryGetValue(objectId, out objectNode))
                    {
                        return StatusCodes.BadNodeIdUnknown;
                    }
                    // check references from the referenceType = 'HasComponent' For Methods with own nodeId
                    if (!isMethodInTree)
                    {
                        // Direct HasComponent references, including subtypes resolved via the type
                        // manager.
                        references = objectNode.FindReferences(ReferenceTypeIds.HasComponent, false, true, Server.TypeManager);
                        foreach (ReferenceNode reference in references)
                        {
                            // if the objectNode has a component with the requested methodType (methodId == targetId),
                            if (reference.TargetId == methodId)
                            {
                                // A reference may name a method that is not held here; it is
                                // then not treated as found.
                                if (m_nodes.TryGetValue(methodId, out methodNode))
                                {
                                    MethodNode method = (MethodNode)methodNode;
                                    // method declaration of the methodNode
                                    typeDefinitionId = (NodeId)method.MethodDeclarationId;
                                    isMethodInTree = true;
                                }
                                break;
                            }
                        }
                    }
                }

                // if the browseName doesn´t match a information and the target node wasn't found,
                // read the information asynchronously from the server.
                if (!isMethodInTree)
                {
                    // methodId seems to be a type id - update it from the server.
                    typeDefinitionId = methodId;

                    NodeMetadata metadata = Server.InternalClient.GetNodeMetadata(context, methodId, NodeMetadataMask.BrowseName, NodeClass.Method);

                    if (metadata != null)
                    {
                        lock (m_lock)
                        {
                            // there should only be one node that matches.
                            // If this is no real type, there might be siblings however
                            foreach (ReferenceNode reference in references)
                            {
                                // search for reference type in node manager
                                if (!reference.TargetId.IsAbsolute)
                                {
                                    if (m_nodes.TryGetValue((NodeId)reference.TargetId, out methodNode))
                                    {
                                        // The first component with a matching browse name wins;
                                        // later siblings with the same name are not considered.
                                        if (methodNode.BrowseName == metadata.BrowseName)
                                        {
                                            isMethodInTree = true;
                                            // From here the call targets the object's own
                                            // component, while the declaration id is kept for
                                            // dispatcher lookup.
                                            methodId = (NodeId)reference.TargetId;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (!isMethodInTree)
                {
                    return StatusCodes.BadMethodInvalid;
                }

                // create handle.
                handle = new MethodHandle(this, this, this, objectNode.NodeId, methodId) // use internal method for permission check
                {
                    Type = 0,
                    MethodDeclarationId = !NodeId.IsNull(typeDefinitionId) ? typeDefinitionId : methodId,
                    UserData = objectNode,
                    NodeData = objectNode.UserData,
                    MethodData = methodNode.UserData,
                    // BrowseHandle for UserAccessManager access
                    BrowseHandle = new BrowseHandle(this, this, methodNode.NodeId)
                    {
                        Type = 0,
                        UserData = methodNode,
                        NodeData = methodNode.UserData
                    }
                };

                // check if the method has been registered.
                IMethodDispatcher dispatcher = null;

                // Lookup order: dispatcher registered for the declaration, then one implemented by
                // the object's user data, then the default.
                if (m_methodDispatchers.TryGetValue(handle.MethodDeclarationId, out dispatcher))
                {
                    handle.Dispatcher = dispatcher.GetMethodDispatcher(context, objectId, methodId);
                }

                // check if object has implemented a method dispatcher
                else if ((dispatcher = objectNode.UserData as IMethodDispatcher) != null)
                {
                    handle.Dispatcher = dispatcher.GetMethodDispatcher(context, objectId, methodId);
                }

                // get a default handler for the method.
                else
                {
                    handle.Dispatcher = GetMethodDispatcher(context, handle);
                }

                return StatusCodes.Good;
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.GetMethodHandle()");
            }
        }
        #endregion

        #region IHistoryManager Members
        ///<summary cref="IHistoryReadDataManager.GetHistoryDataHandle">
        /// Returns a handle used for HistoryRead and/or HistoryUpdate of a variable based on the HistoryRead and
        /// HistoryWrite attribute.
        ///</summary>
        virtual public StatusCode GetHistoryDataHandle(
            RequestContext context,
            NodeId variableId,
            out HistoryDataHandle handle)
        {
            handle = null;

            if (context == null) throw new ArgumentNullException("context");

            if (this.IsNodeIdInvalid(variableId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            Node objectNode = null;

            // check for existing variable
            lock (m_lock)
            {
                if (!m_nodes.TryGetValue(variableId, out objectNode))
                {
                    return StatusCodes.BadNodeIdUnknown;
                }
            }

            // check if variable has history facility.
            byte accessLevel = Server.InternalClient.ReadAttribute<byte>(context, variableId, Attributes.AccessLevel);

            IHistoryReadDataManager readManager = null;
            IHistoryUpdateDataManager updateManager = null;

            // check if variable can read history
            if ((accessLevel & AccessLevels.HistoryRead) != 0)
            {
                readManager = this;
            }

            // check if variable can update history
            if ((accessLevel & AccessLevels.HistoryWrite) != 0)
            {
                updateManager = this;
            }

            // A handle is only returned when at least one of reading or updating history is
            // allowed.
            if (readManager == null && updateManager == null)
            {
                return StatusCodes.BadHistoryOperationUnsupported;
            }

            handle = new HistoryDataHandle(readManager, updateManager, this, this, variableId)
            {
                Type = 0,
                UserData = objectNode,
                NodeData = objectNode.UserData,
            };

            return StatusCodes.Good;
        }

        ///<summary cref="IHistoryReadEventManager.GetHistoryEventHandle">
        /// Returns a handle used for HistoryRead and/or HistoryUpdate of an event source based on the HistoryRead and
        /// HistoryWrite attribute.
        ///</summary>
        virtual public StatusCode GetHistoryEventHandle(
            RequestContext context,
            NodeId notifierId,
            out HistoryEventHandle handle)
        {
            handle = null;

            if (context == null) throw new ArgumentNullException("context");

            if (this.IsNodeIdInvalid(notifierId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            Node objectNode = null;

            // check for existing node.
            lock (m_lock)
            {
                if (!m_nodes.TryGetValue(notifierId, out objectNode))
                {
                    return StatusCodes.BadNodeIdUnknown;
                }
            }

            // check if notifier has history facility.
            byte eventNotifier = Server.InternalClient.ReadAttribute<byte>(context, notifierId, Attributes.EventNotifier);

            IHistoryReadEventManager readManager = null;
            IHistoryUpdateEventManager updateManager = null;

            // check if notifier can read history.
            if ((eventNotifier & EventNotifiers.HistoryRead) != 0)
            {
                readManager = this;
            }

            // check if notifier can update history.
            if ((eventNotifier & EventNotifiers.HistoryWrite) != 0)
            {
                updateManager = this;
            }

            if (readManager == null && updateManager == null)
            {
                return StatusCodes.BadHistoryOperationUnsupported;
            }

            handle = new HistoryEventHandle(readManager, updateManager, this, this, notifierId)
            {
                Type = 0,
                UserData = objectNode,
                NodeData = objectNode.UserData,
            };

            return StatusCodes.Good;
        }
        #endregion

        #region IAdvancedNodeManager Members
        ///<summary cref="IAdvancedNodeManager.BeginBrowse">
        /// Begins an asynchronous browse operation on the node manager.
        ///</summary>
        virtual public StatusCode BeginBrowse(
            RequestContext context,
            BrowseOperationHandle nodeToBrowse,
            ContinuationPoint continuationPoint,
            bool releaseContinuationPoint,
            System.Delegate callback,
            object callbackData)
        {
            // check for valid arguments,
            if (!(callback is BrowseCompletedEventHandler))
            {
                throw new ArgumentNullException("callback");
            }

            if (nodeToBrowse.BrowseHandle == null)
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            if (releaseContinuationPoint)
            {
                // Releasing only disposes the continuation point and reports success with no
                // references.
                continuationPoint.Dispose();
                ((BrowseCompletedEventHandler)callback)(nodeToBrowse, callbackData, new BrowseResult() {StatusCode = StatusCodes.Good}, null, false);
                return StatusCodes.Good;
            }

            if (!NodeId.IsNull(continuationPoint.Settings.ReferenceTypeId))
            {
                if (!this.Server.TypeManager.IsTypeOf(continuationPoint.Settings.ReferenceTypeId, ReferenceTypeIds.References))
                {
                    return StatusCodes.BadReferenceTypeIdInvalid;
                }
            }

            // check for browse permission on target node.
            if (nodeToBrowse.BrowseHandle.UserAccessManager != null && !nodeToBrowse.BrowseHandle.UserAccessManager.HasAccess(context, nodeToBrowse.BrowseHandle))
            {
                return StatusCodes.BadUserAccessDenied;
            }

            // prepare response.
            ContinuationPoint cp = null;

            BrowseResult result = new BrowseResult();

            // forward browse to other node manager if NodeId type is not supported.
            if (continuationPoint.NodeManager != this)
            {
                // check if reference is a cross reference
                cp = this.BrowseCrossReference(context, continuationPoint, result.References);
            }
            else
            {
                // browse node.
                cp = this.Browse(context, continuationPoint, result.References);
            }


            // The old point is disposed unless it is returned again for further paging.
            if (cp != continuationPoint)
            {
                continuationPoint.Dispose();
            }

            if (cp != null)
            {
                result.ContinuationPoint = cp.Id.ToByteArray();
            }

            // send response.
            ((BrowseCompletedEventHandler)callback)(nodeToBrowse, callbackData, result, cp, false);

            // all done.
            return StatusCodes.Good;
        }

        ///<summary cref="IAdvancedNodeManager.BeginTranslate">
        /// Translates a SimpleAttributeOperand and returns a node handle which can be used in subsequent calls to the Read or Write methods.
        ///</summary>
        virtual public StatusCode BeginTranslate(
            RequestContext context,
            BrowseOperationHandle nodeToBrowse,
            RelativePath relativePath,
            uint index,
            Delegate callback,
            object callbackData)
        {
            if (context == null) throw new ArgumentNullException("context");
            if (nodeToBrowse == null) throw new ArgumentNullException("nodeToBrowse");

            // check for valid arguments,
            if (!(callback is TranslateCompletedEventHandler))
            {
                throw new ArgumentNullException("callback");
            }

            // prepare response.
            BrowsePathResult result = new BrowsePathResult();
            // An index at or past the element count means there is nothing left to translate.
            if (relativePath == null || relativePath.Elements.Count <= index)
            {
                result.StatusCode = StatusCodes.BadNoMatch;
                ((TranslateCompletedEventHandler)callback)(nodeToBrowse, callbackData, result, false);
                return StatusCodes.Good;
            }

            // translate each operand.
            StatusCode operandStatus = this.Translate(
                        context,
                        nodeToBrowse.BrowseHandle,
                        relativePath,
                        index,
                        result);

            // check if error occurred.
            if (operandStatus.IsBad())
            {
                result.StatusCode = operandStatus;
                ((TranslateCompletedEventHandler)callback)(nodeToBrowse, callbackData, result, false);
                return StatusCodes.Good;
            }

            // send response.
            ((TranslateCompletedEventHandler)callback)(nodeToBrowse, callbackData, result, false);

            // all done.
            return StatusCodes.Good;
        }

        ///<summary cref="IAdvancedNodeManager.AddCrossReference">
        /// Add a cross reference which causes the implementing NodeManager to forward a browse operation to another node manager.
        ///</summary>
        public void AddCrossReference(NodeId sourceNodeId, INodeManager manager)
        {
            // check for valid cross reference
            if (manager == this)
            {
                TraceBase<TraceServerModuleInfo>.Warning("NodeManager ignoring cross reference to itself (most likely an unresolved reference in a NodeSet). SourceNodeId={0}", sourceNodeId);
                return;
            }

            // add reference to cross references -> only accept reference in this direction
            this.m_crossReferences.AddCrossReference(sourceNodeId, manager);
        }

        ///<summary cref="IAdvancedNodeManager.RemoveCrossReference">
        /// Removes a cross reference.
        ///</summary>
        public void RemoveCrossReference(NodeId sourceNodeId, INodeManager manager)
        {
            if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> BaseNodeManager.RemoveCrossReference()");
            try
            {
                // remove reference from cross references
                if (manager != this)
                {
                    this.m_crossReferences.RemoveCrossReference(sourceNodeId, manager);
                }
            }
            finally
            {
                if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= BaseNodeManager.RemoveCrossReference()");
            }
        }
        #endregion

        #region CrossReferences methods
        ///<summary>
        /// Browses all cross references of this NodeManager.
        ///</summary>
        private ContinuationPoint BrowseCrossReference(
            RequestContext context,
            ContinuationPoint continuationPoint,
            List<ReferenceDescription> references)
        {
            // get cross references if called first time.
            List<ReferenceNode> crossReferences = null;

            // A null list marks the first call; later calls continue with the references left over
            // from the previous page.
            if (continuationPoint.UnprocessedReferences == null)
            {
                // get all references to target node.
                crossReferences = m_crossReferences.GetIncomingReferences(continuationPoint.NodeToBrowse.NodeId);
            }
            else
            {
                // use remaining unprocessed references.
                crossReferences = continuationPoint.UnprocessedReferences;
            }

            // check if done.
            if (crossReferences == null)
            {
                return null;
            }

            // apply filter to references.
            for (int ii = 0; ii < crossReferences.Count; ii++)
            {
                ReferenceNode reference = crossReferences[ii];

                // check if reference is supposed to appear in result set.
                if (continuationPoint.IsReferenceSelected(context, reference.ReferenceTypeId, reference.IsInverse))
                {
                    // check for maximum number of results.
                    ContinuationPoint cp = continuationPoint.CheckMaxReferences<ContinuationPoint>(references);

                    // create continuation point to continue later.
                    if (cp != null)
                    {
                        // remove references which have been processed.
                        if (ii > 0)
                        {
                            // Removes only the references already handled; index ii stays first in
                            // the list for the next call.
                            crossReferences.RemoveRange(0, ii);
                        }

                        cp.UnprocessedReferences = crossReferences;
                        return cp;
                    }

                    // add matching node.
                    ReferenceDescription description = this.GetReferenceDescription(
                        context,
                        continuationPoint.Settings,
                        continuationPoint.TargetName,
                        reference);

                    // A reference whose description cannot be built is skipped rather than failing
                    // the browse.
                    if (description != null)
                    {
                        references.Add(description);
                    }
                }
            }

            // all done.
            return null;
        }
        #endregion
    }
}
