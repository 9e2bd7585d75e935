/*
 * Binds RadioButtons to an address. A MemChanged message checks or unchecks the button by element
 * 0. A user CheckedChanged sets SortVer to 2, writes the address, sends the change through the
 * DependFlag gate and announces VerMachineDefault. Validators and a CusButton linked through the
 * "Validated.UCsExButtonValidater" entry are updated along the way. RadioButtonMulti2One instead
 * checks the button whose Text equals the value and writes nothing on user changes.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.ControllerFrame.Interface;
using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.UIValidate.Validated;
using AppCommonClassLibrary.AppCommonClass;
using Spring.Context;

namespace VelriFen.ControllerFrame
{
    namespace Controllers
    {
        public class RadioBtnCon : MemChangedCon
        {
            public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                base.AddUIEle(ctrl, ctrlDic);
                (ctrl as RadioButton).CheckedChanged += new EventHandler(RadioBtnCon_CheckedChanged);
            }
            public override void RemoveUIEle(object ctrl)
            {
                base.RemoveUIEle(ctrl);
            }
            /// <summary>
            /// Only MemChanged is handled; DicSortVerChanged and every other message type are
            /// ignored.
            /// </summary>
            public override void MsgHandlerBody(CMsg msg)
            {
                switch (msg.type)
                {
                    case CMsg.enumType.MemChanged:
                        {
                            MemChangedControls((MemChangedMsg)msg);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            #region UI Changed Response
            /// <summary>
            /// Any nonzero value in element 0 checks the button, and zero unchecks it. The
            /// CheckedChanged it raises is ignored while bLoading.
            /// </summary>
            protected override void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                if ((ctrl as RadioButton) != null)
                {
                    (ctrl as RadioButton).Checked = Convert.ToBoolean(
                        (ctrlDic["memAddress"] as MemAddress).GetValueT().Value);
                }
            }
            #endregion

            protected virtual void RadioBtnCon_CheckedChanged(object sender, EventArgs e)
            {
                Control ctrl = (Control)sender;
                // The cast comes before this check, so a sender that is not a Control throws even
                // during a load.
                if (bLoading) return;
                Trace.WriteLine(String.Format(">>RadioBtnCon_CC{0}:({1})", DateTime.Now.Ticks, ctrl.Name));
                // The sender must have a table in ctrlDics. SortVer is set to 2 before either
                // branch runs.
                System.Collections.Hashtable ctrlDicSignal = ctrlDics[ctrl];
                ((MemAddress)ctrlDicSignal["memAddress"]).SortVer = 2;
                CMsg sortVerMsg;
                if (((RadioButton)ctrl).Checked == true)
                {
                    // The factor version is set before any validator lookup in this branch.
                    UIValidateMan.SetFactorVer(ValidateProcessMan.EnumFactorVer.RadioButtonCheckUp);
                    
                    // With SuppressClickEvents set on the button of the "Validated.UCsExButtonValidater"
                    // entry, 0 is written and the button validator's ParaIn runs; otherwise 1 is written.
                    if (
                        (((Validaters)
                          UIValidateMan.GetValidaters(ctrl))
                           [(object)"Validated.UCsExButtonValidater"]?.RefHashTable["this.ctrl"] as UCs.CusButton
                        )?.SuppressClickEvents == true
                        )
                    {
                        ((MemAddress)ctrlDicSignal["memAddress"]).ValueT.Value = 0;
                        ((Validaters)
                          UIValidateMan.GetValidaters(ctrl))[(object)"Validated.UCsExButtonValidater"].ParaIn();
                    }
                    else
                    {
                        ((MemAddress)ctrlDicSignal["memAddress"]).ValueT.Value = 1;
                    }
                    SendMemChangeMsgDependFlag(ctrlDicSignal, (object)ctrl);

                    sortVerMsg = new CMsg();
                    sortVerMsg.type = CMsg.enumType.DicSortVerChanged;
                    sortVerMsg.from = ctrlDicSignal["memAddress"];
                    sortVerMsg.PropertyAdd("sortVer", Globals.IntShort.GetMem(env.state.DicSortVer.GetMem("VerMachineDefault")));
                    BroadMsgToOtherControllers(sortVerMsg);
                    mems.mainForm.BroadcastMsg(sortVerMsg);

                    // For controls that are not write-only, every validator of the button reruns
                    // ParaIn and the button is repainted.
                    if (!uiElePsr.JustWrite(ctrlDicSignal))
                    {
                        UIValidateMan.GetValidaters(ctrl).ParaIn();
                        if (!(((RadioButton)ctrl).Checked))
                        {
                            ((RadioButton)ctrl).Checked = false;
                        }
                        ((RadioButton)ctrl).Refresh();
                    }
                    // This lookup goes through ValidateProcessMan.GetInstance().container[mems]
                    // rather than UIValidateMan. afterRadioCkChanged is set only when the whole
                    // validator object is a UCsExButtonValidater.
                    if(
                        UIValidate.ValidateProcessMan.GetInstance().container[mems].
                        GetValidaters(ctrl) is UCsExButtonValidater
                        )
                    {
                        (UIValidate.ValidateProcessMan.GetInstance().container[mems].
                        GetValidaters(ctrl) as UCsExButtonValidater).afterRadioCkChanged = true;
                    }
                }
                else
                {
                    // Elements 1 to Range-1 are set to 1 and element 0 is left unchanged. With
                    // Range 3, elements 1 and 2 become 1; with Range 0 or 1, nothing changes.
                    for (ulong i = 1; i < (((MemAddress)ctrlDicSignal["memAddress"]).Range); i++)
                    {
                        ((MemAddress)ctrlDicSignal["memAddress"]).GetValueT((int)i).Value = 1;
                    }
                    SendMemChangeMsgDependFlag(ctrlDicSignal, (object)ctrl);

                    sortVerMsg = new CMsg();
                    sortVerMsg.type = CMsg.enumType.DicSortVerChanged;
                    sortVerMsg.from = ctrlDicSignal["memAddress"];
                    sortVerMsg.PropertyAdd("sortVer", Globals.IntShort.GetMem(env.state.DicSortVer.GetMem("VerMachineDefault")));
                    BroadMsgToOtherControllers(sortVerMsg);
                    mems.mainForm.BroadcastMsg(sortVerMsg);
                    // Only write-only controls whose address is still at VERINITIAL rerun ParaIn and force the
                    // button unchecked.
                    if (uiElePsr.JustWrite(ctrlDicSignal) &&((MemAddress)ctrlDicSignal["memAddress"]).SortVer ==helpers.CGlobalConst.VERINITIAL)
                    {
                        UIValidateMan.GetValidaters(ctrl).ParaIn();
                        if ((((RadioButton)ctrl).Checked))
                        {
                            ((RadioButton)ctrl).Checked = false;
                        }
                        ((RadioButton)ctrl).Refresh();
                    }
                    // A linked CusButton repaints from its own imageStatus.
                    if(UIValidateMan.GetValidaters(ctrl)[(object)"Validated.UCsExButtonValidater"]?.RefHashTable["this.ctrl"] is UCs.CusButton)
                    {
                        ((UCs.CusButton)
                         UIValidateMan.GetValidaters(ctrl)[(object)"Validated.UCsExButtonValidater"].RefHashTable["this.ctrl"]).
                         UpdateByBtnState(((UCs.CusButton)
                         UIValidateMan.GetValidaters(ctrl)[(object)"Validated.UCsExButtonValidater"].RefHashTable["this.ctrl"]).imageStatus);
                    }
                }
                Trace.WriteLine(String.Format("<<RadioBtnCon_CC:({0}){1}", ctrl.Name, DateTime.Now.Ticks));
            }
        }
        public class RadioButtonMulti2One : RadioBtnCon
        {
            /// <summary>
            /// The button's Text is compared with the value's decimal string, so a value of 2
            /// checks the button captioned "2" and unchecks the rest. Controls that are not
            /// RadioButtons throw NullReferenceException here.
            /// </summary>
            protected override void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                if (
                    (ctrl as RadioButton).Text == (ctrlDic["memAddress"] as MemAddress).GetValueT().Value.ToString()
                    )
                { (ctrl as RadioButton).Checked = true;}
                else
                {(ctrl as RadioButton).Checked = false;}
            }
            /// <summary>
            /// Empty override, so user clicks are never written back to memory.
            /// </summary>
            protected override void RadioBtnCon_CheckedChanged(object sender, EventArgs e)
            {
            }
        }
    }
}
