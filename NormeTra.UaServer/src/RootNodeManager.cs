#region Using Directives

using System;
using System.Collections.Generic;

using NormeTra.UaBase;
using NormeTra.UaServer;

#endregion

namespace NormeTra.UaServer
{
    /// <summary>
    /// A dispatcher for multiple node managers.
    /// </summary>
    public partial class RootNodeManager :
		INodeManagerEx,
		IEventManagerEx,
		IViewManager,
		IObjectMappingManager,
		INodeManagementManager,
		IDisposable
	{		
		#region Public Methods

        /// <summary>
		/// Initializes the instance 
		/// </summary>
		public RootNodeManager(ServerManager server)
		{
			m_server = server;
			m_namespaceIndexMap = new INodeManager[0];
			m_nodeManagers = new List<INodeManager>();
		}

		#endregion

		#region IDispose Members

		/// <summary>
		/// An overrideable version of the Dispose.
		/// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // After Shutdown this list is empty, so this loop disposes only managers that were
                // never shut down.
                List<INodeManager> nodeManagers = m_nodeManagers;

                if (nodeManagers != null)
                {
                    // dispose node managers.
                    foreach (INodeManager nodeManager in nodeManagers)
                    {
                        IDisposable disposable = nodeManager as IDisposable;

                        if (disposable != null)
                        {
                            disposable.Dispose();
                        }
                    }

                    // Clearing the list makes a second Dispose call a no-op.
                    nodeManagers.Clear();
                }
            }
        }

        #endregion

        #region INodeManager Members

        /// <summary>
        /// Starts the initialization phase.
        /// </summary>
        public void Startup()
        {
            // the core node manager must be created first since it 
            // reserves the namespace 0 for the OPC UA standard namespace.

            CoreNodeManager coreNodeManager = new CoreNodeManager(
                m_server, 
                new string[] { "http://opcfoundation.org/UA/", this.m_server.Application.ApplicationUri });

            // The manager has to be registered before its own Startup, so that lookups made during
            // its startup already find it for its namespaces.
            AddNodeManager(coreNodeManager);

            // allow core node manager to finish inialization.
            coreNodeManager.Startup();
        }
        
        /// <summary>
        /// Frees any resources allocated for the node manager.
        /// </summary>
        public void Shutdown()
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.Shutdown()"); }

            try
            {
                // safely make a copy of list.
                List<INodeManager> nodeManagers = null;

                lock (m_lock)
                {
                    // The list is copied and both tables are cleared under the lock. Managers are
                    // then shut down outside the lock, so a manager that calls back into
                    // FindNodeManager does not deadlock, and it gets null from the emptied map.
                    nodeManagers = new List<INodeManager>(m_nodeManagers);

                    // clear the node manager list.
                    m_nodeManagers.Clear();

                    // clear namespace index list.
                    m_namespaceIndexMap = new INodeManager[0];
                }

                // stop each node manager.
                foreach (INodeManager nodeManager in nodeManagers)
                {
                    // Each manager is shut down and then disposed. Because the list is already
                    // empty, a later Dispose of this instance does not dispose them again.
                    nodeManager.Shutdown();

                    if (nodeManager is IDisposable)
                    {
                        ((IDisposable)nodeManager).Dispose();
                    }
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.Shutdown()"); }
            }
        }

		#endregion

		#region INodeManagerEx Members

		/// <summary>
		/// Called after a session has been opened.
		/// </summary>
		public void SessionOpened(Session session)
		{
			if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.SessionOpened()"); }

            try
            {
                // safely make a copy of list.
                List<INodeManager> nodeManagers = null;

                lock (m_lock)
                {
                    // The snapshot lets a manager call AddNodeManager from inside the callback
                    // without changing the collection being iterated. A manager added during the
                    // loop is not notified of this session.
                    nodeManagers = new List<INodeManager>(m_nodeManagers);
                }

                // notify each node manager.
                foreach (INodeManager nodeManager in nodeManagers)
                {
                    // An exception from one manager stops the loop, and the managers after it are
                    // not notified.
                    nodeManager.SessionOpened(session);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.SessionOpened()"); }
            }
		}

		/// <summary>
		/// Called after a session has been activated.
		/// </summary>
		public void SessionActivated(Session session)
		{
			if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.SessionActivated()"); }

            try
            {
                // safely make a copy of list.
                List<INodeManager> nodeManagers = null;

                lock (m_lock)
                {
                    // The snapshot is taken for the same reason as in SessionOpened.
                    nodeManagers = new List<INodeManager>(m_nodeManagers);
                }

                // notify each node manager.
                foreach (INodeManager nodeManager in nodeManagers)
                {
                    nodeManager.SessionActivated(session);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.SessionActivated()"); }
            }
		}
		
		/// <summary>
		/// Called after a session has been closed.
		/// </summary>
		public void SessionClosed(Session session)
		{
			if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.SessionClosed()"); }

            try
            {
                // safely make a copy of list.
                List<INodeManager> nodeManagers = null;

                lock (m_lock)
                {
                    // The snapshot is taken for the same reason as in SessionOpened. Every manager
                    // is told about every session close, not only the managers that own that
                    // session's nodes.
                    nodeManagers = new List<INodeManager>(m_nodeManagers);
                }

                // notify each node manager.
                foreach (INodeManager nodeManager in nodeManagers)
                {
                    nodeManager.SessionClosed(session);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.SessionClosed()"); }
            }
		}

        /// <summary>
        /// Finds a target node for a reference.
        /// </summary>
        public StatusCode GetBrowseHandle(
            RequestContext context, 
            ViewHandle view, 
            NodeId nodeId,
			out BrowseHandle handle)
        {
			handle = null;

			if (NodeId.IsNull(nodeId))
            {
				return StatusCodes.BadNodeIdInvalid;
            }

            // resolve registered nodes.
            if (nodeId.NamespaceIndex == 1 && context.Session != null)
            {
                RegisteredNode registeredNode = context.Session.FindRegisteredNode(nodeId);

                if (registeredNode != null)
                {
                    handle = registeredNode.BrowseHandle;

                    // A cached browse handle is used only when there is no view. A view-specific
                    // handle is resolved again on each call and is never stored on the registered
                    // node.
                    if (view != null || registeredNode.BrowseHandle == null)
                    {
                        // The recursion is on the actual id, so it routes by that id's namespace.
                        // If a bad result comes back, handle may hold whatever the inner call set,
                        // and the cached value stays unchanged.
                        StatusCode result = GetBrowseHandle(context, view, registeredNode.ActualNodeId, out handle);

                        if (result.IsBad())
                        {
                            return result;
                        }

                        // Only the view-less handle is cached, so a handle resolved for one view
                        // is never handed out for another.
                        if (view == null)
                        {
                            registeredNode.BrowseHandle = handle;
                        }
                    }

                    return StatusCodes.Good;
                }
            }

			// find node manager.
            INodeManager nodeManager = FindNodeManager(nodeId.NamespaceIndex);

			if (nodeManager == null)
            {
				return StatusCodes.BadNodeIdUnknown;
            }

            // lookup target.
            return nodeManager.GetBrowseHandle(context, view, nodeId, out handle);
        }
        
        /// <summary>
        /// Gets the view handle for the view.
        /// </summary>
        public StatusCode GetViewHandle(
            RequestContext context,
            ViewDescription view,
            out ViewHandle handle)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.GetViewHandle(ViewId={0})", view?.ViewId); }

            handle = null;

            try
            {
                // null view is always valid.
                if (view == null)
                {
                    return StatusCodes.Good;
                }

                // null views are always valid.
                if (NodeId.IsNull(view.ViewId))
                {
                    return StatusCodes.Good;
                }

                // find node manager.
                INodeManager nodeManager = FindNodeManager(view.ViewId.NamespaceIndex);

                // forward request.
                if (nodeManager != null)
                {
                    return nodeManager.GetViewHandle(context, view, out handle);
                }

                // A view in a namespace without a manager is rejected, not treated as no view.
                return StatusCodes.BadViewIdUnknown;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.GetViewHandle()"); }
            }
		}

		/// <summary>
		/// Finds an object that is used to cached information associated with a node.		
		/// </summary>        
		public StatusCode GetNodeHandle(
			RequestContext context, 
			NodeId nodeId, 
			uint attributeId,
			out NodeAttributeHandle handle)
		{
			handle = null;

            // must have a valid node id.
            if (NodeId.IsNull(nodeId))
            {
				return StatusCodes.BadNodeIdUnknown;
            }

            // resolve registered nodes.
            if (nodeId.NamespaceIndex == 1 && context.Session != null)
            {
                RegisteredNode registeredNode = context.Session.FindRegisteredNode(nodeId);

                if (registeredNode != null)
                {
                    // For attributes other than Value, this cached value is overwritten by the
                    // lookup below.
                    handle = registeredNode.NodeHandle;

                    // Only the Value attribute handle is cached on the registered node. Every
                    // other attribute is resolved again through the actual node id on each call.
                    if (attributeId != Attributes.Value || registeredNode.NodeHandle == null)
                    {
                        StatusCode result = GetNodeHandle(context, registeredNode.ActualNodeId, attributeId, out handle);

                        if (result.IsBad())
                        {
                            return result;
                        }

                        if (attributeId == Attributes.Value)
                        {
                            registeredNode.NodeHandle = handle;
                        }
                    }

                    return StatusCodes.Good;
                }
            }

            // find node manager.
            INodeManager nodeManager = FindNodeManager(nodeId.NamespaceIndex);

			if (nodeManager == null)
            {
				return StatusCodes.BadNodeIdUnknown;
            }

            // return handle.
            return nodeManager.GetNodeHandle(context, nodeId, attributeId, out handle);
		}

		/// <summary>
		/// Finds an object that is used to cached information associated with a notifier.		
		/// </summary>        
		public StatusCode GetNotifierHandle(
			RequestContext context, 
			NodeId nodeId, 
			out NotifierHandle handle)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.GetNotifierHandle(NodeId={0})", nodeId); }

            handle = null;

            try
            {
                // must have a valid node id.
                if (NodeId.IsNull(nodeId))
                {
                    return StatusCodes.BadNodeIdInvalid;
                }

                // resolve registered nodes.
                if (nodeId.NamespaceIndex == 1 && context.Session != null)
                {
                    RegisteredNode registeredNode = context.Session.FindRegisteredNode(nodeId);

                    if (registeredNode != null)
                    {
                        handle = registeredNode.NotifierHandle;

                        // Notifier handles do not depend on a view or attribute, so the first
                        // successful lookup is cached and reused for every later call on this
                        // alias.
                        if (registeredNode.NotifierHandle == null)
                        {
                            StatusCode result = GetNotifierHandle(context, registeredNode.ActualNodeId, out handle);

                            if (result.IsBad())
                            {
                                return result;
                            }

                            registeredNode.NotifierHandle = handle;
                        }

                        return StatusCodes.Good;
                    }
                }

                // find node manager.
                INodeManager nodeManager = FindNodeManager(nodeId.NamespaceIndex);

                if (nodeManager == null)
                {
                    return StatusCodes.BadNodeIdUnknown;
                }

                // return handle.
                return nodeManager.GetNotifierHandle(context, nodeId, out handle);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.GetNotifierHandle()"); }
            }
		}

		/// <summary>
		/// Finds an object that is used to cached information associated with a method.
		/// </summary>        
		public StatusCode GetMethodHandle(
			RequestContext context, 
			NodeId objectId, 
			NodeId methodId, 
			out MethodHandle handle)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.GetMethodHandle()"); }

            handle = null;

            try
            {
                // must have a valid node id.
                if (NodeId.IsNull(objectId))
                {
                    return StatusCodes.BadNodeIdInvalid;
                }

                // resolve registered nodes.
                if (objectId.NamespaceIndex == 1 && context.Session != null)
                {
                    RegisteredNode registeredObject = context.Session.FindRegisteredNode(objectId);

                    if (registeredObject != null)
                    {
                        // The object alias is swapped for the real id before routing, because
                        // routing uses the object's namespace.
                        objectId = registeredObject.ActualNodeId;
                    }
                }

                // The method alias is resolved on its own. An unregistered id in namespace 1 is
                // passed on unchanged.
                if (methodId.NamespaceIndex == 1 && context.Session != null)
                {
                    RegisteredNode registeredMethod = context.Session.FindRegisteredNode(methodId);

                    if (registeredMethod != null)
                    {
                        methodId = registeredMethod.ActualNodeId;
                    }
                }

                // find node manager.
                INodeManager nodeManager = FindNodeManager(objectId.NamespaceIndex);

                if (nodeManager == null)
                {
                    return StatusCodes.BadNodeIdUnknown;
                }

                // return handle.
                return nodeManager.GetMethodHandle(context, objectId, methodId, out handle);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.GetMethodHandle()"); }
            }
		}
		
		/// <summary>
		/// Finds an object that is used to cached history data access information associated with a variable.		
		/// </summary>        
		public StatusCode GetHistoryDataHandle(
			RequestContext context, 
			NodeId variableId, 
			out HistoryDataHandle handle)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.GetHistoryDataHandle(NodeId={0})", variableId); }

            handle = null;

            try
            {
                // must have a valid node id.
                if (NodeId.IsNull(variableId))
                {
                    return StatusCodes.BadNodeIdInvalid;
                }

                // resolve registered nodes.
                if (variableId.NamespaceIndex == 1 && context.Session != null)
                {
                    RegisteredNode registeredNode = context.Session.FindRegisteredNode(variableId);

                    if (registeredNode != null)
                    {
                        handle = registeredNode.HistoryDataHandle;

                        if (registeredNode.HistoryDataHandle == null)
                        {
                            // This is resolved once per registered node. A bad status leaves the
                            // cache empty, so the next call tries again.
                            StatusCode result = GetHistoryDataHandle(context, registeredNode.ActualNodeId, out handle);

                            if (result.IsBad())
                            {
                                return result;
                            }

                            registeredNode.HistoryDataHandle = handle;
                        }

                        return StatusCodes.Good;
                    }
                }

                // find node manager.
                INodeManager nodeManager = FindNodeManager(variableId.NamespaceIndex);

                if (nodeManager == null)
                {
                    return StatusCodes.BadNodeIdUnknown;
                }

                // return handle.
                return nodeManager.GetHistoryDataHandle(context, variableId, out handle);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.GetHistoryDataHandle()"); }
            }
		}

		/// <summary>
		/// Finds an object that is used to cached history event access information associated with a notifer.			
		/// </summary>        
		public StatusCode GetHistoryEventHandle(
			RequestContext context, 
			NodeId notifierId, 
			out HistoryEventHandle handle)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.GetHistoryEventHandle(NodeId={0})", notifierId); }

            handle = null;

            try
            {
                // must have a valid node id.
                if (NodeId.IsNull(notifierId))
                {
                    return StatusCodes.BadNodeIdInvalid;
                }

                // resolve registered nodes.
                if (notifierId.NamespaceIndex == 1 && context.Session != null)
                {
                    RegisteredNode registeredNode = context.Session.FindRegisteredNode(notifierId);

                    if (registeredNode != null)
                    {
                        handle = registeredNode.HistoryEventHandle;

                        if (registeredNode.HistoryEventHandle == null)
                        {
                            // This follows the same rule as the history data handle. The cache is
                            // filled only after a successful lookup.
                            StatusCode result = GetHistoryEventHandle(context, registeredNode.ActualNodeId, out handle);

                            if (result.IsBad())
                            {
                                return result;
                            }

                            registeredNode.HistoryEventHandle = handle;
                        }

                        return StatusCodes.Good;
                    }
                }

                // find node manager.
                INodeManager nodeManager = FindNodeManager(notifierId.NamespaceIndex);

                if (nodeManager == null)
                {
                    return StatusCodes.BadNodeIdUnknown;
                }

                // return handle.
                return nodeManager.GetHistoryEventHandle(context, notifierId, out handle);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.GetHistoryEventHandle()"); }
            }
		}

        /// <summary>
        /// Begins the process of finding references that meet the browsing criteria.
        /// </summary>
        public StatusCode BeginBrowse(
            RequestContext context,
            BrowseOperationHandle nodeToBrowse,
            ContinuationPoint continuationPoint,
            bool releaseContinuationPoint,
            Delegate callback,
            object callbackData)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.BeginBrowse()"); }

            try
            {
                // forward to the assigned node manager.
                return continuationPoint.NodeManager.BeginBrowse(
                    context,
                    nodeToBrowse,
                    continuationPoint,
                    releaseContinuationPoint,
                    callback,
                    callbackData);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.BeginBrowse()"); }
            }
        }

        /// <summary>
        /// Begins the process of translating a browse path.
        /// </summary>
        public StatusCode BeginTranslate(
            RequestContext context,
            BrowseOperationHandle nodeToBrowse,
            RelativePath relativePath,
            uint index,
            Delegate callback,
            object callbackData)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.BeginTranslate()"); }

            try
            {
                // forward to the assigned node manager.
                return nodeToBrowse.NodeManager.BeginTranslate(
                    context,
                    nodeToBrowse,
                    relativePath,
                    index,
                    callback,
                    callbackData);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.BeginTranslate()"); }
            }
        }
        
        /// <summary>
        /// Adds a cross reference for the specified node.
        /// </summary>
        public void AddCrossReference(NodeId sourceNodeId, INodeManager manager)
        {
            if (NodeId.IsNull(sourceNodeId))
            {
                throw new ArgumentNullException(nameof(sourceNodeId));
            }

            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }

            // This forwards only when the owner supports cross references. Otherwise the reference
            // is dropped without an error.
            INodeManagerEx nodeManager = FindNodeManager(sourceNodeId.NamespaceIndex) as INodeManagerEx;

            if (nodeManager != null)
            {
                nodeManager.AddCrossReference(sourceNodeId, manager);
            }
        }

        /// <summary>
        /// Removes a cross reference for the specified node.
        /// </summary>
        public void RemoveCrossReference(NodeId sourceNodeId, INodeManager manager)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.RemoveCrossReference()"); }

            try
            {
                if (NodeId.IsNull(sourceNodeId))
                {
                    throw new ArgumentNullException(nameof(sourceNodeId));
                }

                if (manager == null)
                {
                    throw new ArgumentNullException(nameof(manager));
                }

                INodeManagerEx nodeManager = FindNodeManager(sourceNodeId.NamespaceIndex) as INodeManagerEx;

                if (nodeManager != null)
                {
                    nodeManager.RemoveCrossReference(sourceNodeId, manager);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.RemoveCrossReference()"); }
            }
        }

        /// <summary>
        /// Checks whether the specified reference type is valid for the view.
        /// </summary>        
		public bool IsReferenceInView(
			RequestContext context,
			ViewHandle view,
			BrowseHandle sourceHandle,
			NodeId referenceTypeId,
			bool isInverse,
			ExpandedNodeId targetId) 
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.IsReferenceInView(ViewId={0})", view?.View.ViewId); }

            try
            {
                if (sourceHandle == null)
                {
                    throw new ArgumentNullException(nameof(sourceHandle));
                }

                if (referenceTypeId == null)
                {
                    throw new ArgumentNullException(nameof(referenceTypeId));
                }

                if (NodeId.IsNull(targetId))
                {
                    throw new ArgumentNullException(nameof(targetId));
                }

                // null or empty view is always valid.
                if (view != null)
                {
                    // forward to the view manager for the view.
                    return view.ViewManager.IsReferenceInView(
                        context, 
                        view, 
                        sourceHandle, 
                        referenceTypeId, 
                        isInverse, 
                        targetId); 
                }

                return true;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.IsReferenceInView()"); }
            }
		}
		#endregion

		#region IObjectMappingManager Members
        		
        /// <summary>
        /// Registers an object with the system. 
        /// </summary>
        /// <param name="rootId">The root node id.</param>
        /// <param name="instance">The instance with the definition of the model.</param>
        /// <param name="mapper">The mapper used to create the syncronize the model with the object.</param>
        /// <param name="syncLock">An object used to syncronize property access.</param>
        /// <param name="minimumSamplingInterval">The sampling interval.</param>
        /// <returns>
        /// A handle that is used to unregister the object.
        /// </returns>
        public ModelHandle LinkModelToNode(
            NodeId rootId,
            object instance,
            object syncLock,
            IModelMapper mapper,
            double minimumSamplingInterval)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.RegisterObject(NodeId={0})", rootId); }

            try
            {
                if (NodeId.IsNull(rootId))
                {
                    // A null root id returns no handle instead of throwing. Callers must accept
                    // null as "not linked".
                    return null;
                }

                // forward to the assigned node manager.
                IObjectMappingManager objectManager = FindNodeManager(rootId.NamespaceIndex) as IObjectMappingManager;

                if (objectManager != null)
                {
                    // The returned handle belongs to the namespace owner and has to be passed back
                    // to UnlinkModelFromNode with the same root id.
                    return objectManager.LinkModelToNode(rootId, instance, syncLock, mapper, minimumSamplingInterval);
                }

                return null;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.RegisterObject()"); }
            }
        }

        /// <summary>
        /// Unregisters the client instance for the subtree whose root is specified.
        /// </summary>
        /// <param name="rootId">The root node id.</param>
        /// <param name="handle">The handle for the instance.</param>
        public void UnlinkModelFromNode(NodeId rootId, ModelHandle handle)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.UnregisterObject()"); }

            try
            {
                // nothing to do.
                if (NodeId.IsNull(rootId))
                {
                    return;
                }

                // forward to the assigned node manager.
                IObjectMappingManager objectManager = FindNodeManager(rootId.NamespaceIndex) as IObjectMappingManager;

                if (objectManager != null)
                {
                    // This routes through the namespace map as it is now, so the manager that
                    // linked the model must still be registered for that index.
                    objectManager.UnlinkModelFromNode(rootId, handle);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.UnregisterObject()"); }
            }
        }
        #endregion

        #region INodeManagementManager Members

        /// <summary>
        /// Creates a new node.
        /// </summary>
        public StatusCode AddNode(
            RequestContext       context,
            AddNodeSettings      settings,
            out NodeId          assignedNodeId)
		{
			assignedNodeId = null;

			// default to the core continer.
			if (NodeId.IsNull(settings.RequestedNodeId))
			{
				// An empty requested id becomes the null numeric id in namespace 1, so the request
				// is routed to the manager registered at index 1.
				settings.RequestedNodeId = new NodeId(0u, 1);
			}

			// find node manager.
			INodeManagementManager nodeManager = FindNodeManager(settings.RequestedNodeId.NamespaceIndex) as INodeManagementManager;

			if (nodeManager == null)
			{
				// This is returned both when no manager owns the namespace and when the owner does
				// not support node management.
				return StatusCodes.BadNodeIdRejected;
			}

			// create node.
			return nodeManager.AddNode(context, settings, out assignedNodeId);
		}

        /// <summary>
        /// Deletes the specified node.
        /// </summary>
        public StatusCode DeleteNode(
            RequestContext       context,
            NodeId               nodeId,
            bool                 deleteTargetReferences)
		{		
            // must have a valid node id.
            if (NodeId.IsNull(nodeId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

			// find node manager.
            INodeManagementManager nodeManager = FindNodeManager(nodeId.NamespaceIndex) as INodeManagementManager;

			// forward to the assigned node manager.
			if (nodeManager != null)
			{
				return nodeManager.DeleteNode(context, nodeId, deleteTargetReferences);
			}

			return StatusCodes.BadNodeIdUnknown;
		}
		
        /// <summary>
        /// Adds a reference to a node.
        /// </summary>
        public StatusCode AddReference(
            RequestContext       context,
            NodeId               sourceNodeId, 
            NodeId               referenceTypeId,
            bool                 isInverse,
            ExpandedNodeId       targetNodeId,
            bool                 addBiDirectional)
        {
            // must have a valid node id.
            if (NodeId.IsNull(sourceNodeId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            // find node manager.
            INodeManagementManager nodeManager = FindNodeManager(sourceNodeId.NamespaceIndex) as INodeManagementManager;

			// forward to the assigned node manager.
			if (nodeManager != null)
			{
				return nodeManager.AddReference(context, sourceNodeId, referenceTypeId, isInverse, targetNodeId, addBiDirectional);
			}

			return StatusCodes.BadNodeIdUnknown;
        }

        /// <summary>
        /// Deletes a reference from a node.
        /// </summary>
        public StatusCode DeleteReference(
            RequestContext       context,
            NodeId               sourceNodeId, 
            NodeId               referenceTypeId,
            bool                 isInverse,
            ExpandedNodeId       targetNodeId,
            bool                 deleteBiDirectional)
        {
            // must have a valid node id.
            if (NodeId.IsNull(sourceNodeId))
            {
                return StatusCodes.BadNodeIdInvalid;
            }

            // find node manager.
            INodeManagementManager nodeManager = FindNodeManager(sourceNodeId.NamespaceIndex) as INodeManagementManager;

			// forward to the assigned node manager.
			if (nodeManager != null)
			{
				return nodeManager.DeleteReference(context, sourceNodeId, referenceTypeId, isInverse, targetNodeId, deleteBiDirectional);
			}

            return StatusCodes.BadNodeIdUnknown;
        }
        #endregion

        #region IEventManagerEx Members
		
        /// <summary>
        /// Begins the process to start event monitoring for the node.
        /// </summary>
        /// <param name="operationHandle">A handle identifying the node whose events need to be modified.</param>
        /// <param name="settings">The settings for the monitored item.</param>
        /// <param name="monitoredItemId">The identifier for the monitored item that must be returned in the notification message.</param>
        /// <param name="callback">The event to raised to report that an event event occurred.</param>
        /// <returns>Good if the request was accepted for processing; otherwise a bad status code.</returns>        
        /// <remarks>        
        /// Before invoking the callback the manager must copy any information it requires out of the settings.
        /// </remarks>
		public StatusCode BeginStartEventMonitoring(
			NotifierOperationHandle               operationHandle, 
			MonitoredItemCreateRequest            settings,
			uint                                  monitoredItemId,
			EventNotificationEventHandler         callback)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.BeginStartEventMonitoring()"); }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException(nameof(operationHandle));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(operationHandle.NodeId.NamespaceIndex) as IEventManager;

                if (eventManager != null)
                {
                    return eventManager.BeginStartEventMonitoring(operationHandle, settings, monitoredItemId, callback);
                }

                return StatusCodes.BadNodeIdUnknown;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.BeginStartEventMonitoring()"); }
            }
		}

        /// <summary>
        /// Begins the process to modify event monitoring for the item.
        /// </summary>
        /// <param name="operationHandle">A handle identifying the item whose events need to be modified.</param>
        /// <param name="settings">The settings for the monitored item.</param>
        /// <returns>Good if the request was accepted for processing; otherwise a bad status code.</returns>
        /// <remarks>
        /// Before invoking the callback the manager must copy any information it requires out of the settings.
        /// </remarks>
		public StatusCode BeginModifyEventMonitoring(
			MonitoredItemOperationHandle          operationHandle, 
			MonitoredItemModifyRequest            settings)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.BeginModifyEventMonitoring()"); }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException(nameof(operationHandle));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(operationHandle.NodeId.NamespaceIndex) as IEventManager;

                if (eventManager != null)
                {
                    return eventManager.BeginModifyEventMonitoring(operationHandle, settings);
                }

                return StatusCodes.BadNodeIdUnknown;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.BeginModifyEventMonitoring()"); }
            }
		}

        /// <summary>
        /// Begins the process to stop event monitoring for the item.
        /// </summary>
        /// <param name="operationHandle">A handle identifying the node whose events need to be modified.</param>
        /// <returns>Good if the request was accepted for processing; otherwise a bad status code.</returns>
        /// <remarks>
        /// Before invoking the callback the manager must copy any information it requires out of the settings.
        /// </remarks>
		public StatusCode BeginStopEventMonitoring(
			MonitoredItemOperationHandle          operationHandle)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.BeginStopEventMonitoring()"); }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException(nameof(operationHandle));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(operationHandle.NodeId.NamespaceIndex) as IEventManager;

                if (eventManager != null)
                {
                    return eventManager.BeginStopEventMonitoring(operationHandle);
                }

                return StatusCodes.BadNodeIdUnknown;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.BeginStopEventMonitoring()"); }
            }
		}

        /// <summary>
        /// Begins the process to set the monitoring mode for the monitored item.
        /// </summary>
        /// <param name="operationHandle">A handle identifying the node whose events need to be modified.</param>
        /// <param name="monitoringMode">The monitoring mode to use when monitoring events.</param>
        /// <param name="parameters">The parameters to use when monitoring events.</param>
        /// <returns>Good if the request was accepted for processing; otherwise a bad status code.</returns>
        /// <remarks>
        /// Before invoking the callback the manager must copy any information it requires out of the settings.
        /// </remarks>
		public StatusCode BeginSetEventMonitoringMode(
			MonitoredItemOperationHandle          operationHandle, 
			MonitoringMode                        monitoringMode,
			MonitoringParameters                  parameters)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.BeginSetEventMonitoringMode()"); }

            try
            {
                if (operationHandle == null)
                {
                    throw new ArgumentNullException(nameof(operationHandle));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(operationHandle.NodeId.NamespaceIndex) as IEventManager;

                if (eventManager != null)
                {
                    return eventManager.BeginSetEventMonitoringMode(operationHandle, monitoringMode, parameters);
                }

                return StatusCodes.BadNodeIdUnknown;
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.BeginSetEventMonitoringMode()"); }
            }
		}
		
        /// <summary>
        /// Tells the manager that event monitoring has been started for the item.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The id of object providing the event </param>
        /// <param name="itemHandle">The handle for the monitored item.</param>
        /// <param name="parameters">The monitoring parameters.</param>
        /// <param name="callback">The callback to use when new events are available.</param>
        /// <remarks>
        /// This method gives the node manager a chance to do any work that is also
        /// needed when monitoring for events has been started.
        /// </remarks>
        public void EventMonitoringStarted(
            RequestContext context,
            NodeId notifierId,
            MonitoredItemHandle itemHandle,
            MonitoringParameters parameters,
            EventNotificationEventHandler callback)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.MonitoringStarted()"); }

            try
            {
                if (notifierId == null)
                {
                    throw new ArgumentNullException(nameof(notifierId));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManager;

                // When no event manager owns the namespace, this notification is silently ignored.
                if (eventManager != null)
                {
                    eventManager.EventMonitoringStarted(context, notifierId, itemHandle, parameters, callback);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.MonitoringStarted()"); }
            }
        }

        /// <summary>
        /// Tells the manager that event monitoring has been modified for the node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The id of the object providing events.</param>
        /// <param name="itemHandle">The handle for the monitored item.</param>
        /// <param name="parameters">The monitoring parameters.</param>
        /// <remarks>
        /// This method gives the node manager a chance to do any work that is also
        /// needed when monitoring parameters have been changed.
        /// </remarks>
        public void EventMonitoringModified(
            RequestContext context,
            NodeId notifierId,
            MonitoredItemHandle itemHandle,
            MonitoringParameters parameters)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.MonitoringModified()"); }

            try
            {
                if (notifierId == null)
                {
                    throw new ArgumentNullException(nameof(notifierId));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManager;

                if (eventManager != null)
                {
                    eventManager.EventMonitoringModified(context, notifierId, itemHandle, parameters);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.MonitoringModified()"); }
            }
        }

        /// <summary>
        /// Tells the manager that event monitoring has been stopped for the item.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="notifierId">The id of the object providing the events.</param>
        /// <param name="itemHandle">The handle for the monitored item.</param>
        /// <remarks>
        /// This method gives the node manager a chance to do any work that is also
        /// needed when monitoring for events has been stopped.
        /// </remarks>
        public void EventMonitoringStopped(
            RequestContext context,
            NodeId notifierId,
            MonitoredItemHandle itemHandle)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.MonitoringStopped()"); }

            try
            {
                if (notifierId == null)
                {
                    throw new ArgumentNullException(nameof(notifierId));
                }

                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManager;

                if (eventManager != null)
                {
                    eventManager.EventMonitoringStopped(context, notifierId, itemHandle);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.MonitoringStopped()"); }
            }
        }
        
        /// <summary>
        /// Reports an event to the subscribers monitoring the object that produced the event.
        /// </summary>
        /// <param name="notifierId">The source of the events.</param>
        /// <param name="e">The event to report.</param>
        public void ReportEvent(
            NodeId notifierId,
            GenericEvent e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            if (notifierId == null)
            {
                // Events without a notifier are reported against the Server object, so routing
                // goes to the manager for namespace 0.
                notifierId = ObjectIds.Server;
            }

            if (TraceServerModuleInfo.IncludeData) { TraceServerModuleInfo.Data("Event {{ Notifier={0} EventId={1} EventType={2} SourceNode={3} }}", notifierId, (ByteString)e.EventId, e.EventType, e.SourceNode); }

            // forward to the assigned node manager.
            IEventManagerEx eventManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManagerEx;

            // When no manager in that namespace accepts events, the event is dropped without an
            // error.
            if (eventManager == null)
            {
                return;
            }

            eventManager.ReportEvent(notifierId, e);            
        }

        /// <summary>
        /// Refreshes all condition objects monitored by the subscription.
        /// </summary>
        /// <param name="context">The context. The manager can check here to make sure the user has permission to refresh the conditions.</param>
        /// <param name="notifierId">The id of the object providing the events.</param>
        /// <param name="itemHandle">The handle for the monitored item.</param>
        /// <param name="callback">The callback to use when new events are available.</param>
        public void ConditionRefresh(
            RequestContext context,
            NodeId notifierId,
            MonitoredItemHandle itemHandle,
			EventNotificationEventHandler callback)
        {
            if (TraceServerInternalModuleInfo.IncludeData) { TraceServerInternalModuleInfo.Data("=> RootNodeManager.ConditionRefresh"); }

            try
            {
                if (notifierId == null)
                {
                    throw new ArgumentNullException(nameof(notifierId));
                }
                
                // forward to the assigned node manager.
                IEventManager eventManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManager;

                if (eventManager == null)
                {
                    return;
                }

                eventManager.ConditionRefresh(context, notifierId, itemHandle, callback);
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeData) { TraceServerInternalModuleInfo.Data("<= RootNodeManager.ConditionRefresh"); }
            }
        }

        /// <summary>
        /// Adds a notifier to the specified notifier node.
        /// </summary>
        /// <param name="notifierId">The id of node to which the notifier is be added.</param>
        /// <param name="manager">The node manager responsible for the node being added.</param>        
        public void AddNotifier(
            NodeId notifierId, 
            IEventManager manager)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.AddNotifier()"); }

            try
            {
                if (NodeId.IsNull(notifierId))
                {
                    throw new ArgumentNullException(nameof(notifierId));
                }

                if (manager == null)
                {
                    throw new ArgumentNullException(nameof(manager));
                }

                // This forwards only when the owner supports notifier registration. Otherwise it
                // is a silent no-op.
                IEventManagerEx notifierManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManagerEx;

                if (notifierManager != null)
                {
                    notifierManager.AddNotifier(notifierId, manager);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.AddNotifier()"); }
            }
        }

        /// <summary>
        /// Removes a notifier from the specified notifier node.
        /// </summary>
        public void RemoveNotifier(
            NodeId notifierId,
            IEventManager manager)
        {
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.RemoveNotifier()"); }

            try
            {
                if (NodeId.IsNull(notifierId))
                {
                    throw new ArgumentNullException(nameof(notifierId));
                }

                if (manager == null)
                {
                    throw new ArgumentNullException(nameof(manager));
                }

                IEventManagerEx notifierManager = FindNodeManager(notifierId.NamespaceIndex) as IEventManagerEx;

                if (notifierManager != null)
                {
                    notifierManager.RemoveNotifier(notifierId, manager);
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.RemoveNotifier()"); }
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
		/// Gets the node manager registered for the standard namespace.
		/// </summary>
		public BaseNodeManager CoreNodeManager
		{
			// This is null when nothing is registered for namespace 0. The cast throws if the
			// manager there is not a BaseNodeManager.
			get { return (BaseNodeManager)FindNodeManager(0); }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Finds the node manager registered for the specified namespace.
		/// </summary>        
		/// <param name="namespaceIndex">The namespace index.</param>
		/// <returns>The node manager registered for the namespace. Null if no manager registered.</returns>
		public INodeManager FindNodeManager(ushort namespaceIndex)
		{
			lock (m_lock)
			{
				// Index lookups outside the map return null instead of throwing. This covers
				// unregistered namespaces and the empty map after Shutdown.
				if (m_namespaceIndexMap != null && m_namespaceIndexMap.Length > namespaceIndex)
				{
					// A slot inside the map can still be null when no manager claimed that index.
					return m_namespaceIndexMap[namespaceIndex];
				}

				return null;
			}
		}

		/// <summary>
		/// Registers the node manager for each of its namespaces.
		/// </summary>        
		public void AddNodeManager(BaseNodeManager nodeManager)
		{
			if (nodeManager == null)
			{
				throw new ArgumentNullException(nameof(nodeManager));
			}

			// Each URI of the manager gets its own index. All of those indexes route to this same
			// instance.
			for (int ii = 0; ii < nodeManager.NamespaceUris.Length; ii++)
			{
				AddNodeManager(nodeManager.NamespaceUris[ii], nodeManager);
			}
		}

		/// <summary>
		/// Registers a manager to the specified namespace index.
		/// </summary>        
		/// <param name="namespaceUri">The namespace URI.</param>
		/// <param name="nodeManager">The node manager to register for a namespace.</param>
		/// <returns>The namespace index assigned to the node manager.</returns>
		public ushort AddNodeManager(string namespaceUri, INodeManager nodeManager)
		{
            if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("=> RootNodeManager.AddNodeManager(NamespaceUri={0})", namespaceUri); }

            try
            {
                if (String.IsNullOrEmpty(namespaceUri))
                {
                    throw new ArgumentNullException(nameof(namespaceUri));
                }

                if (nodeManager == null)
                {
                    throw new ArgumentNullException(nameof(nodeManager));
                }

                lock (m_lock)
                {
                    // index the node manager into the namespace table.
                    ushort namespaceIndex = IndexNodeManager(namespaceUri, nodeManager);

                    // A manager that owns several namespaces is added to the list only once.
                    // Shutdown, Dispose and the session callbacks iterate this list, so each
                    // manager is notified and disposed once.
                    if (!m_nodeManagers.Contains(nodeManager))
                    {
                        m_nodeManagers.Add(nodeManager);
                    }

                    return namespaceIndex;
                }
            }
            finally
            {
                if (TraceServerInternalModuleInfo.IncludeProgramFlow) { TraceServerInternalModuleInfo.ProgramFlow("<= RootNodeManager.AddNodeManager()"); }
            }
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Finds the type table for the specified type id.
		/// </summary>        
		private ITypeTable FindTypeTable(ExpandedNodeId typeId)
		{
			if (NodeId.IsNull(typeId))
			{
				return null;
			}

			ITypeTable table = null;

			// The index comes from the ExpandedNodeId as given. A type id that carries only a
			// namespace URI is not resolved against the table here.
			INodeManager nodeManager = FindNodeManager(typeId.NamespaceIndex);

			if (nodeManager != null)
			{
				table = nodeManager as ITypeTable;
			}

			return table;
		}

		/// <summary>
		/// Assigns an index to a namespace.
		/// </summary>        
		private ushort IndexNodeManager(string namespaceUri, INodeManager nodeManager)
		{
			// The namespace table decides the index, so a URI that is already known reuses its
			// index, and a new URI is appended after the existing ones.
			int namespaceIndex = m_server.NamespaceUris.GetIndexOrAppend(namespaceUri);

			// update internal tables.
			lock (m_lock)
			{
				// The map grows only as far as the highest index seen. If index 5 arrives first,
				// the map has six slots, and slots 0 to 4 stay null until a manager is registered
				// for them.
				if (namespaceIndex >= m_namespaceIndexMap.Length)
				{
					INodeManager[] namespaceIndexMap = new INodeManager[namespaceIndex + 1];

					for (int ii = 0; ii < m_namespaceIndexMap.Length; ii++)
					{
						namespaceIndexMap[ii] = m_namespaceIndexMap[ii];
					}

					m_namespaceIndexMap = namespaceIndexMap;
				}

                // A later registration for the same URI replaces the earlier manager in the map.
                // The replaced manager still stays in m_nodeManagers.
                m_namespaceIndexMap[namespaceIndex] = nodeManager;
            }

            // The cast cannot lose data as long as the namespace table holds no more than 65536
            // entries, which NodeId's ushort NamespaceIndex also assumes.
            return (ushort)namespaceIndex;
		}
		#endregion

		#region Private Fields
		private ServerManager m_server = null;
		private object m_lock = new object();
        private INodeManager[] m_namespaceIndexMap = null;
        private List<INodeManager> m_nodeManagers = null;
        #endregion
    }
}
