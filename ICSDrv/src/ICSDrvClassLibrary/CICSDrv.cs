using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using ICSDrvInterfaceLib;

namespace ICSDrvClassLibrary
{
  /// <summary>
  /// The driver object: connection to the driver process, its configuration file, start/stop,
  /// options, licence and runtime properties, and the channel list. A driver-specific class
  /// (CS7ADrv) creates the wrapper and the channel classes by communication way.
  /// </summary>
  public class CICSDrv : CICSDrvObjectsWhSymbolList
  {
    #region enums and constants
    public enum EObjectTypes_t
    {
      Driver = 0,
      Channel = 1,
      Device = 2,
      DataBlock = 3,
      Symbol = 4,
    }

    /// <summary>Data types of a symbol; ARRAY and DISCRETE_ARRAY are flags on the element type.</summary>
    public enum EDataTypeNum_t
    {
      INVALID = -1,
      DT_NULL = 0x0000,
      DT_BYTE = 0x0001,
      DT_WORD = 0x0002,
      DT_CHAR = 0x0003,
      DT_BIT = 0x0004,
      DT_INT = 0x0008,
      DT_POINTER = 0x000B,
      DT_DWORD = 0x0010,
      DT_DINT = 0x0020,
      DT_REAL = 0x0040,
      DT_STRING = 0x0080,
      DT_BYTE_BOOL4 = 0x0104,
      ARRAY = 0x1000,
      DISCRETE_ARRAY = 0x2000,
    }

    /// <summary>iFIX block type of an exception registration.</summary>
    public enum EFIXBlockTyp_t
    {
      AnalogBlock = 0,
      DigitalBlock = 1,
      TextBlock = 2,
    }

    /// <summary>EGU type of an exception registration (numbers as EEguType).</summary>
    public enum EEguTyp_t
    {
      egu_0 = 0,
      egu_A,
      egu_D,
      egu_X,
      egu_U,
    }

    /// <summary>Operation of a property-change notification from the driver.</summary>
    public enum EPropertyChangeId_t
    {
      ePropertyChangeNone = 0,
      ePropertyChangeSymbols = (int)CS7ADrvServer.PROPERTY_CHANGE_SYMBOLS,
    }

    /// <summary>The data type lists a symbol's type is chosen from.</summary>
    public enum EDataTypeDictionary
    {
      ANALOG = 0,
      ARRAYS,
      DISCRETE,
      STRING,
    }

    /// <summary>True for the analog (numeric scalar) data types.</summary>
    public static bool IsAnalogType(EDataTypeNum_t dataType)
    {
      return AnalogScalarDataType_Name2NumDictionary.ContainsValue(dataType);
    }

    /// <summary>Where an object id is kept: its own type.</summary>
    public class CObjectIdEntry
    {
      public CObjectIdEntry(EObjectTypes_t ownType, string name)
      {
        OwnType = ownType;
        Name = name;
      }

      public EObjectTypes_t OwnType { get; set; }
      public string Name { get; set; }
    }

    /// <summary>Exception queue of the OPC UA server at the driver.</summary>
    public const int CONST_EXCEPTION_QUEUE_OPCUA = 2;
    public const int CONST_MAX_NAME_LEN_CHANNEL = 30;
    public const int CONST_MAX_NAME_LEN_DEVICE = 30;
    public const int CONST_MAX_NAME_LEN_DATABLOCK = 30;
    public const int CONST_MAX_OBJECT_TEXT_LEN_DESC = 128;
    /// <summary>Address of a symbol that is a control tag (no PLC memory).</summary>
    public const string CONTROLTAG_ADDRESS_IDENTIFIER = "CTRL";
    private const uint CONST_CHANNEL_ID_STEP = 1000000;

    public static readonly CBidirectionalDictionary<string, EDataTypeNum_t> AnalogScalarDataType_Name2NumDictionary = new CBidirectionalDictionary<string, EDataTypeNum_t>
    {
      { "BYTE", EDataTypeNum_t.DT_BYTE }, { "WORD", EDataTypeNum_t.DT_WORD }, { "INT", EDataTypeNum_t.DT_INT },
      { "DWORD", EDataTypeNum_t.DT_DWORD }, { "DINT", EDataTypeNum_t.DT_DINT }, { "REAL", EDataTypeNum_t.DT_REAL },
      { "CHAR", EDataTypeNum_t.DT_CHAR }, { "POINTER", EDataTypeNum_t.DT_POINTER }, { "NULL", EDataTypeNum_t.DT_NULL },
    };

