using System;
using System.Collections;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;
using AppCommonClassLibrary.AppCommonClass;
using Spring.Context;

using VelriFen.ControllerFrame;
using VelriFen.Globals;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.WorkEnvironment;
using VelriFen.CtrlRelCls;

using VelriFen.WorkFlow;

namespace VelriFen.Frms
{
    public class FrmBaseController : DockContent, IMsgBroadCastor
    {
        protected ControllerFrame.MemsManager mems;
        public CWorkEnvironment env;
        private System.ComponentModel.IContainer components = null;
        protected ToolTipContainer ttContainer;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }
        public virtual ControllersManager ConMan
        {
            get { return (ControllersManager)mems.GetMem("ConMan"); }
            set { mems.SetMem("ConMan", value); }
        }
        public virtual UICntDic UIDic
        {
            get { return (UICntDic)mems.GetMem("UIDic"); }
            set { mems.SetMem("UIDic", value); }
        }
        public virtual MemsManager Mems
        {
            get { return mems; }
            set { mems = value; }
        }
        public virtual IApplicationContext Cxt
        {
            get { return (IApplicationContext)mems.GetMem("Context"); }
        }
        protected bool bBrodMsgSelf;
        public bool bLoading;
        public bool BBrodMsgSelf
        {
            get { return bBrodMsgSelf; }
            set { bBrodMsgSelf = value; }
        }
        public FrmBaseController()
        {
            InitializeComponent();
#if UNICODE
            textOri = Text;
#endif
        }
        protected override void OnLoad(EventArgs e)
        {
			// 不挂在主窗体下的窗体（如进度窗，FrmProgressor 不设 Mems）没有UI字典可登记
			MainForm mainForm = Mems == null ? null : (MainForm)Mems.GetMem("MainForm");
			if (mainForm != null) mainForm.SetUIDicFromDock(UIDic);
			base.OnLoad(e);
        }
        protected virtual void SetCtrlsToolTip()
        {
        }
        protected virtual void LoadCompleted()
        {
        }

        public virtual void BroadcastMsg(CMsg msg)
        {
            if (BBrodMsgSelf)
            {
                BroadcastMsgRoute(msg);
            }
            else
            {
                if (msg.from.Equals(this))
                {
                    return;
                }
                else
                {
                    BroadcastMsgRoute(msg);
                }
            }
        }
        public virtual void AddMsg(CMsg msg)
        {
            BroadcastMsg(msg);
        }
        private void BroadcastMsgRoute(CMsg msg)
        {
            MsgHandler(msg);
        }
        protected void CtrlMsgHandler(Control ctl, CMsg msg)
        {
            CMsg msgT = msg.CloneForward();
            foreach (ControllerBase c in ConMan.Controllers(ctl))
            {
                c.MsgHandlerBody(msgT);
            }
        }
        public virtual void MsgHandlerBody(CMsg msg)
        {
            CMsg msgT = msg.CloneForward();
            ConMan.Controllers(true).ForEach(
                delegate(ControllerBase c)
                    {
                        c.MsgHandlerBody(msgT);
                    }
            );
        }
        public virtual void MsgHandler(CMsg msg)
        {
            MsgHandlerBody(msg.CloneForward());
        }
        #region attributes
        protected string textOri;
        public string TextOri
        {
            get { return textOri; }
            set { textOri = value; }
        }
        #endregion
        #region persist

        protected override string GetPersistString()
        {
            return Text;
        }
        protected Hashtable persistDic = new Hashtable();
        protected virtual void EditPersistDicLastTime()
        {
            persistDic["info.FormIsShown"] = "true";
#if UNICODE
            persistDic["info.formText"] = textOri;
            persistDic["info.formText0"] = textOri;
#else
            persistDic["info.formText"] = Text;
#endif
        }
        #endregion
    }
}
