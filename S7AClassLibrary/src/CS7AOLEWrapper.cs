/*
 * Answers the driver wrapper's symbol queries for a TIA device by reading the flat list of symbol
 * objects below a handle from the driver and filtering it by dotted path. Every public call first
 * checks drvServer and then fetches the whole list again through SymbolsOf, so nothing is cached
 * between calls. GetSymbols turns the flat paths into one level of a tree with LevelParts. The
 * other calls match symbols by name or name prefix and read or write the Selected and FixTagName
 * properties one symbol at a time. Results go back through ref arrays or as JSON built by ToJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ICSDrvClassLibrary;
using ICSDrvInterfaceLib;
using Newtonsoft.Json;

namespace S7AClassLibrary
{
  /// <summary>
  /// The S7A driver's own calls on top of the common wrapper: the symbols of a TIA device, their
  /// selection per data block and their iFIX tag names. A symbol is a driver object below a data
  /// block; "Selected" and "FixTagName" are its properties at the driver.
  /// </summary>
  public class CS7AOLEWrapper : CICSDrvOLEWrapper
  {
    private const string PROP_SELECTED = "Selected";
    private const string PROP_FIXTAGNAME = "FixTagName";

    /// <summary>
    /// Pairs each symbol handle with its full path name, or gives null when GetObjectList fails, in
    /// which case callers return Last_COM_HResult.
    /// </summary>
    private List<KeyValuePair<int, string>> SymbolsOf(int handle)
    {
      int[] handles; string[] names; string[] kinds;
      if (Result(drvServer.GetObjectList(handle, EDrvObjType.Symbol, out handles, out names, out kinds)) != 0) return null;
      // Zip stops at the shorter of the two arrays; the kinds array is not used.
      return handles.Zip(names, (h, n) => new KeyValuePair<int, string>(h, n)).ToList();
    }

    private object Prop(int handle, string name)
    {
      object value;
      // A failed read gives null, which callers turn into 0 or an empty string, so a missing
      // property looks like an unselected symbol or an empty name.
      return drvServer.GetPropertyValue(handle, name, out value) == 0 ? value : null;
    }

    /// <summary>
    /// The direct children of level symbolTableLevel ("" the top) of the symbol hierarchy, built
    /// from the symbols' full paths: "Motor.Axis[1].Pos" has the levels "Motor", "Motor.Axis" and
    /// "Motor.Axis[1]" (also named "Motor.Axis.Axis[1]" as the node ids are), an array element keeps
    /// its array's name ("Axis[1]"). A leaf's address is its symbol handle, a branch's the handle of
    /// its first descendant (never a leaf of the same level).
    /// </summary>
    public override int GetSymbols(int handle, int filter, string symbolTableLevel, ref string[] symbolNames, ref byte[] symbolBranchOrLeaf, ref string[] symbolTypes, ref UInt32[] symbolAddresses, ref int[] symbolFlags, ref int[] symbolDBNos, ref int numSymbols)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      // The requested level is split with joinArrays so that both "Motor.Axis[1]" and
      // "Motor.Axis.Axis[1]" give Motor, Axis, Axis[1] and compare equal to a symbol's own parts.
      List<string> level = LevelParts(symbolTableLevel ?? "", true);
      var children = new List<Tuple<string, CS7ADevice_TIA.EBranchOrLeaf_t, int>>();
      foreach (var s in symbols)
      {
        List<string> parts = LevelParts(s.Value, false);
        // The prefix is matched ignoring case. A symbol must be strictly deeper than the level, so
        // the level's own symbol is skipped.
        if (parts.Count <= level.Count || !parts.Take(level.Count).SequenceEqual(level, StringComparer.OrdinalIgnoreCase)) continue;
        var child = Tuple.Create(parts[level.Count], parts.Count == level.Count + 1 ? CS7ADevice_TIA.EBranchOrLeaf_t.LEAF : CS7ADevice_TIA.EBranchOrLeaf_t.BRANCH, s.Key);
        // Duplicates are removed by name and kind with a case-sensitive comparison. A branch
        // therefore keeps the handle of the first descendant in list order, and a leaf and a
        // branch of the same name both appear.
        if (!children.Any(c => c.Item1 == child.Item1 && c.Item2 == child.Item2)) children.Add(child);
      }
      numSymbols = children.Count;
      symbolNames = children.Select(c => c.Item1).ToArray();
      symbolBranchOrLeaf = children.Select(c => (byte)c.Item2).ToArray();
      // Only leaves cost an extra driver call for FullAddress; branches get an empty type.
      symbolTypes = children.Select(c => c.Item2 == CS7ADevice_TIA.EBranchOrLeaf_t.LEAF ? Convert.ToString(Prop(c.Item3, "FullAddress")) : "").ToArray();
      symbolAddresses = children.Select(c => (uint)c.Item3).ToArray();
      symbolFlags = new int[numSymbols];
      symbolDBNos = new int[numSymbols];
      return Result(0);
    }

    /// <summary>The levels of a symbol path: "Motor.Axis[1].Pos" gives Motor, Axis, Axis[1], Pos; joinArrays reads "Axis.Axis[1]" as one array element.</summary>
    private static List<string> LevelParts(string path, bool joinArrays)
    {
      List<string> parts = new List<string>();
      foreach (string part in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
      {
        int bracket = part.IndexOf('[');
        // For "Axis[1]" the array name "Axis" is inserted first, unless joinArrays is set and the
        // previous part already is "Axis".
        if (bracket > 0 && !(joinArrays && parts.Count > 0 && parts[parts.Count - 1] == part.Substring(0, bracket))) parts.Add(part.Substring(0, bracket));
        parts.Add(part);
      }
      return parts;
    }

    /// <summary>The device's symbol set as the JSON stream CS7ADevice_TIA.CTiaSymbols reads.</summary>
    public int GetSymbolSetOfDevice(int handle, ref string jsonSymbolStream)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      jsonSymbolStream = ToJson(handle, symbols);
      return Result(0);
    }

    private string ToJson(int handle, List<KeyValuePair<int, string>> symbols)
    {
      object name = Prop(handle, "Name");
      return JsonConvert.SerializeObject(new
      {
        Name = Convert.ToString(name),
        Symbols = symbols.Select(s => new { Id = s.Key, ParentId = 0, Name = s.Value, Comment = "", Type = Convert.ToString(Prop(s.Key, "FullAddress")), DBNo = 0, Flags = 0, BoL = (int)CS7ADevice_TIA.EBranchOrLeaf_t.LEAF }).ToList(),
      });
    }

    public override int SelectSymbol(int handle, string symbol, bool select, ref string[] parentChildSymbols, ref int numSymbols)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      // Matches the symbol itself and every descendant through the "symbol." prefix, so "Motor"
      // does not match "Motor2.X".
      List<KeyValuePair<int, string>> hit = symbols.Where(s => s.Value == symbol || s.Value.StartsWith(symbol + ".")).ToList();
      // With no match, the call goes to handle -1 with the bool itself rather than a short, and
      // the ref arrays are left as passed.
      if (hit.Count == 0) return Result(drvServer.SetPropertyValue(-1, PROP_SELECTED, select));
      foreach (var s in hit)
      {
        int hr = drvServer.SetPropertyValue(s.Key, PROP_SELECTED, (short)(select ? 1 : 0));
        // The loop stops at the first failure; symbols already written stay changed and the ref
        // arrays are not filled.
        if (hr != 0) return Result(hr);
      }
      parentChildSymbols = hit.Select(s => s.Value).ToArray();
      numSymbols = parentChildSymbols.Length;
      return Result(0);
    }

    public override int GetSymbolSelectState(int handle, string symbol, ref string[] parentChildSymbols, ref int numSymbols)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      // An empty or null symbol selects over all symbols. A symbol counts as selected when its
      // Selected value converts to a nonzero int.
      parentChildSymbols = symbols.Where(s => (string.IsNullOrEmpty(symbol) || s.Value == symbol || s.Value.StartsWith(symbol + ".")) && Convert.ToInt32(Prop(s.Key, PROP_SELECTED) ?? 0) != 0)
                                  .Select(s => s.Value).ToArray();
      numSymbols = parentChildSymbols.Length;
      return Result(0);
    }

    public int GetSelectedSymbolSetOfDataBlock(int handle, string symbol, ref string jsonSymbolStream)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      // This is a plain prefix test without the dot, so "DB1" also takes "DB10.X".
      jsonSymbolStream = ToJson(handle, symbols.Where(s => (string.IsNullOrEmpty(symbol) || s.Value.StartsWith(symbol)) && Convert.ToInt32(Prop(s.Key, PROP_SELECTED) ?? 0) != 0).ToList());
      return Result(0);
    }

    public int GetSymbolFixTagName(int handle, string symbol, ref string[] parentChildSymbols, ref string[] fixTagNames, ref int numSymbols)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      var hit = symbols.Where(s => string.IsNullOrEmpty(symbol) || s.Value == symbol || s.Value.StartsWith(symbol + ".")).ToList();
      parentChildSymbols = hit.Select(s => s.Value).ToArray();
      // A symbol whose FixTagName cannot be read gets an empty string, which keeps this array
      // aligned with parentChildSymbols.
      fixTagNames = hit.Select(s => Convert.ToString(Prop(s.Key, PROP_FIXTAGNAME) ?? "")).ToArray();
      numSymbols = hit.Count;
      return Result(0);
    }

    public int SetSymbolFIXTagName(int handle, string symbol, string fixTagName)
    {
      if (drvServer == null) return NotConnected();
      List<KeyValuePair<int, string>> symbols = SymbolsOf(handle);
      if (symbols == null) return Last_COM_HResult;
      // The name must match exactly; with no match FirstOrDefault gives 0, and the property is
      // then written on handle 0.
      int symbolHandle = symbols.Where(s => s.Value == symbol).Select(s => s.Key).FirstOrDefault();
      return Result(drvServer.SetPropertyValue(symbolHandle, PROP_FIXTAGNAME, fixTagName));
    }
  }
}
