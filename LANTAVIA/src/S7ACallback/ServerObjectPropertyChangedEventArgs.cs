using System;

namespace S7ACallback
{
    /// <summary>
    /// A property change reported by the S7A driver: the operation (a CICSDrv.EPropertyChangeId_t
    /// value) and the name of the driver object it concerns.
    /// </summary>
    public class ServerObjectPropertyChangedEventArgs : EventArgs
    {
        public ServerObjectPropertyChangedEventArgs(uint operation, string objectName)
        {
            this.Operation = operation;
            this.ObjectName = objectName;
        }

        public uint Operation { get; private set; }

        public string ObjectName { get; private set; }
    }
}
