using System;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using System.Collections;
using VelriFen.LittleDB;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Printing;


namespace VelriFen.ControllerFrame.Controllers {
  public class ScrollBarCon : MemChangedCon {
    public override void AddUIEle(Object ctrl, Hashtable ctrlDic) {
      base.AddUIEle(ctrl, ctrlDic);
      ((HScrollBar)ctrl).ValueChanged += new EventHandler(ScrollBarCon_ValueChanged);
    }

    /// <summary>
    /// Detaching with a new delegate works because delegates to the same method and target compare
    /// equal. It does nothing if none was attached.
    /// </summary>
    public override void RemoveUIEle(Object ctrl) {
      ((HScrollBar)ctrl).ValueChanged -= new EventHandler(ScrollBarCon_ValueChanged);
      base.RemoveUIEle(ctrl);
    }

    public override void MsgHandlerBody(CMsg msg) {
      //handle msg if self changed, only one msg
      if ("Control".Equals(msg.type) && "ScrollBarChange".Equals(msg.addiInfomation["SubType"])) {
        // ChangedValue is a delta added to the current position. The result must stay within
        // Minimum..Maximum, or the Value setter throws.
        int valuechanged = (int)msg.addiInfomation["ChangedValue"];
        ((HScrollBar)msg.addiInfomation["ScrollBar"]).Value += valuechanged;
      } else {
        //do msg jump into MemChanged Controller
        base.MsgHandlerBody(msg);
      }
    }
    //PM新需求在網段改變FD,FE時，改變ScrollBar使FD,FE都為0
    protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic) {
      // $(LIMIT_MEM_ADDRS|addr,addr) is a comma-separated list. Empty or missing means no
      // watched addresses and no adjustment.
      List<string> limitMemAddrs = null;
      string limits = DefField(ctrlDic, "LIMIT_MEM_ADDRS") ?? "";
      if (limits != "")
        limitMemAddrs = new List<string>(limits.Split(','));
      if (limitMemAddrs != null && Mems.IsMemChanged(limitMemAddrs)) {
        ShowHScrollBarAsFRnFEZero((HScrollBar)ctrl);
      }
    }
    /// <summary>
    /// 滚动条显示在0的位置（在Minimum..Maximum之内）
    /// </summary>
    protected virtual void ShowHScrollBarAsFRnFEZero(HScrollBar sbar) {
      sbar.Value = Math.Min(Math.Max(0, sbar.Minimum), sbar.Maximum);
    }
    protected virtual void ScrollBarCon_ValueChanged(Object sender, EventArgs e) {
      if (bLoading) return;
      HScrollBar sbar = (HScrollBar)sender;
      Hashtable ctrlDic = null;
      IMsgBroadCastor msgBc;

      // The value goes to the control's write address and the bound addresses in its ranges take
      // the new value; then the ranges go out as a mem-changed message, queued and broadcast at
      // once. Values shown from memory (bLoading) are not sent back.
      List<MemRange> ranges = CuMm.ConsMmRangeFromCtrl(sbar, Mems);
      SaveValueToWriteAddr(sbar, sbar.Value);
      CuMm.CarryoutMmC2MM("Write", ranges, Mems);
      CMsg msg;
      ctrlDic = InfoDics.GetCtrlConfigDic(sbar, ParentFlow.ModCode);
      msg = MsgGenerator.Instance().GenMemChangedMsg(sbar, this, true, ranges, ranges, ctrlDic);
      msgBc = ParentFlow;
      msgBc.AddMsg(msg);
      ParentFlow.BroadcastMsg();
    }
  }
}
