/*
 * Finds the table describing a control: first the one registered at binding time, otherwise the UI
 * definition entry under the control's name.
 */
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.MemUIRefEx;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 控件的信息表（控件表）
    /// </summary>
    public static class InfoDics
    {
        /// <summary>
        /// 绑定时登记的控件表（UCsExCollection），没有时为界面定义（UICntDicRef.Dic）中以控件名为键的表；
        /// 都没有时为null。各模块（modCode）共用一份界面定义
        /// </summary>
        public static Hashtable GetCtrlConfigDic(Control ctrl, object modCode)
        {
            Hashtable ctrlDic;
            // A table registered for this control instance takes priority over the name lookup.
            if (UCsExCollection.GetInstance().ucCollection.TryGetValue(ctrl, out ctrlDic))
            {
                return ctrlDic;
            }
            // The lookup uses ctrl.Name, so controls with the same name share one definition
            // entry.
            return UICntDicRef.Dic == null ? null : UICntDicRef.Dic[ctrl.Name] as Hashtable;
        }
    }
}