    public static readonly CBidirectionalDictionary<string, EDataTypeNum_t> AnalogArrayDataType_Name2NumDictionary = new CBidirectionalDictionary<string, EDataTypeNum_t>
    {
      { "ARRAY", EDataTypeNum_t.ARRAY }, { "DISCRETE ARRAY", EDataTypeNum_t.DISCRETE_ARRAY },
      // An array symbol keeps its element's type number; {0} is its highest index.
      { "ARRAY [0..{0}] OF BYTE", EDataTypeNum_t.DT_BYTE }, { "ARRAY [0..{0}] OF WORD", EDataTypeNum_t.DT_WORD },
      { "ARRAY [0..{0}] OF INT", EDataTypeNum_t.DT_INT }, { "ARRAY [0..{0}] OF DWORD", EDataTypeNum_t.DT_DWORD },
      { "ARRAY [0..{0}] OF DINT", EDataTypeNum_t.DT_DINT }, { "ARRAY [0..{0}] OF REAL", EDataTypeNum_t.DT_REAL },
      { "ARRAY [0..{0}] OF CHAR", EDataTypeNum_t.DT_CHAR },
    };

    public static readonly CBidirectionalDictionary<string, EDataTypeNum_t> DigitalDataType_Name2NumDictionary = new CBidirectionalDictionary<string, EDataTypeNum_t>
    {
      { "BOOL", EDataTypeNum_t.DT_BIT }, { "BOOL (BYTE)", EDataTypeNum_t.DT_BYTE_BOOL4 },
    };

    public static readonly CBidirectionalDictionary<string, EDataTypeNum_t> StringDataType_Name2NumDictionary = new CBidirectionalDictionary<string, EDataTypeNum_t>
    {
      { "STRING", EDataTypeNum_t.DT_STRING },
    };
    #endregion

    #region fields
    private static string drvAcronym = "ICS";
    private readonly List<CICSDrvChannel> channelList = new List<CICSDrvChannel>();
    private readonly Dictionary<uint, CObjectIdEntry> objectIdDictionary = new Dictionary<uint, CObjectIdEntry>();
    private readonly Dictionary<string, uint> objectNameDictionary = new Dictionary<string, uint>();
    private readonly Dictionary<string, object> optionValuesRead = new Dictionary<string, object>();   // options as last read from or written to the driver
    private string fullConfigurationFileName = "";

    private short driverAutoStart, nioSimulation, suppressTSCheck, suppressFloatCheck, showServerWindow, reducedAlarming, dataBlockAutoCreate;
    private short dataBlockGapMax, dataBlockScansPerSec, autoBlockWriteDelay, autoBlockWriteTimeout, writeQueueLoadWarningLimit, writeQueueLoadAlarmLimit, sharedMemMaxSize;
    private string language = "";
    private bool isStarted;
    private string drvRuntime = "";
    private string runtimeModeCur = "";
    private bool licenseInfoValid, licenseForOPCUA, licenseDemoMode;
    private string licenseOptionsStr = "", licenseInfo = "";
    private int totalWriteRequests, refsPoll, refsOPC, refsNIO, refsFIXSAC, refsCIMDev, writeQueuePoolCurr, writeQueueQueueNumCurr;
    private object[] unresIOAddresses = new object[0];
    #endregion

    /// <summary>The driver object always has DrvObjectID 0 (its channels, devices and data blocks get theirs from RebuildObjectDictionaries).</summary>
    public CICSDrv() : base(0)
    {
      SetDrvObjectID(0);
    }

    #region properties
    /// <summary>Short name of the driver (for example "S7A").</summary>
    public static string DrvAcronym
    {
      get { return drvAcronym; }
      protected set { drvAcronym = value; }
    }

    [Category("Internal")]
    public List<CICSDrvChannel> ChannelList { get { return channelList; } }

