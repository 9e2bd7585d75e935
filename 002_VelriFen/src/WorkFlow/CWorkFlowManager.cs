namespace VelriFen.WorkFlow
{
    /// <summary>
    /// Broadcaster that ignores every message.
    /// </summary>
    public class DefaultMsgBroadCastor : IMsgBroadCastor
    {
        public void BroadcastMsg( CMsg msg )
        {
        }

        public void AddMsg( CMsg msg )
        {
        }
    }

    /// <summary>
    /// Manager that keys its worker flows by number in htWorkFlow.
    /// </summary>
    public class CStaticWorkFlowManager : CWorkFlow, IWorkFlowManager
    {
        protected CMtHashTable htWorkFlow = new CMtHashTable();

        /// <summary>
        /// Creates a flow of the class that matches the type, gives it the lowest free number
        /// (from 1) and registers it. The flow is not started.
        /// </summary>
        public virtual IWorkFlow CreateWorkFlow( EWorkFlowType workFlowType )
        {
            CWorkFlow wf;
            switch ( workFlowType )
            {
                case EWorkFlowType.GeneralProcess: wf = new GeneralProcessFlow(); break;
                case EWorkFlowType.GeneralProcessAsynCallback: wf = new GeneralProcessFlowAsynCallback(); break;
                default: wf = new CWorkFlow(); break;
            }
            ushort no = 1;
            while ( htWorkFlow.ContainsKey( no ) )
                no++;
            wf.WorkFlowNo = no;
            wf.WorkFlowType = workFlowType;
            wf.WFManager = this;
            htWorkFlow[no] = wf;
            return wf;
        }

        /// <summary>
        /// Overrides must report whether a flow with this number is registered.
        /// </summary>
        public virtual bool ExistWorkFlow( ushort workFlowNo )
        {
            return htWorkFlow.ContainsKey( workFlowNo );
        }

        /// <summary>
        /// Returns null for an unknown number.
        /// </summary>
        public virtual IWorkFlow GetWorkFlow( ushort workFlowNo )
        {
            return htWorkFlow[workFlowNo] as IWorkFlow;
        }

        public virtual IWorkFlow GetWorkFlow( EWorkFlowType workFlowType )
        {
            foreach ( IWorkFlow wf in GetAllWorkFlow() )
                if ( wf.WorkFlowType == workFlowType )
                    return wf;
            return null;
        }

        /// <summary>
        /// Stops the flow and unregisters it; an unknown number is ignored.
        /// </summary>
        public virtual void RemoveWorkFlow( ushort workFlowNo )
        {
            IWorkFlow wf = GetWorkFlow( workFlowNo );
            if ( wf == null )
                return;
            wf.Stop();
            htWorkFlow.Remove( workFlowNo );
        }

        /// <summary>
        /// Stops every flow, then the manager itself.
        /// </summary>
        public override void Stop()
        {
            foreach ( IWorkFlow wf in GetAllWorkFlow() )
                wf.Stop();
            base.Stop();
        }

        public IWorkFlow[] GetAllWorkFlow()
        {
            lock ( htWorkFlow.SyncRoot )
            {
                IWorkFlow[] all = new IWorkFlow[htWorkFlow.Count];
                htWorkFlow.Values.CopyTo( all, 0 );
                return all;
            }
        }
    }

    /// <summary>
    /// Manager whose flows can be created and removed while running, from any thread: a create or
    /// remove runs whole under the table's lock.
    /// </summary>
    public class CDynamicWorkFlowManager : CStaticWorkFlowManager
    {
        public override IWorkFlow CreateWorkFlow( EWorkFlowType workFlowType )
        {
            lock ( htWorkFlow.SyncRoot )
                return base.CreateWorkFlow( workFlowType );
        }

        public override bool ExistWorkFlow( ushort workFlowNo )
        {
            return base.ExistWorkFlow( workFlowNo );
        }

        public override IWorkFlow GetWorkFlow( ushort workFlowNo )
        {
            return base.GetWorkFlow( workFlowNo );
        }

        public override void RemoveWorkFlow( ushort workFlowNo )
        {
            IWorkFlow wf;
            lock ( htWorkFlow.SyncRoot )
            {
                wf = base.GetWorkFlow( workFlowNo );
                htWorkFlow.Remove( workFlowNo );
            }
            if ( wf != null )
                wf.Stop();
        }

        /// <summary>
        /// The manager's own worker loop.
        /// </summary>
        protected override void threadRouteInternal()
        {
            base.threadRouteInternal();
        }

        public override void Stop()
        {
            base.Stop();
        }

    }
}
