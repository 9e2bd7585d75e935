/*
 * Keeps a ComboBox selection and a memory address in step in both directions. AddUIEle registers
 * the control through the base and hooks SelectedIndexChanged. A user selection writes the
 * selected index into the address value and sets SortVer to 2. It then broadcasts a MemChanged
 * message, followed by a DicSortVerChanged message to the other controllers and to the main form.
 * Incoming MemChanged messages set the selected index from the address value. Incoming
 * DicSortVerChanged messages copy the first byte of the "sortVer" property into the SortVer of the
 * table that holds the sender.
 */
using System;
using System.Windows.Forms;

using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemBaseEx;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame
{
    namespace Controllers
    {
        public class ComboBoxCon : MemChangedCon
        {
            public override void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                base.AddUIEle(ctrl, ctrlDic);
                (ctrl as ComboBox).SelectedIndexChanged += new EventHandler(ComboBoxCon_SelectedIndexChanged);
            }
            public override void RemoveUIEle(object ctrl)
            {
                base.RemoveUIEle(ctrl);
            }
            /// <summary>
            /// Finds the first table in ctrlDics that has msg.from among its values (ContainsValue
            /// compares with Equals). It sets that table's address SortVer from byte 0 of the
            /// property's arrBytes, and the break stops at that one match. MsgHandlerBody calls
            /// this directly, so ctrlDics must already be set and the message must carry "sortVer".
            /// </summary>
            protected override void SortVerChangeMsgBody(CMsg msg)
            {
                foreach (object ctrl in ctrlDics.Keys)
                {
                    if (ctrlDics[ctrl].ContainsValue(msg.from))
                    {
                        System.Collections.Hashtable ctrlDicSignal = ctrlDics[ctrl];
                        ((MemAddress)ctrlDicSignal["memAddress"]).SortVer = Convert.ToInt16(msg.GetProperty("sortVer").arrBytes[0]);
                        break;
                    }
                }
            }

            #region UI Events
            /// <summary>
            /// Replaces the base handler and routes both message kinds itself; every other message
            /// type is ignored.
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
                    case CMsg.enumType.DicSortVerChanged:
                        {
                            SortVerChangeMsgBody(msg);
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
            /// The value must be -1..Count-1, or SelectedIndex throws ArgumentOutOfRangeException.
            /// The SelectedIndexChanged it raises is ignored while bLoading.
            /// </summary>
            protected override void MemChangedControl(object ctrl, System.Collections.Hashtable ctrlDic)
            {
                if ((ctrl as ComboBox) != null)
                {
                    // Only element 0 of the address is read. Its ulong value is cast to int, so a
                    // stored 2 selects the third item.
                    int iMem = 0;
                    (ctrl as ComboBox).SelectedIndex = (int)(ctrlDic["memAddress"] as MemAddress).GetValueT(iMem).Value;
                }
            }
            #endregion
            
            /// <summary>
            /// Hook that lets a subclass refuse a user selection; when it returns false, nothing is
            /// written or sent.
            /// </summary>
            protected virtual bool IsChangePossible(object sender, EventArgs e)
            {
                return true;
            }
            #region Action
            protected virtual void ComboBoxCon_SelectedIndexChanged(object sender, EventArgs e)
            {
                // bLoading is true while MemChangedControls assigns SelectedIndex. Without this
                // check, a refresh from memory would be written back and broadcast again as a user
                // change.
                if (!bLoading && IsChangePossible(sender, e))
                {
                    // The Dictionary indexer throws KeyNotFoundException for a sender that has no
                    // table in ctrlDics.
                    System.Collections.Hashtable ctrlDicSignal = ctrlDics[sender];
                    ((MemAddress)ctrlDicSignal["memAddress"]).SortVer = 2;
                    ((MemAddress)ctrlDicSignal["memAddress"]).ValueT.Value = (ulong)((ComboBox)sender).SelectedIndex;
                    // sender is passed as keepCtrl and stored in the message's SingleCtrl.
                    SendMemChangeMsg(ctrlDicSignal, sender);

                    CMsg sortVerMsg = new CMsg();
                    sortVerMsg.type = CMsg.enumType.DicSortVerChanged;
                    sortVerMsg.from = ctrlDicSignal["memAddress"];
                    // Announces env's VerMachineDefault passed through Globals.IntShort, so env
                    // must be set before the first user change. Other controllers get a copy with
                    // `to` cleared, and the main form gets this same message.
                    sortVerMsg.PropertyAdd("sortVer", Globals.IntShort.GetMem(env.state.DicSortVer.GetMem("VerMachineDefault")));
                    BroadMsgToOtherControllers(sortVerMsg);
                    mems.mainForm.BroadcastMsg(sortVerMsg);
                }
            }
            #endregion
            #endregion
        }
    }
}
