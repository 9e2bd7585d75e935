/*
 * Gives a numeric box a machine unit whose capability list is a list of row tables, with the
 * column names kept beside it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.CtrlEx.LocalCtrlEx
{
    /// <summary>
    /// 带机器单元（能力表）的数字框
    /// </summary>
    public class MachineUnitNumUpDown : NumericUpDown
    {
        public MachineUnit MachineUnit = new MachineUnit();
    }

    public class MachineUnit
    {
        public CapabilityList CapabilityList = new CapabilityList();
    }

    /// <summary>
    /// 能力表：每项一行，按列名（"1"、"2"…）取值；FieldNames为各列的名字
    /// </summary>
    public class CapabilityList : List<Hashtable>
    {
        /// <summary>
        /// Starts as an empty array, never null.
        /// </summary>
        public string[] FieldNames = new string[0];

        public int Length
        {
            // The same as Count, the number of rows.
            get { return Count; }
        }
    }
}
