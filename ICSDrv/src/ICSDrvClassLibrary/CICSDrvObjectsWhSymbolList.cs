using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ICSDrvInterfaceLib;

namespace ICSDrvClassLibrary
{
  /// <summary>How an object's symbols are organised: a flat list or a hierarchy (TIA).</summary>
  public enum ESymbolStruct
  {
    flat = 0,
    hier = 1,
  }

  /// <summary>A driver object that owns symbols: the driver, a channel, a device or a data block.</summary>
  public abstract class CICSDrvObjectsWhSymbolList : CICSDrvObjectBase
  {
    public event ObjectListChangedEventHandler ObjectListChanged;

    protected CICSDrvObjectsWhSymbolList(int handle) : base(handle)
    {
    }

    [Category("Configuration")]
    public ESymbolStruct SymbolStructure { get; set; }

    /// <summary>
    /// Handles and names of symbols. Flat list: all symbols below this object whose name starts
    /// with filter (empty: all). Hierarchy (SymbolStructure read before): the direct children of
    /// level filter ("" the top) that are leafs (leafs) or branches (!leafs), by their last-level names.
    /// </summary>
    public bool GetSymbols(string filter, bool leafs, ref List<uint> symbolHandles, ref List<string> symbolNames)
    {
      if (SymbolStructure == ESymbolStruct.hier)
      {
        string[] levelNames = null, types = null; byte[] branchOrLeaf = null; uint[] addresses = null; int[] flags = null, dbNos = null; int count = 0;
        if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetSymbols(handle, 0, filter, ref levelNames, ref branchOrLeaf, ref types, ref addresses, ref flags, ref dbNos, ref count))) return false;
        var children = Enumerable.Range(0, count).Where(i => branchOrLeaf[i] == (leafs ? 0x02 : 0x01)).ToList();   // the driver's codes: 0x01 branch, 0x02 leaf
        symbolHandles = children.Select(i => addresses[i]).ToList();
        symbolNames = children.Select(i => levelNames[i]).ToList();
        return true;
      }
      int[] handles; string[] names; string[] kinds;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetObjectList(handle, EDrvObjType.Symbol, out handles, out names, out kinds))) return false;
      var list = handles.Zip(names, (h, n) => new { h, n }).Where(x => string.IsNullOrEmpty(filter) || x.n.StartsWith(filter, StringComparison.OrdinalIgnoreCase));
      symbolHandles = list.Select(x => (uint)x.h).ToList();
      symbolNames = list.Select(x => x.n).ToList();
      return true;
    }

    /// <summary>Adds a symbol behind linkBackward (or before linkForward, or at the end) at the driver.</summary>
    public bool AddSymbol(string symbolName, uint linkBackward, uint linkForward, ref uint newSymbolHandle)
    {
      int newHandle;
      EAdd_Positions position = linkBackward != 0 ? EAdd_Positions.INSERT_BELOW : linkForward != 0 ? EAdd_Positions.INSERT_ABOVE : EAdd_Positions.BOTTOM;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.AddObject(handle, EDrvObjType.Symbol, null, (int)position, (int)(linkBackward != 0 ? linkBackward : linkForward), out newHandle))) return false;
      if (!string.IsNullOrEmpty(symbolName) && !TakeResult(icsDrvOLEWrapper.SetPropertyValue(newHandle, "Name", symbolName)))
      {
        int hr = lastHResult; string text = lastErrorString;
        icsDrvOLEWrapper.RemoveObject(newHandle);
        lastHResult = hr; lastErrorString = text;
        return false;
      }
      newSymbolHandle = (uint)newHandle;
      if (!string.IsNullOrEmpty(symbolName) || linkBackward != 0 || linkForward != 0) fileSaved = false;   // not the unnamed placeholder an empty symbol table adds
      return true;
    }

    public bool GetSymbolHandleByName(string symbolName, ref uint symbolHandle)
    {
      List<uint> handles = null; List<string> names = null;
      if (!GetSymbols("", false, ref handles, ref names)) return false;
      int index = names.IndexOf(symbolName);
      symbolHandle = index < 0 ? 0 : handles[index];
      return true;
    }

    public bool RemoveSymbol(uint symbolHandle)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.RemoveObject((int)symbolHandle))) return false;
      fileSaved = false;
      return true;
    }

    /// <summary>Tells the listeners that a child list of this object changed.</summary>
    public void OnObjectListChanged(CObjectListChangedEventArgs.EListChangedAction listOperation, uint objectID, uint previousObjectID, uint nextObjectID)
    {
      ObjectListChanged?.Invoke(this, new CObjectListChangedEventArgs(listOperation, objectID, previousObjectID, nextObjectID));
    }
  }
}
