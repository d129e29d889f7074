using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for ExtensionFields methods. 
    /// </summary>
    public interface IExtensionFieldsMethods  
    {
        /// <summary>Adds a new extension field to the collection.</summary>
        StatusCode AddExtensionField(RequestContext context, ExtensionFieldsModel model, QualifiedName FieldName, Variant FieldValue, out NodeId FieldId);

        /// <summary>Removes an extension field from the collection.</summary>
        StatusCode RemoveExtensionField(RequestContext context, ExtensionFieldsModel model, NodeId FieldId);
    }
}
