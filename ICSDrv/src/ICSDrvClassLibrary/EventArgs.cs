using System;
using System.Reflection;

namespace ICSDrvClassLibrary
{
  /// <summary>The handlers answer whether they took the change over.</summary>
  public delegate bool ObjectListChangedEventHandler(object sender, CObjectListChangedEventArgs e);
  public delegate bool PropertyValueChangedEventHandler(object sender, CPropertyValueChangedEventArgs e);
  public delegate bool ObjectsNameChangedEventHandler(object sender, CObjectsNameChangedEventArgs e);

  /// <summary>A child list of a driver object changed: the object, and its neighbours after an insert.</summary>
  public class CObjectListChangedEventArgs : EventArgs
  {
    public enum EListChangedAction
    {
      ItemAdded = 0,
      ItemDeleted = 1,
      Changed = 2,
      Reset = 3,
    }

    public CObjectListChangedEventArgs(EListChangedAction listOperation, uint objectID, uint previousObjectID, uint nextObjectID)
    {
      ListOperation = listOperation;
      ObjectID = objectID;
      PreviousObjectID = previousObjectID;
      NextObjectID = nextObjectID;
    }

    public EListChangedAction ListOperation { get; private set; }
    public uint ObjectID { get; private set; }
    public uint PreviousObjectID { get; private set; }
    public uint NextObjectID { get; private set; }
  }

  /// <summary>A property of a driver object got a new value.</summary>
  public class CPropertyValueChangedEventArgs : EventArgs
  {
    public CPropertyValueChangedEventArgs(PropertyInfo property, uint objectID, string objectName)
    {
      Property = property;
      ObjectID = objectID;
      ObjectName = objectName;
    }

    public PropertyInfo Property { get; private set; }
    public string ObjectName { get; private set; }
    public uint ObjectID { get; private set; }
  }

  /// <summary>A driver object got a new name.</summary>
  public class CObjectsNameChangedEventArgs : EventArgs
  {
    public CObjectsNameChangedEventArgs(string objectNameOld, string objectNameNew)
    {
      ObjectNameOld = objectNameOld;
      ObjectNameNew = objectNameNew;
    }

    public string ObjectNameOld { get; private set; }
    public string ObjectNameNew { get; private set; }
  }
}
