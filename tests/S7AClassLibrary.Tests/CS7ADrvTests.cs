/*
 * Exercises CS7ADrv and its channel, device, data block and symbol objects end to end, with the
 * driver's data directory set through S7A_DRV_DIR to a fresh temp folder. Each instance
 * initializes the driver, opens TwoChannels.S7A from the test output folder, and loads every
 * channel's devices and every device's data blocks, so tests can reach PLC1 and DB10 through Plc1
 * and Db10. Tests change values through ValidatePropertyValue or SetPropertyValue and read them
 * back through GetPropertyValue(s) to see what the driver holds. FileSaved shows whether the
 * configuration has unsaved changes.
 */
using System;
using System.IO;
using System.Linq;
using ICSDrvClassLibrary;
using ICSDrvInterfaceLib;
using NIOWrapper;
using S7AClassLibrary;
using Xunit;

namespace S7AClassLibrary.Tests
{
  /// <summary>The driver object model through CS7ADrv, as the service and the GUI use it, against the driver stand-in.</summary>
  public class CS7ADrvTests : IDisposable
  {
    /// <summary>
    /// The field is static, so every test in the class uses the same folder path. Dispose deletes
    /// that folder after each test and ignores only IOException.
    /// </summary>
    private static readonly string dataDir = Path.Combine(Path.GetTempPath(), "S7ADrvTests_" + Guid.NewGuid().ToString("N"));
    private readonly CS7ADrv drv = new CS7ADrv();

    /// <summary>
    /// Runs once, before the first instance and its drv field are created, so the variable is
    /// already set when any CS7ADrv initializes.
    /// </summary>
    static CS7ADrvTests()
    {
      Environment.SetEnvironmentVariable("S7A_DRV_DIR", dataDir);
    }

