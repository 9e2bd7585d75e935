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
    }

    /// <summary>
    /// Detaching with a new delegate works because delegates to the same method and target compare
    /// equal. It does nothing if none was attached.
    /// </summary>
    public override void RemoveUIEle(Object ctrl) {
      ((HScrollBar)ctrl).ValueChanged -= new EventHandler(ScrollBarCon_ValueChanged);
    }

    public override void MsgHandlerBody(CMsg msg) {
      //handle msg if self changed, only one msg
      if (msg.type == "Control" && msg.addiInfomation["SubType"] == "ScrollBarChange") {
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
      // LIMIT_MEM_ADDRS must be present as a comma-separated list. An empty string means no
      // watched addresses and no adjustment.
      List<string> limitMemAddrs = null;
      if (ctrlDic["LIMIT_MEM_ADDRS"].ToString() != "")
        limitMemAddrs = new List<string>(ctrlDic["LIMIT_MEM_ADDRS"].ToString().Split(','));
      if (limitMemAddrs != null && Mems.IsMemChanged(limitMemAddrs)) {
        ShowHScrollBarAsFRnFEZero((HScrollBar)ctrl);
      }
    }
    protected virtual void ScrollBarCon_ValueChanged(Object sender, EventArgs e) {
      HScrollBar sbar = (HScrollBar)sender;
      Hashtable ctrlDic = null;
      IMsgBroadCastor msgBc;

      // Nothing is written here. The control's memory ranges go out as a mem-changed message,
      // queued and broadcast at once, so ParentFlow must implement IMsgBroadCastor.
      List<MemRange> ranges = CuMm.ConsMmRangeFromCtrl(sbar, Mems);
      CMsg msg;
      ctrlDic = InfoDics.GetCtrlConfigDic(sbar, ParentFlow.ModCode);
      msg = MsgGenerator.Instance().GenMemChangedMsg(sbar, this, true, ranges, ranges, ctrlDic);
      msgBc = ParentFlow as IMsgBroadCastor;
      msgBc.AddMsg(msg);
      ParentFlow.BroadcastMsg();
    }
  }
}
