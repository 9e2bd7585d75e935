/*
 * Holds one state-machine node: its state, the next state for each event, and two WorkBody routes.
 * It only stores these and runs nothing itself.
 */
using System.Collections.Generic;
using VelriFen.WorkFlow;

namespace VelriFen.WFTransitionFrm
{
    /// <summary>
    /// 节点定义，包含当前状态以及对应事件转换的处理方式
    /// </summary>
    /// <typeparam name="StateT">状态类型</typeparam>
    /// <typeparam name="EventT">事件类型</typeparam>
    public class WFNode<StateT, EventT>
    {
        #region 私有变量
        /// <summary>
        /// Starts empty, so a new node has no transitions. Dictionary keys are unique, so each
        /// event maps to one target state. The setter replaces the whole map and can leave it null.
        /// </summary>
        private Dictionary<EventT, StateT> eventTranDic = new Dictionary<EventT, StateT>();
        private StateT state;
        /// <summary>
        /// Both routes stay null until they are assigned.
        /// </summary>
        private WorkBody workRoute,stoppedWorkRoute;
        #endregion

        /// <summary>
        /// 获取或设置事件触发变量集合
        /// </summary>
        public Dictionary<EventT, StateT> EventTranDic
        {
            get { return eventTranDic; }
            set { eventTranDic = value; }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public StateT State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// 进入当前状态的工作流程
        /// </summary>
        public WorkBody WorkRoute
        {
            get { return workRoute; }
            set { workRoute = value; }
        }

        /// <summary>
        /// 离开当前状态的工作流程
        /// </summary>
        public WorkBody StoppedWorkRoute
        {
            get { return stoppedWorkRoute; }
            set { stoppedWorkRoute = value; }
        }
    }
}
