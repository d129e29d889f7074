#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using NormeTra.UaBase;
using NormeTra.UaSchema;
using NormeTra.UaServer.Model;

using TraceBase = NormeTra.UaBase.TraceBase<NormeTra.UaServer.TraceServerModuleInfo>;

#endregion

namespace NormeTra.UaServer
{
	/// <summary>
	/// Manages the messages used by all servers.
	/// </summary>
	public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
	{
		#region ServerManager Service Set

		/// <summary>
        /// Gets the endpoints supported by the server.
        /// </summary>
        /// <param name="requestHeader">The request header.</param>
        /// <param name="endpointUrl">Only returns the endpoints that can be accessed using the specified URL.</param>
        /// <param name="localeIds">List of locales to use to return text.</param>
        /// <param name="profileUris">The profile uris that the returned endpoints must support.</param>
        /// <param name="endpoints">The endpoints.</param>
        /// <returns></returns>
		public override ResponseHeader GetEndpoints(
			RequestHeader requestHeader,
			string endpointUrl,
			StringCollection localeIds,
			StringCollection profileUris,
			out EndpointDescriptionCollection endpoints)
		{
			// trace call.
			if (TraceBase.IncludeInterfaceCall)
			{
				TraceBase.InterfaceCall("=> ServerManager.GetEndpoints");
				TraceBase.InterfaceCall("EndpointUrl={0}", endpointUrl);
				TraceBase.InterfaceCall("LocaleIds={0}", new Variant(localeIds));
				TraceBase.InterfaceCall("ProfileUris={0}", new Variant(profileUris));
			}

			try
			{
                endpoints = new EndpointDescriptionCollection();
                

				// check incoming request.
				ValidateRequest(requestHeader);

				Uri endpointURL = null;

				// A missing or relative URL leaves endpointURL null rather than throwing.
				if (Uri.IsWellFormedUriString(endpointUrl, UriKind.Absolute))
				{
					endpointURL = new Uri(endpointUrl);
				}
				
				ApplicationDescription actualDescription = null;

				// return all endpoints supported by the server.
				foreach (EndpointDescription endpoint in Application.Endpoints)
				{
					// check if no profiles specified.
					bool include = profileUris == null || profileUris.Count == 0;

					// check if the profile is appropriate.
					if (!include)
					{
						// With profiles given, an endpoint matches if its transport profile is
						// listed.
						for (int ii = 0; ii < profileUris.Count; ii++)
						{
							if (profileUris[ii] == endpoint.TransportProfileUri)
							{
								include = true;
								break;
							}
							else if (profileUris[ii] == "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml" && endpoint.TransportProfileUri == "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml-uabinary")
							{
								// A request for the SOAP XML profile also matches endpoints that
								// offer the combined XML and binary SOAP profile.
								include = true;
							}

							if (include)
							{
								break;
							}
						}
					}

					// check if it is a good endpoint.
					if (include)
					{
						// the ApplicationDescription only needs to be created once.
						if (actualDescription == null)
						{
							actualDescription = GetApplicationDescription(
								endpointURL,
								endpoint.Server,
								ResourceManager.Translate(localeIds, endpoint.Server.ApplicationName));
						}

						EndpointDescription translation = new EndpointDescription();
						translation.EndpointUrl = endpoint.EndpointUrl;
						translation.Server = actualDescription;
						translation.ServerCertificate = endpoint.ServerCertificate;
						translation.SecurityMode = endpoint.SecurityMode;
						translation.SecurityPolicyUri = endpoint.SecurityPolicyUri;
						translation.UserIdentityTokens = endpoint.UserIdentityTokens;
						translation.TransportProfileUri = endpoint.TransportProfileUri;
						translation.SecurityLevel = endpoint.SecurityLevel;

						endpoints.Add(translation);
					}
				}

				return CreateResponse(requestHeader, StatusCodes.Good);
			}
			finally
			{
				if (TraceBase.IncludeInterfaceCall)
				{
					TraceBase.InterfaceCall("<= ServerManager.GetEndpoints");
				}
			}
		}

		/// <summary>
		/// Creates a new session.
		/// </summary>
		/// <param name="requestHeader"></param>
		/// <param name="clientDescription">The client description.</param>
		/// <param name="serverUri">The server URI.</param>
		/// <param name="endpointUrl">The endpoint URL.</param>
		/// <param name="sessionName">Name of the session.</param>
		/// <param name="clientNonce">The client nonce.</param>
		/// <param name="clientCertificate">The client certificate.</param>
		/// <param name="requestedSessionTimeout">The requested session timeout.</param>
		/// <param name="maxResponseMessageSize">Size of the max response message.</param>
		/// <param name="sessionId">The session identifier.</param>
		/// <param name="authenticationToken">The authentication token.</param>
		/// <param name="revisedSessionTimeout">The revised session timeout.</param>
		/// <param name="serverNonce">The server nonce.</param>
		/// <param name="serverCertificate">The server certificate.</param>
		/// <param name="serverEndpoints">The server endpoints.</param>
		/// <param name="serverSoftwareCertificates">The server software certificates.</param>
		/// <param name="serverSignature">The server signature.</param>
		/// <param name="maxRequestMessageSize">Size of the max request message.</param>
		/// <returns></returns>
		public override ResponseHeader CreateSession(
			RequestHeader requestHeader,
			ApplicationDescription clientDescription,
			string serverUri,
			string endpointUrl,
			string sessionName,
			byte[] clientNonce,
			byte[] clientCertificate,
			double requestedSessionTimeout,
			uint maxResponseMessageSize,
			out NodeId sessionId,
			out NodeId authenticationToken,
			out double revisedSessionTimeout,
			out byte[] serverNonce,
			out byte[] serverCertificate,
			out EndpointDescriptionCollection serverEndpoints,
			out SignedSoftwareCertificateCollection serverSoftwareCertificates,
			out SignatureData serverSignature,
			out uint maxRequestMessageSize)
		{
			// trace call.
			if (TraceBase.IncludeInterfaceCall)
			{
				TraceBase.InterfaceCall("=> ServerManager.CreateSession");
				TraceBase.InterfaceCall("ClientDescription={0}", clientDescription != null ? clientDescription.ApplicationName : null);
				TraceBase.InterfaceCall("SessionName={0}", sessionName);
			}
			
			// set defaults.
			sessionId = NodeId.Null;
			authenticationToken = null;
			revisedSessionTimeout = 0;
			serverNonce = null;
			serverCertificate = null;
			serverEndpoints = null;
			serverSoftwareCertificates = null;
			serverSignature = null;
			// The out values are set before validation so every return, including the error path,
			// carries defined values. maxRequestMessageSize reports the message context limit even
			// on failure.
			maxRequestMessageSize = (uint)MessageContext.MaxMessageSize;

			// check the request.
			RequestContext context = ValidateRequest(
				requestHeader,
                null,
				ServiceType.CreateSession);
                    
			Uri endpointURL = null;

			if (Uri.IsWellFormedUriString(endpointUrl, UriKind.Absolute))
			{
				endpointURL = new Uri(endpointUrl);
			}
			
			// ValidateRequest runs outside the try, so a request rejected there propagates instead
			// of being counted in RejectedSessionCount. Only failures from here on are counted.
			try
			{
				// check the server uri.
				if (!String.IsNullOrEmpty(serverUri))
				{
					// A null or empty serverUri is accepted. A non-empty one must equal this
					// application's URI exactly.
					if (serverUri != Application.ApplicationUri)
					{
						throw new StatusException(StatusCodes.BadServerUriInvalid);
					}
				}

				// find the endpoint description.
				EndpointConfiguration endpointConfiguration = null;

				// The endpoint the channel was opened on may carry its own certificate and
				// validator, which then replace the application-wide ones.
				if (context.ChannelContext.EndpointDescription != null)
				{
					endpointConfiguration = context.ChannelContext.EndpointDescription.UserData as EndpointConfiguration;
				}

				// verify that the server certificate meets any profile requirements.
				ICertificate serverInstanceCert = Application.ApplicationCertificate;

				if (endpointConfiguration != null)
				{
					serverInstanceCert = endpointConfiguration.Certificate;
				}

				// verify that the client certificate has an app uri.
				ICertificate clientInstanceCert = null;

				// A null or empty client certificate skips loading and validation. The session is
				// then created without a client certificate, and no server signature is produced.
				if (clientCertificate != null && clientCertificate.Length > 0)
				{
					clientInstanceCert = SecurityUtils.LoadCertificate(clientCertificate, true);

					// the applicationUri is verfied in the CertificateValidator
					if (!clientInstanceCert.IsApplicationCertificate)
					{
						throw new StatusException(StatusCodes.BadCertificateUseNotAllowed,
							"Certificate is not an ApplicationInstanceCertificate");
					}

					// secure channel requires client certificate to be validated
					if (context.SecurityPolicyUri != SecurityPolicies.None)
					{
						// Chain validation runs only on secured channels. With security policy
						// None the certificate only has to be an application instance certificate.
						ICertificateValidator validator = Application.CertificateValidator;

						if (endpointConfiguration != null)
						{
							validator = endpointConfiguration.CertificateValidator;
						}

						try
						{
							validator.Validate(clientInstanceCert, clientDescription.ApplicationUri, null);
						}
						catch (StatusException e)
						{
							// map error to expected result.
							uint error = e.StatusCode.Code;

							// Untrusted certificates and rejected policies are both reported as
							// BadSecurityChecksFailed. Any other validation code is rethrown
							// unchanged.
							if (error == StatusCodes.BadCertificateUntrusted || error == StatusCodes.BadSecurityPolicyRejected)
							{
								throw new StatusException(StatusCodes.BadSecurityChecksFailed);
							}

							throw;
						}
					}
				}

                // check nonce length.
                if (clientNonce != null)
                {
                    // A null nonce skips the check. A shorter one is rejected unless the check is
                    // disabled. The check comes before the session is created, so a rejected nonce
                    // leaves no session behind.
                    if (!m_sessionLimits.DisableNonceLengthCheck && clientNonce.Length < m_sessionLimits.MinNonceLength)
                    {
                        throw new StatusException(StatusCodes.BadNonceInvalid);
                    }
                }

				// create session.
				Session session = SessionManager.CreateSession(
					context,
					serverInstanceCert,
					sessionName,
					clientNonce,
					clientDescription,
					endpointUrl,
					clientInstanceCert,
					requestedSessionTimeout,
					maxResponseMessageSize,
					out sessionId,
					out authenticationToken,
					out serverNonce,
					out revisedSessionTimeout);

				lock (m_lock)
				{
					// save the server certificate.
					if (serverInstanceCert != null)
					{
						// Prefer the certificate bytes published in the channel's endpoint
						// description, so the client gets the bytes it was offered. The loaded
						// certificate is re-encoded only when no description exists.
						if (context.ChannelContext.EndpointDescription != null)
						{
							serverCertificate = context.ChannelContext.EndpointDescription.ServerCertificate;
						}
						else
						{
							serverCertificate = serverInstanceCert.GetRawData(false);
						}
					}

					serverEndpoints = GetEndpointDescriptions(endpointURL, null);
					serverSoftwareCertificates = new SignedSoftwareCertificateCollection();

					// sign client nonce.
					serverSignature = null;

					if (Application.ApplicationCertificate != null && clientInstanceCert != null && clientNonce != null)
					{
						byte[] nonce;

						// The signature covers the client certificate followed by the client
						// nonce. By default the certificate part is re-read from the loaded
						// certificate. With the setting on, the bytes are used exactly as the
						// client sent them.
						if (m_settings.DisableUseLeafCertificateOnlyForSignature)
						{
							nonce = SecurityUtils.Concat(clientCertificate, clientNonce);
						}
						else
						{
							nonce = SecurityUtils.Concat(clientInstanceCert.GetRawData(false), clientNonce);
						}

						serverSignature = SecurityUtils.Sign(SecurityProvider, context.SecurityPolicyUri, serverInstanceCert, nonce);
					}
				}

				// dispatch session opened notification.
				SessionOpened(session);

				// set session to be a diagnostics session.
				session.SetDisgnosticNodesPermissions();

				// complete operation.
				return OnRequestComplete(context);
			}
			catch (Exception e)
			{
                // update session diagnostics.
                lock (m_diagnostics)
                {
                    // Every failure after validation is counted, security related or not. Security
                    // errors also raise the separate counter.
                    m_diagnostics.ServerDiagnosticsSummary.RejectedSessionCount++;

                    if (IsSecurityError(e))
                    {
                        m_diagnostics.ServerDiagnosticsSummary.SecurityRejectedSessionCount++;
                    }
                }

                ResponseHeader errorResponse = OnRequestError(context, e);
                TraceBase.Warning("CREATE SESSION: {0}", errorResponse.ServiceResult.ToString(true));
                return errorResponse;
			}
			finally
			{
				if (TraceBase.IncludeInterfaceCall)
				{
					TraceBase.InterfaceCall("<= ServerManager.CreateSession");
				}
			}
		}

		/// <summary>
		/// Activates the session.
		/// </summary>
		/// <param name="requestHeader"></param>
		/// <param name="clientSignature">The client signature.</param>
		/// <param name="clientSoftwareCertificates">The client software certificates.</param>
		/// <param name="localeIds">The locale ids.</param>
		/// <param name="userIdentityToken">The encoded user identity token.</param>
		/// <param name="userTokenSignature">The user token signature.</param>
		/// <param name="serverNonce">The new server nonce.</param>
		/// <param name="results">The results.</param>
		/// <param name="diagnosticInfos">The diagnostics info.</param>
		/// <returns></returns>
		public override ResponseHeader ActivateSession(
			RequestHeader requestHeader,
			SignatureData clientSignature,
			SignedSoftwareCertificateCollection clientSoftwareCertificates,
			StringCollection localeIds,
			ExtensionObject userIdentityToken,
			SignatureData userTokenSignature,
			out byte[] serverNonce,
			out StatusCodeCollection results,
			out DiagnosticInfoCollection diagnosticInfos)
		{
			// trace call.
			if (TraceBase.IncludeInterfaceCall)
			{
				TraceBase.InterfaceCall("=> ServerManager.ActivateSession");
				TraceBase.InterfaceCall("UserIdentityToken={0}", new Variant(userIdentityToken));
			}

			// set defaults.
			serverNonce = null;
			results = null;
			diagnosticInfos = null;
			
			RequestContext context = null;

			// Unlike CreateSession, validation is inside the try, so a rejected request header
			// still counts as a rejected session.
			try
			{
				// check the request.
				context = ValidateRequest(
					requestHeader,
					null,
					ServiceType.ActivateSession);

				// verify client certificates.
				var certificateResults = new List<SignedSoftwareCertificate>();

				// verify certificates used for a secure channel.
				if (context.SecurityPolicyUri != SecurityPolicies.None)
				{
					// Results exist only on secured channels and hold one Good per supplied
					// certificate, in the same order. With policy None, results stays null.
					results = new StatusCodeCollection();

					// no legacy certificates supported.
					foreach (SignedSoftwareCertificate certificate in clientSoftwareCertificates)
					{
						StatusCode result = StatusCodes.Good;
						results.Add(result);
					}
				}

				// activate the session.
				bool identityChanged = SessionManager.ActivateSession(
					context,
                    requestHeader.AuthenticationToken,
					clientSignature,
					certificateResults,
					userIdentityToken,
					userTokenSignature,
					localeIds,
					out serverNonce);

				// dispatch session activated notification.
				SessionActivated(context.Session, identityChanged);

				// complete operation.
				return OnRequestComplete(context);
			}
			catch (Exception e)
			{
				// update session diagnostics.
				lock (m_diagnostics)
				{
					m_diagnostics.ServerDiagnosticsSummary.RejectedSessionCount++;

					if (IsSecurityError(e))
					{
						m_diagnostics.ServerDiagnosticsSummary.SecurityRejectedSessionCount++;
					}
				}

				// Without a context no error response can be built, so the exception is rethrown
				// after being counted.
				if (context != null)
				{
                    ResponseHeader errorResponse = OnRequestError(context, e);
                    TraceBase.Warning("ACTIVATE SESSION: {0}", errorResponse.ServiceResult.ToString(true));
                    return errorResponse;
				}

				throw;
			}
			finally
			{
				if (TraceBase.IncludeInterfaceCall)
				{
					TraceBase.InterfaceCall("<= ServerManager.ActivateSession");
				}
			}
		}

        /// <summary>
        /// Notifies the application, that a session open.
        /// </summary>
        /// <param name="session">Session which was openend.</param>
		private void SessionOpened(Session session)
		{
			try
			{
                uint scopeId;
                
                // update diagnostics.
                lock (m_diagnostics)
                {
                    m_diagnostics.ServerDiagnosticsSummary.CurrentSessionCount++;
                    m_diagnostics.ServerDiagnosticsSummary.CumulatedSessionCount++;
                    // Each opened session gets a distinct scope id above one million, read inside
                    // the lock. For example, the third session since start gets 1000003. It is
                    // assigned to the session only after both managers have been notified.
                    scopeId = m_diagnostics.ServerDiagnosticsSummary.CumulatedSessionCount;
                    scopeId += 1000000; // differentiate address space scope from the diagnostics scope.
                }

                // notify resource manager.
				RootNodeManager.SessionOpened(session);

                // notify subscription manager.
				SubscriptionManager.SessionOpened(session);

                // notify diagnostics manager about the new scope id.
                session.SessionScopeId = scopeId;
			}
			catch (Exception e)
			{
				TraceBase<TraceStackModuleInfo>.Error(e, "Unexpected error raising SessionOpened event.");
			}
		}

        /// <summary>
        /// Notifies the application, that a session activated.
        /// </summary>
        /// <param name="session">Session which was activated.</param>
        /// <param name="identityChanged">True if the identity of the session changed.</param>
		private void SessionActivated(Session session, bool identityChanged)
		{
			try
			{
                // notify resource manager.
                RootNodeManager.SessionActivated(session);

                // notify subscription manager.
                SubscriptionManager.SessionActivated(session, identityChanged);
			}
			catch (Exception e)
			{
				TraceBase<TraceStackModuleInfo>.Error(e, "Unexpected error raising SessionActivated event.");
			}
		}

        /// <summary>
        /// Notifies the application, that a session was closed.
        /// </summary>
        /// <param name="session">Session which was closed.</param>
        /// <param name="deleteSubscriptions">Indicates if subscriptions have to be deleted.</param>
		private void SessionClosed(Session session, bool deleteSubscriptions)
		{
			// Both managers are notified before SessionManager.CloseSession removes the session.
			// An exception stops the remaining steps and is only traced.
			try
			{
                // notify resource manager.
                RootNodeManager.SessionClosed(session);

                // notify subscription manager.
                SubscriptionManager.SessionClosed(session, deleteSubscriptions);

                // close the session.
                SessionManager.CloseSession(session.Id);
			}
			catch (Exception e)
			{
				TraceBase<TraceStackModuleInfo>.Error(e, "Unexpected error raising SessionClosed event.");
			}
		}

		/// <summary>
		/// Closes the session.
		/// </summary>
		/// <param name="requestHeader">The request header.</param>
		/// <param name="deleteSubscriptions">if set to <c>true</c> subscriptions should also be deleted.</param>
		/// <returns></returns>
		public override ResponseHeader CloseSession(RequestHeader requestHeader, bool deleteSubscriptions)
		{
			// trace call.
			if (TraceBase.IncludeInterfaceCall)
			{
				TraceBase.InterfaceCall("=> ServerManager.CloseSession");
			}

			// check the request.
			RequestContext context = ValidateRequest(
				requestHeader,
				null,
				ServiceType.CloseSession);

			try
			{
                // pass the close request into the thread pool. It dispatches the close event
                // to the application. This way the application is not forced to return from
                // the close event handler to allow the response to be sent.
                var data = new CloseSessionAsyncRequestData()
                {
                    Context = context,
                    Session = context.Session,
                    DeleteSubscriptions = deleteSubscriptions
                };

                // The response is returned before the close runs on the pool thread, so the
                // session may still be open when the client receives it.
                RunInThreadPool(OnCloseSession, data);

                // complete operation.
				return OnRequestComplete(context);
			}
			catch (Exception e)
			{
                // complete operation with error.
                return OnRequestError(context, e);
            }
			finally
			{
				if (TraceBase.IncludeInterfaceCall)
				{
					TraceBase.InterfaceCall("<= ServerManager.CloseSession");
				}
			}
		}

        /// <summary>
        /// Closes the session. (called by the SessionManager)
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="error">An error wich caused the session close (optional).</param>
        public void SessionExpired(Session session, uint error = StatusCodes.BadTimeout)
        {
            // An expiry has no request, so no channel context is set while closing, and
            // subscriptions are kept.
            var data = new CloseSessionAsyncRequestData()
            {
                Context = null,
                Session = session,
                DeleteSubscriptions = false
            };
            
            // Only timeouts count toward SessionTimeoutCount. Other close reasons still close the
            // session.
            if (error == StatusCodes.BadTimeout)
            {
                // update diagnostics.
                lock (m_diagnostics)
                {
                    m_diagnostics.ServerDiagnosticsSummary.SessionTimeoutCount++;
                }
            }

            RunInThreadPool(OnCloseSession, data);
        }

        /// <summary>
        /// Dispatches an asynchronous call to the session manager to close a session.
        /// </summary>
        /// <param name="data">The close session data.</param>
        private void OnCloseSession(object data, StatusCode error)
        {
            if (TraceBase.IncludeInterfaceCall)
            {
                TraceBase.InterfaceCall("=> ServerManager.OnCloseSession");
            }

            // recheck for system shutting down. May be set while waiting in queue
            if (error.IsBad())
            {
                if (TraceBase<TraceStackModuleInfo>.IncludeProgramFlow)
                {
                    TraceBase<TraceStackModuleInfo>.ProgramFlow("ServerManager: OnCloseSession Aborted.");
                }

                // When the queued work is aborted the session is not closed, and
                // CurrentSessionCount stays unchanged.
                return;
            }

            CloseSessionAsyncRequestData parameters = (CloseSessionAsyncRequestData)data;

            try
            {
                // set the context for the current operation.
                if (parameters.Context != null)
                {
                    // The close runs on a pool thread, which has no channel context of its own. It
                    // is copied from the close request and cleared in finally so the pooled thread
                    // does not carry it into later work.
                    SecureChannelContext.Current = parameters.Context.ChannelContext;
                }

				// update session diagnostics.
				lock (m_diagnostics)
				{
					// Decremented before the managers are notified. SessionClosed traces its own
					// exceptions, so the count drops even if closing fails.
					m_diagnostics.ServerDiagnosticsSummary.CurrentSessionCount--;
				}

                // notify session closed.
				SessionClosed(parameters.Session, parameters.DeleteSubscriptions);
			}
			catch (Exception e)
			{
				TraceBase.Error(e, "Unexpected error closing session. " + e.Message);
            }
            finally
            {
                // set the context for the current operation.
                SecureChannelContext.Current = null;

                if (TraceBase.IncludeInterfaceCall)
                {
                    TraceBase.InterfaceCall("<= ServerManager.OnCloseSession");
                }
            }
        }

		#endregion

		#region Browse Service
		
		/// <summary>
        /// Begins processing of a browse request.
		/// </summary>
        /// <param name="incoming">The incoming service request.</param>
        private void BeginBrowse(IEndpointIncomingRequest incoming)
		{
			// trace call.
			if (TraceBase.IncludeInterfaceCall)
			{
				TraceBase.InterfaceCall("=> ServerManager.BeginBrowse");
			}

			try
			{
				// get the request.
                BrowseRequest request = (BrowseRequest)incoming.Request;

				// must have a body.
                if (request.NodesToBrowse == null || request.NodesToBrowse.Count == 0)
				{
					// An empty request is rejected before the request header is validated.
					throw new StatusException(StatusCodes.BadNothingToDo);
				}

				// A count equal to MaxNodesPerBrowse is allowed. Only larger requests are
				// rejected, and also before header validation.
				if ((((request.NodesToBrowse.Count) > m_sessionLimits.MaxNodesPerBrowse)))
				{
					throw new StatusException(StatusCodes.BadTooManyOperations);
				}

				// trace input parameters.
				if (TraceBase.IncludeInterfaceCall)
				{
					TraceBase.InterfaceCall("NodesToBrowse.Count={0}",request.NodesToBrowse.Count);
					TraceBase.InterfaceCall("NodeIds={0}", new Variant(request.NodesToBrowse.Select(i => i.NodeId).Distinct().ToList()));
				}

				// check request context.
				RequestContext context = ValidateRequest(
					request.RequestHeader,
					incoming,
					ServiceType.Browse);
                
                // allocate the books.
				BrowseResultCollection results = new BrowseResultCollection();
				// Capacity only reserves space. Entries are added one per node in the loop below.
				results.Capacity = request.NodesToBrowse.Count;

                // need to reference these later.
                List<BrowseOperationHandle> operations = new List<BrowseOperationHandle>(request.NodesToBrowse.Count);
				
				// get the view manager.
				ViewHandle viewHandle = null;
                
				// verify the view is valid.
				StatusCode error = RootNodeManager.GetViewHandle(context, request.View, out viewHandle);
				
				// check for error.
				if (StatusCode.IsBad(error))
				{
					// An invalid view fails the whole request instead of each operation.
					throw new StatusException(error);
				}

                // create object to hold request information.
                BrowseAsyncRequestData data = new BrowseAsyncRequestData()
				{
					Context = context,
                    Incoming = incoming,
					Request = request,
					Results = results,
					OperationCount = request.NodesToBrowse.Count,
				};

				// check if the browse was completed synchronously.
				bool completed = false;
				
				// process the operations.
				for (int ii = 0; ii < request.NodesToBrowse.Count; ii++)
				{
					// check the browse direction.
					if (request.NodesToBrowse[ii].BrowseDirection < BrowseDirection.Forward || request.NodesToBrowse[ii].BrowseDirection > BrowseDirection.Both)
					{
						// A direction outside Forward..Both fails only this operation.
						lock (data)
						{
                            results.Add(new BrowseResult() {StatusCode = StatusCodes.BadBrowseDirectionInvalid});
                            // OperationComplete is called before the || so it runs for every
                            // finished operation. With the operands swapped it would be skipped
                            // once completed is already true, and later operations would go
                            // uncounted.
                            completed = data.OperationComplete() || completed;
                        }
                        
						continue;
					}

					// get the browse manager.
					BrowseHandle browseHandle = null;
					error = RootNodeManager.GetBrowseHandle(context, viewHandle, request.NodesToBrowse[ii].NodeId, out browseHandle);
							
					// check for error.
					if (StatusCode.IsBad(error))
					{
						lock (data)
						{
                            results.Add(new BrowseResult() { StatusCode = error });
                            completed = data.OperationComplete() || completed;
                        }

						continue;
					}

					// add the operation.
                    operations.Add(new BrowseOperationHandle(browseHandle, viewHandle) { Index = ii });
					// A null placeholder keeps results aligned with NodesToBrowse. Every pass of
					// the loop adds exactly one entry, so results[ii] belongs to
					// NodesToBrowse[ii], and OnBrowseComplete and the failure path below write
					// into that slot by Index.
					results.Add(null);
				}

				if (operations.Count > 0)
				{
					// process the valid operations.
					for (int ii = 0; ii < operations.Count; ii++)
					{
                        BrowseOperationHandle operation = operations[ii];

						// Each operation gets its own continuation point carrying the node's
						// browse settings and the requested reference limit.
						ContinuationPoint continuationPoint = new ContinuationPoint()
						{
							NodeManager = operation.NodeManager,
							NodeToBrowse = operation.BrowseHandle,
							Settings = request.NodesToBrowse[operation.Index],
							MaxReferencesPerNode = request.RequestedMaxReferencesPerNode
						};

                        // begin the operation.
						error = operation.NodeManager.BeginBrowse(
							context,
							operation,
							continuationPoint,
							false,
							new BrowseCompletedEventHandler(OnBrowseComplete),
							data);

						// check for error.
						if (StatusCode.IsBad(error))
						{
							lock (data)
							{
								// Replaces the null placeholder. A synchronous failure counts as a
								// finished operation, just like one reported through the callback.
								results[operation.Index] = new BrowseResult() {StatusCode = error};
                                completed = data.OperationComplete() || completed;
							}
						}
					}
				}

				// process the synchronous results.
				if (completed)
				{
					// EndBrowse runs here only if the last operation finished during this call.
					// Otherwise it is left to the OnBrowseComplete callback that marks the last
					// operation done.
					EndBrowse(data, false);
				}
			}
			finally
			{
				if (TraceBase.IncludeInterfaceCall)
				{
					TraceBase.InterfaceCall("<= ServerManager.BeginBrowse");
				}
			}
		}

		/// <summary>
		/// Handles the completion events from the Browse operations.
		/// </summary>
        private void OnBrowseComplete(
            BrowseOperationHandle operationHandle,
            object callbackData,
            BrowseResult browseResult,
            ContinuationPoint continuationPoint,
            bool doNotBlockThread)
		{
			// Callbacks for one request may arrive from several node managers. The lock on data
			// serializes writes to Results, the continuation point count and the completion count.
			// Exceptions here are only traced.
			try
			{
				// extract the request parameters.
				BrowseAsyncRequestData data = callbackData as BrowseAsyncRequestData;

                // check if the request has completed.
				bool completed = false;

				// update the operation results.
				lock (data)
				{
					// save the browse results.
					data.Results[operationHandle.Index] = browseResult;
					
					// update the node mask.
					for (int ii = 0; ii < browseResult.References.Count; ii++)
					{
						// The mask is applied for every returned reference before the continuation
						// point check. It therefore also runs for results that are then replaced
						// by BadNoContinuationPoints.
						data.Request.NodesToBrowse[operationHandle.Index].ApplyResultMask(browseResult.References[ii]);
					}
					
					// save continuation point.
					if (continuationPoint != null)
					{
						// if limit has been exceeded to the operation fails.
						if (data.ContinuationPointCount >= m_sessionLimits.MaxBrowseContinuationPoints)
						{
							// The limit counts the continuation points saved by this one request,
							// not by the whole session. Once it is reached, the result and its
							// references are replaced by BadNoContinuationPoints, and the point is
							// disposed instead of stored.
							data.Results[operationHandle.Index] = new BrowseResult() {StatusCode = StatusCodes.BadNoContinuationPoints};
							continuationPoint.Dispose();
						}
						
						// save the continuation point.
						else
						{
							data.ContinuationPointCount++;
							data.Context.Session.SaveContinuationPoint(continuationPoint);	
						}
					}

					// check if last operation.
					completed = data.OperationComplete() || completed;
				}

				// process completion notifications asynchronously. 
				if (completed)
				{
					// doNotBlockThread is passed through unchanged from the node manager that
					// completed the last operation.
					EndBrowse(data, doNotBlockThread);
				}
			}
			catch (Exception e)
			{
				TraceBase.Error(e, "Unexpected error processing OnBrowseComplete.");
			}
		}
		#endregion
	}
}
