using System;
using System.Collections;

using VelriFen.PrimitiveModule;
using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{ 
    /// <summary>
    /// 包含对某个Bit位的操作。不过作为CommonClass中的类，还是减少耦合较好，如需包含情景使用ClientGwController类。
    /// </summary>
    public class CheckBoxSelRed : CheckBoxCon
    {
       

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
           
        }

        /// <summary>
        /// Empty override: a change to the check box does nothing here unless a subclass acts on
        /// it.
        /// </summary>
        protected override void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {

        }
        protected virtual void AfterChkChanged(object chkBox)
        {
           
        }

    }
}
