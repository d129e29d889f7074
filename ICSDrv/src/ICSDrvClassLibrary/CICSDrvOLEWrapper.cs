/*
 * Forwards configuration, property, lifecycle, option, event-sink and address calls to one driver
 * server object, and records each call's HRESULT and error text for the caller. Connect must run
 * first: every forwarding method checks drvServer and returns E_FAIL through NotConnected when it
 * is null, without touching the driver. Otherwise the driver's return code goes through Result,
 * which stores it and, on failure, asks the connected driver for its text. Out parameters are
 * preset before the check, so callers get defaults on failure. The nested sink carries a bit
 * filter that the driver reads through GetFilterWord.
 */
using System;
using ICSDrvInterfaceLib;

namespace ICSDrvClassLibrary
{
  /// <summary>
  /// Wraps the driver's automation object: every call goes to the driver, and Last_COM_HResult and
  /// LastErrorString keep the driver's answer of the last call.
  /// </summary>
  public class CICSDrvOLEWrapper
  {
    /// <summary>
    /// Receives the driver's log, wait, confirm, property and list messages once it is advised
    /// (CICSDrv.ConnectToLogViewer). Derived classes override the messages they handle.
    /// </summary>
    public abstract class CLogViewerSink : ILogViewerSink
    {
      public const int FILTER_INFO = 0x01, FILTER_WARNING = 0x02, FILTER_ERROR = 0x04, FILTER_DEBUG1 = 0x10;
      /// <summary>
      /// Starts at 0x07, so info, warnings and errors pass, and debug output stays off until
      /// SetFilterDebug1(true).
      /// </summary>
      private int filterWord = FILTER_INFO | FILTER_WARNING | FILTER_ERROR;

      /// <summary>The levels this sink wants (the driver sends only those).</summary>
      public void GetFilterWord(out int filter) { filter = filterWord; }
      public void SetFilterInfos(bool on) { SetFilter(FILTER_INFO, on); }
      public void SetFilterWarnings(bool on) { SetFilter(FILTER_WARNING, on); }
      public void SetFilterErrors(bool on) { SetFilter(FILTER_ERROR, on); }
      public void SetFilterDebug1(bool on) { SetFilter(FILTER_DEBUG1, on); }
      /// <summary>
      /// Sets or clears one bit and leaves the others. For example, from 0x07,
      /// SetFilterDebug1(true) gives 0x17, and SetFilterWarnings(false) then gives 0x15.
      /// </summary>
      private void SetFilter(int bit, bool on) { filterWord = on ? filterWord | bit : filterWord & ~bit; }

      /// <summary>
      /// The empty bodies make every message optional to handle: a message that is not overridden
      /// is dropped.
      /// </summary>
      public virtual void SendLogMessage(string message) { }
      public virtual void SendWaitMessage(string sender, string message) { }
      public virtual void SendConfirmMessage(string sender, string message) { }
      public virtual void SendPropValueChangedMessage(string objectName, string propertyName, string propertyValue) { }
      public virtual void SendListChangedMessage(string ownerName, string listName, string entryName, string precEntryName, uint listAction) { }
    }

    protected IICSDrvServer drvServer;
    private int lastHResult;
    private string lastErrorString = "";

    public int Last_COM_HResult { get { return lastHResult; } }
    public string LastErrorString { get { return lastErrorString; } }
    /// <summary>
    /// Only tells whether Connect stored an object; it does not probe the driver.
    /// </summary>
    public bool IsConnected { get { return drvServer != null; } }
    public IICSDrvServer DrvServer { get { return drvServer; } }

    /// <summary>Creates the driver's automation object (the in-process driver stand-in here).</summary>
    public virtual int Connect()
    {
      try
      {
        // On success, Result(0) clears any error left from an earlier failed attempt.
        drvServer = CS7ADrvServer.Instance;
        return Result(0);
      }
      catch (Exception ex)
      {
        // A failed connect leaves the wrapper disconnected, so later calls return NotConnected
        // instead of reaching a half-made object. The exception's HResult and message become the
        // last result.
        drvServer = null;
        lastHResult = ex.HResult;
        lastErrorString = ex.Message;
        return lastHResult;
      }
    }

