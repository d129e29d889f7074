// PRQA S 1030 1
using System.ComponentModel;
using ICSDrvClassLibrary;
using S7AClassLibrary.Properties;

namespace S7AClassLibrary
{
  // PRQA S 3053 3
  public class CS7AChannel_TIA : CICSDrvChannelSymb
  {
    /// <summary>
    /// The numbering is implicit after HMI = 0, giving DS 1, OT 2 and DL 3; adding a member in the
    /// middle shifts the values that follow it.
    /// </summary>
    public enum EConnTypeTCPNum_t
    {
      HMI = 0,
      DS,
      OT,
      DL,
    }

    /// <summary>
    /// TIA_ProjectFile is 0, S7A_ConfigFile 1 and PLC_Online 2.
    /// </summary>
    public enum ESymbolSourceTCPNum_t
    {
      TIA_ProjectFile = 0,
      S7A_ConfigFile, 
      PLC_Online
    }

    // PRQA S 3264 ++
    public static readonly CBidirectionalDictionary<string, EConnTypeTCPNum_t> ConnTypeName2EnumDictionary = new CBidirectionalDictionary<string, EConnTypeTCPNum_t>
      {
        { "HMI", EConnTypeTCPNum_t.HMI },
        { "DS", EConnTypeTCPNum_t.DS },
        { Strings.ConnTypeTCPNum_OT, EConnTypeTCPNum_t.OT },
        { "DL", EConnTypeTCPNum_t.DL }
      };

    /// <summary>
    /// Each table pairs display names with enum members. In the connection type table only the OT
    /// name comes from the resource strings; the other three are literals, so changing the OT
    /// resource text changes only that one key.
    /// </summary>
    public static readonly CBidirectionalDictionary<string, ESymbolSourceTCPNum_t> SymbolSourceName2EnumDictionary = new CBidirectionalDictionary<string, ESymbolSourceTCPNum_t>
      {
        { Strings.SymbolSourceTCPNum_TIA_ProjectFile, ESymbolSourceTCPNum_t.TIA_ProjectFile },
        { Strings.SymbolSourceTCPNum_S7A_ConfigFile, ESymbolSourceTCPNum_t.S7A_ConfigFile },
        { Strings.SymbolSourceTCPNum_PLC_Online, ESymbolSourceTCPNum_t.PLC_Online }
      };
    // PRQA S 3264 --

    private int tcpTiaTmo;
    /// <summary>
    /// The enum form and the string form of the connection type are separate fields, as is the
    /// symbol source pair below; nothing in this class updates one when the other is set.
    /// </summary>
    private EConnTypeTCPNum_t tcpTiaConnTypeNum;
    private string tcpTiaConnType;
    private ESymbolSourceTCPNum_t tcpTiaSymbolSourceNum;
    private string tcpTiaSymbolSource;
    /// <summary>
    /// Saved and current project timestamps are plain strings under separate OPC UA names, and this
    /// class does not compare them.
    /// </summary>
    private string tcpTiaProjectTSSaved;
    private string tcpTiaProjectTSCurrent;
    private string tcpTiaProjectPath;
    /// <summary>
    /// The filter expression and its validity flag are set on their own, so assigning a new
    /// expression leaves the flag at its old value until someone sets it.
    /// </summary>
    private string symbolFilterExpression;
    private bool symbolFilterExpressionValid;
    private int tcpTiaSymbolsDemanded;
    private int tcpTiaSymbolsLoaded;

    public CS7AChannel_TIA(CS7ADrv drvObject, int channelHandle) : base((CICSDrv)drvObject, channelHandle)
    { }

    /// <summary>
    /// Exposed to OPC UA as ConnectTimeout; the enum-typed TCPTIAConnTypeNum below has no OPC UA
    /// attribute, while its string partner is exposed as ConnectionType.
    /// </summary>
    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int TCPTIATmo
    {
      get { return this.tcpTiaTmo; }
      set { this.tcpTiaTmo = value; }
    }

