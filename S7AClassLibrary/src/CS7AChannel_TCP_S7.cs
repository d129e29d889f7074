using System.ComponentModel;
using ICSDrvClassLibrary;

namespace S7AClassLibrary
{
  /// <summary>Connection types of an S7 TCP connection; DYNAMIC switches between primary and backup subnet.</summary>
  public enum EConnTypeTCPNum_t
  {
    PG = 0,
    OP,
    DYNAMIC,
  }

  /// <summary>Physical channel for S7 over TCP (RFC 1006): connect timeout and connection type.</summary>
  public class CS7AChannel_TCP_S7 : CICSDrvChannelPolled
  {
    private int tcpS7Tmo;
    private EConnTypeTCPNum_t tcpS7ConnTypeNum;

    public CS7AChannel_TCP_S7(CS7ADrv drvObject, int channelHandle) : base((CICSDrv)drvObject, channelHandle)
    {
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int TCPS7Tmo
    {
      get { return this.tcpS7Tmo; }
      set { this.tcpS7Tmo = value; }
    }

    [Category("Configuration")]
    public EConnTypeTCPNum_t ConnTypeTCPNum
    {
      get { return this.tcpS7ConnTypeNum; }
      set { this.tcpS7ConnTypeNum = value; }
    }

    public override bool GetDeviceList()
    {
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }

  /// <summary>S7 alarm channel over TCP; alarm ids are shown hex (format 1) or decimal.</summary>
  public class CS7AChannel_TCP_S7_Alarm : CICSDrvChannelPhys
  {
    private int tcpS7Tmo;
    private int tcpS7AlarmIDFormatNum = 1;

    public CS7AChannel_TCP_S7_Alarm(CS7ADrv drvObject, int channelHandle) : base((CICSDrv)drvObject, channelHandle)
    {
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int TCPS7Tmo
    {
      get { return this.tcpS7Tmo; }
      set { this.tcpS7Tmo = value; }
    }

    [Category("Configuration")]
    public int TCPS7AlarmIDFormatNum
    {
      get { return this.tcpS7AlarmIDFormatNum; }
      set { this.tcpS7AlarmIDFormatNum = value; }
    }

    public override bool GetDeviceList()
    {
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }
}
