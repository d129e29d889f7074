// PRQA S 1030 1
using System.ComponentModel;
using ICSDrvClassLibrary;

namespace S7AClassLibrary
{
  public class CS7AChannel_SIMO : CICSDrvChannelSymb
  {
    private int simoTmo;
    private int simoSymbolsLoaded;
    private int simoSymbolsDemanded;

    public CS7AChannel_SIMO(CS7ADrv drvObject, int channelHandle) : base((CICSDrv)drvObject, channelHandle)
    { }

    /// <summary>
    /// Shown in OPC UA as ConnectTimeout, the same display name the other channel types give their
    /// own timeout fields.
    /// </summary>
    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "ConnectTimeout")]
    public int SIMOTmo
    {
      get { return this.simoTmo; }
      set { this.simoTmo = value; }
    }

    /// <summary>
    /// Device enumeration is done by the driver for this channel, and its success flag is returned
    /// unchanged.
    /// </summary>
    public override bool GetDeviceList()
    {
      return ((CS7ADrv)this.drv).GetDeviceListOfChannel(this);
    }
  }
}
