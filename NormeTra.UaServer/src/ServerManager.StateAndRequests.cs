using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using NormeTra.UaBase;
using NormeTra.UaServer.Model;
using ObjectIds = NormeTra.UaBase.ObjectIds;

namespace NormeTra.UaServer
{
    /// <summary>
    /// An object which implements the SessionServerBase which is embeded in an Application object.
    /// </summary>
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
        #region  Managers

        /// <summary>
        /// Binds to the current default locale and loads the server default strings.
        /// </summary>
        private void LoadDefaultStrings()
        {
            // get a list of the current default error strings.
            System.IO.Stream resourceStream = null;
            foreach (string file in PlatformUtils.GetAssembly(typeof(ServerManager)).GetManifestResourceNames())
            {
                // The first manifest resource whose name ends in ".StatusCode.csv", ignoring case,
                // is used. If there is none, no default strings are loaded.
                if (file.EndsWith(".StatusCode.csv", StringComparison.OrdinalIgnoreCase))
                {
                    resourceStream = PlatformUtils.GetAssembly(typeof(ServerManager)).GetManifestResourceStream(file);
                    break;
                }
            }

            if (resourceStream == null)
            {
                return;
            }

            // load the error strings from the file.
            using (StreamReader reader = new StreamReader(resourceStream))
            {
                string line = reader.ReadLine();

                while (line != null)
                {
                    // skip empty lines.
                    if (string.IsNullOrEmpty(line))
                    {
                        line = reader.ReadLine();
                        continue;
                    }

                    // split line into tokens.
                    string[] tokens = line.Split(',');

                    // Each line needs at least three comma-separated fields: a name, a hex code,
                    // and text.
                    if (tokens.Length < 3)
                    {
                        line = reader.ReadLine();
                        continue;
                    }

                    // extract status code.
                    uint statusCode = 0;

                    try
                    {
                        // The first two characters of the code field are dropped as a prefix
                        // before hex parsing, so "0x1A" yields 26. Fields too short to drop a
                        // prefix, or not valid hex, throw and the line is skipped.
                        statusCode = Convert.ToUInt32(tokens[1].Trim().Substring(2), 16);
                    }
                    catch (Exception)
                    {
                        line = reader.ReadLine();
                        continue;
                    }

                    // construct text from the remaining
                    StringBuilder buffer = new StringBuilder();

                    // The text may itself contain commas, so every field from the third onward is
                    // rejoined. "A,0x1A,Some, text" stores "Some, text".
                    for (int ii = 2; ii < tokens.Length; ii++)
                    {
                        if (ii > 2)
                        {
                            buffer.Append(',');
                        }

                        buffer.Append(tokens[ii]);
                    }

                    // save as en-US (which is the fallback locale).
                    ResourceManager.Add(statusCode, "en-US", buffer.ToString());

                    // read next line.
                    line = reader.ReadLine();
                }
            }
        }
        #endregion
        #region Request Handling
        /// <summary>
        /// Handles the completion of an asynchronous request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="incoming">The incoming.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> [do not block thread].</param>
        protected virtual void OnAsyncRequestComplete(RequestContext context, IEndpointIncomingRequest incoming, bool doNotBlockThread)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("COMPLETE[{1}] {0}", context.RequestType, context.ClientHandle);
            }

            // setup standard response header.
            ResponseHeader responseHeader = new ResponseHeader();
            responseHeader.Timestamp = DateTime.UtcNow;
            responseHeader.RequestHandle = context.ClientHandle;
            responseHeader.ServiceResult = StatusCodes.Good;
            responseHeader.StringTable = new StringCollection(context.DiagnosticsStrings);

            // The header must be on the response before it is scheduled or completed, because both
            // hand the response on.
            incoming.Response.ResponseHeader = responseHeader;

            if (doNotBlockThread)
            {
                ScheduleIncomingRequest(incoming);
            }
            else
            {
                incoming.OperationCompleted(incoming.Response, StatusCodes.Good);
            }

            // report completion of request.
            if (context.Session != null)
            {
                // The session is told about completion only after the response has been handed
                // off.
                context.Session.RequestComplete(context);
            }
        }

        /// <summary>
        /// Handles the error completion for an asynchronous request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="incoming">The incoming.</param>
        /// <param name="doNotBlockThread">if set to <c>true</c> [do not block thread].</param>
        /// <param name="e">The e.</param>
        protected virtual void OnAsyncRequestError(RequestContext context, IEndpointIncomingRequest incoming, bool doNotBlockThread, Exception e)
        {
            // fill in the diagnostics.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("ERROR[{1}] {0} [{2}] {3}", context.RequestType, context.ClientHandle, e.GetType().Name, e.Message);
            }

            // translate an exception to a service result.
            StatusCode error = TranslateException(context.DiagnosticsMasks, context.PreferredLocales, e);

            // update rejected requests count.
            lock (m_diagnostics)
            {
                m_diagnostics.ServerDiagnosticsSummary.RejectedRequestsCount++;

                if (IsSecurityError(e))
                {
                    m_diagnostics.ServerDiagnosticsSummary.SecurityRejectedRequestsCount++;
                }
            }

            // setup a fault response.
            ResponseHeader header = new ResponseHeader();

            header.Timestamp = DateTime.UtcNow;
            header.RequestHandle = context.ClientHandle;
            header.ServiceResult = error;
            header.ServiceDiagnostics = new DiagnosticInfo((StatusCode)error, context.DiagnosticsMasks, true, context.DiagnosticsStrings);
            header.StringTable = new StringCollection(context.DiagnosticsStrings);

            // The original response is replaced by a ServiceFault that carries the translated
            // status.
            incoming.Response = new ServiceFault()
            {
                ResponseHeader = header
            };

            if (doNotBlockThread)
            {
                ScheduleIncomingRequest(incoming);
            }
            else
            {
                // The operation completes with the translated error instead of Good.
                incoming.OperationCompleted(incoming.Response, error);
            }

            // report completion of request.
            if (context.Session != null)
            {
                context.Session.RequestComplete(context);
            }
        }

        /// <summary>
        /// Handles the synchronous completion of a request.
        /// </summary>
        /// <param name="context">The context.</param>
        protected virtual ResponseHeader OnRequestComplete(RequestContext context)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("COMPLETE[{1}] {0}", context.RequestType, context.ClientHandle);
            }

            // setup standard response header.
            ResponseHeader responseHeader = new ResponseHeader();
            responseHeader.Timestamp = DateTime.UtcNow;
            responseHeader.RequestHandle = context.ClientHandle;
            responseHeader.ServiceResult = StatusCodes.Good;
            responseHeader.StringTable = new StringCollection(context.DiagnosticsStrings);

            // report completion of request.
            if (context.Session != null)
            {
                context.Session.RequestComplete(context);
            }

            // The caller attaches the returned header to its own response.
            return responseHeader;
        }

        /// <summary>
        /// Handles the error completion for an synchronous request.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="e">The e.</param>
        protected virtual ResponseHeader OnRequestError(RequestContext context, Exception e)
        {
            // fill in the diagnostics.
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("ERROR[{1}] {0} [{2}] {3}", context.RequestType, context.ClientHandle, e.GetType().Name, e.Message);
            }

            // translate an exception to a service result.
            StatusCode error = TranslateException(context.DiagnosticsMasks, context.PreferredLocales, e);

            // update rejected requests count.
            lock (m_diagnostics)
            {
                // Counted the same way as asynchronous failures, under the same lock.
                m_diagnostics.ServerDiagnosticsSummary.RejectedRequestsCount++;

                if (IsSecurityError(e))
                {
                    m_diagnostics.ServerDiagnosticsSummary.SecurityRejectedRequestsCount++;
                }
            }

            // setup a response header.
            ResponseHeader responseHeader = new ResponseHeader();
            responseHeader.Timestamp = DateTime.UtcNow;
            responseHeader.RequestHandle = context.ClientHandle;
            responseHeader.ServiceResult = error;
            responseHeader.ServiceDiagnostics = new DiagnosticInfo((StatusCode)error, context.DiagnosticsMasks, true, context.DiagnosticsStrings);
            responseHeader.StringTable = new StringCollection(context.DiagnosticsStrings);

            // report completion of request.
            if (context.Session != null)
            {
                context.Session.RequestComplete(context);
            }

            return responseHeader;
        }

        /// <summary>
        /// Returns true if the specified exception is a security exception.
        /// </summary>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        private bool IsSecurityError(Exception e)
        {
            StatusException serviceResultException = e as StatusException;

            if (serviceResultException == null)
            {
                return false;
            }

            // CodeBits is compared so that only the code part decides the match. Any exception
            // that is not a StatusException is never counted as a security rejection.
            switch (serviceResultException.StatusCode.CodeBits)
            {
                case StatusCodes.BadCertificateInvalid:
                case StatusCodes.BadSecurityChecksFailed:
                case StatusCodes.BadCertificateTimeInvalid:
                case StatusCodes.BadCertificateIssuerTimeInvalid:
                case StatusCodes.BadCertificateHostNameInvalid:
                case StatusCodes.BadCertificateUriInvalid:
                case StatusCodes.BadCertificateUseNotAllowed:
                case StatusCodes.BadCertificateIssuerUseNotAllowed:
                case StatusCodes.BadCertificateUntrusted:
                case StatusCodes.BadCertificateRevocationUnknown:
                case StatusCodes.BadCertificateIssuerRevocationUnknown:
                case StatusCodes.BadCertificateRevoked:
                case StatusCodes.BadCertificateIssuerRevoked:
                case StatusCodes.BadUserAccessDenied:
                case StatusCodes.BadIdentityTokenInvalid:
                case StatusCodes.BadIdentityTokenRejected:
                case StatusCodes.BadSecureChannelIdInvalid:
                case StatusCodes.BadSecurityModeRejected:
                case StatusCodes.BadSecurityPolicyRejected:
                case StatusCodes.BadUserSignatureInvalid:
                case StatusCodes.BadApplicationSignatureInvalid:
                case StatusCodes.BadNoValidCertificates:
                case StatusCodes.BadSecureChannelTokenUnknown:
                case StatusCodes.BadIdentityChangeNotSupported:
                    {
                        return true;
                    }
            }

            return false;
        }
        #endregion
        #region Registration
        /// <summary>
        /// Called when the server registration timer expires.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnRegisterServer(object state)
        {
            if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
            {
                TraceBase<TraceServerModuleInfo>.InterfaceCall("=> ServerManager.OnRegisterServer");
            }

            EndpointDescription registrationEndpoint = null;
            Uri discoveryServerUrl = m_settings.DiscoveryServerUrl;

            try
            {
                // stop current timer.
                if (m_registrationTimer != null)
                {
                    // The registration timer is one-shot (no period), so each run disposes it and
                    // arms a new one. This keeps at most one registration pending.
                    m_registrationTimer.Dispose();
                    m_registrationTimer = null;
                }

                // find a suitable endpoint.
                string transportProfile = TransportProfiles.ChooseProfile(discoveryServerUrl);
                DiscoveryClient client = DiscoveryClient.Create(this.Application, null, discoveryServerUrl, transportProfile, this.ThreadPool);

                using (client)
                {
                    RequestHeader requestHeader = new RequestHeader();
                    requestHeader.Timestamp = DateTime.UtcNow; ;
                    requestHeader.ReturnDiagnostics = 0;

                    EndpointDescriptionCollection endpoints = null;
                    StringCollection localeIds = new StringCollection();
                    StringCollection profileUris = new StringCollection();

                    // fetch all of the endpoints supported by the server.
                    client.GetEndpoints(requestHeader, discoveryServerUrl.ToString(), localeIds, profileUris, out endpoints);

                    // Endpoints are filtered by transport profile, security availability and URL
                    // scheme. Of those left, the one with the highest SecurityLevel wins, and on a
                    // tie the first one seen is kept.
                    foreach (EndpointDescription endpoint in endpoints)
                    {
                        // endpoint selected must support the same profile as the URL used for registration.
                        if (endpoint.TransportProfileUri != transportProfile)
                        {
                            continue;
                        }
                       
                        // cannot connect to the LDS without an application certificate.
                        if (this.Application.ApplicationCertificate == null)
                        {
                           
                            // unless the LDS does not use security.
                            if (endpoint.SecurityMode != MessageSecurityMode.None)
                            {
                                continue;
                            }
                        }

                        // skip endpoint if the scheme does not match.
                        if (!endpoint.EndpointUrl.StartsWith(discoveryServerUrl.Scheme))
                        {
                            continue;
                        }

                        // save endpoint if first one encountered or more secure.
                        if (registrationEndpoint == null || registrationEndpoint.SecurityLevel < endpoint.SecurityLevel)
                        {
                            registrationEndpoint = endpoint;
                        }
                    }

                    if (registrationEndpoint == null)
                    {
                        TraceBase<TraceStackModuleInfo>.Warning("Cannot register with LDS because no suitable endpoint is available. Url={0}, UseSecurity={1}", discoveryServerUrl, this.Application.ApplicationCertificate != null);
                        return;
                    }
                }


                RegistrationClient registrationClient;
                
                //  create a registration client.
                registrationClient = RegistrationClient.Create(this.Application, registrationEndpoint, null, this.ThreadPool);

                using (registrationClient)
                {
                    RequestHeader requestHeader = new RequestHeader();
                    requestHeader.Timestamp = DateTime.UtcNow; ;
                    requestHeader.ReturnDiagnostics = 0;

                    ApplicationDescription description = null;

                    // Only the first configured endpoint is consulted for the server's application
                    // description.
                    foreach (EndpointDescription endpoint in this.Application.Endpoints)
                    {
                        description = endpoint.Server;
                        break;
                    }

                    RegisteredServer registeredServer = new RegisteredServer()
                    {
                        ServerNames = new LocalizedTextCollection(new LocalizedText[] { description.ApplicationName }),
                        ServerType = description.ApplicationType,
                        ServerUri = description.ApplicationUri,
                        ProductUri = description.ProductUri,
                        GatewayServerUri = description.GatewayServerUri,
                        DiscoveryUrls = description.DiscoveryUrls,
                        IsOnline = true,
                        SemaphoreFilePath = null
                    };

                    // register server with the LDS.
                    registrationClient.RegisterServer(requestHeader, registeredServer);

                    TraceBase<TraceStackModuleInfo>.Info("Registered with LDS. Re-registering in {1}s. Url={0}", discoveryServerUrl, m_settings.RegistrationInterval);

                    // update the registration timer.
                    m_registrationTimer = new Timer(OnRegisterServer, null, m_settings.RegistrationInterval * 1000, Timeout.Infinite);
                }
            }
            catch (Exception e)
            {
                // increase the retry interval if failing.
                int? retryInterval = state as int?;

                // The timer state carries the previous retry delay in milliseconds. It is null
                // when the last attempt succeeded or this is the first attempt, so the backoff
                // restarts at one second.
                if (retryInterval == null)
                {
                    retryInterval = 1000;
                }
                else
                {
                    retryInterval = retryInterval * 2;
                }

                // The retry delay doubles on each consecutive failure from a one-second start and
                // is capped at RegistrationInterval seconds. With an interval of 30 the retries
                // come after 1, 2, 4, 8, 16, 30, 30… seconds.
                retryInterval = Math.Min(m_settings.RegistrationInterval * 1000, retryInterval.Value);

                // report error.
                TraceBase<TraceStackModuleInfo>.Warning(e, "Could not register with LDS. Re-registering in {1}s. Url={0}", discoveryServerUrl, retryInterval.Value / 1000);

                // update registration timer.
                m_registrationTimer = new Timer(OnRegisterServer, retryInterval.Value, retryInterval.Value, Timeout.Infinite);
            }
            finally
            {
                if (TraceBase<TraceServerModuleInfo>.IncludeInterfaceCall)
                {
                    TraceBase<TraceServerModuleInfo>.InterfaceCall("<= Server.OnRegisterServer");
                }
            }
        }
        #endregion

        #region IServerMethods Members
        /// <summary>
        /// Updates the diagnostics.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="results">The results.</param>
        private DiagnosticInfoCollection UpdateDiagnostics(RequestContext context, IList<StatusCode> results)
        {
            // Per-operation diagnostics are built only when the client asked for some
            // operation-level mask.
            if ((context.DiagnosticsMasks & DiagnosticsMasks.OperationAll) == 0)
            {
                return null;
            }

            DiagnosticInfoCollection diagnostics = null;

            bool errorFound = false;

            for (int ii = 0; ii < results.Count; ii++)
            {
                if (results[ii] == StatusCodes.Good)
                {
                    continue;
                }

                errorFound = true;
                break;
            }

            // The result is null when every entry is Good or the list is empty. Otherwise it runs
            // parallel to the results, with null at each Good position: [Good, Bad, Good] gives
            // [null, info, null].
            if (errorFound)
            {
                diagnostics = new DiagnosticInfoCollection();

                for (int ii = 0; ii < results.Count; ii++)
                {
                    // A null slot is added first so that the index ii always lines up with
                    // results.
                    diagnostics.Add(null);

                    if (results[ii] == StatusCodes.Good)
                    {
                        continue;
                    }

                    diagnostics[ii] = CreateDiagnostics(context, results[ii]);
                }
            }

            return diagnostics;
        }

        /// <summary>
        /// Gets a list of monitored items for a subscription.
        /// </summary>
        /// <param name="context">The context for the call.</param>
        /// <param name="model">The object being called.</param>
        /// <param name="subscriptionId">The subscription identifier.</param>
        /// <param name="serverHandles">The server handles.</param>
        /// <param name="clientHandles">The client handles.</param>
        /// <returns></returns>
        public StatusCode GetMonitoredItems(
            RequestContext context,
            ServerModel model,
            UInt32 subscriptionId,
            out uint[] serverHandles,
            out uint[] clientHandles)
        {
            // initialize output parameters.
            serverHandles = null;
            clientHandles = null;

            try
            {
                // get subscription.
                Subscription subscription = SubscriptionManager.GetSubscription(context, subscriptionId, false);

                // check that caller is the owner.
                if (subscription.SessionId != context.SessionId)
                {
                    return new StatusCode(StatusCodes.BadUserAccessDenied, "Only the owner of the subscription can call this method.");
                }

                // get the monitored items.
                subscription.GetMonitoredItems(out serverHandles, out clientHandles);
                return StatusCodes.Good;
            }
            catch (Exception e)
            {
                return new StatusCode(e);
            }
        }

        /// <summary>
        /// Requests the server state change.
        /// </summary>
        /// <param name="context">The context for the call.</param>
        /// <param name="model">The object being called.</param>
        /// <param name="state">The state.</param>
        /// <param name="estimatedReturnTime">The estimated return time.</param>
        /// <param name="secondsTillShutdown">The seconds till shutdown.</param>
        /// <param name="reason">The reason.</param>
        /// <param name="restart">if set to <c>true</c> [restart].</param>
        /// <returns></returns>
        public StatusCode RequestServerStateChange(
            RequestContext context,
            ServerModel model,
            ServerState state,
            DateTime estimatedReturnTime,
            UInt32 secondsTillShutdown,
            LocalizedText reason,
            Boolean restart)
        {
            // validate state parameter.
            if (state < ServerState.Running || state > ServerState.CommunicationFault)
            {
                return StatusCodes.BadInvalidArgument;
            }

            // user must be an administrator
            if (!context.IsDefaultServerContext)
            {
                if (context.UserIdentity == null || !context.UserIdentity.IsAdministrator)
                {
                    return StatusCodes.BadUserAccessDenied;
                }
            }

            // clear the return time when going to running.
            if (state == ServerState.Running)
            {
                // Running has no estimated return time, so it is reset to DateTime.MinValue.
                estimatedReturnTime = DateTime.MinValue;
            }

            // check for restart.
            if (restart || state == ServerState.Shutdown)
            {
                // Restart and shutdown requests do not change state at once. The status reports
                // Shutdown with service level 0 now, and the requested transition is applied later
                // by OnShutdownComplete.
                this.IsRestartInProgress = restart;

                lock (m_serverObject)
                {
                    // update server state.
                    m_serverObject.EstimatedReturnTime = estimatedReturnTime;
                    m_serverObject.ServiceLevel = 0;
                    m_serverObject.ServerStatus.State = ServerState.Shutdown;
                    m_serverObject.ServerStatus.SecondsTillShutdown = secondsTillShutdown;
                    m_serverObject.ServerStatus.ShutdownReason = reason;
                }

                // dispose pending timer.
                if (m_shutdownTimer != null)
                {
                    // Any pending shutdown or countdown timer is disposed first, so a new request
                    // replaces the earlier one instead of running alongside it.
                    m_shutdownTimer.Dispose();
                    m_shutdownTimer = null;
                }

                lock (m_serverObject)
                {
                    // dispose pending timer.
                    if (m_secondsTillShutDownTimer != null)
                    {
                        m_secondsTillShutDownTimer.Dispose();
                        m_secondsTillShutDownTimer = null;
                    }
                }

                // The due time is secondsTillShutdown converted to milliseconds: 10 gives 10000
                // ms, and 0 fires at once.
                m_shutdownTimer = new Timer(
                    OnShutdownComplete,
                    new RequestServerStateChangeData()
                    {
                        Restart = restart,
                        State = state,
                        EstimatedReturnTime = estimatedReturnTime
                    },
                    (int)secondsTillShutdown * 1000,
                    Timeout.Infinite);

                // The countdown runs only for a nonzero delay and ticks every second, so
                // SecondsTillShutdown shown to clients falls toward zero.
                if (secondsTillShutdown > 0)
                {
                    m_secondsTillShutDownTimer = new Timer(
                        OnSecondsTillShutDownUpdate,
                        null,
                        1000,
                        1000);
                }

                return StatusCodes.Good;
            }

            // update server state.
            ChangeServerState(state, estimatedReturnTime);

            return StatusCodes.Good;
        }

        /// <summary>
        /// Called when the server shutdown timer expires.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnShutdownComplete(object state)
        {
            try
            {
                RequestServerStateChangeData data = (RequestServerStateChangeData)state;

                // set to restart.
                this.IsRestartInProgress = data.Restart;

                // stop thge server.
                Stop();

                if (data.Restart)
                {
                    // re-start the server without loading the configuration.
                    this.Start(this.Application);

                    // After a restart, any target state other than Shutdown is applied to the
                    // freshly started server.
                    if (ServerState.Shutdown != data.State)
                    {
                        // change state.
                        ChangeServerState(data.State, data.EstimatedReturnTime);
                    }
                }

                this.IsRestartInProgress = false;
            }
            catch (Exception e)
            {
                AggregateException aggregateError = e as AggregateException;

                if (aggregateError != null)
                {
                    // Each inner exception of an AggregateException is traced on its own before
                    // the aggregate itself.
                    foreach (Exception msg in aggregateError.InnerExceptions)
                    {
                        TraceBase<TraceServerModuleInfo>.Error(msg, String.Empty);
                    }
                }

                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error stopping server.");
            }

        }

        /// <summary>
        /// Called when the timer expires to update the SecondsTillShutdown Property.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnSecondsTillShutDownUpdate(object state)
        {
            lock (m_serverObject)
            {
                // The decrement runs under the same lock that RequestServerStateChange and
                // ChangeServerState use to write the status.
                if (m_serverObject.ServerStatus.SecondsTillShutdown > 0)
                {
                    m_serverObject.ServerStatus.SecondsTillShutdown--;
                }

                // The timer disposes itself when the count reaches zero. For example, 3 becomes 2,
                // 1, 0 and then the timer stops.
                if (m_serverObject.ServerStatus.SecondsTillShutdown == 0)
                {
                    if (m_secondsTillShutDownTimer != null)
                    {
                        m_secondsTillShutDownTimer.Dispose();
                        m_secondsTillShutDownTimer = null;
                    }
                }
            }
        }

        /// <summary>
        /// Changes the server state.
        /// </summary>
        /// <param name="state">The state.</param>
        /// <param name="estimatedReturnTime">The estimated return time.</param>
        protected virtual StatusCode ChangeServerState(ServerState state, DateTime estimatedReturnTime)
        {
            lock (m_serverObject)
            {
                // update the service level.
                switch (state)
                {
                    // Fault-like states advertise service level 0, and Test and Running advertise
                    // 255. Any other state leaves the service level as it was.
                    case ServerState.CommunicationFault:
                    case ServerState.Failed:
                    case ServerState.Suspended:
                    case ServerState.NoConfiguration:
                    {
                        m_serverObject.ServiceLevel = 0;
                        break;
                    }

                    case ServerState.Test: 
                    case ServerState.Running:
                    {
                        m_serverObject.ServiceLevel = 255;
                        break;
                    }
                }

                // update server state.

                m_serverObject.EstimatedReturnTime = estimatedReturnTime;
                m_serverObject.ServerStatus.State = state;
                // Any direct state change clears the shutdown countdown and reason left by an
                // earlier shutdown request.
                m_serverObject.ServerStatus.SecondsTillShutdown = 0;
                m_serverObject.ServerStatus.ShutdownReason = LocalizedText.Null;
            }

            return StatusCodes.Good;
        }

        /// <summary>
        /// Resends all data that in the update queue for the subscription.
        /// </summary>
        /// <param name="context">The context for the call.</param>
        /// <param name="model">The object being called.</param>
        /// <param name="subscriptionId">The subscription identifier.</param>
        /// <returns></returns>
        public StatusCode ResendData(
            RequestContext context,
            ServerModel model,
            UInt32 subscriptionId)
        {
            SubscriptionManager.ResendData(context, subscriptionId);
            return StatusCodes.Good;
        }

        /// <summary>
        /// Subscription durability is not implemented by this server.
        /// </summary>
        /// <param name="context">The context for the call.</param>
        /// <param name="model">The object being called.</param>
        /// <param name="subscriptionId">The subscription identifier.</param>
        /// <param name="lifetimeInHours">The lifetime in hours.</param>
        /// <param name="revisedLifetimeInHours">The revised lifetime in hours.</param>
        /// <returns></returns>
        public StatusCode SetSubscriptionDurable(
            RequestContext context,
            ServerModel model,
            UInt32 subscriptionId,
            UInt32 lifetimeInHours,
            out UInt32 revisedLifetimeInHours)
        {
            revisedLifetimeInHours = 0;
            // Durable subscriptions are always refused, with a revised lifetime of 0.
            return StatusCodes.BadNotImplemented;
        }
        #endregion

        #region IServerConfigurationMethods Members
        /// <summary>
        /// Applies any changes to the configuration.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public virtual StatusCode ApplyChanges(RequestContext context, ServerConfigurationModel model)
        {
            // check that user is an administrator
            if (!this.HasAdminAccess(context))
            {
                return StatusCodes.BadUserAccessDenied;
            }

            // restart the server.
            this.ThreadPool.Queue(null, OnRestart);

            return StatusCodes.Good;
        }

        /// <summary>
        /// Called when a restart is requested.
        /// </summary>
        /// <param name="state">The state to use.</param>
        /// <param name="error">The error.</param>
        private void OnRestart(object state, StatusCode error)
        {
            try
            {
                // This runs on a pool thread with no caller to report to, so errors are only
                // traced.
                Stop(5, "Server restarted by client.", true);
            }
            catch (Exception e)
            {
                TraceBase<TraceServerModuleInfo>.Error(e, "Unexpected error restarting server.");
            }
        }
        /// <summary>
        /// Updates the certificate.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="model">The model.</param>
        /// <param name="certificateGroupId">The certificate group id.</param>
        /// <param name="certificateTypeId">The certificate type id.</param>
        /// <param name="certificate">The certificate.</param>
        /// <param name="issuerCertificates">The issuer certificates.</param>
        /// <param name="privateKey">The private key.</param>
        /// <param name="applyChangesRequired">if set to <c>true</c> [apply changes required].</param>
        /// <returns></returns>
        public virtual StatusCode UpdateCertificate(
            RequestContext context,
            ServerConfigurationModel model,
            NodeId certificateGroupId,
            NodeId certificateTypeId,
            byte[] certificate,
            byte[][] issuerCertificates,
            string privateKeyFormat,
            byte[] privateKey,
            out Boolean applyChangesRequired)
        {
            // initialize output parameters.
            applyChangesRequired = false;

            try
            {
                // check that user is an administrator if not using default context (admin for default context).
                if (!context.IsDefaultServerContext)
                {
                    // The default server context counts as an administrator. Every other context
                    // needs an administrator identity.
                    if (context.UserIdentity == null ||
                        context.UserIdentity != null &&
                        !context.UserIdentity.IsAdministrator)
                    {
                        return StatusCodes.BadUserAccessDenied;
                    }
                }

                // assume application certificate group if not specified.
                if (NodeId.IsNull(certificateGroupId))
                {
                    // A null group id selects the default application group.
                    certificateGroupId = ObjectIds.ServerConfiguration_CertificateGroups_DefaultApplicationGroup;
                }

                // find certificate group.
                CertificateGroupModel group = null;
                CertificateGroup.CertificateType type = null;

                StatusCode error = GetCertificateGroup(certificateGroupId, certificateTypeId, out group, out type);

                if (error.IsBad())
                {
                    return error;
                }

                // determine the existing certificate.
                ICertificate oldCertificate = null;

                using (ICertificateStore store = SecurityUtils.CreateStore(context.SecurityProvider, type.StorePath, false, false))
                {
                    if (type.Thumbprint != null)
                    {
                        oldCertificate = store.Find(type.Thumbprint, true);
                    }
                }

                // use a PFX if the information is supplied.
                if (privateKey != null && privateKey.Length > 0)
                {
                    // The format name is compared exactly and case-sensitively.
                    if (privateKeyFormat != "PFX")
                    {
                        return new StatusCode(StatusCodes.BadInvalidArgument, "The private key must be in PFX format.");
                    }

                    m_newCertificate = new Certificate(privateKey, string.Empty);
                }

                // must have an existing certificate if new cert is not in the ASN format.
                else
                {
                    // Without a private key, the key has to come from the certificate already in
                    // the store, so an existing certificate is required.
                    if (oldCertificate == null)
                    {
                        return new StatusCode(StatusCodes.BadInvalidArgument, "No existng certificate. A private key must be supplied.");
                    }

                    // load the new certificate - ASN format required. 
                    m_newCertificate = SecurityUtils.LoadCertificate(certificate, false);

                    // check if the private key is already associated with the new certificate.
                    ICertificate privateKeyCert = oldCertificate;

                    RSAParameters publicKey1 = PlatformUtils.GetPublicKey(m_newCertificate).ExportParameters(false);
                    RSAParameters publicKey2 = PlatformUtils.GetPublicKey(oldCertificate).ExportParameters(false);

                    if (privateKeyCert != null && !IsSamePublicKey(publicKey1, publicKey2))
                    {
                        privateKeyCert = null;

                        // check new certificate for private key.
                        if (m_newCertificate != null && IsSamePublicKey(publicKey1, publicKey2))
                        {
                            privateKeyCert = m_newCertificate;
                            m_newCertificate = null;
                        }
                    }

                    // cannot continue without the private key.
                    if (privateKeyCert == null)
                    {
                        return new StatusCode(StatusCodes.BadInvalidState, "Cannot find private key matching the new certificate.");
                    }

                    // migrate the private key onto the new cert.
                    using (ICertificateFactory factory = base.SecurityProvider.CreateCertificateFactory())
                    {
                        // The factory combines the new certificate with the private key taken from
                        // privateKeyCert.
                        m_newCertificate = factory.UpdateCertificate(m_newCertificate, privateKeyCert);
                    }
                }

                // save new certificate.
                using (ICertificateStore store = SecurityUtils.CreateStore(context.SecurityProvider, type.StorePath, false, false))
                {
                    // The old certificate is removed by its recorded thumbprint before the new one
                    // is added. The new thumbprint is then stored on the type, so later lookups
                    // find the replacement.
                    if (type.Thumbprint != null)
                    {
                        store.Remove(type.Thumbprint);
                    }

                    store.Add(m_newCertificate, true, true);
                    type.Thumbprint = m_newCertificate.Thumbprint;
                }

                // save new issuer certificate.
                if (issuerCertificates != null && issuerCertificates.Length > 0)
                {
                    foreach (byte[] issuerCertificate in issuerCertificates)
                    {
                        Certificate certificate3 = new Certificate(issuerCertificate, true);

                        using (ICertificateStore store = SecurityUtils.CreateStore(context.SecurityProvider, group.Group.TrustedStoreLocation, false, false))
                        {
                            // An issuer is added to the issuers store only when it is not already
                            // in the trusted store.
                            if (store.Find(certificate3.Thumbprint, false) == null)
                            {
                                using (ICertificateStore store2 = SecurityUtils.CreateStore(context.SecurityProvider, group.Group.IssuersStoreLocation, false, false))
                                {
                                    store2.Add(certificate3, true, false);
                                }
                            }
                        }
                    }
                }

                // change the application certificate.
                base.Application.ChangeCertificate(oldCertificate, m_newCertificate);

                // save changes to user application configuration.
                base.Application.SaveConfiguration(true);

                // tell client that changes have been made which require reconnect and reactivate.
                applyChangesRequired = true;
            }
            catch (Exception e)
            {
                // Failures in any step, including store and key errors, are returned as a status
                // rather than thrown to the caller.
                return new StatusCode(e);
            }

            return StatusCodes.Good;
        }

        /// <summary>
        /// Compares the modulus and exponent of two public keys by value.
        /// </summary>
        private static bool IsSamePublicKey(RSAParameters key1, RSAParameters key2)
        {
            return TypeUtils.IsEqual(key1.Modulus, key2.Modulus) && TypeUtils.IsEqual(key1.Exponent, key2.Exponent);
        }

        /// <summary>
        /// Gets the certificate group referred to by the id.
        /// </summary>
        /// <param name="certificateGroupId">The certificate group id.</param>
        /// <param name="certificateTypeId">The certificate type id.</param>
        /// <param name="group">The group.</param>
        /// <param name="certificateType">Type of the certificate.</param>
        /// <returns></returns>
        private StatusCode GetCertificateGroup(NodeId certificateGroupId, NodeId certificateTypeId, out CertificateGroupModel group, out CertificateGroup.CertificateType certificateType)
        {
            certificateType = null;

            lock (m_lock)
            {
                // find group.
                if (!m_certificateGroups.TryGetValue(certificateGroupId, out group))
                {
                    // Groups are looked up under m_lock, so this lookup does not interleave with
                    // other users of m_certificateGroups.
                    return new StatusCode(StatusCodes.BadInvalidArgument, "The CertificateGroup is not supported by the Server.");
                }

                // determine the default cert type.
                if (NodeId.IsNull(certificateTypeId) && group.CertificateTypes != null && group.CertificateTypes.Length > 0)
                {
                    // A null type id means the group's first certificate type.
                    certificateTypeId = group.CertificateTypes[0];
                }

                // find matching type.
                for (int ii = 0; ii < group.CertificateTypes.Length; ii++)
                {
                    // check for exact match.
                    if (this.TypeManager.IsTypeOf(certificateTypeId, group.CertificateTypes[ii]))
                    {
                        // group.CertificateTypes and group.Group.CertificateTypes are indexed in
                        // parallel here, so both must keep the same length and order.
                        certificateType = group.Group.CertificateTypes[ii];
                        break;
                    }
                }

                // check if requested type is supported by a subtype.
                if (certificateType == null)
                {
                    // If no listed type matches exactly, the two base certificate types are still
                    // accepted when the group's first type derives from them.
                    if (certificateTypeId == ObjectTypeIds.ApplicationCertificateType || certificateTypeId == ObjectTypeIds.HttpsCertificateType)
                    {
                        if (TypeManager.IsTypeOf(group.CertificateTypes[0], certificateTypeId))
                        {
                            certificateType = group.Group.CertificateTypes[0];
                        }
                    }
                }

                // found the group.
                if (certificateType == null)
                {
                    return new StatusCode(StatusCodes.BadInvalidArgument, "The Id is not allowed by the CertificateGroup.");
                }
            }

            return StatusCodes.Good;
        }
        #endregion

    }
}
