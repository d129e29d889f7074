using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A type used to map references between nodes managed by different node managers.
    /// </summary>    
    public class CrossReferenceManager
    {
        #region Public Methods

        /// <summary>
        /// Initalizes the instance.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="nodeManager">The node manager.</param>
        public CrossReferenceManager(ServerManager server, INodeManager nodeManager)
        {
            m_server = server;
            m_nodeManager = nodeManager;
        }

        /// <summary>
        /// Adds the reference to the cross reference table.
        /// The root notification manager will call the OnCrossReferenceAdded method
        /// for each target node managed by the specified node manager.
        /// </summary>
        /// <param name="sourceNodeId">The source node id.</param>
        /// <param name="manager">The manager.</param>
        public void AddCrossReference(NodeId sourceNodeId, INodeManager manager)
        {
            if (NodeId.IsNull(sourceNodeId)) throw new ArgumentNullException("sourceNodeId");
            if (manager == null) throw new ArgumentNullException("manager");

            lock (m_lock)
            {
                // The table is created on first use, so it stays null until a reference is added.
                if (m_outgoing == null)
                {
                	m_outgoing = new Dictionary<NodeId, List<INodeManager>>();
                }

                List<INodeManager> managers = null;

                if (!m_outgoing.TryGetValue(sourceNodeId, out managers))
                {
                    m_outgoing[sourceNodeId] = managers = new List<INodeManager>();
                }
                
                // Duplicates are kept, so adding the same manager twice needs two removals before
                // the source entry is dropped.
                managers.Add(manager);
            }   
        }

        /// <summary>
        /// Removes the reference.
        /// </summary>
        /// <param name="sourceNodeId">The source node id.</param>
        /// <param name="manager">The manager.</param>
        public void RemoveCrossReference(NodeId sourceNodeId, INodeManager manager)
        {
            if (NodeId.IsNull(sourceNodeId)) throw new ArgumentNullException("sourceNodeId");
            if (manager == null) throw new ArgumentNullException("manager");

            lock (m_lock)
            {
                if (m_outgoing != null)
                {
                    List<INodeManager> managers = null;

                    if (m_outgoing.TryGetValue(sourceNodeId, out managers))
                    {
                        // Only one instance of the manager is removed, and an empty list removes
                        // the key so that lookups return null.
                        managers.Remove(manager);

                        if (managers.Count == 0)
                        {
                            m_outgoing.Remove(sourceNodeId);
                        }
                    }
                }
            }    
        }

        /// <summary>
        /// Adds the incoming reference to the target node.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="references">The references.</param>
        public void AddIncomingReferences(BrowseHandle target, IList<ReferenceNode> references)
        {
            foreach (ReferenceNode reference in references)
            {
                // The reference's target is used as the source key, because from this node's point
                // of view the reference is incoming.
                NodeId sourceId = (NodeId)reference.TargetId;

                bool mapped = false;
                
                lock (m_lock)
                {
                    if (m_incoming == null)
                    {
                        m_incoming = new Dictionary<NodeId, List<ReferenceNode>>();
                    }

                    List<ReferenceNode> targets = null;

                    if (!m_incoming.TryGetValue(sourceId, out targets))
                    {
                        m_incoming[sourceId] = targets = new List<ReferenceNode>();
                        mapped = true;
                    }

                    // Each stored entry is reversed, pointing from the external source back to the
                    // local target, with IsInverse flipped.
                    targets.Add(
                        new ReferenceNode()
                        {
                            ReferenceTypeId = reference.ReferenceTypeId,
                            IsInverse = !reference.IsInverse,
                            TargetId = target.NodeId,
                            UserData = target
                        });
                }

                // only need to register the source when the first mapping is added.
                if (mapped)
                {
                    m_server.RootNodeManager.AddCrossReference(sourceId, m_nodeManager);
                }
            }
        }

        /// <summary>
        /// Removes the incoming references.
        /// </summary>
        /// <param name="targetId">The target id.</param>
        /// <param name="sourceId">The source id.</param>
        public void RemoveIncomingReferences(NodeId targetId, NodeId sourceId)
        {
            bool unmapped = false;

            lock (m_lock)
            {
		        if (m_incoming == null)
		        {
                    return;
                }

                List<ReferenceNode> references = null;

                if (!m_incoming.TryGetValue(sourceId, out references))
                {
		            return;
		        }

                // Every entry that points at targetId is removed, not only the first one.
                List<ReferenceNode> keepers = new List<ReferenceNode>();
    
                for (int ii = 0; ii < references.Count; ii++)
			    {
                    if (references[ii].TargetId == targetId)
                    {
                        unmapped = true;
                        continue;
                    }

                    keepers.Add(references[ii]);
			    }
                
                if (keepers.Count > 0)
                {
                    m_incoming[sourceId] = keepers;
                }
                else
                {
		            m_incoming.Remove(sourceId);
                }

                // The root manager is told only when this call removed the last entry for the
                // source.
                unmapped = unmapped && keepers.Count == 0;
	        }

	        // only remove the mapping when there are 
            // no references left.
	        if (unmapped)
	        {
		        m_server.RootNodeManager.RemoveCrossReference(sourceId, m_nodeManager);
	        }
        }

        /// <summary>
        /// Returns a copy of the cross references managed for the specified node manager.
        /// </summary>
        /// <param name="sourceNodeId">The source node id.</param>
        /// <returns></returns>
        public List<INodeManager> GetOutgoingReferences(NodeId sourceNodeId)
        {
            lock (m_lock)
            {
                if (m_outgoing != null)
                {
                    List<INodeManager> managers = null;

                    if (m_outgoing.TryGetValue(sourceNodeId, out managers))
                    {
                        // A copy is returned so that callers can iterate over it while other
                        // threads add or remove managers.
                        return new List<INodeManager>(managers);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the incoming references for the specified source node.
        /// </summary>
        /// <param name="sourceNodeId">The source node id.</param>
        /// <returns></returns>
        public List<ReferenceNode> GetIncomingReferences(NodeId sourceNodeId)
        {
            lock (m_lock)
            {
                if (m_incoming != null)
                {
                    List<ReferenceNode> targetIds = null;

                    if (m_incoming.TryGetValue(sourceNodeId, out targetIds))
                    {
                        // A copy is returned so that callers can iterate over it while other
                        // threads add or remove references.
                        return new List<ReferenceNode>(targetIds);
                    }
                }
            }
            
            return null;
        }

        #endregion

        #region Private Members

        private ServerManager m_server;
        private INodeManager m_nodeManager;
        private Dictionary<NodeId,List<INodeManager>> m_outgoing;
	    private Dictionary<NodeId,List<ReferenceNode>> m_incoming;
        private object m_lock = new object();
        #endregion
    }
}
