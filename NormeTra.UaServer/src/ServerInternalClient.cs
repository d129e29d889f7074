/*
 * Lets server code read, write, browse, translate paths, call methods and manage monitored items
 * in its own address space, going through the node, I/O, method and event managers. Each batch
 * resolves handles through the RootNodeManager, opens one transaction per manager, begins every
 * operation, finishes the transactions and blocks on an AsyncRequestData until all callbacks
 * arrive or the context deadline passes. Callbacks store results by operation index and count
 * OperationCount down under a lock, setting the event on the last one. Created monitored items are
 * kept by id in m_monitoredItems, which modify, delete and SetMonitoringMode look up.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using NormeTra.UaBase;

#pragma warning disable 1591

namespace NormeTra.UaServer
{
	/// <summary>
	/// Provides methods to allow an application to access it's own address space.
	/// </summary>
	public partial class ServerInternalClient
	{
		#region Public Methods

		/// <summary>
		/// Initializes the object with its default attribute values.
		/// </summary>
		public ServerInternalClient(ServerManager server)
		{
			// Every request path below resolves its handles through m_server.RootNodeManager, and
			// server.Application is read two lines down, so a null server makes construction
			// throw.
			m_server = server;
			// Holds the data and event monitored items this instance created, keyed by
			// MonitoredItemId. Only the create and delete completion callbacks change it, and they
			// do so under m_lock; modify, delete and SetMonitoringMode only find ids that are
			// present here.
			m_monitoredItems = new Dictionary<uint,MonitoringData>();
			// Supplies the queue size bounds applied when full data and full event monitored items
			// are created; fast items never consult it.
			m_limits = new SubscriptionLimits(server.Application);
		}
		#endregion

		#region NodeManagement Service Methods

		/// <summary>
		/// Gets the node metadata for a given node.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="nodeId">The node id.</param>
		/// <param name="fieldsToReturn">The fields to return.</param>
		/// <param name="nodeClassFilter">The node class filter.</param>
		/// <returns>The handle.</returns>
		public NodeMetadata GetNodeMetadata(RequestContext context, NodeId nodeId, NodeMetadataMask fieldsToReturn, NodeClass nodeClassFilter)
		{
			BrowseHandle browseHandle = null;

			// A null view is passed, so the node is resolved outside any view. A bad status makes
			// this overload return null rather than throw, the same result a caller gets for a
			// denied or filtered node.
			StatusCode result = m_server.RootNodeManager.GetBrowseHandle(context, null, nodeId, out browseHandle);

			if (StatusCode.IsBad(result))
			{
				return null;
			}

			// Delegates to the BrowseHandle overload, which does the access check, the attribute
			// reads, the class filter and the type definition lookup.
			return GetNodeMetadata(context, browseHandle, fieldsToReturn, nodeClassFilter);
		}

		/// <summary>
		/// Gets the node metadata for a given node.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="nodeHandle">The node id.</param>
		/// <param name="fieldsToReturn">The fields to return.</param>
		/// <param name="nodeClassFilter">The node class filter.</param>
		/// <returns>The handle.</returns>
		public NodeMetadata GetNodeMetadata(RequestContext context, NodeAttributeHandle nodeHandle, NodeMetadataMask fieldsToReturn, NodeClass nodeClassFilter)
		{
			// A NodeAttributeHandle may already carry its BrowseHandle. Only when it is null is
			// the node resolved again by NodeId, which saves a second lookup for callers that
			// already hold a handle.
			BrowseHandle browseHandle = nodeHandle.BrowseHandle;

			if (browseHandle == null && StatusCode.IsBad(m_server.RootNodeManager.GetBrowseHandle(context, null, nodeHandle.NodeId, out browseHandle)))
			{
				return null;
			}

			return GetNodeMetadata(context, browseHandle, fieldsToReturn, nodeClassFilter);
		}

		/// <summary>
		/// Gets the node metadata for a given node.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="browseHandle">The node handle.</param>
		/// <param name="fieldsToReturn">The fields to return.</param>
		/// <param name="nodeClassFilter">The node class filter.</param>
		/// <returns>The metadata or null if does not exist</returns>
		public NodeMetadata GetNodeMetadata(RequestContext context, BrowseHandle browseHandle, NodeMetadataMask fieldsToReturn, NodeClass nodeClassFilter)
		{
			// check if nodemanager supports GetNodeMetadata.
			if (browseHandle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.GetNodeMetadata) != 0)
			{
				// An advanced manager that flags GetNodeMetadata answers directly and its result,
				// null or not, is returned as is. This return comes before the UserAccessManager
				// check below, so that check runs only on the generic path.
				return manager.GetNodeMetadata(context, browseHandle, fieldsToReturn, nodeClassFilter);
			}

			// check for access.
			if (browseHandle.UserAccessManager != null && !browseHandle.UserAccessManager.HasAccess(context, browseHandle))
			{
				// A denied access check looks the same to the caller as a missing node or a failed
				// class filter: all of them return null.
				return null;
			}

			// All reads and the browse below use the handle's NodeId, not the id the caller first
			// passed.
			NodeId nodeId = browseHandle.NodeId;

			// build list of attributes to read.
			List<ReadValueId> nodesToRead = new List<ReadValueId>();

			// NodeClass is read whenever a class filter is given, even if the caller did not ask
			// for it in fieldsToReturn, because the filter test after the reads needs the class.
			if (nodeClassFilter != NodeClass.Unspecified || (fieldsToReturn & NodeMetadataMask.NodeClass) != 0)
			{
				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.NodeClass });
			}

			// Each requested mask bit adds one ReadValueId; the order of additions fixes the order
			// of the values returned by Read.
			if ((fieldsToReturn & NodeMetadataMask.BrowseName) != 0)
			{
				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.BrowseName });
			}

			if ((fieldsToReturn & NodeMetadataMask.DisplayName) != 0)
			{
				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.DisplayName });
			}

			if ((fieldsToReturn & NodeMetadataMask.DataType) != 0)
			{
				// One DataType bit pulls in ValueRank and ArrayDimensions as well, so a mask with
				// only DataType set produces three reads and fills three metadata fields.
				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.DataType });
				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.ValueRank });
				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.ArrayDimensions });
			}

			// read attributes.
			List<DataValue> values = Read(context, TimestampsToReturn.Neither, nodesToRead);

			// convert values to meta-data.
			NodeMetadata metadata = new NodeMetadata();

			// Read returns values in the same order as nodesToRead, so each value is matched to
			// its request by position, and the request's AttributeId decides which metadata field
			// it fills. If no mask bit is set and no filter is given, the list is empty and no
			// field is filled.
			for (int ii = 0; ii < values.Count; ii++)
			{
				switch (nodesToRead[ii].AttributeId)
				{
					// Each GetValue call supplies its own fallback: 0 for NodeClass,
					// ValueRanks.Scalar for ValueRank and null for the reference-typed fields.
					// NodeClass is read as an int and cast, so any integer the attribute holds
					// passes through to the filter test.
					case Attributes.NodeClass: { metadata.NodeClass = (NodeClass)values[ii].GetValue<int>(0); break; }
					case Attributes.BrowseName: { metadata.BrowseName = values[ii].GetValue<QualifiedName>(null); break; }
					case Attributes.DisplayName: { metadata.DisplayName = values[ii].GetValue<LocalizedText>(null); break; }
					case Attributes.DataType: { metadata.DataTypeId = values[ii].GetValue<NodeId>(null); break; }
					case Attributes.ValueRank: { metadata.ValueRank = values[ii].GetValue<int>(ValueRanks.Scalar); break; }
					case Attributes.ArrayDimensions: { metadata.ArrayDimensions = values[ii].GetValue<uint[]>(null); break; }
				}
			}

			// check node class filter.
			if (nodeClassFilter != NodeClass.Unspecified && (metadata.NodeClass & nodeClassFilter) == 0)
			{
				// The class filter is a bit mask tested with AND. For a node read as Variable and
				// a filter of Object|Variable the result is nonzero and the node passes; with a
				// filter of Object alone it is zero and null is returned. Unspecified skips the
				// test entirely.
				return null;
			}

			// look up type definition.
			if ((fieldsToReturn & NodeMetadataMask.TypeDefinition) != 0)
			{
				// Type definition lookup browses forward HasTypeDefinition references only,
				// without subtypes, and asks for no extra result fields or class filtering; only
				// the target NodeId is used.
				BrowseDescription description = new BrowseDescription();

				description.NodeId = nodeId;
				description.BrowseDirection = BrowseDirection.Forward;
				description.ReferenceTypeId = ReferenceTypeIds.HasTypeDefinition;
				description.IncludeSubtypes = false;
				description.ResultMask = (uint)0;
				description.NodeClassMask = (uint)0;

				List<ReferenceDescription> references = new List<ReferenceDescription>();

				ContinuationPoint continuationPoint = null;

				// maxReferencesPerNode 0 is passed straight to the node manager, and a null node
				// manager makes Browse use the one attached to the node's BrowseHandle. A bad
				// browse status leaves TypeDefinitionId unset rather than failing the whole call.
				if (Browse(context, null, 0, description, null, references, out continuationPoint).IsGood())
				{
					if (continuationPoint != null)
					{
						// Only the first page is used, so a returned continuation point is
						// released at once instead of being followed with BrowseNext.
						ReleaseContinuationPoint(context, continuationPoint);
					}

					if (references.Count > 0)
					{
						// Only the first HasTypeDefinition target is kept. ToNodeId converts the
						// ExpandedNodeId using the context's NamespaceUris table.
						metadata.TypeDefinitionId = references[0].NodeId.ToNodeId(context.NamespaceUris);
					}
				}
			}

			// return meta-data.
			return metadata;
		}
		#endregion

		#region GetReferenceDescription

		/// <summary>
		/// Gets the reference description for a browse path perhaps not yet translated.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id.</param>
		/// <param name="referenceTypeId">The reference type id.</param>
		/// <param name="isForward">if set to <c>true</c> [is forward].</param>
		/// <param name="resultMask">The result mask.</param>
		/// <param name="nodeClassMask">The node class mask.</param>
		/// <returns>The description.</returns>
		public ReferenceDescription GetReferenceDescription(RequestContext context, ExpandedNodeId nodeId, NodeId referenceTypeId, bool isForward, uint resultMask, uint nodeClassMask)
		{
			// Starts from the three fields the caller supplied; the metadata lookup below may add
			// class, browse name, display name and type definition.
			ReferenceDescription reference = new ReferenceDescription();

			reference.ReferenceTypeId = referenceTypeId;
			reference.IsForward = isForward;
			reference.NodeId = nodeId;

			// Absolute ids are returned with only the supplied fields, because the lookup below
			// casts nodeId to a local NodeId.
			if (nodeId.IsAbsolute)
			{
				return reference;
			}

			// node class, browse name, display name or type definition requested.
			if (nodeClassMask != 0 || (resultMask & 60u) != 0)
			{
				// resultMask and nodeClassMask are cast straight to NodeMetadataMask and
				// NodeClass, so their bit layouts are used as they are. 60u is 4+8+16+32, so bits
				// 2 to 5 of resultMask, or any class mask, decide whether a lookup happens at all.
				// A node that fails the class filter or the access check gives null metadata and
				// keeps only the supplied fields.
				NodeMetadata metadata = GetNodeMetadata(context, (NodeId)nodeId, (NodeMetadataMask)resultMask, (NodeClass)nodeClassMask);

				if (metadata != null)
				{
					reference.NodeClass = metadata.NodeClass;
					reference.BrowseName = metadata.BrowseName;
					reference.DisplayName = metadata.DisplayName;
					reference.TypeDefinition = metadata.TypeDefinitionId;
				}
			}

			return reference;
		}
		#endregion

		#region GetNodeAttributes

		/// <summary>
		/// Gets the attributes for the node.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id for which the attributes are required.</param>
		/// <param name="expectedNodeClass">The node class.</param>
		/// <returns>The node object with all of its attributes.</returns>
		public Node GetNodeAttributes(RequestContext context, NodeId nodeId, NodeClass expectedNodeClass)
		{
			// check for instance nodes.
			BrowseHandle browseHandle = null;

			// Same null-view resolution as GetNodeMetadata, but here the access check runs before
			// the advanced-manager shortcut, so an advanced manager only sees nodes the caller may
			// access.
			StatusCode result = m_server.RootNodeManager.GetBrowseHandle(context, null, nodeId, out browseHandle);

			if (StatusCode.IsBad(result))
			{
				return null;
			}

			// check for access.
			if (browseHandle.UserAccessManager != null && !browseHandle.UserAccessManager.HasAccess(context, browseHandle))
			{
				return null;
			}

			// check if nodemanager supports GetNodeAttributes.
			if (browseHandle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.GetNodeAttributes) != 0)
			{
				// An advanced manager flagging GetNodeAttributes returns its own Node for
				// expectedNodeClass, and none of the reads or browses below run.
				return manager.GetNodeAttributes(context, browseHandle, expectedNodeClass);
			}

			List<ReadValueId> nodesToRead = new List<ReadValueId>();
			// NodeClass is requested first so values[0] is the class that picks the concrete Node
			// type below; the loop that follows has to skip it to avoid reading it twice.
			nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = Attributes.NodeClass });

			// Requests every attribute id from Attributes.NodeId up to but not including 27,
			// skipping NodeClass, already first, and Value. Any of them that come back with a bad
			// status are left out when the node is filled in below.
			for (uint ii = Attributes.NodeId; ii < 27; ii++)
			{
				if (ii == Attributes.NodeClass || ii == Attributes.Value)
				{
					continue;
				}

				nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = ii });
			}

			List<DataValue> values = Read(context, TimestampsToReturn.Neither, nodesToRead);

			// check node class.
			NodeClass nodeClass = values[0].GetValue<NodeClass>(0);

			// Same bit-mask test as GetNodeMetadata; an expectedNodeClass of Unspecified accepts
			// any class.
			if (expectedNodeClass != NodeClass.Unspecified && (nodeClass & expectedNodeClass) == 0)
			{
				return null;
			}

			// create node.
			Node node = null;

			// Picks the concrete Node type from the class read above. A class outside the eight
			// listed, including the 0 fallback from a failed NodeClass read, returns null.
			switch (nodeClass)
			{
				case NodeClass.Object: { node = new ObjectNode(); break; }
				case NodeClass.Variable: { node = new VariableNode(); break; }
				case NodeClass.Method: { node = new MethodNode(); break; }
				case NodeClass.View: { node = new ViewNode(); break; }
				case NodeClass.ObjectType: { node = new ObjectTypeNode(); break; }
				case NodeClass.VariableType: { node = new VariableTypeNode(); break; }
				case NodeClass.DataType: { node = new DataTypeNode(); break; }
				case NodeClass.ReferenceType: { node = new ReferenceTypeNode(); break; }
				default: { return null; }
			}

			node.NodeClass = nodeClass;

			// Starts at 1 to skip the NodeClass entry already applied. Each value with a good
			// status is written through Node.Write using its request's AttributeId; bad ones leave
			// that attribute as the new node object had it.
			for (int ii = 1; ii < nodesToRead.Count; ii++)
			{
				if (StatusCode.IsGood(values[ii].StatusCode))
				{
					node.Write(nodesToRead[ii].AttributeId, values[ii].Value);
				}
			}

			// construct browse description.
			BrowseDescription description = new BrowseDescription();

			// This one description is reused for every browse below, changing only ReferenceTypeId
			// and, for type nodes, the direction.
			description.NodeId = nodeId;
			description.BrowseDirection = BrowseDirection.Forward;
			description.IncludeSubtypes = false;
			description.ResultMask = (uint)0;
			description.NodeClassMask = (uint)0;

			// read type definition for instance nodes.
			List<ReferenceDescription> references = null;

			// Instance nodes get a type definition and a modelling rule, each taken from the first
			// forward target of its browse. A failed browse leaves the matching property unset and
			// does not stop the method.
			if (node is InstanceNode instance)
			{
				description.ReferenceTypeId = ReferenceTypeIds.HasTypeDefinition;

				references = new List<ReferenceDescription>();

				ContinuationPoint continuationPoint = null;

				// maxReferencesPerNode 0 and a null manager again, so the node's own manager
				// answers; result overwrites the earlier resolution status, which is no longer
				// needed.
				result = Browse(context, null, 0, description, null, references, out continuationPoint);

				if (result.IsGood())
				{
					if (continuationPoint != null)
					{
						ReleaseContinuationPoint(context, continuationPoint);
					}

					if (references.Count > 0)
					{
						instance.TypeDefinitionId = references[0].NodeId.ToNodeId(context.NamespaceUris);
					}
				}

				// Only the reference type changes; the direction is still Forward from above.
				description.ReferenceTypeId = ReferenceTypeIds.HasModellingRule;

				// A fresh list, so the modelling rule target is not confused with the type
				// definition target that would still be at index 0.
				references = new List<ReferenceDescription>();

				result = Browse(context, null, 0, description, null, references, out continuationPoint);

				if (result.IsGood())
				{
					if (continuationPoint != null)
					{
						ReleaseContinuationPoint(context, continuationPoint);
					}

					if (references.Count > 0)
					{
						instance.ModellingRuleId = references[0].NodeId.ToNodeId(context.NamespaceUris);
					}
				}
			}

			// read supertype for type nodes.
			if (node is TypeNode type)
			{
				// Type nodes find their supertype by following HasSubtype in the inverse
				// direction, from the subtype to its parent; the first target becomes SuperTypeId.
				description.ReferenceTypeId = ReferenceTypeIds.HasSubtype;
				description.BrowseDirection = BrowseDirection.Inverse;

				references = new List<ReferenceDescription>();

				ContinuationPoint continuationPoint = null;

				result = Browse(context, null, 0, description, null, references, out continuationPoint);

				if (result.IsGood())
				{
					if (continuationPoint != null)
					{
						ReleaseContinuationPoint(context, continuationPoint);
					}

					if (references.Count > 0)
					{
						type.SuperTypeId = references[0].NodeId.ToNodeId(context.NamespaceUris);
					}
				}
			}

			// return node.
			return node;
		}
		#endregion

		#region ReadAttribute

		/// <summary>
		/// Reads the value of a local attribute.
		/// </summary>
		/// <typeparam name="T">The expected datatype.</typeparam>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id.</param>
		/// <param name="attributeId">The attribute id.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The value.</returns>
		public T ReadAttribute<T>(RequestContext context, NodeId nodeId, uint attributeId, T defaultValue)
		{
			NodeAttributeHandle handle = null;

			// The node is resolved for this particular attribute. Any bad status from that
			// resolution returns defaultValue without trying the generic read.
			StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodeId, attributeId, out handle);

			if (StatusCode.IsBad(result))
			{
				return defaultValue;
			}

			// use optimized implementation if possible.
			if (handle.NodeManager is IAdvancedNodeManager manager1 && (manager1.SupportedMethods & AdvancedNodeManagerMethods.ReadAttribute) != 0)
			{
				// A null DataValue from the advanced manager falls through to the generic Read
				// below, so an advanced manager can decline individual reads. A non-null value is
				// converted and returned even when its status is bad.
				DataValue dataValue = manager1.ReadAttribute(context, handle);

				if (dataValue != null)
				{
					return dataValue.GetValue<T>(defaultValue);
				}
			}

			// read value using normal services.
			List<ReadValueId> nodesToRead = new List<ReadValueId>();
			// The generic path reads a single item with no timestamps.
			nodesToRead.Add(new ReadValueId() { NodeId = nodeId, AttributeId = attributeId });

			List<DataValue> values = Read(context, TimestampsToReturn.Neither, nodesToRead);

			// An empty result list or a bad status both yield defaultValue, so callers never see
			// an error status from this method.
			if (values.Count == 0 || values[0].StatusCode.IsBad())
			{
				return defaultValue;
			}

			// A good value still passes through GetValue with defaultValue as its fallback, so the
			// conversion to T is left to GetValue.
			return values[0].GetValue<T>(defaultValue);
		}

		/// <summary>
		/// Reads the value of a local component value.
		/// </summary>
		/// <typeparam name="T">The expected datatype.</typeparam>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id.</param>
		/// <param name="componentName">Name of the component.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The value.</returns>
		public T ReadValue<T>(RequestContext context, NodeId nodeId, QualifiedName componentName, T defaultValue)
		{
			// check for null.
			if (NodeId.IsNull(nodeId) || componentName == null)
			{
				// A null node id or component name returns defaultValue without touching the
				// address space.
				return defaultValue;
			}

			// find the node.
			NodeAttributeHandle handle = null;

			// The parent is resolved for its Value attribute to find the node manager that owns
			// it; the value actually read is the component's, found below.
			StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodeId, Attributes.Value, out handle);

			if (StatusCode.IsBad(result))
			{
				return defaultValue;
			}

			// use optimized implementation if possible.
			if (handle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.ReadValueWithPath) != 0)
			{
				// An advanced manager flagging ReadValueWithPath resolves the component itself and
				// its answer is final, unlike ReadAttribute, where a null result falls back to the
				// generic path.
				return manager.ReadValue<T>(context, handle, componentName, defaultValue);
			}

			// look up sub-nodes of each element.
			RelativePath path = new RelativePath();

			// A one-element path: follow Aggregates references, including their subtypes, forward
			// to a child whose browse name equals componentName.
			path.Elements.Add(new RelativePathElement()
			{
				ReferenceTypeId = ReferenceTypeIds.Aggregates,
				IsInverse = false,
				IncludeSubtypes = true,
				TargetName = componentName
			});

			BrowsePathResult pathResult = new BrowsePathResult();

			// Index 0 starts translation at the first path element; the translate callback appends
			// matching targets into pathResult.Targets.
			result = Translate(context, nodeId, path, 0, pathResult);

			if (result.IsBad())
			{
				return defaultValue;
			}

			// Only a fully resolved local target is accepted: at least one target,
			// RemainingPathIndex equal to Int32.MaxValue, a non-null id, and not absolute, because
			// it is cast to NodeId next. When several targets match, only the first is used.
			if (pathResult.Targets.Count == 0 || pathResult.Targets[0].RemainingPathIndex < Int32.MaxValue || NodeId.IsNull(pathResult.Targets[0].TargetId) || pathResult.Targets[0].TargetId.IsAbsolute)
			{
				return defaultValue;
			}

			// The component's value is read through ReadAttribute, so the advanced and generic
			// read paths both apply to the component as well.
			return ReadAttribute<T>(context, (NodeId)pathResult.Targets[0].TargetId, Attributes.Value, defaultValue);
		}

		/// <summary>
		/// Reads the value of a local component value.
		/// </summary>
		/// <typeparam name="T">The expected datatype.</typeparam>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id.</param>
		/// <param name="browsePath">The browse path.</param>
		/// <param name="defaultValue">The default value.</param>
		/// <returns>The value.</returns>
		public T ReadValue<T>(RequestContext context, NodeId nodeId, QualifiedName[] browsePath, T defaultValue)
		{
			// check for null.
			if (NodeId.IsNull(nodeId) || browsePath == null || browsePath.Length == 0)
			{
				// A null node id, a null path or an empty path returns defaultValue.
				return defaultValue;
			}

			// find the node.
			NodeAttributeHandle handle = null;

			// As in the single-name overload, the parent is resolved only to find its node
			// manager.
			StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodeId, Attributes.Value, out handle);

			if (StatusCode.IsBad(result))
			{
				return defaultValue;
			}

			// use optimized implementation if possible.
			if (handle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.ReadValueWithPath) != 0)
			{
				// The whole browse path is handed to an advanced manager flagging
				// ReadValueWithPath, and its answer is final.
				return manager.ReadValue<T>(context, handle, browsePath, defaultValue);
			}

			// look up sub-nodes of each element.
			RelativePath path = new RelativePath();

			// Each browse name becomes one Aggregates hop, so a path of { a, b } reaches child a
			// of the node and then child b of a.
			for (int ii = 0; ii < browsePath.Length; ii++)
			{
				path.Elements.Add(new RelativePathElement()
				{
					ReferenceTypeId = ReferenceTypeIds.Aggregates,
					IsInverse = false,
					IncludeSubtypes = true,
					TargetName = browsePath[ii]
				});
			}

			BrowsePathResult pathResult = new BrowsePathResult();

			// Translation starts at element 0 of the multi-hop path; a bad status returns
			// defaultValue.
			result = Translate(context, nodeId, path, 0, pathResult);

			if (result.IsBad())
			{
				return defaultValue;
			}

			// Same acceptance rule as the single-name overload: the last hop must be fully
			// resolved to a local, non-null id.
			if (pathResult.Targets.Count == 0 || pathResult.Targets[0].RemainingPathIndex < Int32.MaxValue || NodeId.IsNull(pathResult.Targets[0].TargetId) || pathResult.Targets[0].TargetId.IsAbsolute)
			{
				return defaultValue;
			}

			// The final component is read through ReadAttribute with its fallback rules.
			return ReadAttribute<T>(context, (NodeId)pathResult.Targets[0].TargetId, Attributes.Value, defaultValue);
		}
		#endregion

		#region WriteAttribute

		/// <summary>
		/// Writes the new value for the specified attribute.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id.</param>
		/// <param name="attributeId">The attribute id.</param>
		/// <param name="valueToWrite">The value to write.</param>
		/// <returns>
		/// The status code for the operation.
		/// </returns>
		public StatusCode WriteAttribute(RequestContext context, NodeId nodeId, uint attributeId, Variant valueToWrite)
		{
			NodeAttributeHandle handle = null;

			// A bad resolution status is returned unchanged, so the caller sees why the node or
			// attribute was rejected.
			StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodeId, attributeId, out handle);

			if (StatusCode.IsBad(result))
			{
				return result;
			}

			// use optimized implementation if possible.
			if (handle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.WriteAttribute) != 0)
			{
				// A null StatusCode? from the advanced manager falls through to the generic Write;
				// any non-null value, good or bad, is returned as the final result.
				StatusCode? writeResult = manager.WriteAttribute(context, handle, valueToWrite);

				if (writeResult != null)
				{
					return writeResult.Value;
				}
			}

			// write value using normal services.
			List<WriteValue> nodesToWrite = new List<WriteValue>();
			// The Variant is wrapped in a new DataValue and written as a single item through the
			// batch Write.
			nodesToWrite.Add(new WriteValue() { NodeId = nodeId, AttributeId = attributeId, Value = new DataValue(valueToWrite) });

			List<StatusCode> results = Write(context, nodesToWrite);

			// A null or empty result list becomes BadUnexpectedError, so the method returns a
			// status even then; otherwise the single item's status is returned.
			if (results == null || results.Count == 0)
			{
				return StatusCodes.BadUnexpectedError;
			}

			return results[0];
		}

		/// <summary>
		/// Writes the specified value to the variable with a component name.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id of the variable.</param>
		/// <param name="componentName">The name of the component with the variable.</param>
		/// <param name="valueToWrite">The value to write.</param>
		/// <returns>The status code for the operation.</returns>
		public StatusCode WriteValue(RequestContext context, NodeId nodeId, QualifiedName componentName, Variant valueToWrite)
		{
			// find the node.
			NodeAttributeHandle handle = null;

			// The parent is resolved for its Value attribute to find its node manager; a bad
			// status is returned as is.
			StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodeId, Attributes.Value, out handle);

			if (StatusCode.IsBad(result))
			{
				return result;
			}

			// use optimized implementation if possible.
			if (handle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.WriteValueWithName) != 0)
			{
				// An advanced manager flagging WriteValueWithName writes the named component
				// itself, and its status is final.
				return manager.WriteValue(context, handle, componentName, valueToWrite);
			}

			// look up sub-nodes of each element.
			RelativePath path = new RelativePath();

			// The same one-hop Aggregates path as ReadValue, matching componentName among the
			// node's children.
			path.Elements.Add(new RelativePathElement()
			{
				ReferenceTypeId = ReferenceTypeIds.Aggregates,
				IsInverse = false,
				IncludeSubtypes = true,
				TargetName = componentName
			});

			BrowsePathResult pathResult = new BrowsePathResult();

			// Any translation failure, and any unusable target below, is reported as
			// BadNodeIdUnknown rather than the underlying status.
			result = Translate(context, nodeId, path, 0, pathResult);

			if (result.IsBad())
			{
				return StatusCodes.BadNodeIdUnknown;
			}

			// The target must be fully resolved, non-null and local, because it is cast to NodeId
			// for the write.
			if (pathResult.Targets.Count == 0 || pathResult.Targets[0].RemainingPathIndex < Int32.MaxValue || NodeId.IsNull(pathResult.Targets[0].TargetId) || pathResult.Targets[0].TargetId.IsAbsolute)
			{
				return StatusCodes.BadNodeIdUnknown;
			}

			// Writes through WriteAttribute on the component, so the advanced-manager and generic
			// write paths both apply to it.
			return WriteAttribute(context, (NodeId)pathResult.Targets[0].TargetId, Attributes.Value, valueToWrite);
		}

		/// <summary>
		/// Writes the specified value to the variable with a component name.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="nodeId">The node id of the variable.</param>
		/// <param name="browsePath">The browse path to the component.</param>
		/// <param name="valueToWrite">The value to write.</param>
		/// <returns>The status code for the operation.</returns>
		public StatusCode WriteValue(RequestContext context, NodeId nodeId, QualifiedName[] browsePath, Variant valueToWrite)
		{
			// find the node.
			NodeAttributeHandle handle = null;

			// As in the named overload, the parent is resolved only to reach its node manager.
			StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodeId, Attributes.Value, out handle);

			if (StatusCode.IsBad(result))
			{
				return result;
			}

			// use optimized implementation if possible.
			if (handle.NodeManager is IAdvancedNodeManager manager && (manager.SupportedMethods & AdvancedNodeManagerMethods.WriteValueWithPath) != 0)
			{
				// An advanced manager flagging WriteValueWithPath receives the whole browse path
				// and its status is final.
				return manager.WriteValue(context, handle, browsePath, valueToWrite);
			}

			// look up sub-nodes of each element.
			RelativePath path = new RelativePath();

			// One Aggregates hop per browse name, in order, so the last name identifies the
			// variable written.
			for (int ii = 0; ii < browsePath.Length; ii++)
			{
				path.Elements.Add(new RelativePathElement()
				{
					ReferenceTypeId = ReferenceTypeIds.Aggregates,
					IsInverse = false,
					IncludeSubtypes = true,
					TargetName = browsePath[ii]
				});
			}

			BrowsePathResult pathResult = new BrowsePathResult();

			// A bad translation status is reported as BadNodeIdUnknown.
			result = Translate(context, nodeId, path, 0, pathResult);

			if (result.IsBad())
			{
				return StatusCodes.BadNodeIdUnknown;
			}

			// Same acceptance rule as the read path: first target only, fully resolved and local.
			if (pathResult.Targets.Count == 0 || pathResult.Targets[0].RemainingPathIndex < Int32.MaxValue || NodeId.IsNull(pathResult.Targets[0].TargetId) || pathResult.Targets[0].TargetId.IsAbsolute)
			{
				return StatusCodes.BadNodeIdUnknown;
			}

			// The resolved component is written through WriteAttribute.
			return WriteAttribute(context, (NodeId)pathResult.Targets[0].TargetId, Attributes.Value, valueToWrite);
		}
		#endregion

		#region Browse

		/// <summary>
		/// Browses the references until no more reference descriptions are returned.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="viewToBrowse">The view to browse.</param>
		/// <param name="nodeToBrowse">The nodes to browse.</param>
		/// <returns>References that meet the speciifed criteria.</returns>
		public List<ReferenceDescription> Browse(RequestContext context, ViewHandle viewToBrowse, BrowseDescription nodeToBrowse)
		{
			// Collects every page: one Browse call, then BrowseNext until no continuation point is
			// left.
			List<ReferenceDescription> references = new List<ReferenceDescription>();

			ContinuationPoint continuationPoint = null;

			// maxReferencesPerNode 0 and a null node manager are passed, so the node's own manager
			// decides page size. A bad first status returns the list as it stands, which is empty
			// here.
			StatusCode result = Browse(context, viewToBrowse, 0, nodeToBrowse, null, references, out continuationPoint);

			if (result.IsBad())
			{
				return references;
			}

			while (continuationPoint != null)
			{
				ContinuationPoint revisedContinuationPoint = null;

				// Each BrowseNext appends to the same list. On a bad status the references
				// gathered from earlier pages are returned, with no error passed to the caller.
				result = BrowseNext(context, continuationPoint, references, out revisedContinuationPoint);

				if (result.IsBad())
				{
					return references;
				}

				continuationPoint = revisedContinuationPoint;
			}

			return references;
		}

		/// <summary>
		/// Browses the references according to a description.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="viewHandle">The view to browse.</param>
		/// <param name="maxReferencesPerNode">The max references to return.</param>
		/// <param name="nodeToBrowse">The node to browse.</param>
		/// <param name="nodeManager">The node manager to use.</param>
		/// <param name="references">The references.</param>
		/// <param name="continuationPoint">The continuation point.</param>
		/// <returns>Any error.</returns>
		public StatusCode Browse(
			RequestContext context,
			ViewHandle viewHandle,
			uint maxReferencesPerNode,
			BrowseDescription nodeToBrowse,
			INodeManager nodeManager,
			List<ReferenceDescription> references,
			out ContinuationPoint continuationPoint)
		{
			// Assigned before anything else so every return path has the out parameter set; it
			// stays null on every failure.
			continuationPoint = null;

			BrowseAsyncRequestData requestData = new BrowseAsyncRequestData();
			requestData.Context = context;
			requestData.References = references;
			// A single operation: the completion callback's OperationComplete brings this to 0 and
			// signals the event.
			requestData.OperationCount = 1;
			using (requestData)
			{
				BrowseHandle browseHandle = null;

				// The node is resolved within viewHandle, which may be null; a bad status is
				// returned before any node manager is called.
				StatusCode result = m_server.RootNodeManager.GetBrowseHandle(context, viewHandle, nodeToBrowse.NodeId, out browseHandle);

				if (StatusCode.IsBad(result))
				{
					return result;
				}

				// set up continuation point.
				ContinuationPoint initialContinuationPoint = new ContinuationPoint();

				initialContinuationPoint.NodeManager = nodeManager;
				initialContinuationPoint.ViewToBrowse = viewHandle;
				initialContinuationPoint.NodeToBrowse = browseHandle;
				initialContinuationPoint.Settings = nodeToBrowse;
				initialContinuationPoint.MaxReferencesPerNode = maxReferencesPerNode;
				// Records how many references the caller's list already held before this browse
				// appends to it.
				initialContinuationPoint.StartingReferenceCount = (uint)references.Count;

				BrowseOperationHandle handle = new BrowseOperationHandle(browseHandle, viewHandle);

				if (nodeManager == null)
				{
					// With no manager given, the node's own manager is used and also stored in the
					// continuation point, so BrowseNext later calls the same manager.
					initialContinuationPoint.NodeManager = nodeManager = browseHandle.NodeManager;
				}

				// false asks for a browse rather than a release. OnBrowseComplete receives
				// requestData, whose References is the caller's list, so references land there
				// directly.
				result = nodeManager.BeginBrowse(
					context,
					handle,
					initialContinuationPoint,
					false,
					new BrowseCompletedEventHandler(OnBrowseComplete),
					requestData);

				if (StatusCode.IsBad(result))
				{
					return result;
				}

				bool waitForComplete = false;

				// Checked under the same lock the callback takes. If the callback already ran,
				// OperationCount is 0 and no event is made; otherwise the callback will find the
				// event and set it. Without the lock, a completion between the check and the
				// assignment would never be signalled.
				lock (requestData)
				{
					if (requestData.OperationCount > 0)
					{
						requestData.Event = new ManualResetEvent(false);
						waitForComplete = true;
					}
				}

				// Blocks until the callback sets the event or the context's OperationDeadline
				// passes; a deadline of 0 waits without a limit.
				requestData.WaitForComplete(context, waitForComplete);

				if (requestData.Result.IsBad())
				{
					return requestData.Result;
				}

				// The callback stores the manager's continuation point only on a good result; a
				// null value ends the paging loop in the list-returning Browse.
				continuationPoint = requestData.ContinuationPoint;

				return StatusCodes.Good;
			}
		}

		/// <summary>
		/// Handles the completion of a browse operation.
		/// </summary>
		private void OnBrowseComplete(
			BrowseOperationHandle operationHandle,
			object callbackData,
			BrowseResult browseResult,
			ContinuationPoint continuationPoint,
			bool doNotBlockThread)
		{
			try
			{
				// callbackData is the BrowseAsyncRequestData given to BeginBrowse; locking it
				// keeps this update and the caller's event check from interleaving.
				BrowseAsyncRequestData requestData = callbackData as BrowseAsyncRequestData;

				lock (requestData)
				{
					// The status is stored even when bad; references and the continuation point
					// are taken only on a good status.
					requestData.Result = browseResult.StatusCode;

					if (requestData.Result.IsGood())
					{
						if (browseResult.References != null)
						{
							requestData.References.AddRange(browseResult.References);
						}
						requestData.ContinuationPoint = continuationPoint;
					}

					// Sets the event only if the caller has already created it; if not, the caller
					// later sees OperationCount 0 and does not wait.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions are logged here and not rethrown to the node manager that invoked the
				// callback.
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnBrowseComplete.");
			}
		}

		/// <summary>
		/// Browses the references.
		/// </summary>
		public StatusCode BrowseNext(RequestContext context, ContinuationPoint continuationPoint, List<ReferenceDescription> references, out ContinuationPoint revisedContinuationPoint)
		{
			// Continues a browse; false asks for the next page rather than releasing the
			// continuation point.
			return BrowseNext(context, continuationPoint, false, references, out revisedContinuationPoint);
		}

		/// <summary>
		/// Releases the continuation point.
		/// </summary>
		public StatusCode ReleaseContinuationPoint(RequestContext context, ContinuationPoint continuationPoint)
		{
			ContinuationPoint revisedContinuationPoint = null;
			// true asks the manager to release the continuation point; no reference list is
			// supplied and the revised point is discarded.
			return BrowseNext(context, continuationPoint, true, null, out revisedContinuationPoint);
		}

		/// <summary>
		/// Browses the references.
		/// </summary>
		private StatusCode BrowseNext(RequestContext context, ContinuationPoint continuationPoint, bool releaseContinuationPoint, List<ReferenceDescription> references, out ContinuationPoint revisedContinuationPoint)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerClient.BrowseNext");

			BrowseNextAsyncRequestData requestData = new BrowseNextAsyncRequestData();

			requestData.Context = context;
			// The continuation point is kept on the request data so it can be replaced by the one
			// the callback returns.
			requestData.ContinuationPoint = continuationPoint;
			requestData.References = references;
			requestData.OperationCount = 1;
			using (requestData)
			{
				revisedContinuationPoint = null;

				// The continuation point carries the node, view and node manager from the first
				// Browse, so no address space lookup is needed here.
				BrowseOperationHandle handle = new BrowseOperationHandle(continuationPoint.NodeToBrowse, continuationPoint.ViewToBrowse);

				// OnBrowseNextComplete is registered with requestData as its state, and
				// releaseContinuationPoint tells the manager whether to page or release.
				StatusCode result = continuationPoint.NodeManager.BeginBrowse(
					context,
					handle,
					continuationPoint,
					releaseContinuationPoint,
					new BrowseCompletedEventHandler(OnBrowseNextComplete),
					requestData);

				if (StatusCode.IsBad(result))
				{
					return result;
				}

				bool waitForComplete = false;

				// Same lock handshake as Browse: the event exists only if the callback has not yet
				// completed the single operation.
				lock (requestData)
				{
					if (requestData.OperationCount > 0)
					{
						requestData.Event = new ManualResetEvent(false);
						waitForComplete = true;
					}
				}

				// Waits for the callback or the context deadline.
				requestData.WaitForComplete(context, waitForComplete);

				if (requestData.Result.IsBad())
				{
					return requestData.Result;
				}

				// Null when the manager returned no further continuation point or the result was
				// bad.
				revisedContinuationPoint = requestData.ContinuationPoint;

				return StatusCodes.Good;
			}
		}

		/// <summary>
		/// Handles the completion of a browse next operation.
		/// </summary>
		private void OnBrowseNextComplete(
			BrowseOperationHandle operationHandle,
			object callbackData,
			BrowseResult browseResult,
			ContinuationPoint continuationPoint,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnBrowseNextComplete");

			try
			{
				BrowseNextAsyncRequestData requestData = callbackData as BrowseNextAsyncRequestData;

				lock (requestData)
				{
					// Status is stored whatever it is; references and continuation point are taken
					// only when it is good.
					requestData.Result = browseResult.StatusCode;

					if (requestData.Result.IsGood())
					{
						if (browseResult.References != null)
						{
							// Appends to the caller's list, which accumulates pages across
							// repeated BrowseNext calls.
							requestData.References.AddRange(browseResult.References);
						}

						requestData.ContinuationPoint = continuationPoint;
					}

					// Signals the waiting thread only if it has created the event.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnBrowseComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnBrowseNextComplete");
			}
		}
		#endregion

		#region Translate

		/// <summary>
		///  Translates one or more browse paths into NodeIds.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <param name="nodeToTranslate">The node to translate.</param>
		/// <param name="relativePath">The relative path.</param>
		/// <param name="index">The index.</param>
		/// <param name="result">The result.</param>
		/// <returns>The status code.</returns>
		public StatusCode Translate(RequestContext context, NodeId nodeToTranslate, RelativePath relativePath, uint index, BrowsePathResult result)
		{
			TranslateAsyncRequestData requestData = new TranslateAsyncRequestData();

			requestData.Context = context;
			// The caller's BrowsePathResult is stored so the callback can append targets straight
			// into it.
			requestData.Result = result;
			requestData.OperationCount = 1;
			using (requestData)
			{
				BrowseHandle browseHandle = null;

				// Translation starts at nodeToTranslate without a view; a bad resolution status is
				// returned directly.
				StatusCode operationResult = m_server.RootNodeManager.GetBrowseHandle(context, null, nodeToTranslate, out browseHandle);

				if (StatusCode.IsBad(operationResult))
				{
					return operationResult;
				}

				BrowseOperationHandle handle = new BrowseOperationHandle(browseHandle, null);

				// index is the relative path element to start from; OnTranslateComplete is
				// registered with requestData as its state.
				operationResult = browseHandle.NodeManager.BeginTranslate(
					context,
					handle,
					relativePath,
					index,
					new TranslateCompletedEventHandler(OnTranslateComplete),
					requestData);

				if (StatusCode.IsBad(operationResult))
				{
					return operationResult;
				}

				bool waitForComplete = false;

				// Same lock handshake as Browse, with a single expected completion.
				lock (requestData)
				{
					if (requestData.OperationCount > 0)
					{
						requestData.Event = new ManualResetEvent(false);
						waitForComplete = true;
					}
				}

				requestData.WaitForComplete(context, waitForComplete);

				// Returns the status the callback stored; if the wait ends at the deadline first,
				// this is whatever StatusCode held at that moment.
				return requestData.StatusCode;
			}
		}

		/// <summary>
		/// Handles the completion of a translate operation.
		/// </summary>
		private void OnTranslateComplete(
			BrowseOperationHandle operationHandle,
			object callbackData,
			BrowsePathResult browseResult,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnTranslateComplete");

			try
			{
				TranslateAsyncRequestData requestData = callbackData as TranslateAsyncRequestData;

				lock (requestData)
				{
					// The manager's status is copied first; targets are appended only on a good
					// status.
					requestData.StatusCode = browseResult.StatusCode;

					if (requestData.StatusCode.IsGood())
					{
						if (browseResult.Targets.Count == 0)
						{
							browseResult.StatusCode = StatusCodes.BadNoMatch;
						}
						else
						{
							// Targets go straight into the caller's BrowsePathResult, which
							// ReadValue and WriteValue then inspect.
							requestData.Result.Targets.AddRange(browseResult.Targets);
						}
					}

					// Signals the waiting thread once the single operation completes.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnTranslateComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnTranslateComplete");
			}
		}
		#endregion

		#region Read

		/// <summary>
		/// Reads the attributes for a set of nodes.
		/// </summary>
		/// <param name="nodesToRead">The nodes to read.</param>
		/// <returns>
		/// The read results.
		/// </returns>
		public List<DataValue> Read(RequestContext context, TimestampsToReturn timestampsToReturn, IList<ReadValueId> nodesToRead)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerClient.Read");

			ReadAsyncRequestData requestData = null;

			try
			{
				// The collection gets capacity only; each loop pass below adds exactly one entry,
				// so index ii of results always matches nodesToRead[ii].
				DataValueCollection results = new DataValueCollection(nodesToRead.Count);
				List<NodeAttributeOperationHandle> handles = new List<NodeAttributeOperationHandle>(nodesToRead.Count);
				// One transaction per IIOManager; items served by the same manager share it.
				Dictionary<IIOManager, TransactionHandle> transactions = new Dictionary<IIOManager, TransactionHandle>();

				requestData = new ReadAsyncRequestData();
				requestData.Context = context;
				requestData.Results = results;
				// Counts every request, including those that fail before starting; each failure
				// calls OperationComplete so the count can still reach 0.
				requestData.OperationCount = nodesToRead.Count;

				bool complete = false;
				// create the operation handles.
				for (int ii = 0; ii < nodesToRead.Count; ii++)
				{
					NodeAttributeHandle nodeHandle = null;

					// A bad handle status becomes a DataValue carrying that status at this index,
					// and the item never reaches an I/O manager.
					StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, nodesToRead[ii].NodeId, nodesToRead[ii].AttributeId, out nodeHandle);

					if (StatusCode.IsBad(result))
					{
						results.Add(new DataValue(result));

						if (requestData.OperationComplete())
						{
							complete = true;
						}

						continue;
					}

					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(nodeHandle.IOManager, out transaction))
					{
						// The transaction receives the full request count and OnReadComplete with
						// requestData as its state. A failure here makes only this item bad; since
						// nothing is cached for the manager, the next item using it tries to open
						// a transaction again.
						result = nodeHandle.IOManager.BeginDataTransaction(
							context,
							(uint)nodesToRead.Count,
							0,
							timestampsToReturn,
							TransactionType.Read,
							OnReadComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(result))
						{
							results.Add(new DataValue(result));

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(nodeHandle.IOManager, transaction);
					}

					// The handle records the request index so OnReadComplete can put its value
					// back at the right position whatever the completion order.
					handles.Add(new NodeAttributeOperationHandle(nodeHandle) { Index = ii, Transaction = transaction });
					// Placeholder that keeps the list aligned; it is still null if the deadline
					// passes before this item's callback arrives.
					results.Add(null);
				}

				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					// begin the individual operations.
					for (int ii = 0; ii < handles.Count; ii++)
					{
						NodeAttributeOperationHandle handle = handles[ii];

						// BeginRead gets the original ReadValueId; a bad return counts the item as
						// complete straight away with that status.
						StatusCode result = handle.IOManager.BeginRead(handles[ii], nodesToRead[handle.Index]);

						if (StatusCode.IsBad(result))
						{
							results[handle.Index] = new DataValue(result);

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// The event is created under the lock only if callbacks are still outstanding,
					// and before the transactions are finished, so completions raised during
					// FinishDataTransaction find it.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
				{
					// Every opened transaction is finished after all Begin calls have been made.
					transaction.Key.FinishDataTransaction(transaction.Value);
				}

				// With no handles, waitForComplete stays false and nothing waits; results then
				// hold only error values.
				requestData.WaitForComplete(context, waitForComplete);

				return results;
			}
			finally
			{
				// Runs on every exit, including exceptions, so the request data's event is set and
				// closed.
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerClient.Read");
			}
		}
		
		/// <summary>
		/// Handles the completion of a read operation.
		/// </summary>
		private void OnReadComplete(
			NodeAttributeOperationHandle operationHandle,
			object callbackData,
			DataValue dataValue,
			bool doNotBlockThread)
		{
			// called when the asynchronous operation completes.
			try
			{
				// callbackData is the ReadAsyncRequestData passed to BeginDataTransaction.
				ReadAsyncRequestData requestData = callbackData as ReadAsyncRequestData;

				lock (requestData)
				{
					// The handle's Index places the value at its request position; the lock
					// serialises callbacks that may arrive from several managers.
					requestData.Results[operationHandle.Index] = dataValue;

					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnReadComplete.");
			}
			finally
			{
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnReadComplete");
			}
		}
		#endregion

		#region Write

		/// <summary>
		/// Writes the values for a set of nodes.
		/// </summary>
		/// <param name="nodesToWrite">The nodes to write.</param>
		/// <returns>
		/// The write results.
		/// </returns>
		public List<StatusCode> Write(RequestContext context, IList<WriteValue> nodesToWrite)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerClient.Write");

			WriteAsyncRequestData requestData = null;

			try
			{
				// One status per request, added in request order so indexes line up with
				// nodesToWrite.
				StatusCodeCollection results = new StatusCodeCollection(nodesToWrite.Count);
				List<NodeAttributeOperationHandle> handles = new List<NodeAttributeOperationHandle>(nodesToWrite.Count);
				Dictionary<IIOManager, TransactionHandle> transactions = new Dictionary<IIOManager, TransactionHandle>();

				requestData = new WriteAsyncRequestData();
				requestData.Context = context;
				requestData.Results = results;
				requestData.OperationCount = nodesToWrite.Count;

				bool complete = false;
				// create the operation handles.
				for (int ii = 0; ii < nodesToWrite.Count; ii++)
				{
					NodeAttributeHandle nodeHandle = null;

					// A bad resolution status is stored for this item and counted as complete.
					StatusCode statusCode = m_server.RootNodeManager.GetNodeHandle(context, nodesToWrite[ii].NodeId, nodesToWrite[ii].AttributeId, out nodeHandle);

					if (StatusCode.IsBad(statusCode))
					{
						results.Add(statusCode);

						if (requestData.OperationComplete())
						{
							complete = true;
						}

						continue;
					}

					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(nodeHandle.IOManager, out transaction))
					{
						// Write transactions ask for both timestamps. As in Read, a failed
						// BeginDataTransaction fails only this item and a later item of the same
						// manager tries again.
						statusCode = nodeHandle.IOManager.BeginDataTransaction(
							context,
							(uint)nodesToWrite.Count,
							0,
							TimestampsToReturn.Both,
							TransactionType.Write,
							OnWriteComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(statusCode))
						{
							results.Add(statusCode);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(nodeHandle.IOManager, transaction);
					}

					// The request index lets OnWriteComplete store its status in the right slot.
					handles.Add(new NodeAttributeOperationHandle(nodeHandle) { Index = ii, Transaction = transaction });
					// BadTimeout is the placeholder: an item whose callback has not arrived when
					// the wait ends keeps it, so a deadline shows up per item.
					results.Add(StatusCodes.BadTimeout);
				}

				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					// begin the individual operations.
					for (int ii = 0; ii < handles.Count; ii++)
					{
						NodeAttributeOperationHandle handle = handles[ii];

						// BeginWrite gets the original WriteValue; a bad return replaces the
						// placeholder and completes the item.
						StatusCode statusCode = handle.IOManager.BeginWrite(handles[ii], nodesToWrite[handle.Index]);

						if (StatusCode.IsBad(statusCode))
						{
							results[handle.Index] = statusCode;

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// Same lock handshake as Read; the event exists before the transactions are
					// finished.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
				{
					// Finishing happens after every write has begun, and before the wait.
					transaction.Key.FinishDataTransaction(transaction.Value);
				}

				// Returns after the last callback or the deadline, whichever comes first.
				requestData.WaitForComplete(context, waitForComplete);

				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerClient.Write");
			}
		}
		
		/// <summary>
		/// Handles the completion of a write operation.
		/// </summary>
		private void OnWriteComplete(
			NodeAttributeOperationHandle operationHandle,
			object callbackData,
			StatusCode result,
			bool doNotBlockThread)
		{
			// called when the asynchronous operation completes.
			try
			{
				WriteAsyncRequestData requestData = callbackData as WriteAsyncRequestData;

				lock (requestData)
				{
					// Replaces the BadTimeout placeholder at the request's index.
					requestData.Results[operationHandle.Index] = result;

					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnWriteComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnWriteComplete");
			}
		}
		#endregion

		#region Call

		/// <summary>
		/// Calls the specified methods.
		/// </summary>
		/// <param name="methodsToCall">The methods to call.</param>
		/// <returns>The results.</returns>
		public List<CallMethodResult> Call(RequestContext context, IList<CallMethodRequest> methodsToCall)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerClient.Call");

			CallAsyncRequestData requestData = null;

			try
			{
				// One result per request, added in request order so indexes match methodsToCall.
				CallMethodResultCollection results = new CallMethodResultCollection(methodsToCall.Count);
				List<MethodOperationHandle> handles = new List<MethodOperationHandle>(methodsToCall.Count);
				Dictionary<IMethodManager, TransactionHandle> transactions = new Dictionary<IMethodManager, TransactionHandle>();

				requestData = new CallAsyncRequestData();
				requestData.Context = context;
				requestData.Results = results;
				requestData.OperationCount = methodsToCall.Count;

				bool complete = false;
				// create the operation handles.
				for (int ii = 0; ii < methodsToCall.Count; ii++)
				{
					MethodHandle methodHandle = null;

					// Resolves both the object and the method; a bad status becomes a
					// CallMethodResult carrying only that status.
					StatusCode result = m_server.RootNodeManager.GetMethodHandle(context, methodsToCall[ii].ObjectId, methodsToCall[ii].MethodId, out methodHandle);

					if (StatusCode.IsBad(result))
					{
						// Early failures here are recorded under the request data lock before
						// counting the item complete.
						lock (requestData)
						{
							results.Add(new CallMethodResult() { StatusCode = result });

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}

						continue;
					}

					TransactionHandle transaction = null;

					// create the transaction the first time that an method manager is encountered.
					if (!transactions.TryGetValue(methodHandle.MethodManager, out transaction))
					{
						// One call transaction per IMethodManager, registered with OnCallComplete
						// and requestData as its state; a failure fails only this item.
						result = methodHandle.MethodManager.BeginCallTransaction(
							context,
							(uint)methodsToCall.Count,
							OnCallComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(result))
						{
							lock (requestData)
							{
								results.Add(new CallMethodResult() { StatusCode = result });

								if (requestData.OperationComplete())
								{
									complete = true;
								}
							}

							continue;
						}

						transactions.Add(methodHandle.MethodManager, transaction);
					}

					// The request index lets OnCallComplete store the result at the right slot.
					handles.Add(new MethodOperationHandle(methodHandle) { Index = ii, Transaction = transaction });
					// Null placeholder until OnCallComplete stores the manager's result; it stays
					// null if the deadline passes first.
					results.Add(null);
				}

				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					// begin the individual operations.
					for (int ii = 0; ii < handles.Count; ii++)
					{
						MethodOperationHandle operationHandle = handles[ii];

						// Only the input arguments are passed; the object and method are already
						// bound in the operation handle.
						StatusCode result = operationHandle.MethodManager.BeginCall(operationHandle, methodsToCall[operationHandle.Index].InputArguments);

						if (StatusCode.IsBad(result))
						{
							lock (requestData)
							{
								results[operationHandle.Index] = new CallMethodResult() { StatusCode = result };

								if (requestData.OperationComplete())
								{
									complete = true;
								}
							}
						}
					}

					// Same lock handshake as Read and Write.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IMethodManager, TransactionHandle> transaction in transactions)
				{
					// Each method manager's transaction is finished after all calls have begun.
					transaction.Key.FinishCallTransaction(transaction.Value);
				}

				requestData.WaitForComplete(context, waitForComplete);

				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall) TraceBase<TraceServerModuleInfo>.InterfaceCall("<= ServerClient.Call");
			}
		}

		/// <summary>
		/// Handles the completion of a method call.
		/// </summary>
		private void OnCallComplete(
			MethodOperationHandle operationHandle,
			object callbackData,
			CallMethodResult result,
			bool doNotBlockThread)
		{
			// called when the asynchronous operation completes.
			try
			{
				CallAsyncRequestData requestData = callbackData as CallAsyncRequestData;

				lock (requestData)
				{
					// Stores the manager's result at the request's index.
					requestData.Results[operationHandle.Index] = result;

					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnCallComplete.");
			}
			finally
			{
                if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerManager.OnCallComplete");
			}
		}
		#endregion

		#region DataMonitoring

		/// <summary>
		/// Creates a set of data monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="monitoredItems">The monitored items.</param>
		/// <returns>The results.</returns>
		public List<MonitoredItemCreateResult> CreateDataMonitoredItems(RequestContext context, IList<InternalClientFastDataMonitoredItem> monitoredItems)
		{
			List<MonitoredItemCreateRequest> itemsToCreate = new List<MonitoredItemCreateRequest>();

			for (int ii = 0; ii < monitoredItems.Count; ii++)
			{
				MonitoredItemCreateRequest datum = new MonitoredItemCreateRequest();

				datum.ItemToMonitor.NodeId = monitoredItems[ii].NodeId;
				datum.ItemToMonitor.AttributeId = monitoredItems[ii].AttributeId;

				// Fast items have fixed settings: reporting mode, sampling interval 0, queue size
				// 0, discard oldest and no filter.
				datum.MonitoringMode = MonitoringMode.Reporting;
				datum.RequestedParameters.SamplingInterval = 0;
				datum.RequestedParameters.QueueSize = 0;
				datum.RequestedParameters.DiscardOldest = true;
				datum.RequestedParameters.Filter = null;

				// UserData keeps the original item; the creation loop and its completion callback
				// use its type to tell fast from full.
				datum.UserData = monitoredItems[ii];

				itemsToCreate.Add(datum);
			}

			return CreateDataMonitoredItems(context, itemsToCreate);
		}

		/// <summary>
		/// Creates a set of data monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="monitoredItems">The monitored items.</param>
		/// <returns>The results.</returns>
		public List<MonitoredItemCreateResult> CreateDataMonitoredItems(RequestContext context, IList<InternalClientFullDataMonitoredItem> monitoredItems)
		{
			List<MonitoredItemCreateRequest> itemsToCreate = new List<MonitoredItemCreateRequest>();

			for (int ii = 0; ii < monitoredItems.Count; ii++)
			{
				MonitoredItemCreateRequest datum = new MonitoredItemCreateRequest();

				datum.ItemToMonitor.NodeId = monitoredItems[ii].NodeId;
				datum.ItemToMonitor.AttributeId = monitoredItems[ii].AttributeId;
				// Full items also pass their index range and their own sampling, queue and filter
				// settings.
				datum.ItemToMonitor.IndexRange = monitoredItems[ii].IndexRange;

				datum.MonitoringMode = MonitoringMode.Reporting;
				datum.RequestedParameters.SamplingInterval = monitoredItems[ii].SamplingInterval;
				datum.RequestedParameters.QueueSize = monitoredItems[ii].QueueSize;
				datum.RequestedParameters.DiscardOldest = monitoredItems[ii].DiscardOldest;
				// The item's filter is wrapped in an ExtensionObject for the request parameters,
				// even when it is null.
				datum.RequestedParameters.Filter = new ExtensionObject(monitoredItems[ii].Filter);

				datum.UserData = monitoredItems[ii];

				itemsToCreate.Add(datum);
			}

			return CreateDataMonitoredItems(context, itemsToCreate);
		}

		/// <summary>
		/// Creates a set of data monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="itemsToCreate">The items to create.</param>
		/// <returns>The results.</returns>
		private List<MonitoredItemCreateResult> CreateDataMonitoredItems(
			RequestContext context,
			IList<MonitoredItemCreateRequest> itemsToCreate)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.CreateDataMonitoredItem()");

			CreateMonitoredAsyncRequestData requestData = null;

			try
			{
				MonitoredItemCreateResultCollection results = new MonitoredItemCreateResultCollection(itemsToCreate.Count);
				List<NodeAttributeOperationHandle> handles = new List<NodeAttributeOperationHandle>(itemsToCreate.Count);
				Dictionary<IIOManager, TransactionHandle> transactions = new Dictionary<IIOManager, TransactionHandle>();

				requestData = new CreateMonitoredAsyncRequestData();
				requestData.Context = context;
				// Requests and MonitoredItems are kept on the request data because the completion
				// callback needs both by index.
				requestData.Requests = itemsToCreate;
				requestData.Results = results;
				requestData.MonitoredItems = new List<MonitoringData>();
				// Every request counts, so early failures below must each call OperationComplete.
				requestData.OperationCount = requestData.Requests.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToCreate.Count; ii++)
				{
					NodeAttributeHandle nodeHandle = null;

					// Each item resolves its node and attribute to an I/O manager handle. A
					// failure gives a bad create result and a null MonitoringData slot, so results
					// and MonitoredItems stay aligned.
					StatusCode result = m_server.RootNodeManager.GetNodeHandle(context, itemsToCreate[ii].ItemToMonitor.NodeId, itemsToCreate[ii].ItemToMonitor.AttributeId, out nodeHandle);

					if (StatusCode.IsBad(result))
					{
						results.Add(new MonitoredItemCreateResult() { StatusCode = result });
						requestData.MonitoredItems.Add(null);

						if (requestData.OperationComplete())
						{
							complete = true;
						}

						continue;
					}

					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(nodeHandle.IOManager, out transaction))
					{
						// Create transactions use OnCreateDataMonitoredItemsComplete. A failed
						// begin fails this item only, and the next item of the same manager tries
						// again.
						result = nodeHandle.IOManager.BeginDataTransaction(
							context,
							(uint)itemsToCreate.Count,
							0,
							TimestampsToReturn.Both,
							TransactionType.CreateMonitoredItems,
							OnCreateDataMonitoredItemsComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(result))
						{
							results.Add(new MonitoredItemCreateResult() { StatusCode = result });
							requestData.MonitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(nodeHandle.IOManager, transaction);
					}

					// The request index ties the handle to its slot in Requests, Results and
					// MonitoredItems.
					handles.Add(new NodeAttributeOperationHandle(nodeHandle) { Index = ii, Transaction = transaction });
					results.Add(null);
					// MonitoredItems is kept parallel to results and is filled in with a
					// MonitoringData before each start call.
					requestData.MonitoredItems.Add(null);
				}

				// create the monitored items.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						NodeAttributeOperationHandle handle = handles[ii];

						MonitoredItemCreateRequest request = requestData.Requests[handle.Index];

						// For items built by the public overloads, these casts on UserData tell
						// fast from full items.
						InternalClientFastDataMonitoredItem fastDataMonitoredItem = requestData.Requests[handle.Index].UserData as InternalClientFastDataMonitoredItem;
						InternalClientFullDataMonitoredItem fullDataMonitoredItem = requestData.Requests[handle.Index].UserData as InternalClientFullDataMonitoredItem;

						MonitoringData monitoringData = new MonitoringData();
						// A MonitoringData is made for every started item, fast or full, and
						// stored before BeginStartDataMonitoring so the completion callback can
						// find it by index.
						requestData.MonitoredItems[handle.Index] = monitoringData;

						DataChangeEventHandler callback = null;

						if (fullDataMonitoredItem != null)
						{
							// Queue size is capped at MaxDataValueQueueSize and then raised to at
							// least 1: with a maximum of 1000, a request of 5000 becomes 1000 and
							// a request of 0 becomes 1.
							uint queueSize = request.RequestedParameters.QueueSize;

							if (m_limits.MaxDataValueQueueSize < queueSize)
							{
								queueSize = m_limits.MaxDataValueQueueSize;
							}

							if (queueSize == 0)
							{
								queueSize = 1;
							}

							// The MonitoredItem gets no subscription (null) and both timestamps;
							// it holds notifications for the full item until DoDataChanged
							// publishes them.
							monitoringData.MonitoredItem = new MonitoredItem(
								requestData.Context,
								null,
								TimestampsToReturn.Both,
								request.MonitoringMode,
								request.RequestedParameters.ClientHandle,
								queueSize,
								request.RequestedParameters.DiscardOldest);
							// The caller's callback and state are kept here; DoDataChanged calls
							// the callback once per published notification.
							monitoringData.DataChangeCallback = fullDataMonitoredItem.Callback;
							monitoringData.CallbackData = fullDataMonitoredItem.CallbackData;

							// The I/O manager is handed the MonitoredItem's own OnDataChanged, so
							// samples go into its queue first. A fast item's callback is handed
							// over unchanged, and this class never sees that item's data.
							callback = monitoringData.MonitoredItem.OnDataChanged;
						}
						else if (fastDataMonitoredItem != null)
						{
							callback = fastDataMonitoredItem.Callback;
						}

						// A fresh m_server.NextUniqueId value is passed with each start; a bad
						// return fills only this item's result and completes it.
						StatusCode result = handle.IOManager.BeginStartDataMonitoring(
							handles[ii],
							m_server.NextUniqueId,
							itemsToCreate[handle.Index],
							callback);

						if (StatusCode.IsBad(result))
						{
							results[handle.Index] = new MonitoredItemCreateResult() { StatusCode = result };

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// Same lock handshake as Read: the event exists before the transactions are
					// finished.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
				{
					// Every opened transaction is finished after all starts have begun.
					transaction.Key.FinishDataTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.CreateDataMonitoredItem()");
			}
		}

		/// <summary>
		/// Handles the OnDataChanged event of the data monitored item.
		/// </summary>
		private void OnDataChanged(object state)
		{
			// Hands the work to the server's thread pool, so the caller's callbacks run off the
			// thread that raised the notification.
			m_server.RunInThreadPool(DoDataChanged, state);
		}

		/// <summary>
		/// Handles a OnDataChanged event from an IO Manager in its own thread.
		/// </summary>
		/// <param name="data">The monitored item that raised the event.</param>
		/// <param name="error">The error code.</param>
		private void DoDataChanged(object data, StatusCode error)
		{
			// A bad error status from the thread pool hand-off skips publishing entirely.
			if (error.IsBad())
			{
				if (TraceBase<TraceStackModuleInfo>.IncludeProgramFlow) TraceBase<TraceStackModuleInfo>.ProgramFlow("ServerInternalClient: DoDataChanged Aborted.");
				return;
			}

			try
			{
				// The state is the MonitoringData registered in CreationComplete; any other object
				// is ignored.
				MonitoringData monitoringData = data as MonitoringData;

				if (monitoringData != null)
				{
					Queue<MonitoredItemNotification> notifications = new Queue<MonitoredItemNotification>();

					// When Publish fills the notification queue and returns true, each
					// notification is passed to DataChangeCallback in queue order, with the item
					// handle and the caller's state.
					if (monitoringData.MonitoredItem.Publish(m_server.DefaultRequestContext, notifications))
					{
						if (monitoringData.DataChangeCallback != null)
						{
							while (notifications.Count > 0)
							{
								monitoringData.DataChangeCallback(m_server.DefaultRequestContext, monitoringData.ItemHandle, notifications.Dequeue(), monitoringData.CallbackData);
							}
						}
					}
					else
					{
						// When Publish into the data queue returns false, the item is published
						// into an EventFieldList queue instead, and that queue is discarded.
						Queue<EventFieldList> events = new Queue<EventFieldList>();

						monitoringData.MonitoredItem.Publish(m_server.DefaultRequestContext, events);
					}
				}
			}
			catch (Exception e)
			{
				// A throwing callback is logged, and the remaining notifications in the queue are
				// not delivered.
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error invoking internal client notification callbacks.");
			}
		}

		/// <summary>
		/// Handles the OnCreateComplete event of the data monitored item.
		/// </summary>
		private void OnCreateDataMonitoredItemsComplete(
			NodeAttributeOperationHandle operationHandle,
			object callbackData,
			MonitoredItemHandle itemHandle,
			DataMonitoringResult result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnCreateDataMonitoredItemsComplete");

			try
			{
				CreateMonitoredAsyncRequestData requestData = callbackData as CreateMonitoredAsyncRequestData;
				MonitoringData monitoringData = null;

				lock (requestData)
				{
					// set the result for the create monitored items request.
					if (result.StatusCode.IsGood())
					{
						MonitoredItemCreateRequest request = requestData.Requests[operationHandle.Index];

						monitoringData = requestData.MonitoredItems[operationHandle.Index];
						// The manager's handle is kept, since modify, delete and SetMonitoringMode
						// later use its IOManager and MonitoredItemId.
						monitoringData.ItemHandle = itemHandle;

						if (request.UserData is InternalClientFullDataMonitoredItem)
						{
							// Full items let their MonitoredItem build the create result and
							// register OnDataChanged with this MonitoringData as its state, which
							// is how DoDataChanged later receives it.
							requestData.Results[operationHandle.Index] = monitoringData.MonitoredItem.CreationComplete(
								itemHandle,
								OnDataChanged,
								monitoringData,
								result);
						}
						else
						{
							// Fast items get a result with only MonitoredItemId set.
							requestData.Results[operationHandle.Index] = new MonitoredItemCreateResult() { MonitoredItemId = monitoringData.ItemHandle.MonitoredItemId };
						}
					}
					else
					{
						// A failed creation keeps monitoringData null, so nothing is registered
						// below.
						requestData.Results[operationHandle.Index] = new MonitoredItemCreateResult() { StatusCode = result.StatusCode };
					}

					// signal completion.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}

				// add the object to the collection.
				if (monitoringData != null)
				{
					// Registration happens outside the request lock, under m_lock. Dictionary.Add
					// throws on a duplicate id, and the catch below logs it.
					lock (m_lock)
					{
						m_monitoredItems.Add(monitoringData.ItemHandle.MonitoredItemId, monitoringData);
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnCreateDataMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnCreateDataMonitoredItemsComplete");
			}
		}

		/// <summary>
		/// Modifies a set of data monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="itemsToModify">The monitored items that should be modified.</param>
		/// <returns>The results.</returns>
		public List<MonitoredItemModifyResult> ModifyDataMonitoredItems(
			RequestContext context,
			IList<MonitoredItemModifyRequest> itemsToModify)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.ModifyDataMonitoredItem()");

			ModifyMonitoredAsyncRequestData requestData = null;

			try
			{
				// create operation states.
				MonitoredItemModifyResultCollection results = new MonitoredItemModifyResultCollection(itemsToModify.Count);
				// Modify handles are built from stored item handles rather than from a node
				// lookup.
				List<MonitoredItemOperationHandle> handles = new List<MonitoredItemOperationHandle>(itemsToModify.Count);
				Dictionary<IIOManager, TransactionHandle> transactions = new Dictionary<IIOManager, TransactionHandle>();

				requestData = new ModifyMonitoredAsyncRequestData();
				requestData.Context = context;
				requestData.Requests = itemsToModify;
				requestData.MonitoredItems = new List<MonitoringData>();
				requestData.Results = results;
				requestData.OperationCount = itemsToModify.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToModify.Count; ii++)
				{
					MonitoringData monitoringData = null;

					// look up the monitored item.
					lock (m_lock)
					{
						// Ids not created by this instance, or already removed, get
						// BadMonitoredItemIdInvalid and a null MonitoringData slot.
						if (!m_monitoredItems.TryGetValue(itemsToModify[ii].MonitoredItemId, out monitoringData))
						{
							results.Add(new MonitoredItemModifyResult() { StatusCode = StatusCodes.BadMonitoredItemIdInvalid });
							requestData.MonitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}
					}

					// create a monitored item handle.
					MonitoredItemHandle itemHandle = monitoringData.ItemHandle;

					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(itemHandle.IOManager, out transaction))
					{
						// The transaction uses the I/O manager stored in the item's handle at
						// creation, with both timestamps requested.
						StatusCode error = itemHandle.IOManager.BeginDataTransaction(
							context,
							(uint)itemsToModify.Count,
							0,
							TimestampsToReturn.Both,
							TransactionType.ModifyMonitoredItems,
							OnModifyDataMonitoredItemsComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(error))
						{
							// A failed begin fails only this item and leaves its MonitoringData
							// slot null.
							results.Add(new MonitoredItemModifyResult() { StatusCode = error });
							requestData.MonitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(itemHandle.IOManager, transaction);
					}

					// The request index ties the handle to its slot in Results and MonitoredItems.
					handles.Add(new MonitoredItemOperationHandle(itemHandle) { Index = ii, Transaction = transaction });
					results.Add(null);
					// MonitoredItems is parallel to the request list, and the callback indexes it
					// with the request index.
					requestData.MonitoredItems.Add(monitoringData);
				}

				// begin the individual operations.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						// The modify request is passed unchanged with the handle that carries its
						// index; a bad return completes the item with that status.
						StatusCode error = handles[ii].IOManager.BeginModifyDataMonitoring(
							handles[ii],
							itemsToModify[handles[ii].Index]);

						if (StatusCode.IsBad(error))
						{
							results[handles[ii].Index] = new MonitoredItemModifyResult() { StatusCode = error };

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// Same lock handshake as the create path.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
				{
					// Each manager's transaction is finished once every modify has begun.
					transaction.Key.FinishDataTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.ModifyDataMonitoredItem()");
			}
		}

		/// <summary>
		/// Handles the OnModifyComplete event of the data monitored item.
		/// </summary>
		private void OnModifyDataMonitoredItemsComplete(
			MonitoredItemOperationHandle operationHandle,
			object callbackData,
			DataMonitoringResult result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnModifyDataMonitoredItemsComplete");

			try
			{
				ModifyMonitoredAsyncRequestData requestData = callbackData as ModifyMonitoredAsyncRequestData;

				lock (requestData)
				{
					// set the result for the modify monitored items request.
					if (result.StatusCode.IsGood())
					{
						// Full items have a MonitoredItem, which builds the result from the
						// manager's result with both timestamps; fast items get a default result.
						MonitoringData monitoringData = requestData.MonitoredItems[operationHandle.Index];

						if (monitoringData.MonitoredItem != null)
						{
							requestData.Results[operationHandle.Index] = monitoringData.MonitoredItem.ModificationComplete(
								TimestampsToReturn.Both,
								result);
						}
						else
						{
							requestData.Results[operationHandle.Index] = new MonitoredItemModifyResult();
						}
					}
					else
					{
						// A failed modify leaves the MonitoredItem as it was and reports only the
						// status.
						requestData.Results[operationHandle.Index] = new MonitoredItemModifyResult() { StatusCode = result.StatusCode };
					}

					// signal completion.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnModifyDataMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnModifyDataMonitoredItemsComplete");
			}
		}

		/// <summary>
		/// Deletes a set of data monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="itemsToDelete">The ids of monitored items that should be deleted.</param>
		/// <returns>The results.</returns>
		public List<StatusCode> DeleteDataMonitoredItems(
			RequestContext context,
			IList<uint> itemsToDelete)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.DeleteDataMonitoredItem()");

			DeleteMonitoredAsyncRequestData requestData = null;

			try
			{
				// create operation states.
				StatusCodeCollection results = new StatusCodeCollection(itemsToDelete.Count);
				// Delete handles come from the stored item handles, so no address space lookup is
				// needed.
				List<MonitoredItemOperationHandle> handles = new List<MonitoredItemOperationHandle>(itemsToDelete.Count);
				Dictionary<IIOManager, TransactionHandle> transactions = new Dictionary<IIOManager, TransactionHandle>();

				requestData = new DeleteMonitoredAsyncRequestData();
				requestData.Context = context;
				requestData.Results = results;
				requestData.OperationCount = itemsToDelete.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToDelete.Count; ii++)
				{
					MonitoringData monitoringData = null;

					// look up the monitored item.
					lock (m_lock)
					{
						// Unknown ids get BadMonitoredItemIdInvalid and count as complete at once.
						if (!m_monitoredItems.TryGetValue(itemsToDelete[ii], out monitoringData))
						{
							results.Add(StatusCodes.BadMonitoredItemIdInvalid);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}
					}

					// create a monitored item handle.
					MonitoredItemHandle itemHandle = monitoringData.ItemHandle;

					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(itemHandle.IOManager, out transaction))
					{
						// Delete transactions request no timestamps and use
						// OnDeleteDataMonitoredItemsComplete.
						StatusCode error = itemHandle.IOManager.BeginDataTransaction(
							context,
							(uint)itemsToDelete.Count,
							0,
							TimestampsToReturn.Neither,
							TransactionType.DeleteMonitoredItems,
							OnDeleteDataMonitoredItemsComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(error))
						{
							results.Add(error);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(itemHandle.IOManager, transaction);
					}

					// The request index places the manager's status back into results.
					handles.Add(new MonitoredItemOperationHandle(itemHandle) { Index = ii, Transaction = transaction });
					// BadTimeout placeholder, kept if the item's callback has not arrived when the
					// wait ends.
					results.Add(StatusCodes.BadTimeout);
				}

				// begin the individual operations.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						// Stopping needs only the handle; a bad return completes the item with
						// that status.
						StatusCode error = handles[ii].IOManager.BeginStopDataMonitoring(handles[ii]);

						if (StatusCode.IsBad(error))
						{
							results[handles[ii].Index] = error;

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// Same lock handshake as the other batches.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
				{
					// Each manager's transaction is finished after every stop has begun.
					transaction.Key.FinishDataTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.DeleteDataMonitoredItem()");
			}
		}

		/// <summary>
		/// Handles the OnDeleteComplete event of the data monitored item.
		/// </summary>
		private void OnDeleteDataMonitoredItemsComplete(
			MonitoredItemOperationHandle operationHandle,
			object callbackData,
			StatusCode result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnDeleteDataMonitoredItemsComplete");

			try
			{
				DeleteMonitoredAsyncRequestData requestData = callbackData as DeleteMonitoredAsyncRequestData;

				lock (requestData)
				{
					// Stores the manager's status at the request's index.
					requestData.Results[operationHandle.Index] = result;

					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}

				// The item is removed from m_monitoredItems whatever the result, under m_lock and
				// after the request lock is released.
				lock (m_lock)
				{
					m_monitoredItems.Remove(operationHandle.MonitoredItemId);
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnDeleteDataMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnDeleteDataMonitoredItemsComplete");
			}
		}
		#endregion

		#region EventMonitoring

		/// <summary>
		/// Creates a set of event monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="monitoredItems">The monitored items.</param>
		/// <returns>The results.</returns>
		public List<MonitoredItemCreateResult> CreateEventMonitoredItems(RequestContext context, IList<InternalClientFastEventMonitoredItem> monitoredItems)
		{
			List<MonitoredItemCreateRequest> itemsToCreate = new List<MonitoredItemCreateRequest>();

			for (int ii = 0; ii < monitoredItems.Count; ii++)
			{
				MonitoredItemCreateRequest datum = new MonitoredItemCreateRequest();

				// A null entry still produces a default request, keeping result indexes aligned
				// with the input list.
				if (monitoredItems[ii] != null)
				{
					datum.ItemToMonitor.NodeId = monitoredItems[ii].NodeId;
					// Event items always monitor the EventNotifier attribute, with sampling
					// interval 0 and the item's own queue settings.
					datum.ItemToMonitor.AttributeId = Attributes.EventNotifier;

					datum.MonitoringMode = MonitoringMode.Reporting;
					datum.RequestedParameters.SamplingInterval = 0;
					datum.RequestedParameters.QueueSize = monitoredItems[ii].QueueSize;
					datum.RequestedParameters.DiscardOldest = monitoredItems[ii].DiscardOldest;

					// Fast items build a plain EventFilter from their select clauses only; this
					// code sets no where clause.
					EventFilter eventFilter = new EventFilter();
					
					if (monitoredItems[ii].SelectClause != null)
					{
						eventFilter.SelectClauses.AddRange(monitoredItems[ii].SelectClause);
					}

					datum.RequestedParameters.Filter = new ExtensionObject(eventFilter);
				}

				datum.UserData = monitoredItems[ii];

				itemsToCreate.Add(datum);
			}

			return CreateEventMonitoredItems(context, itemsToCreate);
		}

		/// <summary>
		/// Creates a set of event monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="monitoredItems">The monitored items.</param>
		/// <returns>The results.</returns>
		public List<MonitoredItemCreateResult> CreateEventMonitoredItems(RequestContext context, IList<InternalClientFullEventMonitoredItem> monitoredItems)
		{
			List<MonitoredItemCreateRequest> itemsToCreate = new List<MonitoredItemCreateRequest>();

			for (int ii = 0; ii < monitoredItems.Count; ii++)
			{
				MonitoredItemCreateRequest datum = new MonitoredItemCreateRequest();

				if (monitoredItems[ii] != null)
				{
					datum.ItemToMonitor.NodeId = monitoredItems[ii].NodeId;
					datum.ItemToMonitor.AttributeId = Attributes.EventNotifier;

					datum.MonitoringMode = MonitoringMode.Reporting;
					datum.RequestedParameters.SamplingInterval = 0;
					datum.RequestedParameters.QueueSize = monitoredItems[ii].QueueSize;
					datum.RequestedParameters.DiscardOldest = monitoredItems[ii].DiscardOldest;
					// Full items pass their own filter, wrapped in an ExtensionObject.
					datum.RequestedParameters.Filter = new ExtensionObject(monitoredItems[ii].Filter);
				}

				datum.UserData = monitoredItems[ii];

				itemsToCreate.Add(datum);
			}

			return CreateEventMonitoredItems(context, itemsToCreate);
		}

		/// <summary>
		/// Creates a set of event monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="itemsToCreate">The items to create.</param>
		/// <returns>The results.</returns>
		private List<MonitoredItemCreateResult> CreateEventMonitoredItems(
			RequestContext context,
			IList<MonitoredItemCreateRequest> itemsToCreate)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.CreateEventMonitoredItem()");

			CreateMonitoredAsyncRequestData requestData = null;

			try
			{
				MonitoredItemCreateResultCollection results = new MonitoredItemCreateResultCollection(itemsToCreate.Count);
				List<NotifierOperationHandle> handles = new List<NotifierOperationHandle>(itemsToCreate.Count);
				Dictionary<IEventManager, TransactionHandle> transactions = new Dictionary<IEventManager, TransactionHandle>();

				requestData = new CreateMonitoredAsyncRequestData();
				requestData.Context = context;
				requestData.Requests = itemsToCreate;
				requestData.Results = results;
				requestData.MonitoredItems = new List<MonitoringData>();
				requestData.OperationCount = requestData.Requests.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToCreate.Count; ii++)
				{
					NotifierHandle notifierHandle = null;

					// Event items resolve a notifier handle from the node alone, with no
					// attribute.
					StatusCode result = m_server.RootNodeManager.GetNotifierHandle(context, itemsToCreate[ii].ItemToMonitor.NodeId, out notifierHandle);

					if (StatusCode.IsBad(result))
					{
						results.Add(new MonitoredItemCreateResult() { StatusCode = result });
						requestData.MonitoredItems.Add(null);

						if (requestData.OperationComplete())
						{
							complete = true;
						}

						continue;
					}

					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(notifierHandle.EventManager, out transaction))
					{
						// One event transaction per IEventManager, registered with
						// OnCreateEventMonitoredItemsComplete; a failure fails only this item.
						result = notifierHandle.EventManager.BeginEventTransaction(
							context,
							(uint)itemsToCreate.Count,
							TransactionType.CreateMonitoredItems,
							OnCreateEventMonitoredItemsComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(result))
						{
							results.Add(new MonitoredItemCreateResult() { StatusCode = result });
							requestData.MonitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(notifierHandle.EventManager, transaction);
					}

					handles.Add(new NotifierOperationHandle(notifierHandle) { Index = ii, Transaction = transaction });
					results.Add(null);
					// Null slot, filled with a MonitoringData below before the start call.
					requestData.MonitoredItems.Add(null);
				}

				// create the monitored items.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						NotifierOperationHandle handle = handles[ii];

						MonitoredItemCreateRequest request = requestData.Requests[handle.Index];

						InternalClientFastEventMonitoredItem fastEventMonitoredItem = requestData.Requests[handle.Index].UserData as InternalClientFastEventMonitoredItem;
						InternalClientFullEventMonitoredItem fullEventMonitoredItem = requestData.Requests[handle.Index].UserData as InternalClientFullEventMonitoredItem;

						// Stored before BeginStartEventMonitoring so the completion callback can
						// find it by index.
						MonitoringData monitoringData = new MonitoringData();
						requestData.MonitoredItems[handle.Index] = monitoringData;

						EventNotificationEventHandler callback = null;

						if (fullEventMonitoredItem != null)
						{
							// Event queue size is clamped to the limits: with a minimum of 10 and
							// a maximum of 1000, a request of 0 becomes 10 and a request of 5000
							// becomes 1000. The maximum is applied first, then the minimum.
							uint queueSize = request.RequestedParameters.QueueSize;

							if (m_limits.MaxEventQueueSize < queueSize)
							{
								queueSize = m_limits.MaxEventQueueSize;
							}

							if (m_limits.MinEventQueueSize > queueSize)
							{
								queueSize = m_limits.MinEventQueueSize;
							}

							monitoringData.MonitoredItem = new MonitoredItem(
								requestData.Context,
								null,
								TimestampsToReturn.Both,
								request.MonitoringMode,
								request.RequestedParameters.ClientHandle,
								queueSize,
								request.RequestedParameters.DiscardOldest);
							// The caller's event callback and state, used by DoOnEvent for each
							// published event.
							monitoringData.EventCallback = fullEventMonitoredItem.Callback;
							monitoringData.CallbackData = fullEventMonitoredItem.CallbackData;

							// As with data items, a full item's MonitoredItem.OnEvent receives the
							// events, while a fast item's callback goes straight to the manager.
							callback = monitoringData.MonitoredItem.OnEvent;
						}
						else if (fastEventMonitoredItem != null)
						{
							callback = fastEventMonitoredItem.Callback;
						}

						// Here the request comes before the unique id, the reverse of
						// BeginStartDataMonitoring.
						StatusCode result = handle.EventManager.BeginStartEventMonitoring(
							handles[ii],
							itemsToCreate[handle.Index],
							m_server.NextUniqueId,
							callback);

						if (StatusCode.IsBad(result))
						{
							results[handle.Index] = new MonitoredItemCreateResult() { StatusCode = result };

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// Same lock handshake as the data create path.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IEventManager, TransactionHandle> transaction in transactions)
				{
					// Each event manager's transaction is finished after every start has begun.
					transaction.Key.FinishEventTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.CreateEventMonitoredItem()");
			}
		}

		/// <summary>
		/// Handles the OnEvent event of the monitored item.
		/// </summary>
		private void OnEvent(object state)
		{
			// Moves event delivery onto the server's thread pool.
			m_server.RunInThreadPool(DoOnEvent, state);
		}

		/// <summary>
		/// Handles a OnEvent event from an IO Manager in its own thread.
		/// </summary>
		/// <param name="data">The monitored item that raised the event.</param>
		/// <param name="error">The error code.</param>
		private void DoOnEvent(object data, StatusCode error)
		{
			// A bad error status from the hand-off skips publishing.
			if (error.IsBad())
			{
				if (TraceBase<TraceStackModuleInfo>.IncludeProgramFlow) TraceBase<TraceStackModuleInfo>.ProgramFlow("ServerInternalClient: DoOnEvent Aborted.");
				return;
			}

			try
			{
				MonitoringData monitoringData = data as MonitoringData;

				if (monitoringData != null)
				{
					Queue<EventFieldList> notifications = new Queue<EventFieldList>();

					// Each published EventFieldList goes to EventCallback in order, using the
					// handle held by the MonitoredItem rather than MonitoringData.ItemHandle.
					if (monitoringData.MonitoredItem.Publish(m_server.DefaultRequestContext, notifications))
					{
						if (monitoringData.EventCallback != null)
						{
							while (notifications.Count > 0)
							{
								monitoringData.EventCallback(m_server.DefaultRequestContext, monitoringData.MonitoredItem.ItemHandle, notifications.Dequeue(), monitoringData.CallbackData);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error invoking internal client notification callbacks.");
			}
		}

		/// <summary>
		/// Handles the OnCreateComplete event of the event monitored item.
		/// </summary>
		private void OnCreateEventMonitoredItemsComplete(
			NotifierOperationHandle operationHandle,
			object callbackData,
			MonitoredItemHandle itemHandle,
			EventMonitoringResult result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnCreateEventMonitoredItemsComplete");

			try
			{
				CreateMonitoredAsyncRequestData requestData = callbackData as CreateMonitoredAsyncRequestData;
				MonitoringData monitoringData = null;

				lock (requestData)
				{
					// set the result for the create monitored items request.
					if (result.StatusCode.IsGood())
					{
						MonitoredItemCreateRequest request = requestData.Requests[operationHandle.Index];

						monitoringData = requestData.MonitoredItems[operationHandle.Index];
						// The manager's handle is kept for later modify, delete and
						// SetMonitoringMode calls.
						monitoringData.ItemHandle = itemHandle;

						// initialize any new instance.
						if (request.UserData is InternalClientFullEventMonitoredItem)
						{
							// Full items register OnEvent with this MonitoringData as state,
							// through the MonitoredItem's CreationComplete.
							requestData.Results[operationHandle.Index] = monitoringData.MonitoredItem.CreationComplete(
								itemHandle,
								OnEvent,
								monitoringData,
								result);
						}
						else
						{
							// Fast items get a result with only MonitoredItemId set.
							requestData.Results[operationHandle.Index] = new MonitoredItemCreateResult() { MonitoredItemId = monitoringData.ItemHandle.MonitoredItemId };
						}
					}
					else
					{
						requestData.Results[operationHandle.Index] = new MonitoredItemCreateResult() { StatusCode = result.StatusCode };
					}

					// signal completion.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}

				// add the object to the collection.
				if (monitoringData != null)
				{
					lock (m_lock)
					{
						// Event items share m_monitoredItems with data items, so an id is looked
						// up the same way by every later batch.
						m_monitoredItems.Add(monitoringData.ItemHandle.MonitoredItemId, monitoringData);
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnCreateEventMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnCreateEventMonitoredItemsComplete");
			}
		}

		/// <summary>
		/// Modifies a set of event monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="itemsToModify">The monitored items that should be modified.</param>
		/// <returns>The results.</returns>
		public List<MonitoredItemModifyResult> ModifyEventMonitoredItems(
			RequestContext context,
			IList<MonitoredItemModifyRequest> itemsToModify)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.ModifyEventMonitoredItem()");

			ModifyMonitoredAsyncRequestData requestData = null;

			try
			{
				// create operation states.
				MonitoredItemModifyResultCollection results = new MonitoredItemModifyResultCollection(itemsToModify.Count);
				List<MonitoredItemOperationHandle> handles = new List<MonitoredItemOperationHandle>(itemsToModify.Count);
				Dictionary<IEventManager, TransactionHandle> transactions = new Dictionary<IEventManager, TransactionHandle>();

				requestData = new ModifyMonitoredAsyncRequestData();
				requestData.Context = context;
				requestData.Requests = itemsToModify;
				requestData.MonitoredItems = new List<MonitoringData>();
				requestData.Results = results;
				requestData.OperationCount = itemsToModify.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToModify.Count; ii++)
				{
					MonitoringData monitoringData = null;

					// look up the monitored item.
					lock (m_lock)
					{
						// Ids not present in m_monitoredItems get BadMonitoredItemIdInvalid.
						if (!m_monitoredItems.TryGetValue(itemsToModify[ii].MonitoredItemId, out monitoringData))
						{
							results.Add(new MonitoredItemModifyResult() { StatusCode = StatusCodes.BadMonitoredItemIdInvalid });
							requestData.MonitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}
					}

					// create a monitored item handle.
					MonitoredItemHandle itemHandle = monitoringData.ItemHandle;

					TransactionHandle transaction = null;

					// create the transaction the first time that an event manager is encountered.
					if (!transactions.TryGetValue(itemHandle.EventManager, out transaction))
					{
						// Event items carry their event manager in the handle; the transaction is
						// opened on it with OnModifyEventMonitoredItemsComplete.
						StatusCode error = itemHandle.EventManager.BeginEventTransaction(
							context,
							(uint)itemsToModify.Count,
							TransactionType.ModifyMonitoredItems,
							OnModifyEventMonitoredItemsComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(error))
						{
							results.Add(new MonitoredItemModifyResult() { StatusCode = error });
							requestData.MonitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(itemHandle.EventManager, transaction);
					}

					handles.Add(new MonitoredItemOperationHandle(itemHandle) { Index = ii, Transaction = transaction });
					results.Add(null);
					// Kept at the request index so the callback can reach the MonitoredItem.
					requestData.MonitoredItems.Add(monitoringData);
				}

				// begin the individual operations.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						// Each modify request goes to the event manager with its handle; a bad
						// return completes the item.
						StatusCode error = handles[ii].EventManager.BeginModifyEventMonitoring(
							handles[ii],
							itemsToModify[handles[ii].Index]);

						if (StatusCode.IsBad(error))
						{
							results[handles[ii].Index] = new MonitoredItemModifyResult() { StatusCode = error };

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					// Same lock handshake as the other batches.
					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IEventManager, TransactionHandle> transaction in transactions)
				{
					transaction.Key.FinishEventTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.ModifyEventMonitoredItem()");
			}
		}

		/// <summary>
		/// Handles the OnModifyComplete event of the event monitored item.
		/// </summary>
		private void OnModifyEventMonitoredItemsComplete(
			MonitoredItemOperationHandle operationHandle,
			object callbackData,
			EventMonitoringResult result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnModifyEventMonitoredItemsComplete");

			try
			{
				ModifyMonitoredAsyncRequestData requestData = callbackData as ModifyMonitoredAsyncRequestData;

				lock (requestData)
				{
					// set the result for the modify monitored items request.
					if (result.StatusCode.IsGood())
					{
						MonitoringData monitoringData = requestData.MonitoredItems[operationHandle.Index];

						if (monitoringData.MonitoredItem != null)
						{
							// Event modification passes only the manager's result, with no
							// timestamps argument.
							requestData.Results[operationHandle.Index] = monitoringData.MonitoredItem.ModificationComplete(
								result);
						}
						else
						{
							// Fast event items have no MonitoredItem and get a default result.
							requestData.Results[operationHandle.Index] = new MonitoredItemModifyResult();
						}
					}
					else
					{
						requestData.Results[operationHandle.Index] = new MonitoredItemModifyResult() { StatusCode = result.StatusCode };
					}

					// signal completion.
					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnModifyEventMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnModifyEventMonitoredItemsComplete");
			}
		}

		/// <summary>
		/// Deletes a set of event monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="itemsToDelete">The ids of monitored items that should be deleted.</param>
		/// <returns>The results.</returns>
		public List<StatusCode> DeleteEventMonitoredItems(
			RequestContext context,
			IList<uint> itemsToDelete)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.DeleteEventMonitoredItem()");

			DeleteMonitoredAsyncRequestData requestData = null;

			try
			{
				// create operation states.
				StatusCodeCollection results = new StatusCodeCollection(itemsToDelete.Count);
				List<MonitoredItemOperationHandle> handles = new List<MonitoredItemOperationHandle>(itemsToDelete.Count);
				Dictionary<IEventManager, TransactionHandle> transactions = new Dictionary<IEventManager, TransactionHandle>();

				requestData = new DeleteMonitoredAsyncRequestData();
				requestData.Context = context;
				requestData.Results = results;
				requestData.OperationCount = itemsToDelete.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToDelete.Count; ii++)
				{
					MonitoringData monitoringData = null;

					// look up the monitored item.
					lock (m_lock)
					{
						// Unknown ids fail at once with BadMonitoredItemIdInvalid.
						if (!m_monitoredItems.TryGetValue(itemsToDelete[ii], out monitoringData))
						{
							results.Add(StatusCodes.BadMonitoredItemIdInvalid);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}
					}

					// create a monitored item handle.
					MonitoredItemHandle itemHandle = monitoringData.ItemHandle;
					TransactionHandle transaction = null;

					// create the transaction the first time that an event manager is encountered.
					if (!transactions.TryGetValue(itemHandle.EventManager, out transaction))
					{
						// Delete transactions are opened on the event manager stored in the
						// handle.
						StatusCode error = itemHandle.EventManager.BeginEventTransaction(
							context,
							(uint)itemsToDelete.Count,
							TransactionType.DeleteMonitoredItems,
							OnDeleteEventMonitoredItemsComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(error))
						{
							results.Add(error);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(itemHandle.EventManager, transaction);
					}

					handles.Add(new MonitoredItemOperationHandle(itemHandle) { Index = ii, Transaction = transaction });
					// BadTimeout placeholder until the manager reports.
					results.Add(StatusCodes.BadTimeout);
				}

				// begin the individual operations.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						// Stopping needs only the handle; a bad return replaces the placeholder.
						StatusCode error = handles[ii].EventManager.BeginStopEventMonitoring(handles[ii]);

						if (StatusCode.IsBad(error))
						{
							results[handles[ii].Index] = error;

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IEventManager, TransactionHandle> transaction in transactions)
				{
					// Each event manager's transaction is finished after every stop has begun.
					transaction.Key.FinishEventTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.DeleteEventMonitoredItem()");
			}
		}

		/// <summary>
		/// Handles the OnDeleteComplete event of the event monitored item.
		/// </summary>
		private void OnDeleteEventMonitoredItemsComplete(
			MonitoredItemOperationHandle operationHandle,
			object callbackData,
			StatusCode result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnDeleteEventMonitoredItemsComplete");

			try
			{
				DeleteMonitoredAsyncRequestData requestData = callbackData as DeleteMonitoredAsyncRequestData;

				lock (requestData)
				{
					// Stores the manager's status at the request's index.
					requestData.Results[operationHandle.Index] = result;

					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}

				lock (m_lock)
				{
					// Removed from m_monitoredItems regardless of the delete result.
					m_monitoredItems.Remove(operationHandle.MonitoredItemId);
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnDeleteEventMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnDeleteEventMonitoredItemsComplete");
			}
		}
		#endregion

		#region SetMonitoringMode

		/// <summary>
		/// Sets the monitoring mode for a set of monitored items.
		/// </summary>
		/// <param name="context">The operation context.</param>
		/// <param name="monitoringMode">The monitoring mode.</param>
		/// <param name="itemsToModify">The ids of monitored items.</param>
		/// <returns>The results.</returns>
		public List<StatusCode> SetMonitoringMode(RequestContext context, MonitoringMode monitoringMode, IList<uint> itemsToModify)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> ServerClient.SetMonitoringMode()");

			SetMonitoringModeAsyncRequestData requestData = null;

			try
			{
				// create operation states.
				StatusCodeCollection results = new StatusCodeCollection(itemsToModify.Count);
				// Parallel to results: the MonitoredItem of each found item, or null for failures
				// and fast items.
				List<MonitoredItem> monitoredItems = new List<MonitoredItem>();
				List<MonitoredItemOperationHandle> handles = new List<MonitoredItemOperationHandle>(itemsToModify.Count);
				Dictionary<IIOManager, TransactionHandle> transactions = new Dictionary<IIOManager, TransactionHandle>();

				requestData = new SetMonitoringModeAsyncRequestData();
				requestData.Context = context;
				// The mode is stored so the completion callback can apply it to each
				// MonitoredItem.
				requestData.MonitoringMode = monitoringMode;
				requestData.MonitoredItems = monitoredItems;
				requestData.Results = results;
				requestData.OperationCount = itemsToModify.Count;

				bool complete = false;
				// create operation handles.
				for (int ii = 0; ii < itemsToModify.Count; ii++)
				{
					MonitoringData monitoringData = null;

					// look up the monitored item.
					lock (m_lock)
					{
						// Unknown ids fail at once with BadMonitoredItemIdInvalid.
						if (!m_monitoredItems.TryGetValue(itemsToModify[ii], out monitoringData))
						{
							results.Add(StatusCodes.BadMonitoredItemIdInvalid);
							monitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}
					}

					// create a monitored item handle.
					MonitoredItemHandle itemHandle = monitoringData.ItemHandle;
					TransactionHandle transaction = null;

					// create the transaction the first time that an I/O manager is encountered.
					if (!transactions.TryGetValue(itemHandle.IOManager, out transaction))
					{
						// The mode change goes through data transactions on the item's I/O
						// manager, with no timestamps.
						StatusCode error = itemHandle.IOManager.BeginDataTransaction(
							context,
							(uint)itemsToModify.Count,
							0,
							TimestampsToReturn.Neither,
							TransactionType.SetMonitoringMode,
							OnSetMonitoringModeComplete,
							requestData,
							out transaction);

						if (StatusCode.IsBad(error))
						{
							results.Add(error);
							monitoredItems.Add(null);

							if (requestData.OperationComplete())
							{
								complete = true;
							}

							continue;
						}

						transactions.Add(itemHandle.IOManager, transaction);
					}

					// The MonitoredItem list stays parallel to results. Each entry's current
					// parameters are sent with the new mode.
					monitoredItems.Add(monitoringData.MonitoredItem);
					// The request index lets the callback find both the MonitoredItem and the
					// result slot.
					handles.Add(new MonitoredItemOperationHandle(itemHandle) { Index = ii, Transaction = transaction });
					results.Add(StatusCodes.BadTimeout);
				}

				// begin the individual operations.
				bool waitForComplete = false;

				if (handles.Count > 0)
				{
					for (int ii = 0; ii < handles.Count; ii++)
					{
						// Fast items store a null MonitoredItem here, so the fixed settings they
						// were created with are sent instead.
						MonitoredItem monitoredItem = monitoredItems[handles[ii].Index];
						MonitoringParameters parameters = (monitoredItem != null) ? monitoredItem.GetMonitoringParameters() : new MonitoringParameters() { SamplingInterval = 0, QueueSize = 0, DiscardOldest = true };

						// The new mode is sent together with the parameters chosen above.
						StatusCode error = handles[ii].IOManager.BeginSetDataMonitoringMode(
							handles[ii],
							monitoringMode,
							parameters);

						if (StatusCode.IsBad(error))
						{
							results[handles[ii].Index] = error;

							if (requestData.OperationComplete())
							{
								complete = true;
							}
						}
					}

					lock (requestData)
					{
						if (requestData.OperationCount > 0)
						{
							requestData.Event = new ManualResetEvent(false);
							waitForComplete = true;
						}
					}
				}

				// complete the transactions.
				foreach (KeyValuePair<IIOManager, TransactionHandle> transaction in transactions)
				{
					transaction.Key.FinishDataTransaction(transaction.Value);
				}

				// wait for completion.
				requestData.WaitForComplete(context, waitForComplete);

				// return final results.
				return results;
			}
			finally
			{
				if (requestData != null)
				{
					requestData.Dispose();
				}

				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= ServerClient.SetMonitoringMode()");
			}
		}

		/// <summary>
		/// Handles the OnSetMonitoringModeComplete event of the data monitored item.
		/// </summary>
		private void OnSetMonitoringModeComplete(
			MonitoredItemOperationHandle operationHandle,
			object callbackData,
			StatusCode result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("=> ServerClient.OnDeleteDataMonitoredItemsComplete");

			try
			{
				SetMonitoringModeAsyncRequestData requestData = callbackData as SetMonitoringModeAsyncRequestData;

				lock (requestData)
				{
					if (result.IsGood())
					{
						// On success, the local MonitoredItem's mode is updated to match; fast
						// items have a null entry and are skipped by the null-conditional call.
						requestData.MonitoredItems[operationHandle.Index]?.SetMonitoringMode(requestData.MonitoringMode);
					}

					// The manager's status replaces the BadTimeout placeholder.
					requestData.Results[operationHandle.Index] = result;

					if (requestData.OperationComplete())
					{
						if (requestData.Event != null)
						{
							requestData.Event.Set();
						}
					}
				}
			}
			catch (Exception e)
			{
				TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error processing OnDeleteDataMonitoredItemsComplete.");
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow) TraceBase<TraceServerModuleInfo>.ProgramFlow("<= ServerClient.OnDeleteDataMonitoredItemsComplete");
			}
		}
		#endregion

		#region AsyncRequestData Class

		/// <summary>
		/// Stores the state for an asynchronous request.
		/// </summary>
		private abstract class AsyncRequestData : IDisposable
		{
			/// <summary>
			/// Gets or sets the context for the operation.
			/// </summary>
			/// <value>The context.</value>
			public RequestContext Context { get; set; }

			/// <summary>
			/// Gets or sets the number of operations.
			/// </summary>
			/// <value>The operation count.</value>
			public int OperationCount { get; set; }

			/// <summary>
			/// Gets or sets the event that is set when the operation is complete..
			/// </summary>
			/// <value>The event that signals completion.</value>
			public ManualResetEvent Event { get; set; }

			/// <summary>
			/// Disposes the unmanaged resourse.
			/// </summary>
			public void Dispose()
			{
				// Sets the event before closing it, so a thread still in WaitOne is released; any
				// error while doing so is ignored.
				if (Event != null)
				{
					try
					{
						Event.Set();
						Event.Close();
						Event = null;
					}
					catch
					{
						// ok.
					}
				}
			}

			/// <summary>
			/// Signals that an operation is complete.
			/// </summary>
			public bool OperationComplete()
			{
				// Locks the same object the callbacks lock; Monitor locks are reentrant, so
				// calling this inside lock(requestData) works. With OperationCount 3, three calls
				// return false, false, true; counts below 0 also return true.
				lock (this)
				{
					OperationCount--;

					// check if this the last operation to complete.
					if (OperationCount <= 0)
					{
						return true;
					}

					return false;
				}
			}

			/// <summary>
			/// Waits for all operations to complete.
			/// </summary>
			public void WaitForComplete(RequestContext context, bool needToBlock)
			{
				if (needToBlock)
				{
					// Copied to a local so the null check and the wait use the same event.
					ManualResetEvent waitEvent = Event;

					if (waitEvent != null)
					{
						// An OperationDeadline of 0 means no limit: WaitOne() blocks until the
						// last callback sets the event.
						if (context.OperationDeadline == 0)
						{
							waitEvent.WaitOne();
						}
						else
						{
							// Remaining time until the deadline: with a deadline of 10500 and a
							// tick count of 10000, the wait is 500 ms; a deadline already passed
							// gives 0, which only checks the event. The wait's outcome is not
							// reported, so callers return whatever results have arrived.
							double timeout = context.OperationDeadline - Utils.GetTickCount();
							waitEvent.WaitOne((timeout > 0) ? (int)timeout : 0);
						}
					}
				}
			}
		}

		/// <summary>
		/// Stores the state for an asynchronous browse request.
		/// </summary>
		private class BrowseAsyncRequestData : AsyncRequestData
		{
			/// <summary>
			/// Set by the callback on a good result; null when the manager has no more references.
			/// </summary>
			public ContinuationPoint ContinuationPoint { get; set; }

			/// <summary>
			/// The caller's list; the callback appends to it directly.
			/// </summary>
			public List<ReferenceDescription> References { get; set; }

			/// <summary>
			/// Status of the completed browse, checked after the wait.
			/// </summary>
			public StatusCode Result { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous BrowseNext request.
		/// </summary>
		private class BrowseNextAsyncRequestData : AsyncRequestData
		{
			public List<ReferenceDescription> References { get; set; }

			public ContinuationPoint ContinuationPoint { get; set; }

			public StatusCode Result { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous translate request.
		/// </summary>
		private class TranslateAsyncRequestData : AsyncRequestData
		{
			/// <summary>
			/// Status copied from the manager's BrowsePathResult.
			/// </summary>
			public StatusCode StatusCode { get; set; }

			/// <summary>
			/// The caller's result, which receives the targets.
			/// </summary>
			public BrowsePathResult Result { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous read request.
		/// </summary>
		private class ReadAsyncRequestData : AsyncRequestData
		{
			/// <summary>
			/// Filled in request order; callbacks replace null placeholders by index.
			/// </summary>
			public DataValueCollection Results { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous write request.
		/// </summary>
		private class WriteAsyncRequestData : AsyncRequestData
		{
			#region Public Properties
			public StatusCodeCollection Results { get; set; }
			#endregion
		}

		/// <summary>
		/// Stores the state for an asynchronous call request.
		/// </summary>
		private class CallAsyncRequestData : AsyncRequestData
		{
			public CallMethodResultCollection Results { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous create monitored items request.
		/// </summary>
		private class CreateMonitoredAsyncRequestData : AsyncRequestData
		{
			/// <summary>
			/// The original requests; UserData on each tells fast items from full ones.
			/// </summary>
			public IList<MonitoredItemCreateRequest> Requests { get; set; }

			/// <summary>
			/// One slot per request, null for items that never started.
			/// </summary>
			public List<MonitoringData> MonitoredItems { get; set; }

			public MonitoredItemCreateResultCollection Results { get; set; }
		}

		/// <summary>
		/// Stores the state of a monitored item created by the internal client.
		/// </summary>
		private class MonitoringData
		{
			#region Public Members
			/// <summary>
			/// Set by the create callback; supplies the MonitoredItemId and the I/O or event
			/// manager for later calls.
			/// </summary>
			public MonitoredItemHandle ItemHandle;
			/// <summary>
			/// Null for fast items, which have no local queue.
			/// </summary>
			public MonitoredItem MonitoredItem;
			/// <summary>
			/// Caller callback for full data items, invoked once per published notification.
			/// </summary>
			public InternalClientDataChangeEventHandler DataChangeCallback;
			/// <summary>
			/// Caller callback for full event items.
			/// </summary>
			public InternalClientEventEventHandler EventCallback;
			/// <summary>
			/// Caller state passed back with every callback.
			/// </summary>
			public object CallbackData;
			#endregion
		}

		/// <summary>
		/// Stores the state for an asynchronous modify monitored items request.
		/// </summary>
		private class ModifyMonitoredAsyncRequestData : AsyncRequestData
		{
			public IList<MonitoredItemModifyRequest> Requests { get; set; }

			/// <summary>
			/// MonitoringData per request index, or null for items that failed early.
			/// </summary>
			public List<MonitoringData> MonitoredItems { get; set; }

			public List<MonitoredItemModifyResult> Results { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous delete monitored items request.
		/// </summary>
		private class DeleteMonitoredAsyncRequestData : AsyncRequestData
		{
			public List<StatusCode> Results { get; set; }
		}

		/// <summary>
		/// Stores the state for an asynchronous set monitoring mode request.
		/// </summary>
		private class SetMonitoringModeAsyncRequestData : AsyncRequestData
		{
			public MonitoringMode MonitoringMode { get; set; }

			/// <summary>
			/// MonitoredItem per request index, or null for failures and fast items.
			/// </summary>
			public List<MonitoredItem> MonitoredItems { get; set; }

			public List<StatusCode> Results { get; set; }
		}
		#endregion

		#region Private Members
		/// <summary>
		/// Guards m_monitoredItems only; each request data object is locked separately.
		/// </summary>
		private object m_lock = new object();
		private ServerManager m_server;
		/// <summary>
		/// Shared by data and event items; keys are the MonitoredItemIds from the managers' item
		/// handles.
		/// </summary>
		Dictionary<UInt32,MonitoringData> m_monitoredItems;
		SubscriptionLimits m_limits;
		#endregion
	}
}
