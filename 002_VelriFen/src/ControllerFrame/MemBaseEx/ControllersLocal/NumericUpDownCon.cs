/*
 * Local numeric up-down controller whose overrides each forward straight to the
 * Controllers.NumericUpDownCon base, so loading, value-change writes and messaging behave as
 * there.
 */
using System;
using System.Collections;
using System.Windows.Forms;


namespace VelriFen.ControllerFrame.MemBaseEx.ControllersLocal {
  public class NumericUpDownCon : VelriFen.ControllerFrame.Controllers.NumericUpDownCon {
    public override void AddUIEle(Object ctrl, Hashtable ctrlDic) {
      base.AddUIEle(ctrl, ctrlDic);
    }

    public override void LoadNumericUpdown(Control ctrl, Hashtable ctrlDic) {
      base.LoadNumericUpdown(ctrl, ctrlDic);
    }

    protected override void NumericUpDownCon_ValueChanged(Object sender, EventArgs e) {
      base.NumericUpDownCon_ValueChanged(sender, e);
    }
  }
}
