using System;

using VelriFen.Globals;

namespace VelriFen.WorkFlow
{
    public class GeneralProcessFlowAsynCallback : GeneralProcessFlow
    {
        /// <summary>
        /// Runs for each dequeued message on the worker thread.
        /// </summary>
        protected override void ProcessEachMsg( IMsg msg )
        {

        }

        private void postProcessWorkItem( Object state )
        {

        }
    }
}
