/*
 * Checks that ClientCmdDele matches a server reply to its command by syncId, and that it reports a
 * command that never gets a reply as timed out. A loopback tcpsvr answers type-1 bags with their
 * content reversed under the same syncId and ignores type-2 bags. The ClientNetManager feeds the
 * command object, and each finished command comes back through the post callback into a locked
 * list. The test waits for both outcomes, then checks the result, the reply content and the
 * caller's parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VelriFen.NetWork;
using Xunit;

namespace CommManager.Tests
{
    // Joins the build with ClientCmdDele, which waits for its base GeneralProcessFlowEnv
    // (CWorkEnvironment); until then the tests project leaves this file out.
    public partial class NetworkTests
    {
        [Fact]
        public void CommandAnsweredBySyncIdAndCommandTimedOut()
        {
            ushort port = FreePort();
            var svr = new tcpsvr(port, 10);
            svr.resovlver = new BagResover();
            // Bags of type 1 are answered with their content reversed; type 2 is not answered.
            svr.recvdata_event += e =>
            {
                // A null datagram is treated as no bags, so a receive that resolved nothing sends
                // no reply.
                foreach (ProtocalBag b in (List<object>)e.client.datagram ?? new List<object>())
                    if (b.MsgType == 1) svr.send(e.client, Bag(1, b.syncId, Enumerable.Reverse(b.Cnt).ToArray()).GetBytes(), 0, null, null);
            };
            svr.start();
            var mgr = new ClientNetManager();
            mgr.Resolver = new BagResover();
            var cmd = new ClientCmdDele();
            cmd.ClientNetManager = mgr;
            var done = new List<ClientCmdInfo>();
            // The callback may run on a command or network thread, so the list is only touched
            // under its lock, here and in the wait below.
            WaitCallback post = o => { lock (done) done.Add((ClientCmdInfo)o); };
            try
            {
                mgr.OpenLinkToServer("127.0.0.1", port);
                mgr.Start();
                cmd.Start();
                int a = cmd.Send2Server(new byte[] { 1, 2, 3 }, 1, post, "a");
                // Type 2 is never answered, so this command can only end as Timeout, and that must
                // happen inside WaitFor's five-second limit.
                int b = cmd.Send2Server(new byte[] { 9 }, 2, post, "b", 1);
                // Distinct syncIds are what let the reply to a be told apart from the missing
                // reply to b.
                Assert.NotEqual(a, b);
                WaitFor(() => { lock (done) return done.Count == 2; });
                var ok = done.Single(i => i.syncId == a);
                Assert.Equal(ClientCmdResult.Ok, ok.result);
                Assert.Equal(new byte[] { 3, 2, 1 }, ok.retBag.Cnt);
                Assert.Equal("a", ok.para);
                Assert.Equal(ClientCmdResult.Timeout, done.Single(i => i.syncId == b).result);
            }
            finally
            {
                mgr.Stop();
                cmd.Stop();
                svr.stop();
            }
        }
    }
}
