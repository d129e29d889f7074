using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for DataSetFolder methods. 
    /// </summary>
    public interface IDataSetFolderMethods  
    {
        /// <summary>Creates a new DataSetFolder.</summary>
        StatusCode AddDataSetFolder(RequestContext context, DataSetFolderModel model, string Name, out NodeId DataSetFolderNodeId);

        /// <summary>Add a new Published DataItem node.</summary>
        StatusCode AddPublishedDataItems(RequestContext context, DataSetFolderModel model, string Name, string[] FieldNameAliases, ushort[] FieldFlags, PublishedVariableDataType[] VariablesToAdd, out NodeId DataSetNodeId, out ConfigurationVersionDataType ConfigurationVersion, out StatusCode[] AddResults);

        /// <summary>Add a new Published DataItem node using a DataSetMetaData type as template.</summary>
        StatusCode AddPublishedDataItemsTemplate(RequestContext context, DataSetFolderModel model, string Name, DataSetMetaDataType DataSetMetaData, PublishedVariableDataType[] VariablesToAdd, out NodeId DataSetNodeId, out StatusCode[] AddResults);

        /// <summary>Add a new Published Event node.</summary>
        StatusCode AddPublishedEvents(RequestContext context, DataSetFolderModel model, string Name, NodeId EventNotifier, string[] FieldNameAliases, ushort[] FieldFlags, SimpleAttributeOperand[] SelectedFields, ContentFilter Filter, out ConfigurationVersionDataType ConfigurationVersion, out NodeId DataSetNodeId);

        /// <summary>Add a new Published Event node using a DataSetMetaData type as template.</summary>
        StatusCode AddPublishedEventsTemplate(RequestContext context, DataSetFolderModel model, string Name, DataSetMetaDataType DataSetMetaData, NodeId EventNotifier, SimpleAttributeOperand[] SelectedFields, ContentFilter Filter, out NodeId DataSetNodeId);

        /// <summary>Remove a DataSetFolder.</summary>
        StatusCode RemoveDataSetFolder(RequestContext context, DataSetFolderModel model, NodeId DataSetFolderNodeId);

        /// <summary>Remove a publishedVariable.</summary>
        StatusCode RemovePublishedDataSet(RequestContext context, DataSetFolderModel model, NodeId DataSetNodeId);
    }
}
