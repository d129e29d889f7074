#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using NormeTra.UaBase;
using NormeTra.UaServer;

#endregion Using Directives

namespace NormeTra.UaServer
{
	/// <summary>
	/// Implements the server side of an OPC UA Subscription.
	/// </summary>
    public class Subscription : IDisposable
	{
		#region Constructors

		/// <summary>
		/// Initializes the object when it is created.
		/// </summary>
        public Subscription(
			ServerManager server,
			Session session,
			SubscriptionLimits limits,
			uint subscriptionId,
			double publishingInterval,
			uint maxLifetimeCount,
			uint maxKeepAliveCount, 
			uint maxNotificationsPerPublish,
			byte priority,
			bool publishingEnabled)
		{
			if (server == null) throw new ArgumentNullException("server");
			if (session == null) throw new ArgumentNullException("session");
			if (limits == null) throw new ArgumentNullException("limits");

            m_server = server;
			m_session = session;
			m_limits = limits;
			m_id = subscriptionId;

			m_publishingInterval = publishingInterval;
            m_maxLifetimeCount = maxLifetimeCount;
            m_maxKeepAliveCount = maxKeepAliveCount;
            m_maxNotificationsPerPublish = maxNotificationsPerPublish;
            m_publishingEnabled = publishingEnabled;
			m_priority = priority;

			m_publishTimerBaseline = Utils.GetTickCount();
			// The expiry is a millisecond offset from m_publishTimerBaseline, not an absolute
			// tick. The first check fires once one interval has elapsed since construction.
			m_publishTimerExpiry = (long)publishingInterval;
			// The counter starts one below the max, so the first expired tick reaches the max and
			// a keep-alive goes out at once. With a max of 10, it starts at 9 and is 10 after one
			// tick.
			m_keepAliveCounter = maxKeepAliveCount-1;
            m_lifetimeCounter = 0;
            m_waitingForPublish = false;
			// Cap on retained messages, used by InnerPublish when queuing for retransmits.
			m_maxMessageCount = limits.MaxMessageQueueSize;
            m_sentMessages = new List<NotificationMessage>();

            m_monitoredItems = new Dictionary<uint,LinkedListNode<MonitoredItem>>();
            m_itemsToCheck = new LinkedList<MonitoredItem>();
            m_itemsToCheckAndPublish = new LinkedList<MonitoredItem>();
            m_itemsToPublish = new LinkedList<MonitoredItem>();
			m_refreshInProgress = false;

			// Numbering starts at 1. Acknowledge reports 0 as invalid rather than unknown.
			m_sequenceNumber = 1;
			m_diagnostics    = new SubscriptionDiagnosticsModel(m_server);
			m_diagnostics.SessionId = m_session.Id;
			m_diagnostics.SubscriptionId = m_id;
			m_diagnostics.Priority = priority;
			m_diagnostics.PublishingInterval = publishingInterval;
			m_diagnostics.MaxKeepAliveCount = maxKeepAliveCount;
			m_diagnostics.MaxLifetimeCount = maxLifetimeCount;
			m_diagnostics.MaxNotificationsPerPublish = maxNotificationsPerPublish;
			m_diagnostics.PublishingEnabled = publishingEnabled;
			m_diagnostics.ModifyCount = 0;
			m_diagnostics.EnableCount = 0;
			m_diagnostics.DisableCount = 0;
			m_diagnostics.RepublishRequestCount = 0;
			m_diagnostics.RepublishMessageRequestCount = 0;
			m_diagnostics.RepublishMessageCount = 0;
			m_diagnostics.TransferRequestCount = 0;
			m_diagnostics.TransferredToSameClientCount = 0;
			m_diagnostics.TransferredToAltClientCount = 0;
			m_diagnostics.PublishRequestCount = 0;
			m_diagnostics.DataChangeNotificationsCount = 0;
			m_diagnostics.EventNotificationsCount = 0;
			m_diagnostics.NotificationsCount = 0;
			m_diagnostics.LatePublishRequestCount = 0;
			m_diagnostics.CurrentKeepAliveCount = 0;
			m_diagnostics.CurrentLifetimeCount = 0;
			m_diagnostics.UnacknowledgedMessageCount = 0;
			m_diagnostics.DiscardedMessageCount = 0;
			m_diagnostics.MonitoredItemCount = 0;
			m_diagnostics.DisabledMonitoredItemCount = 0;
			m_diagnostics.MonitoringQueueOverflowCount = 0;
			m_diagnostics.EventQueueOverflowCount = 0;
			m_diagnostics.NextSequenceNumber = (uint)m_sequenceNumber;

			// The diagnostics node sits under the server's subscription diagnostics array, with
			// the id as its browse name.
			AddNodeSettings settings = new AddNodeSettings();
			settings.BrowseName      = m_id.ToString();
			settings.ParentNodeId    = VariableIds.Server_ServerDiagnostics_SubscriptionDiagnosticsArray;
			settings.ReferenceTypeId = ReferenceTypeIds.HasComponent;
			settings.TypeDefinitionId= VariableTypeIds.SubscriptionDiagnosticsType;
			settings.Attributes = new VariableAttributes();

			m_server.RootNodeManager.AddNode(
				server.DefaultRequestContext,
				settings,
				out m_subscriptionNodeId);

			m_diagnostics.ModelHandle = m_server.RootNodeManager.LinkModelToNode(m_subscriptionNodeId, m_diagnostics, null, null, 1000);

			// Also referenced from the owning session's array. Transfer moves this reference.
			m_server.RootNodeManager.AddReference(
				server.DefaultRequestContext,
				m_session.SubscriptionDiagnosticsArrayNodeId,
				ReferenceTypeIds.HasComponent,
				false, 
				m_subscriptionNodeId, 
				true);

			// grant access to all operations on the node for the session.
			m_server.RootNodeManager.CoreNodeManager.SetNodePermissions(
				m_subscriptionNodeId, 
				m_server.RootNodeManager.CoreNodeManager.GetNodePermission(m_session.Id),
				true);
		}
        #endregion // Constructors

