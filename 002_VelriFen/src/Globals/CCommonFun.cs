/*
 * Offers a process-wide dictionary of per-object tables and a wait that keeps the UI responsive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace VelriFen.Globals
{
    /// <summary>
    /// 公共函数：全局公共字典，界面不阻塞的等待
    /// </summary>
    public static class CCommonFun
    {
        /// <summary>
        /// 以对象为键的全局公共字典，每个对象一张哈希表（如 CusEventManager 的命名事件）
        /// </summary>
        private static readonly Dictionary<object, Hashtable> commonDic = new Dictionary<object, Hashtable>();

        /// <summary>
        /// Always returns the same dictionary, so a change made by one caller is seen by all.
        /// </summary>
        public static Dictionary<object, Hashtable> GetCommonDic()
        {
            return commonDic;
        }

        /// <summary>
        /// 等待 ms 毫秒，其间照常处理界面消息
        /// </summary>
        public static void Sleep(int ms)
        {
            // The end time is fixed up front, so a zero or negative ms returns at once.
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                // DoEvents runs pending window messages on each pass, so handlers may run, even
                // re-entrantly, during the wait; the 1 ms sleep keeps the loop from spinning.
                Application.DoEvents();
                Thread.Sleep(1);
            }
        }
    }
}
