/*
 * Treats the clicked control's cmd field as a full form type name. On first use it creates that
 * form by reflection and caches it in frms by name. Every click then shows the form and brings it
 * to the front.
 */
using System;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    public class OpenFrm : ControlClickCon
    {
        /// <summary>
        /// Forms opened so far, keyed by command name; an entry whose form has been disposed is
        /// replaced on the next click.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, System.Windows.Forms.Form> frms = new System.Collections.Generic.Dictionary<string, System.Windows.Forms.Form>();
        /// <summary>
        /// 命令名（所点控件的$(cmd|..)）是要打开的窗体的类型名（含命名空间）；已打开的窗体提到前面。
        /// 控制器窗体（FrmBaseController）用本控制器的mems和env
        /// </summary>
        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            commandName = DefField(ctrlDics[sender], "cmd");
            System.Windows.Forms.Form frm;
            // A cached form that was closed and disposed is created anew instead of being shown.
            if (!frms.TryGetValue(commandName ?? "", out frm) || frm.IsDisposed)
            {
                Type t = null;
                foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // The first assembly that knows the type wins; the ?? keeps later assemblies
                    // from replacing it.
                    t = t ?? a.GetType(commandName ?? "");
                }
                if (t == null)
                {
                    // An unknown type name makes the click do nothing.
                    return;
                }
                // The type needs a public parameterless constructor, and a type that is not a Form
                // throws at this cast.
                frm = (System.Windows.Forms.Form)Activator.CreateInstance(t);
                frms[commandName] = frm;
                // Controller forms get this controller's own mems and env objects rather than
                // separate ones.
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
