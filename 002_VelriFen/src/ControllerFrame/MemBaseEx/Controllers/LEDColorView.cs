/*
 * Recolours registered controls from memory values. AddUIEle saves each control's starting fore
 * and back colours. On each memory change, MemChangedControl asks uiElePsr.ParseColor for new
 * colours and passes the saved ones as the fallback. The fore colour is set only on Labels.
 */
using VelriFen.WorkFlow;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Spring.Context;
using VelriFen.Globals;
using System.Runtime.CompilerServices;
using VelriFen.ControllerFrame.Controllers;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    /// <summary>
    /// Is for the case that LEDColor is show on a pictureview
    /// </summary>
    public class LEDColorView : MemChangedCon
    {
        /// <summary>
        /// 登记时的颜色：没有满足条件的颜色地址时恢复为它
        /// </summary>
        protected Hashtable htOriColors = new Hashtable();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            // Index 0 is ForeColor and index 1 BackColor, the order in which MemChangedControl
            // reads them.
            htOriColors[ctrl] = new Color[] { ((Control)ctrl).ForeColor, ((Control)ctrl).BackColor };
        }

        // Valid dest msg name: label.forcecolor, control.backcolor
        // 控件表中这两项为颜色段$(label.forcecolor|条件|地址[g],地址[r]..)
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            Color[] ori = htOriColors[ctrl] as Color[];
            // A control never registered through AddUIEle has no saved colours, so it is left
            // untouched.
            if (ori == null) return;
            if (ctrl is Label && ctrlDic.ContainsKey("label.forcecolor"))
                ((Label)ctrl).ForeColor = uiElePsr.ParseColor("label.forcecolor", ori[0], ctrlDic, mems);
            // The back colour applies to any Control whose table has this entry, not only to
            // Labels.
            if (ctrlDic.ContainsKey("control.backcolor"))
                ((Control)ctrl).BackColor = uiElePsr.ParseColor("control.backcolor", ori[1], ctrlDic, mems);
        }
    }
}
