using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers;


namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal {
  public class ScrollBarConOriginal : ScrollBarCon {
    /// <summary>
    /// 按定义的范围与地址的原值载入（基类的载入）
    /// </summary>
    public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic) {
      base.LoadScrollBarEx(ctrl, ctrlDic);
    }

    /// <summary>
    /// Identity here and in ScrollBarCon100P: the value is stored unchanged.
    /// </summary>
    protected virtual double SaveValueChange(double before, MemUnit unit) {
      return before;
    }

    /// <summary>
    /// Only forwards to the base handler.
    /// </summary>
    protected override void ScrollBarCon_ValueChanged(Object sender, EventArgs e) {
      base.ScrollBarCon_ValueChanged(sender, e);
    }
  }

  /// <summary>
  /// A percent bar: its range is 0..100 and the address holds the percent, so the value is stored
  /// unchanged as in ScrollBarConOriginal.
  /// </summary>
  public class ScrollBarCon100P : ScrollBarConOriginal {
    public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic) {
      ScrollBar sbar = (ScrollBar)ctrl;
      sbar.Minimum = 0;
      sbar.Maximum = 100;
      sbar.Value = (int)((MemAddress)ctrlDic["memAddress"]).ValueT.Value.GetValueOrDefault();
    }

    protected override double SaveValueChange(double before, MemUnit unit) {
      return before;
    }
  }
}
