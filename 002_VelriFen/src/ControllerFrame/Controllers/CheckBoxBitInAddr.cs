using System;
using System.Collections;

using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 包含对某个Bit位的操作。不过作为CommonClass中的类，还是减少耦合较好，如需包含情景使用ClientGwController类。
    /// </summary>
    public class CheckBoxBitInAddr : CheckBoxSelRed
    {
        /// <summary>
        /// Overrides again so no behaviour from CheckBoxSelRed runs for memory changes or check
        /// changes.
        /// </summary>
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            
        }

        protected override void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {
        
        }
    }
}
