/*
 * Sets each bound control's Visible from its vi condition whenever MemChangedControl runs for it.
 * The AddUIEle and MsgHandlerBody overrides only pass through to MemChangedCon.
 */
using System;
using System.Collections;

using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.Controllers
{
    public class VisibleCon : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
        }

        public override void MsgHandlerBody(VelriFen.WorkFlow.CMsg msg)
        {
            base.MsgHandlerBody(msg);
        }

        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            // UI elements that are not WinForms controls are left untouched.
            if (ctrl is System.Windows.Forms.Control)
            {
                // 解析不了时显示
                ((System.Windows.Forms.Control)ctrl).Visible = GetVisibleFromCtrlDic(ctrlDic, true);
            }
        }

        /// <summary>
        /// 从CTRL配置中获取可见度状态
        /// </summary>
        /// <param name="bParseFailed">如果解析错误,则返回</param>
        protected virtual Boolean GetVisibleFromCtrlDic(Hashtable ctrlDic, Boolean bParseFailed)
        {
            // 定义中的$(vi|条件|地址)：条件里的p0,p1..是各地址（没有时为控件地址）在内存中的值
            return uiElePsr.ParseVi(ctrlDic, mems, bParseFailed);
        }
    }
}