        /// <seealso cref="IDisposable" />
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
                // Only local bookkeeping is cleared. Stopping the underlying monitoring is done by
                // Delete.
                lock (m_lock)
                {
                    // make sure everything queued or published is removed.
                    m_monitoredItems.Clear();
                    m_sentMessages.Clear();
                    m_itemsToCheck.Clear();
                    m_itemsToCheckAndPublish.Clear();
                    m_itemsToPublish.Clear();
                }
            }
        }

        #region Public Properties

        /// <summary>
        /// The session that owns the subscription.
        /// </summary>
        public Session Session
		{
			get { return m_session; }
		}

		/// <summary>
		/// The subscription identifier.
		/// </summary>
		public uint Id
		{
			get { return m_id;}
		}

		/// <summary>
		/// The session identifier.
		/// </summary>
		public NodeId SessionId
		{
			get
			{
				lock (m_lock)
				{
					if (m_session == null) 
                        return null;
					return m_session.Id;
				}
			}
		}

		/// <summary>
		/// Gets the lock object used to ensure atomic access to the diagnostics.
		/// </summary>
		public object DiagnosticsLock
		{
			// The diagnostics model is itself the lock object, matching every lock on
			// m_diagnostics in this class. Hold it to read counters consistently.
			get { return m_diagnostics; }
		}

		/// <summary>
		/// Gets the diagnostics for the subscription.
		/// </summary>
		/// <value>The diagnostics.</value>
		public SubscriptionDiagnosticsModel Diagnostics
		{
			get { return m_diagnostics; }
		}

		/// <summary>
		/// Gets the publishing rate for the subscription.
		/// </summary>
		public double PublishingInterval
		{
            get 
            {
                lock (m_lock)
                {
                    return m_publishingInterval; 
                }
            }
		}

        /// <summary>
        /// Gets the number of monitored items.
        /// </summary>
        public int MonitoredItemCount
        {
            get 
            {
                lock (m_lock)
                {
                    return m_monitoredItems.Count; 
                }
            }
        }

		/// <summary>
		/// The priority assigned to the subscription when it was created.
		/// </summary>
		public byte Priority
		{
			get { return m_priority; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Cancels the subscription by deleting all monitored items.
		/// </summary>
		public void Delete(RequestContext context)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerModuleInfo>.ProgramFlow("=> Subscription.Delete");
			}
			try 
			{
				// Expired is set first, so VerifySession and Publish reject requests while the
				// items are torn down.
				m_expired = true;

				// ensure the subscription diagnostics node is deleted.
				m_server.RootNodeManager.UnlinkModelFromNode(m_subscriptionNodeId, m_diagnostics.ModelHandle);
				m_server.RootNodeManager.DeleteNode(m_server.DefaultRequestContext, m_subscriptionNodeId, true);

				// build a list of monitored items.
				List<MonitoredItemHandle> handles = new List<MonitoredItemHandle>();

				// process monitored items.
				lock (m_lock)
				{
					// A node belongs to at most one of the three lists, so each handle is
					// collected once.
					while (m_itemsToCheck.Count > 0)
					{
						LinkedListNode<MonitoredItem> monitoredItem = m_itemsToCheck.First;
                        m_itemsToCheck.RemoveFirst();
						handles.Add(monitoredItem.Value.ItemHandle);
					}

					while (m_itemsToCheckAndPublish.Count > 0)
					{
						LinkedListNode<MonitoredItem> monitoredItem = m_itemsToCheckAndPublish.First;
						m_itemsToCheckAndPublish.RemoveFirst();
						handles.Add(monitoredItem.Value.ItemHandle);
					}

					while (m_itemsToPublish.Count > 0)
					{
						LinkedListNode<MonitoredItem> monitoredItem = m_itemsToPublish.First;
						m_itemsToPublish.RemoveFirst();
						handles.Add(monitoredItem.Value.ItemHandle);
					}

					foreach (LinkedListNode<MonitoredItem> monitoredItemNode in m_monitoredItems.Values)
					{
						// Deleted lets triggering lists that still reference these items drop
						// them.
						monitoredItemNode.Value.Deleted = true;
					}

					m_monitoredItems.Clear();
				}

				// organize the monitored items.
				List<MonitoredItemOperationHandle> operationHandles = new List<MonitoredItemOperationHandle>(handles.Count);
				Dictionary<IIOManager,TransactionHandle> dataTransactions = new Dictionary<IIOManager,TransactionHandle>();
				Dictionary<IEventManager, TransactionHandle> eventTransactions = new Dictionary<IEventManager,TransactionHandle>();
				
				for (int ii = 0; ii < handles.Count; ii++)
				{
					MonitoredItemHandle handle = handles[ii];
					
					if (handle == null)
					{
						continue;
					}

					// use a transaction so the number of delete calls can be kept to a minimum.
					if(handle.ItemType == MonitoredItemType.Data)
					{
						TransactionHandle transaction = null;

						// Each IO or event manager gets one transaction, opened on first use and
						// shared by all of its items.
						if (!dataTransactions.TryGetValue(handle.IOManager, out transaction))
						{
							if (StatusCode.IsBad(handle.IOManager.BeginDataTransaction(
								context,
								(uint)handles.Count,
								0,
								TimestampsToReturn.Neither,
								TransactionType.DeleteMonitoredItems,
								new StopMonitoringCompleteEventHandler(OnDeleteMonitoredItemsComplete),
								null,
								out transaction)))
							{
								// If a transaction cannot be opened, the item is left out of the
								// stop calls.
								continue;
							}

							dataTransactions.Add(handle.IOManager, transaction);
						}

						operationHandles.Add(
							new MonitoredItemOperationHandle(handle) 
							{ 
								Index       = ii,
								Transaction = transaction 
							}
						);
					}

					else
					{
						TransactionHandle transaction = null;
						
						if (!eventTransactions.TryGetValue(handle.EventManager, out transaction))
						{
							if (StatusCode.IsBad(handle.EventManager.BeginEventTransaction(
								context,
								(uint)handles.Count,
								TransactionType.DeleteMonitoredItems,
								new StopMonitoringCompleteEventHandler(OnDeleteMonitoredItemsComplete),
								null,
								out transaction)))
							{
								continue;
							}

							eventTransactions.Add(handle.EventManager, transaction);
						}

						operationHandles.Add(
							new MonitoredItemOperationHandle(handle) 
							{ 
								Index       = ii,
								Transaction = transaction 
							}
						);
					}
				}

				// call begin.
				if (operationHandles.Count > 0)
				{
					for (int ii = 0; ii < operationHandles.Count; ii++)
					{
						MonitoredItemOperationHandle operationHandle = operationHandles[ii];

						if (operationHandle.EventManager == null)
						{
							operationHandle.IOManager.BeginStopDataMonitoring(operationHandle);
						}
						else
						{
							operationHandle.EventManager.BeginStopEventMonitoring(operationHandle);
						}
					}
				}

				// complete the data transactions.
				foreach (KeyValuePair<IIOManager,TransactionHandle> dataTransaction in dataTransactions)
				{
					// Transactions are finished only after every Begin call, so each manager
					// receives its whole batch.
					dataTransaction.Key.FinishDataTransaction(dataTransaction.Value);
				}

				// complete the event transactions.
				foreach (KeyValuePair<IEventManager,TransactionHandle> eventTransaction in eventTransactions)
				{
					eventTransaction.Key.FinishEventTransaction(eventTransaction.Value);
				}
			}

			catch (Exception e)
			{
				// Failures are traced and swallowed, so Delete never throws.
				TraceBase<TraceServerInternalModuleInfo>.Error(e, "Delete subscription failed.");
			}

			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerModuleInfo>.ProgramFlow("<= Subscription.Delete");
				}
			}
		}

		/// <summary>
		/// Handle the completion of a delete monitored items operation.
		/// </summary>
		private void OnDeleteMonitoredItemsComplete(
			MonitoredItemOperationHandle operationHandle, 
			object callbackData,
			StatusCode result,
			bool doNotBlockThread)
		{
			if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerModuleInfo>.ProgramFlow("=> Subscription.OnDeleteMonitoredItemsComplete");
			}
			// Stop results are not used.
			try 
			{
				// ignored.
			}
			finally
			{
				if (TraceBase<TraceServerModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerModuleInfo>.ProgramFlow("<= Subscription.OnDeleteMonitoredItemsComplete");
				}
			}
		}

		/// <summary>
		/// Checks if the subscription should produce a publish response now.
		/// </summary>
		public PublishingState PublishTimerExpired()
		{
			lock (m_lock)
			{
				long currentTickCount = Utils.GetTickCount();
				long timeSinceBaseline = currentTickCount - m_publishTimerBaseline; 

                // generate another notification message if queue has more.
				if (m_moreNotifications && m_lastSentMessage < m_sentMessages.Count)
				{				
                    // Some messages of a multi-message batch have not been handed out yet, so ask
                    // for another publish at once without touching the timer or the counters.
                    return PublishingState.WaitingForPublish;
				}

                // nothing to do if the publish timer has not expired yet.
                if (m_publishTimerExpiry >= timeSinceBaseline)
                {
                    // The timer has not expired yet (the comparison is >=, so a tick exactly at
                    // expiry still waits). A publish announced earlier that has not been collected
                    // keeps the subscription waiting.
                    if (m_waitingForPublish)
                    {
                        return PublishingState.WaitingForPublish;
                    }

                    return PublishingState.Idle;
                }

                // reset publish timer.
                while (m_publishTimerExpiry < timeSinceBaseline)
                {
                    m_publishTimerExpiry += (long)m_publishingInterval;
                }

				// The flag is still set from an earlier tick, so the client never collected what
				// was announced and this tick counts against the lifetime. With a max lifetime of
				// 3, the third late tick in a row returns Expired.
				if (m_waitingForPublish)
				{
                    m_lifetimeCounter++;

					lock (m_diagnostics)
					{
                        m_diagnostics.LatePublishRequestCount++;
						m_diagnostics.CurrentLifetimeCount = m_lifetimeCounter;
					}

					if (m_lifetimeCounter >= m_maxLifetimeCount)
					{
                        return PublishingState.Expired;						
					}
				}
				
				// Keep-alive ticks accumulate on every expired tick and are reset only when
				// Publish returns a message. Starting at max-1 makes the first tick with nothing
				// ready send a keep-alive.
				m_keepAliveCounter ++;

				lock (m_diagnostics)
				{
					m_diagnostics.CurrentKeepAliveCount = m_keepAliveCounter;
				}

				// check if any monitored items are ready to publish.

                // first check items that after being republished no longer have any items ready.
				if (m_publishingEnabled && m_session != null)
				{
                    // Only items in m_itemsToPublish and m_itemsToCheckAndPublish are scanned.
                    // Items in m_itemsToCheck have nothing ready, so they can never set
                    // haveEnabledItem.
                    LinkedListNode<MonitoredItem> monitoredItemNode = m_itemsToPublish.First;
                    bool haveEnabledItem = false;

                    while (monitoredItemNode != null)
                    {
                        LinkedListNode<MonitoredItem> next = monitoredItemNode.Next;

                        if (monitoredItemNode.Value.IsReadyToPublish)
                        {
                            haveEnabledItem = true;
                            break;
                        }

                        monitoredItemNode = next;
                    }

                    if (!haveEnabledItem)
                    {
                        monitoredItemNode = m_itemsToCheckAndPublish.First;

                        while (monitoredItemNode != null)
                        {
                            LinkedListNode<MonitoredItem> next = monitoredItemNode.Next;

						if (monitoredItemNode.Value.IsReadyToPublish)
						{
							    haveEnabledItem = true;
                                break;
                            }

                            monitoredItemNode = next;
                        }
                    }
					

                    if (haveEnabledItem)
                    {
						// Marked as waiting so that the next expired tick without an intervening
						// Publish counts as a late request.
						m_waitingForPublish = true;
					    
						return PublishingState.NotificationsAvailable;
					}
				}

                // check if just need to send a keep alive.
                if (m_keepAliveCounter >= m_maxKeepAliveCount)
                {
					// A keep-alive is due once the counter reaches the max, whether or not
					// publishing is enabled.
					m_waitingForPublish = true;

                    return PublishingState.NotificationsAvailable;
                }

				return PublishingState.Idle;
			}
		}

		/// <summary>
		/// Called when the session that owns the subscription is closed.
		/// </summary>
		public void SessionClosed()
		{
			// Only the diagnostics lose the session id. m_session is kept, and VerifySession still
			// compares against it.
			lock (m_diagnostics)
			{
				m_diagnostics.SessionId = null;
			}
		}

		/// <summary>
		/// Resends any data if publishing is blocked.
		/// </summary>
		public void ResendData(RequestContext context)
		{
			lock (m_lock)
			{
				VerifySession(context);

                // check all monitored items.
                foreach (LinkedListNode<MonitoredItem> monitoredItem in m_monitoredItems.Values)
                {
                    // The last value of every item is requeued. Items in either check list move to
                    // m_itemsToPublish. Items already there stay put, and after the first move the
                    // second test no longer matches.
                    monitoredItem.Value.RequeueLastValue();

                    if (Object.ReferenceEquals(monitoredItem.List, m_itemsToCheck))
                    {
                        monitoredItem.List.Remove(monitoredItem);
                        m_itemsToPublish.AddLast(monitoredItem);
                    }

                    if (Object.ReferenceEquals(monitoredItem.List, m_itemsToCheckAndPublish))
                    {
                        monitoredItem.List.Remove(monitoredItem);
                        m_itemsToPublish.AddLast(monitoredItem);
                    }
                }
			}
		}

		/// <summary>
		/// Transfers the subscription to another session.
		/// </summary>
		public TransferResult Transfer(RequestContext context, bool sendInitialValues)
		{
			TransferResult result = new TransferResult();

            if (context.Session == null || context.Session.Identity == null)
            {
                return new TransferResult() { StatusCode = StatusCodes.BadUserAccessDenied };
            }

            bool sameClient = false;
			NodeId formerSubscriptionDiagnosticsArrayId = null;

			lock (m_lock)
			{
				// With no current owner, the user checks are skipped.
				if (m_session != null)
				{
					// verify user.
                    if (m_session.Identity == null || m_session.Identity.TokenType == UserTokenType.Anonymous)
                    {
                        return new TransferResult() { StatusCode = StatusCodes.BadUserAccessDenied };
                    }

                    // The same user: the same token type and user name or certificate.
                    if (!context.Session.Identity.Equals(m_session.Identity))
                    {
                        return new TransferResult() { StatusCode = StatusCodes.BadUserAccessDenied };
					}

					if (context.Session.ClientCertificate == null || m_session.ClientCertificate == null)
					{
						// With a certificate missing on either side, the client counts as the same
						// only when both are missing.
						sameClient = context.Session.ClientCertificate == m_session.ClientCertificate;
					}
					else
					{
						sameClient = context.Session.ClientCertificate.Thumbprint == m_session.ClientCertificate.Thumbprint;
					}

					// Remembered so the diagnostics reference can be moved after m_lock is
					// released.
					formerSubscriptionDiagnosticsArrayId = m_session.SubscriptionDiagnosticsArrayNodeId;
				}

				// build a list of notifications waiting to be transmitted.
				m_session = context.Session;
	
				// m_session now refers to the new session, so VerifySession accepts only the new
				// owner from here on. The retained messages up to index m_lastSentMessage are
				// reported as available.
				for (int ii = 0; ii <= m_lastSentMessage && ii < m_sentMessages.Count; ii++)
				{
					result.AvailableSequenceNumbers.Add(m_sentMessages[ii].SequenceNumber);
				}

				// check if all of the monitored items need to send the initial value.
				if (sendInitialValues)
				{
                    foreach (LinkedListNode<MonitoredItem> monitoredItem in m_monitoredItems.Values)
                    {
                        monitoredItem.Value.RequeueLastValue();

						if (Object.ReferenceEquals(monitoredItem.List, m_itemsToCheck))
						{
			                monitoredItem.List.Remove(monitoredItem);
                            m_itemsToPublish.AddLast(monitoredItem);
						}

						if (Object.ReferenceEquals(monitoredItem.List, m_itemsToCheckAndPublish))
						{
			                monitoredItem.List.Remove(monitoredItem);
                            m_itemsToPublish.AddLast(monitoredItem);
						}
					}

					// trace the transfer.
					TraceBase<TraceServerModuleInfo>.Error("PUBLISH TRANSFERRED {0}", this.Session.Id);
				}
			}

			// transfer the references in the address space.
			if (formerSubscriptionDiagnosticsArrayId != null)
			{
				// Address-space references are moved outside m_lock.
				m_server.RootNodeManager.DeleteReference(
					m_server.DefaultRequestContext,
					formerSubscriptionDiagnosticsArrayId,
					ReferenceTypeIds.HasComponent,
					false, 
					m_subscriptionNodeId, 
					true);
			}

			m_server.RootNodeManager.AddReference(
				m_server.DefaultRequestContext,
				m_session.SubscriptionDiagnosticsArrayNodeId,
				ReferenceTypeIds.HasComponent,
				false, 
				m_subscriptionNodeId, 
				true);

			// update diagnostics
			lock (m_diagnostics)
			{
				m_diagnostics.SessionId = m_session.Id;
				m_diagnostics.TransferRequestCount++;

				if (sameClient)
				{
					m_diagnostics.TransferredToSameClientCount++;
				}
				else
				{
					m_diagnostics.TransferredToAltClientCount++;
				}
			}

			// return results.
			return result;
		}

        /// <summary>
        /// Resets the keep alive count.
        /// </summary>
        private void ResetKeepaliveCount()
		{
			// The caller holds m_lock.
			m_keepAliveCounter = 0;

            lock (m_diagnostics)
            {
				m_diagnostics.CurrentKeepAliveCount = 0;
            }
        }

        /// <summary>
        /// Resets the lifetime count.
        /// </summary>
        private void ResetLifetimeCount()
        {
            // The caller holds m_lock.
            m_lifetimeCounter = 0;

			lock (m_diagnostics)
            {
				m_diagnostics.CurrentLifetimeCount = 0;
            }
        }

		/// <summary>
		/// Acknowledges the specified sequence number.
		/// </summary>
		public StatusCode Acknowledge(RequestContext context, uint sequenceNumber)
		{
			lock (m_lock)
			{
				VerifySession(context);
				// The lifetime count is reset before the lookup, so even an unknown number keeps
				// the subscription alive.
				ResetLifetimeCount();

				for (int ii = 0; ii < m_sentMessages.Count; ii++)
				{
					if (m_sentMessages[ii].SequenceNumber == sequenceNumber)
					{
                        // move the position in the list if the removed item was before the last sent message.
                        if(m_lastSentMessage > ii)
                        {
						    m_lastSentMessage--;
                        }

						m_sentMessages.RemoveAt(ii);
						return StatusCodes.Good;
					}
				}

				// check for ack of 0.
				if (sequenceNumber == 0)
				{
					// 0 only reaches this point when no retained message carries that number.
					return StatusCodes.BadSequenceNumberInvalid;
				}

				// at least the sequence number was correct for another subscription.
				return StatusCodes.BadSequenceNumberUnknown;
			}
		}

		/// <summary>
		/// Called when a new publish request arrives.
		/// </summary>
		public NotificationMessage Publish(
			RequestContext context, 
			out UInt32Collection availableSequenceNumbers,
			out bool moreNotifications)
		{
			if (context == null) throw new ArgumentNullException("context");

			NotificationMessage message = null;

			lock (m_lock)
			{
                moreNotifications = false;
                availableSequenceNumbers = null;

                // check if subscription has been closed.
                if (m_expired)
                {
                    // Once expired, no counters change and no response is built.
                    return null;
                }

                try
				{
					lock (m_diagnostics)
					{
						m_diagnostics.PublishRequestCount++;
					}

					// clear waiting flag.
					m_waitingForPublish =  false;

					// process publishing request.
					message = InnerPublish(context, out availableSequenceNumbers, out moreNotifications);
					// Runs only when InnerPublish returned normally, so the out list is set.
					lock (m_diagnostics)
					{
						m_diagnostics.UnacknowledgedMessageCount = (uint)availableSequenceNumbers.Count;
					}
				}
				
				finally
				{
					// reset the keep alive counter if a notification message was generated.
					if (message != null)
					{
						// Counters reset only when a message came back. A null result, or an
						// exception, leaves keep-alive and lifetime counting on.
						ResetKeepaliveCount();

						// Tells PublishTimerExpired to ask for the next message of a multi-message
						// batch.
						m_moreNotifications = moreNotifications;

						// the timeout resets after everytime a response is produced.
						ResetLifetimeCount();
					}
				}
			}

			return message;
		}

		/// <summary>
		/// Called if the publishing request timed out.
		/// </summary>
		public void PublishTimeout()
		{
			// Once expired, every later request fails VerifySession and Publish returns null.
			Trace.TraceError(String.Format("PUBLISH TIMEOUT #{0} {1}ms LT={2}/{3} KA={4}/{5}", m_id, m_publishingInterval, m_lifetimeCounter, m_maxLifetimeCount, m_keepAliveCounter, m_maxKeepAliveCount));
			m_expired = true;
		}

		/// <summary>
		/// Creates a message to report status change.
		/// </summary>
		public NotificationMessage NewStatusMessage(StatusCode status)
		{
			NotificationMessage message = null;

			lock (m_lock)
			{
				// prepare next message.
				message = new NotificationMessage();

				message.SequenceNumber = (uint)m_sequenceNumber;
				message.PublishTime    = DateTime.UtcNow;

				// The number is consumed, but the message is not retained, so it cannot be
				// acknowledged or republished.
				Utils.IncrementIdentifier(ref m_sequenceNumber);

				lock (m_diagnostics)
				{
					m_diagnostics.NextSequenceNumber = (uint)m_sequenceNumber;
				}

				StatusChangeNotification notification = new StatusChangeNotification();
				notification.Status = status;

				message.NotificationData.Add(new ExtensionObject(notification));
			}
			
			return message;
		}
		#endregion

		#region Private Methods
		
		/// <summary>
		/// Called when a new publish request arrives.
		/// </summary>
		private NotificationMessage InnerPublish(
			RequestContext context,
			out UInt32Collection availableSequenceNumbers,
			out bool moreNotifications)
		{
			// m_keepAliveCounter is read before anything changes. Reaching the max means a
			// response is owed even if nothing is ready.
			VerifySession(context);

			// check if minimum time has passed.
			bool moreUpdates = m_keepAliveCounter >= m_maxKeepAliveCount;

			// generate some dignostic info.
			availableSequenceNumbers = new UInt32Collection();
			moreNotifications = false;

			// check if waiting for the client to acknowledge the next set of notifications

			if (m_lastSentMessage < m_sentMessages.Count)
			{
                // Messages left over from an earlier multi-message batch are handed out one per
                // call before any new notifications are collected.
                for (int ii = 0; ii <= m_lastSentMessage && ii < m_sentMessages.Count; ii++)
				{
					availableSequenceNumbers.Add(m_sentMessages[ii].SequenceNumber);
				}

				// More are pending unless this is the last retained message. With 3 retained and
				// index 1, 1 < 2 is true; message 1 is returned and the index becomes 2. On the
				// next call 2 < 2 is false.
				m_waitingForPublish = (moreNotifications = (m_lastSentMessage < m_sentMessages.Count-1));
				return m_sentMessages[m_lastSentMessage++];
			}

			// send at most one message per publish.
			List<NotificationMessage> messages = new List<NotificationMessage>();

            // While disabled, items are not drained: their notifications stay queued on the items,
            // and only empty messages go out.
            if (m_publishingEnabled)
			{
                DateTime start = DateTime.UtcNow;
				Queue<EventFieldList> events = new Queue<EventFieldList>();
				Queue<MonitoredItemNotification> datachanges = new Queue<MonitoredItemNotification>();
       
                // publish monitored items.
				InnerPublishList(context, m_itemsToPublish, messages, events, datachanges);
				// Items signalled as ready are drained before items that were left possibly still
				// holding data.
				InnerPublishList(context, m_itemsToCheckAndPublish, messages, events, datachanges);

				// construct a message for anything leftover that will fit.
				while (events.Count + datachanges.Count > 0)
				{
					// Whatever is left below the per-publish limit is packed into messages of at
					// most m_maxNotificationsPerPublish each until both queues are empty.
					int eventCount = events.Count;
					int changeCount = datachanges.Count;

					int count = 0;
					messages.Add(ConstructMessage(context, events, datachanges, out count));

					// update diagnostics.
					lock (m_diagnostics)
					{
						// Counts come from how much each queue shrank. For example, 7 changes
						// before and 2 after adds 5.
						m_diagnostics.DataChangeNotificationsCount += (uint)(changeCount - datachanges.Count);
						m_diagnostics.EventNotificationsCount += (uint)(eventCount - events.Count);
						m_diagnostics.NotificationsCount += (uint)count;
					}
				}
				
				// skip rest of logic if no notifications and publishing is not disabled.
				
				// there is not sense in stalling here.
                if (!moreUpdates && messages.Count == 0)
				{
                    // A null result means no response. Publish then leaves the keep-alive and
                    // lifetime counters running.
                    return null;
                }

				// check if all any reported values have timed out.
				DateTime end = DateTime.UtcNow;
				// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds. For
				// example, 2,500,000 ticks is 250 ms, which is traced.
				double delta = (end.Ticks-start.Ticks)/10000d;

				if (delta > 200)
				{
					TraceState(String.Format("PUBLISHING DELAY ({0}ms)", delta));
				}
			}
				
			// send an empty message with an ok status if nothing else to send.			
			if (messages.Count == 0)
			{
				// Empty keep-alive message. It is not retained and does not advance the counter,
				// so the next data message carries the same sequence number. While publishing is
				// disabled, a publish always ends here.
				NotificationMessage message = new NotificationMessage();
				message.SequenceNumber = (uint)m_sequenceNumber;
				message.PublishTime    = DateTime.UtcNow;

				for (int ii = 0; ii <= m_lastSentMessage && ii < m_sentMessages.Count; ii++)
				{
					availableSequenceNumbers.Add(m_sentMessages[ii].SequenceNumber);
				}

				return message;
			}
            
            // sanity check - should not happen but if it does appears that the client is not acking.
            if (messages.Count > m_maxMessageCount)
            {
				// One publish built more messages than the queue may hold, so the oldest new
				// messages are dropped. With a cap of 10 and 13 built, the first 3 go.
				TraceBase<TraceServerModuleInfo>.Error("WARNING: QUEUE OVERFLOW. Dropping {2} Messages. Increase MaxMessageQueueSize. SubId={0}, MaxMessageQueueSize={1}", m_id, m_maxMessageCount, messages.Count-m_maxMessageCount);
                messages.RemoveRange(0, (int)(messages.Count-m_maxMessageCount));
            }

			// handle queuing for retransmits.
			if (m_sentMessages.Count >= (m_maxMessageCount-messages.Count))
			{
				// update diagnostics.
				lock (m_diagnostics)
				{
					// Retained plus new messages would reach the cap, so the oldest retained
					// messages are dropped to make room. With a cap of 10, 8 retained and 3 new: 8
					// >= 7, so the 3 oldest go and 5 + 3 = 8 remain.
					m_diagnostics.DiscardedMessageCount += (uint)messages.Count;
				}

				// The new batch alone fills the cap, so nothing older is kept.
				if (m_maxMessageCount <= messages.Count)
				{
					TraceBase<TraceServerModuleInfo>.Info("CLEARED DROPPED {0}", m_sentMessages.Count);
					m_sentMessages.Clear();
				}
				else
				{
					TraceBase<TraceServerModuleInfo>.Info("CLEARED DROPPED {0}", m_sentMessages.Count);
					m_sentMessages.RemoveRange(0, messages.Count);
				}
			}

			// reset the position in the notification queue.
			m_lastSentMessage = m_sentMessages.Count;

			// append the messages.
			m_sentMessages.AddRange(messages);
			
            // if there are more notifications in the queue then the publishing is not finished.
			m_waitingForPublish = (moreNotifications = (messages.Count > 1));

            // The new batch starts right after the retained messages, at index m_lastSentMessage.
            // More than one new message leaves the rest pending, and PublishTimerExpired asks for
            // them one per publish. The returned message is the one at the old index, and the
            // index then advances.
            for (int ii = 0; ii <= m_lastSentMessage && ii < m_sentMessages.Count; ii++)
			{
				availableSequenceNumbers.Add(m_sentMessages[ii].SequenceNumber);
			}

			// return the first message in the queue.
			return m_sentMessages[m_lastSentMessage++];
		}

		/// <summary>
		/// Handles the publishing of any monitored items on the list.
		/// </summary>
		private void InnerPublishList(
			RequestContext context, 
            LinkedList<MonitoredItem> monitoredItemsToPublish, 
			List<NotificationMessage> messages,
			Queue<EventFieldList> events,
			Queue<MonitoredItemNotification> datachanges)
		{
            LinkedListNode<MonitoredItem> monitoredItemNode = monitoredItemsToPublish.First;

            while (monitoredItemNode != null)
			{
                // Next is read before the node may move to another list, because moving a node
                // resets its Next.
                LinkedListNode<MonitoredItem> next = monitoredItemNode.Next;
                MonitoredItem monitoredItem = monitoredItemNode.Value;
				
				// try publishing events.
                bool removeMonitoredItem = true;

                // Data changes are tried first, and events only when there were none. An item that
                // yields neither stays on this list.
                if (!monitoredItem.Publish(context, datachanges))
				{
					if (!monitoredItem.Publish(context, events))
					{
						removeMonitoredItem = false;
					}
				}

				// move back to the list to check if the item is ready or put at the end of the queue.
				if (removeMonitoredItem)
				{
                    monitoredItemsToPublish.Remove(monitoredItemNode);

					// If the item reports more ready after publishing, it goes to
					// m_itemsToCheckAndPublish so the next tick scans it again.
					if (!monitoredItemNode.Value.ReadyToPublishFlag)
					{
                        m_itemsToCheck.AddLast(monitoredItemNode);
					}
					else
					{
						m_itemsToCheckAndPublish.AddLast(monitoredItemNode);
					}
				}
				
				// if triggers exist then also publish them.
				if (monitoredItem.TriggeredItems != null)
				{
					// Linked items are published whenever the triggering item is walked, whether
					// or not it produced anything itself. Deleted links are collected first and
					// removed after the loop, so indexes do not shift mid-walk.
					List<MonitoredItem> deletedTriggers = null;

					for (int jj = 0; jj < monitoredItem.TriggeredItems.Count; jj++)
					{
						if (monitoredItem.TriggeredItems[jj].Deleted)
						{
							if (deletedTriggers == null)
							{
								deletedTriggers = new List<MonitoredItem>();
							}

							deletedTriggers.Add(monitoredItem.TriggeredItems[jj]);
							continue;
						}

						if (!monitoredItem.TriggeredItems[jj].Publish(context, datachanges))
						{
							monitoredItem.TriggeredItems[jj].Publish(context, events);
						}
					}

					// delete can alter the triggered item list.
					if (deletedTriggers != null)
					{
						// Links are removed by reference, and only the first match for each
						// deleted item.
						for (int ii = 0; ii < deletedTriggers.Count; ii++)
						{
							for (int kk = 0; kk < monitoredItem.TriggeredItems.Count; kk++)
							{
								if (Object.ReferenceEquals(monitoredItem.TriggeredItems[kk], deletedTriggers[ii]))
								{
									monitoredItem.TriggeredItems.RemoveAt(kk);
									break;
								}
							}
						}
					}
				}

				// handle a full queue.
				if (m_maxNotificationsPerPublish > 0 && (events.Count + datachanges.Count) > m_maxNotificationsPerPublish)
				{
					// A limit of 0 means unlimited. Once the queued total exceeds the limit, one
					// message with at most that many notifications is cut now, and the rest stays
					// queued for later messages in this batch. For example, with a limit of 100
					// and 120 queued, 100 are sent and 20 remain.
					int notificationCount = 0;

					// record event queue size before constructing new message.
					int eventCount = events.Count;
					int changeCount = datachanges.Count;

					NotificationMessage message = ConstructMessage(context, events, datachanges, out notificationCount);
					messages.Add(message);

					// update diagnostics.
					lock (m_diagnostics)
					{
						m_diagnostics.DataChangeNotificationsCount += (uint)(changeCount - datachanges.Count);
						m_diagnostics.EventNotificationsCount += (uint)(eventCount - events.Count);
						m_diagnostics.NotificationsCount += (uint)notificationCount;
					}

					// only returns MaxNotificationsPerPublish in each reply.
					// additional messages are return subsequent publish calls.
					// otherwise the client may be overwhelmed with notifications.
				}

				// move on to next item.
                monitoredItemNode = next;
			}
		}
		
		/// <summary>
		/// Creates a notification message.
		/// </summary>
		private NotificationMessage ConstructMessage(RequestContext context, Queue<EventFieldList> events, Queue<MonitoredItemNotification> datachanges, out int notificationCount)
		{
			// create a new message.
			notificationCount = 0;

			// Each built message consumes a sequence number. Events are taken first, and data
			// changes fill the remaining room. With a limit of 10, 4 events and 9 changes, the
			// message holds 4 events and 6 changes, and 3 changes remain.
			NotificationMessage message = new NotificationMessage();
			message.SequenceNumber = (uint)m_sequenceNumber;
			message.PublishTime    = DateTime.UtcNow;

			Utils.IncrementIdentifier(ref m_sequenceNumber);

			lock (m_diagnostics)
			{
				m_diagnostics.NextSequenceNumber = (uint)m_sequenceNumber;
			}

			// create a packet for multiple events.
			if (events.Count > 0 && notificationCount < m_maxNotificationsPerPublish)
			{
				EventNotificationList eventNotification = new EventNotificationList();

				while (events.Count > 0 && notificationCount < m_maxNotificationsPerPublish)
				{
			        eventNotification.Events.Add(events.Dequeue());
					notificationCount++;
				}

				message.NotificationData.Add(new ExtensionObject(eventNotification));
			}

			// create a packet for multiple data changes.
			if (datachanges.Count > 0 && notificationCount < m_maxNotificationsPerPublish)
			{
				bool haveDiagnosticInfo = false;

				DataChangeNotification dataChange = new DataChangeNotification();
				dataChange.MonitoredItems = new MonitoredItemNotificationCollection(datachanges.Count);
				dataChange.DiagnosticInfos = new DiagnosticInfoCollection(datachanges.Count);

				while (datachanges.Count > 0 && notificationCount < m_maxNotificationsPerPublish)
				{
					MonitoredItemNotification notification = datachanges.Dequeue();
					dataChange.MonitoredItems.Add(notification);

					// always add an entry to the diagnostic list for each notification
					if (notification.Value.StatusCode != (uint)StatusCodes.Good)
					{
						// DiagnosticInfos runs parallel to MonitoredItems index for index, with
						// null entries for Good values.
						DiagnosticInfo info = new DiagnosticInfo(
							notification.Value.StatusCode,
							context.DiagnosticsMasks,
							false,
							context.DiagnosticsStrings);
						dataChange.DiagnosticInfos.Add(info);
						haveDiagnosticInfo = true;
					}
					else
					{
						dataChange.DiagnosticInfos.Add(null);
					}
					
					notificationCount++;;
				}

				// All values were Good, so the list is emptied. Clients receive either no
				// diagnostics or exactly one per notification.
				if (!haveDiagnosticInfo)
				{
					dataChange.DiagnosticInfos.Clear();
				}
				
				message.NotificationData.Add(new ExtensionObject(dataChange));
			}
			
			return message;
		}

		/// <summary>
		/// Finds a message with the specified sequence number.
		/// </summary>
		public NotificationMessage Republish(RequestContext context, uint retransmitSequenceNumber)
		{
			if (context == null) throw new ArgumentNullException("context");

			lock (m_diagnostics)
			{
				m_diagnostics.RepublishMessageRequestCount++;
			}

			lock (m_lock)
			{
				VerifySession(context);
				ResetLifetimeCount();

				lock (m_diagnostics)
				{
					m_diagnostics.RepublishRequestCount++;
					m_diagnostics.RepublishMessageRequestCount++;
				}

				// Only retained messages can be republished. Acknowledged or dropped ones give
				// BadMessageNotAvailable. The hand-out position is unchanged.
				foreach (NotificationMessage message in m_sentMessages)
				{
					if (message.SequenceNumber == retransmitSequenceNumber)
					{
						lock (m_diagnostics)
						{
							m_diagnostics.RepublishMessageCount++;
						}

						return message;
					}
				}

				throw new StatusException(StatusCodes.BadMessageNotAvailable);
			}
		}

		/// <summary>
		/// Modifies the subscription residuals subscription.
		/// </summary>
		public void Modify(
			RequestContext context,
			double publishingInterval,
			uint maxLifetimeCount,
			uint maxKeepAliveCount, 
			uint maxNotificationsPerPublish,
			byte priority)
		{
			lock (m_lock)
			{
				VerifySession(context);
				ResetLifetimeCount();

				m_maxLifetimeCount = maxLifetimeCount;

				if (publishingInterval != m_publishingInterval)
				{
					// The baseline stays fixed, so the expiry is shifted by the change in
					// interval. An expiry of 3000 with an old interval of 1000 and a new one of
					// 250 becomes 2250.
					m_publishTimerExpiry -= (long)m_publishingInterval;
					m_publishingInterval = publishingInterval;
					m_publishTimerExpiry += (long)m_publishingInterval;
					ResetKeepaliveCount();
				}

				// The keep-alive counter is not reset here. If it already meets the new max, the
				// next tick sends a keep-alive.
				if (maxKeepAliveCount != m_maxKeepAliveCount)
				{
					m_maxKeepAliveCount = maxKeepAliveCount;
				}
				
				m_maxNotificationsPerPublish = maxNotificationsPerPublish;
				m_priority = priority;

				lock (m_diagnostics)
				{
					m_diagnostics.ModifyCount++;
					m_diagnostics.PublishingInterval = m_publishingInterval;
					m_diagnostics.MaxKeepAliveCount = m_maxKeepAliveCount;
					m_diagnostics.MaxLifetimeCount = m_maxLifetimeCount;
					m_diagnostics.Priority = m_priority;
					m_diagnostics.MaxNotificationsPerPublish = m_maxNotificationsPerPublish;
				}

				TraceState("MODIFIED LIFETIME=" + m_maxLifetimeCount + " KEEPALIVE=" + m_maxKeepAliveCount + " PUBLISH=" + m_publishingInterval);
			}
		}

		/// <summary>
		/// Enables/disables publishing.
		/// </summary>
		public void SetPublishingMode(
			RequestContext context,
			bool publishingEnabled)
		{
			lock (m_lock)
			{
				VerifySession(context);
				ResetLifetimeCount();

                // only change value and update diagnostics if the value is changed.
				if (publishingEnabled != m_publishingEnabled)
				{
					// Enable and disable counts record actual changes only.
					m_publishingEnabled = publishingEnabled;

					lock (m_diagnostics)
					{
						m_diagnostics.PublishingEnabled = m_publishingEnabled;

						if (m_publishingEnabled)
						{
							m_diagnostics.EnableCount++;
						}
						else
						{
							m_diagnostics.DisableCount++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets or deletes triggering relationships between items.
		/// </summary>
		public void SetTriggering(
			RequestContext context,
			uint triggeringItemId,
			UInt32Collection linksToAdd,
			UInt32Collection linksToRemove,
			out StatusCodeCollection addResults,
			out StatusCodeCollection removeResults)
		{
			if (context == null) throw new ArgumentNullException("context");
			if (linksToAdd == null) throw new ArgumentNullException("linksToAdd");
			if (linksToRemove == null) throw new ArgumentNullException("linksToRemove");

			// check input argument.
			addResults = new StatusCodeCollection();
			removeResults = new StatusCodeCollection();

			lock (m_lock)
			{
				VerifySession(context);
				ResetLifetimeCount();

				LinkedListNode<MonitoredItem> triggeringItemNode = null;

				if (!m_monitoredItems.TryGetValue(triggeringItemId, out triggeringItemNode))
				{
					throw new StatusException(StatusCodes.BadMonitoredItemIdInvalid);
				}

				// get the current set of links - create one if it doesn't exist yet.
				List<MonitoredItem> triggeredItems = triggeringItemNode.Value.TriggeredItems;

				if (triggeredItems == null)
				{
					triggeringItemNode.Value.TriggeredItems = triggeredItems = new List<MonitoredItem>();
				}

				// remove any existing links.
				for (int ii = 0; ii < linksToRemove.Count; ii++)
				{
					// One result per input, in input order. Removals run before additions, so an
					// id in both lists ends up linked.
					removeResults.Add(StatusCodes.Good);
                    bool found = false;
					
					for (int jj = 0; jj < triggeredItems.Count; jj++)
					{
						if (triggeredItems[jj].Id == linksToRemove[ii])
						{
							found = true;
							triggeredItems.RemoveAt(jj);
							break;
						}
					}

					// Reported as invalid if the id was not linked or no longer names an item. A
					// found link is still removed.
					if (!found || !m_monitoredItems.ContainsKey(linksToRemove[ii]))
					{
						removeResults[ii] = StatusCodes.BadMonitoredItemIdInvalid;
					}
				}

				// add any new links.
				for (int ii = 0; ii < linksToAdd.Count; ii++)
				{
					addResults.Add(StatusCodes.Good);

					// check that the item exists.
					LinkedListNode<MonitoredItem> triggeredItemNode = null;

					if (!m_monitoredItems.TryGetValue(linksToAdd[ii], out triggeredItemNode))
					{
						addResults[ii] = StatusCodes.BadMonitoredItemIdInvalid;
						continue;
					}

					// get the item.
					MonitoredItem triggeredItem = triggeredItemNode.Value;

					if (triggeredItem == null)
					{
						addResults[ii] = StatusCodes.BadNotSupported;
						continue;
					}

					// avoid duplicates.
					bool found = false;

					// Links are compared by Id, so repeated ids in linksToAdd are added once and
					// all report Good.
					for (int jj = 0; jj < triggeredItems.Count; jj++)
					{
						if (triggeredItems[jj].Id == triggeredItem.Id)
						{
							found = true;
							break;
						}
					}

					// add new entry.
					if (!found)
					{
						triggeredItems.Add(triggeredItem);
					}
				}

				// check if list should be deleted completely.
				if (triggeredItems.Count == 0)
				{
					// An empty list is reset to null, so the trigger loops in InnerPublishList and
					// OnReadyToPublish are skipped.
					triggeringItemNode.Value.TriggeredItems = null;
				}
			}
		}

		/// <summary>
		/// Called when a monitored item has a value to return.
		/// </summary>
		public void OnReadyToPublish(object userData)
		{
			lock (m_lock)
			{
				// change state.
				LinkedListNode<MonitoredItem> monitoredItemNode = userData as LinkedListNode<MonitoredItem>;

				// userData must be the node registered for the item. Only items in a check list
				// move, so an item already in m_itemsToPublish keeps its place.
				if (Object.ReferenceEquals(monitoredItemNode.List, m_itemsToCheck))
				{
                    monitoredItemNode.List.Remove(monitoredItemNode);
                    m_itemsToPublish.AddLast(monitoredItemNode);
				}

				if (Object.ReferenceEquals(monitoredItemNode.List, m_itemsToCheckAndPublish))
				{
                    monitoredItemNode.List.Remove(monitoredItemNode);
                    m_itemsToPublish.AddLast(monitoredItemNode);
				}

				if (monitoredItemNode.Value.TriggeredItems != null)
				{
					// Linked items are only marked here. They are published when this item is
					// walked in InnerPublishList.
					for (int ii = 0; ii < monitoredItemNode.Value.TriggeredItems.Count; ii++)
					{
						monitoredItemNode.Value.TriggeredItems[ii].SetTriggered();
					}
				}
			}
		}

		/// <summary>
		/// Gets the monitored item with the specified id.
		/// </summary>
		public MonitoredItemHandle GetMonitoredItem(uint monitoredItemId)
		{
			lock (m_lock)
			{
                LinkedListNode<MonitoredItem> monitoredItemNode = null;

                if (!m_monitoredItems.TryGetValue(monitoredItemId, out monitoredItemNode))
                {
                    return null;
                }

                return monitoredItemNode.Value.ItemHandle;
			}
		}

		/// <summary>
		/// Creates a new monitored item.
		/// </summary>
		public StatusCode CreateDataMonitoredItem(
			RequestContext context,
			TimestampsToReturn timestampsToReturn,
			NodeAttributeOperationHandle nodeHandle,
			uint monitoredItemId,
			MonitoredItemCreateRequest settings)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.CreateDataMonitoredItem()");
			}

			try
			{
				lock (m_lock)
				{
					VerifySession(context);
					ResetLifetimeCount();
				}

				// adjust queue size.
				AdjustQueueSize(settings.RequestedParameters);

				// revise sampling interval.
				if (settings.RequestedParameters.SamplingInterval < 0)
				{
					// A negative requested interval is replaced by the subscription's publishing
					// interval, and the result is capped at MaxPublishingInterval. The request
					// object is revised in place, so the IO manager sees the revised values.
					settings.RequestedParameters.SamplingInterval = m_publishingInterval;
				}

				if (settings.RequestedParameters.SamplingInterval > m_limits.MaxPublishingInterval)
				{
					settings.RequestedParameters.SamplingInterval = m_limits.MaxPublishingInterval;
				}
				
				// create a new item.
				MonitoredItem monitoredItem = new MonitoredItem(
					context,
					this,
					timestampsToReturn,
					settings.MonitoringMode,
					settings.RequestedParameters.ClientHandle,
					settings.RequestedParameters.QueueSize,
					settings.RequestedParameters.DiscardOldest);

				lock (m_lock)
				{
					// The item is registered in m_itemsToCheck before Begin, so early data
					// callbacks and CreateDataMonitoredItemComplete can find it by id.
					m_monitoredItems[monitoredItemId] = m_itemsToCheck.AddLast(monitoredItem);
				}

				// begin the monitoring operation.
				try
				{
					StatusCode result = nodeHandle.IOManager.BeginStartDataMonitoring(
						nodeHandle,
						monitoredItemId,
						settings, 
						new DataChangeEventHandler(monitoredItem.OnDataChanged));

					// A failed start undoes the registration. Deleted is set so any triggering
					// lists still holding the item skip it.
					if (StatusCode.IsBad(result))
					{
						lock (m_lock)
						{
							// remove the interval from the list immediately it will not be monitored.
							LinkedListNode<MonitoredItem> monitoredItemNode = m_monitoredItems[monitoredItemId];
							m_monitoredItems.Remove(monitoredItemId);
							monitoredItemNode.List.Remove(monitoredItemNode);

							// mark as deleted so objects from other lists don't get published.
							monitoredItemNode.Value.Deleted = true;
						}
					}

					return result;
				}
				catch (Exception e)
				{
					lock (m_lock)
					{
						// remove the interval from the list immediately it will not be monitored.
						LinkedListNode<MonitoredItem> monitoredItemNode = m_monitoredItems[monitoredItemId];
						m_monitoredItems.Remove(monitoredItemId);
						monitoredItemNode.List.Remove(monitoredItemNode);

						// mark as deleted so objects from other lists don't get published.
						monitoredItemNode.Value.Deleted = true;
					}

					// Exceptions from the IO manager become a status result instead of
					// propagating.
					return new StatusCode(e);
				}
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.CreateDataMonitoredItem()");
				}
			}
		}
		
		/// <summary>
		/// Impose any size limits on the queue.
		/// </summary>
		private void AdjustQueueSize(MonitoringParameters parameters)
		{
			uint queueSize = parameters.QueueSize;

			if (m_limits.MaxDataValueQueueSize < queueSize)
			{
				queueSize = m_limits.MaxDataValueQueueSize;
			}

			// The size is clamped to the range 1 to MaxDataValueQueueSize. A request of 0 becomes
			// 1, and 5000 with a max of 1000 becomes 1000.
			if (queueSize == 0)
			{
				queueSize = 1;
			}

			parameters.QueueSize = queueSize;
		}

		/// <summary>
		/// Completes the monitored item creation.
		/// </summary>
        public MonitoredItemCreateResult CreateDataMonitoredItemComplete(
			RequestContext context,
			MonitoredItemHandle itemHandle,
			DataMonitoringResult result)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.CreateDataMonitoredItemComplete()");
			}

			try
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				lock (m_lock)
				{
					// Absent when Begin already failed and removed the item.
					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return new MonitoredItemCreateResult() { StatusCode = StatusCodes.BadUnexpectedError };
					}

					if (StatusCode.IsBad(result.StatusCode))
					{
						// remove the interval from the list immediately it will not be monitored.
						monitoredItemNode.List.Remove(monitoredItemNode);
						m_monitoredItems.Remove(itemHandle.MonitoredItemId);

						// mark as deleted so objects from other lists don't get published.
						monitoredItemNode.Value.Deleted = true;

						return new MonitoredItemCreateResult()
						{
							StatusCode = result.StatusCode,
							FilterResult = new ExtensionObject(result.FilterResult)
						};
					}
				}

				// Diagnostics count only items whose creation completed successfully.
				lock (m_diagnostics)
				{
					m_diagnostics.MonitoredItemCount++;

					if(monitoredItemNode.Value.MonitoringMode == MonitoringMode.Disabled)
					{
						m_diagnostics.DisabledMonitoredItemCount++;
					}
				}

				// The node itself becomes the userData passed back to OnReadyToPublish.
				return monitoredItemNode.Value.CreationComplete(
					itemHandle, 
					new WaitCallback(OnReadyToPublish), 
					monitoredItemNode, 
					result);
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.CreateDataMonitoredItemComplete()");
				}
			}
		}
			
		/// <summary>
		/// Modifies an existing monitored data item.
		/// </summary>
		public StatusCode ModifyDataMonitoredItem(
			RequestContext context,
			TimestampsToReturn timestampsToReturn,
			MonitoredItemOperationHandle itemHandle,
			MonitoredItemModifyRequest settings)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.ModifyDataMonitoredItem()");
			}

			try
			{
				// verify that the monitored item exists.
				lock (m_lock)
				{
					VerifySession(context);
					ResetLifetimeCount();

					if (!m_monitoredItems.ContainsKey(itemHandle.MonitoredItemId))
					{
						return StatusCodes.BadMonitoredItemIdInvalid;
					}
				}

				// revise sampling interval.
				if (settings.RequestedParameters.SamplingInterval < 0)
				{
					settings.RequestedParameters.SamplingInterval = m_publishingInterval;
				}

				if (settings.RequestedParameters.SamplingInterval > m_limits.MaxPublishingInterval)
				{
					settings.RequestedParameters.SamplingInterval = m_limits.MaxPublishingInterval;
				}

				AdjustQueueSize(settings.RequestedParameters);

				// modify data.
				StatusCode result = StatusCodes.Good;
				result = itemHandle.IOManager.BeginModifyDataMonitoring(itemHandle, settings);
				StatusCode.IsBad(result);
				return result;
			}
			
			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.ModifyDataMonitoredItem()");
				}
			}
		}
			
		/// <summary>
		/// Completes the process of modifying a monitored item.
		/// </summary>
		public MonitoredItemModifyResult ModifyDataMonitoredItemComplete(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle,
			TimestampsToReturn timestampsToReturn,
			DataMonitoringResult result)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.ModifyDataMonitoredItemComplete()");
			}

			try
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				lock (m_lock)
				{
					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return new MonitoredItemModifyResult() { StatusCode = StatusCodes.BadUnexpectedError };
					}
				}

				// update item states.
				return monitoredItemNode.Value.ModificationComplete(timestampsToReturn, result);
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.ModifyDataMonitoredItemComplete()");
				}
			}
		}

		/// <summary>
		/// Changes the mode used for monitoring.
		/// </summary>
		public StatusCode SetMonitoringMode(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle,
			MonitoringMode monitoringMode)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.SetMonitoringMode()");
			}

			try
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				lock (m_lock)
				{
					VerifySession(context);
					ResetLifetimeCount();

					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return StatusCodes.BadMonitoredItemIdInvalid;
					}
				}

				// change in local state.
				itemHandle.UserData = monitoredItemNode.Value.SetMonitoringMode(monitoringMode);

				// make call if item is active.
				StatusCode result = StatusCodes.Good;

				// The local mode has already changed, and the prior mode sits in UserData so both
				// this call and SetMonitoringModeComplete can roll back.
				if (itemHandle.ItemType == MonitoredItemType.Data)
				{
					MonitoringParameters parameters = monitoredItemNode.Value.GetMonitoringParameters();
					result = itemHandle.IOManager.BeginSetDataMonitoringMode(itemHandle, monitoringMode, parameters);
				}

				else
				{
					MonitoringParameters parameters = monitoredItemNode.Value.GetMonitoringParameters();
					result = itemHandle.EventManager.BeginSetEventMonitoringMode(itemHandle, monitoringMode, parameters);
				}

				MonitoringMode previousMode = (MonitoringMode)itemHandle.UserData;

				if (result.IsBad())
				{
					monitoredItemNode.Value.SetMonitoringMode(previousMode);
				}

				return result;
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.SetMonitoringMode()");
				}
			}
		}

		/// <summary>
		/// Completes the process of modifying the monitoring mode.
		/// </summary>
		public StatusCode SetMonitoringModeComplete(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle,
			StatusCode result)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.SetMonitoringModeComplete()");
			}

			try
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;
				// previousMode is the value SetMonitoringMode stored in UserData. On failure the
				// item is rolled back to it.
				MonitoringMode previousMode;

				lock (m_lock)
				{
					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return StatusCodes.BadUnexpectedError;
					}
				}
				
				previousMode = (MonitoringMode)itemHandle.UserData;

				if (result.IsBad())
				{
					monitoredItemNode.Value.SetMonitoringMode(previousMode);
				}

				else
				{
					// The disabled count is adjusted for both the old and the new mode. Disabled
					// to Reporting gives -1, Reporting to Disabled gives +1, and Disabled to
					// Disabled gives 0.
					lock (m_diagnostics)
					{
						if (monitoredItemNode.Value.MonitoringMode == MonitoringMode.Disabled)
						{
							m_diagnostics.DisabledMonitoredItemCount++;
						}

						if (previousMode == MonitoringMode.Disabled)
						{
							m_diagnostics.DisabledMonitoredItemCount--;
						}
					}
				}
				
				return result;
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.SetMonitoringModeComplete()");
				}
			}
		}

		/// <summary>
		/// Deletes a monitored data item.
		/// </summary>
		public StatusCode DeleteMonitoredItem(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.DeleteMonitoredItem()");
			}

			try
			{
				// verify that the monitored item exists.
				lock (m_lock)
				{
					VerifySession(context);
					ResetLifetimeCount();

					if (!m_monitoredItems.ContainsKey(itemHandle.MonitoredItemId))
					{
						return StatusCodes.BadMonitoredItemIdInvalid;
					}
				}

				// This only begins the stop. The item stays registered until
				// DeleteMonitoredItemComplete runs. An item with no EventManager is treated as a
				// data item.
				StatusCode result;
				
				if (itemHandle.EventManager == null)
				{
					result = itemHandle.IOManager.BeginStopDataMonitoring(itemHandle);
				}
				else
				{
					result = itemHandle.EventManager.BeginStopEventMonitoring(itemHandle);
				}
			
				return result;
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.DeleteMonitoredItem()");
				}
			}
		}

		/// <summary>
		/// Completes the process of deleting a monitored item.
		/// </summary>
		public StatusCode DeleteMonitoredItemComplete(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle,
			StatusCode result)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.DeleteMonitoredItemComplete()");
			}

			try 
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				// need to simultaneously remove the item from all lists completely.
				lock (m_lock)
				{
					// Removal happens whatever result is passed in.
					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return StatusCodes.BadUnexpectedError;
					}
   
					// The node may sit in none of the three lists.
					if (monitoredItemNode.List != null)
					{
						monitoredItemNode.List.Remove(monitoredItemNode);
					}

					// signal that monitored item has been deleted so any entries in the list will be discarded.
					m_monitoredItems.Remove(itemHandle.MonitoredItemId);
					monitoredItemNode.Value.Deleted = true;
			    }

				// update diagnostics.
				lock (m_diagnostics)
				{
					m_diagnostics.MonitoredItemCount--;

					if (monitoredItemNode.Value.MonitoringMode == MonitoringMode.Disabled)
					{
						m_diagnostics.DisabledMonitoredItemCount--;
					}
				}

				return StatusCodes.Good;
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.DeleteMonitoredItemComplete()");
				}
			}
		}

		/// <summary>
		/// Creates a new event monitored item.
		/// </summary>
		public StatusCode CreateEventMonitoredItem(
			RequestContext context,
			NotifierOperationHandle notifierHandle,
			uint monitoredItemId,
			MonitoredItemCreateRequest settings)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.CreateEventMonitoredItem()");
			}

			try
			{
				lock (m_lock)
				{
					VerifySession(context);
					ResetLifetimeCount();
				}

				// revise queue size.
				uint queueSize = settings.RequestedParameters.QueueSize;

				if (m_limits.MaxDataValueQueueSize < queueSize)
				{
					queueSize = m_limits.MaxEventQueueSize;
					
					if (TraceBase<TraceServerInternalModuleInfo>.IncludeInfo)
					{
						TraceBase<TraceServerInternalModuleInfo>.Info("Revising QueueSize for EventMonitoredItem {0} to {1}", monitoredItemId, queueSize);
					}
				}

				if (m_limits.MinEventQueueSize > queueSize)
				{
					queueSize = m_limits.MinEventQueueSize;

					if (TraceBase<TraceServerInternalModuleInfo>.IncludeInfo)
					{
						TraceBase<TraceServerInternalModuleInfo>.Info("Revising QueueSize for EventMonitoredItem {0} to {1}", monitoredItemId, queueSize);
					}
				}

				// create a new item.
				MonitoredItem monitoredItem = new MonitoredItem(
					context,
					this,
					TimestampsToReturn.Neither,
					settings.MonitoringMode,
					settings.RequestedParameters.ClientHandle,
					queueSize,
					settings.RequestedParameters.DiscardOldest);

				// begin the monitoring operation.
				try
				{
					lock (m_lock)
					{
						m_monitoredItems[monitoredItemId] = m_itemsToCheck.AddLast(monitoredItem);
					}

					StatusCode result = notifierHandle.EventManager.BeginStartEventMonitoring(
						notifierHandle,
						settings,
						monitoredItemId, 
						new EventNotificationEventHandler(monitoredItem.OnEvent));

					if (StatusCode.IsBad(result))
					{
						lock (m_lock)
						{
							// remove the interval from the list immediately it will not be monitored.
							LinkedListNode<MonitoredItem> monitoredItemNode = m_monitoredItems[monitoredItemId];
							m_monitoredItems.Remove(monitoredItemId);
							monitoredItemNode.List.Remove(monitoredItemNode);

							// mark as deleted so objects from other lists don't get published.
							monitoredItemNode.Value.Deleted = true;
						}
					}

					return result;
				}
				catch (Exception e)
				{
					lock (m_lock)
					{
						// remove the interval from the list immediately it will not be monitored.
						LinkedListNode<MonitoredItem> monitoredItemNode = m_monitoredItems[monitoredItemId];
						m_monitoredItems.Remove(monitoredItemId);
						monitoredItemNode.List.Remove(monitoredItemNode);

						// mark as deleted so objects from other lists don't get published.
						monitoredItemNode.Value.Deleted = true;
					}

					return new StatusCode(e);
				}
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.CreateEventMonitoredItem()");
				}
			}
		}

		/// <summary>
		/// Completes the monitored item creation.
		/// </summary>
		public MonitoredItemCreateResult CreateEventMonitoredItemComplete(
			RequestContext context,
			MonitoredItemHandle itemHandle,
			EventMonitoringResult result)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.CreateEventMonitoredItemComplete()");
			}

			try
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				lock (m_lock)
				{
					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return new MonitoredItemCreateResult() { StatusCode = StatusCodes.BadUnexpectedError };
					}

					if (StatusCode.IsBad(result.StatusCode))
					{
						// remove the interval from the list immediately it will not be monitored.
						m_monitoredItems.Remove(itemHandle.MonitoredItemId);
						monitoredItemNode.List.Remove(monitoredItemNode);

						// mark as deleted so objects from other lists don't get published.
						monitoredItemNode.Value.Deleted = true;

						return new MonitoredItemCreateResult()
						{
							StatusCode = result.StatusCode,
							FilterResult = new ExtensionObject(result.FilterResult)
						};
					}
				}

				lock (m_diagnostics)
				{
					m_diagnostics.MonitoredItemCount++;

					if(monitoredItemNode.Value.MonitoringMode == MonitoringMode.Disabled)
					{
						m_diagnostics.DisabledMonitoredItemCount++;
					}
				}

				return monitoredItemNode.Value.CreationComplete(
					itemHandle, 
					new WaitCallback(OnReadyToPublish), 
					monitoredItemNode, 
					result);
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.CreateEventMonitoredItemComplete()");
				}
			}
		}

		/// <summary>
		/// Modifies an existing monitored data item.
		/// </summary>
		public StatusCode ModifyEventMonitoredItem(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle,
			MonitoredItemModifyRequest settings)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.ModifyEventMonitoredItem()");
			}

			try
			{
				// verify that the monitored item exists.
				lock (m_lock)
				{
					VerifySession(context);
					ResetLifetimeCount();

					if (!m_monitoredItems.ContainsKey(itemHandle.MonitoredItemId))
					{
						return StatusCodes.BadMonitoredItemIdInvalid;
					}
				}

				// change sampling interval.
				StatusCode result = StatusCodes.Good;

				// revise queue size.
				uint queueSize = settings.RequestedParameters.QueueSize;

				if (m_limits.MaxDataValueQueueSize < queueSize)
				{
					queueSize = m_limits.MaxEventQueueSize;
				}

				if (m_limits.MinEventQueueSize > queueSize)
				{
					queueSize = m_limits.MinEventQueueSize;
				}

				settings.RequestedParameters.QueueSize = queueSize;

				// modify item.
				result = itemHandle.EventManager.BeginModifyEventMonitoring(itemHandle, settings);
				StatusCode.IsBad(result);
				return result;
			}
			
			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.ModifyEventMonitoredItem()");
				}
			}
		}

		/// <summary>
		/// Completes the process of modifying a monitored item.
		/// </summary>
		public MonitoredItemModifyResult ModifyEventMonitoredItemComplete(
			RequestContext context,
			MonitoredItemOperationHandle itemHandle,
			EventMonitoringResult result)
		{
			if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
			{
				TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("=> Subscription.ModifyEventMonitoredItemComplete()");
			}

			try
			{
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				lock (m_lock)
				{
					if (!m_monitoredItems.TryGetValue(itemHandle.MonitoredItemId, out monitoredItemNode))
					{
						return new MonitoredItemModifyResult() { StatusCode = StatusCodes.BadUnexpectedError };
					}
				}

				// update item states.
				return monitoredItemNode.Value.ModificationComplete(result);
			}

			finally
			{
				if (TraceBase<TraceServerInternalModuleInfo>.IncludeProgramFlow)
				{
					TraceBase<TraceServerInternalModuleInfo>.ProgramFlow("<= Subscription.ModifyEventMonitoredItemComplete()");
				}
			}
		}

		/// <summary>
		/// Validates a condition refresh operation.
		/// </summary>
		public void ValidateConditionRefresh(RequestContext context)
		{
			lock (m_lock)
			{
				VerifySession(context);

				// cannot make another refresh until the last is complete.
				if (m_refreshInProgress)
				{
					// Only one refresh may run at a time per subscription.
					throw new StatusException(StatusCodes.BadRefreshInProgress);
				}
			}
		}
		
		/// <summary>
		/// Validates a condition refresh operation.
		/// </summary>
		public void ValidateConditionRefresh2(RequestContext context, uint monitoredItemId)
		{
			// The nested lock on m_lock inside ValidateConditionRefresh is re-entrant on the same
			// thread.
			lock (m_lock)
			{
				// standard checks.
				ValidateConditionRefresh(context);

				// check if monitored item exists.
				LinkedListNode<MonitoredItem> monitoredItemNode = null;

				if (!m_monitoredItems.TryGetValue(monitoredItemId, out monitoredItemNode))
				{
					throw new StatusException(StatusCodes.BadMonitoredItemIdInvalid);
				}

				// check if monitored item is for events.
				if (!monitoredItemNode.Value.IsEventItem)
				{
					// Only event items can be refreshed.
					throw new StatusException(StatusCodes.BadMonitoredItemIdInvalid);
				}
			}
		}

		/// <summary>
		/// Invokes a condition refresh for all monitored events.
		/// </summary>
		public void ConditionRefresh(RequestContext context)
		{
			// Order matters: the RefreshStart event is queued to every event item, then the
			// refresh runs, then RefreshEnd is queued and the items are marked ready. All three
			// then reach the client through the next publish.
			List<LinkedListNode<MonitoredItem>> monitoredItems = new List<LinkedListNode<MonitoredItem>>();
			GenericEvent refreshStartEvent = new GenericEvent(m_server.FilterManager);
			
			LocalizedText message = new LocalizedText(
				"RefreshStartEvent",
				"en-US",
				"Condition refresh started for subscription {0}.",
				m_id);
			
			refreshStartEvent.Initialize(
				null,
				ObjectTypeIds.RefreshStartEventType,
				ObjectIds.Server,
				String.Format("Subscription/{0}", m_id),
				EventSeverity.Low,
				message);

			lock (m_lock)
			{
				// find monitored items.
                foreach (LinkedListNode<MonitoredItem> monitoredItemNode in m_monitoredItems.Values)
                {
					MonitoredItem monitoredItem = monitoredItemNode.Value;

					if (!monitoredItem.IsEventItem)
					{
						continue;
					}

					// call to notify subscriptions that a refresh is about to start.
					monitoredItem.QueueEvent(m_server.DefaultRequestContext, refreshStartEvent, true);

					// keep track of the monitored items.
					monitoredItems.Add(monitoredItemNode);
                }

                // No event items means no refresh, no end event, and the in-progress flag is never
                // set.
                if (monitoredItems.Count == 0)
                {
                    return;
                }
			}

			try
			{
				// flag that refresh is in progress for future requests.
				m_refreshInProgress = true;

				// iterate over monitored items.
                foreach (LinkedListNode<MonitoredItem> monitoredItemNode in monitoredItems)
                {
					m_server.RootNodeManager.ConditionRefresh(
						context,
						monitoredItemNode.Value.ItemHandle.NodeId,
						monitoredItemNode.Value.ItemHandle,
						new EventNotificationEventHandler(monitoredItemNode.Value.OnEvent));
				}
			}
	
			finally
			{
				m_refreshInProgress = false;
			}

			// create refresh end event.
			refreshStartEvent = new GenericEvent(m_server.FilterManager);
			
			message = new LocalizedText(
                "RefreshEndEvent",
				"en-US",
				"Condition refresh completed for subscription {0}.",
				m_id);
				
			// The same variable now holds the RefreshEnd event.
			refreshStartEvent.Initialize(
				null,
				ObjectTypeIds.RefreshEndEventType,
				ObjectIds.Server,
				String.Format("Subscription/{0}", m_id),
				EventSeverity.Low,
				message);
		
			// queue event and trigger publish.
            foreach (LinkedListNode<MonitoredItem> monitoredItemNode in monitoredItems)
			{
				monitoredItemNode.Value.QueueEvent(m_server.DefaultRequestContext, refreshStartEvent, true);
                // The registered node is passed, so the item moves to m_itemsToPublish.
                OnReadyToPublish(monitoredItemNode);
			}
		}

		/// <summary>
		/// Invokes a condition refresh for a specific item.
		/// </summary>
		public void ConditionRefresh2(RequestContext context, uint monitoredItemId)
		{
			MonitoredItem monitoredItem = null;
			LinkedListNode<MonitoredItem> refreshedNode = null;
			GenericEvent refreshStartEvent = new GenericEvent(m_server.FilterManager);
			
			LocalizedText message = new LocalizedText(
				"RefreshStartEvent",
				"en-US",
				"Condition refresh started for subscription {0} and MonitoredItem {1}.",
				m_id,
				monitoredItemId);
			
			refreshStartEvent.Initialize(
				null,
				ObjectTypeIds.RefreshStartEventType,
				ObjectIds.Server,
				String.Format("Subscription/{0}", m_id),
				EventSeverity.Low,
				message);

			lock (m_lock)
			{
				// find monitored items.
                foreach (LinkedListNode<MonitoredItem> monitoredItemNode in m_monitoredItems.Values)
                {
					// skip to the specified item.
					if (monitoredItemNode.Value.Id != monitoredItemId)
					{
						// Matched on the item's own Id, not on the dictionary key.
						continue;
					}

					// call to notify subscriptions that a refresh is about to start.
					monitoredItemNode.Value.QueueEvent(m_server.DefaultRequestContext, refreshStartEvent, true);

					// keep track of the monitored item.
                    monitoredItem = monitoredItemNode.Value;
                    refreshedNode = monitoredItemNode;
					break;
                }

                // An unknown id ends silently, with no refresh and no end event.
                if (monitoredItem == null)
                {
                    return;
                }
			}

			try
			{
				// flag that refresh is in progress for future requests.
				m_refreshInProgress = true;

				// invoke the refresh.
				m_server.RootNodeManager.ConditionRefresh(
					context,
					monitoredItem.ItemHandle.NodeId,
					monitoredItem.ItemHandle,
					new EventNotificationEventHandler(monitoredItem.OnEvent));				
			}
	
			finally
			{
				m_refreshInProgress = false;
			}

			// create refresh end event.
			refreshStartEvent = new GenericEvent(m_server.FilterManager);
			
			message = new LocalizedText(
                "RefreshEndEvent",
				"en-US",
				"Condition refresh completed for subscription {0} and MonitoredItem {1}.",
				m_id,
				monitoredItemId);
				
			refreshStartEvent.Initialize(
				null,
				ObjectTypeIds.RefreshEndEventType,
				ObjectIds.Server,
				String.Format("Subscription/{0}", m_id),
				EventSeverity.Low,
				message);
			
			// queue event and trigger publish.
			monitoredItem.QueueEvent(m_server.DefaultRequestContext, refreshStartEvent, true);
			OnReadyToPublish(refreshedNode);
		}
		
		/// <summary>
		/// Gets all of the monitored items.
		/// </summary>
        public void GetMonitoredItems(out uint[] serverHandles, out uint[] clientHandles)
        {
            lock (m_lock)
            {
                serverHandles = new uint[m_monitoredItems.Count];
                clientHandles = new uint[m_monitoredItems.Count];

                int index = 0;

                foreach (KeyValuePair<uint,LinkedListNode<MonitoredItem>> monitoredItem in m_monitoredItems)
                {
                    // Both arrays share indexes and follow dictionary enumeration order.
                    serverHandles[index] = monitoredItem.Key;
                    clientHandles[index] = monitoredItem.Value.Value.ClientHandle;
                    index++;
                }
            }
        }

        /// <summary>
        /// Throws an exception if the session is closed or not assigned.
        /// </summary>
        private void VerifySession(RequestContext context)
		{
			if (m_expired)
			{
				throw new StatusException(StatusCodes.BadSubscriptionIdInvalid);
			}
			
			// Sessions are compared by reference. After Transfer, only the new session passes.
			if (!Object.ReferenceEquals(context.Session, m_session))
			{
				throw new StatusException(StatusCodes.BadSubscriptionIdInvalid, "Session no longer owns the subscription.");
			}
        }

		#endregion // Private Methods

		#region Internal Methods

		/// <summary>
		/// Sets the current state.
		/// </summary>
        internal void TraceState(string context)
        {
            TraceBase<TraceServerModuleInfo>.Info("SUBSCRIPTION #{0} " + context, m_id);
        }

		#endregion

		#region Private Members

        private ServerManager m_server;
		private Session m_session;
		private SubscriptionLimits m_limits;
		private uint m_id;
        /// <summary>
        /// Guards the item lists, counters and retained messages. Where both locks are held, m_lock
        /// is taken before m_diagnostics.
        /// </summary>
        private object m_lock = new object();

		private double m_publishingInterval;
		private uint m_maxLifetimeCount;
		private uint m_maxKeepAliveCount;
		private uint m_maxNotificationsPerPublish;
		private bool m_publishingEnabled;
		private byte m_priority;

		/// <summary>
		/// Tick at construction. It never moves, and the expiry is measured from it.
		/// </summary>
		private long m_publishTimerBaseline;
		private long m_publishTimerExpiry;
		/// <summary>
		/// Expired ticks since the last message was returned.
		/// </summary>
		private uint m_keepAliveCounter;
		/// <summary>
		/// Consecutive ticks on which an announced publish was not collected.
		/// </summary>
		private uint m_lifetimeCounter;
		/// <summary>
		/// Set when a response is announced and cleared when Publish runs.
		/// </summary>
		private bool m_waitingForPublish;
		/// <summary>
		/// Set from the last Publish when the batch had more messages.
		/// </summary>
		private bool m_moreNotifications;

		/// <summary>
		/// Retained in sequence order, oldest first. Entries from m_lastSentMessage on have not
		/// been handed out.
		/// </summary>
		private List<NotificationMessage> m_sentMessages;
		/// <summary>
		/// Index of the next message to hand out. It equals the count when none are pending.
		/// </summary>
		private int m_lastSentMessage;
		private long m_sequenceNumber;
		private uint m_maxMessageCount;

        /// <summary>
        /// Id to node. Each node sits in at most one of the three lists below.
        /// </summary>
        private Dictionary<uint,LinkedListNode<MonitoredItem>> m_monitoredItems;

		/// <summary>
		/// Items with nothing known to be ready.
		/// </summary>
		private LinkedList<MonitoredItem> m_itemsToCheck;
		/// <summary>
		/// Items that signalled new data.
		/// </summary>
		private LinkedList<MonitoredItem> m_itemsToPublish;
		/// <summary>
		/// Items that published but reported more ready.
		/// </summary>
		private LinkedList<MonitoredItem> m_itemsToCheckAndPublish;
		
		private NodeId m_subscriptionNodeId;
		private SubscriptionDiagnosticsModel m_diagnostics;

		private bool m_refreshInProgress;
		/// <summary>
		/// Set by Delete and PublishTimeout and never cleared.
		/// </summary>
		private bool m_expired;

		#endregion
	}
}
