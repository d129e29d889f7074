// Stand-in for the global discovery server (GDS) the service's certificate-authority methods call: a
// plain server on the loopback transport that answers the Directory methods (FindApplications,
// RegisterApplication, UpdateApplication, GetApplication, StartSigningRequest, FinishRequest,
// GetTrustList). It keeps the applications in memory and signs requests at once with its own CA
// certificate, which it creates in its folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NormeTra.UaBase;

namespace NormeTra.UaGds
{
    public class GlobalDiscoveryServer : SessionServerBase
    {
        private readonly object m_lock = new object();
        private readonly Dictionary<NodeId, ApplicationRecordDataType> m_applications = new Dictionary<NodeId, ApplicationRecordDataType>();
        private readonly Dictionary<NodeId, byte[]> m_issued = new Dictionary<NodeId, byte[]>();
        private readonly HashSet<NodeId> m_sessions = new HashSet<NodeId>();
        private ICertificate m_authority;

        /// <summary>Starts a GDS listening on the URL's port; its CA certificate is kept in folder/ca.</summary>
        public static GlobalDiscoveryServer Start(string endpointUrl, string folder)
        {
            ApplicationInstanceBase application = new ApplicationInstanceBase();
            application.ApplicationSettings.ApplicationName = "GDS stand-in";
            application.ApplicationSettings.ApplicationUri = "urn:localhost:NormeTra:GdsStandIn";
            application.ApplicationSettings.ApplicationType = ApplicationType.DiscoveryServer;
            application.ApplicationSettings.BaseAddresses.Add(endpointUrl);
            application.ApplicationSettings.ApplicationCertificate.StorePath = Path.Combine(folder, "ca");
            application.ApplicationSettings.FilePath = Path.Combine(folder, "GdsStandIn.Config.xml");
            GlobalDiscoveryServer server = new GlobalDiscoveryServer();
            server.m_authority = LoadOrCreateAuthority(Path.Combine(folder, "ca"));
            application.ApplicationCertificate = server.m_authority;
            application.StartWithoutCertificateCheck(server);
            return server;
        }

        private static ICertificate LoadOrCreateAuthority(string storePath)
        {
            using (DirectoryCertificateStore store = new DirectoryCertificateStore(null, storePath, false))
            {
                ICertificate existing = store.Enumerate().FirstOrDefault(c => c.HasPrivateKey && c.IsCertificateAuthority);
                if (existing != null) return existing;
                ICertificate authority = CertificateBuilder.CreateSelfSigned("CN=GDS Stand-in CA", null, null, 2048, DateTime.UtcNow.AddDays(-1), DateTime.UtcNow.AddYears(10), true);
                store.Add(authority);
                return authority;
            }
        }

        public ICertificate Authority => m_authority;
        private static readonly NamespaceTable s_namespaces = new NamespaceTable(new[] { Namespaces.OpcUa, GdsIds.Namespace });

        public override ResponseHeader GetEndpoints(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection profileUris, out EndpointDescriptionCollection endpoints)
        {
            endpoints = GetEndpointDescriptions(null, profileUris);
            return CreateResponse(requestHeader, StatusCodes.Good);
        }

        public override ResponseHeader CreateSession(RequestHeader requestHeader, ApplicationDescription clientDescription, string serverUri, string endpointUrl, string sessionName, byte[] clientNonce, byte[] clientCertificate, double requestedSessionTimeout, uint maxResponseMessageSize, out NodeId sessionId, out NodeId authenticationToken, out double revisedSessionTimeout, out byte[] serverNonce, out byte[] serverCertificate, out EndpointDescriptionCollection serverEndpoints, out SignedSoftwareCertificateCollection serverSoftwareCertificates, out SignatureData serverSignature, out uint maxRequestMessageSize)
        {
            sessionId = new NodeId(Guid.NewGuid(), 1);
            authenticationToken = new NodeId(Guid.NewGuid(), 0);
            lock (m_lock) m_sessions.Add(authenticationToken);
            revisedSessionTimeout = requestedSessionTimeout;
            serverNonce = Guid.NewGuid().ToByteArray();
            serverCertificate = m_authority.GetRawData();
            serverEndpoints = GetEndpointDescriptions(null, null);
            serverSoftwareCertificates = new SignedSoftwareCertificateCollection();
            // The signature is left empty and the CA certificate is sent as the server
            // certificate. When the endpoint uses security, an OPC UA server signs the client's
            // certificate and nonce with its own private key.
            serverSignature = new SignatureData();
            maxRequestMessageSize = 0;
            return CreateResponse(requestHeader, StatusCodes.Good);
        }

