// Stand-in for the S7A driver's COM interface (interop types ICSDrvInterfaceLib): the calls the
// driver object model makes on the driver process, and the sink interfaces it calls back.
namespace ICSDrvInterfaceLib
{
  /// <summary>Object types as the driver numbers them.</summary>
  public enum EDrvObjType { Driver = 0, Channel = 1, Device = 2, DataBlock = 3, Symbol = 4 }

  /// <summary>Sink for log, wait, confirm, property and list messages (advised log viewer).</summary>
  public interface ILogViewerSink
  {
    void SendLogMessage(string message);
    void SendWaitMessage(string sender, string message);
    void SendConfirmMessage(string sender, string message);
    void SendPropValueChangedMessage(string objectName, string propertyName, string propertyValue);
    void SendListChangedMessage(string ownerName, string listName, string entryName, string precEntryName, uint listAction);
    /// <summary>Levels the sink wants: 0x01 info, 0x02 warning, 0x04 error, 0x10 debug1.</summary>
    void GetFilterWord(out int filter);
  }

  /// <summary>Sink for the driver's property-change notifications (operation id, object name).</summary>
  public interface IPropertyChangeSink
  {
    void PropertyChanged(uint operation, string objectName);
  }

  /// <summary>
  /// The driver's automation interface. Every call answers an HRESULT (0 = S_OK); on failure
  /// LastErrorText holds the driver's text.
  /// </summary>
  public interface IICSDrvServer
  {
    string LastErrorText { get; }
    int GetObjectList(int ownerHandle, EDrvObjType listType, out int[] handles, out string[] names, out string[] kinds);
    int GetObjectInfo(int handle, out EDrvObjType type, out string kind, out string name, out int ownerHandle);
    int GetPropertyValues(int handle, string group, out string[] names, out object[] values);
    int GetPropertyValue(int handle, string propertyName, out object value);
    int SetPropertyValue(int handle, string propertyName, object value);
    int ResetPropertyValues(int handle, string group);
    int AddObject(int ownerHandle, EDrvObjType type, string kind, int position, int refHandle, out int newHandle);
    int RemoveObject(int handle);
    int DuplicateObject(int handle, bool withChildren, out int newHandle);
    int SortObjects(int ownerHandle, EDrvObjType listType, string[] orderedNames);
    int MoveObject(int handle, bool insertBefore, int targetHandle);
    int NewConfiguration();
    int OpenConfiguration(string fileName);
    int SaveConfiguration(string fileName);
    int StartDriver();
    int StopDriver();
    int GetOptionValues(out string[] names, out object[] values);
    int SetOptionValues(string[] names, object[] values);
    int ParseAddress(string address, out int dataBlockHandle, out int index, out int bitNo, out int dataType, out int addressId);
    /// <summary>ParseAddress for a runtime client (iFIX through NIO, the OPC UA server): an address no data block holds is kept in UnresIOAddresses.</summary>
    int ParseIOAddress(string address, out int dataBlockHandle, out int index, out int bitNo, out int dataType, out int addressId);
    int RegisterException(int processId, int queue, bool register, int addressId, long cookie);
    int FetchExceptions(int queue, int maxEntries, out long[] cookies, out ushort[] causes);
    int ReadAddress(int addressId, out object value, out ushort quality);
    int WriteAddress(int addressId, object value);
    int AdviseLogViewer(ILogViewerSink sink, uint flags, out uint cookie);
    int UnadviseLogViewer(uint cookie);
    int AdvisePropertyChange(IPropertyChangeSink sink, uint flags, out uint cookie);
    int UnadvisePropertyChange(uint cookie);
  }
}
