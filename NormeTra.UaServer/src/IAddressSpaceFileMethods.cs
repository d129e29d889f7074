using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for AddressSpaceFile methods which should be used with a interface for File methods. 
    /// </summary>
    public interface IAddressSpaceFileMethods : IFileMethods
    {
        /// <summary>
        /// Exports the namespace.
        /// </summary>
        StatusCode ExportNamespace(RequestContext context, AddressSpaceFileModel model);
    }
}
