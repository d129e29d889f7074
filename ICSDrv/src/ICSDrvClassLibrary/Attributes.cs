using System;

namespace ICSDrvClassLibrary
{
  /// <summary>
  /// Marks a property that the OPC UA server publishes: the folder (OPC UA category) it goes into,
  /// its display name, and the driver property behind it where that has another name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
  public class COpcUaAttribute : Attribute
  {
    public COpcUaAttribute(string category)
    {
      Category = category;
    }

    public string Category { get; private set; }
    public string UaDisplayName { get; set; }
    public bool IsOptional { get; set; }
    public bool IsVariable { get; set; } = true;
    public string DrvPropName { get; set; }
  }

  /// <summary>Marks a statistics counter that a reset of the counters sets back.</summary>
  [AttributeUsage(AttributeTargets.Property)]
  public class CResetableAttribute : Attribute
  {
  }
}
