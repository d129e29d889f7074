// Stand-in for iFIX's native I/O DLL (NIO) as NIOWrapper.NIOAPI calls it: the exception (value
// change) entries come from the S7A driver stand-in's change queue, the values from its simulated
// PLC memory.
using System;
using ICSDrvClassLibrary;
using ICSDrvInterfaceLib;
using S7AClassLibrary;

namespace NIOWrapper
{
  /// <summary>One exception entry: the cookie given at registration (ipn) and its cause (1/2 value, 3 out of service).</summary>
  public struct LBHEX
  {
    public long ipn;
    public ushort cause;
  }

  public class NIOAPI
  {
    private static readonly NIOAPI nio = new NIOAPI();
    private string loadedDriver;

    /// <summary>The NIO module of this process.</summary>
    public static NIOAPI NIO { get { return nio; } }

    public bool IsNioDllLoaded { get { return loadedDriver != null; } }

    /// <summary>Loads the driver-specific NIO part (here: binds to the in-process driver).</summary>
    public bool LoadDriverSpecificNioDLL(string drvAcronym)
    {
      loadedDriver = drvAcronym;
      return true;
    }

    /// <summary>Fetches up to maxEntries pending exception entries of the OPC UA queue.</summary>
    public int NIO_fetchOPCUA(ref LBHEX[] entries, ushort maxEntries, out ushort noOfEntries)
    {
      long[] cookies; ushort[] causes;
      int hr = CS7ADrvServer.Instance.FetchExceptions(CICSDrv.CONST_EXCEPTION_QUEUE_OPCUA, Math.Min(maxEntries, entries.Length), out cookies, out causes);
      noOfEntries = (ushort)(hr == 0 ? cookies.Length : 0);
      for (int i = 0; i < noOfEntries; i++)
      {
        entries[i].ipn = cookies[i];
        entries[i].cause = causes[i];
      }
      return hr;
    }

    /// <summary>Parses an I/O address at the driver into a new symbol.</summary>
    public static bool ParseIOAddressAtDrv(string ioAddress, ref CICSDrvSymbol symbol)
    {
      int hr;
      symbol = new CICSDrvSymbol();
      return CS7ADrv.FillSymbolFromAddress(CS7ADrvServer.Instance, ioAddress, ref symbol, out hr);
    }

    /// <summary>
    /// Reads the current value and OPC DA quality of a parsed symbol (ExceptionInfo1 = address id
    /// at the driver); itemErrorCode is 0 on success.
    /// </summary>
    public static bool ReadValue(CICSDrvSymbol symbol, out ushort itemErrorCode, out object value, out ushort quality, out CICSDrvSymbol newSymbolInfo)
    {
      newSymbolInfo = symbol;
      int hr = CS7ADrvServer.Instance.ReadAddress((int)symbol.ExceptionInfo1, out value, out quality);
      itemErrorCode = (ushort)(hr == 0 ? 0 : 1);
      return true;
    }
  }
}
