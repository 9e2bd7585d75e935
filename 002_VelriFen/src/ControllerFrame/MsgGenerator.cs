/*
 * Builds MemChangedMsg objects for memory changes, filling in the origin, the control table, the
 * controls to skip and the two range lists kept in addiInfomation. The shorter overloads delegate
 * to the full one and only add fields. Every message therefore gets both a Ranges key and a
 * MsgRanges key, even when a list is null.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame
{
    /// <summary>
    /// 生成内存变化消息（MemChangedMsg）：addiInfomation["Ranges"]为变化控件的各内存段，
    /// ["MsgRanges"]为本消息通知变化了的内存段
    /// </summary>
    public class MsgGenerator
    {
        /// <summary>
        /// There is one shared generator, and it holds no per-message state.
        /// </summary>
        private static readonly MsgGenerator instance = new MsgGenerator();

        public static MsgGenerator Instance()
        {
            return instance;
        }

        /// <summary>
        /// bKeepSelf时发出变化的ctrl自己不再刷新
        /// </summary>
        public CMsg GenMemChangedMsg(object ctrl, object sender, bool bKeepSelf, List<MemRange> ranges, List<MemRange> msgRanges, Hashtable ctrlDic)
        {
            return GenMemChangedMsg(ctrl, sender, bKeepSelf, ranges, null, msgRanges, ctrlDic);
        }

        /// <summary>
        /// keepCtrls中的控件也不刷新
        /// </summary>
        public CMsg GenMemChangedMsg(object ctrl, object sender, bool bKeepSelf, List<MemRange> ranges, List<Control> keepCtrls, List<MemRange> msgRanges, Hashtable ctrlDic)
        {
            MemChangedMsg msg = new MemChangedMsg();
            // from receives the sender argument, while the message's sender field receives ctrl.
            msg.from = sender;
            msg.sender = ctrl;
            msg.ctrlDic = ctrlDic;
            msg.SingleCtrl = bKeepSelf ? ctrl : null;
            // keepCtrls is copied into a new object list, so later changes to the caller's list do
            // not affect the message; null stays null.
            msg.keepCtrls = keepCtrls == null ? null : keepCtrls.ConvertAll<object>(c => c);
            msg.addiInfomation["Ranges"] = ranges;
            msg.addiInfomation["MsgRanges"] = msgRanges;
            return msg;
        }

        /// <summary>
        /// 与变化的控件同一父控件名（addiInfomation["JumpParentName"]）的控件不刷新
        /// </summary>
        public CMsg GenMemChangedMsgJumpParentNameEqual(Control ctrl, object sender, bool bKeepSelf, List<MemRange> ranges, List<MemRange> msgRanges, Hashtable ctrlDic)
        {
            CMsg msg = GenMemChangedMsg(ctrl, sender, bKeepSelf, ranges, msgRanges, ctrlDic);
            // A control with no parent stores null under JumpParentName.
            msg.addiInfomation["JumpParentName"] = ctrl.Parent == null ? null : ctrl.Parent.Name;
            return msg;
        }
    }
}
