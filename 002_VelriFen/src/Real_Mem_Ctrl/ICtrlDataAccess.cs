/*
 * Contract for controls that move their own values. CtrlAndMemOp pushes computed parameters in
 * through LoadData and reads stored values out through GetData, bounded by MinBorder..MaxBorder.
 */
using System.Collections.Generic;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 自己与内存交换数据的控件：GetData给出要存入写地址的值，LoadData取CtrlAndMemOp算出的参数值，
    /// MinBorder/MaxBorder为值的范围
    /// </summary>
    public interface ICtrlDataAccess
    {
        List<ulong> GetData();
        int MinBorder { get; set; }
        int MaxBorder { get; set; }
        void LoadData(MemsManager mems, CtrlAndMemOp CtrlMemOp, List<List<double>> paraLs);
    }
}
