/*
 * Shows a memory address's millisecond count in a label as hours:minutes:seconds.milliseconds.
 */
using System;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using System.Windows.Forms;
using System.Collections;
using VelriFen.ControllerFrame.WorkEnvironment;


namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LabelTspanMs : LabelViewCon
    {
        /// <summary>
        /// 地址的值为毫秒数，显示为 时:分:秒.毫秒，例如 3723004 为 1:02:03.004
        /// </summary>
        protected override string GetText(Hashtable ctrlDic)
        {
            TimeSpan ts = TimeSpan.FromMilliseconds((double)((MemAddress)ctrlDic["memAddress"]).ValueT.Value.GetValueOrDefault());
            // Hours are printed without wrapping at a day, so 90000000 shows as 25:00:00.000. A
            // null value shows as 0:00:00.000.
            return string.Format("{0}:{1:mm\\:ss\\.fff}", (int)ts.TotalHours, ts);
        }
    }
}
