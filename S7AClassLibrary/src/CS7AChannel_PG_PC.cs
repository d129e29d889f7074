// PRQA S 1030 1
using System.ComponentModel;
using System.Collections.Generic;
using ICSDrvClassLibrary;
using S7AClassLibrary.Properties;

namespace S7AClassLibrary
{
  /// <summary>
  /// Configuration holder for a physical PG/PC channel; it keeps the access point, timeout and
  /// connection type, and hands device enumeration to the driver.
  /// </summary>
  public class CS7AChannel_PG_PC : CICSDrvChannelPhys
  {
    /// <summary>
    /// Only PG is given a value, so OP is 1 and OT is 2; inserting a member before OT shifts every
    /// later value.
    /// </summary>
    public enum EPCCPConnTypeNum_t
    {
      PG = 0,
      OP,
      OT,
    }

    // PRQA S 3264 ++
    public static readonly Dictionary<string, EPCCPConnTypeNum_t> ConnTypeName2EnumDictionary = new Dictionary<string, EPCCPConnTypeNum_t>
    {
      { Strings.ConnTypeTCPNum_PG, EPCCPConnTypeNum_t.PG },
      { Strings.ConnTypeTCPNum_OP, EPCCPConnTypeNum_t.OP },
      { Strings.PCCPConnTypeNum_OT, EPCCPConnTypeNum_t.OT }
    };


    /// <summary>
    /// Reverse of the name-to-enum table above; the two are filled by hand and must stay in step,
    /// since a member missing from either makes its indexer lookup throw KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<EPCCPConnTypeNum_t, string> ConnTypeEnum2NameDictionary = new Dictionary<EPCCPConnTypeNum_t, string>
    {
      { EPCCPConnTypeNum_t.PG, Strings.ConnTypeTCPNum_PG },
      { EPCCPConnTypeNum_t.OP, Strings.ConnTypeTCPNum_OP },
      { EPCCPConnTypeNum_t.OT, Strings.PCCPConnTypeNum_OT }
    };
    // PRQA S 3264 --

    private string pCCPAccessPointList;
    private string pCCPAccessPoint;
    private int   pCCPTimeout;
    /// <summary>
    /// Kept separately from pCCPConnType; setting either one leaves the other as it was, so
    /// converting between them goes through the two tables.
    /// </summary>
    private EPCCPConnTypeNum_t pCCPConnTypeNum;
    private string pCCPConnType;

    /// <summary>
    /// The driver is passed to the base as CICSDrv; GetDeviceList casts the stored driver back to
    /// CS7ADrv.
    /// </summary>
    public CS7AChannel_PG_PC(CS7ADrv drvObject, int channelHandle)
      : base ((CICSDrv)drvObject, channelHandle)
    {}

    [Category("Configuration")]
    public string PCCPAccessPointList
    {
      get { return this.pCCPAccessPointList; }
      set { this.pCCPAccessPointList = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "AccessPoint")]
    public string PCCPAccessPoint
    {
      get { return this.pCCPAccessPoint; }
      set { this.pCCPAccessPoint = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int PCCPTimeout
    {
      get { return this.pCCPTimeout; }
      set { this.pCCPTimeout = value; }
    }

    [Category("Configuration")]
    public EPCCPConnTypeNum_t PCCPConnTypeNum
    {
      get { return this.pCCPConnTypeNum; }
      set { this.pCCPConnTypeNum = value; }
    }

    [COpcUaAttribute("Root", UaDisplayName = "ConnectionType")]
    public string PCCPConnType
    {
      get { return this.pCCPConnType; }
      set { this.pCCPConnType = value; }
    }

    public override bool GetDeviceList()
    {
      // This cast throws InvalidCastException unless drv still holds the CS7ADrv given to the
      // constructor.
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }
}
