/*
 * Adds a diagnostic tooltip to each bound control, listing its instance name and its address Info,
 * and refreshes bound Labels through DRDC_LabelView. The tooltip is created in Initial with 100 ms
 * delays, so Initial must run before any AddUIEle.
 */
using System.Windows.Forms;

using VelriFen.ControllerFrame;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.MemUIRefEx;

using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.MemBaseEx.DRDisplay.Controllers;
using AppCommonClassLibrary.AppCommonClass;
using Spring.Context;

namespace VelriFen.ControllerFrame
{
    namespace Controllers
    {
        public class ToolTipCon : MemChangedCon
        {
            protected ToolTip t;
            /// <summary>
            /// The table must hold a MemAddress under "memAddress", and t must already exist, or
            /// this throws NullReferenceException.
            /// </summary>
            public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                base.AddUIEle(ctrl, ctrlDic);
                t.SetToolTip((Control)ctrl,
                    "instanceName:" + "\n" +
                    (string)ctrlDic["instanceName"] + "\n" +
                    "mem.Info:" + "\n" +
                   ((MemAddress)ctrlDic["memAddress"]).Info);
            }
            /// <summary>
            /// Does not call ControllerBase.Initial, so Log.InitialEnvironment is not run through
            /// this controller.
            /// </summary>
            public override void Initial()
            {
                t = new ToolTip();
                t.ReshowDelay = 100;
                t.InitialDelay = 100;
            }
            protected override void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                // Labels get their text from DRDC_LabelView rather than the ConRefObj view that
                // MemChangedCon uses.
                if (ctrl is Label)
                {
                    DRDC_LabelView DRDC_LabelView = new DRDC_LabelView();
                    DRDC_LabelView.Mems = mems;
                    (ctrl as Label).Text = DRDC_LabelView.GetTextFromCtrlDic(ctrlDic);
                }
            }
        }
    }
}
