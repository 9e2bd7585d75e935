using System;

using System.Collections;
using System.Windows.Forms;

using VelriFen.Globals;

using VelriFen.ControllerFrame.Print;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.LittleDB.MemDB;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    //Label控件：把内存单元中指定位的值映射为Label文字
    public class PrintBits2Strs : LabelViewSignPrint
    {
        /// <summary>
        /// Returns the colTrueValue text when bit colBits2StrsIndex of the unit's value is set.
        /// Otherwise it returns "", including when ctrlDic or unit is null or the text is empty.
        /// </summary>
        protected override String GetStrAfterEqual(Hashtable ctrlDic, MemUnit unit)
        {
            if (ctrlDic != null && ctrlDic.Contains(ColKeyComposes.colBits2StrsIndex))
            {

                String s1 = ctrlDic[ColKeyComposes.colTrueValue] as String;

                if (!String.IsNullOrEmpty(s1) && unit != null)
                {
                    // Convert.ToUInt16 throws a FormatException for non-numeric text and an
                    // OverflowException for values outside 0 to 65535.
                    UInt16 bits2StrsIndex = Convert.ToUInt16(ctrlDic[ColKeyComposes.colBits2StrsIndex]);                   

                    if (((unit.memVal >> bits2StrsIndex) & 1) != 0)
                    {
                        return s1;
                    }
                }
                return "";

            }
            else
            {
                return "";
            }
        }

    } //end of PrintBits2Strs    
} //end of VelriFen.ControllerFrame.MemBaseEx.Print
