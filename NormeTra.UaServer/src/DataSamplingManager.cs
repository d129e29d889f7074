/*
 * Samples monitored items by polling. Each item passed to StartMonitoring joins a group keyed by
 * the request's locales and user identity, the item's I/O manager and an interval chosen from the
 * configured list. One background thread starts when the first group exists and is interrupted
 * when StopMonitoring removes the last one. On each pass it collects the groups whose NextPoll has
 * passed, reads each group's enabled items in one data transaction on that group's I/O manager,
 * and hands every result to the item's callback. The group and item tables are shared by callers
 * and the polling thread and are touched only under m_lock, while the reads run outside it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// A class that manages data sampling for a server.
    /// </summary>
    public class DataSamplingManager : IDisposable
    {
        #region Private Members

        /// <summary>
        /// Guards m_groups, m_items, each group's Items list and m_pollingThread; taken both by the
        /// public methods and by the polling thread.
        /// </summary>
        private object m_lock = new object();
        private ServerManager m_server;
        /// <summary>
        /// Configured intervals, raised to at least MinPollingInterval, without duplicates and
        /// sorted ascending, so the selection loops can stop at the first value above the request.
        /// </summary>
        private List<uint> m_pollingIntervals;
        /// <summary>
        /// One group instance per equal key (I/O manager, interval, locales, identity);
        /// StopMonitoring drops a group once its item list is empty.
        /// </summary>
        private Dictionary<MonitoringGroupId, MonitoringGroup> m_groups;
        /// <summary>
        /// Items by MonitoredItemId; a repeated id overwrites the entry here.
        /// </summary>
        private Dictionary<uint, MonitoringGroupItem> m_items;
        /// <summary>
        /// Null while no polling thread runs; assigned and cleared only in CheckPollingThreadState
        /// and Dispose.
        /// </summary>
        private Thread m_pollingThread;
        /// <summary>
        /// Floor for configured intervals and fallback for requests below 1; DoPoll also uses it as
        /// the longest sleep between passes.
        /// </summary>
        private const uint MinPollingInterval = 100;

        #endregion

        #region Constructors, Destructor, Initialization
        
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="server">Instance of the ServerManager.</param>
        public DataSamplingManager(ServerManager server)
        {
            m_server = server;
            m_groups = new Dictionary<MonitoringGroupId, MonitoringGroup>();
            m_items = new Dictionary<uint, MonitoringGroupItem>();
            m_pollingIntervals = new List<uint>();

            // Without settings or a SupportedPollingIntervals list the list stays empty, and
            // StartMonitoring then uses the requested interval nearly as given.
            if (server.Settings != null && server.Settings.SupportedPollingIntervals != null)
            {
                foreach (uint interval in server.Settings.SupportedPollingIntervals)
                {
                    // Example: configured values {50, 500, 100} become 100, 500 and 100; the
                    // duplicate 100 is dropped below and the sort gives {100, 500}.
                    uint validInterval = (interval < MinPollingInterval) ? MinPollingInterval : interval;

                    if (!m_pollingIntervals.Contains(validInterval))
                    {
                        m_pollingIntervals.Add(validInterval);
                    }
                }

                m_pollingIntervals.Sort();
            }
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An overrideable version of the Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the thread is interrupted; groups and items stay in the tables.
                Thread thread = m_pollingThread;

                if (thread != null)
                {
                    thread.Interrupt();
                    m_pollingThread = null;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts data sampling for an item.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="handle">The handle.</param>
        /// <param name="request">The request.</param>
        /// <param name="callback">The callback to use when the sample interval expires.</param>
        public double StartMonitoring(RequestContext context, MonitoredItemHandle handle, MonitoredItemCreateRequest request, DataChangeEventHandler callback)
        {
            lock (m_lock)
            {
                // Keeps the largest supported interval not above the request. Example: with {100,
                // 500, 1000} a request of 700 keeps 500 and breaks at 1000, while a request of 50
                // breaks at once and leaves 0.
                uint pollingInterval = 0;

                foreach (uint interval in m_pollingIntervals)
                {
                    if (request.RequestedParameters.SamplingInterval < interval)
                    {
                        break;
                    }

                    pollingInterval = interval;
                }

                // polling is not supported.
                if (pollingInterval == 0)
                {
                    if (m_pollingIntervals.Count == 0)
                    {
                        // always allow ver fast sampling.
                        if (request.RequestedParameters.SamplingInterval < 1)
                        {
                            // Requests below 1 ms (zero or negative among them) fall back to the
                            // minimum interval, as the cast below would give 0.
                            pollingInterval = MinPollingInterval;
                        }
                        else
                        {
                            // The cast drops the fraction, so 250.7 becomes 250.
                            pollingInterval = (uint)request.RequestedParameters.SamplingInterval;
                        }
                    }
                    else
                    {
                        // A request below every supported interval gets the smallest one, so the
                        // result is never below the configured minimum.
                        pollingInterval = m_pollingIntervals[0];
                    }
                }

                // find or create group.
                MonitoringGroupId groupId = new MonitoringGroupId(context, handle.IOManager, pollingInterval);
                MonitoringGroup group = null;

                // Items with equal locales, identity, I/O manager and interval share one group and
                // so one read transaction per pass.
                if (!m_groups.TryGetValue(groupId, out group))
                {
                    m_groups[groupId] = group = new MonitoringGroup(groupId);
                }

                // add item to group.
                MonitoringGroupItem item = new MonitoringGroupItem(group, handle, callback, request);
                group.Items.Add(item);
                // Indexed by id so ModifyMonitoring, SetMonitoringMode and StopMonitoring find the
                // item without scanning the groups.
                m_items[handle.MonitoredItemId] = item;

                // Called with m_lock held; the lock is reentrant, so the nested lock in
                // CheckPollingThreadState does not block.
                CheckPollingThreadState();
                // Returns the interval actually chosen, which may differ from the one requested.
                return pollingInterval;
            }
        }

        /// <summary>
        /// Modifies data sampling for an item.
        /// </summary>
        /// <param name="context">The request context.</param>
        /// <param name="handle">The handle.</param>
        /// <param name="request">The request.</param>
        public double ModifyMonitoring(RequestContext context, MonitoredItemHandle handle, MonitoredItemModifyRequest request)
        {
            lock (m_lock)
            {
                MonitoringGroupItem item = null;

                // An unknown id is not treated as an error: the requested interval is echoed back
                // and nothing changes.
                if (!m_items.TryGetValue(handle.MonitoredItemId, out item))
                {
                    return request.RequestedParameters.SamplingInterval;
                }

                // A request below every supported interval falls back as in StartMonitoring.
                uint pollingInterval = 0;

                foreach (uint interval in m_pollingIntervals)
                {
                    if (request.RequestedParameters.SamplingInterval < interval)
                    {
                        break;
                    }

                    pollingInterval = interval;
                }

                if (pollingInterval == 0)
                {
                    // The nested conditional picks the smallest configured interval, else
                    // MinPollingInterval for requests below 1, else the truncated request.
                    pollingInterval = (m_pollingIntervals.Count > 0) ? m_pollingIntervals[0] : (request.RequestedParameters.SamplingInterval < 1) ? MinPollingInterval : (uint)request.RequestedParameters.SamplingInterval;
                }

                // find or create new group.
                MonitoringGroupId groupId = new MonitoringGroupId(context, handle.IOManager, pollingInterval);
                MonitoringGroup newGroup = null;

                if (!m_groups.TryGetValue(groupId, out newGroup))
                {
                    m_groups[groupId] = newGroup = new MonitoringGroup(groupId);
                }

                // A reference comparison is enough because m_groups holds a single instance per
                // equal key.
                if (!Object.ReferenceEquals(newGroup, item.Group))
                {
                    // move to new group.
                    item.Group.Remove(item);
                    // The item's own Group reference is updated by Modify below.
                    newGroup.Items.Add(item);
                }

                item.Modify(newGroup, request);
                // Unlike StartMonitoring, this returns the requested interval stored by Modify,
                // not the chosen polling interval.
                return item.SamplingInterval;
            }
        }

        /// <summary>
        /// Changes the monitoring mode.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="item">The item.</param>
        /// <param name="monitoringMode">The monitoring mode.</param>
        public void SetMonitoringMode(RequestContext context, MonitoredItemHandle item, MonitoringMode monitoringMode)
        {
            lock (m_lock)
            {
                MonitoringGroupItem monitoredItem = null;

                if (!m_items.TryGetValue(item.MonitoredItemId, out monitoredItem))
                {
                    return;
                }

                // Disabled items stay in their group, but ReadGroup skips them, so they get no
                // reads or callbacks until the mode changes.
                monitoredItem.MonitoringMode = monitoringMode;
            }
        }

        /// <summary>
        /// Stops data sampling for an item.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="item">The item.</param>
        public void StopMonitoring(RequestContext context, MonitoredItemHandle item)
        {
            lock (m_lock)
            {
                MonitoringGroupItem monitoredItem = null;

                if (!m_items.TryGetValue(item.MonitoredItemId, out monitoredItem))
                {
                    return;
                }

                m_items.Remove(item.MonitoredItemId);
                MonitoringGroup group = monitoredItem.Group;
                group.Remove(monitoredItem);

                // Dropping the empty group stops DoPoll from scheduling it and lets
                // CheckPollingThreadState stop the thread when no groups remain.
                if (group.Items.Count == 0)
                {
                    m_groups.Remove(group.Id);
                }

                CheckPollingThreadState();
            }
        }
        
        /// <summary>
        /// Called when a new session is activated.
        /// </summary>
        /// <param name="session">The session that is being activated.</param>
        public void SessionActivated(Session session)
        {
            // nothing to do.
        }

        /// <summary>
        /// Called when a session is closed.
        /// </summary>
        /// <param name="session">The session that is being closed.</param>
        public void SessionClosed(Session session)
        {
            // nothing to do.
        }
        #endregion

        #region Private Members
        
        /// <summary>
        /// Dictionary key for groups. Two ids match when they share the same I/O manager instance
        /// and polling interval, the locales element by element, and an equal user identity.
        /// </summary>
        private class MonitoringGroupId
        {
            public MonitoringGroupId(
                RequestContext context, 
                IIOManager manager, 
                uint pollingInterval)
            {
                PreferredLocales = context.PreferredLocales;
                UserIdentity = context.UserIdentity;
                IOManager = manager;
                PollingInterval = pollingInterval;
            }

            public string[] PreferredLocales { get; private set; }
            public UserIdentity UserIdentity { get; private set; }
            public IIOManager IOManager { get; private set; }
            public uint PollingInterval { get; private set; }

            public override bool Equals(object obj)
            {
                if (Object.ReferenceEquals(obj, this))
                {
                    return true;
                }

                if (Object.ReferenceEquals(obj, null))
                {
                    return false;
                }

                MonitoringGroupId current = obj as MonitoringGroupId;

                if (current == null)
                {
                    return false;
                }

                // The I/O manager compares by reference, so two distinct manager objects always
                // give separate groups.
                if (!Object.ReferenceEquals(current.IOManager, IOManager))
                {
                    return false;
                }

                if (current.PollingInterval != PollingInterval)
                {
                    return false;
                }
                
                // If exactly one locale array is null the ids differ; two null arrays count as
                // equal and fall through.
                if (current.PreferredLocales == null || PreferredLocales == null)
                {
                    if (current.PreferredLocales != PreferredLocales)
                    {
                        return false;
                    }
                }

                if (current.PreferredLocales != null && PreferredLocales != null)
                {
                    if (current.PreferredLocales.Length != PreferredLocales.Length)
                    {
                        return false;
                    }

                    // Locales compare in order, so {en, de} and {de, en} give different groups.
                    for (int ii = 0; ii < current.PreferredLocales.Length; ii++)
                    {
                        if (current.PreferredLocales[ii] != PreferredLocales[ii])
                        {
                            return false;
                        }
                    }
                }

                // Two null identities pass through the reference check below; one null and one set
                // identity do not.
                if (current.UserIdentity != null && UserIdentity != null)
                {
                    if (!current.UserIdentity.Equals(UserIdentity))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!Object.ReferenceEquals(current.UserIdentity, UserIdentity))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Sums the manager, identity and locale hashes. PollingInterval is left out, so ids
            /// that differ only by interval share a hash and Equals tells them apart.
            /// </summary>
            public override int GetHashCode()
            {
                int hashCode = 0;

                if (IOManager != null)
                {
                    hashCode += IOManager.GetHashCode();
                }
                
                if (UserIdentity != null)
                {
                    hashCode += UserIdentity.GetHashCode();
                }
                
                if (PreferredLocales != null)
                {
                    for (int ii = 0; ii < PreferredLocales.Length; ii++)
                    {
                        if (PreferredLocales[ii] != null)
                        {
                            hashCode += PreferredLocales[ii].GetHashCode();
                        }
                    }
                }

                return hashCode;
            }
        }

        /// <summary>
        /// Per-item sampling state: handle, callback, mode, requested interval, and a ReadValueId
        /// built from the node handle's attribute and the request's index range and encoding.
        /// </summary>
        private class MonitoringGroupItem
        {
            public MonitoringGroupItem(MonitoringGroup group, MonitoredItemHandle handle, DataChangeEventHandler callback, MonitoredItemCreateRequest request)
            {
                Group = group;
                ItemHandle = handle;
                MonitoringMode = request.MonitoringMode;
                SamplingInterval = request.RequestedParameters.SamplingInterval;
                Callback = callback;

                // Built once at creation; ModifyMonitoring leaves the attribute, index range and
                // encoding unchanged.
                NodeToRead = new ReadValueId()
                {
                    AttributeId = handle.NodeHandle.AttributeId,
                    IndexRange = request.ItemToMonitor.IndexRange,
                    DataEncoding = request.ItemToMonitor.DataEncoding
                };
            }

            /// <summary>
            /// Changes only the group link and the requested interval; the caller has already moved
            /// the item between group lists.
            /// </summary>
            public void Modify(MonitoringGroup newGroup, MonitoredItemModifyRequest request)
            {
                if (!Object.ReferenceEquals(newGroup, this.Group))
                {
                    Group = newGroup;
                }

                SamplingInterval = request.RequestedParameters.SamplingInterval;
            }

            public uint MonitoredItemId { get { return ItemHandle.MonitoredItemId; } }
            public MonitoredItemHandle ItemHandle { get; private set; }
            public MonitoringMode MonitoringMode { get; set; }
            public double SamplingInterval { get; private set; }
            public DataChangeEventHandler Callback { get; private set; }
            public ReadValueId NodeToRead { get; private set; }
            public MonitoringGroup Group { get; set; }
            /// <summary>
            /// Written by ReportItem before each callback.
            /// </summary>
            public DateTime LastSourceTimestamp { get; set; }
        }

        /// <summary>
        /// Shared schedule for its items; NextPoll starts at creation time, so the group is due on
        /// the next DoPoll pass.
        /// </summary>
        private class MonitoringGroup
        {
            public MonitoringGroup(MonitoringGroupId groupId)
            {
                Id = groupId;
                PollingInterval = groupId.PollingInterval;
                Items = new List<MonitoringGroupItem>();
                LastPoll = Utils.GetTickCount();
                NextPoll = LastPoll;
            }

            public MonitoringGroupId Id { get; private set; }
            public uint PollingInterval { get; }
            public long LastPoll { get; set; }
            public long NextPoll { get; set; }
            public List<MonitoringGroupItem> Items { get; private set; }

            /// <summary>
            /// Matches by MonitoredItemId rather than by reference, and removes only the first
            /// match.
            /// </summary>
            public void Remove(MonitoringGroupItem item)
            {
                for (int ii = 0; ii < Items.Count; ii++)
                {
                    if (Items[ii].MonitoredItemId == item.MonitoredItemId)
                    {
                        Items.RemoveAt(ii);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the background thread when groups exist and none is running, and interrupts and
        /// clears it when the table is empty.
        /// </summary>
        private void CheckPollingThreadState()
        {
            lock (m_lock)
            {
                if (m_groups.Count > 0)
                {
                    if (m_pollingThread == null)
                    {
                        m_pollingThread = new Thread(DoPoll);
                        // A background thread does not keep the process alive when it exits.
                        m_pollingThread.IsBackground = true;
                        m_pollingThread.Start();
                    }
                }
                else if (m_pollingThread != null)
                {
                    m_pollingThread.Interrupt();
                    m_pollingThread = null;
                }
            }
        }

        /// <summary>
        /// Polling loop: collect due groups under the lock, read them outside it, then sleep until
        /// the earliest NextPoll.
        /// </summary>
        private void DoPoll()
        {
            try
            {
                while (true)
                {
                    long now = Utils.GetTickCount();

                    // Due groups are copied out so ReadGroup, which calls into the I/O manager,
                    // runs without holding m_lock.
                    Stack<MonitoringGroup> groups = new Stack<MonitoringGroup>();

                    lock (m_lock)
                    {
                        foreach (MonitoringGroup group in m_groups.Values)
                        {
                            if (group.NextPoll <= now)
                            {
                                groups.Push(group);
                            }
                        }
                    }

                    while (groups.Count > 0)
                    {
                        try
                        {
                            // Each group's failure is logged separately so one bad group does not
                            // stop polling of the others; an interrupt ends the thread.
                            ReadGroup(groups.Pop());
                        }
                        catch (Exception e) when (!(e is ThreadInterruptedException))
                        {
                            TraceServerInternalModuleInfo.Error(e, "Unexpected reading group.");
                        }
                    }

                    long timeNow = Utils.GetTickCount();
                    // Stays at MaxValue if no groups remain, and the cap below then limits the
                    // sleep.
                    long timeNextCheck = Int64.MaxValue;

                    lock (m_lock)
                    {
                        foreach (MonitoringGroup group in m_groups.Values)
                        {
                            if (timeNextCheck > group.NextPoll)
                            {
                                timeNextCheck = group.NextPoll;
                            }
                        }
                    }

                    // sleep until next group needs to be polled.
                    long sleepTime = timeNextCheck - timeNow;
                    // The cap keeps the wait at most 100 ms so new or modified groups are noticed
                    // soon, and with no groups left (MaxValue) the thread still sleeps. A group
                    // that is already overdue gives a negative value, and the next pass runs
                    // without sleeping.
                    sleepTime = Math.Min(sleepTime, (long)MinPollingInterval);

                    if (sleepTime > 0)
                    {
                        Thread.Sleep((int)sleepTime);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // all polling has stopped.
            }
            catch (Exception e)
            {
                TraceServerInternalModuleInfo.Error(e, "Unexpected error in polling thread.");
            }
        }

        /// <summary>
        /// Reads one group's enabled items in one data transaction, with a context built from the
        /// group's locales and identity. Results reach callbacks through
        /// OnReadCompleteEventHandler, or directly when a read cannot start.
        /// </summary>
        void ReadGroup(MonitoringGroup group)
        {
            RequestContext context = new RequestContext(m_server, group.Id.PreferredLocales, group.Id.UserIdentity, ServiceType.Read);
            Stack<MonitoringGroupItem> items = null;
            uint numberOfNodesToRead = 0;

            lock (m_lock)
            {
                items = new Stack<MonitoringGroupItem>();

                foreach (MonitoringGroupItem item in group.Items)
                {
                    if (item.MonitoringMode != MonitoringMode.Disabled)
                    {
                        items.Push(item);
                    }
                }

                // The count passed to the transaction covers the whole group, disabled items
                // included, while only the enabled items are read.
                numberOfNodesToRead = (uint)group.Items.Count;

                // The schedule advances before the read, so a group that is not read or fails to
                // start its transaction still waits for its next interval. It advances from the
                // previous NextPoll, not from now, so intervals do not drift; after a long stall
                // the group stays due and is polled on every pass until it catches up.
                long nextPoll = group.NextPoll;
                
                // Example: PollingInterval 500 and NextPoll 1000 give NextPoll 1500 and LastPoll
                // 1000.
                group.NextPoll = nextPoll + group.PollingInterval;
                group.LastPoll = nextPoll;
            }

            // With every item disabled, no transaction is opened, although the schedule has
            // already advanced.
            if (items.Count == 0)
            {
                return;
            }

            TransactionHandle transaction = null;

            // Completions go to OnReadCompleteEventHandler, which finds the item through each
            // operation handle's UserData rather than through the group passed here.
            StatusCode error = group.Id.IOManager.BeginDataTransaction(
                context,
                numberOfNodesToRead,
                0,
                TimestampsToReturn.Both,
                TransactionType.Read,
                OnReadCompleteEventHandler,
                group,
                out transaction);

            // If the transaction cannot start, every enabled item gets a DataValue carrying the
            // error instead of a reading.
            if (StatusCode.IsBad(error))
            {
                while (items.Count > 0)
                {
                    ReportItem(items.Pop(), new DataValue(error));
                }

                return;
            }

            while (items.Count > 0)
            {
                MonitoringGroupItem item = items.Pop();
                NodeAttributeOperationHandle nodeToRead = new NodeAttributeOperationHandle(item.ItemHandle.NodeHandle);
                nodeToRead.Transaction = transaction;
                // Lets OnReadCompleteEventHandler map the finished read back to its item.
                nodeToRead.UserData = item;

                error = group.Id.IOManager.BeginRead(nodeToRead, item.NodeToRead);
                
                // A per-item start failure is reported at once, and the other items carry on in
                // the same transaction.
                if (StatusCode.IsBad(error))
                {
                    ReportItem(item, new DataValue(error));
                }
            }

            // Called after all reads are queued, including when some of them failed to start.
            group.Id.IOManager.FinishDataTransaction(transaction);
        }

        /// <summary>
        /// Stores the source timestamp and forwards the value with the server's default request
        /// context; exceptions from the callback are logged so they do not reach the polling loop.
        /// </summary>
        private void ReportItem(MonitoringGroupItem item, DataValue dataValue)
        {
            try
            {
                item.LastSourceTimestamp = dataValue.SourceTimestamp;
                item.Callback(m_server.DefaultRequestContext, item.ItemHandle, dataValue, false);
            }
            catch (Exception e)
            {
                TraceServerInternalModuleInfo.Error(e, "Unexpected error in on ReportItem.");
            }
        }
        
        /// <summary>
        /// Transaction callback for each finished read; the item comes from the UserData set in
        /// ReadGroup.
        /// </summary>
        private void OnReadCompleteEventHandler(
            NodeAttributeOperationHandle nodeHandle,
            object userData,
            DataValue dataValue,
            bool doNotBlockThread)
        {
            MonitoringGroupItem item = (MonitoringGroupItem)nodeHandle.UserData;
            ReportItem(item, dataValue);
        }
        #endregion
    }
}
