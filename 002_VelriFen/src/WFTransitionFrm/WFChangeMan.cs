/*
 * Drives a table-based state machine: each registered node maps events from one state to target
 * states and carries routines to run on entering and leaving that state. OccurEvent finds the node
 * of the current state, records the previous and new state, then runs the change either directly
 * or by queuing a message through the inherited asynchronous flow, whose ProcessEachMsg runs the
 * same change routine. The change routine holds stateChangeLock and then the dictionary lock, so
 * AddWFNode cannot replace nodes while the routines of one change are running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelriFen.WorkFlow;

namespace VelriFen.WFTransitionFrm
{
    /// <summary>
    /// 状态切换机
    /// 多种复杂状态切换通过给WFNode类型进行添加
    /// </summary>
    /// <typeparam name="StateT"></typeparam>
    /// <typeparam name="EventT"></typeparam>
    public class WFChangeMan<StateT, EventT> : GeneralProcessFlowAsynCallback
    {
        #region 私有变量

        Dictionary<StateT, WFNode<StateT, EventT>> dic = new Dictionary<StateT, WFNode<StateT, EventT>>();
        protected StateT preState, curState, intialState;
        WorkBody ki;

        /// <summary>
        /// 状态改变锁,在某些情况需要等待状态切换后，可使用状态监视锁
        /// </summary>
        protected object stateChangeLock = new object();
        #endregion

        #region 公开属性

        /// <summary>
        /// 状态转移类型集合
        /// </summary>
        public Dictionary<StateT, WFNode<StateT, EventT>> WFDic
        {
            get { return dic; }
            set { dic = value; }
        }

        /// <summary>
        /// 添加状态转移类型集合
        /// </summary>
        /// <param name="node">状态转移数据</param>
        public void AddWFNode(WFNode<StateT, EventT> node)
        {
            // A node for a state that is already present replaces the old one instead of throwing,
            // because the indexer assigns.
            lock (dic)
                dic[node.State] = node;
        }

        /// <summary>
        /// 添加状态转移类型集合
        /// </summary>
        /// <param name="state">当前状态</param>
        /// <param name="events">状态相应事件</param>
        /// <param name="ToStates">对应事件执行后的新状态</param>
        /// <param name="workRoute">进入该状态的工作流程</param>
        /// <param name="stoppedRoute">离开改状态的工作流程</param>
        public void AddWFNode(StateT state, List<EventT> events
            , List<StateT> ToStates, WorkBody workRoute = null, WorkBody stoppedRoute = null)
        {

            // Events and target states are paired by index, so both lists must have the same
            // length.
            if (events.Count != ToStates.Count) throw new Exception("事件集与新状态集维数不一致！");

            WFNode<StateT, EventT> node = new WFNode<StateT, EventT>();
            node.State = state;

            // Example: events [A, B] with ToStates [S1, S2] gives A→S1 and B→S2; a repeated event
            // keeps the later target.
            for (int i = 0; i < events.Count; i++)
                node.EventTranDic[events[i]] = ToStates[i];

            node.WorkRoute = workRoute;
            node.StoppedWorkRoute = stoppedRoute;

            this.AddWFNode(node);
        }

        public void ChangeWFRoute(StateT state, WorkBody workRoute = null, WorkBody stoppedRoute = null)
        {
            // The indexer throws KeyNotFoundException when the state has no node; passing no
            // routines clears both routines.
            WFNode<StateT, EventT> node = this.dic[state];
            node.WorkRoute = workRoute;
            node.StoppedWorkRoute = stoppedRoute;
        }

        /// <summary>
        /// 上一个状态
        /// </summary>
        public StateT PreState
        {
            get { return preState; }
            set { preState = value; }
        }

        /// <summary>
        /// 当前状态
        /// </summary>
        public StateT CurState
        {
            get { return curState; }
            set { curState = value; }
        }

        /// <summary>
        /// 初始状态
        /// </summary>
        public StateT IntialState
        {
            get { return intialState; }
            set
            {
                intialState = value;
                // Setting the initial state also makes it the current state, without touching
                // preState.
                this.curState = value;
            }
        }

        #endregion

        #region 公开事件

        public event WorkBody OnStateChanged;

        #endregion

        #region 公开方法

        /// <summary>
        /// 触发一种事件，使状态转移到另一种状态
        /// </summary>
        /// <param name="evt"></param>
        public void OccurEvent(EventT evt, bool bSyncExecute = false)
        {
            // If no node matches curState, the loop ends without any change or routine.
            foreach (var o in dic)
            {
                //根据状态转移类型配置获取下一个状态
                if (o.Key.Equals(curState))
                {
                    // An event that is not configured for the current state throws
                    // KeyNotFoundException before preState or curState change.
                    StateT state = o.Value.EventTranDic[evt];

                    //控制状态切换
                    this.preState = this.curState;
                    this.curState = state;

                    if (bSyncExecute)
                        StateChangeRoute(new TextMsg(ConstParameters.STATE_CHANGE));
                    else
                    {
                        TextMsg textMsg = new TextMsg(ConstParameters.STATE_CHANGE);

                        // The message reaches ProcessEachMsg through the inherited flow, and Wait
                        // keeps this call from returning until the message has been handled.
                        this.ExeInstruction(textMsg);
                        textMsg.Wait();
                    }

                    break;
                }
            }
        }

        #endregion


        #region 内部方法
        /// <summary>
        /// 状态切换流程
        /// </summary>
        /// <param name="msg"></param>
        protected void StateChangeRoute(IMsg msg)
        {
            lock (stateChangeLock)
            {
                lock (dic)
                {
                    // When the event maps a state to itself, preState equals curState, and no
                    // handler or routine runs.
                    if (this.PreState != null && this.PreState.Equals(this.curState)) return;
                    // Subscribers are notified before either node routine runs.
                    if (OnStateChanged != null) OnStateChanged(msg);
                    // Then the leaving routine of the previous state and the entering routine of the new one.
                    WFNode<StateT, EventT> node;
                    if (this.PreState != null && dic.TryGetValue(this.PreState, out node) && node.StoppedWorkRoute != null) node.StoppedWorkRoute(msg);
                    if (dic.TryGetValue(this.curState, out node) && node.WorkRoute != null) node.WorkRoute(msg);
                }
            }

        }

        protected override void ProcessEachMsg(IMsg msg)
        {
            // The change runs before the base handling, so the waiting caller resumes only after
            // the routines have finished.
            StateChangeRoute(msg);
            // Handling the message releases the caller waiting in OccurEvent.
            base.ProcessEachMsg(msg);
        }

        #endregion
    }
}
