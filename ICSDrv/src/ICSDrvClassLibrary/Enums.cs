namespace ICSDrvClassLibrary
{
  /// <summary>How a symbol's address is given.</summary>
  public enum EAddressType
  {
    standard = 0,
    list,
    bitNum,
    freeCfg,
    symbolicAT,
    unknown,
  }

  /// <summary>iFIX engineering unit type of a symbol (texts in CICSDrvSymbol.EguTypeString_Dictionary).</summary>
  public enum EEguType
  {
    egu_0 = 0,
    egu_A,
    egu_D,
    egu_X,
    egu_U,
  }

  /// <summary>Kind of driver object that owns a symbol.</summary>
  public enum EDriverObjectType
  {
    Driver = 0,
    Channel,
    Device,
    DataBlock,
  }

  /// <summary>Result of the wrapper calls.</summary>
  public enum EError
  {
    NO_ERROR = 0,
    ERROR = -1,
  }
}

namespace ICSDrvClassLibrary.Constants
{
  /// <summary>COM result codes the driver answers.</summary>
  public enum HRESULTS
  {
    S_OK = 0,
    S_FALSE = 1,
    E_FAIL = unchecked((int)0x80004005),
    E_INVALIDARG = unchecked((int)0x80070057),
    E_HANDLE = unchecked((int)0x80070006),
  }
}
