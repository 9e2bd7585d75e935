using System;
using System.Collections.Generic;
using VelriFen.WorkFlow;
using System.Collections;
using VelriFen.LittleDB;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;


namespace VelriFen.ControllerFrame.Controllers {
  public class NumericUpDownCon : MemChangedCon {
    public override void AddUIEle(Object ctrl, Hashtable ctrlDic) {
      base.AddUIEle(ctrl, ctrlDic);
      ((NumericUpDown)ctrl).ValueChanged += new EventHandler(NumericUpDownCon_ValueChanged);
    }

    public override void RemoveUIEle(Object ctrl) {
      ((NumericUpDown)ctrl).ValueChanged -= new EventHandler(NumericUpDownCon_ValueChanged);
      base.RemoveUIEle(ctrl);
    }

    public override void MsgHandlerBody(CMsg msg) {
      // The subtype must be exactly "numericUpDownChange", with a lowercase first letter. A
      // matching message is not passed on to the base handler.
      if ("Control".Equals(msg.type) && "numericUpDownChange".Equals(msg.addiInfomation["SubType"])) {
        // ChangedValue must be a boxed int, or the unboxing cast throws. It is a delta added to
        // the current value, which must stay within Minimum..Maximum.
        int valuechanged = (int)msg.addiInfomation["ChangedValue"];
        MyNumericUpDown myNud = (((MyNumericUpDown)msg.addiInfomation["NumericUpDown"]));
        myNud.Value += valuechanged;
      } else {
        base.MsgHandlerBody(msg);
      }
    }

    protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic) {
      // $(LIMIT_MEM_ADDRS|addr,addr) follows the scroll bar rule: a comma-separated list, where
      // empty or missing means none. When they change the control is loaded again (range and value).
      List<string> limitMemAddrs = null;
      string limits = DefField(ctrlDic, "LIMIT_MEM_ADDRS") ?? "";
      if (limits != "")
        limitMemAddrs = new List<string>(limits.Split(','));
      if (limitMemAddrs != null && Mems.IsMemChanged(limitMemAddrs)) {
        LoadNumericUpdown((Control)ctrl, ctrlDic);
      }
    }

    /// <summary>
    /// Same path as the scroll bar: the value is saved to the control's write address, the bound
    /// addresses in its ranges take the new memory value, and the ranges are sent as a message,
    /// queued and broadcast at once. Values loaded from memory (bLoading) are not sent back.
    /// </summary>
    protected virtual void NumericUpDownCon_ValueChanged(Object sender, EventArgs e) {
      if (bLoading) return;
      Control sbar = (Control)sender;
      Hashtable ctrlDic = null;
      IMsgBroadCastor msgBc;

      List<MemRange> ranges = CuMm.ConsMmRangeFromCtrl(sbar, Mems);
      SaveValueToWriteAddr(sbar, (long)Math.Round(((NumericUpDown)sbar).Value));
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
