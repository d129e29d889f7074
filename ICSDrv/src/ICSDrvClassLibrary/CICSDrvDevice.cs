/*
 * Models a PLC device in the driver tree: its owning channel, enable and simulation flags, online
 * connection state, primary and backup timing texts and its list of data block objects. Block
 * edits take the same path as device edits on the channel. Each one calls the OLE wrapper. On
 * success the driver's file is marked unsaved and the block list is reread, through the driver
 * object when the channel has one so it can pick the block class. Each device subscribes to its
 * channel's PropertyChanged when constructed. Derived classes add physical, polled and symbolic
 * variants, and the polled one turns on backup parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ICSDrvInterfaceLib;

namespace ICSDrvClassLibrary
{
  /// <summary>A device (PLC) of a channel and its data block list.</summary>
  public class CICSDrvDevice : CICSDrvObjectsWhSymbolList
  {
    /// <summary>
    /// Null is allowed; then no event is subscribed and list reading falls back to plain
    /// CICSDrvDataBlock objects.
    /// </summary>
    protected CICSDrvChannel channel;
    /// <summary>
    /// New device objects start with 1 here until values are read from the driver.
    /// </summary>
    private short enabledNum = 1;
    private short simulatedNum;
    private bool dataBlockSumAlm;
    private int connStateNum;
    private readonly List<CICSDrvDataBlock> dataBlockList = new List<CICSDrvDataBlock>();
    /// <summary>
    /// Delay and timeout settings are kept as the text given, starting as "".
    /// </summary>
    private string primaryDelay = "", backupDelay = "";
    private short primaryRetries, backupRetries, backupEnabledNum;
    private string primaryReplyTimeout = "", backupReplyTimeout = "";


    public CICSDrvDevice(int deviceHandle, CICSDrvChannel channel) : base(deviceHandle)
    {
      this.channel = channel;
      // Every device object built for this channel is subscribed, copies included, because the
      // copy constructor chains here; the handler below is virtual and empty in this class.
      if (channel != null) channel.PropertyChanged += Channel_PropertyChanged;
    }

    /// <summary>Copy of the configuration of another device (same handle and channel).</summary>
    public CICSDrvDevice(CICSDrvDevice device) : this(device.handle, device.channel)
    {
      // Only configuration is copied; the copy's online state and statistics keep their defaults
      // and its DataBlockList starts empty.
      name = device.name;
      description = device.description;
      enabledNum = device.enabledNum;
      simulatedNum = device.simulatedNum;
      primaryDelay = device.primaryDelay; backupDelay = device.backupDelay;
      primaryRetries = device.primaryRetries; backupRetries = device.backupRetries; backupEnabledNum = device.backupEnabledNum;
      primaryReplyTimeout = device.primaryReplyTimeout; backupReplyTimeout = device.backupReplyTimeout;
    }

    [Category("Internal")]
    public CICSDrvChannel Channel { get { return channel; } }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Enabled")]
    public short EnabledNum
    {
      get { return enabledNum; }
      set { enabledNum = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Simulated", IsOptional = true)]
    public short SimulatedNum
    {
      get { return simulatedNum; }
      set { simulatedNum = value; }
    }

    [Category("OnlineState")]
    public bool DataBlockSumAlm
    {
      get { return dataBlockSumAlm; }
      set { dataBlockSumAlm = value; }
    }

    [Category("OnlineState")]
    [COpcUaAttribute("ConnectionErrorInfo", UaDisplayName = "ConnectionState")]
    public int ConnStateNum
    {
      get { return connStateNum; }
      set { connStateNum = value; }
    }

    [Category("OnlineState")] public int ConnStateClass { get; set; }
    [Category("OnlineState")] [COpcUaAttribute("ConnectionErrorInfo", UaDisplayName = "ConnectionStateText")] public string ConnStateText { get; set; } = "";
    [Category("OnlineState")] public string DeviceInUseStr { get; set; } = "";
    [Category("OnlineState")] public short SwitchedDueToCommError { get; set; }
    [Category("Statistics")] public int PendingWritesCurr { get; set; }
    [Category("Statistics")] public int PendingWritesMax { get; set; }

    [Category("Configuration")] [COpcUaAttribute("PrimarySettings", UaDisplayName = "Delay", IsVariable = false)] public string PrimaryDelay { get { return primaryDelay; } set { primaryDelay = value; } }
    [Category("Configuration")] [COpcUaAttribute("PrimarySettings", UaDisplayName = "Retries", IsVariable = false)] public short PrimaryRetries { get { return primaryRetries; } set { primaryRetries = value; } }
    [Category("Configuration")] [COpcUaAttribute("PrimarySettings", UaDisplayName = "ReplyTimeout", IsVariable = false)] public string PrimaryReplyTimeout { get { return primaryReplyTimeout; } set { primaryReplyTimeout = value; } }
    [Category("Configuration")] [COpcUaAttribute("BackupSettings", UaDisplayName = "Enabled", IsVariable = false)] public short BackupEnabledNum { get { return backupEnabledNum; } set { backupEnabledNum = value; } }
    [Category("Configuration")] [COpcUaAttribute("BackupSettings", UaDisplayName = "Delay", IsVariable = false)] public string BackupDelay { get { return backupDelay; } set { backupDelay = value; } }
    [Category("Configuration")] [COpcUaAttribute("BackupSettings", UaDisplayName = "Retries", IsVariable = false)] public short BackupRetries { get { return backupRetries; } set { backupRetries = value; } }
    [Category("Configuration")] [COpcUaAttribute("BackupSettings", UaDisplayName = "ReplyTimeout", IsVariable = false)] public string BackupReplyTimeout { get { return backupReplyTimeout; } set { backupReplyTimeout = value; } }

    /// <summary>True for device types that carry backup settings.</summary>
    [Category("Internal")]
    public virtual bool HasBackupParams { get { return false; } }

    /// <summary>True for device types with a primary and a backup PLC.</summary>
    [Category("Internal")]
    public virtual bool RedundancySupported { get { return HasBackupParams; } }

    [Category("Internal")]
    public List<CICSDrvDataBlock> DataBlockList { get { return dataBlockList; } }

    /// <summary>
    /// Counts the blocks as last read; it does not ask the driver.
    /// </summary>
    [Category("Internal")]
    [COpcUaAttribute("ConfigurationTotals", UaDisplayName = "DataBlocks")]
    public int DataBlockCount { get { return dataBlockList.Count; } }

    /// <summary>Called when a property of the owning channel changed.</summary>
    public virtual void Channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    /// <summary>Reads the data block list; the driver object creates the data block classes.</summary>
    public virtual bool GetDataBlockList()
    {
      // The driver chooses the block class only when both the channel and its driver object exist;
      // otherwise every new entry becomes a plain CICSDrvDataBlock.
      return channel != null && channel.DrvObject != null ? channel.DrvObject.GetDataBlockListOfDevice(this) : ReadDataBlockList(h => new CICSDrvDataBlock(h, this));
    }

    /// <summary>Reads the data block list from the driver; new blocks come from createDataBlock, known ones keep their objects.</summary>
    public bool ReadDataBlockList(Func<int, CICSDrvDataBlock> createDataBlock)
    {
      // On a failed read the driver's dictionaries are left as they were and false is returned.
      if (!ReadChildList(dataBlockList, EDrvObjType.DataBlock, createDataBlock)) return false;
      // The dictionaries are rebuilt after each successful read so lookups find the current block
      // objects.
      if (channel != null && channel.DrvObject != null) channel.DrvObject.RebuildObjectDictionaries();
      return true;
    }

    public bool GetDataBlockByHandle(uint dataBlockHandle, ref CICSDrvDataBlock dataBlock)
    {
      // Linear search; the uint handle is cast to int before comparing.
      CICSDrvDataBlock found = dataBlockList.FirstOrDefault(d => d.Handle == (int)dataBlockHandle);
      // When no block matches, dataBlock keeps the value the caller passed in.
      if (found == null) return false;
      dataBlock = found;
      return true;
    }

    /// <summary>
    /// Same tail as on the channel: a failed edit returns false at once, and a successful one marks
    /// the file unsaved and returns the result of rereading the block list.
    /// </summary>
    private bool Changed(bool ok)
    {
      if (!ok) return false;
      if (channel != null && channel.DrvObject != null) channel.DrvObject.FileSaved = false;
      return GetDataBlockList();
    }

    /// <summary>Adds a data block; newDataBlockIndex answers its place in DataBlockList.</summary>
    public bool AddDataBlock(EAdd_Positions position, int refHandle, ref int newDataBlockIndex)
    {
      // Set to 0 because the AddObject call that fills it is skipped when there is no wrapper, and
      // the lambda below reads it.
      int newHandle = 0;
      if (!Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.AddObject(handle, EDrvObjType.DataBlock, null, (int)position, refHandle, out newHandle)))) return false;
      // Finds the new block in the reread list; FindIndex gives -1 if no block has the new handle.
      newDataBlockIndex = dataBlockList.FindIndex(d => d.Handle == newHandle);
      return true;
    }

    public bool RemoveDataBlock(CICSDrvDataBlock dataBlock)
    {
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.RemoveObject(dataBlock.Handle)));
    }

    public bool DuplicateDataBlock(CICSDrvDataBlock dataBlock)
    {
      int newHandle;
      // Passes false for withChilds, while DuplicateDevice lets the caller choose.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.DuplicateObject(dataBlock.Handle, false, out newHandle)));
    }

    /// <summary>Puts the data blocks in the order of the given names.</summary>
    public bool SortDataBlocks(string[] dataBlockNames)
    {
      // The new order shows in DataBlockList only after Changed rereads the list.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.SortObjects(handle, EDrvObjType.DataBlock, dataBlockNames)));
    }

    public bool MoveDataBlock(int moveHandle, bool insertBefore, int targetHandle)
    {
      // The handles are not checked against DataBlockList here.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.MoveObject(moveHandle, insertBefore, targetHandle)));
    }
  }

  /// <summary>A physically addressed device.</summary>
  public class CICSDrvDevicePhys : CICSDrvDevice
  {
    public CICSDrvDevicePhys(int deviceHandle, CICSDrvChannel channel) : base(deviceHandle, channel)
    {
    }

    public CICSDrvDevicePhys(CICSDrvDevicePhys device) : base(device)
    {
    }

    /// <summary>
    /// The only statistic added by the physical device; it carries CResetable like the other
    /// counters.
    /// </summary>
    [Category("Statistics")] [CResetable] public int TotalDataBytes { get; set; }
  }

  /// <summary>A polled device: primary and backup connection timing.</summary>
  public class CICSDrvDevicePolled : CICSDrvDevicePhys
  {
    public CICSDrvDevicePolled(int deviceHandle, CICSDrvChannel channel) : base(deviceHandle, channel)
    {
    }

    public CICSDrvDevicePolled(CICSDrvDevicePolled device) : base(device)
    {
    }

    /// <summary>
    /// Turns on backup parameters for polled devices, and with them RedundancySupported unless a
    /// derived class overrides that.
    /// </summary>
    [Category("Internal")]
    public override bool HasBackupParams { get { return true; } }

    /// <summary>
    /// The same counters as on the polled channel, here counted per device.
    /// </summary>
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "TransmitCount")] public int MsgTransmitCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "ReceiveCount")] public int MsgReceiveCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "ErrorCount")] public int MsgErrorCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "TimeoutCount")] public int MsgTimeoutCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "RetryCount")] public int MsgRetryCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "PollOverrunCount")] public int PollOverrunCount { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "ByteRate")] public float BytesPerSecond { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "TelegramRate")] public float TelesPerSecond { get; set; }
    [Category("Statistics")] [CResetable] public int ReqBytesCurr { get; set; }
  }

  /// <summary>A device whose PLC is addressed by symbols.</summary>
  public class CICSDrvDeviceSymb : CICSDrvDevice
  {
    public CICSDrvDeviceSymb(int deviceHandle, CICSDrvChannel channel) : base(deviceHandle, channel)
    {
    }

    /// <summary>
    /// Adds nothing to the base copy.
    /// </summary>
    public CICSDrvDeviceSymb(CICSDrvDeviceSymb device) : base(device)
    {
    }
  }
}
