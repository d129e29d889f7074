using System;
using System.IO;
using NormeTra.UaBase;
using NormeTra.UaGds;
using Xunit;
using Client = NormeTra.UaClient;

namespace NormeTra.UaServer.Tests
{
    /// <summary>The GDS stand-in signs a registered application's request with its CA, through CertificateDirectoryClient.</summary>
    public class GdsTests
    {
        [Fact]
        public void RegisteredApplicationGetsSignedCertificate()
        {
            string folder = Path.Combine(Path.GetTempPath(), "NormeTraGdsTest_" + Guid.NewGuid().ToString("N"));
            const string url = "opc.tcp://localhost:48811";
            GlobalDiscoveryServer gds = GlobalDiscoveryServer.Start(url, folder);
            Client.Session session = new Client.Session();
            try
            {
                session.Connect(url, Client.SecuritySelection.None);
                using (CertificateDirectoryClient directory = new CertificateDirectoryClient(session))
                {
                    ApplicationRecordDataType record = new ApplicationRecordDataType { ApplicationUri = "urn:test:app", ApplicationType = ApplicationType.Server, ProductUri = "urn:test" };
                    record.ApplicationNames.Add(new LocalizedText("Test app"));
                    record.DiscoveryUrls.Add("opc.tcp://localhost:48812");
                    NodeId applicationId = directory.RegisterApplication(record);
                    Assert.Single(directory.FindApplications("urn:test:app"));

                    ICertificate own = CertificateFactory.Create(null, Path.Combine(folder, "app"), new CreateCertificateSettings { ApplicationUri = "urn:test:app", CommonName = "Test app", SubjectName = "CN=Test app", DomainNames = new[] { "localhost" } });
                    byte[] request = CertificateFactory.CreateRequest(own, new CreateRequestSettings { ApplicationUri = "urn:test:app", SubjectName = "CN=Test app", DomainNames = new[] { "localhost" } });
                    NodeId requestId = directory.StartSigningRequest(applicationId, null, null, request);
                    ICertificate issued = directory.FinishRequest(applicationId, requestId, 1000, out byte[] privateKey, out ICertificate[] issuers);

                    Assert.NotNull(issued);
                    Assert.Equal(gds.Authority.SubjectName, issued.IssuerName);
                    Assert.Equal("urn:test:app", issued.ApplicationUri);
                    Assert.Contains(issuers, i => i.Thumbprint == gds.Authority.Thumbprint);
                }
            }
            finally
            {
                session.Disconnect();
                gds.Stop();
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }
    }
}
