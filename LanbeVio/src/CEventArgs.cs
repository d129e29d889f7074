using System;
using System.Collections.Generic;

namespace LanbeVio
{
    /// <summary>
    /// Handlers of the log viewer server's notices; each returns whether it handled the notice.
    /// </summary>
    public delegate bool ServerWaitStateChangedEventHandler(object sender, CServerWaitStateChangedEventArgs e);
    public delegate bool ServerObjectPropertyChangedEventHandler(object sender, CServerObjectPropertyChangedEventArgs e);
    public delegate bool ServerObjectListChangedEventHandler(object sender, CServerObjectListChangedEventArgs e);

    /// <summary>
    /// A property of a driver object changed in the driver ("owner.object" name, property, new value).
    /// </summary>
    public class CServerObjectPropertyChangedEventArgs : EventArgs
    {
        public CServerObjectPropertyChangedEventArgs(string objectName, string propertyName, string propertyValue)
        {
            ObjectName = objectName;
            PropertyName = propertyName;
            PropertyValue = propertyValue;
        }

        public string ObjectName { get; }
        public string PropertyName { get; }
        public string PropertyValue { get; }
    }

    /// <summary>
    /// A list of a driver object changed in the driver; the action is the driver's list action number.
    /// </summary>
    public class CServerObjectListChangedEventArgs : EventArgs
    {
        public enum EAction : uint { Insert = 0, Remove = 1, Update = 2 }

        public CServerObjectListChangedEventArgs(string owner, string listName, string entryName, string precEntryName, EAction listOperation)
        {
            Owner = owner;
            ListName = listName;
            EntryName = entryName;
            PrecEntryName = precEntryName;
            ListOperation = listOperation;
        }

        public string Owner { get; }
        public string ListName { get; }
        public string EntryName { get; }
        public string PrecEntryName { get; }
        public EAction ListOperation { get; }
    }

    /// <summary>
    /// A configuration form renamed its object.
    /// </summary>
    public class CObjectNameChangedEventArgs : EventArgs
    {
        public CObjectNameChangedEventArgs(string objectNameOld, string objectNameNew)
        {
            ObjectNameOld = objectNameOld;
            ObjectNameNew = objectNameNew;
        }

        public string ObjectNameOld { get; }
        public string ObjectNameNew { get; }
    }

    /// <summary>
    /// A configuration form enabled or disabled its object.
    /// </summary>
    public class CObjectEnableStateChangedEventArgs : EventArgs
    {
        public CObjectEnableStateChangedEventArgs(string objectName, short objectEnableState)
        {
            ObjectName = objectName;
            ObjectEnableState = objectEnableState;
        }

        public string ObjectName { get; }
        public short ObjectEnableState { get; }
    }

    /// <summary>
    /// A configuration form asks the main form to rebuild its dock window (the object was re-created).
    /// </summary>
    public class CReloadDockWindowEventArgs : EventArgs
    {
        public CReloadDockWindowEventArgs(uint objectID, CBaseCfgForm form)
        {
            ObjectID = objectID;
            Form = form;
        }

        public uint ObjectID { get; }
        public CBaseCfgForm Form { get; }
    }

    /// <summary>
    /// The order of an object's children changed (new order of the child names).
    /// </summary>
    public class CChildListOrderChangedEventArgs : EventArgs
    {
        public CChildListOrderChangedEventArgs(string parentName, List<string> childNames)
        {
            ParentName = parentName;
            ChildNames = childNames;
        }

        public string ParentName { get; }
        public List<string> ChildNames { get; }
    }
}
