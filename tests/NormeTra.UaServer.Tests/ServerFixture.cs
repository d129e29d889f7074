/*
 * Builds an OPC UA test server inside a temporary folder. ServerFixture picks a free loopback
 * port, writes an XML settings file that names that port and per-folder certificate stores, loads
 * the file into an ApplicationInstance and starts a TestServer. Once the root node manager has
 * started, TestServer creates and starts a TestNodeManager. That manager adds a folder holding an
 * Int32 variable and a method that doubles its input and records each call. Dispose stops the
 * server and then deletes the folder, ignoring exceptions from the stop and I/O or access errors
 * from the delete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NormeTra.UaBase;
using NormeTra.UaServer;

namespace NormeTra.UaServer.Tests
{
    /// <summary>A node manager with one writable variable and one method, as an application adds them.</summary>
    public class TestNodeManager : BaseNodeManager, IMethodDispatcher
    {
        /// <summary>
        /// This URI goes to the base constructor. Every node id and browse name created in Startup
        /// uses DefaultNamespaceIndex.
        /// </summary>
        public const string Namespace = "urn:normetra:test";

        public TestNodeManager(ServerManager server) : base(server, Namespace) { }

        /// <summary>
        /// The three ids are assigned only in Startup, so they stay unset until TestServer has
        /// started this manager.
        /// </summary>
        public NodeId FolderId { get; private set; }
        public NodeId VariableId { get; private set; }
        public NodeId MethodId { get; private set; }
        /// <summary>
        /// Each input that DoubleValue receives is appended under a lock on this list, so anyone
        /// reading it should take the same lock.
        /// </summary>
        public List<int> Calls { get; } = new List<int>();

        public override void Startup()
        {
            // Nodes are created only after base.Startup. The folder comes first because its NodeId
            // is the parent of both the variable and the method.
            base.Startup();
            ushort ns = DefaultNamespaceIndex;
            // The folder hangs under the standard Objects folder through an Organizes reference,
            // with the string id "Test".
            FolderId = CreateObject(Server.DefaultRequestContext, new CreateObjectSettings
            {
                ParentNodeId = ObjectIds.ObjectsFolder, ReferenceTypeId = ReferenceTypeIds.Organizes, RequestedNodeId = new NodeId("Test", ns),
                BrowseName = new QualifiedName("Test", ns), TypeDefinitionId = ObjectTypeIds.FolderType
            }).NodeId;
            // The variable Counter starts at 1 and is readable and writable.
            VariableId = CreateVariable(Server.DefaultRequestContext, new CreateVariableSettings
            {
                ParentNodeId = FolderId, ReferenceTypeId = ReferenceTypeIds.HasComponent, RequestedNodeId = new NodeId("Test.Counter", ns),
                BrowseName = new QualifiedName("Counter", ns), DataType = DataTypeIds.Int32, AccessLevel = AccessLevels.CurrentReadOrWrite, Value = new Variant(1)
            }).NodeId;
            // The method takes exactly one Int32 input and returns one Int32 output, which matches
            // what DoubleValue reads and writes.
            MethodId = CreateMethod(Server.DefaultRequestContext, new CreateMethodSettings
            {
                ParentNodeId = FolderId, ReferenceTypeId = ReferenceTypeIds.HasComponent, RequestedNodeId = new NodeId("Test.Double", ns),
                BrowseName = new QualifiedName("Double", ns),
                InputArguments = new[] { new Argument { Name = "Value", DataType = DataTypeIds.Int32 } },
                OutputArguments = new[] { new Argument { Name = "Result", DataType = DataTypeIds.Int32 } }
            }).NodeId;
            // Registers this object as the method's dispatcher, so calls on MethodId go through
            // GetMethodDispatcher.
            SetMethodDispatcher(MethodId, this);
        }

        /// <summary>
        /// Ignores the object and method ids and returns DoubleValue for every call routed here.
        /// </summary>
        public CallMethodEventHandler GetMethodDispatcher(RequestContext context, NodeId objectId, NodeId methodId) => DoubleValue;

        /// <summary>
        /// Reads the first input, records it, and puts twice its value into output slot 0. For
        /// example, input 21 adds 21 to Calls and returns 42 with Good.
        /// </summary>
        private StatusCode DoubleValue(RequestContext context, MethodHandle methodHandle, IList<Variant> inputArguments, List<StatusCode> inputArgumentResults, List<Variant> outputArguments)
        {
            int value = inputArguments[0].ToInt32();
            lock (Calls) Calls.Add(value);
            outputArguments[0] = new Variant(value * 2);
            return StatusCodes.Good;
        }
    }

    /// <summary>A server that adds the test node manager, as the service adds its own.</summary>
    public class TestServer : ServerManager
    {
        public TestNodeManager TestNodes { get; private set; }

        /// <summary>
        /// The test manager exists only after the root node manager has started, so TestNodes is
        /// null before this hook runs.
        /// </summary>
        protected override void OnRootNodeManagerStarted(RootNodeManager nodeManager)
        {
            TestNodes = new TestNodeManager(this);
            TestNodes.Startup();
        }
    }

    /// <summary>Starts one server from a settings file on a free loopback port.</summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// The order matters: the GUID-named folder must exist before the settings are written into
        /// it, the port must be known before the URL is built, and the configuration must be loaded
        /// before Start. Each fixture gets its own folder, so fixtures never share certificate
        /// stores.
        /// </summary>
        public ServerFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "uaserver-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Port = FreePort();
            Url = "opc.tcp://localhost:" + Port;
            SettingsFile = Path.Combine(Folder, "Server.Config.xml");
            WriteSettings(SettingsFile, Folder, Url);

            Application = new ApplicationInstance { AutoCreateCertificate = true };
            Application.LoadConfiguration(SettingsFile);
            Server = new TestServer();
            Application.Start(Server, null, null, false);
        }

        public string Folder { get; }
        public int Port { get; }
        public string Url { get; }
        public string SettingsFile { get; }
        public ApplicationInstance Application { get; }
        public TestServer Server { get; }

        /// <summary>
        /// Binding to port 0 lets the operating system choose a free loopback port. The port is
        /// read back and the listener is released so that the server can bind it.
        /// </summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes the URL as the single base address, enables only the None security policy, and
        /// places the own, trusted, issuer and rejected certificate stores under folder/pki.
        /// Doubled quotes produce literal quotes in the verbatim interpolated string.
        /// </summary>
        public static void WriteSettings(string file, string folder, string url)
        {
            File.WriteAllText(file,
$@"<?xml version=""1.0"" encoding=""utf-8""?>
<ApplicationSettings>
  <ApplicationName>NormeTra Test Server</ApplicationName>
  <ApplicationUri>urn:localhost:NormeTra:TestServer</ApplicationUri>
  <ProductName>NormeTra Test Server</ProductName>
  <BaseAddresses><Url>{url}</Url></BaseAddresses>
  <SecurityProfiles><SecurityProfile ProfileUri=""http://opcfoundation.org/UA/SecurityPolicy#None"" Enabled=""true"" /></SecurityProfiles>
  <ApplicationCertificate StoreType=""Directory"" StorePath=""{Path.Combine(folder, "pki", "own")}"" SubjectName=""CN=NormeTra Test Server"" />
  <TrustedCertificateStore>{Path.Combine(folder, "pki", "trusted")}</TrustedCertificateStore>
  <IssuerCertificateStore>{Path.Combine(folder, "pki", "issuers")}</IssuerCertificateStore>
  <RejectedCertificateStore>{Path.Combine(folder, "pki", "rejected")}</RejectedCertificateStore>
</ApplicationSettings>");
        }

        /// <summary>
        /// The server is stopped before its folder is deleted, and each step has its own try, so a
        /// failed stop does not prevent the delete.
        /// </summary>
        public void Dispose()
        {
            try { Server.Stop(); } catch (Exception) { }
            try { Directory.Delete(Folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
