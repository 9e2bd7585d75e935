/*
 * Abstract UserControl base; subclasses display parameter-expression results, which they receive
 * as nested lists of doubles.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 由内存计算结果显示的控件的基类：ApplyMemResult取CtrlAndMemOp.GetParaExpResult的结果
    /// </summary>
    public abstract class MemBinBase : UserControl
    {
        public abstract void ApplyMemResult(List<List<double>> results);
    }
}
