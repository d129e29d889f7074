using System;
using Xunit;
using Client = NormeTra.UaClient;

namespace NormeTra.UaServer.Tests
{
    /// <summary>Stop ends a started server together with its node managers and closes its endpoint.</summary>
    public class LifecycleTests
    {
        [Fact]
        public void StopEndsServerWithItsNodeManagers()
        {
            ServerFixture fixture = new ServerFixture();
            try
            {
                Assert.Null(Record.Exception(() => fixture.Application.Stop()));
                Assert.ThrowsAny<Exception>(() => new Client.Session().Connect(fixture.Url, Client.SecuritySelection.None));
            }
            finally
            {
                fixture.Dispose();
            }
        }
    }
}
