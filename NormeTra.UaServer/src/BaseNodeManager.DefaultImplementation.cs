using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Default implementation of the <see cref="BaseNodeManager"/>.
    /// </summary>
    public partial class BaseNodeManager
    {
        //==============================================================================
        // INodeManagementManager

        #region INodeManagementManager Members
        /// <summary>
        /// Creates an method in the node manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">Settings. See <see cref="CreateMethodSettings"/></param>
        /// <returns>The new <see cref="MethodNode"/></returns>
        /// <exception cref="StatusException">Thrown if any error occurs.</exception>
        public MethodNode CreateMethod(
            RequestContext context,
            CreateMethodSettings settings)
        {
            NodeId assignedNodeId;
            // AddNode does the creation and validation; any bad status is raised as an exception,
            // so callers never see a partially created node from a failed add.
            var statusCode = AddNode(context, settings.Settings, out assignedNodeId);
            if (statusCode.IsBad())
            {
                throw new StatusException(statusCode);
            }

            // The node is looked up again after AddNode so that the caller's extra settings are
            // applied to the stored instance; a node of another class yields null and the extra
            // settings are skipped.
            var methodNode = FindInMemoryNode(assignedNodeId) as MethodNode;
            if (methodNode != null)
            {
                methodNode.UserData = settings.NodeData;

                // set the modelling rule
                if (!NodeId.IsNull(settings.ModellingRuleId))
                {
                    methodNode.ModellingRuleId = settings.ModellingRuleId;
                }
                // check if the argument array need to be created
                if (settings.InputArguments != null)
                {
                    // The input arguments are exposed as a read-only one-dimensional Argument
                    // array property named "InputArguments" below the method.
                    var variableSettings = new CreateVariableSettings
                    {
                        ParentNodeId = methodNode.NodeId,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        BrowseName = new QualifiedName("InputArguments"),
                        TypeDefinitionId = VariableTypeIds.PropertyType,
                        DataType = DataTypeIds.Argument,
                        ValueRank = ValueRanks.OneDimension,
                        AccessLevel = AccessLevels.CurrentRead
                    };
                    variableSettings.Value = new Variant(settings.InputArguments);
                    // set the modelling rule
                    var inargs = CreateVariable(context, variableSettings);
                    // The argument property follows its method: when the method has any modelling
                    // rule, the property is marked Mandatory so that every instance of the type
                    // gets the argument list.
                    if (!NodeId.IsNull(settings.ModellingRuleId))
                    {
                        inargs.ModellingRuleId = ObjectIds.ModellingRule_Mandatory;
                    }
                }
                if (settings.OutputArguments != null)
                {
                    // The output arguments are exposed as a read-only one-dimensional Argument
                    // array property named "OutputArguments" below the method.
                    var variableSettings = new CreateVariableSettings
                    {
                        ParentNodeId = methodNode.NodeId,
                        ReferenceTypeId = ReferenceTypeIds.HasProperty,
                        BrowseName = new QualifiedName("OutputArguments"),
                        TypeDefinitionId = VariableTypeIds.PropertyType,
                        DataType = DataTypeIds.Argument,
                        ValueRank = ValueRanks.OneDimension,
                        AccessLevel = AccessLevels.CurrentRead
                    };
                    variableSettings.Value = new Variant(settings.OutputArguments);
                    // set the modelling rule
                    var outargs = CreateVariable(context, variableSettings);
                    // Same rule as for the input arguments: a method with a modelling rule makes
                    // its output argument property Mandatory.
                    if (!NodeId.IsNull(settings.ModellingRuleId))
                    {
                        outargs.ModellingRuleId = ObjectIds.ModellingRule_Mandatory;
                    }
                }
                

                // Recording the parent as owner makes the method part of its parent's lifetime
                // rather than a free-standing node.
                if (settings.ParentAsOwner)
                {
                    methodNode.ParentNodeId = settings.ParentNodeId;
                }
            }
            return methodNode;
        }

        /// <summary>
        /// Creates an view in the node manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">Settings. See <see cref="CreateViewSettings"/></param>
        /// <returns>The new <see cref="ViewNode"/></returns>
        /// <exception cref="StatusException">Thrown if any error occurs.</exception>
        public ViewNode CreateView(
            RequestContext context,
            CreateViewSettings settings)
        {
            NodeId assignedNodeId;
            var statusCode = AddNode(context, settings.Settings, out assignedNodeId);
            if (statusCode.IsBad())
            {
                throw new StatusException(statusCode);
            }
            
            var viewNode = FindInMemoryNode(assignedNodeId) as ViewNode;
            if (viewNode != null)
            {
                viewNode.UserData = settings.NodeData;
               
                // As for methods, the view is tied to its parent only when the caller asks for it.
                if (settings.ParentAsOwner)
                {
                    viewNode.ParentNodeId = settings.ParentNodeId;
                }
            }
            return viewNode;
        }

        /// <summary>
        /// Creates an object type in the node manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">Settings. See <see cref="CreateObjectTypeSettings"/></param>
        /// <returns>The new <see cref="ObjectTypeNode"/></returns>
        /// <exception cref="StatusException">Thrown if any error occurs.</exception>
        public ObjectTypeNode CreateObjectTypeNode(
            RequestContext context,
            CreateObjectTypeSettings settings)
        {
            NodeId assignedNodeId;
            var statusCode = AddNode(context, settings.Settings, out assignedNodeId);
            if (statusCode.IsBad())
            {
                throw new StatusException(statusCode);
            }

            var objectTypeNode = FindInMemoryNode(assignedNodeId) as ObjectTypeNode;
            if (objectTypeNode != null)
            {
                objectTypeNode.UserData = settings.NodeData;
            }
            return objectTypeNode;
        }

        /// <summary>
        /// Creates an variable type in the node manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">Settings. See <see cref="CreateVariableTypeSettings"/></param>
        /// <returns>The new <see cref="VariableTypeNode"/></returns>
        /// <exception cref="StatusException">Thrown if any error occurs.</exception>
        public VariableTypeNode CreateVariableTypeNode(
            RequestContext context,
            CreateVariableTypeSettings settings)
        {
            NodeId assignedNodeId;
            var statusCode = AddNode(context, settings.Settings, out assignedNodeId);
            if (statusCode.IsBad())
            {
                throw new StatusException(statusCode);
            }

            var variableTypeNode = FindInMemoryNode(assignedNodeId) as VariableTypeNode;
            if (variableTypeNode != null)
            {
                variableTypeNode.UserData = settings.NodeData;
            }
            return variableTypeNode;
        }

        /// <summary>
        /// Creates an data type in the node manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">Settings. See <see cref="CreateDataTypeSettings"/></param>
        /// <returns>The new <see cref="DataTypeNode"/></returns>
        /// <exception cref="StatusException">Thrown if any error occurs.</exception>
        public DataTypeNode CreateDataTypeNode(
            RequestContext context,
            CreateDataTypeSettings settings)
        {
            NodeId assignedNodeId;
            var statusCode = AddNode(context, settings.Settings, out assignedNodeId);
            if (statusCode.IsBad())
            {
                throw new StatusException(statusCode);
            }

            var dataTypeNode = FindInMemoryNode(assignedNodeId) as DataTypeNode;
            if (dataTypeNode != null)
            {
                dataTypeNode.UserData = settings.NodeData;
            }

            DataTypeDefinitionSettings dataTypeDefinition = settings.DataTypeDefinition;
            if (dataTypeDefinition == null)
            {
                // Only a data type whose supertype chain reaches Structure gets an empty structure
                // definition by default, so that fields can be added later; other types without a
                // supplied definition keep a null definition.
                if (dataTypeNode.SuperTypeId != null && Server.TypeManager.IsTypeOf(dataTypeNode.SuperTypeId, DataTypeIds.Structure))
                {
                    dataTypeDefinition = new StructureDefinitionSettings();
                }
            }
            dataTypeNode.DataTypeDefinitionSettings = dataTypeDefinition;

            // Some additional structure setting are needed
            var def = dataTypeNode.DataTypeDefinitionSettings as StructureDefinitionSettings;
            if (def != null)
            {
                // The structure definition needs its owning node and supertype so that inherited
                // fields can be resolved through the definition helper.
                def.DataTypeNode = dataTypeNode;
                def.SuperTypeId = dataTypeNode.SuperTypeId;
                // A helper supplied by the caller is kept; this node manager is the fallback used
                // to look up encodings and parent fields.
                if (def.DefinitionHelper == null)
                {
                    def.DefinitionHelper = this;
                }
                // Only a direct Union supertype switches the kind to Union; a type derived from a
                // subtype of Union keeps the kind the settings already carry.
                if (dataTypeNode.SuperTypeId == DataTypeIds.Union)
                {
                    def.Type = StructureType.Union;
                }
            }
            return dataTypeNode;
        }

        /// <summary>
        /// Creates an reference type in the node manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="settings">Settings. See <see cref="CreateReferenceTypeSettings"/></param>
        /// <returns>The new <see cref="ReferenceTypeNode"/></returns>
        /// <exception cref="StatusException">Thrown if any error occurs.</exception>
        public ReferenceTypeNode CreateReferenceTypeNode(
            RequestContext context,
            CreateReferenceTypeSettings settings)
        {
            NodeId assignedNodeId;
            var statusCode = AddNode(context, settings.Settings, out assignedNodeId);
            if (statusCode.IsBad())
            {
                throw new StatusException(statusCode);
            }

            var referenceTypeNode = FindInMemoryNode(assignedNodeId) as ReferenceTypeNode;
            if (referenceTypeNode != null)
            {
                referenceTypeNode.UserData = settings.NodeData;
            }
            return referenceTypeNode;
        }
        #endregion

        //==============================================================================
        // IDefinitionHelper

        #region IDefinitionHelper Members
        /// <summary>
        /// Returns the encoding nodeId for the specified datatype.
        /// </summary>
        /// <param name="dataTypeId">The data type id</param>
        /// <param name="encodingName">Name of the encoding.</param>
        /// <returns>The NodeId for the encoding or null if it is not available.</returns>
        public NodeId EncodingId(NodeId dataTypeId, QualifiedName encodingName)
        {
            BrowsePathResult result = new BrowsePathResult();

            // find the default binary encoding.
            StatusCode statusCode = Server.InternalClient.Translate(
                Server.DefaultRequestContext,
                dataTypeId,
                new RelativePath
                {
                    Elements = new RelativePathElementCollection
                        {
                            new RelativePathElement
                            {
                                ReferenceTypeId = ReferenceTypeIds.HasEncoding,
                                TargetName = new QualifiedName("Default Binary"),
                                IsInverse = false
                            }
                        }
                },
                0,
                result);
            // Both the call status and the per-path status must be good; a failed translation
            // returns null rather than throwing.
            if (statusCode.IsGood())
            {
                if (result.StatusCode.IsGood() && result.Targets != null && result.Targets.Count > 0)
                {
                    // When several encodings match, only the first target is used.
                    return (NodeId)result.Targets[0].TargetId;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the structure fields for the specified data type (all parenting fields are included).
        /// </summary>
        /// <param name="dataTypeId">The data type id</param>
        /// <returns>An empty collection if all fields could not be found.</returns>
        public StructureFieldDataTypeCollection StructureFields(NodeId dataTypeId)
        {
            var node = FindInMemoryNode(dataTypeId);
            if (node != null)
            {
                DataTypeNode dataType = node as DataTypeNode;
                if (dataType != null)
                {
                    DataTypeDefinitionSettings definition = dataType.DataTypeDefinitionSettings;
                    if (definition != null && definition is StructureDefinitionSettings)
                    {
                        // A clone is returned so that callers can extend or reorder the fields
                        // without changing the stored definition.
                        return (definition as StructureDefinitionSettings).Fields.Clone() as StructureFieldDataTypeCollection;
                    }
                }
                // A node held in memory that is not a structure data type gives an empty
                // collection and is not read again through the client.
                return new StructureFieldDataTypeCollection();
            }
            // A node held by another node manager is read through the internal client; its
            // definition is only used when its encoding type is StructureDefinition.
            var definitionData = Server.InternalClient.ReadAttribute<ExtensionObject>(
                Server.DefaultRequestContext,
                dataTypeId,
                Attributes.DataTypeDefinition);
            if (definitionData != null && (NodeId)definitionData.TypeId == DataTypeIds.StructureDefinition)
            {
                return (definitionData.Body as StructureDefinitionDataType).Fields.Clone() as StructureFieldDataTypeCollection;
            }

            // Non-structure types and unreadable definitions both yield an empty collection rather
            // than null.
            return new StructureFieldDataTypeCollection(); // not a structure!
        }
        #endregion

        /// <summary>
        /// Updates the common attributes in a node using the node attributes.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        private void UpdateNode(
            Node node,
            NodeId nodeId,
            QualifiedName browseName,
            NodeAttributes attributes
            )
        {
            // When the client gives no NodeId, one is generated from the browse name and the node
            // class in the default namespace.
            node.NodeId = (NodeId.IsNull(nodeId)) ? CreateNodeId(null, browseName, NodeClassFromAttributes(attributes), DefaultNamespaceIndex) : nodeId;
            node.BrowseName = browseName;
            // The display name defaults to the browse name text and is only replaced when the
            // client marks DisplayName as specified.
            node.DisplayName = node.BrowseName.Name;
            // Each attribute is taken only when its bit is set in SpecifiedAttributes; unset bits
            // leave the defaults, even if the field carries a value.
            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.DisplayName) != 0u)
            {
                node.DisplayName = attributes.DisplayName;
            }
            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.Description) != 0u)
            {
                node.Description = attributes.Description;
            }
            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.WriteMask) != 0u)
            {
                node.WriteMask = attributes.WriteMask;
            }
            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.UserWriteMask) != 0u)
            {
                node.WriteMask = attributes.UserWriteMask;
            }
        }

        /// <summary>
        /// Creates the object node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <param name="typeDefinitionId">The type definition id.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="optionalBrowsePaths">The optional browse paths.</param>
        /// <returns>The created nodes.</returns>
        /// <exception cref="StatusException">Thrown if any problems occur.</exception>
        private List<Node> CreateObjectNode(
            RequestContext context,
            BrowseHandle parent,
            NodeId referenceTypeId,
            NodeId typeDefinitionId,
            NodeId nodeId,
            QualifiedName browseName,
            ObjectAttributes attributes,
            IList<string> optionalBrowsePaths
            )
        {
            if (NodeId.IsNull(typeDefinitionId))
            {
                typeDefinitionId = ObjectTypeIds.BaseObjectType;
            }
            // The type hierarchy is resolved before the node is built, so an unknown type
            // definition fails before anything is created.
            FullyInstantiatedType hierarchy = CreateFullyInstantiatedType(context, NodeClass.ObjectType, typeDefinitionId);

            // create the instance.
            var node = new ObjectNode();
            node.NodeClass = NodeClass.Object;
            // The description starts from the type definition and is replaced by UpdateNode when
            // the client supplies one.
            node.Description = hierarchy.TypeDefinition.Description;
            node.TypeDefinitionId = typeDefinitionId;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((((NodeAttributes)attributes).SpecifiedAttributes & (uint)NodeAttributesMask.EventNotifier) != 0u)
            {
                node.EventNotifier = attributes.EventNotifier;
            }
            // assign the object to its parent.
            if (parent != null)
            {
                // The reference points from the parent to the new node; with no parent the node is
                // created unattached.
                node.AddReference(referenceTypeId, true, parent.NodeId);
            }

            // return any nodes that complete the instance.
            return CopyNodesFromHierarchy(node, hierarchy, optionalBrowsePaths);
        }

        /// <summary>
        /// Creates the variable node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <param name="typeDefinitionId">The type definition id.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <param name="optionalBrowsePaths">The optional browse paths.</param>
        /// <returns>The created nodes.</returns>
        /// <exception cref="StatusException">Thrown if any problems occur.</exception>
        private List<Node> CreateVariableNode(
            RequestContext context,
            BrowseHandle parent,
            NodeId referenceTypeId,
            NodeId typeDefinitionId,
            NodeId nodeId,
            QualifiedName browseName,
            VariableAttributes attributes,
            IList<string> optionalBrowsePaths)
        {
            if (NodeId.IsNull(typeDefinitionId))
            {
                typeDefinitionId = VariableTypeIds.BaseDataVariableType;
            }
            // must validate some of the common attributes first
            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.DataType) != 0u)
            {
                // The supplied data type must exist as a DataType node; otherwise the request
                // fails with BadDataTypeIdUnknown before any node is built.
                var dataTypeMetadata = m_server.InternalClient.GetNodeMetadata(context, attributes.DataType, NodeMetadataMask.NodeClass, NodeClass.DataType);
                if (dataTypeMetadata == null)
                {
                    throw new StatusException(StatusCodes.BadDataTypeIdUnknown);
                }
            }

            FullyInstantiatedType hierarchy = CreateFullyInstantiatedType(context, NodeClass.VariableType, typeDefinitionId);

            // create the instance.
            VariableNode node = new VariableNode();
            node.NodeClass = NodeClass.Variable;
            node.Description = hierarchy.TypeDefinition.Description;
            node.TypeDefinitionId = typeDefinitionId;
            // Defaults for a new variable: readable and writable, continuous sampling, not
            // historized; client-specified attributes override them below.
            node.AccessLevel = AccessLevels.CurrentRead | AccessLevels.CurrentWrite; // default
            node.MinimumSamplingInterval = MinimumSamplingIntervals.Continuous;
            node.Historizing = false;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            // DataType, ValueRank and ArrayDimensions are first inherited from the variable type,
            // then overridden by attributes the client specified.
            var typeNode = hierarchy.TypeDefinition as VariableTypeNode;
            if (typeNode != null)
            {
                node.DataType = typeNode.DataType;
                node.ValueRank = typeNode.ValueRank;
                node.ArrayDimensions = typeNode.ArrayDimensions;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.DataType) != 0u)
            {
                node.DataType = attributes.DataType;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.ValueRank) != 0u)
            {
                node.ValueRank = attributes.ValueRank;
                // After a new value rank, inherited array dimensions are cleared when the
                // validator rejects the pair, so stale dimensions from the type do not carry over.
                if (!TypeUtils.ValidateArrayDimensions(node.ValueRank, node.ArrayDimensions))
                {
                    node.ArrayDimensions = null;
                }
            }

            // Client array dimensions are only taken when they match the value rank already in
            // effect; this is why ValueRank is applied first.
            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.ArrayDimensions) != 0u && TypeUtils.ValidateArrayDimensions(node.ValueRank, attributes.ArrayDimensions))
            {
                node.ArrayDimensions = attributes.ArrayDimensions;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.MinimumSamplingInterval) != 0u)
            {
                node.MinimumSamplingInterval = attributes.MinimumSamplingInterval;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.Historizing) != 0u)
            {
                node.Historizing = attributes.Historizing;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.AccessLevel) != 0u)
            {
                node.AccessLevel = attributes.AccessLevel;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.Value) != 0u)
            {
                node.Value = attributes.Value;
            }

            // Only the extended attributes class carries AccessLevelEx, and only when its set flag
            // is true.
            if (attributes is VariableAttributesEx)
            {
                VariableAttributesEx extension = attributes as VariableAttributesEx;
                if (extension.AccessLevelExSet)
                {
                    node.AccessLevelEx = extension.AccessLevelEx;
                }
            }

            // assign the variable to its parent.
            if (parent != null)
            {
                node.AddReference(referenceTypeId, true, parent.NodeId);
            }

            // return any nodes that complete the instance.
            return CopyNodesFromHierarchy(node, hierarchy, optionalBrowsePaths);
        }

        /// <summary>
        /// Creates the method node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>The created node.</returns>
        private List<Node> CreateMethodNode(
            RequestContext context,
            BrowseHandle parent,
            NodeId referenceTypeId,
            NodeId nodeId,
            QualifiedName browseName,
            MethodAttributes attributes)
        {
            // create the instance.
            MethodNode node = new MethodNode();
            node.NodeClass = NodeClass.Method;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.Executable) != 0u)
            {
                node.Executable = attributes.Executable;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.UserExecutable) != 0u)
            {
                node.UserExecutable = attributes.UserExecutable;
            }

            // assign the method to its parent.
            node.AddReference(
                referenceTypeId,
                true,
                parent.NodeId);

            // return any nodes that complete the instance.
            return new List<Node> { node };
        }

        /// <summary>
        /// Creates the view node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="parent">The parent.</param>
        /// <param name="referenceTypeId">The reference type id.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>The created node.</returns>
        private List<Node> CreateViewNode(
            RequestContext context,
            BrowseHandle parent,
            NodeId referenceTypeId,
            NodeId nodeId,
            QualifiedName browseName,
            ViewAttributes attributes)
        {
            // create the instance.
            ViewNode node = new ViewNode();
            node.NodeClass = NodeClass.View;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.ContainsNoLoops) != 0u)
            {
                node.ContainsNoLoops = attributes.ContainsNoLoops;
            }

            // assign the view to its parent.
            node.AddReference(
                referenceTypeId,
                true,
                parent.NodeId);

            return new List<Node> { node };
        }

        /// <summary>
        /// Creates the object type node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="superType">Type of the super.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>The created nodes.</returns>
        private List<Node> CreateObjectTypeNode(
            RequestContext context,
            BrowseHandle superType,
            NodeId nodeId,
            QualifiedName browseName,
            ObjectTypeAttributes attributes)
        {
            // create the instance.
            ObjectTypeNode node = new ObjectTypeNode();
            node.NodeClass = NodeClass.ObjectType;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.IsAbstract) != 0u)
            {
                node.IsAbstract = attributes.IsAbstract;
            }

            // set the type.
            if (superType != null)
            {
                node.SuperTypeId = superType.NodeId;
            }
            else
            {
                node.SuperTypeId = ObjectTypeIds.BaseObjectType;
            }

            return new List<Node> { node };
        }

        /// <summary>
        /// Creates the variable type node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="superType">Type of the super.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>The created nodes.</returns>
        private List<Node> CreateVariableTypeNode(
            RequestContext context,
            BrowseHandle superType,
            NodeId nodeId,
            QualifiedName browseName,
            VariableTypeAttributes attributes)
        {
            // create the instance.
            VariableTypeNode node = new VariableTypeNode();
            node.NodeClass = NodeClass.VariableType;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.DataType) != 0u)
            {
                node.DataType = attributes.DataType;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.ValueRank) != 0u)
            {
                node.ValueRank = attributes.ValueRank;
                // The same value rank and array dimension rule as for variables applies, starting
                // from empty dimensions.
                if (TypeUtils.ValidateArrayDimensions(node.ValueRank, node.ArrayDimensions))
                {
                    node.ArrayDimensions = null;
                }
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.ArrayDimensions) != 0u && TypeUtils.ValidateArrayDimensions(node.ValueRank, attributes.ArrayDimensions))
            {
                node.ArrayDimensions = attributes.ArrayDimensions;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.IsAbstract) != 0u)
            {
                node.IsAbstract = attributes.IsAbstract;
            }

            // set the type.
            if (superType != null)
            {
                node.SuperTypeId = superType.NodeId;
            }
            else
            {
                node.SuperTypeId = VariableTypeIds.BaseDataVariableType;
            }

            return new List<Node> { node };
        }

        /// <summary>
        /// Creates the data type node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="superType">Type of the super.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>The created nodes.</returns>
        private List<Node> CreateDataTypeNode(
            RequestContext context,
            BrowseHandle superType,
            NodeId nodeId,
            QualifiedName browseName,
            DataTypeAttributes attributes)
        {
            // create the instance.
            DataTypeNode node = new DataTypeNode();
            node.NodeClass = NodeClass.DataType;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.IsAbstract) != 0u)
            {
                node.IsAbstract = attributes.IsAbstract;
            }

            // set the type.
            if (superType != null)
            {
                node.SuperTypeId = superType.NodeId;
            }
            else
            {
                node.SuperTypeId = DataTypeIds.BaseDataType;
            }

            return new List<Node> { node };
        }

        /// <summary>
        /// Creates the reference type node.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="superType">Type of the super.</param>
        /// <param name="nodeId">The node id.</param>
        /// <param name="browseName">Name of the browse.</param>
        /// <param name="attributes">The attributes.</param>
        /// <returns>The created nodes.</returns>
        private List<Node> CreateReferenceTypeNode(
            RequestContext context,
            BrowseHandle superType,
            NodeId nodeId,
            QualifiedName browseName,
            ReferenceTypeAttributes attributes)
        {
            // create the instance.
            ReferenceTypeNode node = new ReferenceTypeNode();
            node.NodeClass = NodeClass.ReferenceType;

            UpdateNode(
                node,
                nodeId,
                browseName,
                attributes);

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.IsAbstract) != 0u)
            {
                node.IsAbstract = attributes.IsAbstract;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.Symmetric) != 0u)
            {
                node.Symmetric = attributes.Symmetric;
            }

            if ((attributes.SpecifiedAttributes & (uint)NodeAttributesMask.InverseName) != 0u)
            {
                node.InverseName = attributes.InverseName;
            }

            // set the type.
            if (superType != null)
            {
                node.SuperTypeId = superType.NodeId;
            }
            else
            {
                node.SuperTypeId = ReferenceTypeIds.NonHierarchicalReferences;
            }

            return new List<Node> { node };

        }

        /// <summary>
        /// Returns true if the instance should be implicitly added.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if should implicitly be added; otherwise, <c>false</c>.
        /// </returns>
        private bool AddNodeBecauseOfModellingRule(InstanceNode instance)
        {
            // A null instance counts as one to add, so callers need no separate null check.
            if (instance == null)
            {
                return true;
            }

            // Mandatory, Optional and ExposesItsArray children are instantiated; any other or
            // missing modelling rule leaves the child out.
            return instance.ModellingRuleId == ObjectIds.ModellingRule_Mandatory
                || instance.ModellingRuleId == ObjectIds.ModellingRule_Optional
                || instance.ModellingRuleId == ObjectIds.ModellingRule_ExposesItsArray;
        }

    }
}
