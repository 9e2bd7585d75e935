/*
 * Routes connection events and received protocol bags between a network layer and the form-side
 * broadcaster held in frmMsgBroadcastor. Connection events reaching BroadcastMsg are handled at
 * once: link and SQL-connected hooks run, and a disconnect empties the bag queue and clears the
 * logon flag before the form is told. Messages handled by the inherited flow reach ProcessEachMsg,
 * where received bag lists are appended to bagQueue and anything else is forwarded to the form.
 * AfterProcessMsgQueue then takes one bag per call and hands it to the form as a
 * MSG_PROCESS_PROTOCAL_BAG message, and every access to bagQueue is locked on the queue itself.
 */
using System;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using System.Diagnostics;

namespace VelriFen.NetWork
{
    public class ClientBagDispather : GeneralProcessFlow, IMsgBroadCastor
    {
        public IMsgBroadCastor frmMsgBroadcastor;
        protected bool bLinkUnlink;
        public int logTime;
        public bool bIsLogoning;
        protected DateTime dtSendLogonTime;
        public ClientNetManager netManager;
        /// <summary>
        /// Received bags waiting to be handed to the form, one per pass.
        /// </summary>
        protected Queue<ProtocalBag> bagQueue = new Queue<ProtocalBag>();


        #region IMsgBroadCastor 成员
        public virtual void BroadcastMsg(CMsg msg)
        {  
            switch (msg.msg)
            {
                // The form hears of the SQL connection before the AfterConnectedSql hook runs.
                case MsgCommonWithNet.CONNECT_SQL_OK:
                    if (frmMsgBroadcastor != null)
                    {
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    }
                    AfterConnectedSql();
                    break;
                case MsgCommonWithNet.LINK_OK:
                    AfterConnected(msg.wParam);
                    break;
                // Queued bags are dropped first, so none left from the old link reach the form
                // after it learns of the disconnect.
                case MsgCommonWithNet.DISCONNECTED:
                    MyFunction.WriteLog("socketConnector, disconnect");
                    ClearQueue();
                    bIsLogoning = false;
                    if (frmMsgBroadcastor != null)
                    {
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    }
                    break;
                case MsgCommonWithNet.LOGINED_OK:
                    bIsLogoning = false;
                    MyFunction.WriteLog("测试内容");
                    if (frmMsgBroadcastor != null)
                    {
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    }
                    break;
                // Any other message type is traced and fails a debug assertion, and nothing is
                // forwarded to the form.
                default:
                    string errMsg = string.Format("BroadcastMsg, wrong msg type: {0}", msg.msg);
                    Trace.WriteLine(errMsg);
                    CDebug.Assert(false, errMsg);
                    break;
            }
        }
        /// <summary>
        /// 交给工作线程稍后处理(如 RECEIVED_PROTOCAL_BAGS)
        /// </summary>
        public virtual void AddMsg(CMsg msg)
        {
            ExeInstruction(msg);
        }
        #endregion

        protected virtual void ProcessMsgInternal(CMsg msg)
        {
            switch (msg.msg)
            {
                case MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS:
                    // lParam must hold a ProtocalBagsPara here, or the cast throws.
                    AddProtocalBagsToQueue(((ProtocalBagsPara)msg.lParam).bags);
                    break;
                default:
                    if (frmMsgBroadcastor != null)
                    {
                        frmMsgBroadcastor.BroadcastMsg(msg);
                    }
                    break;
            }
        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            // The inherited handling runs first, and only CMsg instances go on to the switch.
            base.ProcessEachMsg(msg);
            if (msg is CMsg)
            {
                ProcessMsgInternal((CMsg)msg);
            }
        }

        protected virtual void ProcessProtocalBag(ProtocalBag bag)
        {
            if (frmMsgBroadcastor != null)
            {
                frmMsgBroadcastor.BroadcastMsg(new CMsg(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG, bag, 0));
            }
        }

        protected override void AfterProcessMsgQueue()
        {
            ProtocalBag bag;
            // Only the dequeue is under the lock, so the form callback in ProcessProtocalBag runs
            // without holding it.
            lock (bagQueue)
            {
                // An empty queue returns without calling anything.
                if (bagQueue.Count == 0) return;
                bag = bagQueue.Dequeue();
            }
            ProcessProtocalBag(bag);
        }

        protected virtual void AfterConnected(object para)
        {
        }

        protected virtual void AfterConnectedSql()
        {
        }

        protected void ClearQueue()
        {
            lock (bagQueue)
            {
                bagQueue.Clear();
            }
        }

        protected void AddProtocalBagsToQueue(List<ProtocalBag> bags)
        {
            lock (bagQueue)
            {
                // A whole batch is enqueued under one lock, so ClearQueue or a dequeue cannot land
                // in the middle of it.
                foreach (ProtocalBag bag in bags)
                {
                    bagQueue.Enqueue(bag);
                }
            }
        }
    }
}
