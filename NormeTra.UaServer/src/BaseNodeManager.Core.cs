// Missing half of NormeTra.UaServer: BaseNodeManager's constructor, fields and node storage, and the
// members its callers and its interfaces need (node and reference management, model linking,
// method calls, user access, events).
using System;
using System.Collections.Generic;
using System.Linq;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    public partial class BaseNodeManager
    {
        #region Fields
        /// <summary>
        /// The owning server supplies the namespace table used to resolve ids and URIs, the root
        /// node manager that finds other managers and parents, and the filter manager used to build
        /// events.
        /// </summary>
        private readonly ServerManager m_server;
        /// <summary>
        /// This lock guards m_nodes, m_configuredNodes and m_methodDispatchers, and every change to
        /// a stored node's references, value or user data. It is exposed as InMemoryNodeLock so
        /// subclasses can take the same lock.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Stored nodes are keyed by their local NodeId. Expanded ids are turned into local ids
        /// through the server's namespace table before they are looked up here.
        /// </summary>
        private readonly Dictionary<NodeId, Node> m_nodes = new Dictionary<NodeId, Node>();
        /// <summary>
        /// This holds one entry per node and attribute pair. An entry tells the handle code that
        /// the attribute is served by the application (SetVariableConfiguration) or by a linked
        /// model property (LinkModelToNode) rather than by the stored node. DeleteNode and
        /// UnlinkModelFromNode remove entries.
        /// </summary>
        private readonly Dictionary<NodeAttributeId, NodeAttributeConfiguration> m_configuredNodes = new Dictionary<NodeAttributeId, NodeAttributeConfiguration>();
        private readonly Dictionary<NodeId, IMethodDispatcher> m_methodDispatchers = new Dictionary<NodeId, IMethodDispatcher>();
        private readonly Dictionary<NodeId, List<IEventManager>> m_notifiers = new Dictionary<NodeId, List<IEventManager>>();
        private readonly Dictionary<uint, EventItem> m_eventItems = new Dictionary<uint, EventItem>();
        private readonly CrossReferenceManager m_crossReferences;
        /// <summary>
        /// The sampling manager is created with the server and disposed together with this manager.
        /// </summary>
        private DataSamplingManager m_samplingManager;
        private readonly string[] m_namespaceUris;
        /// <summary>
        /// This caches the server-side indexes of m_namespaceUris. NamespaceIndexes fills it lazily
        /// on first use.
        /// </summary>
        private ushort[] m_namespaceIndexes;
        /// <summary>
        /// This is the shared counter behind NextNumericId. It is only changed through
        /// Interlocked.Increment, so concurrent callers never draw the same value.
        /// </summary>
        private long m_nextNumericId;
        /// <summary>
        /// This flag makes Dispose idempotent. Only the first call releases anything.
        /// </summary>
        private bool m_disposed;
        #endregion

        /// <summary>One event monitored item of this node manager.</summary>
        private class EventItem
        {
            public RequestContext Context;
            public NodeId NotifierId;
            public MonitoredItemHandle Handle;
            public EventNotificationEventHandler Callback;
            public MonitoringMode MonitoringMode;
        }

        #region Constructor
        /// <summary>
        /// Creates a node manager for the given namespaces. The first namespace is the default one
        /// for new nodes.
        /// </summary>
        public BaseNodeManager(ServerManager server, params string[] namespaceUris)
        {
            // A null server throws at once. A null URI list becomes an empty array, which leaves
            // NamespaceIndexes empty and DefaultNamespaceIndex at 0.
            m_server = server ?? throw new ArgumentNullException(nameof(server));
            m_namespaceUris = namespaceUris ?? new string[0];
            // The cross-reference manager is given both the server and this manager.
            m_crossReferences = new CrossReferenceManager(server, this);
            m_samplingManager = new DataSamplingManager(server);
            // register for the namespaces, so that handles for their nodes are found here.
            server.RootNodeManager?.AddNodeManager(this);
        }
        #endregion

        #region Properties
        /// <summary>The server that owns the node manager.</summary>
        public ServerManager Server => m_server;

        /// <summary>The namespaces this manager owns.</summary>
        public string[] NamespaceUris => m_namespaceUris;

        /// <summary>The namespace indexes of NamespaceUris.</summary>
        public ushort[] NamespaceIndexes
        {
            // The indexes are resolved on demand rather than in the constructor, so the server's
            // namespace table is consulted when the property is first read.
            get
            {
                // The cache is rebuilt when it is missing or when its length no longer matches the
                // URI list.
                if (m_namespaceIndexes == null || m_namespaceIndexes.Length != m_namespaceUris.Length)
                {
                    // GetIndexOrAppend adds any URI the server does not yet know, so every owned
                    // namespace ends up with an index. For example, if the first URI already sits
                    // at index 2 and the second is new and appended at 3, the result is [2, 3].
                    m_namespaceIndexes = m_namespaceUris.Select(uri => m_server.NamespaceUris.GetIndexOrAppend(uri)).ToArray();
                }
                return m_namespaceIndexes;
            }
        }

        /// <summary>The namespace index new nodes get by default.</summary>
        public ushort DefaultNamespaceIndex => NamespaceIndexes.Length > 0 ? NamespaceIndexes[0] : (ushort)0;

        /// <summary>The lock that guards the in-memory nodes.</summary>
        public object InMemoryNodeLock => m_lock;

        /// <summary>The methods supported by this manager.</summary>
        public virtual AdvancedNodeManagerMethods SupportedMethods => (AdvancedNodeManagerMethods)0xFF;
        #endregion

        #region Node storage
        /// <summary>True when the node id is null or belongs to none of this manager's namespaces.</summary>
        protected bool IsNodeIdInvalid(NodeId nodeId)
        {
            // A null id is never owned by this manager.
            if (NodeId.IsNull(nodeId)) return true;
            // A manager with no namespaces accepts any non-null id. Otherwise the id's namespace
            // index must be one of NamespaceIndexes. For example, with indexes [2, 3] an id in
            // namespace 5 is invalid and an id in namespace 2 is valid.
            return NamespaceIndexes.Length > 0 && !NamespaceIndexes.Contains(nodeId.NamespaceIndex) && !(nodeId.NamespaceIndex == 0 && NamespaceIndexes.Contains((ushort)0));
        }

        /// <summary>Returns the in-memory node with the id, or null.</summary>
        public Node FindInMemoryNode(ExpandedNodeId nodeId)
        {
            // Ids that point to another server are never looked up locally. ToNodeId maps the
            // expanded id's namespace onto the server's table, and a null result ends the lookup
            // with null.
            if (ExpandedNodeId.IsNull(nodeId) || !nodeId.IsLocal) return null;
            NodeId localId = NodeId.ToNodeId(nodeId, m_server.NamespaceUris);
            if (localId == null) return null;
            // The dictionary is not thread-safe, so every read of it takes m_lock.
            lock (m_lock)
            {
                m_nodes.TryGetValue(localId, out Node node);
                return node;
            }
        }

        /// <summary>Returns the in-memory node with the id, or null.</summary>
        public Node FindInMemoryNode(NodeId nodeId)
        {
            // A null id returns null without locking or searching.
            if (NodeId.IsNull(nodeId)) return null;
            lock (m_lock)
            {
                m_nodes.TryGetValue(nodeId, out Node node);
                return node;
            }
        }

        /// <summary>All in-memory nodes (a copy).</summary>
        public IList<Node> GetInMemoryNodes()
        {
            // This returns a snapshot list, so callers can iterate it without holding the lock
            // while other threads add or delete nodes.
            lock (m_lock) return m_nodes.Values.ToList();
        }

        /// <summary>
        /// Stores a node and its references; the inverse of every reference is added to the target
        /// (or recorded as a cross reference when the target belongs to another manager).
        /// </summary>
        public void AddNode(RequestContext context, Node node)
        {
            // A null node throws ArgumentNullException before anything is stored.
            if (node == null) throw new ArgumentNullException(nameof(node));
            lock (m_lock)
            {
                // A second node with the same id is rejected with BadNodeIdExists, and the stored
                // node is left as it was.
                if (m_nodes.ContainsKey(node.NodeId)) throw new StatusException(StatusCodes.BadNodeIdExists);
                // The node is stored before its inverse references are added, so a reference from
                // the node to itself can find it as its own target.
                m_nodes[node.NodeId] = node;
            }
            // The reference list is copied first because adding inverse references can modify node
            // reference lists, including this node's own list when it references itself. Example:
            // A with a forward HasComponent to B leaves B with an inverse HasComponent pointing
            // back to A.
            foreach (ReferenceNode reference in node.References.ToList())
            {
                AddInverseReference(node.NodeId, reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
            }
        }

        /// <summary>
        /// This adds the mirror of one reference to its target, flipping the direction, so a
        /// forward reference from the source becomes an inverse reference on the target. If the
        /// target is found in no manager, nothing is recorded.
        /// </summary>
        private void AddInverseReference(NodeId sourceId, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            // A target stored in this manager is updated under this manager's own lock.
            Node target = FindInMemoryNode(targetId);
            if (target != null)
            {
                lock (m_lock) target.AddReference(referenceTypeId, !isInverse, sourceId);
                return;
            }
            // A target outside this manager is resolved through the namespace table and the root
            // node manager. This step is skipped when there is no root node manager.
            NodeId localTarget = NodeId.ToNodeId(targetId, m_server.NamespaceUris);
            if (localTarget != null && m_server.RootNodeManager != null)
            {
                // the target lives in another node manager: tell it about the incoming reference.
                INodeManager other = m_server.RootNodeManager.FindNodeManager(localTarget.NamespaceIndex);
                // Only another BaseNodeManager is updated. Any other INodeManager implementation,
                // or this manager found again, is left untouched.
                if (other is BaseNodeManager manager && !ReferenceEquals(manager, this))
                {
                    Node remote = manager.FindInMemoryNode(localTarget);
                    // The other manager's node is changed under that manager's lock, not this one.
                    // The reference is only added if the target is held in its memory.
                    if (remote != null) lock (manager.m_lock) remote.AddReference(referenceTypeId, !isInverse, sourceId);
                }
            }
        }

        /// <summary>The next unused numeric id of the namespace.</summary>
        protected uint NextNumericId(ushort namespaceIndex)
        {
            // The loop repeats until it draws a number that no stored node in the namespace uses.
            // This skips ids that were assigned explicitly.
            while (true)
            {
                // The counter is shared by all namespaces of this manager and is offset by 100000.
                // The first call yields 100001, the second 100002, and so on. An explicit node
                // 100002 in the namespace would make the second call move on to 100003.
                uint id = (uint)System.Threading.Interlocked.Increment(ref m_nextNumericId) + 100000u;
                // The lock only covers the existence check. Two threads still get different
                // candidates because the increment is atomic.
                lock (m_lock) if (!m_nodes.ContainsKey(new NodeId(id, namespaceIndex))) return id;
            }
        }

        /// <summary>
        /// This maps the concrete attributes class to the node class passed to CreateNodeId. A null
        /// value or an unlisted class gives NodeClass.Unspecified.
        /// </summary>
        private static NodeClass NodeClassFromAttributes(NodeAttributes attributes)
        {
            switch (attributes)
            {
                case ObjectAttributes _: return NodeClass.Object;
                case VariableAttributes _: return NodeClass.Variable;
                case MethodAttributes _: return NodeClass.Method;
                case ViewAttributes _: return NodeClass.View;
                case ObjectTypeAttributes _: return NodeClass.ObjectType;
                case VariableTypeAttributes _: return NodeClass.VariableType;
                case DataTypeAttributes _: return NodeClass.DataType;
                case ReferenceTypeAttributes _: return NodeClass.ReferenceType;
            }
            return NodeClass.Unspecified;
        }
        #endregion

        #region INodeManagementManager
        /// <summary>Adds a node (with the instance declarations of its type) under its parent.</summary>
        public virtual StatusCode AddNode(RequestContext context, AddNodeSettings settings, out NodeId assignedNodeId)
        {
            // The output is null on every failure path, including exceptions.
            assignedNodeId = null;
            try
            {
                // The parent handle stays null when no parent id is given. The Create* helpers
                // then receive no parent.
                BrowseHandle parent = null;
                if (!NodeId.IsNull(settings.ParentNodeId))
                {
                    Node parentNode = FindInMemoryNode(settings.ParentNodeId);
                    // A parent that is not stored here is looked up through the root node manager.
                    // If that manager cannot produce a browse handle, the call fails with
                    // BadParentNodeIdInvalid.
                    if (parentNode == null && m_server.RootNodeManager.GetBrowseHandle(context, null, settings.ParentNodeId, out parent).IsBad())
                    {
                        return StatusCodes.BadParentNodeIdInvalid;
                    }
                    // A local parent is wrapped in a handle owned by this manager, with the node
                    // itself as UserData.
                    if (parentNode != null) parent = new BrowseHandle(this, this, parentNode.NodeId) { UserData = parentNode };
                }

                NodeId requested = settings.RequestedNodeId;
                // A requested id that is already stored here is rejected before any node is built.
                if (!NodeId.IsNull(requested) && FindInMemoryNode(requested) != null) return StatusCodes.BadNodeIdExists;
                // When the settings carry a NodeId object, even one that counts as null, its
                // namespace index is kept. Only a null reference falls back to the default
                // namespace.
                ushort ns = requested != null ? requested.NamespaceIndex : DefaultNamespaceIndex;
                // Without a requested id, CreateNodeId builds one from the parent id, browse name,
                // node class and chosen namespace.
                if (NodeId.IsNull(requested)) requested = CreateNodeId(settings.ParentNodeId, settings.BrowseName, NodeClassFromAttributes(settings.Attributes), ns);
                // If no reference type is given, the new node is attached with HasComponent.
                NodeId referenceTypeId = NodeId.IsNull(settings.ReferenceTypeId) ? ReferenceTypeIds.HasComponent : settings.ReferenceTypeId;

                List<Node> nodes;
                // The attributes class selects the helper. Only object and variable nodes use the
                // type definition and the optional browse paths. Type nodes take no reference
                // type, and an unknown class gives BadNodeAttributesInvalid.
                switch (settings.Attributes)
                {
                    case ObjectAttributes a: nodes = CreateObjectNode(context, parent, referenceTypeId, settings.TypeDefinitionId, requested, settings.BrowseName, a, settings.OptionalBrowsePaths); break;
                    case VariableAttributes a: nodes = CreateVariableNode(context, parent, referenceTypeId, settings.TypeDefinitionId, requested, settings.BrowseName, a, settings.OptionalBrowsePaths); break;
                    case MethodAttributes a: nodes = CreateMethodNode(context, parent, referenceTypeId, requested, settings.BrowseName, a); break;
                    case ViewAttributes a: nodes = CreateViewNode(context, parent, referenceTypeId, requested, settings.BrowseName, a); break;
                    case ObjectTypeAttributes a: nodes = CreateObjectTypeNode(context, parent, requested, settings.BrowseName, a); break;
                    case VariableTypeAttributes a: nodes = CreateVariableTypeNode(context, parent, requested, settings.BrowseName, a); break;
                    case DataTypeAttributes a: nodes = CreateDataTypeNode(context, parent, requested, settings.BrowseName, a); break;
                    case ReferenceTypeAttributes a: nodes = CreateReferenceTypeNode(context, parent, requested, settings.BrowseName, a); break;
                    default: return StatusCodes.BadNodeAttributesInvalid;
                }

                // With ParentAsOwner set, the in-memory parent's permissions are copied to every
                // created node that has none of its own. A parent held by another manager gives no
                // owner.
                Node owner = settings.ParentAsOwner ? FindInMemoryNode(settings.ParentNodeId) : null;
                foreach (Node node in nodes)
                {
                    if (owner != null && node.Permissions == null) node.Permissions = owner.Permissions;
                    // The first created node is treated as the requested node. Only it is given
                    // the parent id, and only when no parent id is already set.
                    if (node is InstanceNode instance && NodeId.IsNull(instance.ParentNodeId) && ReferenceEquals(node, nodes[0])) instance.ParentNodeId = settings.ParentNodeId;
                    // Each node is stored with its inverse references. A duplicate id throws, and
                    // the catch turns that into a status; nodes stored earlier in this loop
                    // remain.
                    AddNode(context, node);
                }
                assignedNodeId = nodes[0].NodeId;
                return StatusCodes.Good;
            }
            catch (Exception e)
            {
                // Any exception thrown while building or storing the nodes is returned as a status
                // code instead of being thrown on.
                return new StatusCode(e);
            }
        }

        /// <summary>Deletes a node and its children (hierarchical forward references to nodes of this manager).</summary>
        public virtual StatusCode DeleteNode(RequestContext context, NodeId nodeId, bool deleteTargetReferences)
        {
            List<Node> removed = new List<Node>();
            lock (m_lock)
            {
                // An unknown id is reported as BadNodeIdUnknown, and nothing is removed.
                if (!m_nodes.TryGetValue(nodeId, out Node node)) return StatusCodes.BadNodeIdUnknown;
                // An explicit stack walks the subtree depth first without recursion.
                Stack<Node> stack = new Stack<Node>();
                stack.Push(node);
                while (stack.Count > 0)
                {
                    Node current = stack.Pop();
                    // Remove returns false for a node already taken out. This makes shared
                    // children and reference cycles harmless, because each node is removed and
                    // counted once.
                    if (!m_nodes.Remove(current.NodeId)) continue;
                    removed.Add(current);
                    foreach (ReferenceNode reference in current.References)
                    {
                        // Only forward references of the five child types in IsChildReference are
                        // followed. Inverse and other references never pull their targets into the
                        // deletion.
                        if (reference.IsInverse || !IsChildReference(reference.ReferenceTypeId)) continue;
                        NodeId target = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                        // Children held by another manager are not deleted. Example: deleting A
                        // with A→B (HasComponent) and B→C (HasProperty) removes A, B and C.
                        if (target != null && m_nodes.TryGetValue(target, out Node child)) stack.Push(child);
                    }
                }
                foreach (Node gone in removed)
                {
                    // The key list is copied before removal because the dictionary cannot change
                    // while it is being enumerated. All attribute configurations of each removed
                    // node are dropped.
                    foreach (NodeAttributeId key in m_configuredNodes.Keys.Where(k => k.NodeId == gone.NodeId).ToList()) m_configuredNodes.Remove(key);
                    m_methodDispatchers.Remove(gone.NodeId);
                }
                if (deleteTargetReferences || true)
                {
                    // The ids go into a set so that each remaining reference is checked against
                    // the removed nodes in constant time.
                    HashSet<NodeId> ids = new HashSet<NodeId>(removed.Select(n => n.NodeId));
                    foreach (Node other in m_nodes.Values)
                    {
                        // Every node left in this manager loses its references to any removed
                        // node, in either direction. Nodes in other managers keep theirs.
                        other.References.RemoveAll(r => { NodeId t = NodeId.ToNodeId(r.TargetId, m_server.NamespaceUris); return t != null && ids.Contains(t); });
                    }
                }
            }
            return StatusCodes.Good;
        }

        /// <summary>
        /// Reference types are compared by equality, so subtypes of these five are not treated as
        /// child references by DeleteNode or SetNodePermissions.
        /// </summary>
        private static bool IsChildReference(NodeId referenceTypeId)
            => referenceTypeId == ReferenceTypeIds.HasComponent || referenceTypeId == ReferenceTypeIds.HasProperty
            || referenceTypeId == ReferenceTypeIds.Organizes || referenceTypeId == ReferenceTypeIds.HasOrderedComponent
            || referenceTypeId == ReferenceTypeIds.HasNotifier;

        /// <summary>Adds a reference; with addBiDirectional the inverse is added to the target too.</summary>
        public virtual StatusCode AddReference(RequestContext context, NodeId sourceNodeId, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetNodeId, bool addBiDirectional)
        {
            // The source must be stored here. The target is not checked and may live anywhere.
            Node source = FindInMemoryNode(sourceNodeId);
            if (source == null) return StatusCodes.BadSourceNodeIdInvalid;
            lock (m_lock) source.AddReference(referenceTypeId, isInverse, targetNodeId);
            // The inverse is added only on request, through the same path AddNode uses. That path
            // flips the direction and may update another BaseNodeManager.
            if (addBiDirectional) AddInverseReference(sourceNodeId, referenceTypeId, isInverse, targetNodeId);
            return StatusCodes.Good;
        }

        /// <summary>Deletes a reference; with deleteBiDirectional the inverse is deleted from the target too.</summary>
        public virtual StatusCode DeleteReference(RequestContext context, NodeId sourceNodeId, NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetNodeId, bool deleteBiDirectional)
        {
            // As in AddReference, only a source stored in this manager is accepted.
            Node source = FindInMemoryNode(sourceNodeId);
            if (source == null) return StatusCodes.BadSourceNodeIdInvalid;
            bool found;
            // The result is decided by the source side alone. The inverse removal below does not
            // change it.
            lock (m_lock) found = source.RemoveReference(referenceTypeId, isInverse, targetNodeId);
            if (deleteBiDirectional)
            {
                // The inverse is removed only when the target is stored in this manager. Targets
                // in other managers keep their inverse reference.
                Node target = FindInMemoryNode(targetNodeId);
                if (target != null) lock (m_lock) target.RemoveReference(referenceTypeId, !isInverse, sourceNodeId);
            }
            // A reference missing on the source gives BadNotFound even when the inverse was found
            // and removed.
            return found ? (StatusCode)StatusCodes.Good : (StatusCode)StatusCodes.BadNotFound;
        }
        #endregion

        #region Convenience creation (used by the server's node managers)
        /// <summary>Creates an object node; with NotifierParent it becomes an event notifier below that notifier.</summary>
        public ObjectNode CreateObject(RequestContext context, CreateObjectSettings settings)
        {
            // Any bad status from AddNode is thrown as a StatusException, unlike AddNode, which
            // returns it.
            StatusCode error = AddNode(context, settings.Settings, out NodeId nodeId);
            if (error.IsBad()) throw new StatusException(error);
            ObjectNode node = (ObjectNode)FindInMemoryNode(nodeId);
            if (settings.NodeData != null) node.UserData = settings.NodeData;
            if (!NodeId.IsNull(settings.ModellingRuleId)) node.ModellingRuleId = settings.ModellingRuleId;
            // The new node is passed to AddNotifier with NotifierParent as its notifier, and only
            // when that parent id is set.
            if (!NodeId.IsNull(settings.NotifierParent)) AddNotifier(nodeId, new[] { settings.NotifierParent });
            return node;
        }

        /// <summary>Creates a variable node.</summary>
        public VariableNode CreateVariable(RequestContext context, CreateVariableSettings settings)
        {
            // As in CreateObject, failures from AddNode are thrown.
            StatusCode error = AddNode(context, settings.Settings, out NodeId nodeId);
            if (error.IsBad()) throw new StatusException(error);
            VariableNode node = (VariableNode)FindInMemoryNode(nodeId);
            if (settings.NodeData != null) node.UserData = settings.NodeData;
            if (!NodeId.IsNull(settings.ModellingRuleId)) node.ModellingRuleId = settings.ModellingRuleId;
            // The user access level starts equal to AccessLevel. Any value given for it in the
            // settings is replaced.
            node.UserAccessLevel = node.AccessLevel;
            // The timestamp is set at creation, so the variable carries a creation time until its
            // value is written.
            node.Timestamp = DateTime.UtcNow;
            return node;
        }

        /// <summary>Sets the value of an in-memory variable and reports it to the data monitored items.</summary>
        public StatusCode UpdateVariable(RequestContext context, NodeId nodeId, Variant value)
        {
            // Unknown ids and nodes that are not variables both give BadNodeIdUnknown.
            VariableNode node = FindInMemoryNode(nodeId) as VariableNode;
            if (node == null) return StatusCodes.BadNodeIdUnknown;
            // Value, status and timestamp change under one lock, so a reader holding m_lock sees
            // all three from the same update. The status is always reset to Good.
            lock (m_lock)
            {
                node.Value = value;
                node.StatusCode = StatusCodes.Good;
                node.Timestamp = DateTime.UtcNow;
            }
            return StatusCodes.Good;
        }

        /// <summary>Sets the permissions of a node (and, with recursive, of its children).</summary>
        public void SetNodePermissions(NodeId nodeId, INodeAccessInfo permissions, bool recursive)
        {
            // An unknown node is ignored without an error.
            Node node = FindInMemoryNode(nodeId);
            if (node == null) return;
            lock (m_lock)
            {
                node.Permissions = permissions;
                // Without recursive, only the node itself changes.
                if (!recursive) return;
                foreach (ReferenceNode reference in node.References)
                {
                    if (reference.IsInverse || !IsChildReference(reference.ReferenceTypeId)) continue;
                    NodeId target = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                    // Only direct children stored here are reached. A child that already has
                    // permissions keeps them, and grandchildren are not visited.
                    if (target != null && m_nodes.TryGetValue(target, out Node child) && child.Permissions == null) child.Permissions = permissions;
                }
            }
        }

        /// <summary>Sets the permissions of the child with the browse name (and, with recursive, of its children).</summary>
        public void SetNodePermissions(NodeId parentId, QualifiedName childName, INodeAccessInfo permissions, bool recursive)
        {
            // The child is found one browse-name step below the parent. If it is not found,
            // nothing happens.
            Node child = FindByPath(parentId, new[] { childName });
            if (child != null) SetNodePermissions(child.NodeId, permissions, recursive);
        }

        /// <summary>Sets the UserData of the child with the browse name.</summary>
        public void SetChildUserData(NodeId parentId, QualifiedName browseName, object userData)
        {
            Node child = FindByPath(parentId, new[] { browseName });
            // Unlike SetNodePermissions, a missing child throws. The message names both the browse
            // name and the parent id.
            if (child == null) throw new StatusException(StatusCodes.BadNodeIdUnknown, "No child " + browseName + " under " + parentId);
            lock (m_lock) child.UserData = userData;
        }

        /// <summary>
        /// Makes the application handle the node's Value: handles of the node then carry handleType
        /// and handleData (see NodeHandleType); the application's Read/Write/monitoring overrides serve them.
        /// </summary>
        public void SetVariableConfiguration(NodeId nodeId, uint handleType, object handleData)
        {
            // This works under the node lock because handles are built from m_configuredNodes.
            lock (m_lock)
            {
                m_nodes.TryGetValue(nodeId, out Node node);
                // The entry is stored even when no such node exists, in which case Node is null.
                // It replaces any earlier entry for the same Value attribute, including a model
                // mapping.
                m_configuredNodes[new NodeAttributeId(nodeId, Attributes.Value)] = new NodeAttributeConfiguration { Node = node, HandleType = handleType, HandleData = handleData };
            }
        }

        /// <summary>Configures the child variable with the browse name (see the other overload) and returns it.</summary>
        public VariableNode SetVariableConfiguration(NodeId parentId, QualifiedName browseName, uint handleType, object handleData)
        {
            VariableNode child = FindByPath(parentId, new[] { browseName }) as VariableNode;
            // A missing child, or one that is not a variable, throws BadNodeIdUnknown.
            if (child == null) throw new StatusException(StatusCodes.BadNodeIdUnknown, "No variable " + browseName + " under " + parentId);
            SetVariableConfiguration(child.NodeId, handleType, handleData);
            return child;
        }

        /// <summary>Sets the value an in-memory variable starts with.</summary>
        public void SetVariableDefaultValue(NodeId nodeId, Variant value)
        {
            // An unknown id, or one that is not a variable, throws rather than returning a status.
            if (!(FindInMemoryNode(nodeId) is VariableNode variable)) throw new StatusException(StatusCodes.BadNodeIdUnknown);
            lock (m_lock)
            {
                // As in UpdateVariable, the status is set to Good and the timestamp to the current
                // time.
                variable.Value = value;
                variable.StatusCode = StatusCodes.Good;
                variable.Timestamp = DateTime.UtcNow;
            }
        }

        /// <summary>Reports a GeneralModelChangeEvent (i=2133) for the nodes (null entries are skipped) on the Server object.</summary>
        public void SendAddressSpaceChangedEvent(IList<InstanceNode> nodes, ModelChangeStructureVerbMask verb)
        {
            // A null list counts as empty, and null entries are dropped.
            List<NodeId> changed = (nodes ?? new List<InstanceNode>()).Where(n => n != null).Select(n => n.NodeId).ToList();
            // No event is sent when no node remains.
            if (changed.Count == 0) return;
            GenericEvent e = new GenericEvent(m_server.FilterManager);
            e.Initialize(null, new NodeId(2133u, 0), ObjectIds.Server, "Server", EventSeverity.Low, new LocalizedText("The address space changed (" + verb + ")."));
            // The changed ids are sent as their string forms, not as NodeId values.
            e.Set("Changes", new Variant(changed.Select(id => id.ToString()).ToArray()));
            // The verb mask is sent as a byte.
            e.Set("Verb", new Variant((byte)verb));
            ReportEvent(ObjectIds.Server, e);
        }

        /// <summary>Registers a method dispatcher for an object node.</summary>
        public void SetMethodDispatcher(NodeId objectId, IMethodDispatcher dispatcher)
        {
            lock (m_lock)
            {
                // Passing a null dispatcher removes the registration instead of storing null.
                if (dispatcher == null) m_methodDispatchers.Remove(objectId);
                else m_methodDispatchers[objectId] = dispatcher;
            }
        }

        /// <summary>Returns the method dispatcher registered for an object node.</summary>
        public IMethodDispatcher GetMethodDispatcher(NodeId objectId)
        {
            lock (m_lock)
            {
                // Null is returned when no dispatcher is registered for the object.
                m_methodDispatchers.TryGetValue(objectId, out IMethodDispatcher dispatcher);
                return dispatcher;
            }
        }

        /// <summary>Returns the dispatcher for a method that neither the object nor a registered dispatcher handles.</summary>
        protected virtual CallMethodEventHandler GetMethodDispatcher(RequestContext context, MethodHandle methodHandle) => null;
        #endregion

        #region IObjectMappingManager
        /// <summary>
        /// Links a model object to the node tree under rootId: each child variable whose browse name
        /// is a property of the model reads and writes that property; child objects recurse into the
        /// property's value; the model (when it is an IMethodDispatcher) receives the method calls.
        /// </summary>
        public virtual ModelHandle LinkModelToNode(NodeId rootId, object instance, object syncLock, IModelMapper mapper, double minimumSamplingInterval)
        {
            // Null is returned when the root is not stored here or the instance is null, and
            // nothing is linked.
            Node root = FindInMemoryNode(rootId);
            if (root == null || instance == null) return null;
            ModelHandle handle = new ModelHandle(this, rootId, instance);
            // With no mapper given, the shared DefaultModelMapper is used. With no sync lock
            // given, the model instance itself is locked around each value access.
            mapper = mapper ?? DefaultModelMapper.Instance;
            lock (m_lock)
            {
                // The whole walk, including reading model properties, runs under m_lock. This
                // keeps the tree and the configurations from changing while it is being linked.
                root.UserData = instance;
                LinkChildren(root, instance, new List<System.Reflection.PropertyInfo>(), instance, syncLock ?? instance, mapper, handle, 0);
            }
            return handle;
        }

        /// <summary>
        /// root is the top model instance and stays the mapping's Instance at every level. path
        /// lists the properties from root down to current.
        /// </summary>
        private void LinkChildren(Node parent, object root, List<System.Reflection.PropertyInfo> path, object current, object syncLock, IModelMapper mapper, ModelHandle handle, int depth)
        {
            // The walk stops at a null value or past depth 8, so at most nine levels below the
            // root are linked.
            if (current == null || depth > 8) return;
            foreach (ReferenceNode reference in parent.References)
            {
                // Only forward HasComponent and HasProperty children are matched to properties.
                if (reference.IsInverse || !(reference.ReferenceTypeId == ReferenceTypeIds.HasComponent || reference.ReferenceTypeId == ReferenceTypeIds.HasProperty)) continue;
                NodeId childId = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                if (childId == null || !m_nodes.TryGetValue(childId, out Node child) || child.BrowseName == null) continue;
                // A child is matched by the name part of its browse name against a public instance
                // property. The browse name's namespace is ignored.
                System.Reflection.PropertyInfo property = current.GetType().GetProperty(child.BrowseName.Name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                // Children with no matching property, and indexer properties, are skipped.
                if (property == null || property.GetIndexParameters().Length > 0) continue;
                // Each child gets its own copy of the path, so sibling branches do not share list
                // entries.
                List<System.Reflection.PropertyInfo> childPath = new List<System.Reflection.PropertyInfo>(path) { property };
                if (child.NodeClass == NodeClass.Variable)
                {
                    // Variables become Mapped. Reads and writes reach the property through the
                    // path from root, with the variable's data type passed to the mapper.
                    ModelMapping mapping = new ModelMapping { Instance = root, StatusCode = StatusCodes.Good, DataType = ((VariableNode)child).DataType };
                    mapping.Path.AddRange(childPath);
                    m_configuredNodes[new NodeAttributeId(childId, Attributes.Value)] = new NodeAttributeConfiguration
                    {
                        Node = child,
                        HandleType = NodeAttributeType.Mapped,
                        HandleData = new MappedNode { Node = child, Lock = syncLock, Mapping = mapping, Mapper = mapper }
                    };
                    // The handle records each mapped id so that UnlinkModelFromNode can remove
                    // exactly these entries.
                    handle.MappedNodes.Add(childId);
                }
                object value = property.GetValue(current, null);
                // The walk continues only into composite values. Nulls, strings, primitives and
                // arrays end it. Example: a root with property Motor holding Speed, under nodes
                // Root→Motor→Speed, maps Speed with the path [Motor, Speed].
                if (value != null && !(value is string) && !value.GetType().IsPrimitive && !(value is Array))
                {
                    if (child.NodeClass == NodeClass.Object)
                    {
                        // Object nodes keep the nested model value as UserData. Variables whose
                        // value is composite are still recursed into, so their own child variables
                        // are mapped too.
                        child.UserData = value;
                    }
                    LinkChildren(child, root, childPath, value, syncLock, mapper, handle, depth + 1);
                }
            }
        }

        /// <summary>Removes the mappings a LinkModelToNode call made.</summary>
        public virtual void UnlinkModelFromNode(NodeId rootId, ModelHandle handle)
        {
            if (handle == null) return;
            lock (m_lock)
            {
                // Every recorded id loses its Value configuration, even one that was reconfigured
                // after linking.
                foreach (NodeId nodeId in handle.MappedNodes) m_configuredNodes.Remove(new NodeAttributeId(nodeId, Attributes.Value));
                // Root UserData is cleared only while it still holds this link's instance. Child
                // objects keep the UserData set during linking.
                if (m_nodes.TryGetValue(rootId, out Node root) && ReferenceEquals(root.UserData, handle.Instance)) root.UserData = null;
            }
        }
        #endregion

        #region Write
        /// <summary>Writes an attribute of an in-memory or mapped node; null means the write completes later.</summary>
        protected virtual StatusCode? Write(RequestContext context, NodeAttributeHandle nodeHandle, string indexRange, DataValue value)
        {
            // A missing DataValue is answered as a type mismatch.
            if (value == null) return StatusCodes.BadTypeMismatch;
            // Any index range is refused, so only whole values are written.
            if (!String.IsNullOrEmpty(indexRange)) return StatusCodes.BadWriteNotSupported;
            // The user access check runs before any handle type is examined.
            if (nodeHandle.UserAccessManager != null && !nodeHandle.UserAccessManager.HasAccess(context, nodeHandle, UserAccessMask.Write))
            {
                return StatusCodes.BadUserAccessDenied;
            }
            if (nodeHandle.Type != NodeAttributeType.InMemory && nodeHandle.Type != NodeAttributeType.Mapped)
            {
                // an application-handled node: the transaction's Write(...) override completes it.
                return null;
            }
            // A mapped write takes the link's sync lock, not m_lock. The mapper returns the
            // status.
            if (nodeHandle.Type == NodeAttributeType.Mapped)
            {
                MappedNode mapped = nodeHandle.UserData as MappedNode;
                if (mapped == null) return StatusCodes.BadNodeIdUnknown;
                lock (mapped.Lock) return mapped.Mapper.SetValue(context, mapped.Mapping, value);
            }
            Node node = nodeHandle.UserData as Node;
            if (node == null) return StatusCodes.BadNodeIdUnknown;
            lock (m_lock)
            {
                // Value writes are checked against the variable's own access level, not against
                // UserAccessLevel.
                if (nodeHandle.AttributeId == Attributes.Value)
                {
                    VariableNode variable = node as VariableNode;
                    if (variable == null) return StatusCodes.BadAttributeIdInvalid;
                    if ((variable.AccessLevel & AccessLevels.CurrentWrite) == 0) return StatusCodes.BadNotWritable;
                    // A non-Good status can only be written when StatusWrite is also set.
                    if (value.StatusCode != StatusCodes.Good && (variable.AccessLevel & AccessLevels.StatusWrite) == 0) return StatusCodes.BadWriteNotSupported;
                    if (!IsValueOfType(variable, value.WrappedValue)) return StatusCodes.BadTypeMismatch;
                    InMemoryNodeWriteStarted(context, nodeHandle, node, value);
                    variable.Value = value.WrappedValue;
                    variable.StatusCode = value.StatusCode;
                    // A missing source timestamp (MinValue) is replaced by the server's current
                    // time.
                    variable.Timestamp = value.SourceTimestamp == DateTime.MinValue ? DateTime.UtcNow : value.SourceTimestamp;
                    return StatusCodes.Good;
                }
                // Other attributes are checked against the WriteMask bit at the attribute id's
                // position, capped at 31. Attribute id 3, for example, tests bit value 8.
                if ((node.WriteMask & (1u << (int)Math.Min(31, nodeHandle.AttributeId))) == 0) return StatusCodes.BadNotWritable;
                return node.Write(nodeHandle.AttributeId, value.WrappedValue);
            }
        }

        /// <summary>Called before an in-memory value is written (under the lock).</summary>
        protected virtual void InMemoryNodeWriteStarted(RequestContext context, NodeAttributeHandle nodeHandle, Node node, DataValue value) { }

        /// <summary>Called before an in-memory node is read.</summary>
        protected virtual void InMemoryNodeReadStarted(RequestContext context, NodeAttributeHandle nodeHandle, Node node) { }

        private bool IsValueOfType(VariableNode variable, Variant value)
        {
            // Null values, variables without a data type, and BaseDataType variables accept any
            // value.
            if (value.IsNull || NodeId.IsNull(variable.DataType) || variable.DataType == DataTypeIds.BaseDataType) return true;
            // Only built-in data types in namespace 0 with small numeric ids are checked.
            // Structured, custom and string-id types accept anything.
            if (variable.DataType.NamespaceIndex != 0 || !(variable.DataType.Identifier is uint id) || id > 25) return true;
            BuiltInType expected = (BuiltInType)id;
            // The abstract numeric and enumeration types accept any value. Every other type needs
            // an exact built-in match, so an Int32 variable rejects an Int16 value.
            if (expected == BuiltInType.Number || expected == BuiltInType.Integer || expected == BuiltInType.UInteger || expected == BuiltInType.Enumeration) return true;
            return value.TypeInfo.BuiltInType == expected;
        }

        /// <summary>Completes the writes that Write(...) left pending; the base answers them as unknown nodes.</summary>
        protected virtual void Write(RequestContext context, TransactionHandle transaction, IList<NodeAttributeOperationHandle> operationHandles, IList<WriteValue> settings)
        {
            // Each operation left pending by Write is completed through the transaction's
            // callback. This base version reports BadNodeIdUnknown for all of them.
            for (int ii = 0; ii < operationHandles.Count; ii++)
            {
                ((WriteCompleteEventHandler)transaction.Callback)(operationHandles[ii], transaction.CallbackData, StatusCodes.BadNodeIdUnknown, false);
            }
        }
        #endregion

        #region IMethodManager
        public virtual StatusCode BeginCallTransaction(RequestContext context, uint totalItemCountHint, Delegate callback, object callbackData, out TransactionHandle handle)
        {
            // The callback is converted to a CallCompleteEventHandler once, here. The item count
            // is only stored as a hint, and the call always succeeds.
            handle = new TransactionHandle(context, TransactionType.Unknown, CallbackTypes.As<CallCompleteEventHandler>(callback), callbackData) { ExpectedItemCount = totalItemCountHint };
            return StatusCodes.Good;
        }

        /// <summary>Calls the method through the handle's dispatcher and reports the result at once.</summary>
        public virtual StatusCode BeginCall(MethodOperationHandle operationHandle, IList<Variant> inputArguments)
        {
            // A null operation throws. Every other failure is placed in the result, and the method
            // returns Good.
            if (operationHandle == null) throw new ArgumentNullException(nameof(operationHandle));
            TransactionHandle transaction = operationHandle.Transaction;
            MethodHandle method = operationHandle.MethodHandle;
            CallMethodResult result = new CallMethodResult
            {
                InputArgumentResults = new StatusCodeCollection(),
                InputArgumentDiagnosticInfos = new DiagnosticInfoCollection(),
                OutputArguments = new VariantCollection()
            };

            // Access is checked only when the method has a browse handle with an access manager.
            if (method.BrowseHandle != null && method.BrowseHandle.UserAccessManager != null && !method.BrowseHandle.UserAccessManager.HasAccess(transaction.Context, method))
            {
                result.StatusCode = StatusCodes.BadUserAccessDenied;
            }
            else if (method.Dispatcher == null)
            {
                result.StatusCode = StatusCodes.BadNotImplemented;
            }
            else
            {
                // The method node from the handle's UserData is used to find the declared
                // arguments. Without it, no counts are checked.
                Node methodNode = method.BrowseHandle?.UserData as Node;
                List<Argument> inputs = GetArguments(methodNode, BrowseNames.InputArguments);
                List<Argument> outputs = GetArguments(methodNode, BrowseNames.OutputArguments);
                IList<Variant> arguments = inputArguments ?? new List<Variant>();
                // Counts are checked only when an InputArguments list was found. Example: two
                // declared inputs with one argument passed gives BadArgumentsMissing, and the
                // dispatcher is not called.
                if (inputs != null && arguments.Count < inputs.Count)
                {
                    result.StatusCode = StatusCodes.BadArgumentsMissing;
                }
                else if (inputs != null && arguments.Count > inputs.Count)
                {
                    result.StatusCode = StatusCodes.BadTooManyArguments;
                }
                else
                {
                    List<StatusCode> inputResults = new List<StatusCode>();
                    // Every input starts as Good. The dispatcher may set individual entries to
                    // bad.
                    for (int ii = 0; ii < arguments.Count; ii++) inputResults.Add(StatusCodes.Good);
                    List<Variant> outputArguments = new List<Variant>();
                    // One Null output slot is prepared for each declared output, and the
                    // dispatcher fills them in place.
                    for (int ii = 0; ii < (outputs?.Count ?? 0); ii++) outputArguments.Add(Variant.Null);
                    try
                    {
                        result.StatusCode = method.Dispatcher(transaction.Context, method, arguments, inputResults, outputArguments);
                    }
                    catch (Exception e)
                    {
                        // An exception from the dispatcher becomes the call's status. Outputs
                        // filled before the exception are still returned.
                        result.StatusCode = new StatusCode(e);
                    }
                    // Per-argument results are returned only when at least one is bad. Otherwise
                    // the list stays empty.
                    if (inputResults.Any(r => r.IsBad())) result.InputArgumentResults.AddRange(inputResults);
                    result.OutputArguments.AddRange(outputArguments);
                }
            }

            ((CallCompleteEventHandler)transaction.Callback)(operationHandle, transaction.CallbackData, result, false);
            // The callback has already been invoked at this point, so the call is complete when
            // this returns.
            return StatusCodes.Good;
        }

        /// <summary>
        /// The argument list is read from a forward HasProperty child variable whose browse name
        /// matches. Array elements may be Argument objects or ExtensionObjects with an Argument
        /// body, and all other elements are dropped.
        /// </summary>
        private List<Argument> GetArguments(Node methodNode, string browseName)
        {
            if (methodNode == null) return null;
            lock (m_lock)
            {
                foreach (ReferenceNode reference in methodNode.References)
                {
                    if (reference.IsInverse || reference.ReferenceTypeId != ReferenceTypeIds.HasProperty) continue;
                    NodeId id = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                    if (id != null && m_nodes.TryGetValue(id, out Node property) && property.BrowseName?.Name == browseName && property is VariableNode variable)
                    {
                        object value = variable.Value.Value;
                        // A value that is not an array gives null, which skips the count checks.
                        // An empty array gives an empty list, which requires exactly zero
                        // arguments.
                        if (value is Array array)
                        {
                            return array.Cast<object>().Select(o => o as Argument ?? (o as ExtensionObject)?.Body as Argument).Where(a => a != null).ToList();
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Nothing remains to finish here, because BeginCall completes each call before it returns.
        /// </summary>
        public virtual void FinishCallTransaction(TransactionHandle transaction) { }
        #endregion

        #region IUserAccessManager
        public virtual bool HasAccess(RequestContext context, BrowseHandle nodeHandle)
        {
            Node node = nodeHandle?.UserData as Node;
            // Access is granted when the handle carries no stored node, the node has no
            // permissions, there is no context, or the request runs as the server itself.
            if (node == null || node.Permissions == null || context == null || context.IsDefaultServerContext) return true;
            // Browsing is checked against the caller's scope ids and security mode.
            return node.Permissions.HasAccess(PermissionType.Browse, context.ScopeIds, context.SecurityMode);
        }

        public virtual bool HasAccess(RequestContext context, NodeAttributeHandle nodeHandle, UserAccessMask accessMasks)
        {
            Node node = nodeHandle?.BrowseHandle?.UserData as Node;
            if (node == null || node.Permissions == null || context == null || context.IsDefaultServerContext) return true;
            // The UserAccessMask bits are cast directly to PermissionType, so the two enums must
            // share bit values for the check to test the intended rights.
            return node.Permissions.HasAccess((PermissionType)accessMasks, context.ScopeIds, context.SecurityMode);
        }

        public virtual bool HasAccess(RequestContext context, HistoryDataHandle nodeHandle, UserAccessMask accessMasks)
        {
            Node node = nodeHandle?.BrowseHandle?.UserData as Node;
            if (node == null || node.Permissions == null || context == null || context.IsDefaultServerContext) return true;
            // History data access uses the same rule and the same mask cast as attribute access.
            return node.Permissions.HasAccess((PermissionType)accessMasks, context.ScopeIds, context.SecurityMode);
        }

        public virtual bool HasAccess(RequestContext context, HistoryEventHandle nodeHandle, UserAccessMask accessMasks)
        {
            Node node = nodeHandle?.BrowseHandle?.UserData as Node;
            if (node == null || node.Permissions == null || context == null || context.IsDefaultServerContext) return true;
            // History event access follows the same rule as history data.
            return node.Permissions.HasAccess((PermissionType)accessMasks, context.ScopeIds, context.SecurityMode);
        }

        public virtual bool HasAccess(RequestContext context, MethodHandle methodHandle)
        {
            Node node = methodHandle?.BrowseHandle?.UserData as Node;
            if (node == null || node.Permissions == null || context == null || context.IsDefaultServerContext) return true;
            // Method handles are checked for the Call permission of the method node.
            return node.Permissions.HasAccess(PermissionType.Call, context.ScopeIds, context.SecurityMode);
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because all cleanup has already run.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once.
            if (m_disposed) return;
            m_disposed = true;
            // Only the sampling manager is released, and only on explicit disposal.
            if (disposing) m_samplingManager?.Dispose();
        }
        #endregion
    }
}
