/*
 * Finds a sub-group by the name of its numeric box with a linear scan.
 */
using VelriFen.ControllerFrame.MemBaseEx.Controllers;

namespace VelriFen.CtrlEx.MemBaseEx
{
    public static class SubGroupInSgs
    {
        /// <summary>
        /// 数字框名为name的组的下标，没有时为-1
        /// </summary>
        public static int FindSg(ScrollExUpdownLabelBase.SubGroup[] sgs, string name)
        {
            for (int i = 0; i < sgs.Length; i++)
            {
                // The comparison is ordinal and case-sensitive; the first match wins, and groups
                // without a box are skipped.
                if (sgs[i].upDown != null && sgs[i].upDown.Name == name)
                    return i;
            }
            return -1;
        }
    }
}
