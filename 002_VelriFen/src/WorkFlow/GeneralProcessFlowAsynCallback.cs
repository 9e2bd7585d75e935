using System;
using System.Threading;

using VelriFen.Globals;

namespace VelriFen.WorkFlow
{
    public class GeneralProcessFlowAsynCallback : GeneralProcessFlow
    {
        /// <summary>
        /// Runs for each dequeued message on the worker thread: handles it, then runs its
        /// PostProcessor (if any) on the thread pool.
        /// </summary>
        protected override void ProcessEachMsg( IMsg msg )
        {
            msg.Handling();
            CMsg cmsg = msg as CMsg;
            if ( cmsg != null && cmsg.PostProcessor != null )
                ThreadPool.QueueUserWorkItem( postProcessWorkItem, cmsg );
        }

        private void postProcessWorkItem( Object state )
        {
            CMsg msg = (CMsg)state;
            msg.PostProcessor( msg.Para, msg.RetPara );
        }
    }
}
