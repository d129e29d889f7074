using NormeTra.UaServer;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// Access of a symbol's Value variable: Read and Write are the access level bits, DataValue is
    /// the handle type of a Value whose data the node manager reads from the address info.
    /// </summary>
    public enum EAttributeAccess : uint
    {
        None = 0,
        Read = 0x01,
        Write = 0x02,
        DataValue = NodeHandleType.ExternalPolled,
    }
}
