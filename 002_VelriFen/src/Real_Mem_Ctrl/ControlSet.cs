/*
 * Copies bit-field register values into their bound controls for the given memory ranges.
 */
using System.Collections;
using System.Collections.Generic;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 按位的控制量
    /// </summary>
    public class ControlSet
    {
        /// <summary>
        /// 控制器绑定的位地址（mems.dicUIRef）落在ranges中的，把内存中的位段值带给控件（ValueT）
        /// </summary>
        public void BinaryControlControl(List<MemRange> ranges, MemsManager mems)
        {
            foreach (Hashtable ctrlDic in mems.dicUIRef.Values)
            {
                MemAddress a = ctrlDic["memAddress"] as MemAddress;
                // Short-circuiting means GetBitLenValue runs only for bit-aligned addresses inside
                // a range, and a false result from it skips the control.
                if (a != null && a.AddrType == MemAddress.AddressType.BitAlignment
                    && ranges.Exists(r => r.Contains(a.MemName, a.Addr)) && mems.GetBitLenValue(a))
                {
                    // The read leaves the field in addrValue.u64, which becomes the control's
                    // value.
                    a.ValueT.Value = a.addrValue.u64;
                }
            }
        }
    }
}
