using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for FileDirectory methods. 
    /// </summary>
    public interface IFileDirectoryMethods  
    {
        /// <summary>
        /// Create a new sub directory of the current directory.
        /// </summary>
        StatusCode CreateDirectory(RequestContext context, FileDirectoryModel model, string DirectoryName, out NodeId DirectoryNodeId);
        /// <summary>
        /// Create a new file in the current directory.
        /// </summary>
        StatusCode CreateFile(RequestContext context, FileDirectoryModel model, string FileName, bool RequestFileOpen, out NodeId FileNodeId, out uint FileHandle);
        /// <summary>
        /// Deletes a file or directory.
        /// </summary>
        StatusCode DeleteFileSystemObject(RequestContext context, FileDirectoryModel model, NodeId ObjectToDelete);
        /// <summary>
        /// Moves or copies a file or directory.
        /// </summary>
        StatusCode MoveOrCopy(RequestContext context, FileDirectoryModel model, NodeId ObjectToMoveOrCopy, NodeId TargetDirectory, bool CreateCopy, string NewName, out NodeId NewNodeId);
    }
}
