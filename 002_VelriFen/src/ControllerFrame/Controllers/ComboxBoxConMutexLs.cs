/*
 * Lets every selection change go ahead, after first detaching its own SelectedIndexChanged handler
 * around a CCommonFun.Sleep(500) call, so events raised during that pause skip the handler.
 */
using System;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ComboxBoxConMutexLs : ComboBoxCon
    {
        protected override bool IsChangePossible(object sender, EventArgs e)
        {
            (sender as ComboBox).SelectedIndexChanged -= new EventHandler(ComboBoxCon_SelectedIndexChanged);
            CCommonFun.Sleep(500);
            (sender as ComboBox).SelectedIndexChanged += new EventHandler(ComboBoxCon_SelectedIndexChanged);

            return true;
        }
    }
}
