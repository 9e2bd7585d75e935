using System;
using System.Collections.Generic;

using VelriFen.Globals;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// Worker that takes messages from msgQueue in batches of EachProcessCount (all queued ones when
    /// it is 0 or less), hands each to ProcessEachMsg, then calls AfterProcessMsgQueue and sleeps
    /// SleepMs. AfterProcessMsgQueue also runs on idle passes, so subclasses can check timeouts.
    /// </summary>
    public class GeneralProcessFlow : CWorkFlow
    {
        protected int eachProcessCount;

        protected int sleepMS;

        public List<Object> filterObjs;

        // 设定进行预读入队列的MESSAGE数目
        public int EachProcessCount
        {
            get { return eachProcessCount; }
            set { eachProcessCount = value; }
        }

        // 在处理完每批MESSAGE合后的SLEEP等待
        public int SleepMs
        {
            get { return sleepMS; }
            set { sleepMS = value; }
        }

        // 工作流未被要求停止(Stop)时为Continuous
        protected EGlobalThreadState GlobalThreadState
        {
            get { return workFlowState == EWorkFlowState.STOPPING ? EGlobalThreadState.Stop : EGlobalThreadState.Continuous; }
        }

        protected override void threadRouteInternal()
        {
            // Runs once on the worker thread, before any message is handled.
            InitialRoute();

            // Assigning inside the condition makes the branch below act on the same emptiness
            // check.
            bool bEmpty = true;
            // Keeps going while messages remain, even after the state leaves Continuous (Stop), so
            // the queue drains before the thread ends.
            while ( !( bEmpty = msgQueue.IsEmpty() ) ||
                GlobalThreadState == EGlobalThreadState.Continuous )
            {
                if ( !bEmpty && workFlowState != EWorkFlowState.SUSPENDED )
                {
                    IMsg msg;
                    for ( int i = 0; ( eachProcessCount <= 0 || i < eachProcessCount ) && msgQueue.TryDequeue( out msg ); i++ )
                        ProcessEachMsg( msg );
                    AfterProcessMsgQueue();
                    CommonFunc.ProcessSleep( sleepMS );
                }
                else
                {
                    CommonFunc.ProcessSleep( 150 );
                    AfterProcessMsgQueue();
                }
            }
            this.workFlowState = EWorkFlowState.STOPED;
        }

        protected virtual void InitialRoute()
        {

        }

        protected virtual void AfterProcessMsgQueue()
        {

        }

        protected virtual void ProcessEachMsg( IMsg msg )
        {
        }
    }
}
