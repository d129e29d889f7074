using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for File methods. 
    /// </summary>
    public interface IFileMethods  
    {
        /// <summary>
        /// Closes a file.
        /// </summary>
        StatusCode Close(RequestContext context, FileModel model, uint FileHandle);
        /// <summary>
        /// Returns the position of the file pointer.
        /// </summary>
        StatusCode GetPosition(RequestContext context, FileModel model, uint FileHandle, out ulong Position);
        /// <summary>
        /// Opens the file for reading or writing.
        /// </summary>
        StatusCode Open(RequestContext context, FileModel model, byte Mode, out uint FileHandle);
        /// <summary>
        /// Reads the specified number of bytes from the file.
        /// </summary>
        StatusCode Read(RequestContext context, FileModel model, uint FileHandle, int Length, out byte[] Data);
        /// <summary>
        /// Sets the position of the file pointer.
        /// </summary>
        StatusCode SetPosition(RequestContext context, FileModel model, uint FileHandle, ulong Position);
        /// <summary>
        /// Writes the specified bytes to the file.
        /// </summary>
        StatusCode Write(RequestContext context, FileModel model, uint FileHandle, byte[] Data);
    }
}