    public void Disconnect()
    {
      // After this, every forwarding method answers E_FAIL via NotConnected. Sinks that were
      // advised are not unadvised here.
      drvServer = null;
    }

    /// <summary>Keeps the driver's answer; the text comes from the driver on failure.</summary>
    protected int Result(int hr)
    {
      lastHResult = hr;
      // While connected, the error text comes from the driver, because it describes the call just
      // made. Without a driver, the code is looked up in CICSDrv_Errors. S_OK always leaves an
      // empty string.
      lastErrorString = hr == 0 ? "" : (drvServer != null ? drvServer.LastErrorText : CICSDrv_Errors.ErrorText(hr));
      return hr;
    }

    protected int NotConnected()
    {
      // Uses the same E_FAIL code and table text as a driver-less failure in Result, so callers
      // test one code for "no driver".
      lastHResult = (int)Constants.HRESULTS.E_FAIL;
      lastErrorString = CICSDrv_Errors.ErrorText(lastHResult);
      return lastHResult;
    }

    public int GetObjectList(int ownerHandle, EDrvObjType listType, out int[] handles, out string[] names, out string[] kinds)
    {
      // The outs are nulled first because C# requires them to be assigned on the NotConnected
      // return too. Callers should check the returned code before using the arrays.
      handles = null; names = null; kinds = null;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.GetObjectList(ownerHandle, listType, out handles, out names, out kinds));
    }

