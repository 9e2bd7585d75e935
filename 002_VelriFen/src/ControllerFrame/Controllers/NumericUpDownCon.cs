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
    }

    public override void RemoveUIEle(Object ctrl) {
    }

    public override void MsgHandlerBody(CMsg msg) {
      // The subtype must be exactly "numericUpDownChange", with a lowercase first letter. A
      // matching message is not passed on to the base handler.
      if (msg.type == "Control" && msg.addiInfomation["SubType"] == "numericUpDownChange") {
        // ChangedValue must be a boxed int, or the unboxing cast throws.
        int valuechanged = (int)msg.addiInfomation["ChangedValue"];
        MyNumericUpDown myNud = (((MyNumericUpDown)msg.addiInfomation["NumericUpDown"]));
      } else {
        base.MsgHandlerBody(msg);
      }
    }

    protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic) {
      // LIMIT_MEM_ADDRS follows the scroll bar rule: a comma-separated list, where empty means
      // none.
      List<string> limitMemAddrs = null;
      if (ctrlDic["LIMIT_MEM_ADDRS"].ToString() != "")
        limitMemAddrs = new List<string>(ctrlDic["LIMIT_MEM_ADDRS"].ToString().Split(','));
      if (limitMemAddrs != null && Mems.IsMemChanged(limitMemAddrs)) {
      }
    }

    /// <summary>
    /// Same path as the scroll bar: ranges are sent as a message, queued and broadcast at once.
    /// ParentFlow must implement IMsgBroadCastor.
    /// </summary>
    protected virtual void NumericUpDownCon_ValueChanged(Object sender, EventArgs e) {
      Control sbar = (Control)sender;
      Hashtable ctrlDic = null;
      IMsgBroadCastor msgBc;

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
