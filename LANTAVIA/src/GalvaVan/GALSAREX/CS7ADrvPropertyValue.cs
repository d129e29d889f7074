using System;
using System.Collections.Generic;
using NormeTra.UaBase;
using NormeTra.UaServer;

namespace GalvaVan.GALSAREX
{
    /// <summary>
    /// A client's data monitored item on a node whose value the service pushes: the item's handle
    /// and the SDK callback that reports a new value to it.
    /// </summary>
    public class CDataMonitoredItem
    {
        public CDataMonitoredItem(MonitoredItemHandle itemHandle, DataChangeEventHandler callback)
        {
            this.ItemHandle = itemHandle;
            this.Callback = callback;
        }

        public MonitoredItemHandle ItemHandle { get; private set; }

        public DataChangeEventHandler Callback { get; private set; }
    }

    /// <summary>
    /// Current value of an address space variable the service serves from the S7A driver: a driver
    /// object property (polled) or a process value (pushed from the driver's change queue), with its
    /// status, time stamp and the monitored items that follow it.
    /// </summary>
    public abstract class CS7ADrvPropertyValue
    {
        public enum EPropertyType
        {
            driverObjectVar,
            driverObjectProp,
            sigCondProp,
            processValue,
        }

        private readonly List<CDataMonitoredItem> monitoredItems = new List<CDataMonitoredItem>();

        public EPropertyType PropertyType { get; set; }

        public TypeInfo TypeInfo { get; set; }

        public DateTime Timestamp { get; set; }

        public StatusCode Status { get; set; }

        public int AccessLevel { get; set; }

        public Variant Value { get; set; }

        public bool HasValue { get; set; }

        public List<CDataMonitoredItem> MonitoredItems
        {
            get { return monitoredItems; }
        }

        /// <summary>
        /// The value as a DataValue for a read or a first notification.
        /// </summary>
        public DataValue ToDataValue()
        {
            return new DataValue()
            {
                WrappedValue = HasValue ? Value : Variant.Null,
                SourceTimestamp = Timestamp,
                ServerTimestamp = DateTime.UtcNow,
                StatusCode = Status
            };
        }
    }

    /// <summary>
    /// A scalar (or array) driver property value.
    /// </summary>
    public class CDrvPropertyValueOfScalarType : CS7ADrvPropertyValue
    {
    }

    /// <summary>
    /// A process value of a symbol, pushed from the driver's exception queue.
    /// </summary>
    public abstract class CS7ADrvProcessValue : CS7ADrvPropertyValue
    {
        protected CS7ADrvProcessValue()
        {
            PropertyType = EPropertyType.processValue;
        }

        /// <summary>
        /// Identifier of the symbol node the value belongs to.
        /// </summary>
        public string NodeIdentifier { get; set; }

        /// <summary>
        /// The last good value pushed to the monitored items.
        /// </summary>
        public Variant LastValue { get; set; }
    }

    public class CDrvProcessValueOfScalarType : CS7ADrvProcessValue
    {
    }
}
