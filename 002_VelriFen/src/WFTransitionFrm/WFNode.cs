using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.WorkFlow;

namespace VelriFen.WFTransitionFrm
{
    public class WFNode<StateT, EventT>
    {
        public StateT curState;
        public CWorkFlowEx wf;
        public Dictionary<EventT, StateT> event2States;

        public WFNode()
        {}

        /// <summary>
        /// events and ToStates are paired by index. ToStates needs at least events.Count items, and
        /// a duplicate event throws in Dictionary.Add.
        /// </summary>
        public WFNode(StateT state, List<EventT> events, List<StateT> ToStates, WorkBody workRoute = null, WorkBody stoppedRoute = null)
        {
            curState = state;
            wf = new CWorkFlowEx(workRoute, stoppedRoute);
            event2States = new Dictionary<EventT, StateT>(ToStates.Count);
            for (int i = 0; i < events.Count; ++i)
            {
                event2States.Add(events[i], ToStates[i]);
                wf.AddTransition(events[i], state, ToStates[i], null, null);
            }
            // Adds a self-transition on the default last event, so that event leaves the node in
            // its state.
            wf.AddTransition(WorkflowContext.DEF_LAST_EVENT, state, state);
        }
    }
}
