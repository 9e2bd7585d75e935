/*
 * Pre-step for PsBc controls that checks whether the last expression in a list can be evaluated.
 */
using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 参数计算前的自行计算（配置了PsBc的控件）
    /// </summary>
    public class PreCalculator
    {
        /// <summary>
        /// 值取自内存（MemsManager）
        /// </summary>
        public bool bMemDb;
        protected MemsManager mems;

        public PreCalculator(MemsManager mems)
        {
            this.mems = mems;
            // Memory values are used only when a manager is supplied.
            bMemDb = mems != null;
        }

        /// <summary>
        /// 最后一项算不出（如NA）时换成"-1"并返回true
        /// </summary>
        public bool SelfCalculateDelegate(ref List<string> strs)
        {
            try
            {
                // The result is discarded; the call only tests that evaluation succeeds.
                new CalculateEngine(null, mems).CarryoutDecCalExp(strs[strs.Count - 1]);
                return false;
            }
            catch (Exception)
            {
                // Any failure, such as a missing register or unparsable text, puts the sentinel
                // "-1" in place of the expression.
                strs[strs.Count - 1] = "-1";
                return true;
            }
        }
    }
}
