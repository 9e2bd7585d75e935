/*
 * Labels a view with the NoteText of an object found by path from the current note's sender.
 */
using System;
using System.Collections;
using VelriFen.WorkFlow;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers.ConRefObj;
using VelriFen.ControllerFrame.MemUIRefEx;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class LabelViewParaInStrExCus : LabelViewCon
    {
        /// <summary>
        /// 内存变化消息的附注（没有时以地址的新值做成）先记下，显示的是附注发出者的成员
        /// </summary>
        public override void MsgHandlerBody(CMsg msg)
        {
            MemChangedMsg mMsg = msg as MemChangedMsg;
            if (mMsg != null && mMsg.ctrlDic != null)
            {
                AddRecord(msg.note ?? MemberMsgNote.FromCtrlDic(mMsg.ctrlDic, msg.from));
            }
            base.MsgHandlerBody(msg);
        }

        protected override string GetText(Hashtable ctrlDic)
        {
            GM.ThrowOnFalse(ctrlDic.ContainsKey(MemoryTable.cNotePath));
            // Either slash may be used in the path, because backslashes become forward slashes, so
            // "A\B" resolves as "A/B".
            string strPath = (ctrlDic[MemoryTable.cNotePath] as string).Replace(@"\", @"/");
            // note must be set when this runs, since its Sender is the root the path is resolved
            // from.
            CMemberResolve mr = CMemberResolve.Resolve(note.Sender, strPath);
            GM.ThrowOnFalse(mr != null);
            object objCus = mr.GetMemberValue();
            // The resolved object needs a NoteText property, and its ToString is the label text.
            GM.ThrowOnFalse(GM.ExistPro(objCus, "NoteText"));
            return GM.GetPropertyValue(objCus, "NoteText").ToString();
        }
    }
}
