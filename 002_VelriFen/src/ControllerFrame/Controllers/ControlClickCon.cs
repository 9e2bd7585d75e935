/*
 * Wires each added control's Click to ControlClickCon_Click. That handler reads the clicked
 * control's cmd field from its definition table in ctrlDics and runs the EventHandler registered
 * under that name in mems. The name read last stays in commandName for subclasses. GetSavePath and
 * FindDgv are helpers for subclasses such as the CSV export. FindDgv searches the form of the
 * base's control field, not the sender's form.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using VelriFen.Globals;
using VelriFen.LittleDB;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ControlClickCon : ControllerBase
    {
        /// <summary>
        /// Name of the command of the control clicked last (its own $(cmd|..)).
        /// </summary>
        protected string commandName;

        /// <summary>
        /// 点击时运行所点控件定义中的$(cmd|命令名)
        /// </summary>
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            ((Control)ctrl).Click += new EventHandler(ControlClickCon_Click);
        }

        /// <summary>
        /// Detaching with a new delegate for the same method works because delegates compare by
        /// target and method, so it removes the handler attached in AddUIEle.
        /// </summary>
        public override void RemoveUIEle(Object ctrl)
        {
            ((Control)ctrl).Click -= new EventHandler(ControlClickCon_Click);
            base.RemoveUIEle(ctrl);
        }

        /// <summary>
        /// 运行以命令名登记在mems中的命令（EventHandler）；没有登记的命令不做什么
        /// </summary>
        public virtual void ControlClickCon_Click(object sender, EventArgs e)
        {
            commandName = DefField(ctrlDics[sender], "cmd");
            // Anything registered under the name that is not an EventHandler becomes null through
            // the as cast, so the click then does nothing.
            EventHandler cmd = commandName == null ? null : mems.GetMem(commandName) as EventHandler;
            if (cmd != null)
            {
                // The handler gets the clicked control as sender, so one registered command can
                // serve several controls.
                cmd(sender, e);
            }
        }

        /// <summary>
        /// 问保存的路径：path进为起始路径，出为所选路径
        /// </summary>
        protected virtual DialogResult GetSavePath(ref string path)
        {
            return CCommon.GetSavePath("CSV(*.csv)|*.csv", "csv", "导出", ref path);
        }

        /// <summary>
        /// 定义中$(dgv|表格名)所指的表格，在所点控件的窗体里按名字找；没有时为null
        /// </summary>
        protected DataGridView FindDgv(Hashtable ctrlDic)
        {
            string name = DefField(ctrlDic, "dgv");
            Form frm = control == null ? null : control.FindForm();
            // No dgv field or no form gives an empty array. Find searches nested child controls
            // (true), and only the first match counts.
            Control[] found = name == null || frm == null ? new Control[0] : frm.Controls.Find(name, true);
            // A first match that is not a DataGridView also gives null.
            return found.Length > 0 ? found[0] as DataGridView : null;
        }
    }
}