    /// <summary>
    /// A failure here fails every test. The device and data block lists have to be loaded before
    /// Plc1 and Db10 can index into them.
    /// </summary>
    public CS7ADrvTests()
    {
      Assert.Equal(0, drv.Initialize());
      Assert.True(drv.OpenConfigurationFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TwoChannels.S7A")), drv.LastErrorString);
      foreach (CICSDrvChannel channel in drv.ChannelList)
      {
        Assert.True(channel.GetDeviceList());
        foreach (CICSDrvDevice device in channel.DeviceList) Assert.True(device.GetDataBlockList());
      }
    }

    public void Dispose()
    {
      try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }

    private CICSDrvDevice Plc1 { get { return drv.ChannelList[0].DeviceList[0]; } }

    /// <summary>
    /// Casts the first data block of PLC1 to the polled form that the tests below use.
    /// </summary>
    private CICSDrvDataBlockPolled Db10 { get { return (CICSDrvDataBlockPolled)Plc1.DataBlockList[0]; } }

    [Fact]
    public void OpenConfiguration_ListsChannelsDevicesAndDataBlocksByCommWay()
    {
      Assert.Equal(new[] { "CH1", "CH2" }, drv.ChannelList.Select(c => c.Name));
      Assert.All(drv.ChannelList, c => Assert.IsType<CS7AChannel_TCP_S7>(c));
      Assert.Equal(new[] { "PLC1", "PLC2" }, drv.ChannelList.Select(c => c.DeviceList.Single().Name));
      Assert.IsType<CS7ADevice_TCP_S7>(Plc1);
      Assert.Equal(new[] { "DB10", "MERKER" }, Plc1.DataBlockList.Select(d => d.Name));
      Assert.Equal(CICSDrvDataBlock.EMemArea_t.MA_DB, Db10.MemArea);
      Assert.Equal(CICSDrv.EObjectTypes_t.DataBlock, drv.ObjectIdDictionary[Db10.DrvObjectID].OwnType);
      Assert.Equal(0u, drv.DrvObjectID);   // the GUI's tree root: ID 0 stands for the driver itself
      Assert.DoesNotContain(0u, drv.ObjectIdDictionary.Keys);
      // a client that connects later (the GUI beside the service) saves to the driver's file
      CS7ADrv later = new CS7ADrv();
      Assert.Equal(0, later.Initialize());
      Assert.EndsWith("TwoChannels.S7A", later.FullConfigurationFileName);
    }

    [Fact]
    public void GetPropertyValues_ReadsTheGroupFromTheDriver()
    {
      CS7ADevice_TCP_S7 device = (CS7ADevice_TCP_S7)Plc1;
      // The local value is cleared first, so the assertion that follows proves the address was
      // read from the driver.
      device.PrimaryIPAddr = null;
      Assert.True(device.GetPropertyValues("Configuration"));
      Assert.Equal("10.0.0.1", device.PrimaryIPAddr);
      Assert.Equal("2000", device.PrimaryReplyTimeout);
      Assert.Equal((short)3, device.PrimaryRetries);
    }

    [Fact]
    public void ValidatePropertyValue_SetsAGoodValueAndRejectsBadOnesWithTheDriversAnswer()
    {
      CICSDrvDataBlockPolled db = Db10;
      // 1000 is the value the driver already holds, so the file stays saved. Setting 500 changes
      // the value and marks the file unsaved.
      Assert.True(db.ValidatePropertyValue(true, () => db.PrimaryPollTime, 1000));
      Assert.True(drv.FileSaved);   // the value the driver held
      Assert.True(db.ValidatePropertyValue(true, () => db.PrimaryPollTime, 500));
      Assert.Equal(500, db.PrimaryPollTime);
      Assert.False(drv.FileSaved);

      // A rejected value leaves the local property at 500 and reports the driver's error code in
      // PropertiesWithErrors.
      Assert.False(db.ValidatePropertyValue(true, () => db.PrimaryPollTime, 100000000));
      Assert.Contains("out of range", db.LastErrorString);
      Assert.Equal(new[] { CS7ADrvServer.DISP_E_OVERFLOW }, db.PropertiesWithErrors);
      Assert.Equal(500, db.PrimaryPollTime);

      CS7ADevice_TCP_S7 device = (CS7ADevice_TCP_S7)Plc1;
      // An address with only three parts is rejected with E_INVALIDARG.
      Assert.False(device.ValidatePropertyValue(false, () => device.PrimaryIPAddr, "10.0.0"));
      Assert.Equal(new[] { CS7ADrvServer.E_INVALIDARG }, device.PropertiesWithErrors);
      // Renaming to the other device's name is refused.
      Assert.False(device.ValidatePropertyValue(true, () => device.Name, "PLC2"));
      Assert.Contains("already in use", device.LastErrorString);

      // The local value is zeroed, so the single-property read must restore 500 from the driver.
      db.PrimaryPollTime = 0;
      Assert.True(db.GetPropertyValue(() => db.PrimaryPollTime));
      Assert.Equal(500, db.PrimaryPollTime);
    }

    [Fact]
    public void DataBlockTimes_AsTheFormsWriteThem_AreTheDriversRatesAndAccessTime()
    {
      CICSDrvDataBlockPolled db = Db10;
      string changed = null;
      // The handler keeps the name of the last changed property and returns true.
      db.PropertyValueChanged += (sender, e) => { changed = e.Property.Name; return true; };
      // The forms write times as unsigned milliseconds, and the value reads back as
      // PrimaryPollTime 3000.
      Assert.True(db.ValidatePropertyValue(true, () => db.PrimaryPollTimeAsMilliseconds, 3000u));
      Assert.True(db.ValidatePropertyValue(true, () => db.AccessTimeDisabled, false));   // switched on: the driver's default
      Assert.Equal("AccessTimeDisabled", changed);
      Assert.Equal(255000, db.AccessTime);
      Assert.True(db.ValidatePropertyValue(true, () => db.AccessTimeAsMilliseconds, 20000u));

      // Both values are zeroed locally, so the group read shows what the driver stored.
      db.PrimaryPollTime = db.AccessTime = 0;
      Assert.True(db.GetPropertyValues("Configuration"));
      Assert.Equal(3000, db.PrimaryPollTime);
      Assert.Equal(20000, db.AccessTime);
    }

    [Fact]
    public void Devices_AreAddedDuplicatedSortedAndRemoved()
    {
      CICSDrvChannel channel = drv.ChannelList[0];
      // A device added at the bottom gets the name "Device".
      Assert.True(channel.AddDevice(CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0));
      Assert.Equal(new[] { "PLC1", "Device" }, channel.DeviceList.Select(d => d.Name));

      // The copy is inserted after the original at index 1 with the suffix _1, and it carries
      // PLC1's two data blocks.
      Assert.True(channel.DuplicateDevice(Plc1, true));
      CICSDrvDevice copy = channel.DeviceList[1];
      Assert.Equal("PLC1_1", copy.Name);
      Assert.True(copy.GetDataBlockList());
      Assert.Equal(2, copy.DataBlockList.Count);

      // The call takes the complete new order as a list of names.
      Assert.True(channel.SortDevices(new[] { "Device", "PLC1_1", "PLC1" }));
      Assert.Equal(new[] { "Device", "PLC1_1", "PLC1" }, channel.DeviceList.Select(d => d.Name));

      Assert.True(channel.RemoveDevice(copy));
      Assert.Equal(new[] { "Device", "PLC1" }, channel.DeviceList.Select(d => d.Name));
      Assert.False(drv.FileSaved);
    }

    [Fact]
    public void ChannelWithNewCommWay_GetsTheClassOfItsCommWay()
    {
      uint[] ids = drv.ChannelList.Select(c => c.DrvObjectID).ToArray();
      // The new channel goes to the top, and the existing channels move down one place but keep
      // their ids.
      Assert.True(drv.AddChannel(CICSDrvChannel.ECommWay_t.UNKNOWN, CICSDrvObjectBase.EAdd_Positions.TOP, 0));
      CICSDrvChannel channel = drv.ChannelList[0];
      Assert.Equal(ids, drv.ChannelList.Skip(1).Select(c => c.DrvObjectID));   // the GUI's tree keeps the objects by their ids
      Assert.Equal(CICSDrv.EObjectTypes_t.Channel, drv.ObjectIdDictionary[channel.DrvObjectID].OwnType);
      uint id = channel.DrvObjectID;
      Assert.False(channel.CommWaySupported);
      Assert.IsAssignableFrom<CICSDrvChannelPhys>(channel);   // the GUI opens every S7A channel in its physical-channel form
      Assert.True(channel.AddDevice(CICSDrvObjectBase.EAdd_Positions.BOTTOM, 0));
      Assert.IsAssignableFrom<CICSDrvDevicePolled>(channel.DeviceList.Single());   // ... and its devices in the polled-device form

      // After the comm way changes to TCP_TIA, the lookup replaces the ref variable with a
      // CS7AChannel_TIA instance. That instance sits in the same list slot and keeps the same id,
      // and reloading the list keeps the type.
      Assert.True(channel.SetPropertyValue(() => channel.CommWay, CICSDrvChannel.ECommWay_t.TCP_TIA));
      Assert.True(drv.GetChannelByNameAndCreateCommWaySpecInstance(channel.Name, ref channel));
      Assert.IsType<CS7AChannel_TIA>(channel);
      Assert.Same(channel, drv.ChannelList[0]);
      Assert.Equal(id, channel.DrvObjectID);
      Assert.True(drv.GetChannelList());
      Assert.IsType<CS7AChannel_TIA>(drv.ChannelList[0]);
    }

    [Fact]
    public void DriverOptions_AreWrittenAndReadBackAndCheckedByTheDriver()
    {
      // Naming the option writes only that option. The local value is then zeroed, so the read
      // proves the round trip.
      drv.DataBlockGapMax = 12;
      Assert.True(drv.SetOptionValues("DataBlockGapMax"), drv.LastErrorString);
      drv.DataBlockGapMax = 0;
      Assert.True(drv.GetOptionValues());
      Assert.Equal((short)12, drv.DataBlockGapMax);

      // 5000 is refused with DISP_E_OVERFLOW, and the driver still holds 12.
      drv.DataBlockGapMax = 5000;
      Assert.False(drv.SetOptionValues());
      Assert.Equal(CS7ADrvServer.DISP_E_OVERFLOW, drv.Last_COM_HResult);
      Assert.True(drv.GetOptionValues("DataBlockGapMax"));
      Assert.Equal((short)12, drv.DataBlockGapMax);
    }

    /// <summary>
    /// Records each notification as "operation:objectName".
    /// </summary>
    private class CPropertyChangeSink : IPropertyChangeSink
    {
      public readonly System.Collections.Generic.List<string> Changes = new System.Collections.Generic.List<string>();
      public void PropertyChanged(uint operation, string objectName) { Changes.Add(operation + ":" + objectName); }
    }

    [Fact]
    public void Symbols_AreAddedWithAddressesTheDriverChecks_AndTheChangeIsNotified()
    {
      CPropertyChangeSink changes = new CPropertyChangeSink();
      uint cookie = 0;
      // The sink is connected before the symbol changes, so it receives the notification checked
      // further down.
      Assert.True(drv.ConnectToPropertyChangeSink(changes, ref cookie));

      CICSDrvDevice device = Plc1;
      uint handle = 0;
      Assert.True(device.AddSymbol("Temperature", 0, 0, ref handle));
      // Adding the same symbol name a second time fails.
      Assert.False(device.AddSymbol("Temperature", 0, 0, ref handle));
      Assert.Contains("already in use", device.LastErrorString);

      // The symbol object is built from nothing but the handle that AddSymbol returned.
      CICSDrvSymbol symbol = new CICSDrvSymbol { Handle = (int)handle };
      // DB10 has no data at index 99, so that address is refused. Index 4 is accepted and, once
      // read back, gives DB10's handle, engineering unit A, and index 4.
      Assert.False(symbol.ValidatePropertyValue(true, () => symbol.FullAddress, "PLC1:DB10,99"));
      Assert.Contains("no data block", symbol.LastErrorString);
      Assert.True(symbol.ValidatePropertyValue(true, () => symbol.FullAddress, "PLC1:DB10,4"), symbol.LastErrorString);
      Assert.True(symbol.GetPropertyValues("Configuration"));
      Assert.Equal((uint)Db10.Handle, symbol.DriverObjectHandle);
      Assert.Equal(EEguType.egu_A, symbol.EguType);
      Assert.Equal(4u, symbol.Index);

      // the service finds the property behind each signal conditioning node by the node's field name
      System.Collections.Generic.List<string> props = null, browseNames = null, fields = null;
      System.Collections.Generic.List<Type> types = null;
      System.Collections.Generic.List<bool> mandatory = null, isPublic = null;
      Assert.True(symbol.GetPropertiesOfOpcUaCategory("SigCond", ref props, ref browseNames, ref fields, ref types, ref mandatory, ref isPublic));
      // Matches fields to properties by position: the index of a field name in fields selects the
      // property in props. For example, "RawMin" yields "HwoParam1".
      Assert.Equal(new[] { "EGUMin", "EGUMax", "HwoParam1", "HwoParam2" }, new[] { "EGU_Min", "EGU_Max", "RawMin", "RawMax" }.Select(f => props[fields.IndexOf(f)]));

      System.Collections.Generic.List<uint> handles = null;
      System.Collections.Generic.List<string> names = null;
      Assert.True(device.GetPropertyValue(() => device.SymbolStructure), device.LastErrorString);   // the service reads it before it lists the symbols
      Assert.Equal(ESymbolStruct.flat, device.SymbolStructure);
      Assert.True(device.GetSymbols("", false, ref handles, ref names));
      Assert.Equal(new[] { "Temperature" }, names);
      // The expected entry is the numeric change id, followed by ":PLC1".
      Assert.Contains((uint)CICSDrv.EPropertyChangeId_t.ePropertyChangeSymbols + ":PLC1", changes.Changes);

      Assert.True(device.RemoveSymbol(handle));
      Assert.True(device.GetSymbols("", false, ref handles, ref names));
      Assert.Empty(names);
    }

    /// <summary>
    /// Collects every message the driver sends to the viewer.
    /// </summary>
    private class CLogSink : CICSDrvOLEWrapper.CLogViewerSink
    {
      public readonly System.Collections.Generic.List<string> Messages = new System.Collections.Generic.List<string>();
      public override void SendLogMessage(string message) { Messages.Add(message); }
    }

    [Fact]
    public void StartedDriver_CountsPolls_LogsToTheViewerByItsFilter_AndCountersReset()
    {
      CLogSink sink = new CLogSink();
      uint cookie = 0;
      Assert.Equal(0, drv.ConnectToLogViewer(sink, ref cookie));
      // While the filter is set to false, messages prefixed "1;" arrive and none prefixed "0;".
      // After it is set to true, the stop message arrives prefixed "0;".
      sink.SetFilterInfos(false);
      try
      {
        Assert.True(drv.StartDriver());
        Assert.True(drv.IsStarted);
        Assert.Contains(sink.Messages, m => m.StartsWith("1;") && m.EndsWith("Channel 'CH1' is not licensed, it runs in demo mode."));
        Assert.DoesNotContain(sink.Messages, m => m.StartsWith("0;"));

        CICSDrvDataBlockPolled db = Db10;
        Assert.True(db.GetPropertyValues("Statistics"));
        Assert.True(db.MsgReceiveCount > 0);
        Assert.Equal("Good", db.QualityString);
        // Resetting the statistics group brings the receive counter back to 0.
        Assert.True(db.ResetPropertyValues("Statistics"));
        Assert.Equal(0, db.MsgReceiveCount);

        sink.SetFilterInfos(true);
        Assert.True(drv.StopDriver());
        Assert.False(drv.IsStarted);
        Assert.Contains(sink.Messages, m => m.StartsWith("0;") && m.EndsWith("Driver stopped."));
      }
      finally
      {
        // Stopping and disconnecting again here keeps the driver from being left running, or the
        // sink connected, when an assertion fails.
        drv.StopDriver();
        drv.DisconnectFromLogViewer(cookie);
      }
    }

    /// <summary>
    /// Runs once per file format. The description contains a semicolon and quotes, which the save
    /// and reopen must keep intact.
    /// </summary>
    [Theory]
    [InlineData("Saved.S7A")]
    [InlineData("Saved.CSV")]
    public void SaveAs_ThenOpen_KeepsTheConfiguration(string fileName)
    {
      string file = Path.Combine(dataDir, fileName);
      CICSDrvDataBlockPolled db = Db10;
      Assert.True(db.SetPropertyValue(() => db.Description, "saved; \"text\""));
      Assert.True(drv.SaveConfigurationAsOnline(file), drv.LastErrorString);

      // A new configuration empties the channel list, so after reopening the device and data block
      // lists must be loaded again.
      Assert.True(drv.NewConfigurationOnline());
      Assert.Empty(drv.ChannelList);

      Assert.True(drv.OpenConfigurationFile(file), drv.LastErrorString);
      Assert.Equal(file, drv.FullConfigurationFileName);
      Assert.True(drv.ChannelList[0].GetDeviceList());
      Assert.True(Plc1.GetDataBlockList());
      Assert.Equal("saved; \"text\"", Db10.Description);
      Assert.Equal(CICSDrvDataBlock.EMemArea_t.MA_DB, Db10.MemArea);
      Assert.Equal("2000", ((CS7ADevice_TCP_S7)Plc1).PrimaryReplyTimeout);

      // Overwriting the file with text that is not a configuration makes the open fail with
      // E_FAIL.
      File.WriteAllText(file, "no configuration");
      Assert.False(drv.OpenConfigurationFile(file));
      Assert.Equal(CS7ADrvServer.E_FAIL, drv.Last_COM_HResult);
    }

    [Fact]
    public void AddressesNoDataBlockHolds_AreListedAsUnresolvedUntilCleared()
    {
      CICSDrvSymbol symbol = null;
      // The parse fails because PLC1 has no DB99, yet the address is added to the driver's
      // unresolved list.
      Assert.False(NIOAPI.ParseIOAddressAtDrv("PLC1:DB99,0", ref symbol));
      Assert.True(drv.GetPropertyValues("Special"));
      Assert.Contains("PLC1:DB99,0", drv.UnresIOAddressesAsStringList);

      // Writing an object array that wraps an empty string array clears the list.
      Assert.True(drv.ValidatePropertyValue(false, () => drv.UnresIOAddresses, new object[] { new string[] { } }), drv.LastErrorString);
      Assert.True(drv.GetPropertyValues("Special"));
      Assert.Empty(drv.UnresIOAddressesAsStringList);
    }

    [Fact]
    public void ValueChangedInSimulatedMemory_ShowsUpAsChangeEntryThroughNio()
    {
      Assert.True(NIOAPI.NIO.LoadDriverSpecificNioDLL("S7A"));
      CICSDrvSymbol symbol = null;
      Assert.True(NIOAPI.ParseIOAddressAtDrv("PLC1:DB10,4", ref symbol));
      Assert.Equal((uint)Db10.Handle, symbol.DriverObjectHandle);
      // The value 42 passed here comes back as the ipn of the change entry.
      Assert.True(drv.RegisterException(1, CICSDrv.CONST_EXCEPTION_QUEUE_OPCUA, true, symbol.DriverObjectHandle, symbol.ExceptionInfo1, 0, 0, "",
                                        CICSDrv.EFIXBlockTyp_t.AnalogBlock, (IntPtr)42, CICSDrv.EEguTyp_t.egu_A, 1), drv.LastErrorString);

      LBHEX[] entries = new LBHEX[10];
      ushort count;
      // The first fetch returns one entry for the value taken at registration. A second fetch
      // returns none until the value changes.
      NIOAPI.NIO.NIO_fetchOPCUA(ref entries, (ushort)entries.Length, out count);
      Assert.Equal(1, count);   // the first value after registration
      NIOAPI.NIO.NIO_fetchOPCUA(ref entries, (ushort)entries.Length, out count);
      Assert.Equal(0, count);

      Directory.CreateDirectory(Path.Combine(dataDir, "Sim"));
      // Writing DB10,4=12.5 into Sim/PLC1.txt under the data directory changes the value, so the
      // next fetch returns one entry with ipn 42 and cause 2.
      File.WriteAllText(Path.Combine(dataDir, "Sim", "PLC1.txt"), "DB10,4=12.5\n");
      NIOAPI.NIO.NIO_fetchOPCUA(ref entries, (ushort)entries.Length, out count);
      Assert.Equal(1, count);
      Assert.Equal(42, entries[0].ipn);
      Assert.Equal(2, entries[0].cause);

      // Reading the symbol returns 12.5 with error 0.
      Assert.True(NIOAPI.ReadValue(symbol, out ushort error, out object value, out ushort quality, out CICSDrvSymbol newSymbol));
      Assert.Equal(0, error);
      Assert.Equal(12.5, value);
      Assert.Equal(0xC0, quality);
    }
  }
}
