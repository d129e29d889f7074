// Stand-in for the S7A driver process (the COM server that commands the PLCs). It runs in the
// calling process, holds the configuration (channels -> devices -> data blocks -> symbols) with
// its property values, validates values by type and range, opens and saves the configuration file
// (JSON), keeps statistics, options, start/stop state, sends log and change messages to advised
// sinks and keeps a value-change queue. Its PLCs are simulated memory per data block, which a test
// can set (SetMemoryValue) and a try from outside can change through a file per device
// (<DataDir>/Sim/<device>.txt, lines "<Area>[<DB no>],<index>[.<bit>]=<value>", read when the
// driver polls).
// I/O address syntax: "<Device>:<Area>[<DB number>],<index>[.<bit>]", e.g. "PLC1:DB10,4" or
// "PLC1:M,12.3"; it is served by the device's data block of that area that covers the index.
// Licence: no OPC UA licence, channels unlicensed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;

namespace ICSDrvInterfaceLib
{
  public class CS7ADrvServer : IICSDrvServer
  {
    public const int S_OK = 0;
    public const int E_FAIL = unchecked((int)0x80004005);
    public const int E_INVALIDARG = unchecked((int)0x80070057);
    public const int E_HANDLE = unchecked((int)0x80070006);
    public const int DISP_E_TYPEMISMATCH = unchecked((int)0x80020005);
    public const int DISP_E_OVERFLOW = unchecked((int)0x8002000A);
    public const int DISP_E_UNKNOWNNAME = unchecked((int)0x80020006);
    /// <summary>Address of a symbol that is a control tag (no PLC memory).</summary>
    public const string CONTROLTAG_ADDRESS = "CTRL";
    /// <summary>Property-change operation "symbols of an object changed".</summary>
    public const uint PROPERTY_CHANGE_SYMBOLS = 1;

    private static CS7ADrvServer instance;
    /// <summary>One driver per process, as a COM local server has one instance.</summary>
    public static CS7ADrvServer Instance { get { lock (typeof(CS7ADrvServer)) return instance ?? (instance = new CS7ADrvServer()); } }

    public class CDrvObject
    {
      public EDrvObjType Type;
      public string Kind = "";
      public Dictionary<string, object> Props = new Dictionary<string, object>();
      public List<CDrvObject> Children = new List<CDrvObject>();
      [JsonIgnore] public int Handle;
      [JsonIgnore] public CDrvObject Owner;
      [JsonIgnore] public double[] Memory;
      [JsonIgnore] public string Name { get { return Convert.ToString(Props["Name"]); } }
    }

    private class CPropDef
    {
      public EDrvObjType Type; public string Group; public string Name; public object Default; public double Min; public double Max; public bool ReadOnly;
    }

    private static readonly List<CPropDef> propDefs = new List<CPropDef>();
    private static readonly Dictionary<string, int> timeDefaults = new Dictionary<string, int> { { "PrimaryPollTime", 1000 }, { "SecondaryPollTime", 10000 }, { "AccessTime", 255000 } };
    private static void Def(EDrvObjType type, string group, string name, object def, double min = double.MinValue, double max = double.MaxValue, bool readOnly = false)
    {
      propDefs.Add(new CPropDef { Type = type, Group = group, Name = name, Default = def, Min = min, Max = max, ReadOnly = readOnly });
    }

    static CS7ADrvServer()
    {
      const EDrvObjType D = EDrvObjType.Driver, C = EDrvObjType.Channel, V = EDrvObjType.Device, B = EDrvObjType.DataBlock, S = EDrvObjType.Symbol;
      Def(D, "Configuration", "Name", "S7A"); Def(D, "Configuration", "Description", "");
      foreach (string o in new[] { "DriverAutoStart", "NIOSimulation", "SuppressTSCheck", "SuppressFloatCheck", "ShowServerWindow", "ReducedAlarming", "DataBlockAutoCreate" }) Def(D, "Options", o, (short)0, 0, 1);
      Def(D, "Options", "DataBlockGapMax", (short)0, 0, 1000); Def(D, "Options", "DataBlockScansPerSec", (short)10, 1, 1000);
      Def(D, "Options", "AutoBlockWriteDelay", (short)100, 0, 10000); Def(D, "Options", "AutoBlockWriteTimeout", (short)1000, 0, 30000);
      Def(D, "Options", "WriteQueueLoadWarningLimit", (short)70, 0, 100); Def(D, "Options", "WriteQueueLoadAlarmLimit", (short)90, 0, 100);
      Def(D, "Options", "SharedMemMaxSize", (short)16, 1, 1024); Def(D, "Options", "Language", "English");
      Def(D, "Special", "SigCondList", new[] { "0;None;No signal conditioning;0;1,2,3,4,8,16,32,64,128", "1;LIN;Linear scaling of the raw range to the EGU range;1;1,2,8,16,32", "2;SQRT;Square root scaling to the EGU range;1;1,2,8,16,32" }, readOnly: true);
      Def(D, "Special", "HardwareOptionList", new[] { "0;None;1,2,3,4,8,16,32,64,128", "1;BCD;2,16", "2;S7 string;128" }, readOnly: true);
      Def(D, "Special", "UnresIOAddresses", new string[0]);
      Def(D, "Runtime", "IsStarted", false, readOnly: true); Def(D, "Runtime", "DrvRuntime", "", readOnly: true); Def(D, "Runtime", "RuntimeModeCur", 0, readOnly: true);
      Def(D, "License", "LicenseInfoValid", true, readOnly: true); Def(D, "License", "LicenseForOPCUA", false, readOnly: true);
      Def(D, "License", "LicenseDemoMode", true, readOnly: true); Def(D, "License", "LicenseOptionsStr", "", readOnly: true);
      Def(D, "License", "LicenseInfo", "No licence", readOnly: true);
      foreach (string s in new[] { "TotalWriteRequests", "RefsPoll", "RefsOPC", "RefsNIO", "RefsFIXSAC", "RefsCIMDev", "WriteQueuePoolCurr", "WriteQueueQueueNumCurr" }) Def(D, "Statistics", s, 0);
      foreach (EDrvObjType t in new[] { C, V, B, S }) { Def(t, "Configuration", "Name", ""); Def(t, "Configuration", "Description", ""); }
      foreach (EDrvObjType t in new[] { C, V, B }) Def(t, "Configuration", "EnabledNum", (short)1, 0, 1);
      foreach (EDrvObjType t in new[] { D, C, V }) Def(t, "Configuration", "SymbolStructure", 0, 0, 1);   // symbol owners: 0 flat list, 1 hierarchy
      Def(C, "Configuration", "CommWay", 0, 0, 100); Def(C, "License", "LicensedNum", (short)0, readOnly: true);
      foreach (string s in new[] { "MsgTransmitCount", "MsgReceiveCount", "MsgErrorCount", "MsgTimeoutCount", "MsgRetryCount", "PollOverrunCount" })
        foreach (EDrvObjType t in new[] { D, C, V, B }) Def(t, "Statistics", s, 0);
      Def(V, "OnlineState", "ConnStateNum", 0, readOnly: true); Def(V, "OnlineState", "ConnStateText", "Not connected", readOnly: true);
      Def(V, "Configuration", "PrimaryIPAddr", "127.0.0.1"); Def(V, "Configuration", "PrimaryPortNum", 102, 1, 65535);
      Def(V, "Configuration", "BackupIPAddr", ""); Def(V, "Configuration", "BackupPortNum", 102, 1, 65535);
      Def(V, "Configuration", "Rack", 0, 0, 7); Def(V, "Configuration", "Slot", 2, 0, 31);
      Def(V, "Configuration", "PrimaryReplyTimeout", "1000"); Def(V, "Configuration", "PrimaryRetries", (short)3, 0, 10);
      Def(V, "Configuration", "BackupReplyTimeout", "1000"); Def(V, "Configuration", "BackupRetries", (short)3, 0, 10);
      Def(V, "Configuration", "PrimaryDelay", "0"); Def(V, "Configuration", "BackupDelay", "0");
      Def(V, "Configuration", "BackupEnabledNum", (short)0, 0, 1);
      Def(V, "Configuration", "H_Series", (short)0, 0, 1); Def(V, "Configuration", "H_SeriesASB", (short)0, 0, 1);
      Def(B, "Configuration", "PrimaryPollTime", 1000, 0, 86400000); Def(B, "Configuration", "SecondaryPollTime", 0, 0, 86400000); Def(B, "Configuration", "AccessTime", 0, 0, 255000);
      Def(B, "Configuration", "DeadBand", 0.0, 0, 100); Def(B, "Configuration", "MemArea", 6, 0, 100);
      Def(B, "Configuration", "DBNo", 1, 1, 65535); Def(B, "Configuration", "StartIndex", 0, 0, 65535);
      Def(B, "Configuration", "Length", 10, 1, 65535); Def(B, "Configuration", "DataTypeNum", 2, 0, 0xFFFF);
      Def(B, "Statistics", "ReadTime", ""); Def(B, "Statistics", "PollTimeActual", 0); Def(B, "Statistics", "PollTimeSet", "");
      Def(B, "Statistics", "QualityString", "Bad, out of service"); Def(B, "OnlineState", "LastErrorNum", 0, readOnly: true);
      Def(S, "Configuration", "FullAddress", ""); Def(S, "Configuration", "ArraySize", 1u, 1, 65535);
    }

