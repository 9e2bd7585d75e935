/*
 * Converts a time span to whole seconds for a scrollbar position.
 */
using System;

namespace VelriFen.Real_Mem_Ctrl
{
    /// <summary>
    /// 时间在滚动条上的位置：总秒数
    /// </summary>
    public class Tm2Scrollbar
    {
        public int Seconds;

        public Tm2Scrollbar(TimeSpan ts)
        {
            // Fractions are truncated, so 90.9 seconds gives 90.
            Seconds = (int)ts.TotalSeconds;
        }
    }
}
