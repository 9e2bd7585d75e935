using VelriFen.WorkFlow;
using System;
using System.Collections;
using System.Windows.Forms;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// 包含对某个Bit位的操作。不过作为CommonClass中的类，还是减少耦合较好，如需包含情景使用ClientGwController类。
    /// </summary>
    public class CheckBoxCon : MemChangedCon
    {
        /// <summary>
        /// Registers with the base first, then listens for CheckedChanged; the same order is undone
        /// in RemoveUIEle.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            ((CheckBox)ctrl).CheckedChanged += new EventHandler(CheckBoxCon_CheckedChanged);
        }

        /// <summary>
        /// The handler removal only works while the handler method is the same one that was added;
        /// ctrl must be a CheckBox or the cast throws.
        /// </summary>
        public override void RemoveUIEle(object ctrl)
        {
            ((CheckBox)ctrl).CheckedChanged -= new EventHandler(CheckBoxCon_CheckedChanged);
            base.RemoveUIEle(ctrl);
        }

        public override void MsgHandlerBody(CMsg msg)
        {

        }

        /// <summary>
        /// 通过指令直接触发配置Client，而非在main中集中处理触发
        /// 所以用CM_MEM_CHANGED命令的同时，又不显式触发特定的函数。
        /// </summary>
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {

        }

        /// <summary>
        /// 当控件发生变化的时候触发。 2016年9月23日开始，不再修改字环境变量，通过保存配置，触发事件反射到Client中，Client来触发 配置变化的事件。把逻辑集中在一个地方。
        /// </summary>
        protected virtual void CheckBoxCon_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