    [Category("Internal")]
    public Dictionary<uint, CObjectIdEntry> ObjectIdDictionary { get { return objectIdDictionary; } }

    [Category("Internal")]
    public Dictionary<string, uint> ObjectNameDictionary { get { return objectNameDictionary; } }

    [Category("Internal")]
    public bool IsConnected { get { return icsDrvOLEWrapper != null && icsDrvOLEWrapper.IsConnected; } }

    /// <summary>False while the configuration has changes that are not saved.</summary>
    [Category("Internal")]
    public bool FileSaved
    {
      get { return fileSaved; }
      set { fileSaved = value; }
    }

    [Category("Internal")]
    public string FullConfigurationFileName { get { return fullConfigurationFileName; } }

    /// <summary>Folder and name the file dialogs start with; opening or saving a file sets them.</summary>
    [Category("Internal")]
    public string CurrentDefaultConfigFilePath { get; set; } = "";

    [Category("Internal")]
    public string CurrentDefaultConfigFileName { get; set; } = "";

    private void SetConfigurationFileName(string fileName)
    {
      fullConfigurationFileName = fileName.Length > 0 ? Path.GetFullPath(fileName) : "";
      if (fileName.Length == 0) return;
      CurrentDefaultConfigFilePath = Path.GetDirectoryName(fullConfigurationFileName);
      CurrentDefaultConfigFileName = Path.GetFileName(fullConfigurationFileName);
    }

    [Category("Options")] public short DriverAutoStart { get { return driverAutoStart; } set { driverAutoStart = value; } }
    [Category("Options")] public short NIOSimulation { get { return nioSimulation; } set { nioSimulation = value; } }
    [Category("Options")] public short SuppressTSCheck { get { return suppressTSCheck; } set { suppressTSCheck = value; } }
    [Category("Options")] public short SuppressFloatCheck { get { return suppressFloatCheck; } set { suppressFloatCheck = value; } }
    [Category("Options")] public short ShowServerWindow { get { return showServerWindow; } set { showServerWindow = value; } }
    [Category("Options")] public short ReducedAlarming { get { return reducedAlarming; } set { reducedAlarming = value; } }
    [Category("Options")] public short DataBlockAutoCreate { get { return dataBlockAutoCreate; } set { dataBlockAutoCreate = value; } }
    [Category("Options")] public short DataBlockGapMax { get { return dataBlockGapMax; } set { dataBlockGapMax = value; } }
    [Category("Options")] public short DataBlockScansPerSec { get { return dataBlockScansPerSec; } set { dataBlockScansPerSec = value; } }
    [Category("Options")] public short AutoBlockWriteDelay { get { return autoBlockWriteDelay; } set { autoBlockWriteDelay = value; } }
    [Category("Options")] public short AutoBlockWriteTimeout { get { return autoBlockWriteTimeout; } set { autoBlockWriteTimeout = value; } }
    [Category("Options")] public short WriteQueueLoadWarningLimit { get { return writeQueueLoadWarningLimit; } set { writeQueueLoadWarningLimit = value; } }
    [Category("Options")] public short WriteQueueLoadAlarmLimit { get { return writeQueueLoadAlarmLimit; } set { writeQueueLoadAlarmLimit = value; } }
    [Category("Options")] public short SharedMemMaxSize { get { return sharedMemMaxSize; } set { sharedMemMaxSize = value; } }
    [Category("Options")] public string Language { get { return language; } set { language = value; } }

    [Category("Runtime")] public bool IsStarted { get { return isStarted; } set { isStarted = value; } }
    [Category("Runtime")] public string DrvRuntime { get { return drvRuntime; } set { drvRuntime = value; } }
    [Category("Runtime")] public string RuntimeModeCur { get { return runtimeModeCur; } set { runtimeModeCur = value; } }

