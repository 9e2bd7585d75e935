using System.Collections;
using System.Collections.Generic;


using AppCommonClassLibrary.AppCommonClass;
using VelriFen.WorkFlow;

namespace VelriFen.NetWork
{
	/// <summary>
	/// Server side: the bags each session sends (AddMsg with RECEIVED_PROTOCAL_BAGS) wait in that
	/// session's queue; the worker takes one bag per session in turn and broadcasts it as
	/// MSG_PROCESS_PROTOCAL_BAG (wParam the bag, lParam its session).
	/// </summary>
	public class CServerBagDispatcher : CWorkFlow, IMsgBroadCastor
	{
		protected Hashtable dccBagQueues = new Hashtable();

        public CLogFileAutoPaging log;		

		protected override void threadRouteInternal()
		{
			while (workFlowState != EWorkFlowState.STOPPING)
			{
				List<ProtocalBag> bags = new List<ProtocalBag>();
				lock (dccBagQueues)
				{
					foreach (Queue<ProtocalBag> queue in dccBagQueues.Values)
					{
						if (queue.Count > 0) bags.Add(queue.Dequeue());
					}
				}
				foreach (ProtocalBag bag in bags)
				{
					DCCProtocalBagAnalyserAndDispatcher(bag);
				}
				if (bags.Count == 0) CommonFunc.ProcessSleep(10);
			}
			workFlowState = EWorkFlowState.STOPED;
		}
		/// <summary>
		/// DCC协议解析 和分发
		/// </summary>		
		protected void DCCProtocalBagAnalyserAndDispatcher(ProtocalBag bag)
        {
            BroadcastMsg(new CMsg(MsgCommonWithNet.MSG_PROCESS_PROTOCAL_BAG, bag, bag.FromWhere));
        }

        /// <summary>
        /// 收到的包按会话排队
        /// </summary>
        public virtual void AddMsg(CMsg msg)
        {
            if (msg.msg != MsgCommonWithNet.RECEIVED_PROTOCAL_BAGS) return;
            lock (dccBagQueues)
            {
                foreach (ProtocalBag bag in ((ProtocalBagsPara)msg.lParam).bags)
                {
                    object key = (object)bag.FromWhere ?? this;
                    if (!dccBagQueues.ContainsKey(key)) dccBagQueues[key] = new Queue<ProtocalBag>();
                    ((Queue<ProtocalBag>)dccBagQueues[key]).Enqueue(bag);
                }
            }
        }
        public IMsgBroadCastor msgBroadcastor;
        /// <summary>
        /// Forwards only when msgBroadcastor is set; with none, the message is dropped without
        /// error.
        /// </summary>
        public virtual void BroadcastMsg(CMsg msg)
        {
            if (msgBroadcastor != null)
            {
                msgBroadcastor.BroadcastMsg(msg);
            }
        }
	}
}
