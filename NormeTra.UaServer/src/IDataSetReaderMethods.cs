using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for DataSetReader methods. 
    /// </summary>
    public interface IDataSetReaderMethods  
    {
        /// <summary>
        /// This method creates a DataSetMirror below a new parent node with the given name and role permissions.
        /// </summary>
        StatusCode CreateDataSetMirror(RequestContext context, DataSetReaderModel model, string ParentNodeName, RolePermissionType[] RolePermissions, out NodeId ParentNodeId);

        /// <summary>
        /// This method creates TargetVariables corresponding to an established DataSetMirror based on PublishedDataSetTypes and optional targetVariablesToAdd of type FieldTargetDataType. Note that new TargetVariables are only added when the dataSetMirror has already been established (CreateDataSetMirror).
        /// </summary>
        StatusCode CreateTargetVariables(RequestContext context, DataSetReaderModel model, ConfigurationVersionDataType ConfigurationVersion, FieldTargetDataType[] TargetVariablesToAdd, out StatusCode[] AddResults);
    }
}
