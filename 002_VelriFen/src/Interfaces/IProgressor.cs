/*
 * Contract for a progress display: Intial sets the total, the hint text and an optional cancel
 * callback with its argument, Step advances the count, and Close ends the display.
 */
using System;
using System.Drawing;

namespace VelriFen.Interfaces
{
    /// <summary>
    /// 进度提示：总数、提示文字及颜色、步进、取消回调（FrmProgressor 实现）
    /// </summary>
    public interface IProgressor
    {
        void Intial(double totalEle, String hintTxt = "", System.Threading.WaitCallback cancelBack = null, Object para = null);
        void ChangeHintTxt(String txt);
        void ChangeHintTxtColor(Color clr);
        void ChangeHint(String txt, Color clr);
        void Step(double iCount);
        void Close();
        void Dispose();
    }
}
