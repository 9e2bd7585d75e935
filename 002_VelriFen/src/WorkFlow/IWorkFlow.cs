/*
 * Declares the workflow contracts. A manager creates workflows by EWorkFlowType and finds, lists
 * or removes them by WorkFlowNo. Each workflow is started and stopped and receives IMsg
 * instructions through ExeInstruction or ExeInstructionPrior. EGlobalThreadState is a batch loop's
 * keep-waiting flag, and IWorkAndRet is one step that returns a result.
 */
using System;

namespace VelriFen.WorkFlow
{
    /// <summary>
    /// 工作流状态
    /// </summary>
    public enum EWorkFlowState { STOPED, RUNNING, SUSPENDED, STOPPING }

    /// <summary>
    /// 工作流类型，工作流管理者按类型创建工作流
    /// </summary>
    public enum EWorkFlowType { Common, GeneralProcess, GeneralProcessAsynCallback }

    /// <summary>
    /// 批处理工作流的运行状态：Continuous时继续等待消息
    /// </summary>
    public enum EGlobalThreadState { Continuous, Stop }

    public interface IWorkFlow
    {
        /// <summary>
        /// UInt16 is the same type as the ushort that IWorkFlowManager's lookups take.
        /// </summary>
        UInt16 WorkFlowNo { get; set; }
        EWorkFlowType WorkFlowType { get; set; }
        IWorkFlowManager WFManager { get; set; }
        void Start();
        void Stop();
        void ExeInstruction(IMsg instruciton);
        void ExeInstructionPrior(IMsg instruciton);
    }

    public interface IWorkFlowManager
    {
        IWorkFlow CreateWorkFlow(EWorkFlowType workFlowType);
        bool ExistWorkFlow(ushort workFlowNo);
        IWorkFlow GetWorkFlow(ushort workFlowNo);
        /// <summary>
        /// Looks up by type rather than by number, so it names one workflow even where several of
        /// that type could exist.
        /// </summary>
        IWorkFlow GetWorkFlow(EWorkFlowType workFlowType);
        void RemoveWorkFlow(ushort workFlowNo);
        void Stop();
        IWorkFlow[] GetAllWorkFlow();
    }

    /// <summary>
    /// 工作流中的一个工作步骤，执行后返回结果
    /// </summary>
    public interface IWorkAndRet
    {
        object Work(params object[] paras);
    }
}
