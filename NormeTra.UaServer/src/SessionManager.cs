// Missing half of NormeTra.UaServer: the session manager (create, activate, validate, close and
// expire sessions; the session events and the ImpersonateUser hook).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>Why a session event is raised.</summary>
    public enum SessionEventReason
    {
        /// <summary>
        /// CreateSession, ActivateSession and CloseSession raise Created, Activated and Closing
        /// through their own events. No SessionManager method raises Impersonating, because the
        /// identity check goes through ImpersonateUser with ImpersonateEventArgs instead.
        /// </summary>
        Created, Activated, Impersonating, Closing
    }

    /// <summary>A session event.</summary>
    public delegate void SessionEventHandler(Session session, SessionEventReason reason);

    /// <summary>Lets the application check the user identity given at activation.</summary>
    public delegate void ImpersonateEventHandler(Session session, ImpersonateEventArgs args);

    /// <summary>Arguments of SessionManager.ImpersonateUser.</summary>
    public class ImpersonateEventArgs : EventArgs
    {
        /// <summary>
        /// ActivateSession builds these arguments from what Session.ValidateBeforeActivate returns.
        /// newIdentity may be null; ActivateSession then uses a default UserIdentity.
        /// </summary>
        public ImpersonateEventArgs(UserIdentityToken newIdentity, UserTokenPolicy userTokenPolicy)
        {
            NewIdentity = newIdentity;
            UserTokenPolicy = userTokenPolicy;
        }

        public UserIdentityToken NewIdentity { get; private set; }
        public UserTokenPolicy UserTokenPolicy { get; private set; }
        /// <summary>Set by the handler to reject the identity.</summary>
        public StatusCode IdentityValidationError { get; set; }
        /// <summary>Set by the handler to give the session another identity.</summary>
        public UserIdentity EffectiveIdentity { get; set; }
    }

    /// <summary>Holds the sessions of a server.</summary>
    public class SessionManager : IDisposable
    {
        /// <summary>
        /// ActivateSession uses the server for its optional ScopeMapper. OnCheckExpired uses it for
        /// the subscription and root node managers it notifies when a session expires.
        /// </summary>
        private readonly ServerManager m_server;
        private readonly SessionLimits m_limits;
        /// <summary>
        /// The lock guards m_sessions only. Events, handlers and Session methods are all called
        /// outside it.
        /// </summary>
        private readonly object m_lock = new object();
        /// <summary>
        /// Keyed by authentication token, not by session id. Find looks sessions up by the token
        /// from the request header, while CloseSession has to scan the values to match Id.
        /// </summary>
        private readonly Dictionary<NodeId, Session> m_sessions = new Dictionary<NodeId, Session>();
        /// <summary>
        /// Source of the random server nonces; Dispose frees it.
        /// </summary>
        private readonly RandomNumberGenerator m_random = RandomNumberGenerator.Create();
        /// <summary>
        /// Created by Startup and disposed by Shutdown or Dispose, so it is null before Startup.
        /// </summary>
        private Timer m_expiryTimer;

        public SessionManager(ServerManager server, SessionLimits limits)
        {
            m_server = server ?? throw new ArgumentNullException(nameof(server));
            m_limits = limits ?? throw new ArgumentNullException(nameof(limits));
        }

        public event SessionEventHandler SessionCreated;
        public event SessionEventHandler SessionActivated;
        public event SessionEventHandler SessionClosing;
        public event ImpersonateEventHandler ImpersonateUser;

        /// <summary>Starts the check for expired sessions.</summary>
        public void Startup()
        {
            // Due time and period are both 1000 ms, so OnCheckExpired first runs after one second
            // and then once a second.
            m_expiryTimer = new Timer(OnCheckExpired, null, 1000, 1000);
        }

        /// <summary>Closes all sessions.</summary>
        public void Shutdown()
        {
            m_expiryTimer?.Dispose();
            m_expiryTimer = null;
            // The timer is disposed first so that no new expiry checks start. The loop runs over
            // the snapshot from GetSessions, so CloseSession can remove entries from m_sessions
            // while it runs.
            foreach (Session session in GetSessions()) CloseSession(session.Id);
        }

        /// <summary>The open sessions.</summary>
        public IList<Session> GetSessions()
        {
            // The copy is taken under the lock, so later changes to m_sessions do not affect the
            // returned list.
            lock (m_lock) return m_sessions.Values.ToList();
        }

        /// <summary>The open sessions (for the caller's context).</summary>
        public IList<Session> GetSessions(RequestContext context) => GetSessions();

        private byte[] NewNonce()
        {
            // Each nonce is 32 bytes from the cryptographic generator. A fresh one is made on
            // every create and every activate.
            byte[] nonce = new byte[32];
            m_random.GetBytes(nonce);
            return nonce;
        }

        /// <summary>Creates a session (not yet activated).</summary>
        public Session CreateSession(
            RequestContext context,
            ICertificate serverCertificate,
            string sessionName,
            byte[] clientNonce,
            ApplicationDescription clientDescription,
            string endpointUrl,
            ICertificate clientCertificate,
            double requestedSessionTimeout,
            uint maxResponseMessageSize,
            out NodeId sessionId,
            out NodeId authenticationToken,
            out byte[] serverNonce,
            out double revisedSessionTimeout)
        {
            lock (m_lock)
            {
                // A MaxSessionCount of 0 means no limit. For example, with a limit of 10 and 10
                // sessions open, the next create throws BadTooManySessions.
                if (m_limits.MaxSessionCount > 0 && m_sessions.Count >= m_limits.MaxSessionCount) throw new StatusException(StatusCodes.BadTooManySessions);
            }

            // The requested timeout is clamped into [MinSessionTimeout, MaxSessionTimeout]. For
            // example, with limits 10000 and 3600000, a request of 500 becomes 10000 and a request
            // of 1e9 becomes 3600000.
            revisedSessionTimeout = requestedSessionTimeout;
            if (revisedSessionTimeout < m_limits.MinSessionTimeout) revisedSessionTimeout = m_limits.MinSessionTimeout;
            if (revisedSessionTimeout > m_limits.MaxSessionTimeout) revisedSessionTimeout = m_limits.MaxSessionTimeout;

            // A new GUID in namespace 0 serves both as the authentication token and as the key in
            // m_sessions. The session's own Id comes from Session and is returned separately
            // through sessionId.
            authenticationToken = new NodeId(Guid.NewGuid(), 0);
            serverNonce = NewNonce();

            Session session = new Session(
                context, serverCertificate, authenticationToken, serverNonce, sessionName ?? String.Empty, clientDescription, endpointUrl,
                clientCertificate, revisedSessionTimeout, maxResponseMessageSize, m_limits.MaxRequestAge, m_limits.MaxBrowseContinuationPoints,
                m_limits.MaxHistoryContinuationPoints, m_limits.MaxQueryContinuationPoints);

            sessionId = session.Id;
            lock (m_lock) m_sessions[authenticationToken] = session;
            // SessionCreated runs on the caller's thread, outside the lock, once the session can
            // already be found by its token.
            SessionCreated?.Invoke(session, SessionEventReason.Created);
            return session;
        }

        private Session Find(NodeId authenticationToken)
        {
            // A null token matches no session, so both ValidateRequest and ActivateSession end
            // with BadSessionIdInvalid.
            if (NodeId.IsNull(authenticationToken)) return null;
            lock (m_lock)
            {
                m_sessions.TryGetValue(authenticationToken, out Session session);
                return session;
            }
        }

        /// <summary>Activates a session with the identity the client gave; returns true when the identity changed.</summary>
        public bool ActivateSession(
            RequestContext context,
            NodeId authenticationToken,
            SignatureData clientSignature,
            List<SignedSoftwareCertificate> clientSoftwareCertificates,
            ExtensionObject userIdentityToken,
            SignatureData userTokenSignature,
            StringCollection localeIds,
            out byte[] serverNonce)
        {
            Session session = Find(authenticationToken) ?? throw new StatusException(StatusCodes.BadSessionIdInvalid);
            // A new nonce is made for every activation. It is passed to both the validation and
            // Activate and returned to the client.
            serverNonce = NewNonce();

            // Session checks the client signature, certificates and user token. It gives back the
            // decoded identity token and the matched policy, which are then handed to the
            // ImpersonateUser handlers.
            session.ValidateBeforeActivate(context, clientSignature, clientSoftwareCertificates, userIdentityToken, userTokenSignature, localeIds, serverNonce,
                out UserIdentityToken identityToken, out UserTokenPolicy userTokenPolicy);

            ImpersonateEventArgs args = new ImpersonateEventArgs(identityToken, userTokenPolicy);
            // With no handler, EffectiveIdentity stays null and the identity built from the token
            // is used below.
            ImpersonateUser?.Invoke(session, args);
            if (args.IdentityValidationError.IsBad()) throw new StatusException(args.IdentityValidationError);

            UserIdentity identity = identityToken == null ? new UserIdentity() : new UserIdentity(identityToken);
            UserIdentity effective = args.EffectiveIdentity ?? identity;
            // When a ScopeMapper exists, its scope ids replace those already on the effective
            // identity. A null result from GetScopeIds leaves them unchanged.
            List<uint> scopes = m_server.ScopeMapper?.GetScopeIds(effective);
            if (scopes != null) { effective.ScopeIds.Clear(); effective.ScopeIds.AddRange(scopes); }

            bool changed = session.Activate(context, clientSoftwareCertificates, identityToken, identity, effective, localeIds, serverNonce);
            // SessionActivated is raised after Activate returns, whether or not the identity
            // changed.
            SessionActivated?.Invoke(session, SessionEventReason.Activated);
            return changed;
        }

        /// <summary>Checks the request: its session must exist and be activated (except for session services).</summary>
        public RequestContext ValidateRequest(RequestHeader requestHeader, ServiceType requestType)
        {
            if (requestHeader == null) throw new StatusException(StatusCodes.BadRequestHeaderInvalid);
            SecureChannelContext channel = SecureChannelContext.Current;

            // These three services may arrive without a session, so no token is looked up and the
            // context carries a null session.
            if (requestType == ServiceType.CreateSession || requestType == ServiceType.FindServers || requestType == ServiceType.GetEndpoints)
            {
                return new RequestContext(m_server, null, requestHeader, channel, requestType);
            }

            Session session = Find(requestHeader.AuthenticationToken);
            if (session == null) throw new StatusException(StatusCodes.BadSessionIdInvalid);
            // Session-level checks run before the context is built, and RequestStarted is called
            // only for requests that pass them.
            session.ValidateRequest(requestHeader, requestType);
            RequestContext context = new RequestContext(m_server, session, requestHeader, channel, requestType);
            session.RequestStarted(context);
            return context;
        }

        /// <summary>Closes and removes a session.</summary>
        public void CloseSession(NodeId sessionId)
        {
            Session session;
            lock (m_lock)
            {
                // The lookup has to scan the values because m_sessions is keyed by token rather
                // than by Id. An unknown id returns without raising any event.
                session = m_sessions.Values.FirstOrDefault(s => s.Id == sessionId);
                if (session == null) return;
                // The token key is found by matching this exact session object by reference.
                m_sessions.Remove(m_sessions.First(p => ReferenceEquals(p.Value, session)).Key);
            }
            // SessionClosing fires after removal, so Find can no longer return the session, but
            // before Session.Close.
            SessionClosing?.Invoke(session, SessionEventReason.Closing);
            session.Close();
        }

        private void OnCheckExpired(object state)
        {
            // Any exception is traced and swallowed so it does not escape the timer callback; the
            // next tick checks again.
            try
            {
                foreach (Session session in GetSessions())
                {
                    if (!session.CheckIfExpired((uint)m_limits.MinSessionTimeout)) continue;
                    TraceServerModuleInfo.Info("Session {0} expired.", session.Id);
                    // On expiry, the session's subscriptions are closed with deletion requested
                    // and the root node manager is told, before the session itself is removed and
                    // closed.
                    m_server.SubscriptionManager?.SessionClosed(session, true);
                    m_server.RootNodeManager?.SessionClosed(session);
                    CloseSession(session.Id);
                }
            }
            catch (Exception e)
            {
                TraceServerModuleInfo.Error(e, "Unexpected error checking for expired sessions.");
            }
        }

        public void Dispose()
        {
            m_expiryTimer?.Dispose();
            m_expiryTimer = null;
            // Dispose stops the timer and frees the generator but closes no sessions; Shutdown
            // does that.
            m_random.Dispose();
        }
    }
}
