/*
 * Runs a message queue on its own background thread. Start sets the state to RUNNING and launches
 * threadRouteInternal, which takes one message at a time and calls its Handling method.
 * ExeInstruction enqueues normally and ExeInstructionPrior through the queue's top-priority
 * insert. A message that CanAnalyzeInstruction refuses goes back to the front, and the value the
 * queue returns for it is kept in ins; after ten empty passes each kept value is raised to top
 * priority and ins is emptied. The shared workFlowState field steers the loop: SUSPENDED makes it
 * sleep, and STOPPING makes it exit and set STOPED, which Stop waits for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 消息队列处理方式，目前有：
    /// FIFO:先进先出，最先提交的消息先执行。
    /// FILO:先进后出。
    /// </summary>
    public enum EMsgQueueHandlingWay { FIFO, FILO}
    /// <summary>
    /// 本类本质上是一个虚拟机，通过解释执行自己实现的指令集来完成相应的动作和功能。
    /// 指令集由一系列的类组成，指令集解释器就是本类的一组函数。
    /// 可以通过派生类来层层增加新的指令
    /// 每个工作流由专属的工作线程，主消息队列（加入方式有FIFO、FILO两种方式，默认为FIFO）
    /// 一个消息队列。
    /// 消息队列中可以放置两类消息：指令及，纯消息。
    /// 一个指令由若干条消息组成，接收到的指令会放置在每个工作流的消息队列
    /// 中，工作线程从控制台循环从队列中取出消息，解析消息，如果是指令消息，交由指令执行器执行，纯消息交由消息解析器解析。
    /// 
    /// 给消息队列添加消息的函数统一命名为ExeInstruction
    /// 优先级最高的消息入队函数命名为ExeInstructionPrior
    /// </summary>
    public class CWorkFlow : IWorkFlow, IDisposable
    {
        /// <summary>
        /// 所有工作流有一个编号
        /// </summary>
        protected UInt16 workFlowNo;
        public UInt16 WorkFlowNo
        {
            get { return workFlowNo; }
            set { workFlowNo = value; }
        }
        /// <summary>
        /// 工作流状态
        /// </summary>
        protected EWorkFlowState workFlowState;
        /// <summary>
        /// Plain field access with no locking; the worker thread reads this value on every pass,
        /// and setting it here skips the checks in Suspend and Resume.
        /// </summary>
        public EWorkFlowState WorkFlowState
        {
            get { return workFlowState; }
            set { workFlowState = value; }
        }
        /// <summary>
        /// 工作流类型
        /// </summary>
        protected EWorkFlowType workFlowType;
        public EWorkFlowType WorkFlowType
        {
            get { return workFlowType; }
            set { workFlowType = value; }
        }

        /// <summary>
        /// 工作流管理者
        /// </summary>
        protected IWorkFlowManager wfManager;
        public IWorkFlowManager WFManager
        {
            get { return wfManager; }
            set { wfManager = value; }
        }

        #region 工作流的线程操作相关变量
        /// <summary>
        /// 该工作线程
        /// </summary>
        protected Thread workThread;
        #endregion

        #region 工作流消息队列操作相关变量
        /// <summary>
        /// 消息队列类,线程安全队列类。
        /// </summary>
        protected CThreadSafeQueue<IMsg> msgQueue = new CThreadSafeQueue<IMsg>();

        /// <summary> 
        /// 用于存放被阻塞的指令。将ExeInstruction加入队列的指令方便地转移到ExeInstructionPrior对应的队列中而不用重新遍历查找
        /// 该属性一般不必要公开为外部使用。
        /// super指令需要用到该属性。
        /// </summary>
        protected List<int> ins = new List<int>();
        #endregion

        /// <summary>
        /// 启动工作线程
        /// </summary>
        public virtual void Start()
        {   
            // A second Start while the thread is alive does nothing, so Start never runs two loops
            // at once.
            if (workThread != null && workThread.IsAlive)
                return;
            // The state is set before the thread starts, so the new loop cannot read a STOPPING
            // left from an earlier Stop and exit on its first pass.
            this.workFlowState = EWorkFlowState.RUNNING;
            workThread = new Thread(threadRouteInternal);
            // A background thread does not keep the process alive once all foreground threads end.
            workThread.IsBackground = true;
            workThread.Start();
        }

        /// <summary>
        /// 停止工作流
        /// </summary>
        public virtual void Stop()
        {
            //工作线程没有运行时即为已停止
            if (workThread == null || !workThread.IsAlive)
            {
                this.workFlowState = EWorkFlowState.STOPED;
                return;
            }
            // The loop reads this value only at the top of each pass, so a message already in
            // Handling finishes first. Join then waits for the loop to set STOPED; it is skipped
            // on the work thread, because a thread joining itself would never return.
            this.workFlowState = EWorkFlowState.STOPPING;
            //等待工作线程退出（在工作线程自身中调用时不等待）
            if (Thread.CurrentThread != workThread)
                workThread.Join();
        }
        /// <summary>
        /// 挂起
        /// </summary>
        public virtual void Suspend()
        {
            // Suspend and Resume only switch the flag, and the loop notices at its next pass; any
            // other state, such as STOPPING, is left unchanged.
            if (this.workFlowState == EWorkFlowState.RUNNING)
                this.workFlowState = EWorkFlowState.SUSPENDED;
        }
        /// <summary>
        /// 继续正常运行
        /// </summary>
        public virtual void Resume()
        {
            if (this.workFlowState == EWorkFlowState.SUSPENDED)
                this.workFlowState = EWorkFlowState.RUNNING;
        }

        public int MsgCount
        {
            get 
            {
                return msgQueue.Count;
            }
        }

        /// <summary>
        /// 对指令按FIFO进行入队
        /// </summary>
        /// <param name="instruciton"></param>
        public virtual void ExeInstruction(IMsg instruciton)
        {
            msgQueue.Enqueue(instruciton);
        }

        /// <summary>
        /// 对指令进行优先入队。
        /// </summary>
        /// <param name="instruciton"></param>
        public virtual void ExeInstructionPrior(IMsg instruciton)
        {
            msgQueue.EnqueueWithTopLevelPriorAt(instruciton, 0);
        }

        /// <summary>
        /// 工作线程主体函数:内置解释器
        /// </summary>
        protected virtual void threadRouteInternal()
        {
            // Counts passes that found no message; it is reset after each promotion and whenever a
            // refused message is recorded.
            int cntNonHandling=0;
            while (true)
            {
                //判定工作流的运行状态
                if (this.workFlowState == EWorkFlowState.STOPPING)
                    break;
                //挂起时不取消息
                if (this.workFlowState == EWorkFlowState.SUSPENDED)
                {
                    // Sleeping 10 ms between checks keeps a suspended flow from spinning at full
                    // CPU.
                    Thread.Sleep(10);
                    continue;
                }
                //从消息队列队列中取一个消息,然后分析这个消息
                IMsg msg = this.msgQueue.Dequeue(); 
                //取到消息时已被挂起：放回队首，恢复后再处理
                if (msg != null && this.workFlowState == EWorkFlowState.SUSPENDED)
                {
                    // The state can change on another thread between the check above and Dequeue,
                    // so a message taken just as the flow was suspended goes back to the front.
                    this.msgQueue.EnqueueWithTopLevelPriorAt(msg, 0);
                    continue;
                }
                if (msg != null)
                {
                    //分析这条消息
                    //首先检测是否允许分析这条指令
                    if (CanAnalyzeInstruction(msg))
                    {
                        //可分析则继续解析该消息并执行相应的工作流动作
                        msg.Handling();
                    }
                    else
                    {
                        //将该指令入到优先队列中变为优先指令（意为被挂起优先执行）
                        long result = msgQueue.EnqueueWithTopLevelPriorAt(msg,0);
                        // A result of -1 from the priority insert is neither recorded in ins nor
                        // resets the empty-pass count.
                        if(result==-1)
                            continue;
                        cntNonHandling = 0;
                        //将被阻塞的指令入到ins中待后续提高其优先级。
                        if (!this.ins.Contains((int)result))
                            this.ins.Add((int)result);
                    }
                }
                else
                {
                    cntNonHandling++;
                }

                // Reached every ten empty passes; every index in ins is promoted once, then ins is
                // emptied.
                if (cntNonHandling >= 10)
                {
                    cntNonHandling = 0;
                    for (int i = 0; i < this.ins.Count; i++)
                    {
                        msgQueue.EnqueueTopLevelPrior(ins[i]);
                    }
                    ins.Clear();
                }
            }
            //退出该函数的时间点为工作流状态为：STOPING
            this.workFlowState = EWorkFlowState.STOPED;
        }
        /// <summary>
        /// 内置核心解释器
        /// </summary>
        protected virtual void threadRoute()
        {
            //从消息队列队列中取一个消息,然后分析这个消息
            while (true)
            {
                //判定工作流的运行状态
                if (this.workFlowState == EWorkFlowState.STOPPING)
                    break;

                // As in threadRouteInternal, a message refused by CanAnalyzeInstruction is
                // re-queued at the front; an empty queue makes the loop spin without waiting.
                IMsg msg;
                if (this.msgQueue.TryDequeue(out msg))
                {
                    //分析这条消息
                    //首先检测是否允许分析这条指令
                    if (CanAnalyzeInstruction(msg))
                    {
                        //可分析则继续解析该消息并执行相应的工作流动作
                        msg.Handling();
                    }
                    else
                        this.msgQueue.EnqueueWithTopLevelPriorAt(msg, 0);
                }
            }
            //退出该函数的时间点为工作流状态为：STOPING
            this.workFlowState = EWorkFlowState.STOPED;
        }

        /// <summary>
        /// 判定是否允许执行这个指令
        /// </summary>
        /// <param name="instruction"></param>
        /// <returns></returns>
        public virtual bool CanAnalyzeInstruction(IMsg instruction)
        {
            // The base class accepts every message; a derived flow can return false to hold one
            // back, which sends it to the front of the queue and records it in ins.
            return true;
        }

        /// <summary>
        /// 释放资源并清空
        /// </summary>
        public void Dispose()
        {
            // Stop comes first, so the worker has left its loop before the queue is emptied,
            // unless Dispose runs on the work thread; messages still queued are dropped unhandled.
            Stop();
            msgQueue.Clear();
        }
        /// <summary>
        /// 清除除已经分析完毕但还没到执行时间的指令外的其它所有指令
        /// </summary>
        public void ClearRestInstruction()
        {
            // ins holds values the queue returned for messages that are being cleared now, so both
            // are emptied together; the flow's state and thread are left as they are.
            msgQueue.Clear();
            ins.Clear();
        }

    }
}
