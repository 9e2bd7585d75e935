/*
 * Tracks parameter units for a form and gives the workflow and register helpers. ParaConSer
 * remembers a unit's value and colours writable units blue, or red once the memory value differs
 * from what was remembered. MemUnitWorkFlow carries the memory, log and writer used by the two
 * static helpers. Those helpers set an input register or pass a range to the writer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBase
{
    /// <summary>
    /// 窗体的参数服务：记下单元的值（DBUnitKeepInMind）；可写的单元为参数项，
    /// 其颜色为蓝，值与记下的不同时为红
    /// </summary>
    public class ParaConSer
    {
        public MemsManager Mems;
        protected Dictionary<MemUnit, double> kept = new Dictionary<MemUnit, double>();

        public bool IsParameterItem(MemUnit unit, out Color clr)
        {
            double v;
            clr = SystemColors.ControlText;
            // A null or read-only unit is not a parameter and keeps the normal text colour.
            if (unit == null || unit.RWRight == RWPermission.READ)
                return false;
            // A unit never remembered stays blue; the comparison is exact double equality.
            clr = kept.TryGetValue(unit, out v) && v != MemAndCfgFileInteract.GetMemUnitValue(Mems, unit, false) ? Color.Red : Color.Blue;
            return true;
        }

        /// <summary>
        /// 记下单元在内存中的原值，memVal也取这个值
        /// </summary>
        public void DBUnitKeepInMind(MemUnit unit, LogFileWraper log)
        {
            double v = MemAndCfgFileInteract.GetMemUnitValue(Mems, unit, false);
            kept[unit] = v;
            // The value is cast through long, so a fraction is cut off (2.7 gives 2) and -1
            // becomes 18446744073709551615.
            unit.memVal = (ulong)(long)v;
            if (log != null)
                log.WriteLogWithTime(unit.sign + " = " + v);
        }
    }

    /// <summary>
    /// 窗体的寄存器工作流：寄存器映射Mems、日志log；Writer把从某地址起的若干寄存器写出（如经总线写到控制器）
    /// </summary>
    public class MemUnitWorkFlow
    {
        public MemsManager Mems;
        public LogFileWraper log;
        /// <summary>
        /// While Writer is null, RealNetWorkMemIO.SetMem does nothing.
        /// </summary>
        public Action<MemAddress, int> Writer;
    }

    public static class ModbusMapProc
    {
        /// <summary>
        /// 寄存器映射中输入寄存器offset的值
        /// </summary>
        public static void SetRegisterValue(MemUnitWorkFlow wf, int offset, int value)
        {
            // The value is cut to 16 bits, so 70000 is stored as 4464; the block is always the one
            // named after INPREG.
            wf.Mems.SetUshortValue(MemAddress.AddressType.INPREG.ToString(), offset, (ushort)value);
        }
    }

    public static class RealNetWorkMemIO
    {
        /// <summary>
        /// 从addr起的len个寄存器交给工作流写出
        /// </summary>
        public static void SetMem(MemUnitWorkFlow wf, MemAddress addr, int len)
        {
            if (wf.Writer != null)
                wf.Writer(addr, len);
        }
    }
}