    private readonly object sync = new object();
    private CDrvObject root;
    private readonly Dictionary<int, CDrvObject> objects = new Dictionary<int, CDrvObject>();
    private int nextHandle = 1;
    private string lastError = "";
    private readonly Dictionary<uint, ILogViewerSink> logSinks = new Dictionary<uint, ILogViewerSink>();
    private readonly Dictionary<uint, IPropertyChangeSink> propSinks = new Dictionary<uint, IPropertyChangeSink>();
    private uint nextCookie = 1;
    private readonly List<Tuple<CDrvObject, int, int>> addresses = new List<Tuple<CDrvObject, int, int>>();   // data block, index, bit (-1: none)
    private readonly Dictionary<int, List<long>> registrations = new Dictionary<int, List<long>>();
    private readonly Dictionary<int, object> lastValues = new Dictionary<int, object>();
    private readonly Queue<Tuple<long, ushort>> exceptionQueue = new Queue<Tuple<long, ushort>>();
    private readonly Dictionary<string, DateTime> simFileTimes = new Dictionary<string, DateTime>();
    private System.Threading.Timer pollTimer;

    /// <summary>
    /// Folder of the simulated PLC files and of the last configuration's name: S7A_DRV_DIR, else
    /// the common application data folder (S7A/Driver), else the user's one where that can't be made.
    /// </summary>
    public static string DataDir
    {
      get
      {
        string dir = Environment.GetEnvironmentVariable("S7A_DRV_DIR");
        if (!string.IsNullOrEmpty(dir)) return dir;
        dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "S7A", "Driver");
        try { Directory.CreateDirectory(dir); return dir; }
        catch (Exception) { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "S7A", "Driver"); }
      }
    }

    public string CurrentConfigFile { get; private set; } = "";

    public CS7ADrvServer()
    {
      NewConfigurationInt();
      try
      {
        string last = Path.Combine(DataDir, "LastConfig.txt");
        if (File.Exists(last) && File.Exists(File.ReadAllText(last).Trim())) OpenConfiguration(File.ReadAllText(last).Trim());
      }
      catch (Exception) { }
    }

    public string LastErrorText { get { return lastError; } }

    private int Fail(int hr, string text) { lastError = text; return hr; }
    /// <summary>
    /// After Exit a call here still does its work, and only its result turns into
    /// RPC_S_SERVER_UNAVAILABLE; calls that fail earlier answer their own error. A COM proxy of an
    /// ended server process runs nothing and answers an RPC error.
    /// </summary>
    private int Ok() { lastError = ""; return exited ? Fail(RPC_S_SERVER_UNAVAILABLE, "The driver process has ended!") : S_OK; }

    public const int RPC_S_SERVER_UNAVAILABLE = unchecked((int)0x800706BA);
    private volatile bool exited;

    /// <summary>
    /// The driver process ends (it crashed or was stopped from outside): like a COM proxy of an
    /// ended server this object then answers RPC_S_SERVER_UNAVAILABLE; Instance starts a new driver.
    /// </summary>
    public void Exit()
    {
      lock (typeof(CS7ADrvServer)) { exited = true; if (instance == this) instance = null; }
      lock (sync) { pollTimer?.Dispose(); pollTimer = null; }
    }

    private CDrvObject NewObject(EDrvObjType type, string kind, CDrvObject owner)
    {
      CDrvObject obj = new CDrvObject { Type = type, Kind = kind ?? "", Owner = owner };
      foreach (CPropDef def in propDefs.Where(d => d.Type == type)) obj.Props[def.Name] = def.Default;
      TiaProps(obj);
      Register(obj);
      return obj;
    }

    /// <summary>A TIA channel's object: its symbols are held by full path ("Motor.Axis[1].Pos").</summary>
    private static bool OfTiaChannel(CDrvObject obj)
    {
      while (obj != null && obj.Type != EDrvObjType.Channel) obj = obj.Owner;
      return obj != null && Convert.ToInt32(obj.Props["CommWay"]) == 3;   // ECommWay_t.TCP_TIA
    }

    /// <summary>
    /// A TIA channel's objects: a device has its TIA address settings, a data block shows its
    /// device's symbols as a hierarchy, loaded at once.
    /// </summary>
    private static void TiaProps(CDrvObject obj)
    {
      if (!OfTiaChannel(obj)) return;
      if (obj.Type == EDrvObjType.Device)
        foreach (string name in new[] { "PrimarySrcIPAddr", "BackupSrcIPAddr", "TCPTIASymbolFilterExpr", "TCPTIAPLCNameOffline" })
          if (!obj.Props.ContainsKey(name)) obj.Props[name] = "";
      if (obj.Type != EDrvObjType.DataBlock) return;
      obj.Props["SymbolStructure"] = 1;
      obj.Props["SymbolsInitialized"] = true;
    }

    private void Register(CDrvObject obj)
    {
      obj.Handle = nextHandle++;
      objects[obj.Handle] = obj;
      if (obj.Type == EDrvObjType.DataBlock) obj.Memory = new double[Math.Max(1, Convert.ToInt32(obj.Props["Length"]))];
    }

    private void NewConfigurationInt()
    {
      objects.Clear(); addresses.Clear(); registrations.Clear(); lastValues.Clear(); exceptionQueue.Clear();
      root = NewObject(EDrvObjType.Driver, "S7A", null);
      CurrentConfigFile = "";
    }

    private bool TryGet(int handle, out CDrvObject obj)
    {
      if (!objects.TryGetValue(handle, out obj)) { Fail(E_HANDLE, string.Format("Invalid object handle {0}!", handle)); return false; }
      return true;
    }

    private static EDrvObjType ChildType(EDrvObjType t) { return t == EDrvObjType.DataBlock ? EDrvObjType.Symbol : t + 1; }

    private IEnumerable<CDrvObject> All(EDrvObjType type) { return objects.Values.Where(o => o.Type == type); }

    public int GetObjectList(int ownerHandle, EDrvObjType listType, out int[] handles, out string[] names, out string[] kinds)
    {
      lock (sync)
      {
        handles = new int[0]; names = new string[0]; kinds = new string[0];
        CDrvObject owner = root;
        if (ownerHandle != 0 && !TryGet(ownerHandle, out owner)) return E_HANDLE;
        if (listType == EDrvObjType.Symbol && owner.Type == EDrvObjType.DataBlock) owner = owner.Owner;   // a data block shows its device's symbols
        List<CDrvObject> list = owner.Children.Where(o => o.Type == listType).ToList();
        handles = list.Select(o => o.Handle).ToArray(); names = list.Select(o => o.Name).ToArray(); kinds = list.Select(o => o.Kind).ToArray();
        return Ok();
      }
    }

    private static IEnumerable<CDrvObject> Descendants(CDrvObject obj)
    {
      foreach (CDrvObject c in obj.Children) { yield return c; foreach (CDrvObject d in Descendants(c)) yield return d; }
    }

    public int GetObjectInfo(int handle, out EDrvObjType type, out string kind, out string name, out int ownerHandle)
    {
      lock (sync)
      {
        type = EDrvObjType.Driver; kind = ""; name = ""; ownerHandle = 0;
        CDrvObject obj = root;
        if (handle != 0 && !TryGet(handle, out obj)) return E_HANDLE;
        type = obj.Type; kind = obj.Kind; name = obj.Name; ownerHandle = obj.Owner == null ? 0 : obj.Owner.Handle;
        return Ok();
      }
    }

    public int GetPropertyValues(int handle, string group, out string[] names, out object[] values)
    {
      lock (sync)
      {
        names = new string[0]; values = new object[0];
        CDrvObject obj = root;
        if (handle != 0 && !TryGet(handle, out obj)) return E_HANDLE;
        if (obj.Type == EDrvObjType.DataBlock && group == "AccessTimers") return AccessTimers(obj, out names, out values);
        if (obj.Type == EDrvObjType.Symbol && group == "Runtime") return SymbolRuntime(obj, out names, out values);
        List<string> list = obj.Props.Keys.Where(n => GroupOf(obj.Type, n) == group).ToList();
        names = list.ToArray(); values = list.Select(n => obj.Props[n]).ToArray();
        return Ok();
      }
    }

    /// <summary>
    /// Per byte of a data block: the access timer (seconds; only bytes a client has registered are
    /// accessed), the poll mode (1 primary rate, 2 secondary rate for bytes not accessed when a
    /// secondary rate is set) and the quality word (0xC0 good, 0x08 not connected).
    /// </summary>
    private int AccessTimers(CDrvObject block, out string[] names, out object[] values)
    {
      int n = Convert.ToInt32(block.Props["Length"]);
      bool[] accessed = new bool[n];
      foreach (int id in registrations.Where(r => r.Value.Count > 0).Select(r => r.Key))
        if (addresses[id].Item1 == block && addresses[id].Item2 < n) accessed[addresses[id].Item2] = true;
      byte seconds = (byte)Math.Max(1, Math.Min(255, Convert.ToInt32(block.Props["AccessTime"]) / 1000));
      bool secondary = Convert.ToInt32(block.Props["SecondaryPollTime"]) > 0;
      ushort quality = (ushort)(Convert.ToString(block.Props["QualityString"]) == "Good" ? 0xC0 : 0x08);
      names = new[] { "AccessTimers", "PollModes", "QualityWords" };
      values = new object[] { accessed.Select(a => a ? seconds : (byte)0).ToArray(), accessed.Select(a => !a && secondary ? 2 : 1).ToArray(), Enumerable.Repeat(quality, n).ToArray() };
      return Ok();
    }

    /// <summary>A symbol's value at its address and its quality (192 good while its data block is read).</summary>
    private int SymbolRuntime(CDrvObject symbol, out string[] names, out object[] values)
    {
      int db, index, bit, type, id;
      object address;
      symbol.Props.TryGetValue("FullAddress", out address);
      bool valid = ParseAddress(Convert.ToString(address), out db, out index, out bit, out type, out id) == S_OK;
      bool good = valid && Convert.ToString(addresses[id].Item1.Props["QualityString"]) == "Good";
      names = new[] { "CurrentValue", "DataQuality" };
      values = new object[] { valid ? ValueOf(addresses[id]) : null, (ushort)(good ? 192 : 0) };
      return Ok();
    }

    private static string GroupOf(EDrvObjType type, string name)
    {
      CPropDef def = propDefs.FirstOrDefault(d => d.Type == type && d.Name == name);
      return def != null ? def.Group : "Configuration";
    }

    public int GetPropertyValue(int handle, string propertyName, out object value)
    {
      lock (sync)
      {
        value = null;
        CDrvObject obj = root;
        if (handle != 0 && !TryGet(handle, out obj)) return E_HANDLE;
        if (obj == root && propertyName == "ConfigFileName") { value = CurrentConfigFile; return Ok(); }
        if (obj.Type == EDrvObjType.Symbol && propertyName == "Address") propertyName = "FullAddress";   // as SetPropertyValue takes it
        if (obj.Type == EDrvObjType.DataBlock && (propertyName == "StartAddress" || propertyName == "EndAddress"))
        {
          int start = Convert.ToInt32(obj.Props["StartIndex"]);
          value = BlockAddress(obj, propertyName == "StartAddress" ? start : start + obj.Memory.Length - 1);
          return Ok();
        }
        if (!obj.Props.TryGetValue(propertyName, out value)) return Fail(DISP_E_UNKNOWNNAME, string.Format("Object '{0}' has no property '{1}'!", obj.Name, propertyName));
        return Ok();
      }
    }

    /// <summary>Checks a value by the type of the property and its range; answers the converted value.</summary>
    private int Validate(CDrvObject obj, string name, object value, out object converted)
    {
      converted = value;
      CPropDef def = propDefs.FirstOrDefault(d => d.Type == obj.Type && d.Name == name);
      if (def != null && def.ReadOnly) return Fail(E_INVALIDARG, string.Format("Property '{0}' is read-only!", name));
      object current;
      obj.Props.TryGetValue(name, out current);
      Type type = def != null ? def.Default.GetType() : current?.GetType();
      try
      {
        if (type == typeof(string[]) && value is System.Collections.IEnumerable && !(value is string))
          converted = Flatten((System.Collections.IEnumerable)value).ToArray();
        else if (type != null && value != null && type != typeof(string) && !type.IsInstanceOfType(value))
          converted = Convert.ChangeType(value is string && type == typeof(bool) ? ((string)value).Trim() : value, type, CultureInfo.InvariantCulture);
        else if (type == typeof(string)) converted = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
      }
      catch (Exception)
      {
        return Fail(DISP_E_TYPEMISMATCH, string.Format("Value '{0}' is no valid {1} for property '{2}'!", value, type.Name, name));
      }
      if (def != null && converted is IConvertible && !(converted is string) && !(converted is bool))
      {
        double d = Convert.ToDouble(converted, CultureInfo.InvariantCulture);
        if (d < def.Min || d > def.Max)
          return Fail(DISP_E_OVERFLOW, string.Format("Value {0} of property '{1}' is out of range [{2} .. {3}]!", converted, name, def.Min, def.Max));
      }
      if (name == "Name")
      {
        string n = (string)converted;
        if (n.Trim().Length == 0 || n.IndexOfAny(new[] { ':', ' ', ';', ',' }) >= 0 || (n.IndexOf('.') >= 0 && !(obj.Type == EDrvObjType.Symbol && OfTiaChannel(obj))))
          return Fail(E_INVALIDARG, string.Format("'{0}' is no valid name!", n));
        if (obj.Type != EDrvObjType.Driver && All(obj.Type).Any(o => o != obj && string.Equals(o.Name, n, StringComparison.OrdinalIgnoreCase)))
          return Fail(E_INVALIDARG, string.Format("The name '{0}' is already in use!", n));
      }
      if (obj.Type == EDrvObjType.Symbol && name == "FullAddress" && (string)converted == ":") converted = "";   // device and address both empty: no address, as a new symbol's
      if (obj.Type == EDrvObjType.Symbol && name == "FullAddress" && ((string)converted).Length > 0 && (string)converted != CONTROLTAG_ADDRESS)
      {
        int db, index, bit, dataType, id;
        int hr = ParseAddress((string)converted, out db, out index, out bit, out dataType, out id);
        if (hr != S_OK) return hr;
      }
      if (name.EndsWith("IPAddr") && ((string)converted).Length > 0)
      {
        IPAddress ip;
        if (!IPAddress.TryParse((string)converted, out ip) || ((string)converted).Split('.').Length != 4)
          return Fail(E_INVALIDARG, string.Format("'{0}' is no valid IP address!", converted));
      }
      return Ok();
    }

    private static IEnumerable<string> Flatten(System.Collections.IEnumerable items)
    {
      foreach (object item in items)
        if (item is System.Collections.IEnumerable && !(item is string)) { foreach (string s in Flatten((System.Collections.IEnumerable)item)) yield return s; }
        else yield return Convert.ToString(item, CultureInfo.InvariantCulture);
    }

    public int SetPropertyValue(int handle, string propertyName, object value)
    {
      ILogViewerSink[] sinks;
      string objectName, text;
      lock (sync)
      {
        CDrvObject obj = root;
        if (handle != 0 && !TryGet(handle, out obj)) return E_HANDLE;
        if (obj.Type == EDrvObjType.Symbol && propertyName == "Address") propertyName = "FullAddress";   // the symbol's one I/O address
        string time = propertyName.EndsWith("Disabled") ? propertyName.Substring(0, propertyName.Length - "Disabled".Length) : "";
        if (obj.Type == EDrvObjType.DataBlock && timeDefaults.ContainsKey(time))
        {
          // A rate or access time switched off is 0; switched on from 0 it takes its default.
          propertyName = time;
          value = Convert.ToBoolean(value) ? 0 : Convert.ToInt32(obj.Props[time]) != 0 ? obj.Props[time] : timeDefaults[time];
        }
        if (obj.Type == EDrvObjType.DataBlock && propertyName == "StartAddress")
        {
          // The start as address text of the block's own device, memory area and DB number sets its start index.
          string address = Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
          int start;
          if (!int.TryParse(address.Substring(address.LastIndexOf(',') + 1), NumberStyles.None, CultureInfo.InvariantCulture, out start)
              || !string.Equals(BlockAddress(obj, start), address, StringComparison.OrdinalIgnoreCase))
            return Fail(E_INVALIDARG, string.Format("'{0}' is no start address of data block '{1}'!", address, obj.Name));
          if (start + obj.Memory.Length - 1 > 65535)
            return Fail(DISP_E_OVERFLOW, string.Format("Data block '{0}' starting at {1} would end at {2}, past 65535!", obj.Name, start, start + obj.Memory.Length - 1));
          propertyName = "StartIndex";
          value = start;
        }
        object converted;
        int hr = Validate(obj, propertyName, value, out converted);
        if (hr != S_OK) return hr;
        obj.Props[propertyName] = converted;
        if (obj.Type == EDrvObjType.Channel && propertyName == "CommWay") obj.Kind = Convert.ToString(converted, CultureInfo.InvariantCulture);
        if (obj.Type == EDrvObjType.DataBlock && propertyName == "Length") Array.Resize(ref obj.Memory, Math.Max(1, Convert.ToInt32(converted)));
        if (obj.Type == EDrvObjType.Symbol && propertyName == "FullAddress") SetAddressInfo(obj);
        sinks = logSinks.Values.ToArray();
        objectName = obj.Name; text = Convert.ToString(converted, CultureInfo.InvariantCulture);
        if (obj.Type == EDrvObjType.Symbol) NotifyPropertyChange(PROPERTY_CHANGE_SYMBOLS, obj.Owner.Name);
      }
      Callback(() => { foreach (ILogViewerSink sink in sinks) sink.SendPropValueChangedMessage(objectName, propertyName, text); });
      return Ok();
    }

    /// <summary>A symbol's address as the driver parses it: data block, area, DB, index, bit, data and EGU type.</summary>
    private void SetAddressInfo(CDrvObject symbol)
    {
      int db, index, bit, type, id;
      if (ParseAddress(Convert.ToString(symbol.Props["FullAddress"]), out db, out index, out bit, out type, out id) != S_OK) { symbol.Props["IsValid"] = false; lastError = ""; return; }
      CDrvObject block = objects[db];
      symbol.Props["IsValid"] = true;
      symbol.Props["DriverObjectHandle"] = (uint)db;
      symbol.Props["DriverObjectType"] = (int)EDrvObjType.DataBlock;
      symbol.Props["DeviceHandle"] = (uint)block.Owner.Handle;
      symbol.Props["DataBlockName"] = block.Name;
      symbol.Props["MemArea"] = Convert.ToInt32(block.Props["MemArea"]);
      symbol.Props["DBNo"] = Convert.ToUInt32(block.Props["DBNo"]);
      symbol.Props["Index"] = (uint)index;
      symbol.Props["BitNo"] = (uint)Math.Max(bit, 0);
      // The address carries no type: a symbol keeps its type unless the address turns from bit to byte or back.
      object dataType;
      if (!symbol.Props.TryGetValue("DataType", out dataType) || (Convert.ToInt32(dataType) == 4) != (bit >= 0))
      {
        symbol.Props["DataType"] = bit >= 0 ? 4 : 0x40;      // bit, else real
        symbol.Props["EguType"] = bit >= 0 ? 2 : 1;          // digital, else analog
      }
    }

    public int ResetPropertyValues(int handle, string group)
    {
      lock (sync)
      {
        CDrvObject obj = root;
        if (handle != 0 && !TryGet(handle, out obj)) return E_HANDLE;
        foreach (CPropDef def in propDefs.Where(d => d.Type == obj.Type && d.Group == group)) obj.Props[def.Name] = def.Default;
        return Ok();
      }
    }

    private string UniqueName(EDrvObjType type, string baseName)
    {
      string name = baseName; int i = 1;
      while (All(type).Any(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase))) name = baseName + "_" + i++;
      return name;
    }

    private static readonly Dictionary<EDrvObjType, string> listNames = new Dictionary<EDrvObjType, string>
    { { EDrvObjType.Channel, "Channels" }, { EDrvObjType.Device, "Devices" }, { EDrvObjType.DataBlock, "DataBlocks" }, { EDrvObjType.Symbol, "Symbols" } };

    /// <summary>position: 0 top, 1 bottom, 2 above refHandle, 3 below refHandle.</summary>
    public int AddObject(int ownerHandle, EDrvObjType type, string kind, int position, int refHandle, out int newHandle)
    {
      newHandle = 0;
      CDrvObject obj, owner = root;
      lock (sync)
      {
        if (ownerHandle != 0 && !TryGet(ownerHandle, out owner)) return E_HANDLE;
        bool symbolOwner = type == EDrvObjType.Symbol && owner.Type != EDrvObjType.DataBlock && owner.Type != EDrvObjType.Symbol;
        if (ChildType(owner.Type) != type && !symbolOwner) return Fail(E_INVALIDARG, string.Format("A {0} can't hold a {1}!", owner.Type, type));
        if (string.IsNullOrEmpty(kind) && owner.Type != EDrvObjType.Driver) kind = owner.Kind;
        obj = NewObject(type, kind, owner);
        obj.Props["Name"] = UniqueName(type, type == EDrvObjType.Symbol ? "Symbol" : type.ToString());
        int commWay;
        if (type == EDrvObjType.Channel) obj.Props["CommWay"] = int.TryParse(kind, out commWay) ? commWay : 0;
        Insert(owner, obj, position, refHandle);
        newHandle = obj.Handle;
      }
      NotifyListChanged(owner, obj, 0);
      return Ok();
    }

    private void Insert(CDrvObject owner, CDrvObject obj, int position, int refHandle)
    {
      int refIndex = owner.Children.FindIndex(o => o.Handle == refHandle);
      int index = position == 0 ? 0 : position == 2 && refIndex >= 0 ? refIndex : position == 3 && refIndex >= 0 ? refIndex + 1 : owner.Children.Count;
      owner.Children.Insert(index, obj);
    }

    public int RemoveObject(int handle)
    {
      CDrvObject obj;
      lock (sync)
      {
        if (!TryGet(handle, out obj)) return E_HANDLE;
        if (obj.Type == EDrvObjType.Driver) return Fail(E_INVALIDARG, "The driver object can't be removed!");
        obj.Owner.Children.Remove(obj);
        foreach (CDrvObject o in new[] { obj }.Concat(Descendants(obj))) objects.Remove(o.Handle);
      }
      NotifyListChanged(obj.Owner, obj, 1);
      return Ok();
    }

    public int DuplicateObject(int handle, bool withChildren, out int newHandle)
    {
      newHandle = 0;
      CDrvObject obj, copy;
      lock (sync)
      {
        if (!TryGet(handle, out obj)) return E_HANDLE;
        if (obj.Type == EDrvObjType.Driver) return Fail(E_INVALIDARG, "The driver object can't be duplicated!");
        copy = Copy(obj, obj.Owner, withChildren);
        obj.Owner.Children.Insert(obj.Owner.Children.IndexOf(obj) + 1, copy);
        newHandle = copy.Handle;
      }
      NotifyListChanged(obj.Owner, copy, 0);
      return Ok();
    }

    private CDrvObject Copy(CDrvObject obj, CDrvObject owner, bool withChildren)
    {
      CDrvObject copy = new CDrvObject { Type = obj.Type, Kind = obj.Kind, Owner = owner, Props = new Dictionary<string, object>(obj.Props) };
      copy.Props["Name"] = UniqueName(obj.Type, obj.Name);
      Register(copy);
      if (withChildren) foreach (CDrvObject c in obj.Children) copy.Children.Add(Copy(c, copy, true));
      return copy;
    }

    /// <summary>Puts the owner's children of a type in the order of the given names; others follow in their order.</summary>
    public int SortObjects(int ownerHandle, EDrvObjType listType, string[] orderedNames)
    {
      CDrvObject owner = root;
      lock (sync)
      {
        if (ownerHandle != 0 && !TryGet(ownerHandle, out owner)) return E_HANDLE;
        List<string> order = (orderedNames ?? new string[0]).ToList();
        List<CDrvObject> sorted = owner.Children.Where(o => o.Type == listType).OrderBy(o => order.IndexOf(o.Name) < 0 ? int.MaxValue : order.IndexOf(o.Name)).ToList();
        owner.Children.RemoveAll(o => o.Type == listType);
        owner.Children.AddRange(sorted);
      }
      NotifyListChanged(owner, null, 2);
      return Ok();
    }

    public int MoveObject(int handle, bool insertBefore, int targetHandle)
    {
      CDrvObject obj, target;
      lock (sync)
      {
        if (!TryGet(handle, out obj) || !TryGet(targetHandle, out target)) return E_HANDLE;
        if (obj.Owner != target.Owner || obj == target) return Fail(E_INVALIDARG, "An object moves only within its own list!");
        obj.Owner.Children.Remove(obj);
        obj.Owner.Children.Insert(obj.Owner.Children.IndexOf(target) + (insertBefore ? 0 : 1), obj);
      }
      NotifyListChanged(obj.Owner, null, 2);
      return Ok();
    }

    public int NewConfiguration()
    {
      lock (sync) { NewConfigurationInt(); }
      Log("New configuration created.");
      return Ok();
    }

    public int OpenConfiguration(string fileName)
    {
      try
      {
        CDrvObject loaded = IsCsv(fileName) ? ReadCsv(fileName) : JsonConvert.DeserializeObject<CDrvObject>(File.ReadAllText(fileName));
        if (loaded == null || loaded.Type != EDrvObjType.Driver) return Fail(E_FAIL, string.Format("'{0}' is no S7A configuration file!", fileName));
        lock (sync)
        {
          NewConfigurationInt();
          foreach (var p in loaded.Props) root.Props[p.Key] = p.Value;
          Normalize(root);
          foreach (CDrvObject c in loaded.Children) Attach(c, root);
          root.Children.AddRange(loaded.Children);
          foreach (CDrvObject symbol in All(EDrvObjType.Symbol).ToList()) SetAddressInfo(symbol);   // with all data blocks known
          CurrentConfigFile = Path.GetFullPath(fileName);
        }
        RememberConfig();
        Log(string.Format("Configuration '{0}' opened.", fileName));
        return Ok();
      }
      catch (Exception ex)
      {
        Log(string.Format("Open of '{0}' failed: {1}", fileName, ex.Message), LOG_ERROR);
        return Fail(E_FAIL, string.Format("Open of '{0}' failed: {1}", fileName, ex.Message));
      }
    }

    /// <summary>JSON gives long/double for numbers: set each known property back to its own type.</summary>
    private static void Normalize(CDrvObject obj)
    {
      foreach (CPropDef def in propDefs.Where(d => d.Type == obj.Type))
      {
        object v;
        if (!obj.Props.TryGetValue(def.Name, out v)) obj.Props[def.Name] = def.Default;
        else try { obj.Props[def.Name] = Convert.ChangeType(v, def.Default.GetType(), CultureInfo.InvariantCulture); } catch (Exception) { obj.Props[def.Name] = def.Default; }
      }
      foreach (string key in obj.Props.Keys.ToList()) if (obj.Props[key] is long l && l >= int.MinValue && l <= int.MaxValue) obj.Props[key] = (int)l;
    }

    private void Attach(CDrvObject obj, CDrvObject owner)
    {
      obj.Owner = owner;
      Normalize(obj);
      TiaProps(obj);
      if (obj.Type == EDrvObjType.Channel) obj.Kind = Convert.ToString(obj.Props["CommWay"], CultureInfo.InvariantCulture);
      Register(obj);
      foreach (CDrvObject c in obj.Children) Attach(c, obj);
    }

    public int SaveConfiguration(string fileName)
    {
      try
      {
        string text;
        lock (sync) { text = IsCsv(fileName) ? ToCsv() : JsonConvert.SerializeObject(root, Formatting.Indented); }
        File.WriteAllText(fileName, text);
        CurrentConfigFile = Path.GetFullPath(fileName);
        RememberConfig();
        Log(string.Format("Configuration saved to '{0}'.", fileName));
        return Ok();
      }
      catch (Exception ex)
      {
        Log(string.Format("Save to '{0}' failed: {1}", fileName, ex.Message), LOG_ERROR);
        return Fail(E_FAIL, string.Format("Save to '{0}' failed: {1}", fileName, ex.Message));
      }
    }

    #region CSV form of the configuration: one line per object "type;kind;owner line;name=value;..." (values as JSON)
    private static bool IsCsv(string fileName) { return string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase); }

    private string ToCsv()
    {
      List<CDrvObject> list = new[] { root }.Concat(Descendants(root)).ToList();
      return string.Join(Environment.NewLine, list.Select(o =>
        string.Join(";", new[] { ((int)o.Type).ToString(), o.Kind, o.Owner == null ? "-1" : list.IndexOf(o.Owner).ToString() }
          .Concat(o.Props.Select(p => p.Key + "=" + JsonConvert.SerializeObject(p.Value))).Select(CsvField)))) + Environment.NewLine;
    }

    private static string CsvField(string field)
    {
      return field.IndexOfAny(new[] { ';', '"', '\r', '\n' }) < 0 ? field : "\"" + field.Replace("\"", "\"\"") + "\"";
    }

    private static List<string> CsvFields(string line)
    {
      List<string> fields = new List<string>();
      System.Text.StringBuilder field = new System.Text.StringBuilder();
      bool quoted = false;
      for (int i = 0; i < line.Length; i++)
      {
        char c = line[i];
        if (quoted && c == '"' && i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
        else if (c == '"') quoted = !quoted;
        else if (c == ';' && !quoted) { fields.Add(field.ToString()); field.Clear(); }
        else field.Append(c);
      }
      fields.Add(field.ToString());
      return fields;
    }

    private static CDrvObject ReadCsv(string fileName)
    {
      List<CDrvObject> list = new List<CDrvObject>();
      foreach (string line in File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0))
      {
        List<string> f = CsvFields(line);
        CDrvObject obj = new CDrvObject { Type = (EDrvObjType)int.Parse(f[0]), Kind = f[1] };
        foreach (string prop in f.Skip(3))
        {
          int eq = prop.IndexOf('=');
          object value = JsonConvert.DeserializeObject(prop.Substring(eq + 1));
          obj.Props[prop.Substring(0, eq)] = value is Newtonsoft.Json.Linq.JToken ? ((Newtonsoft.Json.Linq.JToken)value).ToObject<string[]>() : value;
        }
        int owner = int.Parse(f[2]);
        if (owner >= 0) list[owner].Children.Add(obj);
        list.Add(obj);
      }
      return list.FirstOrDefault();
    }
    #endregion

    private void RememberConfig()
    {
      try { Directory.CreateDirectory(DataDir); File.WriteAllText(Path.Combine(DataDir, "LastConfig.txt"), CurrentConfigFile); }
      catch (Exception) { }
    }

    public int StartDriver()
    {
      lock (sync)
      {
        root.Props["IsStarted"] = true;
        root.Props["DrvRuntime"] = DateTime.Now.ToString("s");
        if (pollTimer == null) pollTimer = new System.Threading.Timer(_ => { lock (sync) Poll(); }, null, 1000, 1000);
        Poll();
      }
      foreach (CDrvObject c in root.Children.Where(c => c.Type == EDrvObjType.Channel && Convert.ToInt32(c.Props["LicensedNum"]) == 0))
        Log(string.Format("Channel '{0}' is not licensed, it runs in demo mode.", c.Name), LOG_WARNING);
      Log("Driver started.");
      return Ok();
    }

    public int StopDriver()
    {
      lock (sync)
      {
        root.Props["IsStarted"] = false;
        pollTimer?.Dispose(); pollTimer = null;
      }
      Log("Driver stopped.");
      return Ok();
    }

    public int GetOptionValues(out string[] names, out object[] values) { return GetPropertyValues(0, "Options", out names, out values); }

    public int SetOptionValues(string[] names, object[] values)
    {
      for (int i = 0; i < names.Length; i++)
      {
        int hr = SetPropertyValue(0, names[i], values[i]);
        if (hr != S_OK) return hr;
      }
      return Ok();
    }

    #region addresses, simulated memory and the value-change queue

    private static readonly string[] areaNames = { "", "I", "Q", "M", "PI", "PQ", "DB", "T", "C", "OB" };

    /// <summary>The address text "&lt;device&gt;:&lt;area&gt;[&lt;DB number&gt;],&lt;index&gt;" of an element of a data block.</summary>
    private static string BlockAddress(CDrvObject block, int index)
    {
      int area = Convert.ToInt32(block.Props["MemArea"]);
      return string.Format("{0}:{1}{2},{3}", block.Owner.Name, area < areaNames.Length ? areaNames[area] : "", area == 6 ? Convert.ToString(block.Props["DBNo"]) : "", index);
    }

    /// <summary>
    /// Parses "&lt;Device&gt;:&lt;Area&gt;[&lt;DB number&gt;],&lt;index&gt;[.&lt;bit&gt;]": the data block of the device with
    /// that memory area (and DB number) whose range holds the index serves it; index = element of
    /// the block's memory counted from the PLC address 0 of the area.
    /// </summary>
    public int ParseAddress(string address, out int dataBlockHandle, out int index, out int bitNo, out int dataType, out int addressId)
    {
      lock (sync)
      {
        dataBlockHandle = 0; index = 0; bitNo = -1; dataType = 0; addressId = -1;
        System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(address ?? "", @"^([^:]+):([A-Za-z]+)(\d*),(\d+)(?:\.(\d+))?$");
        if (!m.Success) return Fail(E_INVALIDARG, string.Format("Address '{0}': syntax is <device>:<area>[<DB no>],<index>[.<bit>]!", address));
        CDrvObject dev = All(EDrvObjType.Device).FirstOrDefault(o => string.Equals(o.Name, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase));
        if (dev == null) return Fail(E_INVALIDARG, string.Format("Address '{0}': unknown device!", address));
        int area = Array.FindIndex(areaNames, a => a.Length > 0 && string.Equals(a, m.Groups[2].Value, StringComparison.OrdinalIgnoreCase));
        int dbNo = m.Groups[3].Value.Length > 0 ? int.Parse(m.Groups[3].Value) : 0;
        int plcIndex = int.Parse(m.Groups[4].Value);
        if (m.Groups[5].Success) { bitNo = int.Parse(m.Groups[5].Value); if (bitNo > 31) return Fail(E_INVALIDARG, string.Format("Address '{0}': bit out of range!", address)); }
        if (area < 0 || (area == 6) != (dbNo > 0)) return Fail(E_INVALIDARG, string.Format("Address '{0}': unknown memory area!", address));
        CDrvObject db = dev.Children.FirstOrDefault(o => o.Type == EDrvObjType.DataBlock && Convert.ToInt32(o.Props["MemArea"]) == area
            && (area != 6 || Convert.ToInt32(o.Props["DBNo"]) == dbNo)
            && plcIndex >= Convert.ToInt32(o.Props["StartIndex"]) && plcIndex < Convert.ToInt32(o.Props["StartIndex"]) + o.Memory.Length);
        if (db == null) return Fail(E_INVALIDARG, string.Format("Address '{0}': no data block of device '{1}' holds it!", address, dev.Name));
        index = plcIndex - Convert.ToInt32(db.Props["StartIndex"]);
        dataBlockHandle = db.Handle; dataType = Convert.ToInt32(db.Props["DataTypeNum"]);
        int i = index, b = bitNo;
        addressId = addresses.FindIndex(a => a.Item1 == db && a.Item2 == i && a.Item3 == b);
        if (addressId < 0) { addresses.Add(Tuple.Create(db, i, b)); addressId = addresses.Count - 1; }
        index = plcIndex;
        return Ok();
      }
    }

    public int ParseIOAddress(string address, out int dataBlockHandle, out int index, out int bitNo, out int dataType, out int addressId)
    {
      lock (sync)
      {
        int hr = ParseAddress(address, out dataBlockHandle, out index, out bitNo, out dataType, out addressId);
        string[] unresolved = (string[])root.Props["UnresIOAddresses"];
        if (hr != S_OK && !unresolved.Contains(address)) root.Props["UnresIOAddresses"] = unresolved.Concat(new[] { address }).ToArray();
        return hr;
      }
    }

    public int RegisterException(int processId, int queue, bool register, int addressId, long cookie)
    {
      lock (sync)
      {
        if (addressId < 0 || addressId >= addresses.Count) return Fail(E_INVALIDARG, string.Format("Unknown address id {0}!", addressId));
        List<long> cookies;
        if (!registrations.TryGetValue(addressId, out cookies)) registrations[addressId] = cookies = new List<long>();
        if (register) { cookies.Add(cookie); exceptionQueue.Enqueue(Tuple.Create(cookie, (ushort)1)); }
        else cookies.Remove(cookie);
        return Ok();
      }
    }

    public int FetchExceptions(int queue, int maxEntries, out long[] cookies, out ushort[] causes)
    {
      lock (sync)
      {
        Poll();
        List<Tuple<long, ushort>> list = new List<Tuple<long, ushort>>();
        while (list.Count < maxEntries && exceptionQueue.Count > 0) list.Add(exceptionQueue.Dequeue());
        cookies = list.Select(e => e.Item1).ToArray(); causes = list.Select(e => e.Item2).ToArray();
        return Ok();
      }
    }

    public int ReadAddress(int addressId, out object value, out ushort quality)
    {
      lock (sync)
      {
        value = null; quality = 0;   // OPC DA quality bad
        if (addressId < 0 || addressId >= addresses.Count) return Fail(E_INVALIDARG, string.Format("Unknown address id {0}!", addressId));
        Poll();
        value = ValueOf(addresses[addressId]);
        quality = (ushort)(ObjectsRemoved(addresses[addressId].Item1) ? 0x00 : 0xC0);   // good
        return Ok();
      }
    }

    public int WriteAddress(int addressId, object value)
    {
      lock (sync)
      {
        if (addressId < 0 || addressId >= addresses.Count) return Fail(E_INVALIDARG, string.Format("Unknown address id {0}!", addressId));
        SetElement(addresses[addressId], value is bool ? ((bool)value ? 1 : 0) : Convert.ToDouble(value, CultureInfo.InvariantCulture));
        root.Props["TotalWriteRequests"] = Convert.ToInt32(root.Props["TotalWriteRequests"]) + 1;
        return Ok();
      }
    }

    /// <summary>Sets an element of a block's memory, or one bit of it.</summary>
    private static void SetElement(Tuple<CDrvObject, int, int> a, double value)
    {
      if (a.Item3 >= 0)
      {
        long w = (long)a.Item1.Memory[a.Item2];
        value = value != 0 ? w | (1L << a.Item3) : w & ~(1L << a.Item3);
      }
      a.Item1.Memory[a.Item2] = value;
    }

    private bool ObjectsRemoved(CDrvObject db) { return !objects.ContainsKey(db.Handle); }

    private static object ValueOf(Tuple<CDrvObject, int, int> a)
    {
      double d = a.Item1.Memory[a.Item2];
      return a.Item3 >= 0 ? (object)((((long)d) >> a.Item3 & 1) == 1) : d;
    }

    /// <summary>Sets one element of a data block's simulated memory (as the PLC would change it).</summary>
    public void SetMemoryValue(int dataBlockHandle, int index, double value)
    {
      lock (sync)
      {
        CDrvObject db;
        if (TryGet(dataBlockHandle, out db) && index >= 0 && index < db.Memory.Length) db.Memory[index] = value;
      }
    }

    /// <summary>
    /// One poll of the simulated PLCs: reads each device's memory file when it changed, counts the
    /// reads and queues a change entry for every registered address whose value changed.
    /// </summary>
    private void Poll()
    {
      foreach (CDrvObject dev in All(EDrvObjType.Device).ToList())
      {
        string file = Path.Combine(DataDir, "Sim", dev.Name + ".txt");
        if (!File.Exists(file)) continue;
        DateTime time = File.GetLastWriteTimeUtc(file);
        DateTime seen;
        if (simFileTimes.TryGetValue(file, out seen) && seen == time) continue;
        simFileTimes[file] = time;
        try
        {
          foreach (string line in File.ReadAllLines(file))
          {
            string[] kv = line.Split('=');
            int db, index, bit, type, id;
            double value;
            if (kv.Length == 2 && ParseAddress(dev.Name + ":" + kv[0].Trim(), out db, out index, out bit, out type, out id) == S_OK
                && double.TryParse(kv[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
              SetElement(addresses[id], value);
          }
        }
        catch (IOException) { }
      }
      bool started = Convert.ToBoolean(root.Props["IsStarted"]);
      foreach (CDrvObject dev in All(EDrvObjType.Device))
      {
        bool connected = started && Convert.ToInt32(dev.Props["EnabledNum"]) != 0 && Convert.ToInt32(dev.Owner.Props["EnabledNum"]) != 0;
        dev.Props["ConnStateNum"] = connected ? 1 : 0;
        dev.Props["ConnStateText"] = connected ? "Connected (simulated)" : "Not connected";
        if (!connected) continue;
        foreach (CDrvObject db in dev.Children.Where(o => o.Type == EDrvObjType.DataBlock && Convert.ToInt32(o.Props["EnabledNum"]) != 0))
        {
          // one simulated request and reply per poll, counted at the block, its device, channel and the driver
          foreach (CDrvObject o in new[] { db, dev, dev.Owner, root })
            foreach (string counter in new[] { "MsgTransmitCount", "MsgReceiveCount" }) o.Props[counter] = Convert.ToInt32(o.Props[counter]) + 1;
          db.Props["ReadTime"] = DateTime.Now.ToString("HH:mm:ss.fff");
          db.Props["QualityString"] = "Good";
          db.Props["PollTimeActual"] = Convert.ToInt32(db.Props["PrimaryPollTime"]);
          db.Props["PollTimeSet"] = Convert.ToString(db.Props["PrimaryPollTime"], CultureInfo.InvariantCulture);
        }
      }
      foreach (var reg in registrations.Where(r => r.Value.Count > 0))
      {
        object value = ValueOf(addresses[reg.Key]);
        object last;
        if (lastValues.TryGetValue(reg.Key, out last) && Equals(last, value)) continue;
        bool first = last == null;
        lastValues[reg.Key] = value;
        if (!first) foreach (long cookie in reg.Value) exceptionQueue.Enqueue(Tuple.Create(cookie, (ushort)2));
      }
    }
    #endregion

    #region sinks
    public int AdviseLogViewer(ILogViewerSink sink, uint flags, out uint cookie)
    {
      lock (sync) { cookie = nextCookie++; logSinks[cookie] = sink; }
      return Ok();
    }

    public int UnadviseLogViewer(uint cookie)
    {
      lock (sync) { if (!logSinks.Remove(cookie)) return Fail(E_INVALIDARG, string.Format("Unknown cookie {0}!", cookie)); }
      return Ok();
    }

    public int AdvisePropertyChange(IPropertyChangeSink sink, uint flags, out uint cookie)
    {
      lock (sync) { cookie = nextCookie++; propSinks[cookie] = sink; }
      return Ok();
    }

    public int UnadvisePropertyChange(uint cookie)
    {
      lock (sync) { if (!propSinks.Remove(cookie)) return Fail(E_INVALIDARG, string.Format("Unknown cookie {0}!", cookie)); }
      return Ok();
    }

    /// <summary>Log levels (type number in the message) and their filter bits.</summary>
    public const int LOG_INFO = 0, LOG_WARNING = 1, LOG_ERROR = 2, LOG_DEBUG1 = 3;
    private static readonly int[] filterBits = { 0x01, 0x02, 0x04, 0x10 };

    /// <summary>Sends a log message "type;timestamp;text" to every advised log viewer whose filter takes the level.</summary>
    public void Log(string text, int type = LOG_INFO)
    {
      ILogViewerSink[] sinks;
      lock (sync) sinks = logSinks.Values.ToArray();
      string message = string.Format("{0};{1};{2}", type, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"), text);
      foreach (ILogViewerSink sink in sinks)
      {
        int filter;
        sink.GetFilterWord(out filter);
        if ((filter & filterBits[type]) != 0) sink.SendLogMessage(message);
      }
    }

    private void NotifyListChanged(CDrvObject owner, CDrvObject entry, uint action)
    {
      ILogViewerSink[] sinks;
      string prec = "";
      lock (sync)
      {
        sinks = logSinks.Values.ToArray();
        int i = entry == null ? -1 : owner.Children.IndexOf(entry);
        if (i > 0) prec = owner.Children[i - 1].Name;
        if (entry != null && entry.Type == EDrvObjType.Symbol) NotifyPropertyChange(PROPERTY_CHANGE_SYMBOLS, owner.Name);
      }
      string listName = listNames[entry != null ? entry.Type : ChildType(owner.Type)];
      string ownerName = owner.Name, entryName = entry == null ? "" : entry.Name;
      Callback(() => { foreach (ILogViewerSink sink in sinks) sink.SendListChangedMessage(ownerName, listName, entryName, prec, action); });
    }

    private readonly System.Collections.Concurrent.BlockingCollection<Action> callbacks = new System.Collections.Concurrent.BlockingCollection<Action>();
    private System.Threading.Thread callbackThread;

    /// <summary>
    /// The driver runs in a process of its own: its property and list notifications reach the
    /// advised log viewers later, on a thread of their own and in order, not inside the call
    /// that caused them.
    /// </summary>
    private void Callback(Action call)
    {
      lock (callbacks)
      {
        if (callbackThread == null)
        {
          callbackThread = new System.Threading.Thread(() => { foreach (Action a in callbacks.GetConsumingEnumerable()) { try { a(); } catch (Exception) { } } });
          callbackThread.IsBackground = true;
          callbackThread.Start();
        }
      }
      callbacks.Add(call);
    }

    private void NotifyPropertyChange(uint operation, string objectName)
    {
      foreach (IPropertyChangeSink sink in propSinks.Values.ToArray()) sink.PropertyChanged(operation, objectName);
    }
    #endregion
  }
}
