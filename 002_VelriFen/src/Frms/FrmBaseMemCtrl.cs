using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.CtrlRelCls;
using VelriFen.Real_Mem_Ctrl;
using VelriFen.WorkFlow;

namespace VelriFen.Frms
{
    /// <summary>
    /// 所有与产生器DEMO工作有关的界面都是用该窗体基类
    /// </summary>
    public class FrmBaseMemCtrl : FrmBase
    {
        private System.ComponentModel.IContainer components = null;
        public CtrlAndMemOp CtrlMemOp = null; //派生窗口中获取mems控制变量

        #region IDile handle timer
        /// <summary>定时刷新特定的控件,PerHandle函数使用</summary>
        public List<Control> refreshCtrlContainer;
        protected CommonControlMem mems = null;
        #region init&&dispose

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FrmBaseMemCtrl()
        {
        }
        #endregion

        #region ctrl handle message //封装了利用refreshCtrlContainer容器定时刷新控件的功能
        public TabCtrlVisibleManager tabMan = null;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void AddRefreshControlOrOther(Control ctrl)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void FindTabControlCallback(Control ctrl)
        {
        }
 
      /// <summary>
      /// protect&&public funciton based on the derived class
      /// </summary>
      /// <param name="para"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void LoadSepcialCtrlData(object para) { }

        public virtual CommonControlMem Mems
        {
            get { return default(CommonControlMem); }
            set { }
        }
        #endregion

        #endregion
        #region broadcast from adaptor//bcastorMsgMemAdaptor中的通知消息如commonctons等,进行应用程序统一处理,先封装到基类中
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void MsgHandlerBody(CMsg msg)
        {
        }
        #endregion
    }
}
