// Missing half of NormeTra.UaServer: the settings of AddNode and of the Create* convenience methods.
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>Everything AddNode needs to create a node (and the instance declarations of its type).</summary>
    public class AddNodeSettings
    {
        /// <summary>
        /// Settings copies these fields straight from a CreateNodeSettings. RequestedNodeId may be
        /// left null.
        /// </summary>
        public NodeId ParentNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public NodeId RequestedNodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public NodeId TypeDefinitionId { get; set; }
        /// <summary>
        /// The attributes carry a SpecifiedAttributes mask; the CreateNodeSettings subclasses set
        /// bits only for the fields they fill.
        /// </summary>
        public NodeAttributes Attributes { get; set; }
        /// <summary>Browse paths of optional instance declarations that are created too.</summary>
        public IList<string> OptionalBrowsePaths { get; set; }
        /// <summary>The new node takes the permissions of its parent.</summary>
        public bool ParentAsOwner { get; set; }
        /// <summary>The node id is kept across restarts (a GUID id is generated when none is requested).</summary>
        public bool Persistent { get; set; }
    }

    /// <summary>The common settings of the Create* methods.</summary>
    public abstract class CreateNodeSettings
    {
        /// <summary>
        /// Settings copies these into AddNodeSettings unchanged, with three exceptions.
        /// ReferenceTypeId falls back to DefaultReferenceTypeId, and DisplayName and Description
        /// are moved into the attributes.
        /// </summary>
        public NodeId ParentNodeId { get; set; }
        public NodeId ReferenceTypeId { get; set; }
        public NodeId RequestedNodeId { get; set; }
        public QualifiedName BrowseName { get; set; }
        public LocalizedText DisplayName { get; set; }
        public LocalizedText Description { get; set; }
        public NodeId TypeDefinitionId { get; set; }
        /// <summary>
        /// Settings does not carry ModellingRuleId or NodeData into AddNodeSettings.
        /// </summary>
        public NodeId ModellingRuleId { get; set; }
        public bool ParentAsOwner { get; set; }
        public IList<string> OptionalBrowsePaths { get; set; }
        /// <summary>Stored as the UserData of the new node.</summary>
        public object NodeData { get; set; }

        /// <summary>
        /// Each subclass returns the attribute object of its node class, with mask bits set for the
        /// fields it fills. Settings then adds DisplayName and Description.
        /// </summary>
        protected abstract NodeAttributes CreateAttributes();
        /// <summary>
        /// Subclasses override this default. Objects and views use Organizes, type nodes use
        /// HasSubtype, and variables and methods keep HasComponent.
        /// </summary>
        protected virtual NodeId DefaultReferenceTypeId => ReferenceTypeIds.HasComponent;

        /// <summary>The AddNode settings these settings stand for.</summary>
        public AddNodeSettings Settings
        {
            // Every read builds a new attribute object and a new AddNodeSettings, so changing
            // these settings afterwards does not alter one already taken.
            get
            {
                NodeAttributes attributes = CreateAttributes();
                // Without a DisplayName, the browse name's Name is used. For example, a BrowseName
                // with Name "Pump" gives the DisplayName "Pump". With a null BrowseName, the text
                // is built from null.
                attributes.DisplayName = DisplayName ?? new LocalizedText(BrowseName?.Name);
                attributes.Description = Description;
                // These bits are ORed into the subclass mask. DisplayName is always flagged and
                // Description only when it is set. For example, an object ends with EventNotifier
                // | DisplayName, plus Description if one was given.
                attributes.SpecifiedAttributes |= (uint)(NodeAttributesMask.DisplayName | (Description != null ? NodeAttributesMask.Description : 0));
                return new AddNodeSettings
                {
                    ParentNodeId = ParentNodeId,
                    ReferenceTypeId = ReferenceTypeId ?? DefaultReferenceTypeId,
                    RequestedNodeId = RequestedNodeId,
                    BrowseName = BrowseName,
                    TypeDefinitionId = TypeDefinitionId,
                    Attributes = attributes,
                    OptionalBrowsePaths = OptionalBrowsePaths,
                    ParentAsOwner = ParentAsOwner
                };
            }
        }
    }

    /// <summary>Settings of CreateObject.</summary>
    public class CreateObjectSettings : CreateNodeSettings
    {
        /// <summary>
        /// EventNotifier is always marked as specified, so its default of 0 is sent as an explicit
        /// value.
        /// </summary>
        public byte EventNotifier { get; set; }
        /// <summary>When set, the new object becomes an event notifier below this notifier.</summary>
        public NodeId NotifierParent { get; set; }
        /// <summary>
        /// Objects are linked with Organizes rather than HasComponent when no ReferenceTypeId is
        /// given.
        /// </summary>
        protected override NodeId DefaultReferenceTypeId => ReferenceTypeIds.Organizes;
        protected override NodeAttributes CreateAttributes()
            => new ObjectAttributes { EventNotifier = EventNotifier, SpecifiedAttributes = (uint)NodeAttributesMask.EventNotifier };
    }

    /// <summary>Settings of CreateVariable.</summary>
    public class CreateVariableSettings : CreateNodeSettings
    {
        public NodeId DataType { get; set; }
        /// <summary>
        /// The defaults are a scalar value rank and read access to the current value.
        /// </summary>
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; }
        public byte AccessLevel { get; set; } = AccessLevels.CurrentRead;
        public double MinimumSamplingInterval { get; set; }
        public bool Historizing { get; set; }
        public Variant Value { get; set; }

        protected override NodeAttributes CreateAttributes()
        {
            // These five attributes are always flagged, so defaults such as
            // MinimumSamplingInterval 0 and Historizing false are sent explicitly. DataType and
            // ArrayDimensions are flagged only when they are given.
            uint specified = (uint)(NodeAttributesMask.ValueRank | NodeAttributesMask.AccessLevel | NodeAttributesMask.MinimumSamplingInterval | NodeAttributesMask.Historizing | NodeAttributesMask.Value);
            if (!NodeId.IsNull(DataType)) specified |= (uint)NodeAttributesMask.DataType;
            if (ArrayDimensions != null) specified |= (uint)NodeAttributesMask.ArrayDimensions;
            // UserAccessLevel takes the same value as AccessLevel; there is no separate setting
            // for it.
            return new VariableAttributes
            {
                DataType = DataType, ValueRank = ValueRank, ArrayDimensions = ArrayDimensions, AccessLevel = AccessLevel, UserAccessLevel = AccessLevel,
                MinimumSamplingInterval = MinimumSamplingInterval, Historizing = Historizing, Value = Value, SpecifiedAttributes = specified
            };
        }
    }

    /// <summary>Settings of CreateMethod.</summary>
    public class CreateMethodSettings : CreateNodeSettings
    {
        /// <summary>
        /// Executable defaults to true, and CreateAttributes copies the same value into
        /// UserExecutable.
        /// </summary>
        public bool Executable { get; set; } = true;
        /// <summary>
        /// InputArguments and OutputArguments are not part of MethodAttributes, and Settings does
        /// not carry them.
        /// </summary>
        public IList<Argument> InputArguments { get; set; }
        public IList<Argument> OutputArguments { get; set; }
        protected override NodeAttributes CreateAttributes()
            => new MethodAttributes { Executable = Executable, UserExecutable = Executable, SpecifiedAttributes = (uint)(NodeAttributesMask.Executable | NodeAttributesMask.UserExecutable) };
    }

    /// <summary>Settings of CreateView.</summary>
    public class CreateViewSettings : CreateNodeSettings
    {
        public bool ContainsNoLoops { get; set; }
        public byte EventNotifier { get; set; }
        protected override NodeId DefaultReferenceTypeId => ReferenceTypeIds.Organizes;
        /// <summary>
        /// Both bits are always flagged, so false and 0 are sent as explicit values.
        /// </summary>
        protected override NodeAttributes CreateAttributes()
            => new ViewAttributes { ContainsNoLoops = ContainsNoLoops, EventNotifier = EventNotifier, SpecifiedAttributes = (uint)(NodeAttributesMask.ContainsNoLoops | NodeAttributesMask.EventNotifier) };
    }

    /// <summary>Settings of CreateObjectTypeNode.</summary>
    public class CreateObjectTypeSettings : CreateNodeSettings
    {
        public bool IsAbstract { get; set; }
        /// <summary>
        /// Type nodes default to HasSubtype, which makes the parent node the supertype of the new
        /// type.
        /// </summary>
        protected override NodeId DefaultReferenceTypeId => ReferenceTypeIds.HasSubtype;
        protected override NodeAttributes CreateAttributes() => new ObjectTypeAttributes { IsAbstract = IsAbstract, SpecifiedAttributes = (uint)NodeAttributesMask.IsAbstract };
    }

    /// <summary>Settings of CreateVariableTypeNode.</summary>
    public class CreateVariableTypeSettings : CreateNodeSettings
    {
        public bool IsAbstract { get; set; }
        public NodeId DataType { get; set; }
        public int ValueRank { get; set; } = ValueRanks.Scalar;
        public UInt32Collection ArrayDimensions { get; set; }
        public Variant Value { get; set; }
        protected override NodeId DefaultReferenceTypeId => ReferenceTypeIds.HasSubtype;
        /// <summary>
        /// DataType and ArrayDimensions follow the same rule as in CreateVariableSettings.
        /// IsAbstract, ValueRank and Value are always flagged.
        /// </summary>
        protected override NodeAttributes CreateAttributes()
            => new VariableTypeAttributes
            {
                IsAbstract = IsAbstract, DataType = DataType, ValueRank = ValueRank, ArrayDimensions = ArrayDimensions, Value = Value,
                SpecifiedAttributes = (uint)(NodeAttributesMask.IsAbstract | NodeAttributesMask.ValueRank | NodeAttributesMask.Value | (NodeId.IsNull(DataType) ? 0 : NodeAttributesMask.DataType) | (ArrayDimensions == null ? 0 : NodeAttributesMask.ArrayDimensions))
            };
    }

    /// <summary>Settings of CreateDataTypeNode.</summary>
    public class CreateDataTypeSettings : CreateNodeSettings
    {
        public bool IsAbstract { get; set; }
        /// <summary>
        /// Settings does not carry DataTypeDefinition; only IsAbstract reaches DataTypeAttributes.
        /// </summary>
        public DataTypeDefinitionSettings DataTypeDefinition { get; set; }
        protected override NodeId DefaultReferenceTypeId => ReferenceTypeIds.HasSubtype;
        protected override NodeAttributes CreateAttributes() => new DataTypeAttributes { IsAbstract = IsAbstract, SpecifiedAttributes = (uint)NodeAttributesMask.IsAbstract };
    }

    /// <summary>Settings of CreateReferenceTypeNode.</summary>
    public class CreateReferenceTypeSettings : CreateNodeSettings
    {
        public bool IsAbstract { get; set; }
        public bool Symmetric { get; set; }
        public LocalizedText InverseName { get; set; }
        protected override NodeId DefaultReferenceTypeId => ReferenceTypeIds.HasSubtype;
        /// <summary>
        /// All three bits are flagged, so a null InverseName is sent explicitly too.
        /// </summary>
        protected override NodeAttributes CreateAttributes()
            => new ReferenceTypeAttributes { IsAbstract = IsAbstract, Symmetric = Symmetric, InverseName = InverseName, SpecifiedAttributes = (uint)(NodeAttributesMask.IsAbstract | NodeAttributesMask.Symmetric | NodeAttributesMask.InverseName) };
    }

    /// <summary>The definition of a structure data type.</summary>
    public class StructureDefinitionSettings : DataTypeDefinitionSettings
    {
        public DataTypeNode DataTypeNode { get; set; }
        public NodeId SuperTypeId { get; set; }
        public IDefinitionHelper DefinitionHelper { get; set; }
        public StructureType Type { get; set; }
        /// <summary>
        /// Fields starts as an empty collection, so fields can be added to it without a null check.
        /// </summary>
        public StructureFieldDataTypeCollection Fields { get; set; } = new StructureFieldDataTypeCollection();
    }
}
