using System;
using System.IO;
using NormeTra.UaBase;
using Xunit;
using Client = NormeTra.UaClient;

namespace NormeTra.UaServer.Tests
{
    /// <summary>Start from a settings file creates the missing application certificate; Stop ends the server with its node managers.</summary>
    public class LifecycleTests
    {
        [Fact]
        public void StartCreatesCertificateAndStopClosesThePort()
        {
            ServerFixture fixture = new ServerFixture();
            try
            {
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(fixture.Folder, "pki", "own", "certs"), "*.der"));
                Assert.NotNull(fixture.Application.ApplicationCertificate);

                Exception stopped = Record.Exception(() => fixture.Application.Stop());
                Assert.Null(stopped);

                Client.Session session = new Client.Session();
                Assert.ThrowsAny<Exception>(() => session.Connect(fixture.Url, Client.SecuritySelection.None));
            }
            finally
            {
                fixture.Dispose();
            }
        }
    }
}
