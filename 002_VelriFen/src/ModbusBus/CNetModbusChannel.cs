/*
 * Carries Modbus frames over a client connection to a server instead of a serial line. Open
 * connects, starts the network and command dispatchers, and blocks on a login exchange; only a
 * reply of exactly OK leaves the channel usable. SendDataBytes wraps a frame in a BAG_MODBUS
 * command, and the reply callback queues the reply content from the dispatcher's side. RecvData
 * moves that queue into recvBuff and runs the resolver until it reports a whole frame. lastSent
 * ties replies to the newest send, so answers to earlier frames are dropped.
 */
using System;
using System.Text;
using System.Threading;

using VelriFen.Communication;
using VelriFen.NetWork;
using VelriFen.QForA;
using VelriFen.WorkFlow;

namespace VelriFen.ModbusBus
{
    /// <summary>
    /// 经数据中心（DCC）的Modbus数据通道：连上数据中心并登录（包类型BAG_LOGIN，内容"用户\t密码"，回"OK"）后，
    /// 每个Modbus帧装在一个BAG_MODBUS包里发出，由数据中心转给控制器，应答帧在同一syncId的回包里
    /// </summary>
    public class CNetModbusChannel : IDataChannel
    {
        public const byte BAG_LOGIN = 1;
        public const byte BAG_MODBUS = 2;

        public string ip;
        public ushort port;
        public string user;
        public string pwd;

        protected ClientNetManager net;
        protected ClientCmdDele cmd;
        /// <summary>
        /// 最近发出的帧的标记（回包的para），只收它的回包
        /// </summary>
        protected object lastSent;
        protected bool bLogined;
        /// <summary>
        /// Passes reply contents from the command callback to the thread waiting in RecvData.
        /// </summary>
        protected CThreadSafeQueue<byte[]> replies = new CThreadSafeQueue<byte[]>();
        protected CusByteArray recvBuff = new CusByteArray();

        public bool BNewOpened { get; set; }
        public bool bOpCanceled { get; set; }
        public bool bIsBusy { get; set; }
        public DelResolveRecvBuff resolver { get; set; }
        public event afterProcess AfterOpened;
        public event afterProcess AfterClosed;

        public bool IsOpened
        {
            // Needs both a live connection and a successful login; Close clears both.
            get { return net != null && net.IsConnected && bLogined; }
        }

        /// <summary>
        /// 没有帧间隔
        /// </summary>
        public int SendInterval
        {
            get { return 0; }
        }

        /// <summary>
        /// 连不上或登录不成功（ClientCmdDele 5秒后超时）时返回false
        /// </summary>
        public bool Open()
        {
            // Closing first discards any earlier connection and raises AfterClosed if it was
            // logged in.
            Close();
            net = new ClientNetManager();
            net.Resolver = new BagResover();
            cmd = new ClientCmdDele();
            cmd.ClientNetManager = net;
            try
            {
                net.OpenLinkToServer(ip, port);
            }
            catch (Exception)
            {
                // Clearing net keeps IsOpened false after a failed connect; cmd stays created but
                // is never started.
                net = null;
                return false;
            }
            net.Start();
            cmd.Start();
            ManualResetEvent done = new ManualResetEvent(false);
            ClientCmdInfo login = null;
            cmd.Send2Server(Encoding.UTF8.GetBytes(user + "\t" + pwd), BAG_LOGIN, delegate(object o)
            {
                login = (ClientCmdInfo)o;
                done.Set();
            });
            // WaitOne has no limit of its own; it ends only when the login callback runs.
            done.WaitOne();
            // Login succeeds only when the command completed and the reply content decodes to
            // exactly "OK".
            bLogined = login.result == ClientCmdResult.Ok && Encoding.UTF8.GetString(login.retBag.Cnt) == "OK";
            if (!bLogined)
            {
                Close();
                return false;
            }
            BNewOpened = true;
            if (AfterOpened != null)
            {
                AfterOpened(this, ip + ":" + port);
            }
            return true;
        }

        public void Close()
        {
            if (net == null)
            {
                return;
            }
            // Read before stopping, since IsOpened turns false once net is cleared; AfterClosed
            // fires only for a channel that was logged in.
            bool bWasOpen = IsOpened;
            net.Stop();
            cmd.Stop();
            net = null;
            bLogined = false;
            if (bWasOpen && AfterClosed != null)
            {
                AfterClosed(this, ip + ":" + port);
            }
        }

        /// <summary>
        /// 协议包（如ModbusHostCmd）或字节数组
        /// </summary>
        public void SendData(object data)
        {
            IProtocalBagBytesConvertible bag = data as IProtocalBagBytesConvertible;
            // Data that is not a protocol bag must be a byte array, or the cast throws.
            SendDataBytes(bag != null ? bag.Bag2Bytes() : (byte[])data);
        }

        public bool SendDataBytes(byte[] sendBuffer)
        {
            if (!IsOpened)
            {
                return false;
            }
            // A new token for each send: the callback compares by reference, so a reply that
            // arrives after a newer send no longer matches and is dropped.
            lastSent = new object();
            cmd.Send2Server(sendBuffer, BAG_MODBUS, delegate(object o)
            {
                ClientCmdInfo info = (ClientCmdInfo)o;
                if (info.result == ClientCmdResult.Ok && info.para == lastSent)
                {
                    replies.Enqueue(info.retBag.Cnt);
                }
            }, lastSent);
            return true;
        }

        /// <summary>
        /// 最多等waitMiniSecond，返回收到的回包内容；没有时为null
        /// </summary>
        public byte[] RecvDataBytes(int waitMiniSecond)
        {
            DateTime end = DateTime.Now.AddMilliseconds(waitMiniSecond);
            byte[] cnt;
            // Polls every 10 ms and stops when a reply is queued, at the deadline or on cancel;
            // cnt stays null if nothing came.
            while (!replies.TryDequeue(out cnt) && DateTime.Now < end && !bOpCanceled)
            {
                Thread.Sleep(10);
            }
            return cnt;
        }

        /// <summary>
        /// 回包的内容累积在recvBuff中交给resolver，解析出一帧即返回其结果；超时、被取消或断开时返回null
        /// </summary>
        public object RecvData(int responseTime, object resolveRef)
        {
            DateTime end = DateTime.Now.AddMilliseconds(responseTime);
            object retObj = null;
            bIsBusy = true;
            try
            {
                while (IsOpened && !bOpCanceled)
                {
                    // Short 10 ms waits keep checking the deadline, the cancel flag and the
                    // connection between replies.
                    byte[] cnt = RecvDataBytes(10);
                    if (cnt != null)
                    {
                        recvBuff.Add(cnt);
                    }
                    // retObj is returned only when the resolver gives more than zero; otherwise
                    // the partial bytes stay in recvBuff for the next pass.
                    if (recvBuff.Length > 0 && resolver(recvBuff, resolveRef, ref retObj) > 0)
                    {
                        return retObj;
                    }
                    // The deadline is checked after the resolve attempt, so content from the last
                    // poll is still parsed.
                    if (DateTime.Now >= end)
                    {
                        break;
                    }
                }
                return null;
            }
            finally
            {
                // bIsBusy is cleared on every exit, including when the resolver throws.
                bIsBusy = false;
            }
        }

        public void ClearRecvBuffer()
        {
            // Clears both the queued replies and the partly assembled bytes, while ClearBrokenData
            // keeps the queue.
            replies.Clear();
            recvBuff.Clear();
        }

        public void ClearBrokenData()
        {
            recvBuff.Clear();
        }
    }
}
