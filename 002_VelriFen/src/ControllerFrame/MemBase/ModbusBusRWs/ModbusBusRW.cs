using VelriFen.WorkFlow;
using VelriFen.ModbusBus;

namespace VelriFen.ControllerFrame.MemBase.ModbusBusRWs
{
    /// <summary>
    /// 总线的读写指令：交给总线（CModbusBus）后在它的工作线程上执行（Handling），经Bus读写控制器，
    /// 执行完后在线程池上调用PostProcessor(Para, RetPara)
    /// </summary>
    public class ModbusBusRW : CMsg
    {
        /// <summary>
        /// 执行本指令的总线，总线取出指令时设定
        /// </summary>
        public CModbusBus Bus;
    }
}