        public override ResponseHeader ActivateSession(RequestHeader requestHeader, SignatureData clientSignature, SignedSoftwareCertificateCollection clientSoftwareCertificates, StringCollection localeIds, ExtensionObject userIdentityToken, SignatureData userTokenSignature, out byte[] serverNonce, out StatusCodeCollection results, out DiagnosticInfoCollection diagnosticInfos)
        {
            // Only the authentication token is checked here; the client signature and user
            // identity token are ignored, whereas an OPC UA server verifies them before it
            // activates the session.
            CheckSession(requestHeader);
            serverNonce = Guid.NewGuid().ToByteArray();
            results = new StatusCodeCollection();
            diagnosticInfos = new DiagnosticInfoCollection();
            return CreateResponse(requestHeader, StatusCodes.Good);
        }

        public override ResponseHeader CloseSession(RequestHeader requestHeader, bool deleteSubscriptions)
        {
            lock (m_lock) m_sessions.Remove(requestHeader.AuthenticationToken);
            return CreateResponse(requestHeader, StatusCodes.Good);
        }

        private void CheckSession(RequestHeader header)
        {
            lock (m_lock) if (header == null || !m_sessions.Contains(header.AuthenticationToken)) throw new StatusException(StatusCodes.BadSessionIdInvalid);
        }

        /// <summary>Answers Read (the namespace table) and Call (the Directory methods); the rest goes the synchronous way.</summary>
        protected override void DispatchRequest(IEndpointIncomingRequest request)
        {
            try
            {
                switch (request.Request)
                {
                    case ReadRequest read:
                        CheckSession(read.RequestHeader);
                        ReadResponse readResponse = new ReadResponse { ResponseHeader = CreateResponse(read.RequestHeader, StatusCodes.Good) };
                        foreach (ReadValueId item in read.NodesToRead)
                        {
                            // Only the Server NamespaceArray value is answered, from the fixed
                            // two-entry table; every other node reads as BadNodeIdUnknown, where
                            // an OPC UA server exposes its whole address space.
                            readResponse.Results.Add(item.NodeId == VariableIds.Server_NamespaceArray && item.AttributeId == Attributes.Value
                                ? new DataValue(new Variant(s_namespaces.ToArray()), StatusCodes.Good, DateTime.UtcNow, DateTime.UtcNow)
                                : new DataValue(StatusCodes.BadNodeIdUnknown));
                        }
                        request.OperationCompleted(readResponse, StatusCodes.Good);
                        return;
                    case CallRequest call:
                        CheckSession(call.RequestHeader);
                        CallResponse callResponse = new CallResponse { ResponseHeader = CreateResponse(call.RequestHeader, StatusCodes.Good) };
                        foreach (CallMethodRequest method in call.MethodsToCall) callResponse.Results.Add(Call(method));
                        request.OperationCompleted(callResponse, StatusCodes.Good);
                        return;
                }
            }
            catch (Exception e)
            {
                request.OperationCompleted(CreateFault(request.Request, e), new StatusCode(e));
                return;
            }
            base.DispatchRequest(request);
        }

        private static T Body<T>(Variant value) where T : class => (value.Value as ExtensionObject)?.Body as T ?? value.Value as T;

