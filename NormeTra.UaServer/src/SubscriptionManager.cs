// Missing half of NormeTra.UaServer: the subscription manager (creates and deletes subscriptions,
// queues publish requests per session and answers them from a publishing thread).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>Holds the subscriptions of a server and runs their publishing.</summary>
    public class SubscriptionManager : IDisposable
    {
        /// <summary>
        /// A publish request waiting for a notification. It holds what EndPublish needs to answer
        /// the request later, plus the acknowledgement results that go into its response.
        /// </summary>
        private class QueuedPublish
        {
            public RequestContext Context;
            public IEndpointIncomingRequest Incoming;
            public StatusCodeCollection AcknowledgeResults;
            /// <summary>
            /// The deadline is in tick counts, taken from the request context. A value of 0 means
            /// no deadline, and PublishOnce then never times the request out.
            /// </summary>
            public long Deadline;
        }

        private readonly ServerManager m_server;
        /// <summary>
        /// The lock guards m_subscriptions and m_queues. Subscription methods and EndPublish are
        /// called outside it.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Keyed by the ids issued from m_lastId. All sessions share this table, and
        /// GetSubscription checks ownership.
        /// </summary>
        private readonly Dictionary<uint, Subscription> m_subscriptions = new Dictionary<uint, Subscription>();
        /// <summary>
        /// One FIFO queue of publish requests per session id. Requeue puts a request back at the
        /// front so it keeps its place.
        /// </summary>
        private readonly Dictionary<NodeId, LinkedList<QueuedPublish>> m_queues = new Dictionary<NodeId, LinkedList<QueuedPublish>>();
        /// <summary>
        /// Set only in Startup, and every create, modify and revise step reads it, so Startup has
        /// to run before any subscription is created.
        /// </summary>
        private SubscriptionLimits m_limits;
        /// <summary>
        /// Incremented atomically and cast to uint, so the first id issued is 1.
        /// </summary>
        private long m_lastId;
        private Thread m_thread;
        /// <summary>
        /// Marked volatile so the publishing thread sees Shutdown or Dispose clear the flag on its
        /// next loop.
        /// </summary>
        private volatile bool m_running;

        public SubscriptionManager(ServerManager server)
        {
            m_server = server ?? throw new ArgumentNullException(nameof(server));
        }

        public void Startup()
        {
            m_limits = new SubscriptionLimits(m_server.Application);
            m_running = true;
            // A background thread, so it does not keep the process alive.
            m_thread = new Thread(PublishLoop) { IsBackground = true, Name = "UaPublish" };
            m_thread.Start();
        }

        public void Shutdown()
        {
            m_running = false;
            // Waits at most two seconds for the loop to finish.
            m_thread?.Join(2000);
            m_thread = null;
            List<QueuedPublish> pending;
            lock (m_lock)
            {
                // Every queued request of every session is taken out under the lock, then answered
                // with BadShutdown outside it.
                pending = m_queues.Values.SelectMany(q => q).ToList();
                m_queues.Clear();
            }
            foreach (QueuedPublish request in pending) m_server.EndPublish(request.Context, request.Incoming, StatusCodes.BadShutdown, null, true);
        }

        public void Dispose()
        {
            m_running = false;
        }

        #region Subscriptions
        private double RevisePublishingInterval(double interval)
        {
            // NaN and too-small intervals become the minimum, and larger ones are capped at the
            // maximum. For example, with limits 100 and 10000: 0 gives 100, 500 stays 500, and
            // 60000 gives 10000.
            if (Double.IsNaN(interval) || interval < m_limits.MinPublishingInterval) return m_limits.MinPublishingInterval;
            return Math.Min(interval, m_limits.MaxPublishingInterval);
        }

        private void ReviseCounts(double publishingInterval, uint lifetimeCount, uint keepAliveCount, out uint revisedLifetime, out uint revisedKeepAlive)
        {
            // The keep-alive count is at least 1 and must span MinKeepAliveInterval. For example,
            // with interval 500, a minimum of 5000 and a request of 2: 2*500 = 1000 < 5000, so the
            // count becomes ceil(5000/500) = 10.
            revisedKeepAlive = Math.Max(1u, keepAliveCount);
            if (revisedKeepAlive * publishingInterval < m_limits.MinKeepAliveInterval) revisedKeepAlive = (uint)Math.Ceiling(m_limits.MinKeepAliveInterval / publishingInterval);
            // The lifetime is at least three keep-alives, then raised if needed to span
            // MinLifetimeInterval. Continuing the example with a minimum of 10000 and a request of
            // 0: max(0, 30) = 30, and 30*500 = 15000 ≥ 10000, so it stays 30.
            revisedLifetime = Math.Max(lifetimeCount, 3 * revisedKeepAlive);
            if (revisedLifetime * publishingInterval < m_limits.MinLifetimeInterval) revisedLifetime = (uint)Math.Ceiling(m_limits.MinLifetimeInterval / publishingInterval);
        }

        public void CreateSubscription(
            RequestContext context, double requestedPublishingInterval, uint requestedLifetimeCount, uint requestedMaxKeepAliveCount,
            uint maxNotificationsPerPublish, bool publishingEnabled, byte priority,
            out uint subscriptionId, out double revisedPublishingInterval, out uint revisedLifetimeCount, out uint revisedMaxKeepAliveCount)
        {
            // A subscription needs a session, so contexts from session-less services fail here.
            if (context.Session == null) throw new StatusException(StatusCodes.BadSessionIdInvalid);
            lock (m_lock)
            {
                // MaxSubscriptionCount counts the subscriptions of all sessions together, and 0
                // means no limit.
                if (m_limits.MaxSubscriptionCount > 0 && m_subscriptions.Count >= m_limits.MaxSubscriptionCount) throw new StatusException(StatusCodes.BadTooManySubscriptions);
            }
            revisedPublishingInterval = RevisePublishingInterval(requestedPublishingInterval);
            ReviseCounts(revisedPublishingInterval, requestedLifetimeCount, requestedMaxKeepAliveCount, out revisedLifetimeCount, out revisedMaxKeepAliveCount);
            // A value of 0 or anything above the server limit is replaced by the limit. For
            // example, with a limit of 1000: 0 gives 1000, 5000 gives 1000, and 50 stays 50.
            if (maxNotificationsPerPublish == 0 || maxNotificationsPerPublish > m_limits.MaxNotificationsPerPublish) maxNotificationsPerPublish = m_limits.MaxNotificationsPerPublish;

            subscriptionId = (uint)Interlocked.Increment(ref m_lastId);
            Subscription subscription = new Subscription(m_server, context.Session, m_limits, subscriptionId, revisedPublishingInterval,
                revisedLifetimeCount, revisedMaxKeepAliveCount, maxNotificationsPerPublish, priority, publishingEnabled);
            // The subscription is built outside the lock and only then made visible to the
            // publishing thread.
            lock (m_lock) m_subscriptions[subscriptionId] = subscription;
            // The counter is updated under the session's own lock, and Delete decrements the same
            // counter.
            lock (context.Session.DiagnosticsLock) context.Session.SessionDiagnostics.SessionDiagnostics.CurrentSubscriptionsCount++;
        }

        /// <summary>Returns a subscription; with checkSession it must belong to the caller's session.</summary>
        public Subscription GetSubscription(RequestContext context, uint subscriptionId, bool checkSession)
        {
            Subscription subscription;
            lock (m_lock) m_subscriptions.TryGetValue(subscriptionId, out subscription);
            if (subscription == null) throw new StatusException(StatusCodes.BadSubscriptionIdInvalid);
            // With checkSession, a subscription owned by another session is reported as an invalid
            // id. A context without a session skips this check.
            if (checkSession && context.Session != null && !ReferenceEquals(subscription.Session, context.Session)) throw new StatusException(StatusCodes.BadSubscriptionIdInvalid);
            return subscription;
        }

        public void ModifySubscription(
            RequestContext context, uint subscriptionId, double requestedPublishingInterval, uint requestedLifetimeCount, uint requestedMaxKeepAliveCount,
            uint maxNotificationsPerPublish, byte priority, out double revisedPublishingInterval, out uint revisedLifetimeCount, out uint revisedMaxKeepAliveCount)
        {
            Subscription subscription = GetSubscription(context, subscriptionId, true);
            revisedPublishingInterval = RevisePublishingInterval(requestedPublishingInterval);
            ReviseCounts(revisedPublishingInterval, requestedLifetimeCount, requestedMaxKeepAliveCount, out revisedLifetimeCount, out revisedMaxKeepAliveCount);
            if (maxNotificationsPerPublish == 0 || maxNotificationsPerPublish > m_limits.MaxNotificationsPerPublish) maxNotificationsPerPublish = m_limits.MaxNotificationsPerPublish;
            subscription.Modify(context, revisedPublishingInterval, revisedLifetimeCount, revisedMaxKeepAliveCount, maxNotificationsPerPublish, priority);
        }

        public void SetPublishingMode(RequestContext context, bool publishingEnabled, UInt32Collection subscriptionIds, out StatusCodeCollection results)
        {
            results = new StatusCodeCollection();
            // A null id list gives empty results. Each id gets its own status at the same
            // position, and an exception becomes that id's status instead of failing the whole
            // call.
            foreach (uint id in subscriptionIds ?? new UInt32Collection())
            {
                try { GetSubscription(context, id, true).SetPublishingMode(context, publishingEnabled); results.Add(StatusCodes.Good); }
                catch (Exception e) { results.Add(new StatusCode(e)); }
            }
        }

        public void SetTriggering(RequestContext context, uint subscriptionId, uint triggeringItemId, UInt32Collection linksToAdd, UInt32Collection linksToRemove, out StatusCodeCollection addResults, out StatusCodeCollection removeResults)
        {
            GetSubscription(context, subscriptionId, true).SetTriggering(context, triggeringItemId, linksToAdd, linksToRemove, out addResults, out removeResults);
        }

        public void DeleteSubscriptions(RequestContext context, UInt32Collection subscriptionIds, out StatusCodeCollection results)
        {
            results = new StatusCodeCollection();
            foreach (uint id in subscriptionIds ?? new UInt32Collection())
            {
                try
                {
                    Subscription subscription = GetSubscription(context, id, true);
                    Delete(context, subscription);
                    results.Add(StatusCodes.Good);
                }
                catch (Exception e) { results.Add(new StatusCode(e)); }
            }
        }

        private void Delete(RequestContext context, Subscription subscription)
        {
            // The subscription leaves the table first, so the publishing thread no longer picks it
            // up. It is then deleted, counted down in diagnostics (never below 0) and disposed.
            lock (m_lock) m_subscriptions.Remove(subscription.Id);
            subscription.Delete(context);
            Session session = subscription.Session;
            if (session != null) lock (session.DiagnosticsLock) if (session.SessionDiagnostics.SessionDiagnostics.CurrentSubscriptionsCount > 0) session.SessionDiagnostics.SessionDiagnostics.CurrentSubscriptionsCount--;
            subscription.Dispose();
        }

        public void TransferSubscriptions(RequestContext context, UInt32Collection subscriptionIds, bool sendInitialValues, out TransferResultCollection results)
        {
            results = new TransferResultCollection();
            foreach (uint id in subscriptionIds ?? new UInt32Collection())
            {
                // Called with checkSession false, so subscriptions of other sessions can be
                // reached; any further check is up to Subscription.Transfer.
                try { results.Add(GetSubscription(context, id, false).Transfer(context, sendInitialValues)); }
                catch (Exception e) { results.Add(new TransferResult { StatusCode = new StatusCode(e) }); }
            }
        }

        public NotificationMessage Republish(RequestContext context, uint subscriptionId, uint retransmitSequenceNumber)
            => GetSubscription(context, subscriptionId, true).Republish(context, retransmitSequenceNumber);

        public void ResendData(RequestContext context, uint subscriptionId) => GetSubscription(context, subscriptionId, true).ResendData(context);

        public void ConditionRefresh(RequestContext context, uint subscriptionId)
        {
            Subscription subscription = GetSubscription(context, subscriptionId, true);
            subscription.ValidateConditionRefresh(context);
            subscription.ConditionRefresh(context);
        }

        public void ConditionRefresh2(RequestContext context, uint subscriptionId, uint monitoredItemId)
        {
            Subscription subscription = GetSubscription(context, subscriptionId, true);
            subscription.ValidateConditionRefresh2(context, monitoredItemId);
            subscription.ConditionRefresh2(context, monitoredItemId);
        }
        #endregion

        #region Sessions
        public void SessionOpened(Session session) { }

        public void SessionActivated(Session session, bool identityChanged) { }

        /// <summary>Deletes (or orphans) the session's subscriptions and fails its queued publish requests.</summary>
        public void SessionClosed(Session session, bool deleteSubscriptions)
        {
            List<Subscription> owned;
            LinkedList<QueuedPublish> queue;
            lock (m_lock)
            {
                // The session's subscriptions are collected and its queue removed under the lock,
                // and the work is done outside it. A null session id is looked up as NodeId.Null.
                owned = m_subscriptions.Values.Where(s => ReferenceEquals(s.Session, session)).ToList();
                m_queues.TryGetValue(session.Id ?? NodeId.Null, out queue);
                m_queues.Remove(session.Id ?? NodeId.Null);
            }
            foreach (Subscription subscription in owned)
            {
                // With deleteSubscriptions set, each subscription is deleted using the server's
                // default context. Otherwise it stays in the table and is told that its session
                // has closed.
                if (deleteSubscriptions) Delete(m_server.DefaultRequestContext, subscription);
                else subscription.SessionClosed();
            }
            if (queue != null)
            {
                // Requests still queued for the closed session are answered with BadSessionClosed.
                foreach (QueuedPublish request in queue) m_server.EndPublish(request.Context, request.Incoming, StatusCodes.BadSessionClosed, null, true);
            }
        }
        #endregion

        #region Publishing
        /// <summary>Acknowledges, then queues the publish request; null means it is answered later.</summary>
        public IServiceResponse Publish(RequestContext context, SubscriptionAcknowledgementCollection acknowledgements, IEndpointIncomingRequest incoming)
        {
            StatusCodeCollection results = new StatusCodeCollection();
            // Acknowledgements are applied first. Their per-item results travel with whichever
            // response later answers this request.
            foreach (SubscriptionAcknowledgement ack in acknowledgements ?? new SubscriptionAcknowledgementCollection())
            {
                try { results.Add(GetSubscription(context, ack.SubscriptionId, true).Acknowledge(context, ack.SequenceNumber)); }
                catch (Exception e) { results.Add(new StatusCode(e)); }
            }

            lock (m_lock)
            {
                // A session with no subscription gets BadNoSubscription, even though its
                // acknowledgements have already been applied.
                if (!m_subscriptions.Values.Any(s => ReferenceEquals(s.Session, context.Session))) throw new StatusException(StatusCodes.BadNoSubscription);
                if (!m_queues.TryGetValue(context.SessionId, out LinkedList<QueuedPublish> queue)) m_queues[context.SessionId] = queue = new LinkedList<QueuedPublish>();
                // At most MaxPublishRequestsPerSession requests wait per session. For example,
                // with a limit of 10 and 10 already queued, the next one fails with
                // BadTooManyPublishRequests.
                if (queue.Count >= m_limits.MaxPublishRequestsPerSession) throw new StatusException(StatusCodes.BadTooManyPublishRequests);
                queue.AddLast(new QueuedPublish
                {
                    Context = context, Incoming = incoming, AcknowledgeResults = results,
                    Deadline = context.OperationDeadline
                });
            }
            // Returning null means the answer comes later through EndPublish, from the publishing
            // thread, SessionClosed, Shutdown or the timeout sweep.
            return null;
        }

        /// <summary>Puts the response of a queued publish request (built by the publishing thread) on the request.</summary>
        public IServiceResponse CompletePublish(RequestContext context, IEndpointIncomingRequest incoming, StatusCode error, object callbackData)
        {
            // A bad error is rethrown as a service fault. Otherwise callbackData must be a
            // PublishResponse, such as the one Complete passes to EndPublish.
            if (error.IsBad()) throw new StatusException(error);
            PublishResponse response = callbackData as PublishResponse ?? throw new StatusException(StatusCodes.BadUnexpectedError);
            incoming.Response = response;
            return response;
        }

        private void PublishLoop()
        {
            // Each pass runs PublishOnce and then sleeps 20 ms, until m_running is cleared. An
            // exception in one pass is traced and the loop carries on.
            while (m_running)
            {
                try
                {
                    PublishOnce();
                }
                catch (Exception e)
                {
                    TraceServerModuleInfo.Error(e, "Unexpected error in the publishing thread.");
                }
                Thread.Sleep(20);
            }
        }

        private void PublishOnce()
        {
            List<Subscription> subscriptions;
            // The subscriptions are snapshotted and ordered by descending Priority, so a session's
            // queued requests go to its highest-priority subscriptions first.
            lock (m_lock) subscriptions = m_subscriptions.Values.OrderByDescending(s => s.Priority).ToList();

            foreach (Subscription subscription in subscriptions)
            {
                // Only three states are acted on: Expired, NotificationsAvailable and
                // WaitingForPublish.
                PublishingState state = subscription.PublishTimerExpired();
                if (state == PublishingState.Expired)
                {
                    // An expired subscription uses one queued request of its session, if any, to
                    // send a BadTimeout status message, and is then deleted.
                    QueuedPublish request = Dequeue(subscription.SessionId);
                    NotificationMessage message = subscription.NewStatusMessage(StatusCodes.BadTimeout);
                    if (request != null) Complete(request, subscription, message, new UInt32Collection(), false);
                    Delete(m_server.DefaultRequestContext, subscription);
                    continue;
                }
                if (state != PublishingState.NotificationsAvailable && state != PublishingState.WaitingForPublish) continue;

                QueuedPublish queued = Dequeue(subscription.SessionId);
                if (queued == null) continue;
                // A null message means there was nothing to send. The request goes back to the
                // front of the queue for the next subscription or the next pass.
                NotificationMessage published = subscription.Publish(queued.Context, out UInt32Collection available, out bool more);
                if (published == null)
                {
                    Requeue(subscription.SessionId, queued);
                    continue;
                }
                Complete(queued, subscription, published, available, more);
            }

            // fail the requests whose time is up.
            List<QueuedPublish> expired = new List<QueuedPublish>();
            lock (m_lock)
            {
                // Deadlines are compared with the current tick count, and a deadline of 0 means
                // none.
                long now = Utils.GetTickCount();
                foreach (LinkedList<QueuedPublish> queue in m_queues.Values)
                {
                    // next is read before Remove, so removing the current node does not break the
                    // walk.
                    for (LinkedListNode<QueuedPublish> node = queue.First; node != null;)
                    {
                        LinkedListNode<QueuedPublish> next = node.Next;
                        if (node.Value.Deadline != 0 && node.Value.Deadline < now) { expired.Add(node.Value); queue.Remove(node); }
                        node = next;
                    }
                }
            }
            // Timed-out requests are answered with BadTimeout outside the lock.
            foreach (QueuedPublish request in expired) m_server.EndPublish(request.Context, request.Incoming, StatusCodes.BadTimeout, null, true);
        }

        private QueuedPublish Dequeue(NodeId sessionId)
        {
            // A null session id gets no request.
            if (NodeId.IsNull(sessionId)) return null;
            lock (m_lock)
            {
                if (!m_queues.TryGetValue(sessionId, out LinkedList<QueuedPublish> queue) || queue.Count == 0) return null;
                QueuedPublish request = queue.First.Value;
                queue.RemoveFirst();
                return request;
            }
        }

        private void Requeue(NodeId sessionId, QueuedPublish request)
        {
            lock (m_lock)
            {
                if (!m_queues.TryGetValue(sessionId, out LinkedList<QueuedPublish> queue)) m_queues[sessionId] = queue = new LinkedList<QueuedPublish>();
                // AddFirst makes this request the next one taken for its session.
                queue.AddFirst(request);
            }
        }

        private void Complete(QueuedPublish request, Subscription subscription, NotificationMessage message, UInt32Collection available, bool more)
        {
            // Results carries the acknowledgement results gathered in Publish, and DiagnosticInfos
            // is always empty.
            PublishResponse response = new PublishResponse
            {
                SubscriptionId = subscription.Id,
                AvailableSequenceNumbers = available ?? new UInt32Collection(),
                MoreNotifications = more,
                NotificationMessage = message,
                Results = request.AcknowledgeResults,
                DiagnosticInfos = new DiagnosticInfoCollection()
            };
            m_server.EndPublish(request.Context, request.Incoming, StatusCodes.Good, response, true);
        }
        #endregion
    }
}
