/*
 * Holds a cached value and a list of monitored items for one node whose data comes from outside
 * the address space. StartMonitoring adds an item by building a new array one element longer, and
 * StopMonitoring removes one by building a shorter array. ModifyMonitoring and SetMonitoringMode
 * change an item in place, matched by its monitored item id. Every one of these calls returns
 * GetMinSamplingInterval, the fastest rate any enabled item asks for, which the caller can use to
 * drive sampling of the external source.
 */
using System;
using System.Collections.Generic;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A class that provides access to external data.
    /// </summary>
    public class ExternalDataSource
    {        
        /// <summary>
        /// Gets or sets the cached value for the node.
        /// </summary>
        /// <value>The cached value.</value>
        public DataValue CachedValue
        {
            get { return m_cachedValue; }
            set { m_cachedValue = value; }
        }

        /// <summary>
        /// Gets or sets monitored items.
        /// </summary>
        /// <value>The monitored items.</value>
        public ExternalDataSourceMonitoredItem[] MonitoredItems
        {
            get { return m_monitoredItems; }
            set { m_monitoredItems = value; }
        }
        
        /// <summary>
        /// Starts monitoring the node.
        /// </summary>
        /// <param name="itemHandle">The item handle.</param>
        /// <param name="indexRange">The index range.</param>
        /// <param name="dataEncoding">The data encoding.</param>
        /// <param name="samplingInterval">The sampling interval.</param>
        /// <param name="monitoringMode">The monitoring mode.</param>
        /// <param name="callback">The callback.</param>
        /// <returns></returns>
        public virtual double StartMonitoring(
            MonitoredItemHandle itemHandle, 
            string indexRange, 
            QualifiedName dataEncoding, 
            double samplingInterval, 
            MonitoringMode monitoringMode,
            DataChangeEventHandler callback)
        {
            // Each call records a new item, even if an item with the same id is already held.
            ExternalDataSourceMonitoredItem monitoredItem = new ExternalDataSourceMonitoredItem();

            monitoredItem.ItemHandle = itemHandle;
            monitoredItem.IndexRange = indexRange;
            monitoredItem.DataEncoding = dataEncoding;
            monitoredItem.SamplingInterval = samplingInterval;
            monitoredItem.MonitoringMode = monitoringMode;
            monitoredItem.Callback = callback;

            // A new array is always built and then swapped into the field, so code holding the old
            // array never sees it change length.
            ExternalDataSourceMonitoredItem[] monitoredItems = null;

            if (m_monitoredItems == null)
            {
                monitoredItems = new ExternalDataSourceMonitoredItem[1];
            }
            else
            {
                // With two items already held, for example, a three-slot array is built, the old
                // items are copied into slots 0 and 1, and the new item goes into the last slot.
                monitoredItems = new ExternalDataSourceMonitoredItem[m_monitoredItems.Length+1];
                m_monitoredItems.CopyTo(monitoredItems, 0);
            }

            monitoredItems[monitoredItems.Length-1] = monitoredItem;
            m_monitoredItems = monitoredItems;

            // The returned interval already includes the new item, unless that item's mode is
            // Disabled.
            return GetMinSamplingInterval();
        }

        /// <summary>
        /// Modifies the monitoring settings for an item.
        /// </summary>
        /// <param name="monitoredItemId">The monitored item id.</param>
        /// <param name="samplingInterval">The sampling interval.</param>
        /// <returns></returns>
        public virtual double ModifyMonitoring(
            uint monitoredItemId, 
            double samplingInterval)
        {
            // Only the first item with a matching id is updated. An unknown id changes nothing,
            // and the current minimum is still returned.
            if (m_monitoredItems != null)
            {
                for (int ii = 0; ii < m_monitoredItems.Length; ii++)
                {
                    if (m_monitoredItems[ii].ItemHandle.MonitoredItemId == monitoredItemId)
                    {
                        m_monitoredItems[ii].SamplingInterval = samplingInterval;
                        break;
                    }
                }
            }
            // Lowering one item's interval can lower the returned minimum. Raising the interval of
            // the item that held the minimum can raise it.
            return GetMinSamplingInterval();
        }

        /// <summary>
        /// Modifies the monitoring settings for an item.
        /// </summary>
        /// <param name="monitoredItemId">The monitored item id.</param>
        /// <param name="monitoringMode">The new monitoring mode.</param>
        /// <returns></returns>
        public virtual double SetMonitoringMode(
            uint monitoredItemId, 
            MonitoringMode monitoringMode)
        {
            // A change to or from Disabled changes which items GetMinSamplingInterval counts, even
            // though no interval changes.
            if (m_monitoredItems != null)
            {
                for (int ii = 0; ii < m_monitoredItems.Length; ii++)
                {
                    if (m_monitoredItems[ii].ItemHandle.MonitoredItemId == monitoredItemId)
                    {
                        m_monitoredItems[ii].MonitoringMode = monitoringMode;
                        break;
                    }
                }
            }
            return GetMinSamplingInterval();
        }

        /// <summary>
        /// Stops monitoring the node.
        /// </summary>
        /// <param name="monitoredItemId">The monitored item id.</param>
        /// <returns></returns>
        public virtual double StopMonitoring(
            uint monitoredItemId)
        {
            // Only the first item with a matching id is removed. If the id is not found, the array
            // is left as it is.
            if (m_monitoredItems != null)
            {
                for (int ii = 0; ii < m_monitoredItems.Length; ii++)
                {
                    if (m_monitoredItems[ii].ItemHandle.MonitoredItemId == monitoredItemId)
                    {
                        ExternalDataSourceMonitoredItem[] monitoredItems = null;

                        // When the last remaining item is removed, the array is set to null
                        // instead of an empty array, and GetMinSamplingInterval then returns -1.
                        if (m_monitoredItems.Length > 1)
                        {
                            monitoredItems = new ExternalDataSourceMonitoredItem[m_monitoredItems.Length-1];

                            if (ii > 0)
                            {
                                Array.Copy(m_monitoredItems, 0, monitoredItems, 0, ii);
                            }

                            if (ii < m_monitoredItems.Length-1)
                            {
                                // The items after the removed one shift down by one. For example,
                                // with 4 items and ii = 1, items 2 and 3 are copied to slots 1 and
                                // 2, which is a count of 3 - 1 = 2.
                                Array.Copy(m_monitoredItems, ii+1, monitoredItems, ii, monitoredItems.Length-ii);
                            }
                        }

                        m_monitoredItems = monitoredItems;
                        break;
                    }
                }
            }
            return GetMinSamplingInterval();
        }

        /// <summary>
        /// Gets the minimum sampling interval supported by the source.
        /// </summary>
        /// <returns></returns>
        public double GetMinSamplingInterval()
        {
            // -1 is returned when there are no items or when every item is Disabled. It also
            // serves as the marker that no interval has been taken yet.
            double result = -1;
            
            if (m_monitoredItems != null)
            {
                for (int ii = 0; ii < m_monitoredItems.Length; ii++)
                {
                    // Items in Disabled mode are ignored. Sampling and Reporting items both count.
                    // For example, enabled intervals of 500 and 100 plus a disabled 50 give 100.
                    if (m_monitoredItems[ii].MonitoringMode != NormeTra.UaBase.MonitoringMode.Disabled)
                    {
                        if (result == -1)
                        {
                            result = m_monitoredItems[ii].SamplingInterval;
                        }
                        else
                        {
                            result = Math.Min(m_monitoredItems[ii].SamplingInterval, result);
                        }
                    }
                }
            }
            
            return result;
        }

        #region Private Members
        /// <summary>
        /// Not read or written by any monitoring method here. It is reached only through
        /// CachedValue.
        /// </summary>
        private DataValue m_cachedValue;
        /// <summary>
        /// Null when no items are monitored. This happens at the start and after the last item is
        /// stopped.
        /// </summary>
        private ExternalDataSourceMonitoredItem[] m_monitoredItems;
        #endregion
    }
}
