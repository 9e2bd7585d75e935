/*
 * Turns a memory unit into checked or unchecked print text, choosing a rule by joining the
 * control's PROPERTY_JUDGE and MEM_TYPE entries with a comma.
 */
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Printing;
using System.Collections;
using System.Windows.Forms;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.MemBaseEx.Print {
  /// <summary>
  /// E.g. Checked,BIT with bit index 3 and memVal 8 gives (8&gt;&gt;3)&amp;1 = 1, so selected; a
  /// key missing from the table makes the dictionary lookup throw KeyNotFoundException.
  /// </summary>
  public class PrintCheckBox: LabelViewSignPrint{    
    /// <summary>
    /// 按"判断的属性,内存类型"取打印文字：VALUE为值非零即选中，BIT为值的第colBits2StrsIndex位
    /// </summary>
    protected static System.Collections.Generic.Dictionary<string, System.Func<Hashtable, MemUnit, string>> showCheckBoxStat =
      new System.Collections.Generic.Dictionary<string, System.Func<Hashtable, MemUnit, string>> {
        { "Checked,VALUE", (ctrlDic, unit) => unit.memVal != 0 ? "选中" : "未选中" },
        { "Checked,BIT", (ctrlDic, unit) => ((unit.memVal >> System.Convert.ToInt32(ctrlDic[VelriFen.ControllerFrame.Print.ColKeyComposes.colBits2StrsIndex])) & 1) != 0 ? "选中" : "未选中" },
      };
    ///After inherit, override some virtual functions, output goes to different place
    protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit) {
      //get property type and call function according type
      return showCheckBoxStat[ctrlDic["PROPERTY_JUDGE"].ToString() + "," + ctrlDic["MEM_TYPE"].ToString()](ctrlDic, unit);
    }
  }
}
