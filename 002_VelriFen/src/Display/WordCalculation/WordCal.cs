/*
 * Pushes memory values to bound controls after a change, limited to whole-unit addresses that fall
 * inside the changed ranges.
 */
using System.Collections;
using System.Collections.Generic;
using VelriFen.ControllerFrame;

namespace VelriFen.Display.WordCalculation
{
    /// <summary>
    /// 按字（整个单元）的量
    /// </summary>
    public class WordCal
    {
        /// <summary>
        /// 控制器绑定的整单元地址（mems.dicUIRef）落在ranges中的，把内存值带给控件（ValueT）
        /// </summary>
        public void DataSync(List<MemRange> ranges, MemsManager mems)
        {
            foreach (Hashtable ctrlDic in mems.dicUIRef.Values)
            {
                MemAddress a = ctrlDic["memAddress"] as MemAddress;
                // Bit-aligned addresses are skipped. The range test runs first, so
                // GetAlignmentValue is called only for changed addresses, and a false result
                // leaves the control untouched.
                if (a != null && a.AddrType != MemAddress.AddressType.BitAlignment
                    && ranges.Exists(r => r.Contains(a.MemName, a.Addr)) && mems.GetAlignmentValue(a))
                {
                    // The control receives the raw 64-bit value from addrValue.
                    a.ValueT.Value = a.addrValue.u64;
                }
            }
        }
    }
}
