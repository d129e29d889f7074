/*
 * Holds the addressing settings of one polled S7 PLC and hands the reading of its data blocks to
 * the S7A driver. Each setting is a plain field behind a property whose Category and
 * COpcUaAttribute metadata group it under primary, backup or S7400H settings.
 */
using System.ComponentModel;
using ICSDrvClassLibrary;

namespace S7AClassLibrary
{
  /// <summary>A polled S7 PLC on a TCP channel: primary and backup address, port, rack and slot.</summary>
  public class CS7ADevice_TCP_S7 : CICSDrvDevicePolled
  {
    /// <summary>
    /// Both addresses stay null until configured, and no property checks their format.
    /// </summary>
    private string primaryIPAddr, backupIPAddr;
    /// <summary>
    /// 102 is the ISO-on-TCP port of RFC 1006, used for both paths unless changed.
    /// </summary>
    private int primaryPort = 102, backupPort = 102;
    /// <summary>
    /// Rack starts at 0 and slot at 2 when not configured.
    /// </summary>
    private int rack, slot = 2;
    private short hSeries, hSeriesASB;

    public CS7ADevice_TCP_S7(int deviceHandle, CICSDrvChannel channel) : base(deviceHandle, channel)
    {
    }

    [Category("Configuration")]
    [COpcUaAttribute("PrimarySettings", UaDisplayName = "DestinationIpAddress", IsVariable = false)]
    public string PrimaryIPAddr { get { return primaryIPAddr; } set { primaryIPAddr = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("PrimarySettings", UaDisplayName = "TcpPortNumber", IsVariable = false)]
    public int PrimaryPortNum { get { return primaryPort; } set { primaryPort = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("BackupSettings", UaDisplayName = "DestinationIpAddress", IsVariable = false)]
    public string BackupIPAddr { get { return backupIPAddr; } set { backupIPAddr = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("BackupSettings", UaDisplayName = "TcpPortNumber", IsVariable = false)]
    public int BackupPortNum { get { return backupPort; } set { backupPort = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("PrimarySettings", UaDisplayName = "Rack", IsVariable = false)]
    public int Rack { get { return rack; } set { rack = value; } }

    [Category("Configuration")]
    [COpcUaAttribute("PrimarySettings", UaDisplayName = "Slot", IsVariable = false)]
    public int Slot { get { return slot; } set { slot = value; } }

    /// <summary>1: the PLC is an S7-400H (fault tolerant) station.</summary>
    [Category("Configuration")]
    [COpcUaAttribute("S7400H", UaDisplayName = "HSeries", IsVariable = false)]
    public short H_Series { get { return hSeries; } set { hSeries = value; } }

    /// <summary>1: S7-400H station reached through an adapter (ASB).</summary>
    [Category("Configuration")]
    [COpcUaAttribute("S7400H", UaDisplayName = "HSeries", IsVariable = false)]
    public short H_SeriesASB { get { return hSeriesASB; } set { hSeriesASB = value; } }

    public override bool GetDataBlockList()
    {
      // The cast throws if the channel's driver object is not a CS7ADrv. The driver then creates
      // alarm, TIA or polled data blocks according to this device's channel type, and records its
      // last HRESULT and error text.
      return ((CS7ADrv)channel.DrvObject).GetDataBlockListOfDevice(this);
    }
  }
}
