/*
 * Models a driver channel as an object of the driver tree. It holds the channel's communication
 * way, its enable and license counts, its online flags and its list of device objects.
 * Communication ways map between enum members, display names, flag bits and resource texts. Each
 * device edit (add, remove, duplicate, sort, move) calls the OLE wrapper. On success it marks the
 * driver's file unsaved and rereads the device list, through the driver object when there is one,
 * so that object can pick the device class. Derived classes add physical addressing, polling
 * statistics or a symbolic variant.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ICSDrvClassLibrary.Properties;
using ICSDrvInterfaceLib;

namespace ICSDrvClassLibrary
{
  /// <summary>A channel of the driver: its communication way and its device list.</summary>
  public class CICSDrvChannel : CICSDrvObjectsWhSymbolList
  {
    /// <summary>Communication ways; the texts are the resources CommWay_&lt;member&gt;.</summary>
    public enum ECommWay_t
    {
      /// <summary>
      /// UNKNOWN (0) has no display name, no flag bit and no resource text, so CommWayName and
      /// CommWayMedium answer "" for it and CommWayFlag answers NONE.
      /// </summary>
      UNKNOWN = 0,
      TCP_S7,
      TCP_S5,
      TCP_TIA,
      TCP_ALARM,
      TCP_TIA_ALARM,
      PG_PC_INTERFACE,
      SIMOTION,
      MPI_PB_CIF_50,
      FMS_CIF_50,
      DP_CIFX_CIF50,
      FDL_CIFX,
      DN_CIFX,
      PROFINET_CIFX,
      ETHERCAT_CIFX,
      ETHERNETIP_CIFX,
      CCLINK_CIFX,
    }

    /// <summary>One bit per communication way, to combine them into a mask.</summary>
    [Flags]
    public enum ECommWayFlags_t
    {
      /// <summary>
      /// Each bit has the same name as the ECommWay_t member it stands for, and CommWayFlag maps by
      /// that name, so both enums must keep matching member names; for example, TCP_TIA parses to 1
      /// &lt;&lt; 2 = 4.
      /// </summary>
      NONE = 0,
      TCP_S7 = 1 << 0,
      TCP_S5 = 1 << 1,
      TCP_TIA = 1 << 2,
      TCP_ALARM = 1 << 3,
      TCP_TIA_ALARM = 1 << 4,
      PG_PC_INTERFACE = 1 << 5,
      SIMOTION = 1 << 6,
      MPI_PB_CIF_50 = 1 << 7,
      FMS_CIF_50 = 1 << 8,
      DP_CIFX_CIF50 = 1 << 9,
      FDL_CIFX = 1 << 10,
      DN_CIFX = 1 << 11,
      PROFINET_CIFX = 1 << 12,
      ETHERCAT_CIFX = 1 << 13,
      ETHERNETIP_CIFX = 1 << 14,
      CCLINK_CIFX = 1 << 15,
    }

    /// <summary>
    /// Display names of the ways; UNKNOWN has no entry, so CommWayName returns "" for it.
    /// </summary>
    public static readonly CBidirectionalDictionary<ECommWay_t, string> CommWayEnum2NameDictionary = new CBidirectionalDictionary<ECommWay_t, string>
    {
      { ECommWay_t.TCP_S7, "TCP S7" }, { ECommWay_t.TCP_S5, "TCP S5" }, { ECommWay_t.TCP_TIA, "TCP TIA" },
      { ECommWay_t.TCP_ALARM, "TCP Alarm" }, { ECommWay_t.TCP_TIA_ALARM, "TCP TIA Alarm" }, { ECommWay_t.PG_PC_INTERFACE, "PG/PC interface" },
      { ECommWay_t.SIMOTION, "SIMOTION" }, { ECommWay_t.MPI_PB_CIF_50, "MPI/PB CIF 50" }, { ECommWay_t.FMS_CIF_50, "FMS CIF 50" },
      { ECommWay_t.DP_CIFX_CIF50, "DP cifX/CIF 50" }, { ECommWay_t.FDL_CIFX, "FDL cifX" }, { ECommWay_t.DN_CIFX, "DeviceNet cifX" },
      { ECommWay_t.PROFINET_CIFX, "PROFINET cifX" }, { ECommWay_t.ETHERCAT_CIFX, "EtherCAT cifX" }, { ECommWay_t.ETHERNETIP_CIFX, "EtherNet/IP cifX" },
      { ECommWay_t.CCLINK_CIFX, "CC-Link cifX" },
    };

    /// <summary>
    /// Reverse map built from the pairs above, for example "TCP S5" to TCP_S5. Static initializers
    /// run in textual order, so this line must stay below the map it reads. Two equal names would
    /// make ToDictionary throw when the class is first used.
    /// </summary>
    public static readonly Dictionary<string, ECommWay_t> CommWayName2EnumDictionary = CommWayEnum2NameDictionary.ToDictionary(x => x.Value, x => x.Key);

    /// <summary>
    /// Null when the channel has no driver object; the list methods then fall back to plain device
    /// objects and skip the dictionary rebuild and the unsaved mark.
    /// </summary>
    protected CICSDrv drv;
    private ECommWay_t commWay;
    /// <summary>
    /// New channel objects start with 1 here until values are read from the driver.
    /// </summary>
    private short enabledNum = 1;
    private short licensedNum;
    private bool devSumAlarm;
    private readonly List<CICSDrvDevice> deviceList = new List<CICSDrvDevice>();

    public CICSDrvChannel(CICSDrv drvObject, int channelHandle) : base(channelHandle)
    {
      drv = drvObject;
    }

    [Category("Internal")]
    public CICSDrv DrvObject { get { return drv; } }

    [Category("Configuration")]
    public ECommWay_t CommWay
    {
      get { return commWay; }
      set { commWay = value; }
    }

    [Category("Internal")]
    [COpcUaAttribute("Root", UaDisplayName = "CommunicationWay")]
    public string CommWayName
    {
      get { string n; return CommWayEnum2NameDictionary.TryGetValue(commWay, out n) ? n : ""; }
    }

    /// <summary>Text of the medium the communication way uses (resource CommWay_&lt;member&gt;).</summary>
    [Category("Internal")]
    public string CommWayMedium
    {
      // The resource name is "CommWay_" plus the member name, for example "CommWay_TCP_S7"; a
      // missing resource gives "" instead of null.
      get { return commWay == ECommWay_t.UNKNOWN ? "" : Strings.ResourceManager.GetString("CommWay_" + commWay, Strings.Culture) ?? ""; }
    }

    [Category("Internal")]
    public ECommWayFlags_t CommWayFlag
    {
      get { ECommWayFlags_t f; return commWay != ECommWay_t.UNKNOWN && Enum.TryParse(commWay.ToString(), out f) ? f : ECommWayFlags_t.NONE; }
    }

    /// <summary>True when the driver has a channel class for the communication way.</summary>
    [Category("Internal")]
    public bool CommWaySupported { get { return commWay != ECommWay_t.UNKNOWN && GetType() != typeof(CICSDrvChannel); } }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Enabled")]
    public short EnabledNum
    {
      get { return enabledNum; }
      set { enabledNum = value; }
    }

    [Category("License")]
    [COpcUaAttribute("Root", UaDisplayName = "Licensed")]
    public short LicensedNum
    {
      get { return licensedNum; }
      set { licensedNum = value; }
    }

    [Category("OnlineState")]
    public bool DevSumAlarm
    {
      get { return devSumAlarm; }
      set { devSumAlarm = value; }
    }

    [Category("Statistics")]
    public string ConnEstablished { get; set; } = "";

    [Category("Internal")]
    public List<CICSDrvDevice> DeviceList { get { return deviceList; } }

    [Category("Internal")]
    [COpcUaAttribute("ConfigurationTotals", UaDisplayName = "Devices")]
    public int DeviceCount { get { return deviceList.Count; } }

    /// <summary>
    /// Sums the counts of the device objects as last read, so devices with 3 and 4 blocks give 7;
    /// it does not ask the driver.
    /// </summary>
    [Category("Internal")]
    [COpcUaAttribute("ConfigurationTotals", UaDisplayName = "DataBlocks")]
    public int DataBlockCount { get { return deviceList.Sum(d => d.DataBlockCount); } }

    /// <summary>Reads the device list from the driver; the driver object creates the device classes.</summary>
    public virtual bool GetDeviceList()
    {
      // With a driver object, that object reads the list so it can choose the device class;
      // without one, every new entry becomes a plain CICSDrvDevice.
      return drv != null ? drv.GetDeviceListOfChannel(this) : ReadDeviceList(h => new CICSDrvDevice(h, this));
    }

    /// <summary>Reads the device list from the driver; new devices come from createDevice, known ones keep their objects.</summary>
    public bool ReadDeviceList(Func<int, CICSDrvDevice> createDevice)
    {
      // On a failed read the dictionaries are not rebuilt and false is returned.
      if (!ReadChildList(deviceList, EDrvObjType.Device, createDevice)) return false;
      // The driver's lookup dictionaries are rebuilt after each successful read so they hold the
      // current device objects.
      if (drv != null) drv.RebuildObjectDictionaries();
      return true;
    }

    /// <summary>
    /// Shared tail of the edit methods. A failed edit returns false with nothing else done. A
    /// successful one marks the driver's file unsaved and returns the result of rereading the
    /// device list, so an edit that worked but whose reread failed also answers false.
    /// </summary>
    private bool Changed(bool ok)
    {
      if (!ok) return false;
      if (drv != null) drv.FileSaved = false;
      return GetDeviceList();
    }

    public bool AddDevice(EAdd_Positions position, int refHandle)
    {
      int newHandle;
      // The && skips the wrapper call when there is no wrapper, giving false; the new handle is
      // not used, because the reread picks up the new device.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.AddObject(handle, EDrvObjType.Device, null, (int)position, refHandle, out newHandle)));
    }

    public bool RemoveDevice(CICSDrvDevice device)
    {
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.RemoveObject(device.Handle)));
    }

    public bool DuplicateDevice(CICSDrvDevice device, bool withChilds)
    {
      int newHandle;
      // withChilds is passed on to the wrapper unchanged.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.DuplicateObject(device.Handle, withChilds, out newHandle)));
    }

    /// <summary>Puts the devices in the order of the given names.</summary>
    public bool SortDevices(string[] deviceNames)
    {
      // deviceNames goes to the wrapper as given; the new order shows in DeviceList only after
      // Changed rereads the list.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.SortObjects(handle, EDrvObjType.Device, deviceNames)));
    }

    public bool MoveDevice(int moveHandle, bool insertBefore, int targetHandle)
    {
      // Both handles are handed to the wrapper; they are not checked against DeviceList here.
      return Changed(icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.MoveObject(moveHandle, insertBefore, targetHandle)));
    }

    /// <summary>Reads the configuration of every device of this channel.</summary>
    public bool GetConfigPropertyValuesOfAllDevices()
    {
      bool ok = true;
      // &= does not short-circuit, so every device is read even after one fails; the result is
      // false if any read failed, and true for an empty list.
      foreach (CICSDrvDevice device in deviceList) ok &= device.GetPropertyValues("Configuration");
      return ok;
    }
  }

  /// <summary>A channel to physically addressed PLCs (I/O address syntax).</summary>
  public class CICSDrvChannelPhys : CICSDrvChannel
  {
    public enum EIoAddrSyntaxNum_t
    {
      German = 0,
      IEC61131_3,
      S7M,
      S7M_COMP,
    }

    /// <summary>
    /// Defaults to German (0) until set.
    /// </summary>
    private EIoAddrSyntaxNum_t ioAddrSyntaxNum;

    public CICSDrvChannelPhys(CICSDrv drvObject, int channelHandle) : base(drvObject, channelHandle)
    {
    }

    [Category("Configuration")]
    public EIoAddrSyntaxNum_t IOAddrSyntaxNum
    {
      get { return ioAddrSyntaxNum; }
      set { ioAddrSyntaxNum = value; }
    }

    /// <summary>Register offsets count bytes ("B") or elements ("E").</summary>
    [Category("Configuration")]
    public string RegOffsetAsc { get; set; } = "B";
  }

  /// <summary>A physical channel whose devices are polled.</summary>
  public class CICSDrvChannelPolled : CICSDrvChannelPhys
  {
    public CICSDrvChannelPolled(CICSDrv drvObject, int channelHandle) : base(drvObject, channelHandle)
    {
    }

    /// <summary>
    /// All counters here carry CResetable; the two rate values below do not.
    /// </summary>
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
  }

  /// <summary>A channel to PLCs addressed by symbols.</summary>
  public class CICSDrvChannelSymb : CICSDrvChannel
  {
    /// <summary>
    /// Adds nothing to CICSDrvChannel; only its type differs, which is enough to make
    /// CommWaySupported true once a way is set.
    /// </summary>
    public CICSDrvChannelSymb(CICSDrv drvObject, int channelHandle) : base(drvObject, channelHandle)
    {
    }
  }
}
