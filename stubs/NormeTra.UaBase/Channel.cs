// Stand-in for the OPC UA stack base library: the client side of the plain loopback transport
// (one TCP connection per request, BinaryFormatter frames) and the discovery/registration clients.
using System;
using System.Net.Sockets;

namespace NormeTra.UaBase
{
    /// <summary>Sends requests to the server listening on the port of an opc.tcp URL.</summary>
    public class ClientChannel : IDisposable
    {
        public ClientChannel(string endpointUrl)
        {
            EndpointUrl = endpointUrl ?? throw new ArgumentNullException(nameof(endpointUrl));
            SecureChannelId = Guid.NewGuid().ToString();
        }

        public string EndpointUrl { get; }
        public string SecureChannelId { get; }
        public string SecurityPolicyUri { get; set; }
        public int OperationTimeout { get; set; } = 60000;

        /// <summary>Sends a request and returns its response; a ServiceFault becomes a StatusException.</summary>
        public IServiceResponse Send(IServiceRequest request)
        {
            Uri uri = new Uri(EndpointUrl.Replace("opc.tcp://", "http://"));
            string host = uri.Host == "localhost" || uri.Host == Environment.MachineName || uri.Host == System.Net.Dns.GetHostName() ? "127.0.0.1" : uri.Host;
            if (host != "127.0.0.1" && host != "::1") throw new StatusException(StatusCodes.BadTcpEndpointUrlInvalid, "Only loopback endpoints are served: " + EndpointUrl);
            IServiceResponse response;
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(host, TransportFrame.GetPort(EndpointUrl));
                    client.ReceiveTimeout = OperationTimeout + 5000;
                    NetworkStream stream = client.GetStream();
                    TransportFrame.Write(stream, new TransportRequest { SecureChannelId = SecureChannelId, EndpointUrl = EndpointUrl, SecurityPolicyUri = SecurityPolicyUri, Request = request });
                    response = (IServiceResponse)TransportFrame.Read(stream);
                }
            }
            catch (SocketException e)
            {
                throw new StatusException(e, StatusCodes.BadNotConnected, "Cannot connect to " + EndpointUrl + ": " + e.Message);
            }
            catch (System.IO.IOException e)
            {
                throw new StatusException(e, StatusCodes.BadConnectionClosed, "The connection to " + EndpointUrl + " was closed: " + e.Message);
            }
            if (response is ServiceFault fault) throw new StatusException(fault.ResponseHeader.ServiceResult, fault.ResponseHeader.ServiceDiagnostics?.AdditionalInfo);
            if (response?.ResponseHeader != null && response.ResponseHeader.ServiceResult.IsBad()) throw new StatusException(response.ResponseHeader.ServiceResult);
            return response;
        }

        /// <summary>
        /// Nothing is released here because each Send opens and closes its own TcpClient. An OPC UA
        /// secure channel instead keeps one connection open across requests and closes it when
        /// disposed.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Calls FindServers and GetEndpoints of a (discovery) server.</summary>
    public class DiscoveryClient : IDisposable
    {
        private readonly ClientChannel m_channel;

        private DiscoveryClient(string url) { m_channel = new ClientChannel(url); }

        public static DiscoveryClient Create(ApplicationInstanceBase application, EndpointDescription endpoint, Uri discoveryUrl, string transportProfileUri, ServerThreadPool threadPool)
            => new DiscoveryClient((discoveryUrl ?? new Uri(endpoint.EndpointUrl)).ToString());

        public static DiscoveryClient Create(string discoveryUrl) => new DiscoveryClient(discoveryUrl);

        public ResponseHeader GetEndpoints(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection profileUris, out EndpointDescriptionCollection endpoints)
        {
            GetEndpointsResponse response = (GetEndpointsResponse)m_channel.Send(new GetEndpointsRequest { RequestHeader = requestHeader ?? new RequestHeader(), EndpointUrl = endpointUrl, LocaleIds = localeIds, ProfileUris = profileUris });
            endpoints = response.Endpoints;
            return response.ResponseHeader;
        }

        public ResponseHeader FindServers(RequestHeader requestHeader, string endpointUrl, StringCollection localeIds, StringCollection serverUris, out ApplicationDescriptionCollection servers)
        {
            FindServersResponse response = (FindServersResponse)m_channel.Send(new FindServersRequest { RequestHeader = requestHeader ?? new RequestHeader(), EndpointUrl = endpointUrl, LocaleIds = localeIds, ServerUris = serverUris });
            servers = response.Servers;
            return response.ResponseHeader;
        }

        public void Dispose() => m_channel.Dispose();
    }

    /// <summary>Registers a server at a discovery server.</summary>
    public class RegistrationClient : IDisposable
    {
        private readonly ClientChannel m_channel;

        private RegistrationClient(string url) { m_channel = new ClientChannel(url); }

        public static RegistrationClient Create(ApplicationInstanceBase application, EndpointDescription endpoint, object configuration, ServerThreadPool threadPool)
            => new RegistrationClient(endpoint.EndpointUrl);

        public ResponseHeader RegisterServer(RequestHeader requestHeader, RegisteredServer server)
        {
            RegisterServerResponse response = (RegisterServerResponse)m_channel.Send(new RegisterServerRequest { RequestHeader = requestHeader ?? new RequestHeader(), Server = server });
            return response.ResponseHeader;
        }

        public void Dispose() => m_channel.Dispose();
    }
}
