using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Printing;
using System.Collections;
using System.Windows.Forms;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.MemBaseEx.Print {
  /// <summary>
  /// GetStrAfterEqual looks up a handler keyed "PROPERTY_JUDGE,MEM_TYPE" from the control's
  /// dictionary. Both entries must exist, and that pair must be registered in showCheckBoxStat.
  /// </summary>
  public class PrintCheckBox: LabelViewSignPrint{    
    ///After inherit, override some virtual functions, output goes to different place
    protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit) {
      //get property type and call function according type
      return showCheckBoxStat[ctrlDic["PROPERTY_JUDGE"].ToString() + "," + ctrlDic["MEM_TYPE"].ToString()](ctrlDic, unit);
    }
  }
}
