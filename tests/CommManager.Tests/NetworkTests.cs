/*
 * Exercises the network layer over loopback: tcpsvr with BagResover and the server dispatcher,
 * ClientNetManager with ClientBagDispather or DCCCientSyncDispather, the raw resolvers and coder,
 * and the link-option and IP-address WinForms controls. Each socket test takes a port from
 * FreePort, starts its server before the client connects, and stops everything in finally so a
 * failed assert leaves no listener or thread running. Shared helpers build GeneralNetBag frames,
 * read an exact byte count from a socket, and poll a condition with a five-second limit. Rec
 * stands on the form's side of a broadcast, collecting CMsg values under a lock so test threads
 * can search them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.NetWork;
using VelriFen.Resources;
using VelriFen.UCs;
using VelriFen.UCs.IPAddrs.IPAddrsControl;
using VelriFen.WorkFlow;
using Xunit;

namespace CommManager.Tests
{
    public partial class NetworkTests
    {
        /// <summary>
        /// The six bytes a tcpsvr sends to each new client and echoes back when a client sends
        /// them; tests also prefix them to bags and use them as the datagram separator.
        /// </summary>
        static readonly byte[] Token = Encoding.ASCII.GetBytes("!@#$%^");

        // Records what a workflow broadcasts (the form's side).
        class Rec : IMsgBroadCastor
        {
            /// <summary>
            /// Filled from dispatcher threads and searched from the test thread, so every access
            /// locks it.
            /// </summary>
            public readonly List<CMsg> Msgs = new List<CMsg>();
            /// <summary>
            /// Runs on the broadcasting thread right after the message is stored, so a handler can
            /// answer a request before BroadcastMsg returns.
            /// </summary>
            public Action<CMsg> OnMsg;
            public void BroadcastMsg(CMsg msg) { lock (Msgs) Msgs.Add(msg); if (OnMsg != null) OnMsg(msg); }
            public void AddMsg(CMsg msg) { BroadcastMsg(msg); }
            /// <summary>
            /// Returns null until a message with that code arrives, which is what WaitFor polls
            /// for.
            /// </summary>
            public CMsg Find(int code) { lock (Msgs) return Msgs.FirstOrDefault(m => m.msg == code); }
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused loopback port; the listener is stopped at
        /// once so the test's own server can bind that port.
        /// </summary>
        internal static ushort FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return (ushort)port;
        }

        /// <summary>
        /// SpinUntil gives up after 5000 ms and returns false, so a condition that never holds
        /// fails the test instead of hanging it.
        /// </summary>
        static void WaitFor(Func<bool> cond)
        {
            Assert.True(SpinWait.SpinUntil(cond, 5000));
        }

        /// <summary>
        /// CntLen is always set from cnt, so the frame's length matches its content.
        /// </summary>
        static GeneralNetBag Bag(byte type, int syncId, byte[] cnt)
        {
            return new GeneralNetBag { MsgType = type, syncId = syncId, Cnt = cnt, CntLen = cnt.Length };
        }

        /// <summary>
        /// Receive may return fewer bytes than asked for, so this keeps reading until count bytes
        /// arrive. A return of 0 means the peer closed, which ends the loop early. A short or empty
        /// result therefore shows a closed connection, while a stall throws once the socket's
        /// ReceiveTimeout runs out.
        /// </summary>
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
            // Each resolved batch becomes one RECEIVED_PROTOCAL_BAGS message. The handler below
            // expects the dispatcher to broadcast each bag as MSG_PROCESS_PROTOCAL_BAG, with the
            // bag in wParam and the session in lParam.
            svr.recvdata_event += e => { if (e.client.datagram != null) svrDisp.AddMsg(new CMsg(MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS, null, new ProtocalBagsPara { bags = ((List<object>)e.client.datagram).Cast<ProtocalBag>().ToList() })); };
            var progress = new List<int>();
            // The server answers each bag with the same syncId: a heartbeat, then the reply in two pieces.
            svrRec.OnMsg = m =>
            {
                var req = (ProtocalBag)m.wParam;
                byte[] reply = Bag(2, req.syncId, Enumerable.Reverse(req.Cnt).ToArray()).GetBytes();
                // The first piece is a heartbeat token followed by only the first 7 bytes of the
                // reply, so the client must drop the token and hold a partial frame.
                svr.send((session)m.lParam, Token.Concat(reply.Take(7)).ToArray(), 0, null, null);
                // The pause makes the client see the two pieces as separate reads.
                Thread.Sleep(200);
                // The progress callback records the running byte count it is given for each chunk
                // sent.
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
                // The manager and dispatcher start before the link opens here, while other tests
                // connect first.
                mgr.Start();
                disp.Start();
                mgr.OpenLinkToServer("127.0.0.1", port);
                Assert.True(mgr.IsConnected);

                // 1200 bytes, with values wrapping at 256, so the reply must cross several
                // 512-byte chunks.
                byte[] cnt = Enumerable.Range(0, 1200).Select(i => (byte)i).ToArray();
                var sent = Bag(1, 7, cnt);
                mgr.SendToServer(sent);
                WaitFor(() => svrRec.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG) != null);
                var got = (ProtocalBag)svrRec.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG).wParam;
                Assert.Equal(cnt, got.Cnt);
                Assert.Equal(7, got.syncId);
                // Delivered is expected to be set by the time the server has the bag.
                Assert.True(sent.Delivered);

                WaitFor(() => form.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG) != null);
                var back = (ProtocalBag)form.Find(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG).wParam;
                Assert.Equal(2, back.MsgType);
                Assert.Equal(7, back.syncId);
                Assert.Equal(Enumerable.Reverse(cnt), back.Cnt);
                // The second piece goes out in 512-byte chunks, each reported.
                lock (progress) Assert.Equal(new[] { 512, 512, 1024, back.CntLen + 9 - 7 }, progress);

                int closed = 0;
                // Subscribed before the close so the server's close notice is counted.
                svr.clientclose += e => Interlocked.Increment(ref closed);
                mgr.CloseLinkToServer();
                Assert.False(mgr.IsConnected);
                // No wait comes before this check, so DISCONNECTED must reach the form during
                // CloseLinkToServer itself.
                Assert.NotNull(form.Find(MsgCommonWithNet.DISCONNECTED));
                // The server learns of the close on its own thread, so its count and event are
                // polled.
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
            // Capacity 1, so the second connection below is over the limit.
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
                    // The greeting token comes on accept; sending it back must return one more
                    // token as a heartbeat reply.
                    Assert.Equal(Token, Read(first, 6));
                    first.Send(Token);
                    Assert.Equal(Token, Read(first, 6));

                    second.Connect(IPAddress.Loopback, port);
                    // Reads up to 100 bytes, but the refused socket is closed after the error
                    // line, so Read returns just that line.
                    Assert.Equal("err:too many clients\r\n", Encoding.ASCII.GetString(Read(second, 100)));
                    WaitFor(() => full == 1);
                    Assert.Equal(1, svr.sessioncount);

                    svr.closeallclient();
                    // An empty read means the server closed the first connection; sessioncount is
                    // checked right after, without waiting.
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
        public void ClientKeepsTheLinkWhenABagsFirstReadIsThreeBytes()
        {
            ushort port = FreePort();
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var mgr = new ClientNetManager();
            var form = new Rec();
            mgr.msgBroadcastor = form;
            mgr.Resolver = new BagResover();
            try
            {
                mgr.OpenLinkToServer("127.0.0.1", port);
                mgr.Start();
                // The client's connect already completed against the listener's backlog, so
                // AcceptSocket returns that connection.
                using (Socket svr = listener.AcceptSocket())
                {
                    byte[] bag = Token.Concat(Bag(2, 9, new byte[] { 1, 2, 3 }).GetBytes()).ToArray();
                    // Only 3 bytes go first, then a pause, so the client's first read is shorter
                    // than the token. The bag must still resolve once the rest arrives, and the
                    // link must stay up.
                    svr.Send(bag, 3, SocketFlags.None);
                    Thread.Sleep(300);
                    svr.Send(bag.Skip(3).ToArray());
                    WaitFor(() => form.Find(MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS) != null);
                    var got = ((ProtocalBagsPara)form.Find(MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS).lParam).bags;
                    Assert.Equal(new byte[] { 1, 2, 3 }, Assert.Single(got).Cnt);
                    Assert.True(mgr.IsConnected);
                }
            }
            finally
            {
                mgr.Stop();
                listener.Stop();
            }
        }

        [Fact]
        public void ConnectToClosedPortFails()
        {
            var mgr = new ClientNetManager();
            // Nothing listens on a fresh free port; any exception type is accepted, and the
            // manager must not report a link.
            Assert.ThrowsAny<Exception>(() => mgr.OpenLinkToServer("127.0.0.1", FreePort()));
            Assert.False(mgr.IsConnected);
        }

        [Fact]
        public void BagWithBadLengthIsDroppedAndNextBagResolves()
        {
            var resolver = new BagResover();
            var buf = new CusByteArray(new byte[0]);
            // A frame with a bad length must be dropped, with the buffer emptied, rather than kept
            // while waiting for more data.
            buf.Add(new byte[] { 1, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 0, 9, 9 });
            Assert.Null(resolver.resolve(buf));
            Assert.Equal(0, buf.Length);

            byte[] good = Bag(3, 5, new byte[] { 1, 2 }).GetBytes();
            // The leading token is expected to be skipped, leaving one bag with syncId 5 and
            // nothing behind.
            buf.Add(Token.Concat(good).ToArray());
            var bags = resolver.resolve(buf);
            Assert.Equal(5, ((ProtocalBag)Assert.Single(bags)).syncId);
            Assert.Equal(0, buf.Length);
        }
    
        [Fact]
        public void TokenTerminatedDatagramsSkipTheGreetingAndKeepTheRest()
        {
            // Worked case: the leading token yields no datagram, "AB" and "CD" each end at the
            // next token, and "E" has no token after it yet, so it stays in the buffer for the
            // next read.
            var buf = new CusByteArray(Encoding.ASCII.GetBytes("!@#$%^AB!@#$%^CD!@#$%^E"));
            var got = new datagramresolver("!@#$%^").resolve(buf);
            Assert.Equal(new[] { "AB", "CD" }, got.Select(d => Encoding.ASCII.GetString((byte[])d)));
            Assert.Equal("E", Encoding.ASCII.GetString(buf.ToBytes(0, buf.Length)));
        }

        [Fact]
        public void TextDatagramsSplitOnTheResolversTag()
        {
            string raw = "a\r\nb\r\nc";
            // The string overload returns the trailing "c" too, so its tail is not held back the
            // way the byte overload holds back its tail.
            Assert.Equal(new[] { "a", "b", "c" }, new datagramresolver("\r\n").resolve(ref raw));
        }

        [Fact]
        public void CoderUsesItsEncodingAndTheReceivedCount()
        {
            var c = new coder(coder.encodingmothord.unicode);
            // The unicode setting encodes as UTF-16 little-endian, so each ASCII letter becomes
            // its code followed by a zero byte.
            Assert.Equal(new byte[] { 0x41, 0, 0x42, 0 }, c.getencodingbytes("AB"));
            // The count of 4 limits decoding to the first four bytes, so the trailing zero bytes
            // add no characters.
            Assert.Equal("AB", c.getencodingstring(new byte[] { 0x41, 0, 0x42, 0, 0, 0 }, 4));
        }

        [Fact]
        public void ServerTakesShortReadsAndLoginBytesAndClosingOneSessionKeepsTheOthers()
        {
            ushort port = FreePort();
            var svr = new tcpsvr(port, 10);
            var got = new List<string>();
            // The program closes a client that says bye from its receive handler.
            svr.recvdata_event += e => { string s = Encoding.ASCII.GetString((byte[])e.EventData); lock (got) got.Add(s); if (s == "bye") svr.closesession(e.client); };
            svr.start();
            // The login bytes mix text with non-text bytes; the final check only needs their hex
            // form to appear in a received line.
            byte[] login = Encoding.ASCII.GetBytes("ywj:`~").Concat(new byte[] { 0, 0, 3, 0x81, 0, 0, 0, 0, 0, 0xFF }).ToArray();
            using (var a = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            using (var b = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                try
                {
                    a.ReceiveTimeout = b.ReceiveTimeout = 5000;
                    a.Connect(IPAddress.Loopback, port);
                    b.Connect(IPAddress.Loopback, port);
                    // Both greetings are the token, and Distinct folds the 12 bytes back to the
                    // token's six distinct bytes in order, so this passes only if each greeting is
                    // made of the token's bytes.
                    Assert.Equal(Token, Read(a, 6).Concat(Read(b, 6)).Distinct());
                    a.Send(login);
                    b.Send(Encoding.ASCII.GetBytes("bye"));
                    // An empty read shows the server closed b after "bye".
                    Assert.Empty(Read(b, 1));
                    a.Send(Token);
                    // A heartbeat answer shows a is still open after b's session was closed.
                    Assert.Equal(Token, Read(a, 6));
                    lock (got) Assert.Contains("bye", got);
                    // Expects some received line to end with ";", then the lowercase two-digit hex
                    // of every login byte (0x81 becomes "81"), then CRLF.
                    lock (got) Assert.Contains(got, s => s.EndsWith(";" + string.Concat(login.Select(x => x.ToString("x2"))) + "\r\n"));
                }
                finally
                {
                    svr.stop();
                }
            }
        }

        [Fact]
        public void ServerGoesOnAcceptingAfterClientsResetOnConnect()
        {
            ushort port = FreePort();
            var svr = new tcpsvr(port, 10);
            svr.start();
            try
            {
                for (int i = 0; i < 20; i++)
                    using (var r = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        // Linger on with a zero timeout makes Dispose send a reset instead of a
                        // normal close, so each of the 20 connections is reset right after it
                        // connects.
                        r.LingerState = new LingerOption(true, 0);
                        r.Connect(IPAddress.Loopback, port);
                    }
                // Every reset session must be dropped, and accepting must go on; the greeting on a
                // new connection proves it.
                WaitFor(() => svr.sessioncount == 0);
                using (var a = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    a.ReceiveTimeout = 5000;
                    a.Connect(IPAddress.Loopback, port);
                    Assert.Equal(Token, Read(a, 6));
                }
            }
            finally
            {
                svr.stop();
            }
        }

        // The link options on a shown form, loaded from a settings file that holds the given lines.
        static void WithLinkOptions(string settings, Action<UCDCCLinkOption, string> body)
        {
            // A random file name keeps parallel tests from sharing a settings file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cfg");
            File.WriteAllText(path, settings);
            var cfg = new SimpleCfgFile();
            cfg.Open(path, false);
            var uc = new UCDCCLinkOption { AppCfgFile = cfg };
            using (var form = new Form())
            {
                form.Controls.Add(uc);
                form.Show();
                // Pumps pending window messages so the shown control has finished its creation
                // before body inspects it.
                Application.DoEvents();
                body(uc, path);
            }
            File.Delete(path);
        }

        [Fact]
        public void LinkOptionsShowTheSettingsSaveWhatWasTypedAndLockWhileConnected()
        {
            WithLinkOptions("DataCenterIP=10.2.3.4\nDataCenterPort=7001\n", (uc, path) =>
            {
                Assert.Equal("10.2.3.4", uc.ipTextBox1.Text);
                Assert.Equal("7001", uc.txtTCPPort.Text);
                // With no username in the settings, the box shows the resource default.
                Assert.Equal(ClientResource.GetString("username"), uc.txtDCCUsername.Text);
                Assert.False(uc.cmbDNS.Enabled);

                uc.ipTextBox1.Text = "127.0.0.1";
                uc.txtTCPPort.Text = "6010";
                uc.txtDCCUsername.Text = "op";
                uc.txtDCCPwd.Text = "pw";
                uc.SaveData();
                var back = new SimpleCfgFile();
                back.Open(path, false);
                // SaveData is expected to write the IP type "IP" along with the typed values.
                Assert.Equal(new[] { "127.0.0.1", "IP", "6010", "op", "pw" },
                    new[] { "DataCenterIP", "DataCenterIPType", "DataCenterPort", "DCCUsername", "DCCPassword" }.Select(k => back[k]));

                // A connected message must lock the port and IP boxes, and a close message must
                // unlock them.
                uc.MsgHandlerBody(new CMsg("dcc", MsgInfoEnum.CustomCmd, new CMsgPara(CxTrans.TRANS_CONN_TO_CXDCC_OK)));
                Assert.False(uc.txtTCPPort.Enabled || uc.ipTextBox1.Enabled);
                uc.MsgHandlerBody(new CMsg("dcc", MsgInfoEnum.CustomCmd, new CMsgPara(CxTrans.TRANS_DCC_CLOSE)));
                Assert.True(uc.txtTCPPort.Enabled && uc.ipTextBox1.Enabled);
            });
        }

        static KeyPressEventArgs Press(Control box, char key)
        {
            var e = new KeyPressEventArgs(key);
            // OnKeyPress is protected, so it is called through reflection; the returned args show
            // through Handled whether the box refused the key.
            typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { e });
            return e;
        }

        [Fact]
        public void IpBoxChecksTheTypedOctetAndPingsLoopback()
        {
            var ip = new IPAddressControl();
            // The box for the first octet sits two levels down in the control.
            var box = (MaskedTextBox)ip.Controls[0].Controls[0];
            box.Text = "12";
            box.SelectionStart = 2;
            // "12" plus 5 gives 125, which is within 255, so the key passes through.
            Assert.False(Press(box, '5').Handled);
            box.Text = "25";
            box.SelectionStart = 2;
            // "25" plus 6 would give 256, which is over 255, so the key is handled and the box is
            // expected to hold just "6".
            Assert.True(Press(box, '6').Handled);
            Assert.Equal("6", box.Text);
            Assert.True(Press(box, 'x').Handled);
            Assert.NotNull(ip.ContextMenuStrip);

            // A ping to loopback must succeed, and a null address must return false instead of
            // throwing.
            Assert.True(Check.CheckPingNetTime("127.0.0.1"));
            Assert.False(Check.CheckPingNetTime(null));
        }

        [Fact]
        public void IpBoxReportsAPartChangeOnceAndReadsAnEmptiedPartAsZero()
        {
            var ip = new IPAddressControl { Text = "10.2.3.4" };
            int changes = 0;
            ip.IPAddressChanged += (s, e) => changes++;
            // An emptied part must read as 0, and the address-changed event must fire exactly
            // once.
            ip.Controls[0].Controls[1].Text = "";   // every digit of the second part deleted
            Assert.Equal(1, changes);
            Assert.Equal("10.0.3.4", ip.Text);
        }

        // A window message handed to the box as the display would hand it.
        static void Send(Control box, int msg, int wParam, int lParam)
        {
            // WndProc is protected, hence reflection; reading box.Handle creates the window handle
            // if it does not exist yet.
            typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(box, new object[] { Message.Create(box.Handle, msg, (IntPtr)wParam, (IntPtr)lParam) });
        }

        [Fact]
        public void ClickingAnywhereInAOneDigitOctetAndTypingADigitAddsIt()
        {
            WithLinkOptions("DataCenterIP=10.2.3.4\n", (uc, path) =>
            {
                var box = uc.ipTextBox1.Controls[0].Controls[1];
                for (int x = 0; x < box.Width; x++)
                {
                    box.Text = "2";
                    // lParam carries y in the high 16 bits and x in the low 16 bits, for example x
                    // = 3 on row 12 gives 12 << 16 | 3.
                    int at = (x % 2 == 0 ? 5 : 12) << 16 | x; // every other row, so no two clicks make a double click
                    // 0x201 and 0x202 are the left-button down and up messages, and 0x102 is a
                    // typed character.
                    Send(box, 0x201, 1, at);
                    Send(box, 0x202, 0, at);
                    Send(box, 0x102, '5', 0);
                    // Wherever the caret lands, the 5 must be added on one side of the digit and
                    // never replace it.
                    Assert.Contains(box.Text, new[] { "25", "52" });
                }
                // The last click, at the right edge, is expected to leave the caret after the
                // digit, giving 25.
                Assert.Equal("10.25.3.4", uc.ipTextBox1.Text);
            });
        }
    
        [Fact]
        public void StandInRefusesWrongPasswordAndAcceptsTheSettingsOnes()
        {
            ushort port = FreePort();
            string cfg = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cfg");
            File.WriteAllText(cfg, "DataCenterIP=127.0.0.1\nDataCenterPort=" + port + "\nDCCUsername=op\nDCCPassword=pw\n");
            // DccServer.exe runs under mono with the settings file as its argument; its output is
            // redirected.
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DccServer.exe");
            var dcc = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" \"" + cfg + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            var mgr = new ClientNetManager();
            var disp = new ClientBagDispather();
            var form = new Rec();
            disp.frmMsgBroadcastor = form;
            mgr.msgBroadcastor = disp;
            mgr.Resolver = new BagResover();
            try
            {
                // Retries the connect for up to 10 s until the process is listening on the port.
                Assert.True(SpinWait.SpinUntil(() => { try { mgr.OpenLinkToServer("127.0.0.1", port); return true; } catch (Exception) { return false; } }, 10000));
                mgr.Start();
                disp.Start();
                Func<int, string> answer = id =>
                {
                    // Every message the form receives is assumed to carry a bag in wParam; the
                    // answer is the UTF-8 content of the bag with the given syncId.
                    WaitFor(() => { lock (form.Msgs) return form.Msgs.Any(m => ((ProtocalBag)m.wParam).syncId == id); });
                    lock (form.Msgs) return Encoding.UTF8.GetString(form.Msgs.Select(m => (ProtocalBag)m.wParam).First(b => b.syncId == id).Cnt);
                };
                // The login content is the username and password separated by a tab; a wrong
                // password must get an answer starting with "ERR".
                mgr.SendToServer(Bag(1, 11, Encoding.UTF8.GetBytes("op\tbad")));
                Assert.StartsWith("ERR", answer(11));
                // A type-9 request before any login must be refused.
                mgr.SendToServer(Bag(9, 12, new byte[0]));
                Assert.Equal("ERR:not logged in", answer(12));
                // The username and password from the settings file must log in.
                mgr.SendToServer(Bag(1, 13, Encoding.UTF8.GetBytes("op\tpw")));
                Assert.Equal("OK", answer(13));
            }
            finally
            {
                mgr.Stop();
                disp.Stop();
                // Killed in finally so the process never outlives the test.
                dcc.Kill();
                File.Delete(cfg);
            }
        }
    
        [Fact]
        public void SyncDispatcherWaitsForOneReplyAtATime()
        {
            ushort port = FreePort();
            var svr = new tcpsvr(port, 10);
            svr.resovlver = new BagResover();
            // Only the bag with syncId 1 is answered.
            svr.recvdata_event += e =>
            {
                foreach (ProtocalBag b in (List<object>)e.client.datagram ?? new List<object>())
                    if (b.syncId == 1) svr.send(e.client, Bag(b.MsgType, 1, new byte[] { 42 }).GetBytes(), 0, null, null);
            };
            svr.start();
            var mgr = new ClientNetManager();
            var sync = new DCCCientSyncDispather();
            var global = new Rec();
            // globalRef is process-wide, so it is reset in finally to keep this recorder out of
            // other tests.
            GlobalRef.globalRef.msgBroadcastor = global;
            sync.netManager = mgr;
            mgr.msgBroadcastor = sync;
            mgr.Resolver = new BagResover();
            try
            {
                // Sending before a link exists must broadcast CLI_NOT_READY at once.
                sync.SendToServer(Bag(5, 1, new byte[0]), 2);
                Assert.NotNull(global.Find(CMsg.CLI_NOT_READY));
                mgr.OpenLinkToServer("127.0.0.1", port);
                mgr.Start();
                sync.Start();

                sync.SendToServer(Bag(5, 1, new byte[0]), 2);
                WaitFor(() => global.Find(CMsg.NET_RECV_PROTOCAL_BAG) != null);
                // syncClientRcvBag is expected to hold the reply that ended the wait.
                Assert.Equal(new byte[] { 42 }, sync.syncClientRcvBag.Cnt);

                sync.SendToServer(Bag(5, 2, new byte[0]), 1);
                // Sent while the first request still waits for its reply, so it must be refused
                // with BUSY_WAITTING.
                sync.SendToServer(Bag(5, 3, new byte[0]), 1);
                Assert.NotNull(global.Find(CMsg.BUSY_WAITTING));
                // syncId 2 is never answered, so the pending wait must end with
                // BUSY_WAITTING_TIMEOUT.
                WaitFor(() => global.Find(CMsg.BUSY_WAITTING_TIMEOUT) != null);
            }
            finally
            {
                GlobalRef.globalRef.msgBroadcastor = null;
                mgr.Stop();
                sync.Stop();
                svr.stop();
            }
        }
    }
}
