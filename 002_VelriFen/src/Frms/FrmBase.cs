/*
 * Routes messages from a form down its control tree and applies optional culture resources on
 * load. A message given to BroadcastMsg or AddMsg goes first to the form's own MsgHandler. It then
 * goes to every top-level control, descending until it reaches an IMsgHandler on each branch, and
 * each handler receives msg.CloneForward(). OnLoad matches culture resources first when
 * bOpenCulture is set, then calls the SetCtrlsToolTip hook, and only then runs base.OnLoad.
 * Derived forms react to messages by overriding MsgHandlerBody and add tooltips by overriding
 * SetCtrlsToolTip.
 */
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
        /// <summary>
        /// Read only by OnLoad, and only when bOpenCulture is true; with the flag false its content
        /// has no effect here.
        /// </summary>
        public Hashtable internationalDic = null;//控件关联表
        public bool bOpenCulture = false;
        /// <summary>
        /// Shared with derived forms, for example FrmBaseMemCtrl hands this same instance to its
        /// CtrlAndMemOp.
        /// </summary>
        public ResourceCulture res = new ResourceCulture();
        /// <summary>子类在finally中设置本值为true</summary>
        public bool bLoadFinished = false;
        protected ToolTipContainer ttContainer = null;
        /// <summary>参数服务与寄存器工作流（数字框对、颜色切换等控制器用）</summary>
        public VelriFen.ControllerFrame.MemBase.ParaConSer ConSer;
        public VelriFen.ControllerFrame.MemBase.MemUnitWorkFlow WorkFlow;
        private System.ComponentModel.IContainer components = null;

        public FrmBase()
        {

            InitializeComponent();

        }
        #region internalMothod

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            // Culture matching happens before base.OnLoad, so handlers of the Load event already
            // see the matched texts.
            if (bOpenCulture)
            {
                ResourceCulture.MatchCulture(internationalDic, res.CurCultureName, this, this);
            }
            // Hook for derived forms; the base version does nothing and ttContainer is left null
            // here.
            SetCtrlsToolTip();
            base.OnLoad(e);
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
            BroadcastMsgRoute(msg);
        }
        public virtual void AddMsg(CMsg msg)
        {
            BroadcastMsg(msg);
        }
        /// <summary>
        /// 先交给本窗体，再交给各个处理消息的控件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void BroadcastMsgRoute(CMsg msg)
        {
            // The form handles the message itself before any control does, so form-level state is
            // updated first.
            MsgHandler(msg);
            // Only direct children are listed here; deeper controls are reached through the
            // recursion in CtrlMsgHandler.
            foreach (Control c in Controls)
            {
                CtrlMsgHandler(c, msg);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void CtrlMsgHandler(Control ctl, CMsg msg)
        {
            // A control that implements IMsgHandler ends the descent on its branch: its child
            // controls are not visited by this route, so such a control has to pass the message on
            // itself if its children need it.
            if (ctl is IMsgHandler)
            {
                ((IMsgHandler)ctl).MsgHandler(msg.CloneForward());
                return;
            }
            foreach (Control c in ctl.Controls)
            {
                CtrlMsgHandler(c, msg);
            }
        }
        #endregion

        #region IMsgHandler Members
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MsgHandlerBody(CMsg msg) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public virtual void MsgHandler(CMsg msg)
        {
            // Every handler call works on the result of CloneForward rather than on the instance
            // the broadcaster holds, and derived forms override MsgHandlerBody instead of this
            // entry point.
            MsgHandlerBody(msg.CloneForward());
        }

        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // Only the container made in InitializeComponent is disposed here; base.Dispose still
            // runs when components is null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