    [Category("License")] [COpcUaAttribute("LicenseInformation", UaDisplayName = "InfoValid")] public bool LicenseInfoValid { get { return licenseInfoValid; } set { licenseInfoValid = value; } }
    [Category("License")] [COpcUaAttribute("LicenseInformation", UaDisplayName = "ForOPCUA")] public bool LicenseForOPCUA { get { return licenseForOPCUA; } set { licenseForOPCUA = value; } }
    [Category("License")] [COpcUaAttribute("LicenseInformation", UaDisplayName = "DemoMode")] public bool LicenseDemoMode { get { return licenseDemoMode; } set { licenseDemoMode = value; } }
    [Category("License")] [COpcUaAttribute("LicenseInformation", UaDisplayName = "OptionsStr")] public string LicenseOptionsStr { get { return licenseOptionsStr; } set { licenseOptionsStr = value; } }
    [Category("License")] [COpcUaAttribute("LicenseInformation", UaDisplayName = "Info")] public string LicenseInfo { get { return licenseInfo; } set { licenseInfo = value; } }

    [Category("Statistics")] [CResetable] [COpcUaAttribute("WriteQueue", UaDisplayName = "TotalWriteRequests")] public int TotalWriteRequests { get { return totalWriteRequests; } set { totalWriteRequests = value; } }
    [Category("Statistics")] [COpcUaAttribute("Communication", UaDisplayName = "RefsPoll")] public int RefsPoll { get { return refsPoll; } set { refsPoll = value; } }
    [Category("Statistics")] [COpcUaAttribute("Communication", UaDisplayName = "RefsOPC")] public int RefsOPC { get { return refsOPC; } set { refsOPC = value; } }
    [Category("Statistics")] [COpcUaAttribute("Communication", UaDisplayName = "RefsNIO")] public int RefsNIO { get { return refsNIO; } set { refsNIO = value; } }
    [Category("Statistics")] [COpcUaAttribute("Communication", UaDisplayName = "RefsFIXSAC")] public int RefsFIXSAC { get { return refsFIXSAC; } set { refsFIXSAC = value; } }
    [Category("Statistics")] [COpcUaAttribute("Communication", UaDisplayName = "RefsCIMDev")] public int RefsCIMDev { get { return refsCIMDev; } set { refsCIMDev = value; } }
    [Category("Statistics")] [COpcUaAttribute("WriteQueue", UaDisplayName = "PoolCurrent")] public int WriteQueuePoolCurr { get { return writeQueuePoolCurr; } set { writeQueuePoolCurr = value; } }
    [Category("Statistics")] [COpcUaAttribute("WriteQueue", UaDisplayName = "QueueNumCurrent")] public int WriteQueueQueueNumCurr { get { return writeQueueQueueNumCurr; } set { writeQueueQueueNumCurr = value; } }

