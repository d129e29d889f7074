// Missing half of NormeTra.UaServer: the monitored item of a subscription (queues data changes and
// events through their filters and tells the subscription when it has something to publish).
using System;
using System.Collections.Generic;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>A data or event monitored item with its queue.</summary>
    public class MonitoredItem
    {
        /// <summary>
        /// Guards both queues, the overflow and trigger flags, and the settings that modifications
        /// change. Every caller in this class invokes the ready callback only after leaving the
        /// lock, through SignalReady.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly RequestContext m_context;
        private readonly Subscription m_subscription;
        private TimestampsToReturn m_timestampsToReturn;
        /// <summary>
        /// Always at least 1. The constructor raises 0 to 1, and later revisions replace the size
        /// only with positive values.
        /// </summary>
        private uint m_queueSize;
        private bool m_discardOldest;
        private double m_samplingInterval;
        /// <summary>
        /// Set only when the node manager's result says the SDK must apply the filter. While it is
        /// null, PassesFilter uses the StatusValue trigger with no deadband.
        /// </summary>
        private MonitoringFilter m_dataFilter;
        private EventFilter m_eventFilter;
        private readonly Queue<DataValue> m_values = new Queue<DataValue>();
        private readonly Queue<VariantCollection> m_events = new Queue<VariantCollection>();
        /// <summary>
        /// The last value that passed PassesFilter, kept as received. It is the baseline for the
        /// next filter comparison and the value RequeueLastValue queues again.
        /// </summary>
        private DataValue m_lastValue;
        /// <summary>
        /// Set by Enqueue when a full queue loses a value. Cleared by Publish and by disabling the
        /// item.
        /// </summary>
        private bool m_overflow;
        /// <summary>
        /// Set by SetTriggered so that a Sampling item reports its queue once. Publish clears it.
        /// </summary>
        private bool m_triggered;
        /// <summary>
        /// Stored by Created and invoked with m_readyData from SignalReady. It is null before
        /// creation completes, so nothing is signalled until then.
        /// </summary>
        private WaitCallback m_readyCallback;
        private object m_readyData;

        public MonitoredItem(RequestContext context, Subscription subscription, TimestampsToReturn timestampsToReturn, MonitoringMode monitoringMode, uint clientHandle, uint queueSize, bool discardOldest)
        {
            m_context = context;
            m_subscription = subscription;
            m_timestampsToReturn = timestampsToReturn;
            MonitoringMode = monitoringMode;
            ClientHandle = clientHandle;
            // A requested queue size of 0 becomes 1, so Enqueue always has room for at least one
            // value.
            m_queueSize = Math.Max(1u, queueSize);
            m_discardOldest = discardOldest;
        }

        public MonitoredItemHandle ItemHandle { get; private set; }
        /// <summary>
        /// 0 until Created has stored the item handle.
        /// </summary>
        public uint Id => ItemHandle?.MonitoredItemId ?? 0;
        public uint ClientHandle { get; private set; }
        public MonitoringMode MonitoringMode { get; private set; }
        /// <summary>
        /// Only the event CreationComplete marks the handle as Event. Until then every item counts
        /// as a data item, and only the data Publish overload accepts it.
        /// </summary>
        public bool IsEventItem => ItemHandle != null && ItemHandle.ItemType == MonitoredItemType.Event;
        public bool Deleted { get; set; }
        public bool ReadyToPublishFlag { get; set; }
        public List<MonitoredItem> TriggeredItems { get; set; }

        /// <summary>True when the item has queued notifications that may be sent now.</summary>
        public bool IsReadyToPublish
        {
            get
            {
                lock (m_lock)
                {
                    bool queued = m_values.Count > 0 || m_events.Count > 0;
                    if (!queued) return false;
                    // A Reporting item is ready whenever something is queued, while a Sampling
                    // item is ready only after SetTriggered. A Disabled item is never ready, even
                    // if RequeueLastValue has queued a value.
                    return MonitoringMode == MonitoringMode.Reporting || MonitoringMode == MonitoringMode.Sampling && m_triggered;
                }
            }
        }

        /// <summary>
        /// Shared tail of both CreationComplete overloads. The handle and ready callback are stored
        /// even for a bad status, which then returns only that status. Otherwise the sampling
        /// interval is taken as revised, and the queue size only when it is positive.
        /// </summary>
        private MonitoredItemCreateResult Created(MonitoredItemHandle itemHandle, WaitCallback callback, object userData, StatusCode status, double samplingInterval, uint queueSize, ExtensionObject filterResult)
        {
            ItemHandle = itemHandle;
            m_readyCallback = callback;
            m_readyData = userData;
            if (status.IsBad()) return new MonitoredItemCreateResult { StatusCode = status };
            m_samplingInterval = samplingInterval;
            if (queueSize > 0) m_queueSize = queueSize;
            return new MonitoredItemCreateResult
            {
                StatusCode = status, MonitoredItemId = Id, RevisedSamplingInterval = m_samplingInterval, RevisedQueueSize = m_queueSize, FilterResult = filterResult
            };
        }

        /// <summary>Completes the creation of a data item.</summary>
        public MonitoredItemCreateResult CreationComplete(MonitoredItemHandle itemHandle, WaitCallback callback, object userData, DataMonitoringResult result)
        {
            // Without SdkMustApplyFilter the node manager keeps the filter itself, and
            // m_dataFilter stays null.
            if (result.SdkMustApplyFilter) m_dataFilter = result.Filter;
            MonitoredItemCreateResult created = Created(itemHandle, callback, userData, result.StatusCode, result.RevisedSamplingInterval, result.RevisedQueueSize, result.FilterResult == null ? null : new ExtensionObject(result.FilterResult));
            SignalReady();   // the node manager's first value may be queued before the item knew its subscription
            return created;
        }

        /// <summary>Completes the creation of an event item.</summary>
        public MonitoredItemCreateResult CreationComplete(MonitoredItemHandle itemHandle, WaitCallback callback, object userData, EventMonitoringResult result)
        {
            m_eventFilter = result.Filter;
            if (itemHandle != null) itemHandle.ItemType = MonitoredItemType.Event;
            EventFilterResult filterResult = result.FilterResult;
            // When the node manager returned no filter result, the server's FilterManager
            // validates the filter to produce one, reached through the subscription's session.
            if (filterResult == null && m_eventFilter != null && m_subscription != null)
            {
                m_subscription.Session.Server.FilterManager.ValidateFilter(m_context, m_eventFilter, out filterResult);
            }
            // Counts this item as a user of the filter. The event ModificationComplete releases
            // and re-adds this count when the filter changes.
            if (m_eventFilter != null) m_context?.Server?.FilterManager.UpdateReferenceCount(m_eventFilter, true);
            // Event items are not sampled, so 0 is reported as the revised sampling interval.
            return Created(itemHandle, callback, userData, result.StatusCode, 0, result.RevisedQueueSize, filterResult == null ? null : new ExtensionObject(filterResult));
        }

        public MonitoredItemModifyResult ModificationComplete(TimestampsToReturn timestampsToReturn, DataMonitoringResult result)
        {
            // A bad status leaves every setting and the queue unchanged.
            if (result.StatusCode.IsBad()) return new MonitoredItemModifyResult { StatusCode = result.StatusCode };
            lock (m_lock)
            {
                m_timestampsToReturn = timestampsToReturn;
                if (result.SdkMustApplyFilter) m_dataFilter = result.Filter;
                m_samplingInterval = result.RevisedSamplingInterval;
                // A smaller queue size is enforced right after this block by dropping the oldest
                // values. For example, 5 queued values with a new size of 3 lose the first 2, and
                // unlike Enqueue this does not set the overflow mark.
                if (result.RevisedQueueSize > 0) m_queueSize = result.RevisedQueueSize;
                m_discardOldest = result.DiscardOldest;
                ClientHandle = result.ClientHandle;
                while (m_values.Count > m_queueSize) m_values.Dequeue();
            }
            return new MonitoredItemModifyResult
            {
                StatusCode = result.StatusCode, RevisedSamplingInterval = m_samplingInterval, RevisedQueueSize = m_queueSize,
                FilterResult = result.FilterResult == null ? null : new ExtensionObject(result.FilterResult)
            };
        }

        public MonitoredItemModifyResult ModificationComplete(EventMonitoringResult result)
        {
            if (result.StatusCode.IsBad()) return new MonitoredItemModifyResult { StatusCode = result.StatusCode };
            lock (m_lock)
            {
                // The old filter's count is released before the new one is added, so the counts
                // stay balanced when a null result.Filter keeps the current filter.
                if (m_eventFilter != null) m_context?.Server?.FilterManager.UpdateReferenceCount(m_eventFilter, false);
                m_eventFilter = result.Filter ?? m_eventFilter;
                if (m_eventFilter != null) m_context?.Server?.FilterManager.UpdateReferenceCount(m_eventFilter, true);
                if (result.RevisedQueueSize > 0) m_queueSize = result.RevisedQueueSize;
                m_discardOldest = result.DiscardOldest;
                ClientHandle = result.ClientHandle;
            }
            return new MonitoredItemModifyResult { StatusCode = result.StatusCode, RevisedQueueSize = m_queueSize, FilterResult = result.FilterResult == null ? null : new ExtensionObject(result.FilterResult) };
        }

        /// <summary>
        /// An event filter takes precedence over a data filter in the returned parameters. A data
        /// filter appears only if the SDK applies it.
        /// </summary>
        public MonitoringParameters GetMonitoringParameters()
        {
            lock (m_lock)
            {
                return new MonitoringParameters
                {
                    ClientHandle = ClientHandle, SamplingInterval = m_samplingInterval, QueueSize = m_queueSize, DiscardOldest = m_discardOldest,
                    Filter = m_eventFilter != null ? new ExtensionObject(m_eventFilter) : m_dataFilter != null ? new ExtensionObject(m_dataFilter) : null
                };
            }
        }

        /// <summary>Changes the monitoring mode; returns the previous mode.</summary>
        public MonitoringMode SetMonitoringMode(MonitoringMode monitoringMode)
        {
            MonitoringMode previous;
            lock (m_lock)
            {
                previous = MonitoringMode;
                // Disabling drops everything queued along with the overflow mark, so a later mode
                // change starts from empty queues.
                if (monitoringMode == MonitoringMode.Disabled) { m_values.Clear(); m_events.Clear(); m_overflow = false; }
                MonitoringMode = monitoringMode;
            }
            // Only a switch to Reporting signals. A Sampling item waits for SetTriggered.
            if (monitoringMode == MonitoringMode.Reporting) SignalReady();
            return previous;
        }

        /// <summary>Called by a triggering item: a sampling item sends its queue once.</summary>
        public void SetTriggered()
        {
            lock (m_lock) m_triggered = true;
            // With empty queues nothing is signalled, but m_triggered stays set, so the next
            // queued value makes a Sampling item ready.
            SignalReady();
        }

        /// <summary>Queues the last value again (ResendData).</summary>
        public void RequeueLastValue()
        {
            lock (m_lock)
            {
                // Queues a new DataValue built from the last accepted value and bypasses the
                // filter. It does nothing for event items or before any value has passed, and it
                // skips the server-timestamp and timestamp filtering that OnDataChanged applies.
                if (m_lastValue != null && !IsEventItem) Enqueue(new DataValue(m_lastValue));
            }
            SignalReady();
        }

        private void SignalReady()
        {
            // The callback runs synchronously on the calling thread, and only once creation has
            // stored it.
            if (IsReadyToPublish && m_readyCallback != null) m_readyCallback(m_readyData);
        }

        #region Data
        /// <summary>Receives a sampled value; values that pass the filter are queued.</summary>
        public void OnDataChanged(RequestContext context, MonitoredItemHandle itemHandle, DataValue value, bool doNotBlockThread)
        {
            // Deleted is checked before locking. A disabled mode or a rejected value returns
            // without signalling.
            if (value == null || Deleted) return;
            lock (m_lock)
            {
                if (MonitoringMode == MonitoringMode.Disabled) return;
                if (!PassesFilter(value)) return;
                // m_lastValue moves only for values that pass, so a deadband compares against the
                // last reported value rather than the last sample.
                m_lastValue = value;
                DataValue copy = new DataValue(value);
                // A server timestamp left at MinValue is filled with the current UTC time. This
                // change and the requested timestamps are applied to the new DataValue, not to the
                // instance held in m_lastValue.
                if (copy.ServerTimestamp == DateTime.MinValue) copy.ServerTimestamp = DateTime.UtcNow;
                copy.ApplyTimestampFilter(m_timestampsToReturn);
                Enqueue(copy);
            }
            SignalReady();
        }

        private void Enqueue(DataValue value)
        {
            // Example with size 3 holding A, B, C and an incoming D. Discarding the oldest gives
            // B, C, D, otherwise the newest (C) is replaced, giving A, B, D. Either way the
            // overflow mark is set.
            if (m_values.Count >= m_queueSize)
            {
                m_overflow = true;
                if (m_discardOldest) m_values.Dequeue();
                else
                {
                    // Rebuilds the queue without its last element, because Queue<T> only removes
                    // from the front.
                    Queue<DataValue> kept = new Queue<DataValue>();
                    while (m_values.Count > 1) kept.Enqueue(m_values.Dequeue());
                    m_values.Clear();
                    foreach (DataValue v in kept) m_values.Enqueue(v);
                }
            }
            m_values.Enqueue(value);
        }

        private bool PassesFilter(DataValue value)
        {
            // The first value after creation or disabling-free start always passes, since there is
            // no baseline yet.
            if (m_lastValue == null) return true;
            DataChangeFilter filter = m_dataFilter as DataChangeFilter;
            DataChangeTrigger trigger = filter?.Trigger ?? DataChangeTrigger.StatusValue;
            // A status change passes under every trigger. Under the Status trigger nothing else
            // passes.
            if (value.StatusCode != m_lastValue.StatusCode) return true;
            if (trigger == DataChangeTrigger.Status) return false;
            if (trigger == DataChangeTrigger.StatusValueTimestamp && value.SourceTimestamp != m_lastValue.SourceTimestamp) return true;
            // The absolute deadband applies only when both values are numeric. For example, with
            // last value 10.0 and deadband 0.5, 10.4 is dropped (0.4 is not more than 0.5) and
            // 10.6 passes. Other deadband types fall through to the equality check below.
            if (filter != null && filter.DeadbandType == (uint)DeadbandType.Absolute && IsNumber(value.Value) && IsNumber(m_lastValue.Value))
            {
                return Math.Abs(Convert.ToDouble(value.Value) - Convert.ToDouble(m_lastValue.Value)) > filter.DeadbandValue;
            }
            return !TypeUtils.IsEqual(value.Value, m_lastValue.Value);
        }

        /// <summary>
        /// Counts IConvertible values as numbers, except string, bool and DateTime, which implement
        /// IConvertible but are not treated as numbers for the deadband.
        /// </summary>
        private static bool IsNumber(object value) => value is IConvertible && !(value is string) && !(value is bool) && !(value is DateTime);

        /// <summary>Moves the queued values into the subscription's notification queue; false for event items.</summary>
        public bool Publish(RequestContext context, Queue<MonitoredItemNotification> notifications)
        {
            // Returns false without touching queues or flags when called for an event item.
            if (IsEventItem) return false;
            lock (m_lock)
            {
                ReadyToPublishFlag = false;
                m_triggered = false;
                // With a queue size of 1 no value is marked, even after a replacement.
                bool overflow = m_overflow && m_queueSize > 1;
                m_overflow = false;
                // The count is read before dequeuing, so exactly the values queued at this point
                // are moved.
                int count = m_values.Count;
                for (int ii = 0; ii < count; ii++)
                {
                    DataValue value = m_values.Dequeue();
                    // The marked value is the first one when the oldest were discarded and the
                    // last one when the newest was replaced. Flag bits 0x0480 are ORed into its
                    // existing flag bits.
                    if (overflow && (m_discardOldest ? ii == 0 : ii == count - 1))
                    {
                        value.StatusCode = value.StatusCode.SetFlagBits(value.StatusCode.FlagBits | 0x0480u);
                    }
                    // The client handle is read at publish time, so a handle changed by
                    // ModificationComplete also applies to values queued earlier.
                    notifications.Enqueue(new MonitoredItemNotification { ClientHandle = ClientHandle, Value = value });
                }
            }
            return true;
        }
        #endregion

        #region Events
        /// <summary>Receives an event from the event manager.</summary>
        public void OnEvent(RequestContext context, MonitoredItemHandle itemHandle, GenericEvent e, bool doNotBlockThread) => QueueEvent(context, e, false);

        /// <summary>Queues an event that passes the where clause (refresh events always pass).</summary>
        public void QueueEvent(RequestContext context, GenericEvent e, bool ignoreFilter)
        {
            if (e == null || Deleted) return;
            // The event's own FilterManager is preferred. With no manager at all, the where clause
            // is skipped and an empty field list is queued.
            FilterManager manager = e.Manager ?? m_context?.Server?.FilterManager;
            lock (m_lock)
            {
                if (MonitoringMode == MonitoringMode.Disabled) return;
                if (!ignoreFilter && manager != null && !manager.IsMatch(m_eventFilter, e)) return;
                VariantCollection fields = manager != null ? manager.GetFields(m_eventFilter, e) : new VariantCollection();
                // When the queue is full, the oldest event is dropped or, when not discarding
                // oldest, the incoming event is. No overflow mark is kept for events.
                if (m_events.Count >= m_queueSize)
                {
                    if (m_discardOldest) m_events.Dequeue();
                    else return;
                }
                m_events.Enqueue(fields);
            }
            SignalReady();
        }

        /// <summary>Moves the queued events into the subscription's notification queue; false for data items.</summary>
        public bool Publish(RequestContext context, Queue<EventFieldList> events)
        {
            if (!IsEventItem) return false;
            // Moves every queued event at once, with the current client handle, and clears the
            // trigger so a Sampling item waits for the next SetTriggered.
            lock (m_lock)
            {
                ReadyToPublishFlag = false;
                m_triggered = false;
                while (m_events.Count > 0) events.Enqueue(new EventFieldList { ClientHandle = ClientHandle, EventFields = m_events.Dequeue() });
            }
            return true;
        }
        #endregion
    }
}
