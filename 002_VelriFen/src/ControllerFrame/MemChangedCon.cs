/*
 * Base for the controllers that refresh bound controls when a MemChanged message arrives. A
 * message is applied to every control in ctrlDics bound to this controller on the same address
 * object, except the controls the message keeps. Each refresh runs with bLoading set so the
 * control's own change events are not written back. view refreshes the single control through the
 * same MemChangedControl, which subclasses override per control type; here it handles only Labels.
 */
using System.Windows.Forms;

using VelriFen.WorkFlow;
using VelriFen.Globals;

using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame
{
    namespace Controllers
    {
        public class MemChangedCon : ControllerBase
        {
            public override void MsgHandlerBody(CMsg msg)
            {
                switch (msg.type)
                {
                    case CMsg.enumType.MemChanged:
                        {
                            System.Collections.Hashtable ctrlDic = ((MemChangedMsg)msg).ctrlDic;
                            // MemChangedControls reads msg.ctrlDic["memAddress"], so a message
                            // without a table is dropped here.
                            if (ctrlDic == null) return;
                            MemChangedControls((MemChangedMsg)msg);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            /// <summary>
            /// Refreshes every control bound to this controller on the message's address ("=="
            /// compares the MemAddress objects by reference), each by its own table, except the
            /// ones the message keeps, which made the change. bLoading is set meanwhile, so the
            /// refresh is not sent back as a user change.
            /// </summary>
            protected void MemChangedControls(MemChangedMsg msg)
            {
                if (ctrlDics == null) return;
                // Iterates over a snapshot of the keys, so controls added or removed during a
                // refresh do not break the enumeration.
                foreach (object ctrl in new System.Collections.Generic.List<object>(ctrlDics.Keys))
                {
                    if (!msg.Keeps(ctrl) && ctrlDics[ctrl]["memAddress"] == msg.ctrlDic["memAddress"] && IsBoundToMe(ctrl))
                    {
                        bLoading = true;
                        try
                        {
                            MemChangedControl(ctrl, ctrlDics[ctrl]);
                        }
                        finally
                        {
                            bLoading = false;
                        }
                    }
                }
            }
            /// <summary>
            /// 单控件：按所记的附注和控件表刷新control
            /// </summary>
            protected override void view()
            {
                // Uses the pair left by the latest AddUIEle and does nothing before any control is
                // added.
                if (control == null) return;
                bLoading = true;
                try
                {
                    MemChangedControl(control, htBusiVars);
                }
                finally
                {
                    bLoading = false;
                }
            }
            protected virtual void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                // Only Labels change here. Each call builds a new ConRefObj.LabelViewCon with this
                // controller's mems and takes its text; other control types are left unchanged.
                if (
                    ctrl is Label
                    )
                {
                    ControllerFrame.Controllers.ConRefObj.LabelViewCon cLabelView = new ControllerFrame.Controllers.ConRefObj.LabelViewCon();
                    cLabelView.Mems = mems;
                    (ctrl as Label).Text = cLabelView.GetTextFromCtrlDic(ctrlDic);
                }
            }
        }
    }
}
