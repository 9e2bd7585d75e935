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
        /// <summary>
        /// Updates bound controls on MemChanged messages and ignores all other message types.
        /// </summary>
        public class MemChangedCon : ControllerBase
        {
            public override void MsgHandlerBody(CMsg msg)
            {
                switch (msg.type)
                {
                    case CMsg.enumType.MemChanged:
                        {
                            System.Collections.Hashtable ctrlDic = ((MemChangedMsg)msg).ctrlDic;
                            if (ctrlDic == null) return;
                            // Walks the singleton's keys but indexes ctrlDics, so UpdateCtrlDic
                            // must have run. "==" compares the MemAddress objects by reference,
                            // not by address value.
                            foreach (object ctrl in UCsExCollection.GetInstance().ucCollection.Keys)
                            {
                                if (ctrlDics[ctrl]["memAddress"] == ctrlDic["memAddress"])
                                {
                                    MemChangedControl(ctrl, ctrlDic);
                                }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            protected virtual void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                if (
                    ctrl is Label
                    )
                {
                    // A new LabelViewCon is created for each update and shares this controller's
                    // mems.
                    ControllerFrame.Controllers.ConRefObj.LabelViewCon cLabelView = new ControllerFrame.Controllers.ConRefObj.LabelViewCon();
                    cLabelView.Mems = mems;
                    (ctrl as Label).Text = cLabelView.GetTextFromCtrlDic(ctrlDic);
                }
            }
        }
    }
}
