/*
 * Describes a PLC data block as the driver configures and reports it: memory area, length, enable
 * and simulation flags, deadband and online state. Derived classes add a start index, DB number
 * and data type, and then poll times, block write mode, logging and statistics. Each level's copy
 * constructor chains to its base, so a copy gets the copied configuration fields of every level it
 * passes through. Tables map memory area names and block write modes in both directions. Derived
 * properties turn stored values into address texts, end indexes, seconds and flag bits, while
 * online counters and per-element arrays are plain settable properties filled from outside.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ICSDrvClassLibrary.Properties;

namespace ICSDrvClassLibrary
{
  /// <summary>A data block of a device: a memory area of the PLC that the driver reads.</summary>
  public class CICSDrvDataBlock : CICSDrvObjectsWhSymbolList
  {
    /// <summary>PLC memory areas.</summary>
    public enum EMemArea_t
    {
      /// <summary>
      /// MA_Invalid (0) is not in MemArea_Name2EnumDictionary, so MemAreaName gives "" for it and
      /// AllowedMemAreas leaves it out.
      /// </summary>
      MA_Invalid = 0,
      MA_I = 1,
      MA_Q = 2,
      MA_M = 3,
      MA_PI = 4,
      MA_PQ = 5,
      MA_DB = 6,
      MA_T = 7,
      MA_C = 8,
      MA_OB = 9,
    }

    /// <summary>Data types of a data block's elements.</summary>
    public enum EDataTypeNum_t
    {
      /// <summary>
      /// Values start at 1, so default(EDataTypeNum_t), which is 0, matches no member.
      /// </summary>
      BYTE = 1,
      WORD = 2,
      INT = 3,
      DWORD = 4,
      DINT = 5,
      REAL = 6,
      BOOL = 7,
      STRING = 8,
    }

    /// <summary>State shown for the block in the tree.</summary>
    public enum EDbVisuState
    {
      /// <summary>
      /// UNDEFINED is 0, so a block shows this state until VisuState is set.
      /// </summary>
      UNDEFINED = 0,
      ACTIVE_OK,
      ACTIVE_ALARM,
      ACTIVE_ALARM_MASKED,
      INACTIVE,
      INACTIVE_NAN_MASKED,
    }

    /// <summary>
    /// Short area names as used in address texts, for example "DB" for MA_DB; FormatAddress reads
    /// them through MemAreaName.
    /// </summary>
    public static readonly CBidirectionalDictionary<string, EMemArea_t> MemArea_Name2EnumDictionary = new CBidirectionalDictionary<string, EMemArea_t>
    {
      { "I", EMemArea_t.MA_I }, { "Q", EMemArea_t.MA_Q }, { "M", EMemArea_t.MA_M }, { "PI", EMemArea_t.MA_PI }, { "PQ", EMemArea_t.MA_PQ },
      { "DB", EMemArea_t.MA_DB }, { "T", EMemArea_t.MA_T }, { "C", EMemArea_t.MA_C }, { "OB", EMemArea_t.MA_OB },
    };

    protected CICSDrvDevice device;
    private short enabledNum = 1;
    private short simulatedNum;
    /// <summary>
    /// New blocks default to the DB area, so FormatAddress writes the DB number until the area is
    /// changed.
    /// </summary>
    private EMemArea_t memArea = EMemArea_t.MA_DB;
    private int length;
    private float deadBand;
    private int lastErrorNum;
    private EDbVisuState visuState;
    /// <summary>
    /// Null until set from outside.
    /// </summary>
    private object[] readAccessBitmap;

    public CICSDrvDataBlock(int datablockHandle, CICSDrvDevice device) : base(datablockHandle)
    {
      this.device = device;
    }

    /// <summary>Copy of the configuration of another data block (same handle and device).</summary>
    public CICSDrvDataBlock(CICSDrvDataBlock datablock) : this(datablock.handle, datablock.device)
    {
      // Only configuration is copied; LastErrorNum, VisuState and ReadAccessBitmap of the copy
      // keep their defaults.
      name = datablock.name;
      description = datablock.description;
      enabledNum = datablock.enabledNum;
      simulatedNum = datablock.simulatedNum;
      memArea = datablock.memArea;
      length = datablock.length;
      deadBand = datablock.deadBand;
    }

    [Category("Internal")]
    public CICSDrvDevice Device { get { return device; } }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Enabled")]
    public short EnabledNum { get { return enabledNum; } set { enabledNum = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Simulated", IsOptional = true)]
    public short SimulatedNum { get { return simulatedNum; } set { simulatedNum = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("AddressSettings", UaDisplayName = "MemoryArea")]
    public EMemArea_t MemArea { get { return memArea; } set { memArea = value; } }

    [Category("Internal")]
    public string MemAreaName { get { string n; return MemArea_Name2EnumDictionary.TryGetKey(memArea, out n) ? n : ""; } }

    [Category("Configuration")]
    [COpcUaAttribute("AddressSettings", UaDisplayName = "Length")]
    public int Length { get { return length; } set { length = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("PollSettings", UaDisplayName = "Deadband")]
    public float DeadBand { get { return deadBand; } set { deadBand = value; } }

    [Category("OnlineState")]
    [COpcUaAttribute("Status", UaDisplayName = "LastError")]
    public int LastErrorNum { get { return lastErrorNum; } set { lastErrorNum = value; } }

    [Category("OnlineState")]
    public EDbVisuState VisuState { get { return visuState; } set { visuState = value; } }

    [Category("Internal")]
    public virtual List<EDataTypeNum_t> AllowedDataTypes { get { return Enum.GetValues(typeof(EDataTypeNum_t)).Cast<EDataTypeNum_t>().ToList(); } }

    public string GetDataTypeNameFromNum(EDataTypeNum_t dataType)
    {
      // Gives the member name, so REAL gives "REAL"; a value with no member gives its number as
      // text.
      return dataType.ToString();
    }

    /// <summary>The data type of a name; (EDataTypeNum_t)(-1) when the name is unknown.</summary>
    public EDataTypeNum_t GetDataTypeEnumValueFromString(string dataTypeName)
    {
      EDataTypeNum_t dataType;
      // Matching ignores case, so "real" gives REAL; numeric text such as "3" also parses and
      // gives INT.
      return Enum.TryParse(dataTypeName, true, out dataType) ? dataType : (EDataTypeNum_t)(-1);
    }

    /// <summary>One entry per element: whether the last poll read it.</summary>
    [Category("AccessBitmap")]
    public object[] ReadAccessBitmap { get { return readAccessBitmap; } set { readAccessBitmap = value; } }
  }

  /// <summary>A data block of a physically addressed device: start, data type.</summary>
  public class CICSDrvDataBlockPhys : CICSDrvDataBlock
  {
    private int startIndex;
    /// <summary>
    /// New physical blocks default to WORD.
    /// </summary>
    private EDataTypeNum_t dataTypeNum = EDataTypeNum_t.WORD;

    public CICSDrvDataBlockPhys(int datablockHandle, CICSDrvDevice device) : base(datablockHandle, device)
    {
    }

    public CICSDrvDataBlockPhys(CICSDrvDataBlockPhys datablock) : base(datablock)
    {
      // The base copy constructor has already copied the name, area, length and the other base
      // fields.
      startIndex = datablock.startIndex;
      dataTypeNum = datablock.dataTypeNum;
    }

    [Category("Configuration")]
    [COpcUaAttribute("AddressSettings", UaDisplayName = "StartIndex")]
    public int StartIndex { get { return startIndex; } set { startIndex = value; } }

    /// <summary>Number of the PLC data block (memory area DB).</summary>
    [Category("Configuration")]
    [COpcUaAttribute("AddressSettings", UaDisplayName = "DbNo")]
    public int DBNo { get; set; }

    /// <summary>Start and end of the block as I/O address texts, derived from its device, memory area, DB number, start and length (not held here: the driver takes a start address as the start index).</summary>
    [Category("Configuration")] public string StartAddress { get { return FormatAddress(startIndex); } }
    [Category("Configuration")] public string EndAddress { get { return FormatAddress(EndIndex); } }

    /// <summary>The I/O address text "&lt;device&gt;:&lt;area&gt;[&lt;DB no&gt;],&lt;index&gt;" of an element of the block, as CICSDrv.FormatAddressString builds it.</summary>
    public string FormatAddress(int index)
    {
      // For device "PLC1", area DB, DBNo 10 and index 5 the text is "PLC1:DB10,5". Area M gives
      // "PLC1:M,5", because the DB number is written only for the DB area. Without a device the
      // text starts with ":".
      return string.Format("{0}:{1}{2},{3}", device == null ? "" : device.Name, MemAreaName, MemArea == EMemArea_t.MA_DB ? DBNo.ToString() : "", index);
    }

    [Category("Internal")]
    public virtual List<EMemArea_t> AllowedMemAreas { get { return MemArea_Name2EnumDictionary.Values.ToList(); } }

    [Category("Internal")]
    public int EndIndex { get { return startIndex + Math.Max(Length, 1) - 1; } }

    [Category("Configuration")]
    [COpcUaAttribute("AddressSettings", UaDisplayName = "DataType")]
    public EDataTypeNum_t DataTypeNum { get { return dataTypeNum; } set { dataTypeNum = value; } }

  }

  /// <summary>A polled data block: poll rates, block write mode, access time.</summary>
  public class CICSDrvDataBlockPolled : CICSDrvDataBlockPhys
  {
    /// <summary>
    /// Values of the PollModes entries; Undefined is 0.
    /// </summary>
    public enum EPoolMode_t
    {
      Undefined = 0,
      PrimaryRate,
      SecondaryRate,
    }

    public enum EBlockWriteModeNum_t
    {
      /// <summary>
      /// Stored mode numbers; BlockWriteMode_Num2FlagDictionary turns each into its bit in
      /// EBlockWriteModeFlags_t.
      /// </summary>
      BW_DISABLED = 0,
      BW_AUTO,
      BW_MANUAL,
      BW_MANUAL_EXT,
    }

    [Flags]
    public enum EBlockWriteModeFlags_t
    {
      /// <summary>
      /// One bit per mode, so several modes can be combined in one value, for example BW_AUTO |
      /// BW_MANUAL = 6.
      /// </summary>
      NONE = 0,
      BW_DISABLED = 1,
      BW_AUTO = 2,
      BW_MANUAL = 4,
      BW_MANUAL_EXT = 8,
    }

    /// <summary>Which accesses of the block are written to the log file.</summary>
    [Flags]
    public enum ELog2FileNum_t
    {
      /// <summary>
      /// LogRead | LogWrite = 3 logs both kinds of access.
      /// </summary>
      LogNone = 0,
      LogRead = 1,
      LogWrite = 2,
    }

    /// <summary>
    /// Keys are resource texts read when the class is initialized; a static readonly field is built
    /// once, so the keys stay in the language in effect at that moment.
    /// </summary>
    public static readonly CBidirectionalDictionary<string, EBlockWriteModeFlags_t> BlockWriteMode_Name2FlagDictionary = new CBidirectionalDictionary<string, EBlockWriteModeFlags_t>
    {
      { Strings.BlockWriteModeFlags_BW_DISABLED, EBlockWriteModeFlags_t.BW_DISABLED }, { Strings.BlockWriteModeFlags_BW_AUTO, EBlockWriteModeFlags_t.BW_AUTO },
      { Strings.BlockWriteModeFlags_BW_MANUAL, EBlockWriteModeFlags_t.BW_MANUAL }, { Strings.BlockWriteModeFlags_BW_MANUAL_EXT, EBlockWriteModeFlags_t.BW_MANUAL_EXT },
    };

    /// <summary>
    /// Maps each mode number to its bit, for example BW_MANUAL (2) to BW_MANUAL = 4;
    /// BlockWriteModeFlag reads it.
    /// </summary>
    public static readonly CBidirectionalDictionary<EBlockWriteModeNum_t, EBlockWriteModeFlags_t> BlockWriteMode_Num2FlagDictionary = new CBidirectionalDictionary<EBlockWriteModeNum_t, EBlockWriteModeFlags_t>
    {
      { EBlockWriteModeNum_t.BW_DISABLED, EBlockWriteModeFlags_t.BW_DISABLED }, { EBlockWriteModeNum_t.BW_AUTO, EBlockWriteModeFlags_t.BW_AUTO },
      { EBlockWriteModeNum_t.BW_MANUAL, EBlockWriteModeFlags_t.BW_MANUAL }, { EBlockWriteModeNum_t.BW_MANUAL_EXT, EBlockWriteModeFlags_t.BW_MANUAL_EXT },
    };

    /// <summary>
    /// All three are held in milliseconds; 0 marks a time as disabled for the derived properties
    /// below.
    /// </summary>
    private int primaryPollTime, secondaryPollTime, accessTime;
    private short outputDisabledNum, latchDataNum, commAlarmingNum;
    private EBlockWriteModeNum_t blockWriteModeNum;

    public CICSDrvDataBlockPolled(int datablockHandle, CICSDrvDevice device) : base(datablockHandle, device)
    {
    }

    public CICSDrvDataBlockPolled(CICSDrvDataBlockPolled datablock) : base(datablock)
    {
      // accessTime and Log2FileNum are not copied; the copy starts with 0 for them.
      primaryPollTime = datablock.primaryPollTime; secondaryPollTime = datablock.secondaryPollTime;
      outputDisabledNum = datablock.outputDisabledNum; latchDataNum = datablock.latchDataNum; commAlarmingNum = datablock.commAlarmingNum;
      blockWriteModeNum = datablock.blockWriteModeNum;
    }

    /// <summary>Primary poll time in milliseconds (0: disabled).</summary>
    [Category("Configuration")]
    [COpcUaAttribute("PollSettings", UaDisplayName = "PrimaryRate")]
    public int PrimaryPollTime { get { return primaryPollTime; } set { primaryPollTime = value; } }

    /// <summary>
    /// Gives the same value as uint; the setter casts it back to int.
    /// </summary>
    [Category("Internal")] public uint PrimaryPollTimeAsMilliseconds { get { return (uint)primaryPollTime; } set { primaryPollTime = (int)value; } }
    /// <summary>Poll time in seconds; null while it is disabled (0).</summary>
    [Category("Internal")] public decimal? PrimaryPollTimeInSeconds { get { return primaryPollTime == 0 ? (decimal?)null : primaryPollTime / 1000m; } }
    /// <summary>
    /// Uses the same 0 test as PrimaryPollTimeInSeconds, so 1500 ms gives 1.5 there and false here.
    /// </summary>
    [Category("Internal")] public bool PrimaryPollTimeDisabled { get { return primaryPollTime == 0; } }

    /// <summary>Secondary poll time in milliseconds (0: disabled).</summary>
    [Category("Configuration")]
    [COpcUaAttribute("PollSettings", UaDisplayName = "SecondaryRate")]
    public int SecondaryPollTime { get { return secondaryPollTime; } set { secondaryPollTime = value; } }

    [Category("Internal")] public uint SecondaryPollTimeAsMilliseconds { get { return (uint)secondaryPollTime; } set { secondaryPollTime = (int)value; } }
    /// <summary>
    /// Dividing by 1000m keeps the fraction, so 250 ms gives 0.25, and 0 gives null.
    /// </summary>
    [Category("Internal")] public decimal? SecondaryPollTimeInSeconds { get { return secondaryPollTime == 0 ? (decimal?)null : secondaryPollTime / 1000m; } }
    [Category("Internal")] public bool SecondaryPollTimeDisabled { get { return secondaryPollTime == 0; } }

    /// <summary>Time of the last read in milliseconds.</summary>
    [Category("Statistics")]
    [COpcUaAttribute("Performance", UaDisplayName = "AccessTime")]
    public int AccessTime { get { return accessTime; } set { accessTime = value; } }

    [Category("Internal")] public uint AccessTimeAsMilliseconds { get { return (uint)accessTime; } }
    [Category("Internal")] public decimal? AccessTimeInSeconds { get { return accessTime == 0 ? (decimal?)null : accessTime / 1000m; } }
    /// <summary>
    /// An AccessTime of 0 counts as disabled here and as null in seconds.
    /// </summary>
    [Category("Internal")] public bool AccessTimeDisabled { get { return accessTime == 0; } }

    [Category("Configuration")] [COpcUaAttribute("Others", UaDisplayName = "OutputDisabled")] public short OutputDisabledNum { get { return outputDisabledNum; } set { outputDisabledNum = value; } }
    [Category("Configuration")] [COpcUaAttribute("Others", UaDisplayName = "LatchData")] public short LatchDataNum { get { return latchDataNum; } set { latchDataNum = value; } }
    [Category("Configuration")] [COpcUaAttribute("Others", UaDisplayName = "CommAlarming")] public short CommAlarmingNum { get { return commAlarmingNum; } set { commAlarmingNum = value; } }
    [Category("Configuration")] [COpcUaAttribute("PollSettings", UaDisplayName = "BlockWriteMode")] public EBlockWriteModeNum_t BlockWriteModeNum { get { return blockWriteModeNum; } set { blockWriteModeNum = value; } }

    [Category("Internal")]
    public EBlockWriteModeFlags_t BlockWriteModeFlag { get { EBlockWriteModeFlags_t f; BlockWriteMode_Num2FlagDictionary.TryGetValue(blockWriteModeNum, out f); return f; } }

    [Category("Configuration")] [COpcUaAttribute("Logging", UaDisplayName = "LogToFile")] public ELog2FileNum_t Log2FileNum { get; set; }

    /// <summary>
    /// The time texts start as "" so they are not null before the driver fills them.
    /// </summary>
    [Category("Statistics")] [COpcUaAttribute("Status", UaDisplayName = "LastReadTime")] public string ReadTime { get; set; } = "";
    [Category("Statistics")] [COpcUaAttribute("Status", UaDisplayName = "LastWriteTime")] public string WriteTime { get; set; } = "";
    [Category("Statistics")] [COpcUaAttribute("Status", UaDisplayName = "LastErrorTime")] public string ErrorTime { get; set; } = "";
    [Category("Statistics")] public string PollTimeSet { get; set; } = "";
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "PollTimeActual")] public int PollTimeActual { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "RuntimeLast")] public int RuntimeLast { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Performance", UaDisplayName = "RuntimeMax")] public int RuntimeMax { get; set; }
    [Category("Statistics")] public int ScansPerSecond { get; set; }
    [Category("Statistics")] [COpcUaAttribute("Status", UaDisplayName = "Quality")] public string QualityString { get; set; } = "";
    /// <summary>
    /// The same counters as on the polled channel and device, here counted per block.
    /// </summary>
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "TransmitCount")] public int MsgTransmitCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "ReceiveCount")] public int MsgReceiveCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "ErrorCount")] public int MsgErrorCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "TimeoutCount")] public int MsgTimeoutCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "RetryCount")] public int MsgRetryCount { get; set; }
    [Category("Statistics")] [CResetable] [COpcUaAttribute("CommunicationTotals", UaDisplayName = "PollOverrunCount")] public int PollOverrunCount { get; set; }
    [Category("Statistics")] [CResetable] public int CurrReqBytes { get; set; }
    [Category("Statistics")] [CResetable] public int PendingWritesCurr { get; set; }
    [Category("Statistics")] [CResetable] public int PendingWritesMax { get; set; }

    /// <summary>Per element of the block: access time, poll mode and quality word of the last read.</summary>
    [Category("AccessTimers")] public byte[] AccessTimers { get; set; } = new byte[0];
    /// <summary>
    /// These arrays start empty, not null, so their Length can be read before they are filled.
    /// </summary>
    [Category("AccessTimers")] public EPoolMode_t[] PollModes { get; set; } = new EPoolMode_t[0];
    [Category("AccessTimers")] public ushort[] QualityWords { get; set; } = new ushort[0];
  }
}
