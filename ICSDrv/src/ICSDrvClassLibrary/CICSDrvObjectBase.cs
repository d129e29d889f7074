using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using ICSDrvInterfaceLib;

namespace ICSDrvClassLibrary
{
  /// <summary>
  /// Base of every driver object (driver, channel, device, data block, symbol). Property groups
  /// ("Configuration", "Statistics", ...) are read and written by name through reflection over
  /// the properties of the derived class; every value comes from or goes to the driver through
  /// icsDrvOLEWrapper, and Last_COM_HResult / LastErrorString keep the driver's answer.
  /// </summary>
  public abstract class CICSDrvObjectBase : INotifyPropertyChanged
  {
    public enum EAdd_Positions
    {
      TOP = 0,
      BOTTOM = 1,
      INSERT_ABOVE = 2,
      INSERT_BELOW = 3,
    }

    /// <summary>The wrapper around the driver's automation object, shared by all objects.</summary>
    public static CICSDrvOLEWrapper icsDrvOLEWrapper;

    private static uint nextDrvObjectID = 1;
    /// <summary>False while the driver holds configuration changes that are not saved (one driver per process: every object's write reaches it).</summary>
    protected static bool fileSaved = true;

    protected int handle;
    protected int lastHResult;
    protected string lastErrorString = "";
    protected string name = "";
    protected string description = "";
    private uint drvObjectID;
    private readonly List<int> propertiesWithErrors = new List<int>();

    public event PropertyChangedEventHandler PropertyChanged;
    public event PropertyValueChangedEventHandler PropertyValueChanged;
    public event ObjectsNameChangedEventHandler ObjectsNameChanged;

    protected CICSDrvObjectBase()
    {
      drvObjectID = nextDrvObjectID++;
    }

    protected CICSDrvObjectBase(int handle) : this()
    {
      this.handle = handle;
    }

    [Category("Internal")]
    public int Handle
    {
      get { return handle; }
      set { handle = value; }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Name", IsVariable = false)]
    public string Name
    {
      get { return name; }
      set
      {
        if (name != value)
        {
          name = value;
          OnPropertyChanged("Name");
        }
      }
    }

    [Category("Configuration")]
    [COpcUaAttribute("Root", UaDisplayName = "Description")]
    public string Description
    {
      get { return description; }
      set { description = value; }
    }

    /// <summary>Identifier of this object in the object model (unique for the process lifetime).</summary>
    [Category("Internal")]
    public uint DrvObjectID { get { return drvObjectID; } }

    internal void SetDrvObjectID(uint id)
    {
      drvObjectID = id;
      HasModelID = true;
    }

    /// <summary>True once the object model gave this object its id (it keeps it for its lifetime).</summary>
    internal bool HasModelID { get; private set; }

    /// <summary>The id last given to a child of this object (ids of new children follow it).</summary>
    internal uint LastChildID { get; set; }

    [Category("Internal")]
    public object Tag { get; set; }

    [Category("Internal")]
    public int Last_COM_HResult
    {
      get { return lastHResult; }
      set { lastHResult = value; }
    }

    [Category("Internal")]
    public string LastErrorString { get { return lastErrorString; } }

    /// <summary>The driver's error codes of the last validation or write (empty when it was accepted).</summary>
    [Category("Internal")]
    public List<int> PropertiesWithErrors { get { return propertiesWithErrors; } }

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>Tells the listeners that a property of this object got a new value.</summary>
    public void OnPropertyValueChanged<T>(Expression<Func<T>> property)
    {
      PropertyInfo pi = GetType().GetProperty(GetPropertyName(property), BindingFlags.Public | BindingFlags.Instance);
      PropertyValueChanged?.Invoke(this, new CPropertyValueChangedEventArgs(pi, drvObjectID, name));
    }

    /// <summary>Tells the listeners that this object got a new name.</summary>
    public void OnObjectNameChanged(string nameOld, string nameNew)
    {
      ObjectsNameChanged?.Invoke(this, new CObjectsNameChangedEventArgs(nameOld, nameNew));
    }

    /// <summary>Takes over the wrapper's last answer; true when the driver answered S_OK.</summary>
    protected bool TakeResult(int hr)
    {
      lastHResult = hr;
      lastErrorString = hr == 0 ? "" : icsDrvOLEWrapper.LastErrorString;
      return hr == 0;
    }

    /// <summary>Reads this object's child list of the given type from the driver; new children come from create,
    /// known ones (by handle) keep their objects.</summary>
    protected bool ReadChildList<T>(List<T> list, EDrvObjType type, Func<int, T> create) where T : CICSDrvObjectBase
    {
      int[] handles; string[] names; string[] kinds;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetObjectList(handle, type, out handles, out names, out kinds))) return false;
      List<T> old = new List<T>(list);
      list.Clear();
      for (int i = 0; i < handles.Length; i++)
      {
        T child = old.FirstOrDefault(c => c.Handle == handles[i]);
        if (child == null)
        {
          child = create(handles[i]);
          child.GetPropertyValues("Configuration");
        }
        child.Name = names[i];
        list.Add(child);
      }
      return true;
    }

