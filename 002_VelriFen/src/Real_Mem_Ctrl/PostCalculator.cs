/*
 * Post-step for PsBc controls that replaces numeric results with text from a ResourceCulture
 * table.
 */
using System.Collections.Generic;
using VelriFen.ControllerFrame;
using VelriFen.Globals;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 参数计算后的自行计算（配置了PsBc的控件）：数值换成字符串表中以它为键的文字（如状态名）
    /// </summary>
    public class PostCalculator
    {
        protected MemsManager mems;

        public PostCalculator(MemsManager mems)
        {
            this.mems = mems;
        }

        /// <summary>
        /// 内存到控件（bMem2Ctrl）时，res中有文字的项换成文字；有一项是文字时返回true
        /// </summary>
        public bool SelfCalculateDelegate(ref List<string> strs, ResourceCulture res, bool bMem2Ctrl)
        {
            // Calls in the control-to-memory direction, or with no table, change nothing and
            // return false.
            if (!bMem2Ctrl || res == null) return false;
            double d;
            for (int i = 0; i < strs.Count; i++)
            {
                // Only numeric entries are looked up, and "N/A" counts as no entry.
                string txt = double.TryParse(strs[i], out d) ? res.GetString(strs[i]) : null;
                if (txt != null && txt != "N/A") strs[i] = txt;
            }
            // ["1","2.5"] with "1" mapped to a label becomes [label,"2.5"] and returns true; an
            // entry that was already non-numeric also makes the result true.
            return strs.Exists(s => !double.TryParse(s, out d));
        }
    }
}
