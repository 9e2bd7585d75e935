/*
 * Makes the value part the text chosen by the control's if conditions, falling back to the raw
 * integer value when ParseIfFmt gives null.
 */
using System.Collections;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.Controllers.ConRefObj;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintIfFmt : LabelViewSignPrint
    {
        /// <summary>
        /// 等号后为条件格式$(if|条件|格式|..)选出的文字；没有if段时为原值
        /// </summary>
        protected override string GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            return uiElePsr.ParseIfFmt(ctrlDic, mems) ?? base.GetStrAfterEqual(ctrlDic, unit);
        }
    }
}
