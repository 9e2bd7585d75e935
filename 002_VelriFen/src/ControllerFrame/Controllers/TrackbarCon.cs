/*
 * Binds a TrackBar to a member value in both directions. While the mouse is down (bUserChanging),
 * slider changes are written to the member resolved under cValue, and incoming notes naming this
 * control skip the direct update. Otherwise such notes set the slider, and ValueChanged writes
 * nothing back, so values set by the program don't echo to the member. MouseUp ends the drag and
 * syncs the text value through MemberResolveCon.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using System.Collections;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.Controllers
{
    public class TrackbarCon : MemChangedCon
    {
        protected bool bUserChanging = false;
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            GM.ThrowOnFalse(ctrl as TrackBar != null);
            (ctrl as TrackBar).MouseDown += new MouseEventHandler(TrackbarCon_MouseDown);
            (ctrl as TrackBar).ValueChanged += new EventHandler(TrackBarCon_ValueChanged);
            (ctrl as TrackBar).MouseUp +=new MouseEventHandler(TrackbarCon_MouseUp);
        }

        public override void RemoveUIEle(object ctrl)
        {
            GM.ThrowOnFalse(ctrl as TrackBar != null);
            (ctrl as TrackBar).MouseDown -= new MouseEventHandler(TrackbarCon_MouseDown);
            (ctrl as TrackBar).ValueChanged -= new EventHandler(TrackBarCon_ValueChanged);
            (ctrl as TrackBar).MouseUp -= new MouseEventHandler(TrackbarCon_MouseUp);
            base.RemoveUIEle(ctrl);
        }
        void TrackbarCon_MouseDown(object sender, MouseEventArgs e)
        {
            bUserChanging = true;
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            if(msg.note is MemberMsgNote)
            {
                MemberMsgNote memNote = msg.note as MemberMsgNote;
                // A note naming this control is applied directly, bypassing the relevance checks
                // below, unless the user is dragging.
                if(memNote.RelatedMbrs.Contains(control) && !bUserChanging)
                {
                    AddRecord(memNote);
                    MethodInvoker mi = new MethodInvoker(delegate()
                    {
                        MemChangedControl(control, htBusiVars);
                    });
                    // The slider may only be touched on its UI thread, so a message from another
                    // thread runs the update through Invoke, which waits for it.
                    if((control as TrackBar).InvokeRequired)
                        (control as TrackBar).Invoke(mi);
                    else
                        mi();
                    bLastCtxtRestored = false;
                    return;
                }
            }

            bool bNeedOri = false;
            // With bNeedRestoreIfIrrCtxt set, an irrelevant message restores the original status
            // instead of just being ignored.
            if (bNeedRestoreIfIrrCtxt && OnMsgCanOccurInThisStart(msg) == EMsgHandingResault.IrrelevantRecivedMsg)
            {
                RestoreOriStatus(true);
                return;
            }
            // RelevantRecivedContor passes bNeedOri true to ReceiveNote, while RelevantRecivedMem
            // passes false. A result not listed here also reaches ReceiveNote with false.
            switch (OnMsgCanOccurInThisStart(msg))
            {
                case EMsgHandingResault.RelevantRecivedMem:
                    break;
                case EMsgHandingResault.NotConByUI:
                case EMsgHandingResault.IrrelevantRecivedMsg:
                case EMsgHandingResault.NoRestoreCon:
                    return;
                case EMsgHandingResault.RelevantRecivedContor:
                    bNeedOri = true;
                    break;
            }
            ReceiveNote(msg, bNeedOri);
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
            if (note is MemberMsgNote)
            {
                MemberMsgNote memNote = note as MemberMsgNote;
                // A value outside Minimum..Maximum makes TrackBar.Value throw
                // ArgumentOutOfRangeException.
                GM.ThrowOnFalse(ctrl as TrackBar != null);
                GM.ThrowOnFalse(ctrl == control);
                (ctrl as TrackBar).Value = GM.ConvertValue<int>(memNote.NewVal);
            }
        }

        protected virtual void TrackBarCon_ValueChanged(object sender, EventArgs e)
        {
            if (!bUserChanging)
                return;
            GM.ThrowOnFalse(sender == control);
            (sender as TrackBar).ValueChanged -= new EventHandler(TrackBarCon_ValueChanged);
            string text = GetNoteText(control as TrackBar, htBusiVars);
            (sender as TrackBar).ValueChanged += new EventHandler(TrackBarCon_ValueChanged);
            CMemberResolve mr = CMemberResolve.Resolve(sender, MemoryTable.cValue);
            // With no member under cValue, the drag changes only the slider.
            if (mr == null)
                return;
            // The note's context data, when there is a note, goes with the write, and the note
            // must then be a ThreadSafeNote.
            GM.ThrowOnFalse(note == null || note is ThreadSafeNote);
            Hashtable ht = null;
            if (note != null)
                ht = note.CtxtData();
            mr.SetMemberValue(text, ht);
        }

        void TrackbarCon_MouseUp(object sender, MouseEventArgs e)
        {
            bUserChanging = false;
            MemberResolveCon.SyncTextValue(sender, htBusiVars);
        }
    }
}
