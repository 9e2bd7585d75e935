using System;
using System.Collections;

using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    /// <summary>
    /// Controller that reacts to memory changes by setting control visibility.
    /// </summary>
    public class VisibleCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
        }

        public override void MsgHandlerBody(VelriFen.WorkFlow.CMsg msg)
        {
        }

        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {

        }

        /// <summary>
        /// 从CTRL配置中获取可见度状态
        /// </summary>
        /// <param name="bParseFailed">如果解析错误,则返回</param>
        protected virtual Boolean GetVisibleFromCtrlDic(Hashtable ctrlDic, Boolean bParseFailed)
        {
            return true;
        }
    }
}