    public int GetPropertyValues(int handle, string group, out string[] names, out object[] values)
    {
      names = null; values = null;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.GetPropertyValues(handle, group, out names, out values));
    }

    public int GetPropertyValue(int handle, string propertyName, out object value)
    {
      value = null;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.GetPropertyValue(handle, propertyName, out value));
    }

    public int SetPropertyValue(int handle, string propertyName, object value)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.SetPropertyValue(handle, propertyName, value));
    }

    public int ResetPropertyValues(int handle, string group)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.ResetPropertyValues(handle, group));
    }

    public int AddObject(int ownerHandle, EDrvObjType type, string kind, int position, int refHandle, out int newHandle)
    {
      newHandle = 0;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.AddObject(ownerHandle, type, kind, position, refHandle, out newHandle));
    }

    public int RemoveObject(int handle)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.RemoveObject(handle));
    }

    public int DuplicateObject(int handle, bool withChildren, out int newHandle)
    {
      newHandle = 0;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.DuplicateObject(handle, withChildren, out newHandle));
    }

    public int SortObjects(int ownerHandle, EDrvObjType listType, string[] orderedNames)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.SortObjects(ownerHandle, listType, orderedNames));
    }

    public int MoveObject(int handle, bool insertBefore, int targetHandle)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.MoveObject(handle, insertBefore, targetHandle));
    }

    public int NewConfiguration()
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.NewConfiguration());
    }

    public int OpenConfiguration(string fileName)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.OpenConfiguration(fileName));
    }

    public int SaveConfiguration(string fileName)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.SaveConfiguration(fileName));
    }

    public int StartDriver()
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.StartDriver());
    }

    public int StopDriver()
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.StopDriver());
    }

    public int GetOptionValues(out string[] names, out object[] values)
    {
      names = null; values = null;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.GetOptionValues(out names, out values));
    }

    public int SetOptionValues(string[] names, object[] values)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.SetOptionValues(names, values));
    }

    public int ConnectToLogViewer(CLogViewerSink sink, ref uint cookie)
    {
      if (drvServer == null) return NotConnected();
      // Keep the returned cookie for DisconnectFromLogViewer, the call that stops the messages.
      // The second argument is passed as 0.
      return Result(drvServer.AdviseLogViewer(sink, 0, out cookie));
    }

    public int DisconnectFromLogViewer(uint cookie)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.UnadviseLogViewer(cookie));
    }

    public int ConnectToPropertyChangeSink(IPropertyChangeSink sink, ref uint cookie)
    {
      if (drvServer == null) return NotConnected();
      return Result(drvServer.AdvisePropertyChange(sink, 0, out cookie));
    }

    /// <summary>Parses an I/O address at the driver (see the driver's address syntax).</summary>
    public int ParseAddress(string address, out int dataBlockHandle, out int index, out int bitNo, out int dataType, out int addressId)
    {
      // bitNo and addressId start at -1, so a caller that ignores a NotConnected result gets no
      // valid bit or id.
      dataBlockHandle = 0; index = 0; bitNo = -1; dataType = 0; addressId = -1;
      if (drvServer == null) return NotConnected();
      return Result(drvServer.ParseAddress(address, out dataBlockHandle, out index, out bitNo, out dataType, out addressId));
    }

    /// <summary>Flat symbols of a data block (or, for another object, of all its data blocks).</summary>
    public virtual int SelectSymbol(int handle, string symbol, bool select, ref string[] parentChildSymbols, ref int numSymbols)
    {
      return Result(CS7ADrvServer.E_FAIL);
    }

    public virtual int GetSymbolSelectState(int handle, string symbol, ref string[] parentChildSymbols, ref int numSymbols)
    {
      return Result(CS7ADrvServer.E_FAIL);
    }

    public virtual int GetSymbols(int handle, int filter, string symbolTableLevel, ref string[] symbolNames, ref byte[] symbolBranchOrLeaf, ref string[] symbolTypes, ref UInt32[] symbolAddresses, ref int[] symbolFlags, ref int[] symbolDBNos, ref int numSymbols)
    {
      return Result(CS7ADrvServer.E_FAIL);
    }

    /// <summary>Reads the current values and qualities of the named symbols of an object.</summary>
    public int ReadSymbolData(int handle, ref string[] symbolNames, ref object[] dataQuality, ref object[] dataValues)
    {
      if (drvServer == null) return NotConnected();
      int[] handles; string[] names; string[] kinds;
      // The object's symbol children give the name-to-handle map used below. If this list fails,
      // the call ends with the driver's code and leaves the caller's arrays as they were.
      int hr = drvServer.GetObjectList(handle, EDrvObjType.Symbol, out handles, out names, out kinds);
      if (hr != 0) return Result(hr);
      // A null or empty request means all symbols, in the driver's order. symbolNames is replaced
      // so the caller learns which names the results belong to.
      if (symbolNames == null || symbolNames.Length == 0) symbolNames = names;
      dataQuality = new object[symbolNames.Length];
      dataValues = new object[symbolNames.Length];
      for (int i = 0; i < symbolNames.Length; i++)
      {
        // Names match by exact, case-sensitive string comparison. A requested name given twice
        // reads the same symbol twice.
        int index = Array.IndexOf(names, symbolNames[i]);
        object address;
        int db, idx, bit, type, id;
        // Each symbol is read through its FullAddress property, parsed to an address id. An
        // unknown name, or an address that can't be read or parsed, gives quality 0 and a null
        // value, and the loop goes on.
        if (index < 0 || drvServer.GetPropertyValue(handles[index], "FullAddress", out address) != 0
            || drvServer.ParseAddress(Convert.ToString(address), out db, out idx, out bit, out type, out id) != 0)
        {
          dataQuality[i] = (ushort)0;
          continue;
        }
        object value; ushort quality;
        // The read's return code is not checked; value and quality are taken as the driver set
        // them.
        drvServer.ReadAddress(id, out value, out quality);
        dataValues[i] = value;
        dataQuality[i] = quality;
      }
      // Per-symbol failures show only in dataQuality, so the call reports success once the symbol
      // list was read. For example, two names with one unknown gives S_OK, one quality from the
      // driver and one 0.
      return Result(0);
    }
  }
}
