// Stand-in for the OPC UA stack base library: the node classes (plain data holding the attributes
// and references of one node) and the node attribute structures of the AddNodes service.
using System;
using System.Collections.Generic;

namespace NormeTra.UaBase
{
    public enum RequestEncoding { Unknown = 0, Binary = 1, Xml = 2, Json = 3 }

    public static class MinimumSamplingIntervals
    {
        public const double Indeterminate = -1;
        public const double Continuous = 0;
    }

    /// <summary>One reference held by a node.</summary>
    [Serializable]
    public class ReferenceNode
    {
        public ReferenceNode() { }
        public ReferenceNode(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId) { ReferenceTypeId = referenceTypeId; IsInverse = isInverse; TargetId = targetId; }
        public NodeId ReferenceTypeId { get; set; }
        public bool IsInverse { get; set; }
        public ExpandedNodeId TargetId { get; set; }
        [NonSerialized] private object m_userData;
        public object UserData { get => m_userData; set => m_userData = value; }
        public override string ToString() => (IsInverse ? "<-" : "->") + ReferenceTypeId + " " + TargetId;
    }

    [Serializable]
    public class ReferenceNodeCollection : List<ReferenceNode>
    {
        public ReferenceNodeCollection() { }
        public ReferenceNodeCollection(IEnumerable<ReferenceNode> items) : base(items) { }
    }

    /// <summary>The attributes and references of one node.</summary>
    [Serializable]
    public class Node
    {
        public NodeId NodeId { get; set; }
        public NodeClass NodeClass { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public uint WriteMask { get; set; }
        public uint UserWriteMask { get; set; }
        public INodeAccessInfo Permissions { get; set; }
        public ReferenceNodeCollection References { get; set; } = new ReferenceNodeCollection();
        [NonSerialized] private object m_userData;
        public object UserData { get => m_userData; set => m_userData = value; }

        public void AddReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
        {
            foreach (ReferenceNode reference in References)
            {
                if (reference.ReferenceTypeId == referenceTypeId && reference.IsInverse == isInverse && reference.TargetId == targetId) return;
            }
            References.Add(new ReferenceNode(referenceTypeId, isInverse, targetId));
        }

        public bool RemoveReference(NodeId referenceTypeId, bool isInverse, ExpandedNodeId targetId)
            => References.RemoveAll(r => r.ReferenceTypeId == referenceTypeId && r.IsInverse == isInverse && r.TargetId == targetId) > 0;

        public IList<ReferenceNode> FindReferences(NodeId referenceTypeId, bool isInverse)
            => References.FindAll(r => r.ReferenceTypeId == referenceTypeId && r.IsInverse == isInverse);

        public IList<ReferenceNode> FindReferences(NodeId referenceTypeId, bool isInverse, bool includeSubtypes, ITypeTree typeTree)
            => References.FindAll(r => r.IsInverse == isInverse && (r.ReferenceTypeId == referenceTypeId || includeSubtypes && typeTree != null && typeTree.IsTypeOf(r.ReferenceTypeId, referenceTypeId)));

        public ExpandedNodeId FindTarget(NodeId referenceTypeId, bool isInverse)
        {
            ReferenceNode reference = References.Find(r => r.ReferenceTypeId == referenceTypeId && r.IsInverse == isInverse);
            return reference?.TargetId;
        }

        /// <summary>Reads an attribute of the node.</summary>
        public StatusCode Read(IList<string> locales, uint attributeId, RequestEncoding encoding, out Variant value)
        {
            // This stub ignores the locales and encoding arguments, so DisplayName and Description
            // come back exactly as stored; an OPC UA server uses the requested locales to choose
            // which localized text to return.
            value = Variant.Null;
            switch (attributeId)
            {
                case Attributes.NodeId: value = new Variant(NodeId); return StatusCodes.Good;
                case Attributes.NodeClass: value = new Variant((int)NodeClass); return StatusCodes.Good;
                case Attributes.BrowseName: value = new Variant(BrowseName); return StatusCodes.Good;
                case Attributes.DisplayName: value = new Variant(DisplayName); return StatusCodes.Good;
                case Attributes.Description: value = new Variant(Description); return StatusCodes.Good;
                case Attributes.WriteMask: value = new Variant(WriteMask); return StatusCodes.Good;
                case Attributes.UserWriteMask: value = new Variant(UserWriteMask); return StatusCodes.Good;
            }
            return ReadAttribute(attributeId, ref value) ? (StatusCode)StatusCodes.Good : (StatusCode)StatusCodes.BadAttributeIdInvalid;
        }

        /// <summary>Writes an attribute of the node.</summary>
        public StatusCode Write(uint attributeId, Variant value)
        {
            switch (attributeId)
            {
                case Attributes.DisplayName: DisplayName = value.ToLocalizedText(); return StatusCodes.Good;
                case Attributes.Description: Description = value.ToLocalizedText(); return StatusCodes.Good;
                case Attributes.WriteMask: WriteMask = value.ToUInt32(); return StatusCodes.Good;
                case Attributes.UserWriteMask: UserWriteMask = value.ToUInt32(); return StatusCodes.Good;
                case Attributes.NodeId: case Attributes.NodeClass: case Attributes.BrowseName: return StatusCodes.BadNotWritable;
            }
            return WriteAttribute(attributeId, value) ? (StatusCode)StatusCodes.Good : (StatusCode)StatusCodes.BadAttributeIdInvalid;
        }

        public StatusCode Write(uint attributeId, object value) => Write(attributeId, value is Variant v ? v : new Variant(value));

        protected virtual bool ReadAttribute(uint attributeId, ref Variant value) => false;
        protected virtual bool WriteAttribute(uint attributeId, Variant value) => false;

        public override string ToString() => NodeClass + " " + NodeId + " " + BrowseName;
    }

