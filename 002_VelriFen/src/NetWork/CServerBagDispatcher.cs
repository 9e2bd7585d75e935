using System.Collections;


using AppCommonClassLibrary.AppCommonClass;
using VelriFen.WorkFlow;

namespace VelriFen.NetWork
{
	public class CServerBagDispatcher : CWorkFlow, IMsgBroadCastor
	{
		protected Hashtable dccBagQueues;

        public CLogFileAutoPaging log;		

		protected override void threadRouteInternal()
		{ ;
		}
		/// <summary>
		/// DCC协议解析 和分发
		/// </summary>		
		protected void DCCProtocalBagAnalyserAndDispatcher(ProtocalBag bag)
        {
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
