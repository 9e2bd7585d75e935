/*
 * Carries a memory change to the controls bound to it, with controls to skip. Keeps tells
 * receivers whether a control is one that should not be refreshed again.
 */
using System.Collections;
using System.Collections.Generic;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.MemUIRefEx
{
    /// <summary>
    /// 内存变化消息：变化地址所在的控件表（ctrlDic，含memAddress），不用刷新的控件
    /// （keepCtrls，或单个的SingleCtrl，通常是发出变化的控件），附带的参数other
    /// </summary>
    public class MemChangedMsg : CMsg
    {
        public Hashtable ctrlDic;
        public List<object> keepCtrls;
        public object SingleCtrl;
        public object other;

        public MemChangedMsg()
        {
            // Sets the type to MemChanged, which is how receivers tell this message apart from
            // other CMsg types.
            type = CMsg.enumType.MemChanged;
        }

        /// <summary>
        /// ctrl是发出变化的控件，不用再刷新
        /// </summary>
        public bool Keeps(object ctrl)
        {
            // A null control is never kept; matching is by reference.
            return ctrl != null && (ctrl == SingleCtrl || (keepCtrls != null && keepCtrls.Contains(ctrl)));
        }
    }
}
