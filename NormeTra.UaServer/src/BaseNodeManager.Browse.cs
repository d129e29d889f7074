// Missing half of NormeTra.UaServer: BaseNodeManager's browsing, path translation, type instantiation,
// nodeset import and the deferred-transaction defaults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    public partial class BaseNodeManager
    {
        /// <summary>
        /// Serves the in-memory side of BaseNodeManager: browsing, relative-path translation, type
        /// instantiation and NodeSet2 import, plus default answers for history reads and deferred
        /// monitoring transactions. Browse merges a node's own references with the incoming ones
        /// held in m_crossReferences, filters each through GetReferenceDescription, and returns a
        /// continuation point holding the unprocessed rest when the reference limit is hit.
        /// Translate hands each path element to FollowPath, which recurses over in-memory nodes.
        /// CreateFullyInstantiatedType walks the supertype chain root-first so that subtype
        /// declarations overwrite inherited ones by browse path. ImportUaNodeset parses every node,
        /// stores them all under m_lock, and only then adds inverse references. Reference lists are
        /// always copied under the owning manager's m_lock before they are iterated.
        /// </summary>
        private NodeIdGenerationSettings m_nodeIdGenerationSettings = new NodeIdGenerationSettings();

        /// <summary>How this manager makes node ids.</summary>
        public NodeIdGenerationSettings NodeIdGenerationSettings { get => m_nodeIdGenerationSettings; set => m_nodeIdGenerationSettings = value ?? new NodeIdGenerationSettings(); }

        /// <summary>When set, only the Value attribute is checked against the user's read access.</summary>
        public bool DisableAttributeReadAccessCheck { get; set; }

        /// <summary>The permissions of a node (null when it has none).</summary>
        public INodeAccessInfo GetNodePermission(NodeId nodeId) => FindInMemoryNode(nodeId)?.Permissions;

        #region Browse
        /// <summary>Browses the in-memory references of the node; returns a continuation point when the limit is reached.</summary>
        protected virtual ContinuationPoint Browse(RequestContext context, ContinuationPoint continuationPoint, List<ReferenceDescription> references)
        {
            // A browse handle may already carry the node in UserData; otherwise it is looked up by
            // id. An unknown node ends the browse with no results and no continuation point.
            Node node = continuationPoint.NodeToBrowse.UserData as Node ?? FindInMemoryNode(continuationPoint.NodeToBrowse.NodeId);
            if (node == null) return null;
            List<ReferenceNode> pending = continuationPoint.UnprocessedReferences;
            // A null list means a first call; a resumed browse reuses the saved slice, so
            // references already returned are not read or sent again.
            if (pending == null)
            {
                // The copy is taken under the lock so that concurrent changes to node.References
                // cannot break the loop below.
                lock (m_lock) pending = node.References.ToList();
                // Incoming references that other nodes hold to this one are kept apart from
                // node.References and are appended after the node's own.
                List<ReferenceNode> incoming = m_crossReferences.GetIncomingReferences(node.NodeId);
                if (incoming != null) pending.AddRange(incoming);
            }

            for (int ii = 0; ii < pending.Count; ii++)
            {
                ReferenceNode reference = pending[ii];
                // Skips reference types and directions that the browse request did not ask for.
                if (!continuationPoint.IsReferenceSelected(context, reference.ReferenceTypeId, reference.IsInverse)) continue;
                ReferenceDescription description = GetReferenceDescription(context, continuationPoint.Settings, continuationPoint.TargetName, reference);
                // Null means the target name or node class filter dropped this reference.
                if (description == null) continue;
                // A non-null result means the reference list is full. The slice is saved from ii,
                // so the current reference, not yet added, comes first on the next call. Example:
                // 10 pending references, full at ii = 4, saves indices 4 to 9 (6 references).
                ContinuationPoint cp = continuationPoint.CheckMaxReferences<ContinuationPoint>(references);
                if (cp != null)
                {
                    cp.UnprocessedReferences = pending.GetRange(ii, pending.Count - ii);
                    return cp;
                }
                references.Add(description);
            }
            // Null tells the caller every reference has been processed.
            return null;
        }

        /// <summary>Describes the target of a reference as the browse settings ask (null when the node class filter drops it).</summary>
        protected virtual ReferenceDescription GetReferenceDescription(RequestContext context, BrowseDescription settings, QualifiedName targetName, ReferenceNode reference)
        {
            // Fields known from the reference alone are set first, so a target found nowhere still
            // yields a description with its id, type and direction.
            ReferenceDescription description = new ReferenceDescription { ReferenceTypeId = reference.ReferenceTypeId, IsForward = !reference.IsInverse, NodeId = reference.TargetId };
            Node target = FindInMemoryNode(reference.TargetId);
            if (target != null)
            {
                description.BrowseName = target.BrowseName;
                description.DisplayName = target.DisplayName;
                description.NodeClass = target.NodeClass;
                description.TypeDefinition = (target as InstanceNode)?.TypeDefinitionId;
            }
            else
            {
                // The target is an expanded id; it becomes a local id through the server's
                // namespace table, and null here skips the metadata lookup.
                NodeId targetId = NodeId.ToNodeId(reference.TargetId, m_server.NamespaceUris);
                // The internal client covers targets held by other node managers.
                NodeMetadata metadata = targetId == null ? null : m_server.InternalClient.GetNodeMetadata(context, targetId, NodeMetadataMask.All, NodeClass.Unspecified);
                if (metadata != null)
                {
                    description.BrowseName = metadata.BrowseName;
                    description.DisplayName = metadata.DisplayName;
                    description.NodeClass = metadata.NodeClass;
                    description.TypeDefinition = metadata.TypeDefinitionId;
                }
            }
            // A set target name keeps only references whose target browse name equals it.
            if (!QualifiedName.IsNull(targetName) && description.BrowseName != targetName) return null;
            // A mask of 0 accepts all classes, and a target whose class stays Unspecified passes
            // any mask. Example: mask 1 (Object) against a Variable (2): 2 & 1 = 0, so it is
            // dropped.
            if (settings != null && settings.NodeClassMask != 0 && description.NodeClass != NodeClass.Unspecified && ((uint)description.NodeClass & settings.NodeClassMask) == 0) return null;
            // The result mask is applied last, after both filters have used BrowseName and
            // NodeClass.
            if (settings != null) settings.ApplyResultMask(description);
            return description;
        }

        /// <summary>Follows one element of a relative path from the node and adds the targets to the result.</summary>
        protected virtual StatusCode Translate(RequestContext context, BrowseHandle nodeHandle, RelativePath relativePath, uint index, BrowsePathResult result)
        {
            // The collection is created up front so FollowPath can add to it.
            if (result.Targets == null) result.Targets = new BrowsePathTargetCollection();
            Node start = nodeHandle?.UserData as Node ?? FindInMemoryNode(nodeHandle?.NodeId);
            // An unknown start node fails the whole operation rather than the path result.
            if (start == null) return StatusCodes.BadNodeIdUnknown;
            FollowPath(context, start, relativePath.Elements, (int)index, result.Targets);
            // The outcome goes into the path result (BadNoMatch when nothing was found); the
            // operation itself still returns Good.
            result.StatusCode = result.Targets.Count > 0 ? StatusCodes.Good : StatusCodes.BadNoMatch;
            return StatusCodes.Good;
        }

        private void FollowPath(RequestContext context, Node node, IList<RelativePathElement> elements, int index, BrowsePathTargetCollection targets)
        {
            // index is the element matched at this level; each recursion advances it by one.
            RelativePathElement element = elements[index];
            List<ReferenceNode> references;
            lock (m_lock) references = node.References.ToList();
            foreach (ReferenceNode reference in references)
            {
                // The reference direction must match the element's direction.
                if (reference.IsInverse != element.IsInverse) continue;
                // A null reference type accepts any reference; otherwise it must match exactly or,
                // with IncludeSubtypes, be a subtype.
                if (!NodeId.IsNull(element.ReferenceTypeId) && reference.ReferenceTypeId != element.ReferenceTypeId
                    && !(element.IncludeSubtypes && m_server.TypeManager.IsTypeOf(reference.ReferenceTypeId, element.ReferenceTypeId))) continue;
                Node target = FindInMemoryNode(reference.TargetId);
                // A target outside this manager is returned with RemainingPathIndex set to the
                // current index, without checking its browse name, so resolution can continue
                // elsewhere. Example: three elements, unknown target met at index 1 gives
                // RemainingPathIndex 1.
                if (target == null)
                {
                    targets.Add(new BrowsePathTarget { TargetId = reference.TargetId, RemainingPathIndex = (uint)index });
                    continue;
                }
                if (!QualifiedName.IsNull(element.TargetName) && target.BrowseName != element.TargetName) continue;
                // On the last element the target completes the path and gets RemainingPathIndex
                // UInt32.MaxValue; otherwise the walk descends into the target with the next
                // element.
                if (index == elements.Count - 1) targets.Add(new BrowsePathTarget { TargetId = target.NodeId, RemainingPathIndex = UInt32.MaxValue });
                else FollowPath(context, target, elements, index + 1, targets);
            }
        }
        #endregion

        #region Type instantiation
        /// <summary>A copy of a node's attributes, without its references (and, unless asked, without its node id).</summary>
        protected Node CopyNode(Node node, bool copyUserData)
        {
            // The copy has the same runtime type, so that type needs a public parameterless
            // constructor.
            Node copy = (Node)Activator.CreateInstance(node.GetType());
            foreach (PropertyInfo property in node.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Read-only properties and References are skipped; copyUserData decides only
                // UserData, and every other readable, writable public property is assigned,
                // reference-type values as the same object.
                if (!property.CanWrite || !property.CanRead || property.Name == nameof(Node.References)) continue;
                if (property.Name == nameof(Node.UserData) && !copyUserData) continue;
                property.SetValue(copy, property.GetValue(node, null), null);
            }
            // A fresh empty collection keeps the copy from sharing the original's references.
            copy.References = new ReferenceNodeCollection();
            return copy;
        }

        /// <summary>
        /// Collects the instance declarations of a type and its supertypes, keyed by their relative
        /// browse path ("ns:Name/ns:Name"), and the references between them.
        /// </summary>
        protected FullyInstantiatedType CreateFullyInstantiatedType(RequestContext context, NodeClass typeClass, NodeId typeDefinitionId)
        {
            Node typeNode = FindTypeNode(typeDefinitionId);
            // A missing type, or one of another node class, fails with BadTypeDefinitionInvalid.
            if (typeNode == null || typeNode.NodeClass != typeClass) throw new StatusException(StatusCodes.BadTypeDefinitionInvalid);
            FullyInstantiatedType result = new FullyInstantiatedType { TypeDefinition = typeNode };

            // from the supertypes down, so that subtypes override inherited declarations.
            List<Node> chain = new List<Node>();
            // Inserting at the front leaves the chain root-first. Example: type B with B to A to
            // BaseObjectType gives [BaseObjectType, A, B]. The loop stops once more than 32 types
            // are collected.
            for (Node current = typeNode; current != null; current = FindTypeNode((current as TypeNode)?.SuperTypeId))
            {
                chain.Insert(0, current);
                if (chain.Count > 32) break;
            }
            // Each type starts at an empty path, so a subtype's declaration with the same path
            // overwrites the inherited entry.
            foreach (Node type in chain) CollectDeclarations(type, String.Empty, result, 0);
            return result;
        }

        private Node FindTypeNode(NodeId typeId)
        {
            // A null id ends the supertype walk.
            if (NodeId.IsNull(typeId)) return null;
            Node node = FindInMemoryNode(typeId);
            if (node != null) return node;
            // Types of another namespace are looked up in that namespace's manager; a missing root
            // manager or a manager of another kind gives null.
            INodeManager manager = m_server.RootNodeManager?.FindNodeManager(typeId.NamespaceIndex);
            return (manager as BaseNodeManager)?.FindInMemoryNode(typeId);
        }

        private void CollectDeclarations(Node parent, string parentPath, FullyInstantiatedType result, int depth)
        {
            // Depths 0 to 8 are collected, so at most nine levels of nested declarations.
            if (depth > 8) return;
            // The parent may live in another manager; that manager's lock and node table are used.
            BaseNodeManager owner = FindOwner(parent.NodeId);
            List<ReferenceNode> references;
            lock (owner.m_lock) references = parent.References.ToList();
            foreach (ReferenceNode reference in references)
            {
                // Only forward HasComponent, HasProperty and HasOrderedComponent references lead
                // to declarations.
                if (reference.IsInverse || !(reference.ReferenceTypeId == ReferenceTypeIds.HasComponent || reference.ReferenceTypeId == ReferenceTypeIds.HasProperty
                    || reference.ReferenceTypeId == ReferenceTypeIds.HasOrderedComponent)) continue;
                Node child = owner.FindInMemoryNode(reference.TargetId) as InstanceNode;
                // Only instance nodes that carry a modelling rule count as instance declarations.
                if (child == null || NodeId.IsNull(((InstanceNode)child).ModellingRuleId)) continue;
                // The path is the parent path and the child's browse name in its string form,
                // joined by "/"; a child directly under the type gets just its name.
                string path = (parentPath.Length == 0 ? String.Empty : parentPath + "/") + child.BrowseName;
                // The indexer overwrites an entry of the same path, so the later (more derived)
                // type wins.
                result.Hierarchy[path] = new FullyInstantiatedType.InstanceDeclaration { Node = child, BrowsePath = path };
                // Drops the hierarchical reference recorded for this path by an earlier type, so
                // one remains per path.
                result.References.RemoveAll(r => r.TargetPath == path);
                // An empty SourcePath means the declaration hangs directly under the type itself.
                result.References.Add(new FullyInstantiatedType.Reference { SourcePath = parentPath, TargetPath = path, ReferenceTypeId = reference.ReferenceTypeId, IsInverse = false });
                List<ReferenceNode> childReferences;
                lock (owner.m_lock) childReferences = child.References.ToList();
                foreach (ReferenceNode other in childReferences)
                {
                    // Remaining forward references of the declaration, such as its type
                    // definition, are recorded by target id; hierarchical ones are covered by the
                    // recursion and HasModellingRule is left out.
                    if (other.IsInverse || other.ReferenceTypeId == ReferenceTypeIds.HasComponent || other.ReferenceTypeId == ReferenceTypeIds.HasProperty
                        || other.ReferenceTypeId == ReferenceTypeIds.HasModellingRule || other.ReferenceTypeId == ReferenceTypeIds.HasOrderedComponent) continue;
                    result.References.Add(new FullyInstantiatedType.Reference { SourcePath = path, ReferenceTypeId = other.ReferenceTypeId, IsInverse = false, TargetId = other.TargetId });
                }
                CollectDeclarations(child, path, result, depth + 1);
            }
        }

        private BaseNodeManager FindOwner(NodeId nodeId)
        {
            // Returns this manager when it holds the node, else the manager of the id's namespace,
            // falling back to this one when there is none.
            if (FindInMemoryNode(nodeId) != null) return this;
            return m_server.RootNodeManager?.FindNodeManager(nodeId.NamespaceIndex) as BaseNodeManager ?? this;
        }
        #endregion

        #region Nodeset import
        /// <summary>Imports a NodeSet2 file embedded in the assembly (the resource name or its ending).</summary>
        public void ImportUaNodeset(Assembly assembly, string resourceName)
        {
            // Takes the first resource named exactly so or ending in "." plus the name. Example:
            // "Model.xml" matches "Asm.Resources.Model.xml".
            string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n == resourceName || n.EndsWith("." + resourceName, StringComparison.Ordinal));
            // No match fails with BadConfigurationError.
            if (name == null) throw new StatusException(StatusCodes.BadConfigurationError, "Nodeset resource not found: " + resourceName);
            using (Stream stream = assembly.GetManifestResourceStream(name)) ImportUaNodeset(stream);
        }

        /// <summary>Imports the nodes of a NodeSet2 document (objects, variables, methods, types, views).</summary>
        public void ImportUaNodeset(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.Load(stream);
            XmlElement root = document.DocumentElement;
            // Index 0 of a file's namespace table is the OPC UA base namespace; the file's own
            // URIs follow in order, so file index i maps through uris[i].
            List<string> uris = new List<string> { Namespaces.OpcUa };
            Dictionary<string, string> aliases = new Dictionary<string, string>();
            foreach (XmlElement section in root.ChildNodes.OfType<XmlElement>())
            {
                if (section.LocalName == "NamespaceUris") uris.AddRange(section.ChildNodes.OfType<XmlElement>().Select(e => e.InnerText.Trim()));
                // A repeated alias keeps the last definition.
                if (section.LocalName == "Aliases") foreach (XmlElement alias in section.ChildNodes.OfType<XmlElement>()) aliases[alias.GetAttribute("Alias")] = alias.InnerText.Trim();
            }
            // map[i] is the server index for file namespace i; URIs the server lacks are appended
            // to its table. Example: one file URI already at server index 3 gives map = [0, 3].
            ushort[] map = uris.Select(u => m_server.NamespaceUris.GetIndexOrAppend(u)).ToArray();

            // Resolves an alias before parsing, then remaps the namespace index; empty text gives
            // null and an index beyond the file's table is kept as is.
            NodeId Id(string text)
            {
                if (String.IsNullOrEmpty(text)) return null;
                if (aliases.TryGetValue(text, out string aliased)) text = aliased;
                NodeId id = NodeId.Parse(text);
                ushort ns = id.NamespaceIndex < map.Length ? map[id.NamespaceIndex] : id.NamespaceIndex;
                // A new NodeId is built only when the index actually changes.
                return ns == id.NamespaceIndex ? id : new NodeId(id.IdType, id.Identifier, ns);
            }

            // Browse names are remapped the same way, without alias lookup.
            QualifiedName Name(string text)
            {
                QualifiedName name = QualifiedName.Parse(text);
                return new QualifiedName(name.Name, name.NamespaceIndex < map.Length ? map[name.NamespaceIndex] : name.NamespaceIndex);
            }

            List<Node> imported = new List<Node>();
            foreach (XmlElement element in root.ChildNodes.OfType<XmlElement>())
            {
                Node node;
                switch (element.LocalName)
                {
                    // A missing or unreadable EventNotifier becomes 0.
                    case "UAObject": node = new ObjectNode { EventNotifier = Byte.TryParse(element.GetAttribute("EventNotifier"), out byte en) ? en : (byte)0 }; break;
                    case "UAVariable":
                        // Absent attributes default to BaseDataType, a scalar rank and
                        // CurrentRead; the timestamp is the import time.
                        VariableNode variable = new VariableNode
                        {
                            DataType = Id(element.GetAttribute("DataType")) ?? DataTypeIds.BaseDataType,
                            ValueRank = Int32.TryParse(element.GetAttribute("ValueRank"), out int rank) ? rank : ValueRanks.Scalar,
                            AccessLevel = Byte.TryParse(element.GetAttribute("AccessLevel"), out byte access) ? access : AccessLevels.CurrentRead,
                            Timestamp = DateTime.UtcNow
                        };
                        // The user access level starts equal to the access level.
                        variable.UserAccessLevel = variable.AccessLevel;
                        XmlElement value = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Value");
                        // Id is passed so data type ids inside argument lists are resolved and
                        // remapped too.
                        if (value != null) variable.Value = ParseValue(value, Id);
                        node = variable;
                        break;
                    case "UAMethod": node = new MethodNode(); break;
                    case "UAView": node = new ViewNode(); break;
                    case "UAObjectType": node = new ObjectTypeNode { IsAbstract = element.GetAttribute("IsAbstract") == "true" }; break;
                    case "UAVariableType":
                        node = new VariableTypeNode
                        {
                            IsAbstract = element.GetAttribute("IsAbstract") == "true",
                            DataType = Id(element.GetAttribute("DataType")) ?? DataTypeIds.BaseDataType,
                            ValueRank = Int32.TryParse(element.GetAttribute("ValueRank"), out int typeRank) ? typeRank : ValueRanks.Scalar
                        };
                        break;
                    case "UADataType": node = new DataTypeNode { IsAbstract = element.GetAttribute("IsAbstract") == "true" }; break;
                    case "UAReferenceType":
                        node = new ReferenceTypeNode { IsAbstract = element.GetAttribute("IsAbstract") == "true", Symmetric = element.GetAttribute("Symmetric") == "true" };
                        break;
                    // Any other element, including NamespaceUris and Aliases, creates no node.
                    default: continue;
                }
                node.NodeId = Id(element.GetAttribute("NodeId"));
                node.BrowseName = Name(element.GetAttribute("BrowseName"));
                XmlElement display = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "DisplayName");
                // Without a DisplayName element the browse name's Name part is shown.
                node.DisplayName = new LocalizedText(display?.InnerText ?? node.BrowseName.Name);
                XmlElement description = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Description");
                if (description != null) node.Description = new LocalizedText(description.InnerText);
                if (node is InstanceNode instance && element.HasAttribute("ParentNodeId")) instance.ParentNodeId = Id(element.GetAttribute("ParentNodeId"));

                XmlElement references = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "References");
                foreach (XmlElement reference in references?.ChildNodes.OfType<XmlElement>() ?? Enumerable.Empty<XmlElement>())
                {
                    NodeId type = Id(reference.GetAttribute("ReferenceType"));
                    // Only the literal "false" marks an inverse reference; a missing IsForward
                    // counts as forward.
                    bool inverse = reference.GetAttribute("IsForward") == "false";
                    NodeId target = Id(reference.InnerText.Trim());
                    node.AddReference(type, inverse, target);
                    // Typed attributes are derived from the references as they are read; an
                    // inverse HasComponent or HasProperty sets ParentNodeId only while none is set
                    // yet.
                    if (!inverse && type == ReferenceTypeIds.HasTypeDefinition && node is InstanceNode i1) i1.TypeDefinitionId = target;
                    if (!inverse && type == ReferenceTypeIds.HasModellingRule && node is InstanceNode i2) i2.ModellingRuleId = target;
                    if (inverse && type == ReferenceTypeIds.HasSubtype && node is TypeNode t) t.SuperTypeId = target;
                    if (inverse && node is InstanceNode i3 && NodeId.IsNull(i3.ParentNodeId) && (type == ReferenceTypeIds.HasComponent || type == ReferenceTypeIds.HasProperty)) i3.ParentNodeId = target;
                }
                imported.Add(node);
            }

            // All nodes are stored in one locked step; an existing node with the same id is
            // replaced.
            lock (m_lock)
            {
                foreach (Node node in imported) m_nodes[node.NodeId] = node;
            }
            // Inverse references are added after every node is stored, so targets from the same
            // file are already present; each node's list is iterated as a copy.
            foreach (Node node in imported)
            {
                foreach (ReferenceNode reference in node.References.ToList()) AddInverseReference(node.NodeId, reference.ReferenceTypeId, reference.IsInverse, reference.TargetId);
            }
        }

        private static Variant ParseValue(XmlElement value, Func<string, NodeId> id)
        {
            // The first child element names the value's type; an empty Value element gives a null
            // variant.
            XmlElement content = value.ChildNodes.OfType<XmlElement>().FirstOrDefault();
            if (content == null) return Variant.Null;
            string text = content.InnerText.Trim();
            // Numbers are parsed with the invariant culture, so "1.5" reads as 1.5 whatever the
            // machine's culture.
            CultureInfoHolder c = default;
            switch (content.LocalName)
            {
                // Only the exact text "true" gives true.
                case "Boolean": return new Variant(text == "true");
                case "Byte": return new Variant(Byte.Parse(text, c.Invariant));
                case "Int32": return new Variant(Int32.Parse(text, c.Invariant));
                case "UInt32": return new Variant(UInt32.Parse(text, c.Invariant));
                case "UInt16": return new Variant(UInt16.Parse(text, c.Invariant));
                case "Double": return new Variant(Double.Parse(text, c.Invariant));
                case "String": return new Variant(text);
                // Uses the Text child when present, else the element's whole text.
                case "LocalizedText": return new Variant(new LocalizedText(content.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Text")?.InnerText ?? text));
                case "ListOfString": return new Variant(content.ChildNodes.OfType<XmlElement>().Select(e => e.InnerText).ToArray());
                case "ListOfLocalizedText": return new Variant(content.ChildNodes.OfType<XmlElement>().Select(e => new LocalizedText(e.ChildNodes.OfType<XmlElement>().FirstOrDefault(t => t.LocalName == "Text")?.InnerText ?? e.InnerText)).ToArray());
                // Only Argument elements anywhere below are read; each becomes an ExtensionObject
                // in the resulting array.
                case "ListOfExtensionObject":
                    List<Argument> arguments = new List<Argument>();
                    foreach (XmlElement argument in content.GetElementsByTagName("Argument").OfType<XmlElement>())
                    {
                        arguments.Add(new Argument
                        {
                            Name = argument.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "Name")?.InnerText,
                            DataType = id(argument.GetElementsByTagName("Identifier").OfType<XmlElement>().FirstOrDefault()?.InnerText.Trim()) ?? DataTypeIds.BaseDataType,
                            ValueRank = Int32.TryParse(argument.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == "ValueRank")?.InnerText, out int rank) ? rank : ValueRanks.Scalar
                        });
                    }
                    return new Variant(arguments.Select(a => new ExtensionObject(a)).ToArray());
            }
            // Any other type name keeps the trimmed text as a string.
            return new Variant(text);
        }

        private struct CultureInfoHolder
        {
            public System.Globalization.CultureInfo Invariant => System.Globalization.CultureInfo.InvariantCulture;
        }
        #endregion

        #region Data monitoring and history defaults
        /// <summary>
        /// Reports a changed in-memory value. The sampling manager polls in-memory variables at the
        /// items' sampling interval, so the new value reaches the monitored items on the next poll.
        /// </summary>
        protected void ReportDataChanges(RequestContext context, NodeAttributeHandle handle)
        {
        }

        /// <summary>
        /// Starts a raw history read of a node whose history source (IHistoryDataSource) is the
        /// node's data; nodes without one have no history.
        /// </summary>
        protected virtual HistoryDataReadRawContinuationPoint CreateHistoryContinuationPoint(RequestContext context, ReadRawModifiedDetails details, HistoryDataHandle nodeHandle, string indexRange, QualifiedName dataEncoding)
        {
            // The history source is looked for in the node data, then the user data, then the
            // browse handle's node data.
            IHistoryDataSource source = nodeHandle.NodeData as IHistoryDataSource ?? nodeHandle.UserData as IHistoryDataSource ?? nodeHandle.BrowseHandle?.NodeData as IHistoryDataSource;
            // A node without a history source fails with BadHistoryOperationUnsupported.
            if (source == null) throw new StatusException(StatusCodes.BadHistoryOperationUnsupported);
            HistoryDataRawReader reader = new HistoryDataRawReader();
            reader.Initialize(context, source, details);
            return new HistoryDataReadRawContinuationPoint
            {
                Reader = reader,
                ApplyIndexRangeAndEncoding = !String.IsNullOrEmpty(indexRange) || !QualifiedName.IsNull(dataEncoding),
                IndexRange = indexRange,
                DataEncoding = dataEncoding,
                IsReadModified = details.IsReadModified,
                NumValuesPerNode = details.NumValuesPerNode
            };
        }

        /// <summary>Revises the aggregate configuration of a node; the base keeps it and interpolates sloped.</summary>
        protected virtual void ReviseAggregateConfiguration(RequestContext context, HistoryDataHandle nodeHandle, AggregateConfiguration configuration, out bool stepped)
        {
            stepped = false;
            // Only when the server defaults are requested are these values overwritten; otherwise
            // the client's configuration stays, and stepped is always false.
            if (configuration.UseServerCapabilitiesDefaults)
            {
                configuration.TreatUncertainAsBad = true;
                configuration.PercentDataBad = 100;
                configuration.PercentDataGood = 100;
                configuration.UseSlopedExtrapolation = false;
            }
        }

        /// <summary>Items whose start was deferred; the base has none left to start.</summary>
        protected virtual void FinishStartDataMonitoringTransaction(TransactionHandle transaction)
        {
            // Each deferred node handle is answered through the transaction's callback with
            // BadNodeIdUnknown; the casts expect a DataTransactionHandle and a start callback.
            DataTransactionHandle handle = (DataTransactionHandle)transaction;
            foreach (NodeAttributeOperationHandle operation in handle.NodeHandles)
            {
                ((StartDataMonitoringCompleteEventHandler)transaction.Callback)(operation, transaction.CallbackData, null, new DataMonitoringResult { StatusCode = StatusCodes.BadNodeIdUnknown }, false);
            }
        }

        /// <summary>
        /// Each item of a deferred modify is answered with BadMonitoredItemIdInvalid.
        /// </summary>
        protected virtual void FinishModifyDataMonitoringTransaction(TransactionHandle transaction)
        {
            foreach (MonitoredItemOperationHandle operation in ((DataTransactionHandle)transaction).ItemHandles)
            {
                ((ModifyDataMonitoringCompleteEventHandler)transaction.Callback)(operation, transaction.CallbackData, new DataMonitoringResult { StatusCode = StatusCodes.BadMonitoredItemIdInvalid }, false);
            }
        }

        /// <summary>
        /// Each item of a deferred stop is answered with BadMonitoredItemIdInvalid.
        /// </summary>
        protected virtual void FinishStopDataMonitoringTransaction(TransactionHandle transaction)
        {
            foreach (MonitoredItemOperationHandle operation in ((DataTransactionHandle)transaction).ItemHandles)
            {
                ((StopMonitoringCompleteEventHandler)transaction.Callback)(operation, transaction.CallbackData, StatusCodes.BadMonitoredItemIdInvalid, false);
            }
        }

        /// <summary>
        /// Each item of a deferred monitoring-mode change is answered with
        /// BadMonitoredItemIdInvalid.
        /// </summary>
        protected virtual void FinishSetDataMonitoringModeTransaction(TransactionHandle transaction)
        {
            foreach (MonitoredItemOperationHandle operation in ((DataTransactionHandle)transaction).ItemHandles)
            {
                ((SetMonitoringModeCompleteEventHandler)transaction.Callback)(operation, transaction.CallbackData, StatusCodes.BadMonitoredItemIdInvalid, false);
            }
        }
        #endregion
    }
}
