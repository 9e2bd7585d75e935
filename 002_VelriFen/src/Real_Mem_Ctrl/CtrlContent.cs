/*
 * Turns a control's configuration into memory cells: one PreMemContent per address in the
 * parameter expressions, a read cell, and a write cell that decides whether the control is
 * editable. SaveCtrlToMem writes the control's current value back through the write cell.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 控件配置所指的内存：参数式中的各地址（paraConts），读地址（没有配置时为第一个参数地址），
    /// 写地址（控件值的中间变量），以及显示条件
    /// </summary>
    public class CtrlContent
    {
        public CtrlCfgInfoCls ctrlCfg;
        public List<PreMemContent> paraConts = new List<PreMemContent>();
        public PreMemContent conReadMemCont;
        public PreMemContent conWriteMemCont;
        public string viCode;

        public CtrlContent(CtrlCfgInfoCls cfg, MemsManager mems)
        {
            ctrlCfg = cfg;
            viCode = cfg.ViCode;
            // The expressions are joined with '|' exactly as PreMemContent joins them, so the
            // count here and the per-index matches there agree.
            int count = CalculateEngine.rAddr.Matches(string.Join("|", cfg.ParaExps)).Count;
            for (int i = 0; i < count; i++)
            {
                paraConts.Add(new PreMemContent(this, i, mems));
            }
            conWriteMemCont = PreMemContent.Parse(cfg.WriteAddr);
            // With no read address the first parameter address is read; with neither, the read
            // cell is null.
            conReadMemCont = PreMemContent.Parse(cfg.ReadAddr) ?? (paraConts.Count > 0 ? paraConts[0] : null);
        }

        public bool IsReadOnly()
        {
            return conWriteMemCont == null;
        }

        /// <summary>
        /// 控件的值存入写地址：ICtrlDataAccess控件给出的数据，其余控件文字的数值（取整）；只读的控件不存
        /// </summary>
        public void SaveCtrlToMem(MemsManager mems)
        {
            if (IsReadOnly()) return;
            Control ctrl = ctrlCfg.ctrl;
            // Text is parsed in the invariant culture and rounded to even, so "12.5" stores 12.
            // Non-numeric text throws FormatException, and a negative number keeps its
            // two's-complement bits through the long cast.
            List<ulong> data = ctrl is ICtrlDataAccess ? ((ICtrlDataAccess)ctrl).GetData()
                : new List<ulong> { (ulong)(long)Math.Round(double.Parse(ctrl.Text, CultureInfo.InvariantCulture)) };
            // The values go to consecutive aligned units, starting at the write address.
            mems.SetAlignmentValues(conWriteMemCont.MemName, conWriteMemCont.Addr, data.ToArray());
        }
    }
}