        private CallMethodResult Call(CallMethodRequest method)
        {
            CallMethodResult result = new CallMethodResult { StatusCode = StatusCodes.Good };
            if (method.ObjectId != new NodeId(GdsIds.Directory, 1) || method.MethodId.NamespaceIndex != 1 || !(method.MethodId.Identifier is uint id))
            {
                result.StatusCode = StatusCodes.BadMethodInvalid;
                return result;
            }
            IList<Variant> input = method.InputArguments;
            try
            {
                lock (m_lock)
                {
                    switch (id)
                    {
                        case GdsIds.FindApplications:
                            string uri = input[0].Value as string;
                            result.OutputArguments.Add(new Variant(m_applications.Values.Where(a => a.ApplicationUri == uri).Select(a => new ExtensionObject(a)).ToArray()));
                            break;
                        case GdsIds.RegisterApplication:
                            ApplicationRecordDataType record = Body<ApplicationRecordDataType>(input[0]) ?? throw new StatusException(StatusCodes.BadInvalidArgument);
                            record.ApplicationId = new NodeId(Guid.NewGuid(), 1);
                            m_applications[record.ApplicationId] = record;
                            result.OutputArguments.Add(new Variant(record.ApplicationId));
                            break;
                        case GdsIds.UpdateApplication:
                            ApplicationRecordDataType update = Body<ApplicationRecordDataType>(input[0]) ?? throw new StatusException(StatusCodes.BadInvalidArgument);
                            if (NodeId.IsNull(update.ApplicationId) || !m_applications.ContainsKey(update.ApplicationId)) throw new StatusException(StatusCodes.BadNotFound);
                            m_applications[update.ApplicationId] = update;
                            break;
                        case GdsIds.GetApplication:
                            if (!m_applications.TryGetValue(input[0].ToNodeId() ?? NodeId.Null, out ApplicationRecordDataType found)) throw new StatusException(StatusCodes.BadNotFound);
                            result.OutputArguments.Add(new Variant(new ExtensionObject(found)));
                            break;
                        // The request is signed at once, so FinishRequest finds it at its first
                        // call; a GDS may instead hold a request for approval and report it as not
                        // yet done until then.
                        case GdsIds.StartSigningRequest:
                            if (!m_applications.TryGetValue(input[0].ToNodeId() ?? NodeId.Null, out ApplicationRecordDataType application)) throw new StatusException(StatusCodes.BadNotFound);
                            IEnumerable<string> hosts = application.DiscoveryUrls.Select(u => { try { return new Uri(u.Replace("opc.tcp://", "http://")).Host; } catch (UriFormatException) { return null; } }).Where(h => h != null).Distinct();
                            byte[] signed = CertificateBuilder.Sign(input[3].ToByteString(), m_authority, application.ApplicationUri, hosts, 12).RawData;
                            NodeId requestId = new NodeId(Guid.NewGuid(), 1);
                            m_issued[requestId] = signed;
                            result.OutputArguments.Add(new Variant(requestId));
                            break;
                        case GdsIds.FinishRequest:
                            if (!m_issued.TryGetValue(input[1].ToNodeId() ?? NodeId.Null, out byte[] certificate)) throw new StatusException(StatusCodes.BadNotFound);
                            result.OutputArguments.Add(new Variant(certificate));
                            result.OutputArguments.Add(new Variant((byte[])null));
                            result.OutputArguments.Add(new Variant(new[] { m_authority.GetRawData() }));
                            break;
                        // Only the CA certificate is put in the trust list, and the CRL and issuer
                        // lists stay empty whatever the masks say; the trust list itself is
                        // returned, rather than the node id of a TrustList object.
                        case GdsIds.GetTrustList:
                            uint masks = input.Count > 2 ? input[2].ToUInt32() : (uint)TrustListMasks.All;
                            TrustListDataType trustList = new TrustListDataType { SpecifiedLists = masks };
                            if ((masks & (uint)TrustListMasks.TrustedCertificates) != 0) trustList.TrustedCertificates.Add(m_authority.GetRawData());
                            result.OutputArguments.Add(new Variant(new ExtensionObject(trustList)));
                            break;
                        default:
                            result.StatusCode = StatusCodes.BadMethodInvalid;
                            break;
                    }
                }
            }
            catch (Exception e) when (e is StatusException || e is FormatException || e is ArgumentException)
            {
                result.StatusCode = new StatusCode(e);
            }
            return result;
        }
    }
}