    /// <summary>A node that is an instance (object, variable, method) of a type.</summary>
    [Serializable]
    public class InstanceNode : Node
    {
        /// <summary>All references of the node (a copy).</summary>
        public List<ReferenceNode> FindAllReferences() => new List<ReferenceNode>(References);

        public NodeId ParentNodeId { get; set; }
        public NodeId TypeDefinitionId { get; set; }
        public NodeId ModellingRuleId { get; set; }
    }

    /// <summary>A node that is a type.</summary>
    [Serializable]
    public class TypeNode : Node
    {
        public bool IsAbstract { get; set; }
        public NodeId SuperTypeId { get; set; }

        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            if (attributeId != Attributes.IsAbstract) return false;
            value = new Variant(IsAbstract);
            return true;
        }

        protected override bool WriteAttribute(uint attributeId, Variant value)
        {
            if (attributeId != Attributes.IsAbstract) return false;
            IsAbstract = value.ToBoolean();
            return true;
        }
    }

    [Serializable]
    public class ObjectNode : InstanceNode
    {
        public ObjectNode() { NodeClass = NodeClass.Object; }
        public byte EventNotifier { get; set; }
        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            if (attributeId != Attributes.EventNotifier) return false;
            value = new Variant(EventNotifier);
            return true;
        }
        protected override bool WriteAttribute(uint attributeId, Variant value)
        {
            if (attributeId != Attributes.EventNotifier) return false;
            EventNotifier = value.ToByte();
            return true;
        }
    }

    [Serializable]
    public class VariableNode : InstanceNode
    {
        public VariableNode() { NodeClass = NodeClass.Variable; ValueRank = ValueRanks.Scalar; DataType = DataTypeIds.BaseDataType; }
        public Variant Value { get; set; }
        public StatusCode StatusCode { get; set; }
        public DateTime Timestamp { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        private UInt32Collection m_arrayDimensions = new UInt32Collection();
        /// <summary>Never null; a node keeps its own copy of what is set.</summary>
        public UInt32Collection ArrayDimensions { get => m_arrayDimensions; set => m_arrayDimensions = value == null ? new UInt32Collection() : new UInt32Collection(value); }
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        public uint AccessLevelEx { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }

        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            switch (attributeId)
            {
                case Attributes.Value: value = Value; return true;
                case Attributes.DataType: value = new Variant(DataType); return true;
                case Attributes.ValueRank: value = new Variant(ValueRank); return true;
                case Attributes.ArrayDimensions: value = ArrayDimensions == null || ArrayDimensions.Count == 0 ? Variant.Null : new Variant(ArrayDimensions.ToArray()); return true;
                case Attributes.AccessLevel: value = new Variant(AccessLevel); return true;
                case Attributes.UserAccessLevel: value = new Variant(AccessLevel); return true;
                case Attributes.AccessLevelEx: value = new Variant(AccessLevelEx | AccessLevel); return true;
                case Attributes.MinimumSamplingInterval: value = new Variant(MinimumSamplingInterval); return true;
                case Attributes.Historizing: value = new Variant(Historizing); return true;
            }
            return false;
        }

        protected override bool WriteAttribute(uint attributeId, Variant value)
        {
            switch (attributeId)
            {
                case Attributes.Value: Value = value; Timestamp = DateTime.UtcNow; return true;
                case Attributes.DataType: DataType = value.ToNodeId(); return true;
                case Attributes.ValueRank: ValueRank = value.ToInt32(); return true;
                case Attributes.ArrayDimensions: ArrayDimensions = value.IsNull ? null : new UInt32Collection(value.ToUInt32Array()); return true;
                case Attributes.AccessLevel: AccessLevel = value.ToByte(); return true;
                case Attributes.UserAccessLevel: UserAccessLevel = value.ToByte(); return true;
                case Attributes.AccessLevelEx: AccessLevelEx = value.ToUInt32(); return true;
                case Attributes.MinimumSamplingInterval: MinimumSamplingInterval = value.ToDouble(); return true;
                case Attributes.Historizing: Historizing = value.ToBoolean(); return true;
            }
            return false;
        }
    }

    [Serializable]
    public class MethodNode : InstanceNode
    {
        public MethodNode() { NodeClass = NodeClass.Method; Executable = true; UserExecutable = true; }
        public ExpandedNodeId MethodDeclarationId { get; set; }
        public bool Executable { get; set; }
        public bool UserExecutable { get; set; }
        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            if (attributeId == Attributes.Executable) { value = new Variant(Executable); return true; }
            if (attributeId == Attributes.UserExecutable) { value = new Variant(UserExecutable); return true; }
            return false;
        }
        protected override bool WriteAttribute(uint attributeId, Variant value)
        {
            if (attributeId == Attributes.Executable) { Executable = value.ToBoolean(); return true; }
            if (attributeId == Attributes.UserExecutable) { UserExecutable = value.ToBoolean(); return true; }
            return false;
        }
    }

    [Serializable]
    public class ViewNode : InstanceNode
    {
        public ViewNode() { NodeClass = NodeClass.View; }
        public bool ContainsNoLoops { get; set; }
        public byte EventNotifier { get; set; }
        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            if (attributeId == Attributes.ContainsNoLoops) { value = new Variant(ContainsNoLoops); return true; }
            if (attributeId == Attributes.EventNotifier) { value = new Variant(EventNotifier); return true; }
            return false;
        }
    }

    [Serializable]
    public class ObjectTypeNode : TypeNode
    {
        public ObjectTypeNode() { NodeClass = NodeClass.ObjectType; }
    }

    [Serializable]
    public class VariableTypeNode : TypeNode
    {
        public VariableTypeNode() { NodeClass = NodeClass.VariableType; ValueRank = ValueRanks.Scalar; DataType = DataTypeIds.BaseDataType; }
        public Variant Value { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        private UInt32Collection m_arrayDimensions = new UInt32Collection();
        /// <summary>Never null; a node keeps its own copy of what is set.</summary>
        public UInt32Collection ArrayDimensions { get => m_arrayDimensions; set => m_arrayDimensions = value == null ? new UInt32Collection() : new UInt32Collection(value); }
        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            switch (attributeId)
            {
                case Attributes.Value: value = Value; return true;
                case Attributes.DataType: value = new Variant(DataType); return true;
                case Attributes.ValueRank: value = new Variant(ValueRank); return true;
                case Attributes.ArrayDimensions: value = ArrayDimensions == null || ArrayDimensions.Count == 0 ? Variant.Null : new Variant(ArrayDimensions.ToArray()); return true;
            }
            return base.ReadAttribute(attributeId, ref value);
        }
    }

    [Serializable]
    public class DataTypeNode : TypeNode
    {
        public DataTypeNode() { NodeClass = NodeClass.DataType; }
        public ExtensionObject DataTypeDefinition { get; set; }
        [NonSerialized] private DataTypeDefinitionSettings m_definitionSettings;
        public DataTypeDefinitionSettings DataTypeDefinitionSettings { get => m_definitionSettings; set => m_definitionSettings = value; }
        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            if (attributeId == Attributes.DataTypeDefinition) { value = new Variant(DataTypeDefinition); return true; }
            return base.ReadAttribute(attributeId, ref value);
        }
    }

    [Serializable]
    public class ReferenceTypeNode : TypeNode
    {
        public ReferenceTypeNode() { NodeClass = NodeClass.ReferenceType; }
        public bool Symmetric { get; set; }
        public LocalizedText InverseName { get; set; }
        protected override bool ReadAttribute(uint attributeId, ref Variant value)
        {
            if (attributeId == Attributes.Symmetric) { value = new Variant(Symmetric); return true; }
            if (attributeId == Attributes.InverseName) { value = new Variant(InverseName); return true; }
            return base.ReadAttribute(attributeId, ref value);
        }
    }

    /// <summary>Bits of NodeAttributes.SpecifiedAttributes.</summary>
    [Flags]
    public enum NodeAttributesMask : uint
    {
        None = 0, AccessLevel = 1, ArrayDimensions = 2, BrowseName = 4, ContainsNoLoops = 8, DataType = 16, Description = 32,
        DisplayName = 64, EventNotifier = 128, Executable = 256, Historizing = 512, InverseName = 1024, IsAbstract = 2048,
        MinimumSamplingInterval = 4096, NodeClass = 8192, NodeId = 16384, Symmetric = 32768, UserAccessLevel = 65536,
        UserExecutable = 131072, UserWriteMask = 262144, ValueRank = 524288, WriteMask = 1048576, Value = 2097152,
        DataTypeDefinition = 4194304, RolePermissions = 8388608, AccessRestrictions = 16777216
    }

    [Serializable]
    public class NodeAttributes : IEncodeable
    {
        public virtual ExpandedNodeId TypeId => NormeTra.UaBase.NodeId.Null;
        public uint SpecifiedAttributes { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public uint WriteMask { get; set; }
        public uint UserWriteMask { get; set; }
    }

    [Serializable]
    public class ObjectAttributes : NodeAttributes
    {
        public byte EventNotifier { get; set; }
    }

    [Serializable]
    public class VariableAttributes : NodeAttributes
    {
        public Variant Value { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; }
        public byte AccessLevel { get; set; }
        public byte UserAccessLevel { get; set; }
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
    }

    [Serializable]
    public class VariableAttributesEx : VariableAttributes
    {
        public bool AccessLevelExSet { get; set; }
        public uint AccessLevelEx { get; set; }
    }

    [Serializable]
    public class MethodAttributes : NodeAttributes
    {
        public bool Executable { get; set; }
        public bool UserExecutable { get; set; }
    }

    [Serializable]
    public class ObjectTypeAttributes : NodeAttributes
    {
        public bool IsAbstract { get; set; }
    }

    [Serializable]
    public class VariableTypeAttributes : NodeAttributes
    {
        public Variant Value { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; }
        public UInt32Collection ArrayDimensions { get; set; }
        public bool IsAbstract { get; set; }
    }

    [Serializable]
    public class ReferenceTypeAttributes : NodeAttributes
    {
        public bool IsAbstract { get; set; }
        public bool Symmetric { get; set; }
        public LocalizedText InverseName { get; set; }
    }

    [Serializable]
    public class DataTypeAttributes : NodeAttributes
    {
        public bool IsAbstract { get; set; }
    }

    [Serializable]
    public class ViewAttributes : NodeAttributes
    {
        public bool ContainsNoLoops { get; set; }
        public byte EventNotifier { get; set; }
    }
}

namespace NormeTra.UaBase
{
    public enum StructureType { Structure = 0, StructureWithOptionalFields = 1, Union = 2 }

    /// <summary>The base of the definitions a DataType node carries.</summary>
    public abstract class DataTypeDefinitionSettings
    {
    }

    /// <summary>One field of a structure definition.</summary>
    [Serializable]
    public class StructureFieldDataType
    {
        public string Name { get; set; }
        public LocalizedText Description { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; }
        public uint MaxStringLength { get; set; }
        public bool IsOptional { get; set; }
    }

    [Serializable]
    public partial class StructureFieldDataTypeCollection : List<StructureFieldDataType>
    {
        public object Clone() => new StructureFieldDataTypeCollection(this);
        public StructureFieldDataTypeCollection() { }
        public StructureFieldDataTypeCollection(IEnumerable<StructureFieldDataType> items) : base(items) { }
    }
}
