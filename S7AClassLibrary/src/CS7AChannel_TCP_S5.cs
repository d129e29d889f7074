// PRQA S 1030 1
using System.ComponentModel;
using ICSDrvClassLibrary;
using S7AClassLibrary.Properties;

namespace S7AClassLibrary
{
  /// <summary>
  /// A physical channel whose only setting of its own is the connect timeout.
  /// </summary>
  public class CS7AChannel_TCP_S5 : CICSDrvChannelPhys
  {
    private int s5TCPTimeout;

    public CS7AChannel_TCP_S5(CS7ADrv drvObject, int channelHandle)
      : base ((CICSDrv)drvObject, channelHandle)
    {
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int S5TCPTimeout {
      get {return this.s5TCPTimeout;}
      set {this.s5TCPTimeout = value;}
    }

    /// <summary>
    /// Passes this channel to the driver, which builds the device list, and returns the driver's
    /// success flag.
    /// </summary>
    public override bool GetDeviceList()
    {
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }
}
