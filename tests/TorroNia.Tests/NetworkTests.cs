/*
 * Drives the NetWork client against a loopback TcpListener that plays the server, and checks
 * framing, dispatch and connection events. TestNet maps opcode 5 to Ping and records each
 * lifecycle callback as a string, so tests poll those lists through Pump, which calls Update
 * between short sleeps. Frame and ReadExactly build and read the wire format the client is
 * expected to use: a 4-byte body length, a 2-byte opcode, then the protobuf body. Each test starts
 * the client before accepting on the listener and stops both at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ProtoBuf;
using TorroNia;
using UnityEngine;
using Xunit;

namespace TorroNia.Tests
{
    /// <summary>
    /// Two-field protobuf message used as the body of opcode 5 in both directions.
    /// </summary>
    [ProtoContract]
    public class Ping { [ProtoMember(1)] public int seq; [ProtoMember(2)] public string text; }

    public class TestNet : NetWork
    {
        public readonly List<string> events = new List<string>();
        public readonly List<object> received = new List<object>();
        /// <summary>
        /// Binds opcode 5 to Ping by its full type name; the main test sees decoded messages in
        /// received only after Update calls.
        /// </summary>
        protected override void InitialProtocol() => RegisterMsg(5, typeof(Ping).FullName, o => received.Add(o));
        /// <summary>
        /// Only the connect hook chains to the base, so the base's own connect handling still runs
        /// after recording.
        /// </summary>
        protected override void OnConnected(object src, EventArgs arg) { events.Add("connected"); base.OnConnected(src, arg); }
        protected override void OnConnectFailed(object src, EventArgs arg) => events.Add("failed");
        protected override void OnDisconnected(object src, EventArgs arg) => events.Add("dropped");
    }

    public class NetworkTests : WorldTest
    {
        /// <summary>
        /// Builds one wire frame in host byte order, as BitConverter gives it: body length as
        /// int32, opcode as uint16, then the body; a 3-byte body yields 4 + 2 + 3 = 9 bytes.
        /// </summary>
        static byte[] Frame(ushort op, byte[] body)
        {
            var ms = new MemoryStream();
            ms.Write(BitConverter.GetBytes(body.Length));
            ms.Write(BitConverter.GetBytes(op));
            ms.Write(body);
            return ms.ToArray();
        }

        /// <summary>
        /// Loops because a single NetworkStream.Read may return fewer bytes than asked for.
        /// </summary>
        static byte[] ReadExactly(NetworkStream s, int n)
        {
            var b = new byte[n];
            int got = 0;
            while (got < n) got += s.Read(b, got, n - got);
            return b;
        }

        /// <summary>
        /// Calls Update and sleeps 10 ms up to 300 times, about three seconds, and stops early once
        /// done holds; it returns done's final value so a timeout fails the caller's assert.
        /// </summary>
        static bool Pump(NetWork net, Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++) { net.Update(); System.Threading.Thread.Sleep(10); }
            return done();
        }

        [Fact]
        public void N1_N2_Connect_SendTyped_ReceiveDispatched()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var net = new TestNet();
            // Accepting after StartNetWork works because the listener queues the pending
            // connection.
            net.StartNetWork("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            using var client = server.AcceptTcpClient();
            var stream = client.GetStream();
            Assert.True(Pump(net, () => net.events.Contains("connected")));
            Assert.True(net.IsWorking);

            net.SendRPC<Ping>(5, new Ping { seq = 3, text = "hi" });
            // The header is 6 bytes: length at offset 0, opcode at offset 4.
            byte[] head = ReadExactly(stream, 6);
            int len = BitConverter.ToInt32(head, 0);
            Assert.Equal(5, BitConverter.ToUInt16(head, 4));
            var sent = Serializer.Deserialize<Ping>(new MemoryStream(ReadExactly(stream, len)));
            Assert.Equal("hi", sent.text);

            var body = new MemoryStream();
            Serializer.Serialize(body, new Ping { seq = 9, text = "back" });
            // Seven frames for the registered opcode, then one for the unregistered opcode 77 with
            // an empty body.
            for (int i = 0; i < 7; i++) stream.Write(Frame(5, body.ToArray()));
            stream.Write(Frame(77, new byte[0]));
            // Waits up to about a second for the opcode 77 warning, which is expected to appear
            // without any Update call, so all eight frames have been read before dispatch starts.
            for (int i = 0; i < 100 && logs.Find(l => l.text.StartsWith("unknown protocol type:77")).text == null; i++) System.Threading.Thread.Sleep(10);
            // The test expects each Update to dispatch at most five queued messages: seven pending
            // give 5 after this call and 7 after the next.
            net.Update();
            Assert.Equal(5, net.received.Count);
            Assert.Equal(9, ((Ping)net.received[0]).seq);
            net.Update();
            Assert.Equal(7, net.received.Count);
            Assert.Contains(logs, l => l.type == LogType.Warning && l.text == "unknown protocol type:77");

            // Sends only a length header equal to BUFFER_LENGTH; the client is expected to reject
            // the frame and disconnect.
            stream.Write(BitConverter.GetBytes(NetDefine.BUFFER_LENGTH));
            Assert.True(Pump(net, () => net.events.Contains("dropped")));
            net.StopNetWork();
            server.Stop();
        }

        [Fact]
        public void N1_ConnectFailure_SendWhileNotWorking_AndRemoteClose()
        {
            // Binding to port 0 picks a free port; stopping the listener again leaves nothing
            // there, so the connect below fails.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var net = new TestNet();
            net.StartNetWork("127.0.0.1", port);
            Assert.True(Pump(net, () => net.events.Contains("failed")));
            Assert.False(net.IsWorking);
            // Sending while not working is expected to raise the disconnect callback.
            net.SendRPC(1);
            Assert.True(Pump(net, () => net.events.Contains("dropped")));
            net.StopNetWork();

            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var early = new TestNet();
            early.StartNetWork("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            using var client = server.AcceptTcpClient();
            // Reads the private connector by reflection to wait until the socket is connected but
            // before Update has reported it.
            var connector = (Connector)typeof(NetWork).GetField("m_Connector", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(early);
            for (int i = 0; i < 500 && connector.NetState != eNetState.NS_ConnectSuccessed; i++) System.Threading.Thread.Sleep(5);
            // Sending at this point is expected to drop the link, and the connected event does not
            // reach the events list.
            early.SendRPC(1);
            Assert.True(Pump(early, () => early.events.Contains("dropped")));
            Assert.DoesNotContain("connected", early.events);
            early.StopNetWork();

            var closed = new TestNet();
            closed.StartNetWork("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            var remote = server.AcceptTcpClient();
            Assert.True(Pump(closed, () => closed.events.Contains("connected")));
            // A close from the server side is expected to surface as a drop during later Updates.
            remote.Close();
            Assert.True(Pump(closed, () => closed.events.Contains("dropped")));
            server.Stop();
        }

        [Fact]
        public void N2_GameServerOpcodeFrame()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var gs = Connection_GS.Instance;
            gs.StartNetWork("127.0.0.1", ((IPEndPoint)server.LocalEndpoint).Port);
            using var client = server.AcceptTcpClient();
            Assert.True(Pump(gs, () => gs.IsWorking));
            gs.SendRPC(GSOpCode.Login);
            // Login with no body is expected to encode as a zero length followed by opcode 1 in
            // little-endian order.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 1, 0 }, ReadExactly(client.GetStream(), 6));
            gs.StopNetWork();
            server.Stop();
        }
    }
}
