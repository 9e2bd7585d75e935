/*
 * Base form for screens whose controls show values held in memory units reached through mems.
 * OnLoad first runs the FrmBase load, which raises the Load event. It then collects every control
 * carrying parameter expressions into refreshCtrlContainer and every TabControl into tabMan, does
 * a full load through RefreshCtrls(null, null), and calls the LoadSepcialCtrlData hook. Later, a
 * MemChangedMsg whose addiInfomation holds "MsgRanges" arrives through MsgHandlerBody and
 * refreshes only the controls related to those ranges, followed by the tab visibility update. Both
 * paths pass mems to CtrlMemOp, so Mems is normally assigned before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.CtrlRelCls;
using VelriFen.Globals;
using VelriFen.Real_Mem_Ctrl;
using VelriFen.WorkFlow;
using CommonControlMem = VelriFen.ControllerFrame.MemsManager;

namespace VelriFen.Frms
{
    /// <summary>
    /// 所有与产生器DEMO工作有关的界面都是用该窗体基类
    /// </summary>
    public class FrmBaseMemCtrl : FrmBase
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Created in the constructor, so it is never null from then on; derived forms call it
        /// directly.
        /// </summary>
        public CtrlAndMemOp CtrlMemOp = null; //派生窗口中获取mems控制变量

        #region IDile handle timer
        /// <summary>定时刷新特定的控件,PerHandle函数使用</summary>
        public List<Control> refreshCtrlContainer;
        protected CommonControlMem mems = null;
        #region init&&dispose

        protected override void Dispose(bool disposing)
        {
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
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public FrmBaseMemCtrl()
        {
            InitializeComponent();
            // CtrlMemOp gets the same ResourceCulture instance as the form, so both use one
            // current culture.
            CtrlMemOp = new CtrlAndMemOp();
            CtrlMemOp.res = res;
        }
        #endregion

        #region ctrl handle message //封装了利用refreshCtrlContainer容器定时刷新控件的功能
        public TabCtrlVisibleManager tabMan = null;
        //刷新中：刷新控件时发出的内存变化消息不再引起刷新
        protected bool bRefreshing = false;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void OnLoad(EventArgs e)
        {
            // Runs first so culture matching, tooltips and the Load event handlers all finish
            // before the refresh lists exist; derived Load handlers therefore cannot rely on
            // refreshCtrlContainer.
            base.OnLoad(e);
            refreshCtrlContainer = new List<Control>();
            // EnmuControls calls AddRefreshControlOrOther for each Control it visits; derived
            // forms can override that callback to collect other controls as well.
            CCommon.EnmuControls(this, 13, typeof(Control), AddRefreshControlOrOther);
            CCommon.EnmuControls(this, 13, typeof(TabControl), FindTabControlCallback);
            // A null ranges argument selects the full load of every collected control; msg may be
            // null only in this mode.
            RefreshCtrls(null, null);
            LoadSepcialCtrlData(null);
        }
        /// <summary>
        /// 配置了参数式的控件按内存刷新
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void AddRefreshControlOrOther(Control ctrl)
        {
            // A control qualifies when the CtrlCfgInfoCls built from it lists at least one entry
            // in ParaExps; controls without expressions are never refreshed from memory.
            if (new CtrlCfgInfoCls(ctrl).ParaExps.Count > 0)
            {
                refreshCtrlContainer.Add(ctrl);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void FindTabControlCallback(Control ctrl)
        {
            // tabMan is created on the first TabControl found; with none it stays null and
            // RefreshCtrls skips the tab step.
            if (tabMan == null)
            {
                tabMan = new TabCtrlVisibleManager();
            }
            tabMan.AddTabCtrl((TabControl)ctrl);
        }
        /// <summary>
        /// ranges为null时重新载入所有刷新控件，否则刷新与ranges有关的（msg保留的控件除外）；再按显示条件显示或隐藏各页
        /// </summary>
        protected void RefreshCtrls(List<MemRange> ranges, MemChangedMsg msg)
        {
            if (bRefreshing) return;
            // The flag is cleared in finally, so an exception from CtrlMemOp does not leave all
            // later refreshes blocked.
            bRefreshing = true;
            try
            {
                // Controls whose direct parent has this Name are skipped in a partial refresh; for
                // example, with JumpParentName "panelA" a box inside panelA keeps its value while
                // one inside panelB is refreshed.
                string jumpParent = msg == null ? null : msg.addiInfomation["JumpParentName"] as string;
                foreach (Control ctrl in refreshCtrlContainer)
                {
                    // Partial mode also skips every control for which msg.Keeps returns true,
                    // which is why msg must be non-null whenever ranges is non-null.
                    if (ranges == null)
                        CtrlMemOp.TryLoadAllViewStyleControlDataEach(ctrl, mems);
                    else if (!msg.Keeps(ctrl) && (jumpParent == null || ctrl.Parent == null || ctrl.Parent.Name != jumpParent))
                        CtrlMemOp.TryRefreshDataRelateByMems(ctrl, ranges, mems);
                }
                // Tab pages are shown or hidden in both full and partial mode, after all controls
                // have been refreshed.
                if (tabMan != null)
                {
                    CtrlMemOp.ShowTabCtrlRefresh(tabMan, mems);
                }
            }
            finally
            {
                bRefreshing = false;
            }
        }
 
      /// <summary>
      /// protect&&public funciton based on the derived class
      /// </summary>
      /// <param name="para"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void LoadSepcialCtrlData(object para) { }

        /// <summary>
        /// Returns and stores only the field; assigning it does not trigger a reload, so controls
        /// show new memory only at the next load or change message.
        /// </summary>
        public virtual CommonControlMem Mems
        {
            get { return mems; }
            set { mems = value; }
        }
        #endregion

        #endregion
        #region broadcast from adaptor//bcastorMsgMemAdaptor中的通知消息如commonctons等,进行应用程序统一处理,先封装到基类中
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void MsgHandlerBody(CMsg msg)
        {
            // 内存变化消息：刷新与变化的内存段有关的控件和各页
            List<MemRange> ranges = msg.addiInfomation["MsgRanges"] as List<MemRange>;
            // All three checks are needed: other message types are ignored, a missing "MsgRanges"
            // entry would otherwise start a full reload, and a null container means OnLoad has not
            // run yet.
            if (msg is MemChangedMsg && ranges != null && refreshCtrlContainer != null)
            {
                RefreshCtrls(ranges, (MemChangedMsg)msg);
            }
        }
        #endregion
    }
}
