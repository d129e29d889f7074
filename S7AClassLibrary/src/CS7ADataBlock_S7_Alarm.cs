/*
 * Holds an alarm data block's ID range, alarm count, queue size and receive statistics. The range
 * is stored as integers and rendered as text for OPC UA on each read, with the format depending on
 * the type of channel the block's device belongs to, and for the TCP S7 alarm channel on its ID
 * format setting. QueueLoad takes an object array from outside, converts it into a new ushort
 * array and replaces the stored one; QueueLoadWord returns that array.
 */
using System;
using System.ComponentModel;
using ICSDrvClassLibrary;

namespace S7AClassLibrary
{
  /// <summary>
  /// Data blocks are used to wrap data desciptors of a device and add some stuff 
  /// required for SAPI client application.
  /// This object needs not to be pure C++, since it's used within SAPI process only.
  /// </summary>

  // PRQA S 3052, 3053, 3662 ++
  // Attributes are used. These are defined outside of the library

  public class CS7ADataBlock_S7_Alarm : CICSDrvDataBlock
  {
    /// <summary>
    /// The numeric bounds are the configured values; StartAddressStr and EndAddressStr are computed
    /// from them on each get.
    /// </summary>
    private int startAddress;
    private int endAddress;
    private int length;
    private int queueSizeMax;

    private int      alarmsReceived;
    private string   alarmTime;
    private ushort[] queueLoad;
    private int      queueLoadCurr;
    private int      queueLoadMax;

    public CS7ADataBlock_S7_Alarm(int datablockHandle, CICSDrvDevice device)
      : base (datablockHandle, device )
    { }

    public CS7ADataBlock_S7_Alarm(CS7ADataBlock_S7_Alarm datablock)
      : base (datablock)
    { }

    [Category("Configuration")]
    public int StartAddressNum 
    {
      get {return this.startAddress;}
      set {this.startAddress = value;}
    }

    [Category("Internal")]
    [COpcUaAttribute("Root", UaDisplayName = "StartAlarmID", DrvPropName = "StartAddressNum")]
    public string StartAddressStr
    {
      get {
        // With no device or no channel the text is empty. For a TCP S7 alarm channel, format 1
        // gives hex and any other value gives decimal, so 255 becomes "FF" or "255". A TIA alarm
        // channel always gets decimal, and any other channel type gives empty text.
        if (this.Device != null && this.Device.Channel != null)
        {
          if (this.Device.Channel is CS7AChannel_TCP_S7_Alarm)
          {
            if (((CS7AChannel_TCP_S7_Alarm)this.Device.Channel).TCPS7AlarmIDFormatNum == 1)               // default HEX
              return string.Format("{0:X}", this.startAddress);
            else                                                                                           // optional DEC
              return string.Format("{0:d}", this.startAddress);
          }
          else if (this.Device.Channel is CS7AChannel_TIA_Alarm)
            return string.Format("{0:d}", this.startAddress);
          else
            return string.Empty;
        }
        else
          return string.Empty;                  
      }
    }

    [Category("Configuration")]
    public int EndAddressNum
    {
      get {return this.endAddress;}
      set {this.endAddress = value;}
    }

    [Category("Internal")]
    [COpcUaAttribute("Root", UaDisplayName = "EndAlarmID", DrvPropName = "EndAddressNum")]
    public string EndAddressStr
    {
      get {
        // Follows the same rules as StartAddressStr; an end ID of 300 gives "12C" in hex format
        // and "300" otherwise.
        if (this.Device != null && this.Device.Channel != null)
        {
          if (this.Device.Channel is CS7AChannel_TCP_S7_Alarm)
          {
            if (((CS7AChannel_TCP_S7_Alarm)this.Device.Channel).TCPS7AlarmIDFormatNum == 1)
              return string.Format("{0:X}", this.endAddress);
            else
              return string.Format("{0:d}", this.endAddress);
          }
          else if (this.Device.Channel is CS7AChannel_TIA_Alarm)              
            return string.Format("{0:d}", this.endAddress);
          else
            return string.Empty;
        }
        else
          return string.Empty;          
      }
    }

    /// <summary>
    /// Shown in OPC UA as NoOfAlarms; it is set on its own and is not worked out from the start and
    /// end IDs here.
    /// </summary>
    [COpcUaAttribute("Root", UaDisplayName = "NoOfAlarms")]
    [Category("Configuration")]
    public int Length
    {
      get {return this.length;}
      set {this.length = value;}
    }

    [Category("Configuration")]
    public int QueueSizeMax 
    {
      get {return this.queueSizeMax;}
      set {this.queueSizeMax = value;}
    }

    [Category("Statistics")]
    [CResetable]
    public int AlarmsReceived
    {
      get { return this.alarmsReceived; }
      set { this.alarmsReceived = value; }
    }

    [Category("Statistics")]
    public string AlarmTime
    {
      get { return this.alarmTime; }
      set { this.alarmTime = value; }
    }

    // PRQA S 3060 2
    // PRQA S 4212 ++
    [Category("QueueLoad")]
    public object[] QueueLoad
    {
      set
      {
        // A new array sized to the input replaces the old one before the loop. A null input throws
        // before anything changes; a conversion error partway leaves the new array in place, with
        // the unconverted entries still 0.
        queueLoad = new ushort[value.GetLength(0)];
        int i = 0;
        // Convert.ToUInt16 turns a null entry into 0 and throws OverflowException for values
        // outside 0 to 65535, so an entry of 70000 stops the loop there.
        foreach (object queueEntry in value) queueLoad[i++] = Convert.ToUInt16(queueEntry);
      }
    }
    // PRQA S 4212 --

    [Category("Internal")]
    public ushort[] QueueLoadWord
    {
      // The stored array is returned itself, not a copy, and stays null until QueueLoad is first
      // set.
      get { return this.queueLoad; }
    }

    [Category("Statistics")]
    public int QueueLoadCurr
    {
      // The current and maximum queue load are both set from outside, and this class does not keep
      // the current value at or below the maximum.
      get { return this.queueLoadCurr; }
      set { this.queueLoadCurr = value; }
    }

    [Category("Statistics")]
    public int QueueLoadMax
    {
      get { return this.queueLoadMax; }
      set { this.queueLoadMax = value; }
    }
  }

  // PRQA S 3052, 3053, 3662 --
}
