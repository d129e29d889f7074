/*
 * Sends OPC UA service calls (browse, read, write, method call, subscriptions, unactivated
 * sessions) from a client Session to the ServerManager that ServerFixture starts, and checks the
 * status codes and values that come back. Through IClassFixture, xUnit shares one ServerFixture
 * across every test of the class. It still builds a new instance, and so a new connected Session,
 * for each test and disposes it afterwards. The fixture's TestNodes (a folder, a variable and a
 * method) therefore persist between tests. The variable holds whatever the previous test wrote, so
 * each test writes its own number and waits or checks for that one only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NormeTra.UaBase;
using Xunit;
using Client = NormeTra.UaClient;

namespace NormeTra.UaServer.Tests
{
    /// <summary>The jobs of the SDK through a ServerManager started from a settings file and a client over the loopback transport.</summary>
    public class LoopbackTests : IClassFixture<ServerFixture>, IDisposable
    {
        private readonly ServerFixture m_fixture;
        private readonly Client.Session m_session;

        /// <summary>
        /// Runs once per test, so no two tests share a session, though all of them talk to the same
        /// server. SecuritySelection.None connects without message security.
        /// </summary>
        public LoopbackTests(ServerFixture fixture)
        {
            m_fixture = fixture;
            m_session = new Client.Session();
            m_session.Connect(fixture.Url, Client.SecuritySelection.None);
        }

        /// <summary>
        /// Runs after each test and ends the session that test's constructor opened.
        /// </summary>
        public void Dispose() => m_session.Disconnect();

        [Fact]
        public void BrowseObjectsFolderShowsServerAndApplicationFolder()
        {
            List<ReferenceDescription> references = m_session.Browse(ObjectIds.ObjectsFolder);

            // The reference's NodeId is cast to NodeId so it can be compared with the standard
            // ObjectIds.Server. The application folder is matched by its browse name "Test" alone,
            // whatever id it has.
            Assert.Contains(references, r => r.BrowseName.Name == "Server" && (NodeId)r.NodeId == ObjectIds.Server);
            Assert.Contains(references, r => r.BrowseName.Name == "Test");
        }

        [Fact]
        public void BrowseNextAnswersAValidContinuationPointAfterAnInvalidOne()
        {
            // With at most one reference per node, the Objects folder (which holds at least Server
            // and Test) cannot be answered in one go. Results[0] therefore carries a continuation
            // point for the rest.
            BrowseResponse first = (BrowseResponse)m_session.Send(new BrowseRequest
            {
                RequestedMaxReferencesPerNode = 1,
                NodesToBrowse = new BrowseDescriptionCollection { new BrowseDescription { NodeId = ObjectIds.ObjectsFolder, BrowseDirection = BrowseDirection.Forward, ReferenceTypeId = ReferenceTypeIds.HierarchicalReferences, IncludeSubtypes = true, ResultMask = (uint)BrowseResultMask.All } }
            }, null);

            // The first point is made-up bytes and the second is the real one. Results come back
            // in the same order, so index 0 must fail alone while index 1 still returns the
            // references that were held back.
            BrowseNextResponse next = (BrowseNextResponse)m_session.Send(new BrowseNextRequest { ContinuationPoints = new ByteStringCollection { new byte[] { 1, 2, 3 }, first.Results[0].ContinuationPoint } }, null);

            Assert.Equal(StatusCodes.BadContinuationPointInvalid, next.Results[0].StatusCode.Code);
            Assert.True(next.Results[1].StatusCode.IsGood());
            Assert.NotEmpty(next.Results[1].References);
        }

        [Fact]
        public void ReadServerStateAnswersRunning()
        {
            // Read answers one DataValue per ReadValueId, in order, so [0] belongs to the only
            // node asked for.
            DataValue state = m_session.Read(new[] { new ReadValueId { NodeId = VariableIds.Server_ServerStatus_State, AttributeId = Attributes.Value } })[0];

            Assert.True(state.StatusCode.IsGood());
            // Convert.ToInt32 lets the state compare as a number, whatever integer type or enum
            // the value arrives as.
            Assert.Equal((int)ServerState.Running, Convert.ToInt32(state.Value));
        }

        [Fact]
        public void WrittenValueOfCreatedVariableIsReadBack()
        {
            // The same variable is written by the monitored-item tests, so its value is only known
            // right after this test's own write.
            NodeId id = m_fixture.Server.TestNodes.VariableId;

            // Variant(42) carries an Int32. Reading it back as the boxed int 42 shows the server
            // stored the value with that type.
            StatusCode written = m_session.Write(new[] { new WriteValue { NodeId = id, AttributeId = Attributes.Value, Value = new DataValue(new Variant(42)) } })[0];
            DataValue read = m_session.Read(new[] { new ReadValueId { NodeId = id, AttributeId = Attributes.Value } })[0];

            Assert.True(written.IsGood(), written.ToString());
            Assert.Equal(42, read.Value);
        }

        [Fact]
        public void WriteOfWrongTypeIsRejected()
        {
            NodeId id = m_fixture.Server.TestNodes.VariableId;

            StatusCode written = m_session.Write(new[] { new WriteValue { NodeId = id, AttributeId = Attributes.Value, Value = new DataValue(new Variant("text")) } })[0];

            // The variable keeps its data type. A string written to it is refused per item with
            // BadTypeMismatch, and no exception is thrown.
            Assert.Equal(StatusCodes.BadTypeMismatch, written.Code);
        }

        [Fact]
        public void MethodCallReachesItsDispatcher()
        {
            TestNodeManager nodes = m_fixture.Server.TestNodes;

            // The method is called on the folder that holds it, with one input of 21. The
            // dispatcher answers 42, twice the input, as its first output.
            StatusCode result = m_session.Call(nodes.FolderId, nodes.MethodId, new[] { new Variant(21) }, out List<StatusCode> inputErrors, out List<Variant> outputs);

            Assert.True(result.IsGood(), result.ToString());
            Assert.Equal(42, outputs[0].ToInt32());
            // The test node manager records each input it was called with in Calls. The test reads
            // that list while holding a lock on it.
            lock (nodes.Calls) Assert.Contains(21, nodes.Calls);
        }

        [Fact]
        public void MethodCallWithMissingArgumentIsRejected()
        {
            TestNodeManager nodes = m_fixture.Server.TestNodes;

            // With no input at all, the call's overall result is BadArgumentsMissing.
            StatusCode result = m_session.Call(nodes.FolderId, nodes.MethodId, new Variant[0], out List<StatusCode> inputErrors, out List<Variant> outputs);

            Assert.Equal(StatusCodes.BadArgumentsMissing, result.Code);
        }

        [Fact]
        public void DataMonitoredItemReportsChangedValue()
        {
            NodeId id = m_fixture.Server.TestNodes.VariableId;
            Client.Subscription subscription = m_session.CreateSubscription(100);
            ManualResetEvent changed = new ManualResetEvent(false);
            // The handler only reacts to 1234. Other notifications, such as the variable's present
            // value reported when the item starts, must not set the event.
            subscription.DataChanged += (s, e) => { if (Equals(e.Value.Value, 1234)) changed.Set(); };
            List<StatusCode> created = subscription.CreateMonitoredItems(new[] { new Client.MonitoredItem(id) { SamplingInterval = 50 } });

            // The write comes after the item is created, so the new value is a change the item
            // samples, not its first report.
            m_session.Write(new[] { new WriteValue { NodeId = id, AttributeId = Attributes.Value, Value = new DataValue(new Variant(1234)) } });

            Assert.True(created[0].IsGood(), created[0].ToString());
            // Waits up to ten seconds for the notification that carries 1234.
            Assert.True(changed.WaitOne(10000), "no data change arrived");
        }

        [Fact]
        public void DataMonitoredItemReportsChangedValueAfterItsSamplingIntervalIsModified()
        {
            NodeId id = m_fixture.Server.TestNodes.VariableId;
            Client.Subscription subscription = m_session.CreateSubscription(100);
            ManualResetEvent changed = new ManualResetEvent(false);
            subscription.DataChanged += (s, e) => { if (Equals(e.Value.Value, 5678)) changed.Set(); };
            Client.MonitoredItem item = new Client.MonitoredItem(id) { SamplingInterval = 50 };
            subscription.CreateMonitoredItems(new[] { item });
            // Built by hand and sent through Send. It moves the item's sampling from 50 to 250 ms,
            // with a one-entry queue that discards the oldest value. The item's own ClientHandle
            // is passed again, so its notifications still reach the subscription's DataChanged.
            ModifyMonitoredItemsRequest modify = new ModifyMonitoredItemsRequest { SubscriptionId = subscription.SubscriptionId, TimestampsToReturn = TimestampsToReturn.Both };
            modify.ItemsToModify.Add(new MonitoredItemModifyRequest { MonitoredItemId = item.MonitoredItemId, RequestedParameters = new MonitoringParameters { ClientHandle = item.ClientHandle, SamplingInterval = 250, QueueSize = 1, DiscardOldest = true } });

            ModifyMonitoredItemsResponse modified = (ModifyMonitoredItemsResponse)m_session.Send(modify, null);
            m_session.Write(new[] { new WriteValue { NodeId = id, AttributeId = Attributes.Value, Value = new DataValue(new Variant(5678)) } });

            // The modify must succeed for the item, and the item must still report the value
            // written after it.
            Assert.True(modified.Results[0].StatusCode.IsGood(), modified.Results[0].StatusCode.ToString());
            Assert.True(changed.WaitOne(10000), "no data change arrived after the modify");
        }

        [Fact]
        public void MonitoredItemOfASecondSessionAlsoReports()
        {
            NodeId id = m_fixture.Server.TestNodes.VariableId;
            // The first session also monitors the variable, so two sessions watch the same node.
            // The second session's item must still be notified.
            m_session.CreateSubscription(100).CreateMonitoredItems(new[] { new Client.MonitoredItem(id) { SamplingInterval = 50 } });
            Client.Session second = new Client.Session();
            second.Connect(m_fixture.Url, Client.SecuritySelection.None);
            try
            {
                Client.Subscription subscription = second.CreateSubscription(100);
                ManualResetEvent changed = new ManualResetEvent(false);
                subscription.DataChanged += (s, e) => { if (Equals(e.Value.Value, 4321)) changed.Set(); };
                subscription.CreateMonitoredItems(new[] { new Client.MonitoredItem(id) { SamplingInterval = 50 } });

                // The value is written through the second session itself, and only 4321 is
                // awaited.
                second.Write(new[] { new WriteValue { NodeId = id, AttributeId = Attributes.Value, Value = new DataValue(new Variant(4321)) } });

                Assert.True(changed.WaitOne(10000), "no data change arrived in the second session");
            }
            finally
            {
                // In finally, so the extra session is ended even when the wait or an assert fails.
                second.Disconnect();
            }
        }

        [Fact]
        public void UnknownNodeIdAnswersBadNodeIdUnknown()
        {
            // The id uses the test node manager's namespace with a string identifier that no node
            // has. The read answers BadNodeIdUnknown per item.
            DataValue value = m_session.Read(new[] { new ReadValueId { NodeId = new NodeId("NoSuchNode", m_fixture.Server.TestNodes.DefaultNamespaceIndex), AttributeId = Attributes.Value } })[0];

            Assert.Equal(StatusCodes.BadNodeIdUnknown, value.StatusCode.Code);
        }

        [Fact]
        public void RequestWithoutActivatedSessionIsRefused()
        {
            // A bare ClientChannel instead of Session, so CreateSession can be sent without the
            // ActivateSession that Session.Connect would add.
            using (ClientChannel channel = new ClientChannel(m_fixture.Url))
            {
                // The authentication token from this response goes into the read below. That makes
                // the read belong to a session that was created but never activated.
                CreateSessionResponse created = (CreateSessionResponse)channel.Send(new CreateSessionRequest { RequestHeader = new RequestHeader(), EndpointUrl = m_fixture.Url, SessionName = "not activated", RequestedSessionTimeout = 60000 });
                ReadRequest read = new ReadRequest { RequestHeader = new RequestHeader { AuthenticationToken = created.AuthenticationToken } };
                read.NodesToRead.Add(new ReadValueId { NodeId = VariableIds.Server_ServerStatus_State, AttributeId = Attributes.Value });

                // The refusal concerns the whole request, so it surfaces as a StatusException from
                // Send and not as a per-item status.
                StatusException error = Assert.Throws<StatusException>(() => channel.Send(read));

                Assert.Equal(StatusCodes.BadSessionNotActivated, error.StatusCode.Code);
            }
        }

        [Fact]
        public void InternalClientReadsServerStateInProcess()
        {
            ServerManager server = m_fixture.Server;

            // InternalClient reads inside the server process, using the server's
            // DefaultRequestContext, with no channel or session.
            List<DataValue> values = server.InternalClient.Read(server.DefaultRequestContext, TimestampsToReturn.Both, new[] { new ReadValueId { NodeId = VariableIds.Server_ServerStatus_State, AttributeId = Attributes.Value } });

            Assert.Equal((int)ServerState.Running, Convert.ToInt32(values[0].Value));
        }
    }
}
