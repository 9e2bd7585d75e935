/*
 * Maps registers to the control tables bound to them. MemSpell gives a base address and an offset.
 * MemUIRefDic keys each table by its control and searches the tables by memAddress. Lookups by
 * address check block name and address; lookups by MemSpell check only the summed address. Both
 * return a shallow copy of the first match in enumeration order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VelriFen.ControllerFrame
{
    // 地址Addr起的第Ele个单元
    public class MemSpell
    {
        public int Addr;
        public ushort Ele;
    }

    /// <summary>
    /// 控件 → 控件字典（ctrlDic，含"memAddress"）的登记表，内存变化时按地址找到绑定的控件字典
    /// </summary>
    public class MemUIRefDic : Dictionary<object, Hashtable>
    {
        // 绑定到同一内存块同一地址的第一个控件字典的拷贝，没有时为null
        public Hashtable GetCopy(MemAddress addr)
        {
            return Find(a => a.MemName == addr.MemName && a.Addr == addr.Addr);
        }

        public Hashtable GetCopy(MemSpell spell)
        {
            // The block name is not checked: Addr 100 with Ele 3 matches address 103 in any block.
            return Find(a => a.Addr == spell.Addr + spell.Ele);
        }

        protected Hashtable Find(Predicate<MemAddress> match)
        {
            foreach (Hashtable ctrlDic in Values)
            {
                // Tables without a memAddress are skipped.
                MemAddress a = ctrlDic["memAddress"] as MemAddress;
                if (a != null && match(a))
                {
                    // The copy is shallow, so changing its keys does not affect the stored table,
                    // but shared values are shared.
                    return (Hashtable)ctrlDic.Clone();
                }
            }
            return null;
        }
    }

    // 显示前需经格式换算的地址
    public class FormatOutDic
    {
        public List<int> Dots = new List<int>();
    }
}
