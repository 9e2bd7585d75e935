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
        protected CMtHashTable htWorkFlow;

        public virtual IWorkFlow CreateWorkFlow( EWorkFlowType workFlowType )
        {
            return null;
        }

        /// <summary>
        /// Overrides must report whether a flow with this number is registered.
        /// </summary>
        public virtual bool ExistWorkFlow( ushort workFlowNo )
        {
            return true;
        }

        public virtual IWorkFlow GetWorkFlow( ushort workFlowNo )
        {
            return null;
        }

        public virtual IWorkFlow GetWorkFlow( EWorkFlowType workFlowType )
        {
            return null;
        }

        public virtual void RemoveWorkFlow( ushort workFlowNo )
        {
        }

        /// <summary>
        /// Overrides stop the manager itself.
        /// </summary>
        public override void Stop()
        {

        }

        public IWorkFlow[] GetAllWorkFlow()
        {
            return null;
        }
    }

    /// <summary>
    /// Manager whose flows can be created and removed while running.
    /// </summary>
    public class CDynamicWorkFlowManager : CStaticWorkFlowManager
    {
        public override IWorkFlow CreateWorkFlow( EWorkFlowType workFlowType )
        {
            return null;
        }

        public override bool ExistWorkFlow( ushort workFlowNo )
        {
            return true;
        }

        public override IWorkFlow GetWorkFlow( ushort workFlowNo )
        {
            return null;
        }

        public override void RemoveWorkFlow( ushort workFlowNo )
        {
        }

        /// <summary>
        /// The manager's own worker loop.
        /// </summary>
        protected override void threadRouteInternal()
        {
          
        }

        public override void Stop()
        {
    
        }

    }
}
