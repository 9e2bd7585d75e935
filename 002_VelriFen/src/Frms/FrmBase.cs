using System;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.WorkFlow;
using VelriFen.CtrlRelCls;
using System.Collections;

namespace VelriFen.Frms
{
    /// <summary>
    /// 功能窗体基类，主要是窗口切换管理
    /// </summary>
    public class FrmBase : Form, IMsgHandler, IMsgBroadCastor
    {
        public Hashtable internationalDic = null;//控件关联表
        public bool bOpenCulture = false;
        public ResourceCulture res = new ResourceCulture();
        /// <summary>子类在finally中设置本值为true</summary>
        public bool bLoadFinished = false;
        protected ToolTipContainer ttContainer = null;
        private System.ComponentModel.IContainer components = null;

        public FrmBase()
        {

            InitializeComponent();

        }
        #region internalMothod

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SetCtrlsToolTip()
        {
        }
        
        #endregion

        #region IMsgBroadCaster Members
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void BroadcastMsg(CMsg msg)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BroadcastMsgRoute(CMsg msg)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void CtrlMsgHandler(Control ctl, CMsg msg)
        {
        }
        #endregion

        #region IMsgHandler Members
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MsgHandlerBody(CMsg msg) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MsgHandler(CMsg msg) { }

        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }
    }
}