    /// <summary>Reads all values of a property group from the driver into this object's properties.</summary>
    public virtual bool GetPropertyValues(string propertyGroup)
    {
      if (icsDrvOLEWrapper == null) { lastHResult = (int)Constants.HRESULTS.E_FAIL; lastErrorString = CICSDrv_Errors.ErrorText(lastHResult); return false; }
      string[] names;
      object[] values;
      if (!TakeResult(icsDrvOLEWrapper.GetPropertyValues(handle, propertyGroup, out names, out values))) return false;
      for (int i = 0; i < names.Length; i++) ApplyValue(names[i], values[i]);
      return true;
    }

    /// <summary>Reads one property from the driver into this object.</summary>
    public bool GetPropertyValue<T>(Expression<Func<T>> property)
    {
      string propertyName = DrvPropertyName(GetPropertyName(property));
      object value;
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.GetPropertyValue(handle, propertyName, out value))) return false;
      ApplyValue(propertyName, value);
      return true;
    }

    /// <summary>Writes a value to the driver; on success this object's property takes it.</summary>
    public bool SetPropertyValue<T>(Expression<Func<T>> property, T value)
    {
      return ValidatePropertyValue(true, property, value);
    }

    /// <summary>Takes a value the driver answered for one of its properties into this object (no driver call).</summary>
    public bool SetPropertyValue(string drvPropertyName, object value)
    {
      return ApplyValue(drvPropertyName, value);
    }

    /// <summary>
    /// Reads the named driver properties: their values, and per property the driver's answer
    /// (HRESULT) in propertyStates (an int[]). False when the driver can't be reached.
    /// </summary>
    public bool GetPropertyValues(object[] propertyNames, ref object[] propertyValues, ref object propertyStates)
    {
      if (icsDrvOLEWrapper == null || !icsDrvOLEWrapper.IsConnected) { lastHResult = (int)Constants.HRESULTS.E_FAIL; lastErrorString = CICSDrv_Errors.ErrorText(lastHResult); return false; }
      propertyValues = new object[propertyNames.Length];
      int[] states = new int[propertyNames.Length];
      for (int i = 0; i < propertyNames.Length; i++)
        states[i] = icsDrvOLEWrapper.GetPropertyValue(handle, Convert.ToString(propertyNames[i]), out propertyValues[i]);
      propertyStates = states;
      lastHResult = 0;
      lastErrorString = "";
      return true;
    }

    /// <summary>
    /// Hands a value to the driver, which checks it by its type and range and keeps it when it is
    /// valid; the valid value is then also set in this object (the forms read a new name back from
    /// it at once, whatever prop says). On refusal PropertiesWithErrors holds the driver's error code.
    /// </summary>
    public bool ValidatePropertyValue<T>(bool prop, Expression<Func<T>> property, object value)
    {
      string propertyName = GetPropertyName(property);
      string drvName = DrvPropertyName(propertyName);
      object held = null, took;
      if (icsDrvOLEWrapper != null) icsDrvOLEWrapper.GetPropertyValue(handle, drvName, out held);
      bool ok = icsDrvOLEWrapper != null && TakeResult(icsDrvOLEWrapper.SetPropertyValue(handle, drvName, ToDriverValue(value)));
      MarkError(propertyName, ok);
      // A value the driver refused is a property error (its text stays in LastErrorString), not a failed call: Last_COM_HResult tells of the link only.
      if (!ok && icsDrvOLEWrapper != null && icsDrvOLEWrapper.IsConnected && lastHResult != unchecked((int)0x800706BA)) lastHResult = 0;
      // A value derived from others (such as a rate's Disabled) is not held here: the values the driver set are read back and the listeners told, as they are of a value taken when prop asks for it.
      PropertyInfo pi = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
      if (ok && ((!ApplyValue(drvName, value) && pi != null && !pi.CanWrite && GetPropertyValues("Configuration")) | prop)) PropertyValueChanged?.Invoke(this, new CPropertyValueChangedEventArgs(pi, drvObjectID, name));
      // A configuration value the driver took in place of the one it held leaves the configuration unsaved.
      if (ok && IsConfigurationValue(pi) && (icsDrvOLEWrapper.GetPropertyValue(handle, drvName, out took) != 0 || !Equals(held, took))) fileSaved = false;
      return ok;
    }

    /// <summary>Sets the counters of a group (normally "Statistics") back at the driver and reads them again.</summary>
    public bool ResetPropertyValues(string propertyGroup)
    {
      if (icsDrvOLEWrapper == null || !TakeResult(icsDrvOLEWrapper.ResetPropertyValues(handle, propertyGroup))) return false;
      return GetPropertyValues(propertyGroup);
    }

    private void MarkError(string propertyName, bool ok)
    {
      propertiesWithErrors.Clear();
      if (!ok) propertiesWithErrors.Add(lastHResult);
    }

    /// <summary>False for the runtime, statistics and online state values (they are no part of the configuration file).</summary>
    private static bool IsConfigurationValue(PropertyInfo pi)
    {
      return pi == null || !pi.GetCustomAttributes(typeof(CategoryAttribute), true).Cast<CategoryAttribute>().Any(c => c.Category == "Runtime" || c.Category == "Statistics" || c.Category == "OnlineState");
    }

    private static object ToDriverValue(object value)
    {
      if (value is Enum) return Convert.ToInt32(value);
      return value;
    }

    /// <summary>The driver's name of a property: COpcUaAttribute.DrvPropName where given; a time "...AsMilliseconds" is the driver's time of the name before it.</summary>
    private string DrvPropertyName(string propertyName)
    {
      PropertyInfo pi = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
      COpcUaAttribute attr = pi == null ? null : pi.GetCustomAttributes(typeof(COpcUaAttribute), true).Cast<COpcUaAttribute>().FirstOrDefault(a => !string.IsNullOrEmpty(a.DrvPropName));
      if (attr == null && propertyName.EndsWith("AsMilliseconds")) return propertyName.Substring(0, propertyName.Length - "AsMilliseconds".Length);
      return attr != null ? attr.DrvPropName : propertyName;
    }

    /// <summary>Sets a property of this object from a driver value, converted to the property's type.</summary>
    protected bool ApplyValue(string propertyName, object value)
    {
      PropertyInfo pi = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
      if (pi == null || !pi.CanWrite || pi.GetSetMethod() == null) return false;
      try
      {
        pi.SetValue(this, ConvertTo(value, pi.PropertyType), null);
        return true;
      }
      catch (Exception)
      {
        // A value the property can't hold leaves the property as it was.
        return false;
      }
    }

    private static object ConvertTo(object value, Type type)
    {
      if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
      if (type.IsInstanceOfType(value)) return value;
      if (type.IsEnum) return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
      if (type.IsArray && value is Array)
      {
        Array src = (Array)value;
        Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
        for (int i = 0; i < src.Length; i++) dst.SetValue(ConvertTo(src.GetValue(i), type.GetElementType()), i);
        return dst;
      }
      return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>The name of the property an expression such as () => obj.Name points to.</summary>
    public static string GetPropertyName<T>(Expression<Func<T>> property)
    {
      Expression body = property.Body;
      if (body is UnaryExpression) body = ((UnaryExpression)body).Operand;
      return ((MemberExpression)body).Member.Name;
    }

    /// <summary>
    /// The properties published in an OPC UA category (COpcUaAttribute.Category), as parallel
    /// lists: property name, browse name, description, type, mandatory (not optional) and public
    /// (a variable rather than a property node); empty lists when the object has none in it.
    /// </summary>
    public bool GetPropertiesOfOpcUaCategory(string category, ref List<string> propertyNames, ref List<string> browseNames, ref List<string> descriptions,
                                             ref List<Type> types, ref List<bool> mandatories, ref List<bool> isPublic)
    {
      propertyNames = new List<string>(); browseNames = new List<string>(); descriptions = new List<string>();
      types = new List<Type>(); mandatories = new List<bool>(); isPublic = new List<bool>();
      foreach (PropertyInfo pi in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        foreach (COpcUaAttribute attr in pi.GetCustomAttributes(typeof(COpcUaAttribute), true))
          if (attr.Category == category)
          {
            propertyNames.Add(pi.Name);
            browseNames.Add(string.IsNullOrEmpty(attr.UaDisplayName) ? pi.Name : attr.UaDisplayName);
            DescriptionAttribute desc = (DescriptionAttribute)pi.GetCustomAttributes(typeof(DescriptionAttribute), true).FirstOrDefault();
            descriptions.Add(desc != null ? desc.Description : (string.IsNullOrEmpty(attr.UaDisplayName) ? pi.Name : attr.UaDisplayName));
            types.Add(pi.PropertyType);
            mandatories.Add(!attr.IsOptional);
            isPublic.Add(attr.IsVariable);
          }
      return true;
    }

    /// <summary>The value this object holds for a property (no driver call).</summary>
    public object GetPropertyValueIntern(string propertyName)
    {
      PropertyInfo pi = GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
      return pi != null && pi.CanRead ? pi.GetValue(this, null) : null;
    }

    /// <summary>Whether a property applies to this object in its current settings.</summary>
    public virtual bool IsPropertyRequired(string propertyName)
    {
      return true;
    }

    /// <summary>Called when the driver reports a change of one of this object's lists.</summary>
    public virtual void ProcessServerListChangedEvent(string nameOfList, CObjectListChangedEventArgs.EListChangedAction listAction)
    {
    }
  }

  /// <summary>Helpers on object model expressions.</summary>
  public static class CICSDrvExtensions
  {
    /// <summary>The member name of an expression such as C => C.DataTypeEnum.</summary>
    public static string GetMemberName<T, TProp>(this T obj, Expression<Func<T, TProp>> member)
    {
      Expression body = member.Body;
      if (body is UnaryExpression) body = ((UnaryExpression)body).Operand;
      return ((MemberExpression)body).Member.Name;
    }
  }
}