    [Category("Configuration")]
    public EConnTypeTCPNum_t TCPTIAConnTypeNum
    {
      get { return this.tcpTiaConnTypeNum; }
      set { this.tcpTiaConnTypeNum = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectionType")]
    public string TCPTIAConnType
    {
      get { return this.tcpTiaConnType; }
      set { this.tcpTiaConnType = value; }
    }

    [Category("Configuration")]
    public ESymbolSourceTCPNum_t TCPTIASymbolSourceNum
    {
      get { return this.tcpTiaSymbolSourceNum; }
      set {
        // Of this class's setters, only this one raises PropertyChanged, and only when the value
        // actually differs; assigning the current source again raises nothing.
        if (this.tcpTiaSymbolSourceNum != value)
        {
          this.tcpTiaSymbolSourceNum = value;
          this.OnPropertyChanged("TCPTIASymbolSourceNum");
        }
      }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "SymbolSource")]
    public string TCPTIASymbolSource
    {
      get { return this.tcpTiaSymbolSource; }
      set { this.tcpTiaSymbolSource = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ProjectTimestampSaved")]
    public string TCPTIAProjectTSSaved
    {
      get { return this.tcpTiaProjectTSSaved; }
      set { this.tcpTiaProjectTSSaved = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ProjectTimestampCurrent")]
    public string TCPTIAProjectTSCurrent
    {
      get { return this.tcpTiaProjectTSCurrent; }
      set { this.tcpTiaProjectTSCurrent = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ProjectFilePath")]
    public string TCPTIAProjectPath
    {
      get { return this.tcpTiaProjectPath; }
      set { this.tcpTiaProjectPath = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "FilterExpression")]
    public string TCPTIASymbolFilterExpr
    {
      get { return this.symbolFilterExpression; }
      set { this.symbolFilterExpression = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "FilterExpressionIsValid")]
    public bool TCPTIASymbolFilterExprVal
    {
      get { return this.symbolFilterExpressionValid; }
      set { this.symbolFilterExpressionValid = value; }
    }

    /// <summary>
    /// Device enumeration is done by the driver for this channel; a false result comes straight
    /// from the driver.
    /// </summary>
    public override bool GetDeviceList()
    {
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }

  /// <summary>
  /// Alarm variant of the TIA channel with the same configuration members. Its nested enums are
  /// separate types from those in CS7AChannel_TIA, so a value cannot pass from one to the other
  /// without a cast, even though the numbers match.
  /// </summary>
  public class CS7AChannel_TIA_Alarm : CICSDrvChannelSymb
  {
    /// <summary>
    /// Same numbering as the symbol channel: HMI 0, DS 1, OT 2, DL 3.
    /// </summary>
    public enum EConnTypeTCPNum_t
    {
      HMI = 0,
      DS,
      OT,
      DL,
    }

    public enum ESymbolSourceTCPNum_t
    {
      TIA_ProjectFile = 0,
      S7A_ConfigFile,
      PLC_Online
    }

    // PRQA S 3264 ++
    public static readonly CBidirectionalDictionary<string, EConnTypeTCPNum_t> ConnTypeName2EnumDictionary = new CBidirectionalDictionary<string, EConnTypeTCPNum_t>
      {
        { "HMI", EConnTypeTCPNum_t.HMI },
        { "DS", EConnTypeTCPNum_t.DS },
        { Strings.ConnTypeTCPNum_OT, EConnTypeTCPNum_t.OT },
        { "DL", EConnTypeTCPNum_t.DL }
      };

    /// <summary>
    /// Uses the same resource strings as the symbol channel's table, so both channel types display
    /// the same symbol source names.
    /// </summary>
    public static readonly CBidirectionalDictionary<string, ESymbolSourceTCPNum_t> SymbolSourceName2EnumDictionary = new CBidirectionalDictionary<string, ESymbolSourceTCPNum_t>
      {
        { Strings.SymbolSourceTCPNum_TIA_ProjectFile, ESymbolSourceTCPNum_t.TIA_ProjectFile },
        { Strings.SymbolSourceTCPNum_S7A_ConfigFile, ESymbolSourceTCPNum_t.S7A_ConfigFile },
        { Strings.SymbolSourceTCPNum_PLC_Online, ESymbolSourceTCPNum_t.PLC_Online }
      };
    // PRQA S 3264 --

    private int tcpTiaTmo;
    /// <summary>
    /// The enum and string forms of the connection type and symbol source are stored independently,
    /// as in the symbol channel.
    /// </summary>
    private EConnTypeTCPNum_t tcpTiaConnTypeNum;
    private string tcpTiaConnType;
    private ESymbolSourceTCPNum_t tcpTiaSymbolSourceNum;
    private string tcpTiaSymbolSource;
    private string tcpTiaProjectTSSaved;
    private string tcpTiaProjectTSCurrent;
    private string tcpTiaProjectPath;
    private string symbolFilterExpression;
    private bool symbolFilterExpressionValid;
    private int tcpTiaAlarmsLoaded;

    public CS7AChannel_TIA_Alarm(CS7ADrv drvObject, int channelHandle) : base((CICSDrv)drvObject, channelHandle)
    { }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int TCPTIATmo
    {
      get { return this.tcpTiaTmo; }
      set { this.tcpTiaTmo = value; }
    }

    [Category("Configuration")]
    public EConnTypeTCPNum_t TCPTIAConnTypeNum
    {
      get { return this.tcpTiaConnTypeNum; }
      set { this.tcpTiaConnTypeNum = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectionType")]
    public string TCPTIAConnType
    {
      get { return this.tcpTiaConnType; }
      set { this.tcpTiaConnType = value; }
    }

    [Category("Configuration")]
    public ESymbolSourceTCPNum_t TCPTIASymbolSourceNum
    {
      get { return this.tcpTiaSymbolSourceNum; }
      set {
        // The change notification fires only when the symbol source really changes; the other
        // setters assign silently.
        if (this.tcpTiaSymbolSourceNum != value)
        {
          this.tcpTiaSymbolSourceNum = value;
          this.OnPropertyChanged("TCPTIASymbolSourceNum");
        }
      }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "SymbolSource")]
    public string TCPTIASymbolSource
    {
      get { return this.tcpTiaSymbolSource; }
      set { this.tcpTiaSymbolSource = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ProjectTimestampSaved")]
    public string TCPTIAProjectTSSaved
    {
      get { return this.tcpTiaProjectTSSaved; }
      set { this.tcpTiaProjectTSSaved = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ProjectTimestampCurrent")]
    public string TCPTIAProjectTSCurrent
    {
      get { return this.tcpTiaProjectTSCurrent; }
      set { this.tcpTiaProjectTSCurrent = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ProjectFilePath")]
    public string TCPTIAProjectPath
    {
      get { return this.tcpTiaProjectPath; }
      set { this.tcpTiaProjectPath = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "FilterExpression")]
    public string TCPTIASymbolFilterExpr
    {
      get { return this.symbolFilterExpression; }
      set { this.symbolFilterExpression = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "FilterExpressionIsValid")]
    public bool TCPTIASymbolFilterExprVal
    {
      get { return this.symbolFilterExpressionValid; }
      set { this.symbolFilterExpressionValid = value; }
    }

    /// <summary>
    /// The driver receives this alarm channel and returns whether building the device list
    /// succeeded.
    /// </summary>
    public override bool GetDeviceList()
    {
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }
}
