using System;
using System.Collections.Generic;
using ICSDrvClassLibrary;
using ICSDrvInterfaceLib;

namespace S7AClassLibrary
{
  /// <summary>
  /// The S7A driver object: the CICSDrv behaviour with the S7A wrapper, and the S7A channel,
  /// device and data block classes created by communication way. Also the driver calls of the OPC
  /// UA server: address parsing, exception registration and licence state.
  /// </summary>
  public class CS7ADrv : CICSDrv
  {
    public CS7ADrv()
    {
      DrvAcronym = "S7A";
    }

    protected override CICSDrvOLEWrapper CreateOLEWrapper()
    {
      return new CS7AOLEWrapper();
    }

    protected override CICSDrvChannel CreateChannel(CICSDrvChannel.ECommWay_t commWay, int channelHandle)
    {
      switch (commWay)
      {
        case CICSDrvChannel.ECommWay_t.TCP_S7: return new CS7AChannel_TCP_S7(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.TCP_ALARM: return new CS7AChannel_TCP_S7_Alarm(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.TCP_S5: return new CS7AChannel_TCP_S5(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.TCP_TIA: return new CS7AChannel_TIA(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.TCP_TIA_ALARM: return new CS7AChannel_TIA_Alarm(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.PG_PC_INTERFACE: return new CS7AChannel_PG_PC(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.SIMOTION: return new CS7AChannel_SIMO(this, channelHandle);
        case CICSDrvChannel.ECommWay_t.UNKNOWN: return new CICSDrvChannelPolled(this, channelHandle);   // no communication way chosen yet: an S7A channel addresses physically
        default: return new CICSDrvChannel(this, channelHandle);
      }
    }

    /// <summary>Reads the devices of a channel, creating the device class of its communication way.</summary>
    public override bool GetDeviceListOfChannel(CICSDrvChannel channel)
    {
      bool ok = channel.ReadDeviceList(h =>
      {
        if (channel is CS7AChannel_TIA || channel is CS7AChannel_TIA_Alarm) return new CS7ADevice_TIA(h, channel);
        if (channel is CICSDrvChannelSymb) return new CICSDrvDeviceSymb(h, channel);
        return new CS7ADevice_TCP_S7(h, channel);
      });
      lastHResult = channel.Last_COM_HResult;
      lastErrorString = channel.LastErrorString;
      return ok;
    }

    /// <summary>Reads the data blocks of a device, creating the data block class of its channel.</summary>
    public override bool GetDataBlockListOfDevice(CICSDrvDevice device)
    {
      bool ok = device.ReadDataBlockList(h =>
      {
        if (device.Channel is CS7AChannel_TCP_S7_Alarm || device.Channel is CS7AChannel_TIA_Alarm) return new CS7ADataBlock_S7_Alarm(h, device);
        if (device.Channel is CS7AChannel_TIA) return new CS7ADataBlock_TIA(h, device);
        return new CICSDrvDataBlockPolled(h, device);
      });
      lastHResult = device.Last_COM_HResult;
      lastErrorString = device.LastErrorString;
      return ok;
    }

    /// <summary>
    /// Lets the driver parse an I/O address ("&lt;data block&gt;:&lt;index&gt;[.&lt;bit&gt;]") and fills
    /// the symbol with the result; ExceptionInfo1 identifies the address at the driver.
    /// </summary>
    public bool ParseAddressString(string address, ref CICSDrvSymbol symbol)
    {
      IICSDrvServer server = icsDrvOLEWrapper == null ? null : icsDrvOLEWrapper.DrvServer;
      if (server == null) { lastHResult = (int)ICSDrvClassLibrary.Constants.HRESULTS.E_FAIL; lastErrorString = CICSDrv_Errors.ErrorText(lastHResult); return false; }
      bool ok = FillSymbolFromAddress(server, address, ref symbol, out lastHResult);
      lastErrorString = ok ? "" : server.LastErrorText;
      return ok;
    }

    /// <summary>The driver's parse of an address, as symbol (also used by the NIO stand-in).</summary>
    public static bool FillSymbolFromAddress(IICSDrvServer server, string address, ref CICSDrvSymbol symbol, out int hr)
    {
      int dataBlockHandle, index, bitNo, dataType, addressId;
      hr = server.ParseIOAddress(address, out dataBlockHandle, out index, out bitNo, out dataType, out addressId);
      if (hr != 0) return false;
      object memArea, dbNo;
      server.GetPropertyValue(dataBlockHandle, "MemArea", out memArea);
      server.GetPropertyValue(dataBlockHandle, "DBNo", out dbNo);
      if (symbol == null) symbol = new CICSDrvSymbol();
      symbol.FullAddress = address;
      symbol.DriverObjectHandle = (uint)dataBlockHandle;
      symbol.DriverObjectType = EDriverObjectType.DataBlock;
      symbol.MemArea = (CICSDrvDataBlock.EMemArea_t)Convert.ToInt32(memArea);
      symbol.DBNo = Convert.ToUInt32(dbNo);
      symbol.Index = (uint)index;
      symbol.AddressType = EAddressType.standard;
      symbol.ValueType = CICSDrvSymbolBase.EValueType.single;
      if (bitNo >= 0)
      {
        symbol.BitNo = (uint)bitNo;
        symbol.DataType = (int)EDataTypeNum_t.DT_BIT;
        symbol.EguType = EEguType.egu_D;
      }
      else
      {
        symbol.DataType = (int)EDataTypeNum_t.DT_REAL;
        symbol.EguType = EEguType.egu_A;
      }
      symbol.ExceptionInfo1 = (uint)addressId;
      return true;
    }

    /// <summary>
    /// Registers (or deregisters) a value-change exception for an address at the driver's queue;
    /// exceptionAddressParam1 is the address id from ParseAddressString, cookie comes back with
    /// every change entry.
    /// </summary>
    public bool RegisterException(int processId, int queue, bool register, UInt32 dataBlockHandle, UInt32 exceptionAddressParam1, UInt32 exceptionAddressParam2,
                                  UInt32 exceptionAddressParam3, string exceptionAddressParam4, EFIXBlockTyp_t fixBlockType, IntPtr cookie, EEguTyp_t eguType, UInt16 noOfElements)
    {
      IICSDrvServer server = icsDrvOLEWrapper == null ? null : icsDrvOLEWrapper.DrvServer;
      if (server == null) { lastHResult = (int)ICSDrvClassLibrary.Constants.HRESULTS.E_FAIL; lastErrorString = CICSDrv_Errors.ErrorText(lastHResult); return false; }
      lastHResult = server.RegisterException(processId, queue, register, (int)exceptionAddressParam1, cookie.ToInt64());
      lastErrorString = lastHResult == 0 ? "" : server.LastErrorText;
      return lastHResult == 0;
    }
  }
}
