/*
 * Tests of the OPC UA server service running in the test process on the driver, with the
 * OneChannel.S7A configuration loaded. ServiceFixture, shared by the "Service" collection,
 * prepares a work folder and clears the pki folder. It opens a copy of the configuration in the
 * driver, writes the server settings with a free port, starts the service through OnDebug and
 * waits until DB10's nodes are added. Tests reach the server through client sessions on the
 * loopback endpoint, through requests posted to the server thread's queue, and through direct
 * lookups in the node manager, and they change the driver through CS7ADrvServer.Instance. All
 * tests share one running service, so a test that adds objects or changes a setting removes or
 * resets them and reloads. Dispose stops the service and asserts that the thread ended and the
 * stop was logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Threading;
using GalvaVan.GALSAREX;
using ICSDrvInterfaceLib;
using LANTAVIA.Background;
using NormeTra.UaBase;
using ServerService;
using Xunit;

namespace S7AOPCUAServer.Tests
{
    /// <summary>
    /// Starts the S7A OPC UA Server service once for the collection (OnStart as mono-service calls
    /// it) on the driver stand-in with OneChannel.S7A, and stops it (OnStop) at the end; the stop
    /// is checked there.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// A folder unique to each run; it is static so that client certificates and the GDS folder
        /// can be placed in it from the test class.
        /// </summary>
        public static readonly string WorkDir = Path.Combine(Path.GetTempPath(), "S7AOPCUAServerTests_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> messages = new List<string>();

        public ServiceFixture()
        {
            // S7A_DRV_DIR is pointed at a Driver folder under WorkDir before the driver
            // configuration is opened.
            Environment.SetEnvironmentVariable("S7A_DRV_DIR", Path.Combine(WorkDir, "Driver"));
            Directory.CreateDirectory(WorkDir);
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // Deleting pki means the service starts without an own certificate, which a test later
            // expects to find created as a single .der file.
            if (Directory.Exists("pki")) Directory.Delete("pki", true);

            string config = Path.Combine(WorkDir, "OneChannel.S7A");
            // The driver opens a copy in WorkDir; WorkDir is deleted in Dispose.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OneChannel.S7A"), config);
            Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.OpenConfiguration(config));

            Port = FreePort();
            string settings = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "S7AOPCUAServer.Config.xml"));
            // Same port replacement as in the GUI tests: "localhost:48030" becomes localhost with
            // the free port.
            File.WriteAllText(ApplicationInstanceBase.DefaultConfigurationFilePath(), settings.Replace("localhost:48030", "localhost:" + Port));

            Service = new CS7AOPCUAServerService();
            // Subscribed before OnDebug so that the start-up messages are kept for the tests that
            // check them.
            Service.NewLogViewerMessageEvent += (sender, e) => { lock (messages) messages.Add(e.Message); };
            Service.OnDebug();
            // Throws TimeoutException after 30 s if DB10's nodes never appear, so no test runs
            // against a half-built address space.
            WaitFor("Data blockDB10: All nodes added");
        }

        public CS7AOPCUAServerService Service { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// The server of the default application instance, cast to its concrete manager type to
        /// reach namespaces and the node manager.
        /// </summary>
        public CICSServerManager Server
        {
            get { return (CICSServerManager)ApplicationInstance.Default.Server; }
        }

        public string[] Messages
        {
            get { lock (messages) return messages.ToArray(); }
        }

        public string LogFileText
        {
            get
            {
                // All server log files are joined; FileShare.ReadWrite lets files that are still
                // open for writing be read.
                return String.Join(Environment.NewLine, Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"), "S7AOPCUAServer_*.log")
                    .Select(f => { using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return r.ReadToEnd(); }));
            }
        }

        /// <summary>
        /// Waits until a log viewer message contains the text (30 s).
        /// </summary>
        public string WaitFor(string text)
        {
            // Polls every 50 ms and returns the first matching message; the TimeoutException lists
            // every message seen, to show what did arrive.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end)
            {
                string found = Messages.FirstOrDefault(m => m.Contains(text));
                if (found != null) return found;
                Thread.Sleep(50);
            }
            throw new System.TimeoutException("No log message '" + text + "'. Messages:\n" + String.Join("\n", Messages));
        }

        /// <summary>
        /// Sends a request to the server thread and waits for its answer (30 s).
        /// </summary>
        public CBackgroundThreads.CThreadMessage Request(CBackgroundThreads.CThreadMessage.EMessageID id)
        {
            // Wraps the id in a Request message and sends it through the overload below.
            return Request(new CBackgroundThreads.CThreadMessage(CBackgroundThreads.CThreadMessage.EMessageType.Request, id));
        }

        public CBackgroundThreads.CThreadMessage Request(CBackgroundThreads.CThreadMessage message)
        {
            // A fresh response queue per call, so each answer is matched to its own request.
            CBackgroundThreads.CThreadMessageQueue responses = new CBackgroundThreads.CThreadMessageQueue();
            message.MsgSource = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.Foreground;
            message.MsgDest = CBackgroundThreads.CThreadMessage.EMessageSrcDestThread.ServerThread;
            message.ResponseQueue = responses;
            // Posted straight to the service's server thread queue, as the foreground thread would
            // post it.
            Service.backgroundThreads.serverThreadMessageQueue.Add(message);
            DateTime end = DateTime.Now.AddSeconds(30);
            while (responses.Count == 0 && DateTime.Now < end) Thread.Sleep(50);
            return responses.Remove();
        }

        /// <summary>
        /// A client session over the loopback transport (anonymous, or user name and password).
        /// </summary>
        public NormeTra.UaClient.Session Connect(string user = null, string password = null)
        {
            NormeTra.UaClient.Session session = new NormeTra.UaClient.Session();
            // Without a user name the session connects anonymously.
            if (user != null)
            {
                session.UserIdentity = new NormeTra.UaClient.UserIdentity { IdentityType = NormeTra.UaClient.UserIdentityType.UserName, UserName = user, Password = password };
            }
            // No security on the loopback endpoint, so no client certificate is needed.
            session.Connect("opc.tcp://localhost:" + Port, NormeTra.UaClient.SecuritySelection.None);
            return session;
        }

        /// <summary>
        /// Calls a method of S7A-Server from a client session; returns its output arguments.
        /// </summary>
        public List<Variant> Call(string method, params Variant[] inputs)
        {
            // Each call opens and disposes its own session; the object and the method node ids are
            // both in the instance namespace, the method named "S7A-Server." plus its name.
            using (NormeTra.UaClient.Session session = Connect())
            {
                List<StatusCode> inputErrors;
                List<Variant> outputs;
                ushort ns = Server.InstanceNamespaceIndex;
                StatusCode status = session.Call(new NodeId("S7A-Server", ns), new NodeId("S7A-Server." + method, ns), inputs, out inputErrors, out outputs);
                // A bad call status fails the test at once, with the method name in the message.
                Assert.True(status.IsGood(), method + ": " + status);
                return outputs;
            }
        }

        public Node Find(string identifier)
        {
            // Looks the node up in the server's memory without a client; the tests use a null
            // result to mean the node does not exist.
            return Server.NodeManager.FindInMemoryNode(new NodeId(identifier, Server.InstanceNamespaceIndex));
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Stop: OnStop ends the server thread and logs the stop.
        /// </summary>
        public void Dispose()
        {
            // The private serverThread is read before OnStop, because backgroundThreads is null
            // afterwards, as asserted below.
            Thread serverThread = (Thread)typeof(CBackgroundThreads).GetField("serverThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Service.backgroundThreads);
            typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Service, null);
            ApplicationInstance.Default.Stop();
            // An IOException while deleting the work folder is ignored, so it does not hide the
            // stop assertions.
            try { Directory.Delete(WorkDir, true); } catch (IOException) { }

            // After OnStop the service must have released its background threads, and the server
            // thread must have ended.
            Assert.Null(Service.backgroundThreads);
            Assert.False(serverThread.IsAlive);
            Assert.Contains("S7A UA Server Thread: State machine exit", Messages);
            Assert.Contains("S7A OPC UA Server stopped!", Messages);
            Assert.Contains("S7A UA Server Thread: Terminated", LogFileText);
        }
    }

    /// <summary>
    /// Every class in the "Service" collection gets the same ServiceFixture instance, so the
    /// service starts once for all of them.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    [Collection("Service")]
    public class ServiceJobsTests
    {
        private readonly ServiceFixture fixture;

        public ServiceJobsTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void OnStartReadsTheConfigStartsTheLoggerAndTheServerThread()
        {
            // The log file must show the logger start and the service start with a version made of
            // digits and dots.
            string log = fixture.LogFileText;
            Assert.Contains("Logger Started", log);
            Assert.Matches("S7A OPC UA Server Service V[0-9.]+ started!", log);
            Assert.Contains("S7A UA Server Thread: Start command received!", fixture.Messages);
        }

        [Fact]
        public void EndpointsAreLoggedAndAMissingCertificateIsCreatedInTheStore()
        {
            // The endpoint message is found by its port; "created!" at its end confirms that the
            // endpoint was made.
            string endpoint = fixture.WaitFor("New Endpoint opc.tcp://localhost:" + fixture.Port);
            Assert.EndsWith("created!", endpoint);
            // pki is relative to the current directory, which the fixture set to the test output
            // folder.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine("pki", "own", "certs"), "*.der"));
        }

        [Fact]
        public void ConnectsToTheDriverWhichHasNoOpcUaLicence()
        {
            Assert.Contains("S7A UA Server Thread: Driver Background Process connected!", fixture.Messages);
            // The configuration carries no OPC UA licence, so the server runs in demo mode;
            // DemoMode is read as true below.
            Assert.Contains("S7A UA Server Thread: No 'OPC UA' license found! Server runs in demo mode!", fixture.Messages);
        }

        [Fact]
        public void AddressSpaceHoldsTheServerObjectItsMethodsFoldersAndTheDriverObjects()
        {
            // The node ids follow "S7A-Server" plus dotted folder, channel, device and data block
            // names.
            ObjectNode server = fixture.Find("S7A-Server") as ObjectNode;
            Assert.NotNull(server);
            Assert.NotNull(fixture.Find("S7A-Server.GetPropertyData") as MethodNode);
            foreach (string folder in new[] { "ConfigurationTotals", "CommunicationTotals", "WriteQueue", "Performance", "LicenseInformation", "Channels" })
            {
                Assert.NotNull(fixture.Find("S7A-Server." + folder));
            }
            Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1") as ObjectNode);
            Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1") as ObjectNode);
            Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.DataBlocks.DB10") as ObjectNode);
            Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.PrimarySettings.DestinationIpAddress") as VariableNode);

            using (NormeTra.UaClient.Session session = fixture.Connect())
            {
                ushort ns = fixture.Server.InstanceNamespaceIndex;
                // Reads the server's namespace array; the instance and type namespace indexes the
                // server reports must be the positions of their URIs in it.
                string[] uris = session.Read(new List<ReadValueId> { new ReadValueId { NodeId = VariableIds.Server_NamespaceArray, AttributeId = Attributes.Value } })[0].Value as string[];
                Assert.Equal(ns, Array.IndexOf(uris, GalvaVan.GALSAREX.Namespaces.S7AInstances));
                Assert.Equal(fixture.Server.TypeNamespaceIndex, Array.IndexOf(uris, GalvaVan.GALSAREX.Namespaces.S7ATypes));
                // Five server folders plus ConfigurationTotals, CommunicationTotals and
                // Performance under CH1 and under PLC1, 11 folders in all, and each must have a
                // variable among its browsed children.
                foreach (string folder in new[] { "ConfigurationTotals", "CommunicationTotals", "WriteQueue", "Performance", "LicenseInformation" }
                    .Concat(new[] { "Channels.CH1.", "Channels.CH1.Devices.PLC1." }.SelectMany(o => new[] { "ConfigurationTotals", "CommunicationTotals", "Performance" }.Select(f => o + f))))
                {
                    Assert.Contains(session.Browse(new NodeId("S7A-Server." + folder, ns)), r => r.NodeClass == NodeClass.Variable);
                }

                List<DataValue> values = new List<DataValue>();
                // A subscription with a 100 ms publishing interval.
                NormeTra.UaClient.Subscription subscription = session.CreateSubscription(100);
                subscription.DataChanged += (sender, e) => { lock (values) values.Add(e.Value); };
                Assert.True(subscription.CreateMonitoredItems(new[] { new NormeTra.UaClient.MonitoredItem(new NodeId("S7A-Server.LicenseInformation.DemoMode", ns)) })[0].IsGood());
                DateTime end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end && !values.ToArray().Any(v => true.Equals(v.Value))) Thread.Sleep(50);
                Assert.Contains(values.ToArray(), v => v.StatusCode.IsGood() && true.Equals(v.Value));
            }
        }

        [Fact]
        public void FlatSymbolHasItsValueAndAddressSettings()
        {
            VariableNode value = fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Level.Value") as VariableNode;
            Assert.NotNull(value);
            // The Value node carries the driver's address information as its UserData.
            Assert.IsType<CS7ADrvProcessDataAddressInfo>(value.UserData);
            Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Level.AddressSettings"));
        }

        /// <summary>
        /// Node id prefix of the symbols of DB20 in the second channel's TIA1 device.
        /// </summary>
        private const string TiaSymbols = "S7A-Server.Channels.CH2.Devices.TIA1.DataBlocks.DB20.Symbols.";

        [Fact]
        public void TiaDataBlockSymbolsAreBranchFoldersHoldingLeafVariables()
        {
            // Waits for a TIA node, because the fixture only waited for DB10's nodes.
            Assert.NotNull(WaitForNode(TiaSymbols + "Motor.Axis.Axis[1].Pos.Value"));
            Assert.IsType<ObjectNode>(fixture.Find(TiaSymbols + "Motor"));
            Assert.IsType<ObjectNode>(fixture.Find(TiaSymbols + "Motor.Axis"));
            // Motor and Motor.Axis are folders; Speed's Value node holds the address
            // "TIA1:DB20,2".
            VariableNode speed = fixture.Find(TiaSymbols + "Motor.Speed.Value") as VariableNode;
            Assert.NotNull(speed);
            CS7ADrvProcessDataAddressInfo address = Assert.IsType<CS7ADrvProcessDataAddressInfo>(speed.UserData);
            Assert.Equal("TIA1:DB20,2", address.SymbolInfo.FullAddress);
        }

        [Fact]
        public void ReloadTiaBranchAddsANewLeafOfTheBranchAndDropsARemovedOne()
        {
            Assert.NotNull(WaitForNode(TiaSymbols + "Motor.Axis.Axis[1].Pos.Value"));
            // a leaf of a struct and one of an array element, whose branch node id names the array twice
            var added = new Dictionary<string, string> { { "Motor.Torque", "Motor.Torque" }, { "Motor.Axis[1].Ref", "Motor.Axis.Axis[1].Ref" } };
            var handles = new List<int>();
            foreach (string symbol in added.Keys)
            {
                int handle;
                // Each symbol is added under the TIA1 device; FindHandle searches the driver's
                // tree by type and name.
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.AddObject(FindHandle(EDrvObjType.Device, "TIA1"), EDrvObjType.Symbol, "", -1, 0, out handle));
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.SetPropertyValue(handle, "Name", symbol));
                // handles.Count is still the index before Add, so the first symbol gets
                // "TIA1:DB20,6" and the second "TIA1:DB20,8".
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.SetPropertyValue(handle, "FullAddress", "TIA1:DB20," + (6 + 2 * handles.Count)));
                handles.Add(handle);
                // Without a reload the new symbols have no nodes yet.
                Assert.Null(fixture.Find(TiaSymbols + added[symbol]));
            }

            // Only the two branches are reloaded, Motor for Torque and Motor.Axis.Axis[1] for Ref,
            // and both new Value nodes appear.
            ReloadTiaBranch(TiaSymbols + "Motor");
            ReloadTiaBranch(TiaSymbols + "Motor.Axis.Axis[1]");
            Assert.All(added.Values, node => Assert.NotNull(fixture.Find(TiaSymbols + node + ".Value")));

            // After the symbols are removed and the same branches reloaded, their nodes are gone
            // and the symbols that were there before remain.
            handles.ForEach(handle => Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.RemoveObject(handle)));
            ReloadTiaBranch(TiaSymbols + "Motor");
            ReloadTiaBranch(TiaSymbols + "Motor.Axis.Axis[1]");
            Assert.All(added.Values, node => Assert.Null(fixture.Find(TiaSymbols + node)));
            Assert.NotNull(fixture.Find(TiaSymbols + "Motor.Speed.Value"));
            Assert.NotNull(fixture.Find(TiaSymbols + "Motor.Axis.Axis[1].Pos.Value"));
        }

        private void ReloadTiaBranch(string branch)
        {
            // The branch node id is used both as the parent and as the symbol of the reload
            // request.
            NodeId node = new NodeId(branch, fixture.Server.InstanceNamespaceIndex);
            Assert.NotNull(fixture.Request(new CBackgroundThreads.CServerThreadMessageSymbolReload(CBackgroundThreads.CThreadMessage.EMessageType.Request,
                CBackgroundThreads.CThreadMessage.EMessageID.reloadTiaBranch) { ParentNodeId = node, SymbolNodeId = node }));
        }

        private Node WaitForNode(string identifier)
        {
            // Polls every 50 ms for up to 30 s and returns the node, or null if it never appeared.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (fixture.Find(identifier) == null && DateTime.Now < end) Thread.Sleep(50);
            return fixture.Find(identifier);
        }

        [Fact]
        public void AChannelAddedAtTheDriverAppearsAfterTheReloadRequest()
        {
            int channel;
            // Adds a channel at the driver's root, owner handle 0; its name is read back and not
            // chosen by the test.
            Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.AddObject(0, EDrvObjType.Channel, "1", -1, 0, out channel));
            try
            {
                object name;
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.GetPropertyValue(channel, "Name", out name));
                // A full server reload must answer ERR_OK and add the new channel while keeping
                // the existing symbols.
                CBackgroundThreads.CThreadMessage answer = fixture.Request(CBackgroundThreads.CThreadMessage.EMessageID.serverReload);
                Assert.NotNull(answer);
                Assert.Equal(LANTAVIA.Logger.EBackgroundErrorCodes.ERR_OK, answer.BG_ErrorCode);
                Assert.NotNull(fixture.Find("S7A-Server.Channels." + name));
                Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Level.Value"));
            }
            finally
            {
                // The channel is removed and the server reloaded again, whatever the assertions
                // found.
                CS7ADrvServer.Instance.RemoveObject(channel);
                fixture.Request(CBackgroundThreads.CThreadMessage.EMessageID.serverReload);
            }
        }

        [Fact]
        public void ASymbolChangedAtTheDriverIsReloadedThroughThePropertyChangeNotification()
        {
            int plc1 = FindHandle(EDrvObjType.Device, "PLC1");
            int symbol;
            Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.AddObject(plc1, EDrvObjType.Symbol, "", -1, 0, out symbol));
            try
            {
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.SetPropertyValue(symbol, "Name", "Speed"));
                // No reload request is sent: the Speed node must appear only through the driver's
                // property change notification.
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.SetPropertyValue(symbol, "FullAddress", "PLC1:DB10,6"));
                DateTime end = DateTime.Now.AddSeconds(30);
                while (fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Speed.Value") == null && DateTime.Now < end) Thread.Sleep(50);
                Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Speed.Value"));
            }
            finally
            {
                // the driver's notification reloads the symbols again; wait for it to end
                CS7ADrvServer.Instance.RemoveObject(symbol);
                // Waits up to 30 s until Speed is gone, so the next test starts on the original
                // symbol tree.
                DateTime end = DateTime.Now.AddSeconds(30);
                while (fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Speed") != null && DateTime.Now < end) Thread.Sleep(50);
            }
        }

        [Fact]
        public void ValueNodesOnly_HidesTheAddressSettingsOfSymbols()
        {
            // A static setting of the service; it only takes effect with the reload that follows.
            CS7AOPCUAServerService.IDO_App_GP.ValueNodesOnly = true;
            try
            {
                Assert.Equal(LANTAVIA.Logger.EBackgroundErrorCodes.ERR_OK, fixture.Request(CBackgroundThreads.CThreadMessage.EMessageID.serverReload).BG_ErrorCode);
                Assert.NotNull(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Level.Value"));
                Assert.Null(fixture.Find("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Level.AddressSettings"));
            }
            finally
            {
                // Reset and reloaded in finally, so the other tests see the address settings
                // again.
                CS7AOPCUAServerService.IDO_App_GP.ValueNodesOnly = false;
                fixture.Request(CBackgroundThreads.CThreadMessage.EMessageID.serverReload);
            }
        }

        [Fact]
        public void AMonitoredSymbolValueFollowsTheDriversMemory()
        {
            using (NormeTra.UaClient.Session session = fixture.Connect())
            {
                List<DataValue> values = new List<DataValue>();
                NormeTra.UaClient.Subscription subscription = session.CreateSubscription(100);
                subscription.DataChanged += (sender, e) => { lock (values) values.Add(e.Value); };
                NormeTra.UaClient.MonitoredItem item = new NormeTra.UaClient.MonitoredItem(new NodeId("S7A-Server.Channels.CH1.Devices.PLC1.Symbols.Level.Value", fixture.Server.InstanceNamespaceIndex));
                Assert.True(subscription.CreateMonitoredItems(new[] { item })[0].IsGood());

                // Writes 77 into DB10's memory at 4, where the Level symbol's value is expected to
                // change to 77.
                CS7ADrvServer.Instance.SetMemoryValue(FindHandle(EDrvObjType.DataBlock, "DB10"), 4, 77);
                DateTime end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end && !values.ToArray().Any(v => v.StatusCode.IsGood() && Convert.ToDouble(v.Value) == 77)) Thread.Sleep(50);
                Assert.Contains(values.ToArray(), v => v.StatusCode.IsGood() && Convert.ToDouble(v.Value) == 77);

                // a second item on the same symbol gets the value known now as its first value
                List<DataValue> second = new List<DataValue>();
                NormeTra.UaClient.Subscription other = session.CreateSubscription(100);
                other.DataChanged += (sender, e) => { lock (second) second.Add(e.Value); };
                Assert.True(other.CreateMonitoredItems(new[] { new NormeTra.UaClient.MonitoredItem(item.NodeId) })[0].IsGood());
                end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end && second.Count == 0) Thread.Sleep(50);
                Assert.Contains(second.ToArray(), v => v.StatusCode.IsGood() && Convert.ToDouble(v.Value) == 77);
            }
        }

        [Fact]
        public void AMonitoredDriverPropertyFollowsTheDriver()
        {
            using (NormeTra.UaClient.Session session = fixture.Connect())
            {
                List<DataValue> values = new List<DataValue>();
                NormeTra.UaClient.Subscription subscription = session.CreateSubscription(100);
                subscription.DataChanged += (sender, e) => { lock (values) values.Add(e.Value); };
                NormeTra.UaClient.MonitoredItem item = new NormeTra.UaClient.MonitoredItem(new NodeId("S7A-Server.Channels.CH1.Devices.PLC1.Description", fixture.Server.InstanceNamespaceIndex));
                Assert.True(subscription.CreateMonitoredItems(new[] { item })[0].IsGood());

                // A changed Description property at the driver must reach the monitored item as
                // "Tank farm".
                Assert.Equal(CS7ADrvServer.S_OK, CS7ADrvServer.Instance.SetPropertyValue(FindHandle(EDrvObjType.Device, "PLC1"), "Description", "Tank farm"));
                DateTime end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end && !values.ToArray().Any(v => "Tank farm".Equals(v.Value))) Thread.Sleep(50);
                Assert.Contains(values.ToArray(), v => v.StatusCode.IsGood() && "Tank farm".Equals(v.Value));
            }
        }

        [Fact]
        public void SessionsAreLoggedAndAUserNameLoginNeedsTheConfiguredPassword()
        {
            // Logs in with the user name and password constants of COPCUASrv and must be
            // connected.
            using (NormeTra.UaClient.Session session = fixture.Connect(OPCUAClassLibrary.COPCUASrv.OPC_UA_LU, OPCUAClassLibrary.COPCUASrv.OPC_UA_LP))
            {
                Assert.Equal(NormeTra.UaClient.ServerConnectionStatus.Connected, session.ConnectionStatus);
            }
            // The session's activation with that identity and its close are both logged.
            fixture.WaitFor("with identity " + OPCUAClassLibrary.COPCUASrv.OPC_UA_LU + " activated!");
            fixture.WaitFor("closed!");

            // A wrong password is refused with BadUserAccessDenied.
            StatusException error = Assert.Throws<StatusException>(() => fixture.Connect(OPCUAClassLibrary.COPCUASrv.OPC_UA_LU, "wrong"));
            Assert.Equal((uint)StatusCodes.BadUserAccessDenied, (uint)error.StatusCode);
        }

        [Fact]
        public void LogViewerMessagesReachAClientEventItemAndTheLastHundredAreKept()
        {
            // The select clauses pick the Time, Message and MessageType fields by browse name in
            // the type namespace, in that order, so the fields arrive at indexes 0, 1 and 2.
            ushort ns = fixture.Server.TypeNamespaceIndex;
            EventFilter filter = new EventFilter();
            foreach (string field in new[] { "Time", "Message", "MessageType" })
            {
                filter.SelectClauses.Add(new SimpleAttributeOperand { TypeDefinitionId = new NodeId(1003, ns), BrowsePath = new QualifiedNameCollection { new QualifiedName(field, ns) }, AttributeId = Attributes.Value });
            }
            List<VariantCollection> events = new List<VariantCollection>();
            using (NormeTra.UaClient.Session session = fixture.Connect())
            {
                NormeTra.UaClient.Subscription subscription = session.CreateSubscription(100);
                subscription.EventReceived += (sender, e) => { lock (events) events.Add(e.EventFields); };
                // Events are taken from the S7A-Server object; QueueSize 1000 keeps all 120 events
                // of one burst.
                NormeTra.UaClient.MonitoredItem item = new NormeTra.UaClient.MonitoredItem(new NodeId("S7A-Server", fixture.Server.InstanceNamespaceIndex)) { AttributeId = Attributes.EventNotifier, Filter = filter, QueueSize = 1000 };
                Assert.True(subscription.CreateMonitoredItems(new[] { item })[0].IsGood());

                // 120 messages, more than the 100 the buffer keeps.
                for (int i = 0; i < 120; i++)
                {
                    fixture.Service.Write2LogViewer(ELOG_ENTRY_TYPES.warning, "log message " + i);
                }
                DateTime end = DateTime.Now.AddSeconds(10);
                while (DateTime.Now < end && !events.ToArray().Any(f => "log message 119".Equals(f[1].Value))) Thread.Sleep(50);
            }
            // Single requires that message 119 arrived exactly once.
            VariantCollection last = events.ToArray().Single(f => "log message 119".Equals(f[1].Value));
            Assert.IsType<DateTime>(last[0].Value);
            Assert.Equal((ushort)ELOG_ENTRY_TYPES.warning, last[2].Value);

            List<LANTAVIA.LogMessageBuffer.CLogMessageBufferElement> kept = fixture.Service.backgroundThreads.GetAllLogViewerMessages();
            // The buffer keeps 100 messages however many are written; after 120 writes the last
            // one kept is message 119 with its type and event.
            Assert.Equal(100, kept.Count);
            Assert.Equal("log message 119", kept.Last().MtcServerMessage);
            Assert.Equal((ushort)ELOG_ENTRY_TYPES.warning, kept.Last().MtcServerMessageType);
            Assert.NotNull(kept.Last().LogEvent);
        }

        [Fact]
        public void PropertyDataIsReadAndWrittenAndABadValueAnswersItsErrorStatus()
        {
            // Outputs: index 0 holds the values in the order of the requested names, index 2 the
            // status, where 0 means success.
            List<Variant> read = fixture.Call("GetPropertyData", new Variant((int)OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpApplication), new Variant(new[] { "Port", "EndpointUrl" }));
            IcsDrvPropValueDataType[] values = (IcsDrvPropValueDataType[])read[0].Value;
            Assert.Equal((ushort)fixture.Port, Convert.ToUInt16(values[0].Value.Value));
            Assert.Equal("opc.tcp://localhost:" + fixture.Port, values[1].Value.Value);
            Assert.Equal(0u, read[2].ToUInt32());

            // Each written property gets its own status: the product name is accepted, while the
            // text "no port" is refused for Port.
            List<Variant> written = fixture.Call("SetPropertyData", new Variant((int)OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpApplication), new Variant(new[] { "ProductName", "Port" }),
                new Variant(new[] { new ExtensionObject(new IcsDrvPropValueDataType { Value = new Variant("S7A test product") }), new ExtensionObject(new IcsDrvPropValueDataType { Value = new Variant("no port") }) }));
            Assert.Equal(new[] { (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultSuccess, (uint)OPCUAClassLibrary.CPropValue.EMethodStatus.ibEResultFailure }, (uint[])written[0].Value);

            // SaveConfiguration writes the accepted product name into the settings file.
            List<Variant> saved = fixture.Call("SaveConfiguration", new Variant((int)OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpApplication));
            Assert.Equal(0u, saved[0].ToUInt32());
            Assert.Contains("<ProductName>S7A test product</ProductName>", File.ReadAllText(ApplicationInstanceBase.DefaultConfigurationFilePath()));
        }

        [Fact]
        public void TheCurrentCertificateIsTheOneInTheOwnStore()
        {
            List<Variant> outputs = fixture.Call("GetCurrentCertificate");
            Assert.Equal(0u, outputs[0].ToUInt32());
            // The own store holds exactly one .der file, and its bytes must equal the certificate
            // returned at output index 2.
            byte[] stored = File.ReadAllBytes(Directory.GetFiles(Path.Combine("pki", "own", "certs"), "*.der").Single());
            Assert.Equal(stored, ((IEnumerable<byte>)outputs[2].Value).ToArray());
        }

        [Fact]
        public void AnUntrustedClientCertificateIsNotTrustedByItsS7APowerToolName()
        {
            // Two self-signed client certificates, one named as the S7A Power Tool and one with
            // another name.
            ICertificate tool = ClientCertificate("S7APowerTool@" + Dns.GetHostName());
            ICertificate other = ClientCertificate("OtherTool@" + Dns.GetHostName());
            foreach (ICertificate certificate in new[] { tool, other })
            {
                // the certificate is checked when the session is created on a secured endpoint
                using (NormeTra.UaClient.Session session = new NormeTra.UaClient.Session(ClientApplication(certificate)) { Certificate = certificate })
                {
                    // A refused connection is expected, so its StatusException is ignored; only
                    // the store contents are checked.
                    try { session.Connect("opc.tcp://localhost:" + fixture.Port, NormeTra.UaClient.SecuritySelection.BestAvailable); }
                    catch (StatusException) { }
                }
            }
            // a self-signed certificate that no trusted store holds fails the trust check, whatever its name
            Assert.Null(ApplicationInstance.Default.TrustedStore.Find(tool.Thumbprint));
            // The power tool certificate is logged as rejected; both certificates end up in the
            // rejected store and neither in the trusted store.
            Assert.Contains("S7A Power Tool Certificate rejected!", fixture.Messages);
            Assert.NotNull(ApplicationInstance.Default.RejectedStore.Find(tool.Thumbprint));
            Assert.Null(ApplicationInstance.Default.TrustedStore.Find(other.Thumbprint));
            Assert.NotNull(ApplicationInstance.Default.RejectedStore.Find(other.Thumbprint));
        }

        private static ApplicationInstanceBase ClientApplication(ICertificate certificate)
        {
            ApplicationInstanceBase application = new ApplicationInstanceBase();
            // The client application takes its URI and name from the certificate, so they match
            // what the server checks.
            application.ApplicationSettings.ApplicationUri = certificate.ApplicationUri;
            application.ApplicationSettings.ApplicationName = certificate.CommonName;
            return application;
        }

        private static ICertificate ClientCertificate(string commonName)
        {
            // The application URI uses the part of the name before '@': "S7APowerTool@host" gives
            // "urn:host:S7APowerTool".
            return CertificateFactory.Create(ApplicationInstance.Default.SecurityProvider, Path.Combine(ServiceFixture.WorkDir, "client"), new CreateCertificateSettings
            {
                ApplicationUri = "urn:" + Dns.GetHostName() + ":" + commonName.Split('@')[0],
                CommonName = commonName,
                DomainNames = new[] { Dns.GetHostName(), "localhost" }
            });
        }

        [Fact]
        public void TestEndpointConnectsToTheServerAndAnswersAnErrorWhereNothingListens()
        {
            string policy = "http://opcfoundation.org/UA/SecurityPolicy#None";
            // A status of 0 at output 0 means the test connection to the server's own endpoint
            // succeeded; output 1 carries the error text shown on failure.
            List<Variant> own = fixture.Call("TestEndpoint", new Variant("opc.tcp://localhost:" + fixture.Port), new Variant(policy), new Variant(""), new Variant(""));
            Assert.True(0u == own[0].ToUInt32(), own[1].ToString());
            // A free port where nothing listens must answer a status other than 0.
            List<Variant> nowhere = fixture.Call("TestEndpoint", new Variant("opc.tcp://localhost:" + FreePortForTest()), new Variant(policy), new Variant(""), new Variant(""));
            Assert.NotEqual(0u, nowhere[0].ToUInt32());

            // the test's connection leaves the server refusing untrusted clients
            ICertificate other = ClientCertificate("UntrustedTool@" + Dns.GetHostName());
            // An untrusted client must still be refused after the test connection, and its
            // certificate must not be trusted.
            using (NormeTra.UaClient.Session session = new NormeTra.UaClient.Session(ClientApplication(other)) { Certificate = other })
            {
                Assert.Throws<StatusException>(() => session.Connect("opc.tcp://localhost:" + fixture.Port, NormeTra.UaClient.SecuritySelection.BestAvailable));
            }
            Assert.Null(ApplicationInstance.Default.TrustedStore.Find(other.Thumbprint));
        }

        [Fact]
        public void TheServerRegistersAtTheGdsNamedInItsSettingsAndGetsItsCertificateSigned()
        {
            // A global discovery server started on a free port, with its files under WorkDir.
            string url = "opc.tcp://localhost:" + FreePortForTest();
            NormeTra.UaGds.GlobalDiscoveryServer gds = NormeTra.UaGds.GlobalDiscoveryServer.Start(url, Path.Combine(ServiceFixture.WorkDir, "Gds"));
            try
            {
                int group = (int)OPCUAClassLibrary.EUAConfigPropertiesGroupId.GrpCertificateAuthority;
                // Sets the certificate authority group's EndpointUrl to the discovery server, the
                // address the following calls use.
                fixture.Call("SetPropertyData", new Variant(group), new Variant(new[] { "EndpointUrl" }),
                    new Variant(new[] { new ExtensionObject(new IcsDrvPropValueDataType { Value = new Variant(url) }) }));
                // Registration, the certificate request and its completion each answer 0 at output
                // 0, with the error text at output 1 on failure.
                List<Variant> registered = fixture.Call("RegisterServerAtGDS", new Variant(true));
                Assert.True(0u == registered[0].ToUInt32(), registered[1].ToString());
                List<Variant> started = fixture.Call("StartCertificateRequestAtGDS");
                Assert.True(0u == started[0].ToUInt32(), started[1].ToString());
                List<Variant> finished = fixture.Call("FinishCertificateRequestAtGDS");
                Assert.True(0u == finished[0].ToUInt32(), finished[1].ToString());
                byte[] current = (byte[])fixture.Call("GetCurrentCertificate")[2].Value;
                // The signed certificate's issuer must be the discovery server's authority.
                Assert.Equal(gds.Authority.SubjectName, new System.Security.Cryptography.X509Certificates.X509Certificate2(current).Issuer);

                using (NormeTra.UaClient.Session session = new NormeTra.UaClient.Session())
                {
                    session.Connect(url, NormeTra.UaClient.SecuritySelection.None);
                    using (NormeTra.UaGds.CertificateDirectoryClient directory = new NormeTra.UaGds.CertificateDirectoryClient(session))
                    {
                        // The discovery server's directory must list the server's application URI.
                        Assert.NotEmpty(directory.FindApplications(ApplicationInstance.Default.ApplicationUri));
                    }
                }
            }
            finally
            {
                // The discovery server is stopped even when an assertion fails.
                gds.Stop();
            }
        }

        [Fact]
        public void AFailedOpcUaStartReturnsTheServerThreadToStopped()
        {
            string settings = ApplicationInstanceBase.DefaultConfigurationFilePath();
            // Moving the settings file away makes the OPC UA start fail.
            File.Move(settings, settings + ".away");
            CS7AOPCUAServerService service = new CS7AOPCUAServerService();
            List<string> messages = new List<string>();
            service.NewLogViewerMessageEvent += (sender, e) => { lock (messages) messages.Add(e.Message); };
            try
            {
                service.OnDebug();
                WaitFor(messages, "S7A UA Server failed to start");
                // a configuration load is accepted only while the server thread is stopped
                service.backgroundThreads.serverThreadMessageQueue.Add(new CBackgroundThreads.CServerThreadMessage(
                    CBackgroundThreads.CThreadMessage.EMessageType.Request, CBackgroundThreads.CThreadMessage.EMessageID.configLoad));
                WaitFor(messages, "S7A UA Server Thread: Loading configuration...");
            }
            finally
            {
                // The settings file is put back and this second service stopped, whatever
                // happened, so the shared fixture keeps working.
                File.Move(settings + ".away", settings);
                typeof(ServiceBase).GetMethod("OnStop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
            }
        }

        private static void WaitFor(List<string> messages, string text)
        {
            // Polls the list under its lock for up to 30 s; on timeout Assert.Contains fails and
            // shows the messages collected.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (DateTime.Now < end)
            {
                lock (messages) if (messages.Any(m => m.Contains(text))) return;
                Thread.Sleep(50);
            }
            lock (messages) Assert.Contains(messages, m => m.Contains(text));
        }

        private static int FreePortForTest()
        {
            // The same free-port search as the fixture's: port 0, read, stopped.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Breadth-first search from the root handle 0 through channels, devices and data blocks,
        /// returning the first handle whose type and name match.
        /// </summary>
        private static int FindHandle(EDrvObjType type, string name)
        {
            int[] handles; string[] names; string[] kinds;
            Queue<int> owners = new Queue<int>(new[] { 0 });
            while (owners.Count > 0)
            {
                int owner = owners.Dequeue();
                foreach (EDrvObjType listType in new[] { EDrvObjType.Channel, EDrvObjType.Device, EDrvObjType.DataBlock })
                {
                    // List types the driver does not answer with S_OK for this owner are skipped.
                    if (CS7ADrvServer.Instance.GetObjectList(owner, listType, out handles, out names, out kinds) != CS7ADrvServer.S_OK) continue;
                    for (int i = 0; i < handles.Length; i++)
                    {
                        if (listType == type && names[i] == name) return handles[i];
                        // Every found object is queued as an owner, so the objects below it are
                        // searched too.
                        owners.Enqueue(handles[i]);
                    }
                }
            }
            // Throws when no channel, device or data block has the name.
            throw new InvalidOperationException(name + " not found");
        }
    }
}
