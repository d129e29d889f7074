using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ICSDrvClassLibrary
{
  /// <summary>Base of a driver symbol: signal conditioning, EGU range and hardware option.</summary>
  public abstract class CICSDrvSymbolBase : CICSDrvObjectBase
  {
    /// <summary>Scalar value or array of values.</summary>
    public enum EValueType
    {
      single = 0,
      isArray = 1,
    }

    private uint sigCond;
    private double eguMin;
    private double eguMax;
    private uint hardwareOption;
    private double hwoParam1;
    private double hwoParam2;

    [Category("Configuration")]
    [COpcUaAttribute("SigCond", UaDisplayName = "SignalConditioning", IsOptional = true, IsVariable = false)]
    public UInt32 SigCond
    {
      get { return sigCond; }
      set { sigCond = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("SigCond", UaDisplayName = "EGU_Min", IsOptional = true, IsVariable = false)]
    public double EGUMin
    {
      get { return eguMin; }
      set { eguMin = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("SigCond", UaDisplayName = "EGU_Max", IsOptional = true, IsVariable = false)]
    public double EGUMax
    {
      get { return eguMax; }
      set { eguMax = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("AddressSettings", UaDisplayName = "HardwareOption", IsOptional = true, IsVariable = false)]
    public UInt32 HardwareOption
    {
      get { return hardwareOption; }
      set { hardwareOption = value; }
    }

    /// <summary>False while the symbol's address does not parse.</summary>
    [Category("Internal")]
    public bool IsValid { get; set; } = true;

    /// <summary>Sort position of the symbol in its owner's symbol table.</summary>
    [Category("Configuration")]
    public uint LinkForward { get; set; }

    /// <summary>First parameter of the hardware option; the raw range's minimum of a signal conditioning.</summary>
    [Category("Configuration")]
    [COpcUaAttribute("SigCond", UaDisplayName = "RawMin", IsOptional = true, IsVariable = false)]
    public double HwoParam1
    {
      get { return hwoParam1; }
      set { hwoParam1 = value; }
    }

    /// <summary>Second parameter of the hardware option; the raw range's maximum of a signal conditioning.</summary>
    [Category("Configuration")]
    [COpcUaAttribute("SigCond", UaDisplayName = "RawMax", IsOptional = true, IsVariable = false)]
    public double HwoParam2
    {
      get { return hwoParam2; }
      set { hwoParam2 = value; }
    }
  }

  /// <summary>A signal conditioning the driver offers, from its text "id;name;description;parameter set id;data type,data type,...".</summary>
  public class CSigCondEntry
  {
    /// <summary>Which parameters a signal conditioning takes.</summary>
    public enum EParamSetId
    {
      PAR_SET_DEFAULT = 0,
      PAR_SET_RAW_AND_ENG_POINTS = 1,
      PAR_SET_SIGN_MAGN = 2,
      PAR_SET_DEADBAND = 3,
    }

    public CSigCondEntry(string entry)
    {
      string[] parts = (entry ?? "").Split(';');
      uint id;
      int paramSetId;
      SigCondId = parts.Length > 0 && uint.TryParse(parts[0], out id) ? id : 0;
      SigCondName = parts.Length > 1 ? parts[1] : "";
      SigCondDescription = parts.Length > 2 ? parts[2] : "";
      ParamSetId = (EParamSetId)(parts.Length > 3 && int.TryParse(parts[3], out paramSetId) ? paramSetId : 0);
      AllowedDataTypes = CHwoEntry.ParseDataTypes(parts.Length > 4 ? parts[4] : "");
    }

    public uint SigCondId { get; private set; }
    public string SigCondName { get; private set; }
    public string SigCondDescription { get; private set; }
    public EParamSetId ParamSetId { get; private set; }
    public List<CICSDrv.EDataTypeNum_t> AllowedDataTypes { get; private set; }
  }

  /// <summary>A hardware option the driver offers, from its text "id;name;data type,data type,...".</summary>
  public class CHwoEntry
  {
    public CHwoEntry(string entry)
    {
      string[] parts = (entry ?? "").Split(';');
      uint id;
      HwoId = parts.Length > 0 && uint.TryParse(parts[0], out id) ? id : 0;
      HwoName = parts.Length > 1 ? parts[1] : "";
      AllowedDataTypes = ParseDataTypes(parts.Length > 2 ? parts[2] : "");
    }

    internal static List<CICSDrv.EDataTypeNum_t> ParseDataTypes(string list)
    {
      List<CICSDrv.EDataTypeNum_t> types = new List<CICSDrv.EDataTypeNum_t>();
      foreach (string dt in list.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
      {
        int n;
        if (int.TryParse(dt, out n)) types.Add((CICSDrv.EDataTypeNum_t)n);
      }
      return types;
    }

    public uint HwoId { get; private set; }
    public string HwoName { get; private set; }
    public List<CICSDrv.EDataTypeNum_t> AllowedDataTypes { get; private set; }
  }
}
