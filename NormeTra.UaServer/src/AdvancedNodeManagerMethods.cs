using System;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Each member is a distinct power of two, so SupportedMethods can report any combination as a
    /// bit mask. For example, a manager supporting GetNodeAttributes and ReadAttribute reports 2 |
    /// 4 = 6, and support is tested with (SupportedMethods &amp; ReadAttribute) != 0.
    /// ReadValueWithName and ReadValueWithPath are separate bits and are tested separately. A new
    /// member needs the next unused bit, 256; reusing a value would make two methods
    /// indistinguishable. There is no zero member, so a manager supporting nothing reports an
    /// unnamed 0.
    /// </summary>
    [Flags]
    public enum AdvancedNodeManagerMethods
    {
        /// <summary>
        /// The GetNodeMetadata method is supported.
        /// </summary>
        GetNodeMetadata = 1,

        /// <summary>
        /// The GetNodeAttributes method is supported.
        /// </summary>
        GetNodeAttributes = 2,

        /// <summary>
        /// The ReadAttribute method is supported.
        /// </summary>
        ReadAttribute = 4,

        /// <summary>
        /// The ReadValueWithName and ReadValueWithPath methods are supported.
        /// </summary>
        ReadValueWithName = 8,

        /// <summary>
        /// The ReadValueWithName and ReadValueWithPath methods are supported.
        /// </summary>
        ReadValueWithPath = 16,

        /// <summary>
        /// The WriteAttribute method is supported.
        /// </summary>
        WriteAttribute = 32,

        /// <summary>
        /// The WriteValueWithName method is supported.
        /// </summary>
        WriteValueWithName = 64,

        /// <summary>
        /// The WriteValueWithPath methods are supported.
        /// </summary>
        WriteValueWithPath = 128
    }

    /// <summary>
    /// A interface that can be implemented by a node manager to simplify complex operations.
    /// </summary>
    /// <remarks>
    /// Minimizes the round trips between process and service layers.
    /// Greatly reduces the amount of code.
    /// Forces the node to validate user rights.
    /// </remarks>
    public interface IAdvancedNodeManager
    {
        /// <summary>
        /// Gets the methods supported by the manager.
        /// </summary>
        AdvancedNodeManagerMethods SupportedMethods { get; }

        #region NodeManager and Node model methods
        /// <summary>
        /// Gets the basic metadata associated with a set of nodes managed by a node manager.
        /// </summary>
        NodeMetadata GetNodeMetadata(
            RequestContext  context, 
            BrowseHandle                browseHandle,
            NodeMetadataMask      fieldsToReturn,
            NodeClass                 nodeClassFilter);
        #endregion

        #region Attribute Reads
        /// <summary>
        /// Gets the attributes for a node.
        /// </summary>
        Node GetNodeAttributes(
            RequestContext  context, 
            BrowseHandle                browseHandle,
            NodeClass                 expectedNodeClass);

        /// <summary>
        /// Reads one attribute for a node.
        /// </summary>
        DataValue ReadAttribute(
            RequestContext  context, 
            NodeAttributeHandle         nodeHandle);

        /// <summary>
        /// Reads a component.
        /// </summary>
        T ReadValue<T>(
            RequestContext  context, 
            NodeAttributeHandle         nodeHandle,
            QualifiedName               componentName, 
            T                           defaultValue);

        /// <summary>
        /// Reads a component along pat path.
        /// </summary>
        T ReadValue<T>(
            RequestContext  context, 
            NodeAttributeHandle         nodeHandle,
            QualifiedName[]             browsePath, 
            T                           defaultValue);
        #endregion

        #region Attribute Writes
        /// <summary>
        /// Writes to one attribute for a node.
        /// </summary>
        /// <returns>The operation state, null if the operation was not performed.</returns>
        StatusCode? WriteAttribute(
            RequestContext  context, 
            NodeAttributeHandle         nodeHandle,
            Variant                     valueToWrite);

        /// <summary>
        /// Writes to a component.
        /// </summary>
        StatusCode WriteValue(
            RequestContext  context, 
            NodeAttributeHandle         nodeHandle,
            QualifiedName               componentName, 
            Variant                     valueToWrite);

        /// <summary>
        /// Writes to a component along a browse path.
        /// </summary>
        StatusCode WriteValue(
            RequestContext  context, 
            NodeAttributeHandle         nodeHandle,
            QualifiedName[]             browsePath, 
            Variant                     valueToWrite);
        #endregion
    }
}