    [Category("Internal")] [COpcUaAttribute("ConfigurationTotals", UaDisplayName = "Channels")] public int ChannelCount { get { return channelList.Count; } }
    [Category("Internal")] [COpcUaAttribute("ConfigurationTotals", UaDisplayName = "Devices")] public int DeviceCount { get { return channelList.Sum(c => c.DeviceCount); } }
    [Category("Internal")] [COpcUaAttribute("ConfigurationTotals", UaDisplayName = "DataBlocks")] public int DataBlockCount { get { return channelList.Sum(c => c.DataBlockCount); } }
    [Category("Special")] public string IntegrityLevel { get; set; } = "";
    [Category("Special")] public string ProgramPathAndName { get; set; } = "";
    [Category("Special")] public bool IsRunningAsService { get; set; }
    [Category("Statistics")] [CResetable] public int TotalDataBytes { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "TransmitCount")] public int MsgTransmitCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "ReceiveCount")] public int MsgReceiveCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "ErrorCount")] public int MsgErrorCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "TimeoutCount")] public int MsgTimeoutCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "RetryCount")] public int MsgRetryCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "PollOverrunCount")] public int PollOverrunCount { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "ByteRate")] public float BytesPerSecond { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "TelegramRate")] public float TelesPerSecond { get; set; }
    [Category("Statistics")] [CResetable] public int CurrReqBytes { get; set; }
    [Category("Statistics")] [CResetable] public int PendingWritesCurr { get; set; }
    [Category("Statistics")] [CResetable] public int PendingWritesMax { get; set; }

    /// <summary>I/O addresses iFIX asked for that no data block holds.</summary>
    [Category("Runtime")]
    public object[] UnresIOAddresses
    {
      get { return unresIOAddresses; }
      set { unresIOAddresses = value ?? new object[0]; }
    }

    [Category("Internal")]
    public List<string> UnresIOAddressesAsStringList { get { return unresIOAddresses.Select(x => Convert.ToString(x)).ToList(); } }
    #endregion

    #region connection
    /// <summary>The wrapper for this driver; a driver-specific class answers its own.</summary>
    protected virtual CICSDrvOLEWrapper CreateOLEWrapper()
    {
      return new CICSDrvOLEWrapper();
    }

    /// <summary>Connects to the driver process; answers (and Last_COM_HResult holds) the driver's HRESULT.</summary>
    public int Initialize()
    {
      if (icsDrvOLEWrapper == null || !icsDrvOLEWrapper.IsConnected) icsDrvOLEWrapper = CreateOLEWrapper();
      if (TakeResult(icsDrvOLEWrapper.Connect()))
      {
        GetPropertyValues("Configuration");
        // The driver process may hold a configuration already: save and the title go on with its file.
        object fileName;
        if (icsDrvOLEWrapper.GetPropertyValue(handle, "ConfigFileName", out fileName) == 0) SetConfigurationFileName(Convert.ToString(fileName));
      }
      return lastHResult;
    }

    public void Deinitialize()
    {
      if (icsDrvOLEWrapper != null) icsDrvOLEWrapper.Disconnect();
      ClearChannelList();
    }

    /// <summary>Advises a log viewer sink; cookie identifies the connection for DisconnectFromLogViewer.</summary>
    public int ConnectToLogViewer(CICSDrvOLEWrapper.CLogViewerSink sink, ref uint cookie)
    {
      if (icsDrvOLEWrapper == null) return lastHResult = (int)Constants.HRESULTS.E_FAIL;
      icsDrvOLEWrapper.DisconnectFromLogViewer(cookie);   // one sink per GUI: a connect again (New, Open) leaves the sink the cookie names
      TakeResult(icsDrvOLEWrapper.ConnectToLogViewer(sink, ref cookie));
      return lastHResult;
    }

    public int DisconnectFromLogViewer(uint cookie)
    {
      if (icsDrvOLEWrapper == null) return lastHResult = (int)Constants.HRESULTS.E_FAIL;
      TakeResult(icsDrvOLEWrapper.DisconnectFromLogViewer(cookie));
      return lastHResult;
    }

    /// <summary>Advises a sink for the driver's property-change notifications.</summary>
    public bool ConnectToPropertyChangeSink(IPropertyChangeSink sink, ref uint cookie)
    {
      return icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.ConnectToPropertyChangeSink(sink, ref cookie));
    }
    #endregion

    /// <summary>The driver's signal conditionings, one text per entry (see CSigCondEntry).</summary>
    public bool GetSigCondList(ref List<string> sigCondList)
    {
      return GetSpecialList("SigCondList", ref sigCondList);
    }

    /// <summary>The driver's hardware options, one text per entry (see CHwoEntry).</summary>
    public bool GetHardwareOptionList(ref List<string> hardwareOptionList)
    {
      return GetSpecialList("HardwareOptionList", ref hardwareOptionList);
    }

    private bool GetSpecialList(string propertyName, ref List<string> list)
    {
      object value;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetPropertyValue(0, propertyName, out value))) return false;
      list = ((System.Collections.IEnumerable)value).Cast<object>().Select(x => Convert.ToString(x)).ToList();
      return true;
    }

    /// <summary>Reads a property group of several objects; false when one of them failed (its answer is kept here).</summary>
    public bool GetPropertyValues(IEnumerable<CICSDrvObjectBase> objects, string propertyGroup)
    {
      bool ok = true;
      foreach (CICSDrvObjectBase obj in objects)
        if (!obj.GetPropertyValues(propertyGroup))
        {
          ok = false;
          lastHResult = obj.Last_COM_HResult;
          lastErrorString = obj.LastErrorString;
        }
      return ok;
    }

    #region configuration file
    public bool NewConfigurationOnline()
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.NewConfiguration())) return false;
      SetConfigurationFileName("");
      fileSaved = true;
      return GetChannelList();
    }

    public bool OpenConfigurationFile(string fileName)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.OpenConfiguration(fileName))) return false;
      SetConfigurationFileName(fileName);
      fileSaved = true;
      GetPropertyValues("Configuration");
      return GetChannelList();
    }

    /// <summary>
    /// Saves to the current file; answers 0, or COR_E_TARGETINVOCATION (the value the callers check) for a
    /// save that did not happen: no file name (no driver call), or the driver failed (its answer in Last_COM_HResult).
    /// </summary>
    public int SaveConfigurationOnline()
    {
      if (fullConfigurationFileName.Length > 0 && SaveConfigurationAsOnline(fullConfigurationFileName)) return 0;
      return unchecked((int)0x80131604);
    }

    public bool SaveConfigurationAsOnline(string fileName)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.SaveConfiguration(fileName))) return false;
      SetConfigurationFileName(fileName);
      fileSaved = true;
      return true;
    }
    #endregion

    #region start/stop and options
    public bool StartDriver()
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.StartDriver())) return false;
      return GetPropertyValues("Runtime");
    }

    public bool StopDriver()
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.StopDriver())) return false;
      return GetPropertyValues("Runtime");
    }

    /// <summary>Reads the driver options (all, or the named one) into this object's option properties.</summary>
    public bool GetOptionValues(string optionName = "")
    {
      string[] names; object[] values;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetOptionValues(out names, out values))) return false;
      for (int i = 0; i < names.Length; i++)
        if ((optionName.Length == 0 || names[i] == optionName) && ApplyValue(names[i], values[i])) optionValuesRead[names[i]] = GetPropertyValueIntern(names[i]);
      return true;
    }

    /// <summary>Writes this object's option properties (all, or the named one) to the driver; a changed one leaves the configuration unsaved.</summary>
    public bool SetOptionValues(string optionName = "")
    {
      var options = GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && (optionName.Length == 0 || p.Name == optionName)
                                                         && p.GetCustomAttributes(typeof(CategoryAttribute), true).Cast<CategoryAttribute>().Any(c => c.Category == "Options")).ToList();
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.SetOptionValues(options.Select(p => p.Name).ToArray(), options.Select(p => p.GetValue(this, null)).ToArray()))) return false;
      if (options.Any(p => !optionValuesRead.TryGetValue(p.Name, out object read) || !Equals(read, p.GetValue(this, null)))) fileSaved = false;
      foreach (var p in options) optionValuesRead[p.Name] = p.GetValue(this, null);
      return true;
    }
    #endregion

    #region channels
    /// <summary>Creates the channel class for a communication way; a driver-specific class answers its own.</summary>
    protected virtual CICSDrvChannel CreateChannel(CICSDrvChannel.ECommWay_t commWay, int channelHandle)
    {
      return new CICSDrvChannel(this, channelHandle);
    }

    /// <summary>Reads the devices of a channel; a driver-specific class creates its own device classes.</summary>
    public virtual bool GetDeviceListOfChannel(CICSDrvChannel channel)
    {
      return channel.ReadDeviceList(h => new CICSDrvDevice(h, channel));
    }

    /// <summary>Reads the data blocks of a device; a driver-specific class creates its own data block classes.</summary>
    public virtual bool GetDataBlockListOfDevice(CICSDrvDevice device)
    {
      return device.ReadDataBlockList(h => new CICSDrvDataBlock(h, device));
    }

    /// <summary>Reads the channel list from the driver; known channels keep their objects.</summary>
    public bool GetChannelList()
    {
      int[] handles; string[] names; string[] kinds;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetObjectList(0, EDrvObjType.Channel, out handles, out names, out kinds))) return false;
      List<CICSDrvChannel> old = new List<CICSDrvChannel>(channelList);
      channelList.Clear();
      for (int i = 0; i < handles.Length; i++)
      {
        CICSDrvChannel channel = old.FirstOrDefault(c => c.Handle == handles[i]);
        if (channel == null)
        {
          CICSDrvChannel.ECommWay_t commWay;
          int commWayNum;
          commWay = int.TryParse(kinds[i], out commWayNum) ? (CICSDrvChannel.ECommWay_t)commWayNum : CICSDrvChannel.ECommWay_t.UNKNOWN;
          channel = CreateChannel(commWay, handles[i]);
          channel.Name = names[i];
          channel.GetPropertyValues("Configuration");
        }
        channel.Name = names[i];
        channelList.Add(channel);
      }
      RebuildObjectDictionaries();
      return true;
    }

    /// <summary>
    /// Gives each new object its id, which it keeps for its lifetime (a channel a multiple of
    /// 1,000,000; its devices the channel's id + m * 10,000; a device's data blocks the device's
    /// id + k; new ones follow the last id given at their level), and fills the id and name
    /// dictionaries.
    /// </summary>
    public void RebuildObjectDictionaries()
    {
      objectIdDictionary.Clear();
      objectNameDictionary.Clear();
      HashSet<uint> channelIds = ModelIDs(channelList);
      foreach (CICSDrvChannel channel in channelList)
      {
        if (!channel.HasModelID) channel.SetDrvObjectID(NewObjectID(this, 0, CONST_CHANNEL_ID_STEP, uint.MaxValue / CONST_CHANNEL_ID_STEP, channelIds));
        AddToDictionaries(channel, EObjectTypes_t.Channel);
        HashSet<uint> deviceIds = ModelIDs(channel.DeviceList);
        foreach (CICSDrvDevice device in channel.DeviceList)
        {
          if (!device.HasModelID) device.SetDrvObjectID(NewObjectID(channel, channel.DrvObjectID, 10000, 99, deviceIds));
          AddToDictionaries(device, EObjectTypes_t.Device);
          HashSet<uint> dataBlockIds = ModelIDs(device.DataBlockList);
          foreach (CICSDrvDataBlock dataBlock in device.DataBlockList)
          {
            if (!dataBlock.HasModelID) dataBlock.SetDrvObjectID(NewObjectID(device, device.DrvObjectID, 1, 9999, dataBlockIds));
            AddToDictionaries(dataBlock, EObjectTypes_t.DataBlock);
          }
        }
      }
    }

    private static HashSet<uint> ModelIDs<T>(IEnumerable<T> objects) where T : CICSDrvObjectBase
    {
      return new HashSet<uint>(objects.Where(o => o.HasModelID).Select(o => o.DrvObjectID));
    }

    /// <summary>The id after the one the owner gave last, or the first free one of the owner's range of slots.</summary>
    private static uint NewObjectID(CICSDrvObjectBase owner, uint baseID, uint step, uint slots, HashSet<uint> used)
    {
      uint id = Math.Max(owner.LastChildID, baseID) + step;
      if (id > baseID + step * slots || used.Contains(id))
        for (id = baseID + step; used.Contains(id); id += step) { }
      owner.LastChildID = id;
      used.Add(id);
      return id;
    }

    private void AddToDictionaries(CICSDrvObjectBase obj, EObjectTypes_t type)
    {
      objectIdDictionary[obj.DrvObjectID] = new CObjectIdEntry(type, obj.Name);
      objectNameDictionary[obj.Name] = obj.DrvObjectID;
    }

    public void UpdateObjectNameInDictionary(EObjectTypes_t objectType, string nameOld, string nameNew)
    {
      uint id;
      if (!objectNameDictionary.TryGetValue(nameOld, out id)) return;
      objectNameDictionary.Remove(nameOld);
      objectNameDictionary[nameNew] = id;
      CObjectIdEntry entry;
      if (objectIdDictionary.TryGetValue(id, out entry) && entry.OwnType == objectType) entry.Name = nameNew;
    }

    public void RemoveObjectFromIdDictionary(uint objectId, EObjectTypes_t objectType)
    {
      CObjectIdEntry entry;
      if (objectIdDictionary.TryGetValue(objectId, out entry) && entry.OwnType == objectType) objectIdDictionary.Remove(objectId);
    }

    public void ClearChannelList()
    {
      channelList.Clear();
      LastChildID = 0;
      objectIdDictionary.Clear();
      objectNameDictionary.Clear();
    }

    public bool AddChannel(CICSDrvChannel.ECommWay_t commWay, EAdd_Positions position, int refHandle)
    {
      int newHandle;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.AddObject(0, EDrvObjType.Channel, ((int)commWay).ToString(), (int)position, refHandle, out newHandle))) return false;
      fileSaved = false;
      return GetChannelList();
    }

    public bool RemoveChannel(CICSDrvChannel channel)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.RemoveObject(channel.Handle))) return false;
      fileSaved = false;
      return GetChannelList();
    }

    public bool DuplicateChannel(CICSDrvChannel channel, bool withChildren)
    {
      int newHandle;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.DuplicateObject(channel.Handle, withChildren, out newHandle))) return false;
      fileSaved = false;
      return GetChannelList();
    }

    /// <summary>Puts the channels in the order of the given names.</summary>
    public bool SortChannels(string[] channelNames)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.SortObjects(0, EDrvObjType.Channel, channelNames))) return false;
      fileSaved = false;
      return GetChannelList();
    }

    public bool MoveChannel(int moveHandle, bool insertBefore, int targetHandle)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.MoveObject(moveHandle, insertBefore, targetHandle))) return false;
      fileSaved = false;
      return GetChannelList();
    }

    /// <summary>
    /// Builds the I/O address text "&lt;device&gt;:&lt;area&gt;[&lt;DB no&gt;],&lt;byte&gt;[.&lt;bit&gt;]" of a PLC
    /// location and lets the driver check it (false with the driver's text when no data block of
    /// the device holds it). signedBitCB answers 1 when a bit number is part of the address.
    /// </summary>
    public bool FormatAddressString(uint deviceHandle, uint memArea, uint dbNo, uint byteIndex, uint bitNo, uint dataType, uint sigCond, double eguMin, double eguMax,
                                    uint hardwareOption, uint arraySize, uint stringLen, double hwoParam1, double hwoParam2, ref uint signedBitCB, ref string ioAddress)
    {
      object deviceName;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetPropertyValue((int)deviceHandle, "Name", out deviceName))) return false;
      string areaName;
      CICSDrvDataBlock.MemArea_Name2EnumDictionary.TryGetKey((CICSDrvDataBlock.EMemArea_t)memArea, out areaName);
      bool isBit = ((EDataTypeNum_t)dataType & ~EDataTypeNum_t.ARRAY & ~EDataTypeNum_t.DISCRETE_ARRAY) == EDataTypeNum_t.DT_BIT;
      signedBitCB = isBit ? 1u : 0u;
      string address = string.Format("{0}:{1}{2},{3}{4}", deviceName, areaName, (CICSDrvDataBlock.EMemArea_t)memArea == CICSDrvDataBlock.EMemArea_t.MA_DB ? dbNo.ToString() : "",
                                      byteIndex, isBit ? "." + bitNo : "");
      int db, index, bit, type, id;
      if (!TakeResult(icsDrvOLEWrapper.ParseAddress(address, out db, out index, out bit, out type, out id))) return false;
      ioAddress = address;
      return true;
    }

    /// <summary>The device with a handle, searched in all channels.</summary>
    public bool GetDeviceByHandle(uint deviceHandle, ref CICSDrvDevice device)
    {
      foreach (CICSDrvChannel channel in channelList)
        foreach (CICSDrvDevice d in channel.DeviceList)
          if (d.Handle == (int)deviceHandle) { device = d; return true; }
      return false;
    }

    public CICSDrvChannel GetChannel(string channelName)
    {
      return channelList.FirstOrDefault(c => c.Name == channelName);
    }

    /// <summary>After the channel's communication way changed: replaces the channel object by one of its new class.</summary>
    public bool GetChannelByNameAndCreateCommWaySpecInstance(string channelName, ref CICSDrvChannel channel)
    {
      int index = channelList.FindIndex(c => c.Name == channelName);
      if (index < 0) return false;
      CICSDrvChannel old = channelList[index];
      if (!old.GetPropertyValue(() => old.CommWay)) { lastHResult = old.Last_COM_HResult; lastErrorString = old.LastErrorString; return false; }
      CICSDrvChannel created = CreateChannel(old.CommWay, old.Handle);
      created.SetDrvObjectID(old.DrvObjectID);   // the same driver channel: the GUI finds it under its id
      created.Name = old.Name;
      created.GetPropertyValues("Configuration");
      channelList[index] = created;
      RebuildObjectDictionaries();
      channel = created;
      return true;
    }
    #endregion
  }
}
