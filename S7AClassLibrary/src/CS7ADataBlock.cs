using ICSDrvClassLibrary;

namespace S7AClassLibrary
{
  /// <summary>
  /// Data blocks are used to wrap data desciptors of a device and add some stuff 
  /// required for SAPI client application.
  /// This object needs not to be pure C++, since it's used within SAPI process only.
  /// </summary>

  // PRQA S 3052, 3053, 3662 ++
  // Attributes are used. These are defined outside of the library

  public class CS7ADataBlock : CICSDrvDataBlock
  {
    /// <summary>
    /// Creates a block from a handle and its owning device.
    /// </summary>
    public CS7ADataBlock(int datablockHandle, CICSDrvDevice device)
      : base (datablockHandle, device )
    { }

    /// <summary>
    /// Copy form that builds this type from any data block through the base class.
    /// </summary>
    public CS7ADataBlock(CICSDrvDataBlock datablock)
      : base (datablock)
    { }
  }
  // PRQA S 3052, 3053, 3662 --
}
