using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using VelriFen.NetWork;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    public class NetworkTests
    {
        static readonly byte[] Token = Encoding.ASCII.GetBytes("!@#$%^");

        // Records what a workflow broadcasts (the form's side).
        class Rec : IMsgBroadCastor
        {
            public readonly List<CMsg> Msgs = new List<CMsg>();
            public Action<CMsg> OnMsg;
            public void BroadcastMsg(CMsg msg) { lock (Msgs) Msgs.Add(msg); if (OnMsg != null) OnMsg(msg); }
            public void AddMsg(CMsg msg) { BroadcastMsg(msg); }
            public CMsg Find(int code) { lock (Msgs) return Msgs.FirstOrDefault(m => m.msg == code); }
        }

        static ushort FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return (ushort)port;
        }

        static void WaitFor(Func<bool> cond)
        {
            Assert.True(SpinWait.SpinUntil(cond, 5000));
        }

        static GeneralNetBag Bag(byte type, int syncId, byte[] cnt)
        {
            return new GeneralNetBag { MsgType = type, syncId = syncId, Cnt = cnt, CntLen = cnt.Length };
        }

        static byte[] Read(Socket s, int count)
        {
            byte[] buf = new byte[count];
            int got = 0, n;
            while (got < count && (n = s.Receive(buf, got, count - got, SocketFlags.None)) > 0) got += n;
            return buf.Take(got).ToArray();
        }

        [Fact]
        public void ClientAndServerExchangeBagsWithHeartbeatAndSplitBag()
        {
            ushort port = FreePort();
            var svr = new tcpsvr(port, 10);
            svr.resovlver = new BagResover();
            var svrDisp = new CServerBagDispatcher();
            var svrRec = new Rec();
            svrDisp.msgBroadcastor = svrRec;
            svr.recvdata_event += e => { if (e.client.datagram != null) svrDisp.AddMsg(new CMsg(MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS, null, new ProtocalBagsPara { bags = ((List<object>)e.client.datagram).Cast<ProtocalBag>().ToList() })); };
            var progress = new List<int>();
            // The server answers each bag with the same syncId: a heartbeat, then the reply in two pieces.
            svrRec.OnMsg = m =>
            {
                var req = (ProtocalBag)m.wParam;
                byte[] reply = Bag(2, req.syncId, Enumerable.Reverse(req.Cnt).ToArray()).GetBytes();
                svr.send((session)m.lParam, Token.Concat(reply.Take(7)).ToArray(), 0, null, null);
                Thread.Sleep(200);
                svr.send((session)m.lParam, reply.Skip(7).ToArray(), 0, (p, done, total) => { lock (progress) progress.Add(done); }, null);
            };
            svr.start();
            svrDisp.Start();

            var mgr = new ClientNetManager();
            var disp = new ClientBagDispather();
            var form = new Rec();
            disp.frmMsgBroadcastor = form;
            disp.netManager = mgr;
            mgr.msgBroadcastor = disp;
            mgr.Resolver = new BagResover();
            try
            {
                mgr.Start();
                disp.Start();
                mgr.OpenLinkToServer("127.0.0.1", port);
                Assert.True(mgr.IsConnected);

                byte[] cnt = { 0x80, 0xFF, 0x00, 0x21, 0xFE };
                var sent = Bag(1, 7, cnt);
                mgr.SendToServer(sent);
                WaitFor(() => svrRec.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG) != null);
                var got = (ProtocalBag)svrRec.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG).wParam;
                Assert.Equal(cnt, got.Cnt);
                Assert.Equal(7, got.syncId);
                Assert.True(sent.Delivered);

                WaitFor(() => form.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG) != null);
                var back = (ProtocalBag)form.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG).wParam;
                Assert.Equal(2, back.MsgType);
                Assert.Equal(7, back.syncId);
                Assert.Equal(Enumerable.Reverse(cnt), back.Cnt);
                lock (progress) Assert.Equal(back.CntLen + 9 - 7, progress.Last());

                int closed = 0;
                svr.clientclose += e => Interlocked.Increment(ref closed);
                mgr.CloseLinkToServer();
                Assert.False(mgr.IsConnected);
                Assert.NotNull(form.Find(MsgCommonWithNet.DISCONNECTED));
                WaitFor(() => closed == 1 && svr.sessioncount == 0);
            }
            finally
            {
                mgr.Stop();
                disp.Stop();
                svrDisp.Stop();
                svr.stop();
            }
        }

        [Fact]
        public void ServerAnswersHeartbeatRefusesPastCapacityAndClosesAll()
        {
            ushort port = FreePort();
            var svr = new tcpsvr(port, 1);
            int full = 0;
            svr.serverfull += e => Interlocked.Increment(ref full);
            svr.start();
            using (var first = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            using (var second = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                try
                {
                    first.ReceiveTimeout = second.ReceiveTimeout = 5000;
                    first.Connect(IPAddress.Loopback, port);
                    Assert.Equal(Token, Read(first, 6));
                    first.Send(Token);
                    Assert.Equal(Token, Read(first, 6));

                    second.Connect(IPAddress.Loopback, port);
                    Assert.Equal("err:too many clients\r\n", Encoding.ASCII.GetString(Read(second, 100)));
                    WaitFor(() => full == 1);
                    Assert.Equal(1, svr.sessioncount);

                    svr.closeallclient();
                    Assert.Empty(Read(first, 1));
                    Assert.Equal(0, svr.sessioncount);
                }
                finally
                {
                    svr.stop();
                }
            }
        }

        [Fact]
        public void ConnectToClosedPortFails()
        {
            var mgr = new ClientNetManager();
            Assert.ThrowsAny<Exception>(() => mgr.OpenLinkToServer("127.0.0.1", FreePort()));
            Assert.False(mgr.IsConnected);
        }

        [Fact]
        public void BagWithBadLengthIsDroppedAndNextBagResolves()
        {
            var resolver = new BagResover();
            var buf = new CusByteArray(new byte[0]);
            buf.Add(new byte[] { 1, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 9, 9 });
            Assert.Null(resolver.resolve(buf));
            Assert.Equal(0, buf.Length);

            byte[] good = Bag(3, 5, new byte[] { 1, 2 }).GetBytes();
            buf.Add(Token.Concat(good).ToArray());
            var bags = resolver.resolve(buf);
            Assert.Equal(5, ((ProtocalBag)Assert.Single(bags)).syncId);
            Assert.Equal(0, buf.Length);
        }
    }
}
