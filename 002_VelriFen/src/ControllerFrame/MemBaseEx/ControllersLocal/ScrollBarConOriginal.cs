using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers;


namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal {
  public class ScrollBarConOriginal : ScrollBarCon {
    public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic) {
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
  /// Behaves like ScrollBarConOriginal; both hooks are empty or identity.
  /// </summary>
  public class ScrollBarCon100P : ScrollBarConOriginal {
    public override void LoadScrollBarEx(Control ctrl, Hashtable ctrlDic) {
    }

    protected override double SaveValueChange(double before, MemUnit unit) {
      return before;
    }
  }
}
