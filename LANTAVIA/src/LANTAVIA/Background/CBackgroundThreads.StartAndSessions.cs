/*
 * Sets up the OPC UA server side of the background thread and reports its state to the foreground.
 * StartUAStuff loads the application configuration and creates m_server. It attaches certificate
 * and configuration handlers, then starts the server, retrying after enabling a disabled
 * Basic256Sha256 profile. After that it queues the endpoint list and hooks the session events. The
 * session handlers and SessionUpdateClientLastContactTime turn server sessions into indication
 * messages on forgroundMessageQueue, each with ServerThread as source and Foreground as
 * destination. AddServerNodeAndStartLogViewerStuff and DeleteAllChannelNodesAndTheirChildren use
 * the m_server created by StartUAStuff to build the S7A-Server object node and remove its channel
 * nodes; each method here catches and logs its own exceptions instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using IcsDrvPropValueDataType = GalvaVan.GALSAREX.IcsDrvPropValueDataType;
using GalvaVan.GALSAREX;
using ICSDrvClassLibrary;
using NormeTra.UaServer;
using NormeTra.UaBase;
using System.Net;
using NormeTra.UaSchema;
using System.Reflection;
using OPCUAClassLibrary;
using System.Diagnostics.Eventing.Reader;
using System.Net.NetworkInformation;
using S7AClassLibrary;

namespace LANTAVIA.Background
{
    public partial class CBackgroundThreads
    {
        #region ForegroundStuff

        /// <summary>
        /// For every entry in m_DrvObjectDict whose value is a CICSDrvChannel, deletes the matching
        /// UA node in the instance namespace and, on success, trims both driver dictionaries and
        /// raises a model change event.
        /// </summary>
        private void DeleteAllChannelNodesAndTheirChildren()
        {

            try
            {
                // The channels are copied into a separate dictionary first, so reassigning
                // m_DrvObjectDict inside the loop does not disturb the enumeration.
                var fxParentNodes = (from X in m_DrvObjectDict where X.Value is CICSDrvChannel select X).ToDictionary(X => X.Key, X => X.Value);
                // The list is created once, before the loop, so each NodeDeleted event carries
                // every node looked up so far, not just the current one.
                List<InstanceNode> deletedInstanceNodes = new List<InstanceNode>();

                foreach (var drvObject in fxParentNodes.Values)
                {
                    // The node id is built from the channel name, e.g. a channel named "Ch1" gives
                    // "S7A-Server.Channels.Ch1" in the instance namespace.
                    NodeId uaNodeId = new NodeId(string.Format("{0}.{1}.{2}", "S7A-Server", "Channels", drvObject.Name), m_server.InstanceNamespaceIndex);
                    // The node is fetched before DeleteNode is called so that its object can still
                    // be handed to the address-space-changed event afterwards.
                    Node uaNode = m_server.NodeManager.FindInMemoryNode(uaNodeId);
                    deletedInstanceNodes.Add(uaNode as InstanceNode);
                    // Only an exact StatusCodes.Good counts as success; any other code takes the
                    // failure branch below.
                    StatusCode st = m_server.NodeManager.DeleteNode(m_server.DefaultRequestContext, uaNodeId, true);
                    if (st == StatusCodes.Good)
                    {
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, string.Format("S7A UA Server Thread: NodeManager.DeleteNode({0}) successful", uaNodeId.ToString()));
                        // After a successful delete, m_DrvObjectDict is rebuilt to hold only the
                        // "S7A-Server" entry, and m_DrvVariablesDict keeps only keys that do not
                        // start with "S7A-Server.Channels".
                        m_DrvObjectDict = (from X in m_DrvObjectDict where X.Key == "S7A-Server" select X).ToDictionary(X => X.Key, X => X.Value);
                        m_DrvVariablesDict = (from X in m_DrvVariablesDict where !X.Key.StartsWith("S7A-Server.Channels") select X).ToDictionary(X => X.Key, X => X.Value);
                        // The event is raised once for each successful delete, inside the loop.
                        m_server.NodeManager.SendAddressSpaceChangedEvent(deletedInstanceNodes, ModelChangeStructureVerbMask.NodeDeleted);
                    }
                    else
                    {
                        // On a failed delete, the dictionaries stay unchanged and the loop
                        // continues with the next channel.
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, string.Format("S7A UA Server Thread: NodeManager.DeleteNode({0}) failed with status code {1}", uaNodeId.ToString(), st));
                    }
                }
            }
            catch (Exception x)
            {
                // An exception ends the loop, so channels not yet reached keep their nodes and
                // dictionary entries.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }

        #endregion ForegroundStuff

        #region Start / stop

        /// <summary>
        /// Writes only an informational "Configuration loaded" entry to the log viewer; the catch
        /// reports a failure to both the logger and the viewer.
        /// </summary>
        private void LoadConfigFromAppConfigFile()
        {
            try
            {
                string txt = string.Format("S7A UA Server Thread: Configuration loaded!");
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, txt);
            }
            catch (Exception x)
            {
                parent.Logger.LogException(x, x.StackTrace);
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Failed to load XML config file!See the log file for a detailed fault description");
            }
        }

        /// <summary>
        /// Returns true once the server has started and the session handlers are attached. It
        /// returns false after logging any exception, including a rethrown start failure.
        /// </summary>
        private bool StartUAStuff()
        {
            try
            {
                bool retry = false;
                // Registers the process licenses for the executing assembly from the file
                // "License.lic" before any UA object is created.
                ApplicationLicenseManager.AddProcessLicenses(Assembly.GetExecutingAssembly(), "License.lic");
                m_application = new ApplicationInstance();
                m_application.LoadConfiguration(true, true);

                Dns.GetHostName();

                // The server manager receives this thread object, so it can call back into it.
                m_server = new CICSServerManager(this);

                // These settings and handlers are placed on ApplicationInstance.Default before
                // Start runs, so events raised during start, such as a missing certificate, reach
                // the handlers below.
                ApplicationInstance.Default.NoAutoStartService = true;
                ApplicationInstance.Default.AutoCreateCertificate = true;
                ApplicationInstance.Default.MissingApplicationCertificate += Application_MissingApplicationCertificate;
                ApplicationInstance.Default.ConfigurationChanged += Default_ConfigurationChanged;
                ApplicationInstance.Default.UntrustedCertificate += Default_UntrustedCertificate;

                // The loop repeats Start only when the catch block has just enabled the security
                // profile and set retry.
                do
                {
                    retry = false;
                    try
                    {
                        // On success, the loop ends with retry still false.
                        ApplicationInstance.Default.Start(m_server, null, m_server, false);
                    }
                    catch (StatusException x)
                    {
                        Trace.WriteLine(x);
                        // Only this exact combination of status code and HResult leads to the
                        // profile fallback. Any other StatusException is rethrown.
                        if ((((StatusCode)x.StatusCode == StatusCodes.BadConfigurationError) && (x.HResult == -2146232832)) == true)
                        {
                            SecurityProfile sec = null;
                            //Find one of the matching profiles.
                            sec = ApplicationInstance.Default.ApplicationSettings.SecurityProfiles.Find(X => X.ProfileUri == "http://opcfoundation.org/UA/SecurityPolicy#Basic256Sha256");
                            // If the profile is missing, or is already enabled, nothing is changed
                            // and the exception is rethrown.
                            if (null != sec && !sec.Enabled)
                            {
                                //Ok, save the settings
                                sec.Enabled = true;
                                // The enabled profile is saved to the application settings before
                                // Start is tried again.
                                ApplicationInstance.Default.ApplicationSettings.Save();
                                retry = true;
                            }
                        }
                        // A rethrow here reaches the outer catch, which makes StartUAStuff return
                        // false.
                        if (!retry)
                            throw;
                    }
                } while (retry == true);

                // The ApplicationUri is read from the loaded settings only after Start has
                // succeeded.
                m_ApplicationUriFromAppConfig = m_application.ApplicationSettings.ApplicationUri;

                //load a list of all configured endpoints to the "EndpointList" of the foreground:
                SendEndpointListToForeground();

                // The session handlers are attached only on the success path, so a failed start
                // leaves no session messages wired up.
                m_server.SessionManager.SessionActivated += SessionManager_SessionActivated;
                m_server.SessionManager.SessionCreated += SessionManager_SessionCreated;
                m_server.SessionManager.SessionClosing += SessionManager_SessionClosing;
                return true;
            }
            catch (Exception x)
            {
                // When this branch runs, the session handlers above have not been attached.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server failed to start: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// Creates a certificate for the application.
        /// </summary>
        private void Application_MissingApplicationCertificate(object sender, CreateCertificateEventArgs e)
        {
            try
            {
                // don't create if not interactive.
                if (e.Silent)
                {
                    // In silent mode the handler returns without creating a certificate, so
                    // e.NewCertificate stays unset.
                    return;
                }

                // store the certificate into the same store as the application instance certificate.
                string storePath = e.Settings.StorePath;
                // The organization name comes from the third colon-separated part of the
                // ApplicationUri. For example, "urn:myhost:Org:Server" splits into four parts and
                // gives "Org"; a URI with fewer than three parts keeps the fixed default.
                var appUri = e.Application.ApplicationUri.Split(':');
                string hostName = Dns.GetHostName();
                string companyName = "GALVAVAN";
                if (appUri.Count() >= 3)
                    companyName = appUri[2];

                // create the new certificate based on the key information in the instance certificate.
                CreateCertificateSettings settings =
                   new CreateCertificateSettings()
                   {
                       ApplicationUri = e.Application.ApplicationUri,
                       CommonName = e.Application.ApplicationName,
                       HashSizeInBits = 256,
                       StartTime = DateTime.UtcNow.AddDays(-1),
                       LifetimeInMonths = 120,
                       KeySize = 2048,
                       DomainNames = new string[] { hostName },
                       PrivateKeyFormat = "PFX",
                       SubjectName = string.Format("CN={0}/O={1}/DC={2}", e.Application.ApplicationName, companyName, hostName)
                   };

                // The settings give a SHA-256 certificate with a 2048-bit key, valid from one day
                // before now for 120 months, for the local host name. Its subject looks like
                // "CN=App/O=Org/DC=myhost"; the factory then writes it to the store path from the
                // event settings.
                using (ICertificateFactory certificateFactory = e.Application.SecurityProvider.CreateCertificateFactory())
                {
                    // create the new certificate and store it in the specified location.
                    e.NewCertificate = certificateFactory.CreateCertificate(storePath, settings);

                    // update the application uri if required.
                    e.Application.ApplicationUri = settings.ApplicationUri;

                    // always update the configuration.
                    e.Application.ApplicationSettings.ApplicationCertificate.Thumbprint = e.NewCertificate.Thumbprint;
                    // The thumbprint and subject name are copied into the settings so that the
                    // saved configuration points at the newly created certificate.
                    e.Application.ApplicationSettings.ApplicationCertificate.SubjectName = e.NewCertificate.SubjectName;

                    // The flag tells the caller that the configuration changed, and the settings
                    // are also saved here at once.
                    e.UpdateConfiguration = true;
                    e.Application.ApplicationSettings.Save();
                }
            }
            catch (Exception x)
            {
                // On an exception, e.NewCertificate may be left unset, and the message reports a
                // failed server start.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server failed to start: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }

        /// <summary>
        /// Only certificates whose common name, before any '@', equals the fixed tool name can be
        /// accepted. Every other untrusted certificate is rejected after the log entry below.
        /// </summary>
        private void Default_UntrustedCertificate(object sender, UntrustedCertificateEventArgs e)
        {
            try
            {
                // Every untrusted certificate is logged with its ApplicationUri before any
                // decision is made.
                string txt = string.Format("Untrusted certificate from application URI {0}", e.Certificate.ApplicationUri);
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, txt);
                logger.LogInformation(txt);
                // For example, a common name "Name@host" is compared as "Name"; a name without '@'
                // is compared whole.
                if (e.Certificate.CommonName.Split('@')[0] == "S7APowerTool")
                {
                    OPCUAErrors.ECertificateValidationResults valRes;
                    string res;
                    StatusCode status;
                    // The certificate is accepted only when this validation returns 0 and its trust
                    // check (trust not ignored) is good: the name alone trusts no certificate.
                    if (m_server.ValidateCertificateAndCheckHostnameAndUri(e.Certificate.InternalCertificate, false, true, out valRes, out res, out status) == 0 && StatusCode.IsGood(status))
                    {
                        // An accepted certificate is added to the trusted store and removed by
                        // thumbprint from the rejected store, when that store exists.
                        ApplicationInstance.Default.TrustedStore.Add(e.Certificate, true, false, null);
                        if (ApplicationInstance.Default.RejectedStore != null)
                        {
                            ApplicationInstance.Default.RejectedStore.Remove(e.Certificate.Thumbprint);
                        }
                        txt = "S7A Power Tool Certificate accepted and moved from the 'Rejected' to the 'Trusted' Store!";
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, txt);
                        logger.LogInformation(txt);
                        // Setting Accept lets the current connection go ahead in addition to
                        // storing the trust for later.
                        e.Accept = true;
                    }
                    else
                    {
                        txt = "S7A Power Tool Certificate rejected!";
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.warning, txt);
                        logger.LogWarning(txt);
                        // A failed validation logs a warning and rejects the certificate, leaving
                        // the stores unchanged.
                        e.Accept = false;
                    }
                }
                else
                {
                    // Non-matching certificates are rejected without a further log entry.
                    e.Accept = false;
                }
            }
            catch (Exception x)
            {
                // If an exception is thrown, e.Accept is not set in this handler.
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }

        /// <summary>
        /// When the configuration changes, copies the thumbprint of the loaded application
        /// certificate into the settings and saves them.
        /// </summary>
        private void Default_ConfigurationChanged(object sender, EventArgs e)
        {
            try
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.information, "S7A UA Server Thread: OPC UA Configuration has been changed and was saved!");
                ApplicationInstance.Default.ApplicationSettings.ApplicationCertificate.Thumbprint = ApplicationInstance.Default.ApplicationCertificate.Thumbprint;
                ApplicationInstance.Default.ApplicationSettings.Save();
            }
            catch (Exception x)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }
        #endregion Start / stop

        #region Session Event Handling

        /// <summary>
        /// Sends the list of configured endpoints to the foreground.
        /// </summary>
        private void SendEndpointListToForeground()
        {
            try
            {
                // Each missing object is reported to the log viewer, and in that case no endpoint
                // messages are queued.
                if (m_server != null)
                {
                    if (m_server.Application != null)
                    {
                        // One endpoint-list message is queued per configured endpoint, so the
                        // foreground receives a separate row for each.
                        foreach (EndpointDescription endpoint in m_server.Application.Endpoints)
                        {
                            StatusCode endpointStatus = m_server.Application.GetEndpointStatus(endpoint);
                            CServerThreadMessageEndpoint msgEndpoint = new CServerThreadMessageEndpoint(CThreadMessage.EMessageType.Indication, CThreadMessage.EMessageID.endpointList);
                            msgEndpoint.MsgSource = CThreadMessage.EMessageSrcDestThread.ServerThread;
                            msgEndpoint.MsgDest = CThreadMessage.EMessageSrcDestThread.Foreground;
                            msgEndpoint.endpoint_EndpointUrl = endpoint.EndpointUrl;
                            // The endpoint status is sent as text in the error field, whatever its
                            // value.
                            msgEndpoint.endpoint_error = endpointStatus.ToString(true);
                            // The policy and transport profile URIs are turned into display names
                            // before sending; the security mode is sent as its enum name.
                            msgEndpoint.endpoint_SecurityPolicyUri = SecurityProfiles.GetDisplayName(endpoint.SecurityPolicyUri);
                            msgEndpoint.endpoint_SecurityMode = endpoint.SecurityMode.ToString();
                            msgEndpoint.endpoint_TransportProfileUri = TransportProfiles.GetDisplayName(endpoint.TransportProfileUri);
                            forgroundMessageQueue.Add(msgEndpoint);
                        }
                    }
                    else
                    {
                        parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "Error in SendEndpointListToForeground(): Application object is null!");
                    }
                }
                else
                {
                    parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "Error in SendEndpointListToForeground(): Server object is null!");
                }
            }
            catch (Exception x)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }

        }
        /// <summary>
        /// Called after a session is created.
        /// </summary>
        private void SessionManager_SessionCreated(Session session, SessionEventReason reason)
        {
            try
            {
                // The diagnostics are read under the session's DiagnosticsLock, so the fields come
                // from one consistent state.
                lock (session.DiagnosticsLock)
                {
                    var fxSessionObjectModel = session.SessionDiagnostics;

                    //Send the session created event to the foreground:
                    CServerThreadMessageSession msgSession = new CServerThreadMessageSession(CThreadMessage.EMessageType.Indication, CThreadMessage.EMessageID.sessionCreated);
                    msgSession.MsgSource = CThreadMessage.EMessageSrcDestThread.ServerThread;
                    msgSession.MsgDest = CThreadMessage.EMessageSrcDestThread.Foreground;
                    //Items for filling the columns
                    msgSession.session_Name = fxSessionObjectModel.SessionDiagnostics.SessionName;
                    msgSession.session_TransportProtocol = fxSessionObjectModel.SessionSecurityDiagnostics.TransportProtocol;
                    // The column combines the policy display name and the security mode, separated
                    // by a space.
                    msgSession.session_SecurityPolicyUri_Mode = SecurityProfiles.GetDisplayName(fxSessionObjectModel.SessionSecurityDiagnostics.SecurityPolicyUri) + " " + fxSessionObjectModel.SessionSecurityDiagnostics.SecurityMode.ToString();
                    // Times are converted to local time and formatted as hours, minutes and
                    // seconds, e.g. "14:05:09".
                    msgSession.session_ClientConnectionTime = fxSessionObjectModel.SessionDiagnostics.ClientConnectionTime.ToLocalTime().ToString("HH:mm:ss");
                    // The row starts as "Not Activated" until an update message supplies a contact
                    // time.
                    msgSession.session_LastUpdateTime = "Not Activated";
                    forgroundMessageQueue.Add(msgSession);
                }
            }
            catch (Exception x)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }

        /// <summary>
        /// Called after a session is activated.
        /// </summary>
        private void SessionManager_SessionActivated(Session session, SessionEventReason reason)
        {
            try
            {
                // Unlike the created and update handlers, this handler reads the diagnostics
                // without taking DiagnosticsLock.
                var fxSessionObjectModel = session.SessionDiagnostics;
                //Send the session activated event to the foreground:
                CServerThreadMessageSession msgSession = new CServerThreadMessageSession(CThreadMessage.EMessageType.Indication, CThreadMessage.EMessageID.sessionActivated);
                msgSession.MsgSource = CThreadMessage.EMessageSrcDestThread.ServerThread;
                msgSession.MsgDest = CThreadMessage.EMessageSrcDestThread.Foreground;
                //Items for filling the columns
                msgSession.session_Name = fxSessionObjectModel.SessionDiagnostics.SessionName;
                // A session without an identity is shown as "<unknown>".
                msgSession.session_Identity = session.Identity != null ? session.Identity.DisplayName : "<unknown>";
                forgroundMessageQueue.Add(msgSession);
            }
            catch (Exception x)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }

        /// <summary>
        /// Called when a session is closing.
        /// </summary>
        private void SessionManager_SessionClosing(Session session, SessionEventReason reason)
        {
            try
            {
                var fxSessionObjectModel = session.SessionDiagnostics;
                //Send the session closed event to the foreground:
                CServerThreadMessageSession msgSession = new CServerThreadMessageSession(CThreadMessage.EMessageType.Indication, CThreadMessage.EMessageID.sessionClosed);
                msgSession.MsgSource = CThreadMessage.EMessageSrcDestThread.ServerThread;
                msgSession.MsgDest = CThreadMessage.EMessageSrcDestThread.Foreground;
                //Items for filling the columns
                msgSession.session_Name = fxSessionObjectModel.SessionDiagnostics.SessionName;
                // Only the session name is sent, which is enough for the foreground to match the
                // row.
                forgroundMessageQueue.Add(msgSession);
            }
            catch (Exception x)
            {
                // Exceptions here go only to the logger, not to the log viewer.
                logger.LogException(x);
            }
        }
        /// <summary>
        /// Update client last contact time for every session with the foreground
        /// </summary>
        private void SessionUpdateClientLastContactTime()
        {
            // Sends one update message per current session, carrying its ClientLastContactTime in
            // local "HH:mm:ss" form.
            try
            {
                // Sessions are listed through the server's default request context; with no
                // sessions, nothing is queued.
                foreach (var session in m_server.SessionManager.GetSessions(m_server.DefaultRequestContext))
                {
                    lock (session.DiagnosticsLock)
                    {
                        var fxSessionObjectModel = session.SessionDiagnostics;

                        CServerThreadMessageSession msgSessionUpdateLastContactTime = new CServerThreadMessageSession(CThreadMessage.EMessageType.Indication, CThreadMessage.EMessageID.sessionUpdateClientLastContactTime);
                        msgSessionUpdateLastContactTime.MsgSource = CThreadMessage.EMessageSrcDestThread.ServerThread;
                        msgSessionUpdateLastContactTime.MsgDest = CThreadMessage.EMessageSrcDestThread.Foreground;
                        msgSessionUpdateLastContactTime.session_Name = fxSessionObjectModel.SessionDiagnostics.SessionName;
                        // The time is read from the same session diagnostics, under the lock taken
                        // above.
                        msgSessionUpdateLastContactTime.session_LastUpdateTime = session.SessionDiagnostics.SessionDiagnostics.ClientLastContactTime.ToLocalTime().ToString("HH:mm:ss");
                        forgroundMessageQueue.Add(msgSessionUpdateLastContactTime);
                    }
                }
            }
            catch (Exception x)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Returns true on success and false after logging an exception. nodeIdStringServer is set
        /// to "S7A-Server" only if execution reaches that step.
        /// </summary>
        private bool AddServerNodeAndStartLogViewerStuff(ref string nodeIdStringServer)
        {
            bool res = true;
            try
            {
                // The field handle list is replaced on every call, not extended.
                m_fieldHandles = new List<int>();
                //The EventFilter to set the stuff needed  for the filtering!?
                m_filter = new EventFilter();
                // m_filter is created just before these calls, and AddField then runs for eight
                // event fields in a fixed order, Time through Message.
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.Time, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.ReceiveTime, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.EventId, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.EventType, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.SourceName, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.SourceNode, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.Severity, m_server.NamespaceUris);
                AddField(m_server.DefaultRequestContext, m_server.FilterManager, null, BrowseNames.Message, m_server.NamespaceUris);

                // Registers IcsDrvPropValueDataType with the message context factory, so values of
                // that type can be encoded and decoded.
                m_server.MessageContext.Factory.AddEncodeableType(typeof(IcsDrvPropValueDataType));
                EventFilterResult fxEventFilterResult = null;
                // A bad validation result is only traced; setup continues and the filter is still
                // reference-counted below.
                var fxStatus = m_server.FilterManager.ValidateFilter(m_server.DefaultRequestContext, m_filter, out fxEventFilterResult);
                if (fxStatus.IsBad())
                {
                    TraceBase<TraceServerModuleInfo>.Error(
                        "Unexpected error parsing SelectClause in event history file. Error={0}",
                        fxStatus);
                }
                // The filter's reference count is increased with the filter manager.
                m_server.FilterManager.UpdateReferenceCount(m_filter, true);

                nodeIdStringServer = "S7A-Server";
                m_opcServerNodeID = new NodeId(nodeIdStringServer, m_server.InstanceNamespaceIndex);
                // The new object's type definition is the node with numeric id 1002 in the
                // server's type namespace.
                NodeId serverTypeDefinitionId = new NodeId(1002u, m_server.TypeNamespaceIndex);
                var fxCreateObjectSettings = new CreateObjectSettings()
                {
                    ParentNodeId = ObjectIds.ObjectsFolder,
                    ReferenceTypeId = ReferenceTypeIds.Organizes,
                    RequestedNodeId = m_opcServerNodeID,
                    BrowseName = new QualifiedName("S7A-Server", m_server.InstanceNamespaceIndex),
                    TypeDefinitionId = serverTypeDefinitionId,
                    NotifierParent = ObjectIds.Server
                };

                // The object is created under the Objects folder with an Organizes reference, and
                // the Server object is set as its notifier parent.
                m_ServerNode = m_server.NodeManager.CreateObject(m_server.DefaultRequestContext, fxCreateObjectSettings);

                // The log viewer event is subscribed last, so it is wired only when the node
                // creation above has succeeded.
                parent.NewLogViewerMessageEvent += Parent_NewLogViewerMessageEvent;
            }
            catch (Exception x)
            {
                parent.Write2LogViewer(ServerService.ELOG_ENTRY_TYPES.error, "S7A UA Server Thread: Exception!See the log file for a detailed fault description");
                logger.LogException(x, x.StackTrace);
                res = false;
            }
            return res;
        }
    }
}
