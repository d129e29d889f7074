using NormeTra.UaBase;
using NormeTra.UaServer.Model;

namespace NormeTra.UaServer
{
    public partial class ServerManager : SessionServerBase, IServerMethods, IServerConfigurationMethods, ITraceObjectMethods
    {
    }
}
