/*
 * Sends protocol bags to the server through ClientNetManager. Commands that expect an answer are
 * recorded in cmdBags under their syncId. Incoming messages are passed to the workflow's
 * ExeInstruction; ProcessEachMsg matches each received bag to its waiting command by syncId and
 * marks it Ok. AfterProcessMsgQueue ends overdue commands with Timeout. In both cases the entry is
 * removed and postProc is queued on the thread pool with the ClientCmdInfo. ClientNetManager must
 * be assigned before any Send2Server call.
 */
using VelriFen.ControllerFrame.WorkFlowNew;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using System;
using System.Collections.Generic;
using System.Threading;

namespace VelriFen.NetWork
{
    /// <summary>
    /// 命令的结果: Ok 收到了带相同 syncId 的回应, Timeout 等待超时
    /// </summary>
    public enum ClientCmdResult { None, Ok, Timeout }

    /// <summary>
    /// transfer bin protocal bag 
    /// </summary>
    public class ClientCmdInfo
    {
        public int syncId;
        public WaitCallback postProc;
        /// <summary>
        /// Measured in seconds against dtSend by AfterProcessMsgQueue.
        /// </summary>
        public int responseSecds;
        //C2Sbag
        public ProtocalBag bag;
        /// <summary>
        /// Set only when the result is Ok.
        /// </summary>
        public ProtocalBag retBag;
        public ClientCmdResult result;
        public DateTime dtSend;
        /// <summary>
        /// Passed through untouched; postProc reaches it through the ClientCmdInfo it receives.
        /// </summary>
        public object para;
    }

    public class ClientCmdDele: GeneralProcessFlowEnv, IMsgBroadCastor
    {
        protected ClientNetManager clientNetManager;

        /// <summary>
        ///  same cmd waiting queue per user logon
        /// </summary>
        protected Dictionary<int, ClientCmdInfo> cmdBags = new Dictionary<int, ClientCmdInfo>();
        /// <summary>
        /// The last syncId given to a command sent with syncId -1.
        /// </summary>
        protected int lastSyncId;


        public virtual ClientNetManager ClientNetManager
        {
            set
            {
                clientNetManager = value;
                // Registers this instance so the net manager delivers its messages to
                // BroadcastMsg.
                if (value != null) value.msgBroadcastor = this;
            }
            get
            {
                return clientNetManager;
            }
        }

        /// <summary>
        /// send data to server without waiting for response
        /// </summary>
        public void Send2Server(object obj, byte bagType,int syncId)
        {
            // Not recorded in cmdBags. A reply carrying this syncId is ignored unless a waiting
            // command happens to share the id.
            clientNetManager.SendToServer(NewBag(obj, bagType, syncId));
        }

        /// <summary>
        /// send data to server and wait respond
        /// </summary>
        public int Send2Server(object obj,byte bagType, WaitCallback postProc = null, object para = null, int responseSecds = 5, int syncId = -1)
        {
            // The bag is built with the caller's syncId, which the overload below replaces when it
            // is −1.
            return Send2Server(NewBag(obj, bagType, syncId), postProc, para, responseSecds, syncId);
        }

        public int Send2Server(ProtocalBag bag, WaitCallback postProc = null, object para = null, int responseSecds = 5,int syncId=-1)
        {
            // With lastSyncId at 7, the command gets id 8.
            if (syncId == -1) syncId = Interlocked.Increment(ref lastSyncId);
            bag.syncId = syncId;
            ClientCmdInfo info = new ClientCmdInfo();
            info.syncId = syncId;
            info.postProc = postProc;
            info.para = para;
            info.responseSecds = responseSecds;
            info.bag = bag;
            info.dtSend = DateTime.Now;
            lock (cmdBags)
            {
                // The entry is stored before sending, so a very fast reply always finds it.
                cmdBags[syncId] = info;
            }
            clientNetManager.SendToServer(bag);
            // The id is returned so the caller can pass it to CancelWait.
            return syncId;
        }

        public void CancelWait(int syncId)
        {
            lock (cmdBags)
            {
                // After removal, a late reply is skipped and no Timeout is reported for the
                // command.
                cmdBags.Remove(syncId);
            }
        }

        /// <summary>
        /// ClientNetManager 的消息交给本工作流的线程处理
        /// </summary>
        public void BroadcastMsg(CMsg msg)
        {
            ExeInstruction(msg);
        }

        public void AddMsg(CMsg msg)
        {
            ExeInstruction(msg);
        }

        /// <summary>
        /// byte[] is sent as it is, anything else serialized.
        /// </summary>
        protected static ProtocalBag NewBag(object obj, byte bagType, int syncId)
        {
            GeneralNetBag bag = new GeneralNetBag();
            bag.MsgType = bagType;
            bag.syncId = syncId;
            // A byte[] becomes the content directly; any other object is serialized first.
            bag.Cnt = obj as byte[] ?? SerializationUnit.SerializeObject(obj);
            bag.CntLen = bag.Cnt.Length;
            return bag;
        }

        protected ClientCmdInfo getDinfo(int syncId)
        {
            ClientCmdInfo info;
            lock (cmdBags)
            {
                cmdBags.TryGetValue(syncId, out info);
            }
            return info;
        }

        /// <summary>
        /// A received bag answers the waiting command with the same syncId.
        /// </summary>
        protected override void ProcessEachMsg(IMsg msg)
        {
            CMsg cmsg = msg as CMsg;
            // Only RECEIVED_PROTOCAL_BAGS messages are handled, and their lParam is expected to be
            // a ProtocalBagsPara.
            if (cmsg == null || cmsg.msg != MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS) return;
            foreach (ProtocalBag bag in ((ProtocalBagsPara)cmsg.lParam).bags)
            {
                ClientCmdInfo info = getDinfo(bag.syncId);
                // Replies to commands that timed out, were cancelled or were sent without waiting
                // have no entry and are dropped.
                if (info == null) continue;
                // The entry is removed before the callback, so a duplicate reply cannot complete
                // the command twice.
                CancelWait(info.syncId);
                info.retBag = bag;
                info.result = ClientCmdResult.Ok;
                // postProc runs on a thread-pool thread, not the workflow thread.
                if (info.postProc != null) ThreadPool.QueueUserWorkItem(info.postProc, info);
            }
        }

        /// <summary>
        /// Commands unanswered after responseSecds end with Timeout.
        /// </summary>
        protected override void AfterProcessMsgQueue()
        {
            // Overdue entries are collected first and removed afterwards, because the dictionary
            // cannot change while its values are being enumerated.
            List<ClientCmdInfo> timeouts = new List<ClientCmdInfo>();
            lock (cmdBags)
            {
                foreach (ClientCmdInfo info in cmdBags.Values)
                {
                    // The comparison is strict: with responseSecds 5, a command sent 5.2 s ago
                    // times out, but one sent exactly 5 s ago does not yet.
                    if ((DateTime.Now - info.dtSend).TotalSeconds > info.responseSecds) timeouts.Add(info);
                }
                foreach (ClientCmdInfo info in timeouts) cmdBags.Remove(info.syncId);
            }
            // Callbacks are queued outside the lock, so they never run while cmdBags is held.
            foreach (ClientCmdInfo info in timeouts)
            {
                info.result = ClientCmdResult.Timeout;
                if (info.postProc != null) ThreadPool.QueueUserWorkItem(info.postProc, info);
            }
        }
    }
}
