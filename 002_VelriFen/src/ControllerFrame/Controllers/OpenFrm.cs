using System;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// Click controller that opens a form.
    /// </summary>
    public class OpenFrm : ControlClickCon
    {
        protected System.Windows.Forms.Form frm;
        /// <summary>
        /// 命令名是要打开的窗体的类型名（含命名空间）；已打开的窗体提到前面。
        /// 控制器窗体（FrmBaseController）用本控制器的mems和env
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            if (frm == null || frm.IsDisposed)
            {
                Type t = null;
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = t ?? a.GetType(commandName ?? "");
                }
                if (t == null)
                {
                    return;
                }
                frm = (System.Windows.Forms.Form)Activator.CreateInstance(t);
                if (frm is VelriFen.Frms.FrmBaseController)
                {
                    (frm as VelriFen.Frms.FrmBaseController).Mems = mems;
                    (frm as VelriFen.Frms.FrmBaseController).env = env;
                }
            }
            frm.Show();
            frm.BringToFront();
        }
    }
}
