using System.Linq;
using System.ComponentModel;
using ICSDrvClassLibrary;
using System.IO;

namespace S7AClassLibrary
{
  /// <summary>
  /// Data blocks are used to wrap data desciptors of a device and add some stuff 
  /// required for SAPI client application.
  /// This object needs not to be pure C++, since it's used within SAPI process only.
  /// </summary>

      // PRQA S 3052, 3053, 3662 ++
      // Attributes are used. These are defined outside of the library

      public class CS7ADataBlock_TIA : CICSDrvDataBlockPolled
  {
    private bool   dumpMemoryPool;
    private string iFixTagNamingRules;
    private int    memPoolFree;
    private int    memPoolTotal;
    private bool   symbolsInitialized;
    private int    symbolsSelected;
    private int    symbolsDemanded;
    private int    blockInitIndex;

    public CS7ADataBlock_TIA(int datablockHandle, CICSDrvDevice device)
      : base (datablockHandle, device )
    { }

    [Category("Configuration")]
    public bool DumpMemoryPool
    {
      get { return this.dumpMemoryPool; }
      set { this.dumpMemoryPool = value; }
    }

    [Category("Configuration")]
    public string IFixTagNamingRules
    {
      get { return this.iFixTagNamingRules; }
      set { this.iFixTagNamingRules = value; }
    }

    [Category("Configuration")]
    public int MemPoolFree
    {
      get { return this.memPoolFree; }
      set { this.memPoolFree = value; }
    }

    [Category("Configuration")]
    public int MemPoolTotal
    {
      get { return this.memPoolTotal; }
      set { this.memPoolTotal = value; }
    }

    [Category("Configuration")]
    public bool SymbolsInitialized
    {
      get { return this.symbolsInitialized; }
      set { this.symbolsInitialized = value; }
    }

    [Category("Configuration")]
    public int SymbolsSelected
    {
      get { return this.symbolsSelected; }
      set { this.symbolsSelected = value; }
    }

    [Category("Statistics")]
    [COpcUaAttribute("Performance", UaDisplayName = "DemandedSymbols", IsOptional = true)]
    public int SymbolsDemanded
    {
      get { return this.symbolsDemanded; }
      set { this.symbolsDemanded = value; }

    }

    [Category("Statistics")]
    [COpcUaAttribute("Performance", UaDisplayName = "BlockInitIndex", IsOptional = true)]
    public int BlockInitIndex
    {
      get { return this.blockInitIndex; }
      set { this.blockInitIndex = value; }
    }

    // PRQA S 3060 1
    public bool SelectSymbol(string symbol, bool select, ref string[] parentChildSymbols, ref int numSymbols)
    {
      // Any result other than NO_ERROR is a failure; the wrapper's last HRESULT and error text are
      // copied onto this block so the caller can read them after false is returned.
      if (CICSDrvObjectBase.icsDrvOLEWrapper.SelectSymbol(this.handle, symbol, select, 
             ref parentChildSymbols, ref numSymbols) != (int)EError.NO_ERROR)
      {
        this.lastHResult = CICSDrvObjectBase.icsDrvOLEWrapper.Last_COM_HResult;
        this.lastErrorString = CICSDrvObjectBase.icsDrvOLEWrapper.LastErrorString;
        return false;
      }
      return true;
    }

    // PRQA S 3060 1
    public bool GetSymbolSelectState(string symbol, ref string[] parentChildSymbols, ref int numSymbols)
    {
      // Same error handling as SelectSymbol: on failure the last wrapper error is kept on this
      // block.
      if (CICSDrvObjectBase.icsDrvOLEWrapper.GetSymbolSelectState(this.handle, symbol, ref parentChildSymbols, ref numSymbols) != (int)EError.NO_ERROR)
      {
        this.lastHResult = CICSDrvObjectBase.icsDrvOLEWrapper.Last_COM_HResult;
        this.lastErrorString = CICSDrvObjectBase.icsDrvOLEWrapper.LastErrorString;
        return false;
      }
      return true;
    }

    // PRQA S 3060 1
    public bool GetSelectedSymbolSet(string symbol, ref string jsonSymbolStream)
    {
      // Needs the shared wrapper to be a CS7AOLEWrapper; any other wrapper type throws an invalid
      // cast exception here.
      if (((CS7AOLEWrapper)CICSDrvObjectBase.icsDrvOLEWrapper).GetSelectedSymbolSetOfDataBlock(this.handle, symbol, 
                                                                  ref jsonSymbolStream) != (int)EError.NO_ERROR)                                                                 
      {
        this.lastHResult = CICSDrvObjectBase.icsDrvOLEWrapper.Last_COM_HResult;
        this.lastErrorString = CICSDrvObjectBase.icsDrvOLEWrapper.LastErrorString;
        return false;
      }
      else
      {
        // For debug purposes write
        try
        {
          StreamWriter streamWriter = File.CreateText("C:\\ProgramData\\GALVAVAN\\S7A\\POWERTool\\Logs\\" + Name + "_" + symbol + "_SelectedSymbolStream.json");
          // The file name is built from the block name and the symbol, so each symbol overwrites
          // only its own earlier dump.
          streamWriter.WriteLine(jsonSymbolStream);
          streamWriter.Close();
          streamWriter.Dispose();
        }
        catch (System.Exception)
        {
          // The debug dump is optional; the query result stands.
        }
      }
      return true;
    }

    // PRQA S 3060 1
    public bool GetSymbolFixTagName(string symbol, ref string[] parentChildSymbols, ref string[] fixTagNames, ref int numSymbols)
    {
      // Also depends on the wrapper being a CS7AOLEWrapper.
      if (((CS7AOLEWrapper)CICSDrvObjectBase.icsDrvOLEWrapper).GetSymbolFixTagName(this.handle, symbol, ref parentChildSymbols, 
                                                             ref fixTagNames, ref numSymbols) != (int)EError.NO_ERROR)
      {
        this.lastHResult = CICSDrvObjectBase.icsDrvOLEWrapper.Last_COM_HResult;
        this.lastErrorString = CICSDrvObjectBase.icsDrvOLEWrapper.LastErrorString;
        return false;
      }
      return true;
    }

    // PRQA S 3060 1
    public bool SetSymbolFIXTagName(string symbol, string fixTagName)
    {
      // Returns false and keeps the wrapper's error details when the tag name cannot be set.
      if (((CS7AOLEWrapper)CICSDrvObjectBase.icsDrvOLEWrapper).SetSymbolFIXTagName(this.handle, symbol, fixTagName) != (int)EError.NO_ERROR)
      {
        this.lastHResult = CICSDrvObjectBase.icsDrvOLEWrapper.Last_COM_HResult;
        this.lastErrorString = CICSDrvObjectBase.icsDrvOLEWrapper.LastErrorString;
        return false;
      }
      return true;
    }

    // This function is only used by SAPI client (from SAPI process).
    // So we do not call the SelectSymbol function of OCX.
    // There is wrapper function for this OCX function, which takes symbolNames, dataQuality AND dataValues.
    // but not values of seconds and date time.

    // PRQA S 3060 1
    public int ReadSymbolData(ref string[] symbolNames, ref object[] dataQuality, ref object[] dataValues)
    {
      // Returns the wrapper's result code unchanged instead of a bool, and leaves lastHResult and
      // lastErrorString untouched.
      return CICSDrvObjectBase.icsDrvOLEWrapper.ReadSymbolData(this.handle, ref symbolNames, ref dataQuality, ref dataValues);
    }
  }
  // PRQA S 3052, 3053, 3662 --
}
