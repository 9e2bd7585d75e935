/*
 * Links a control and its partner controls to their register definition units. RegisterMemUnits
 * stores a control's table in the shared collection and reports whether any unit is reachable.
 * CreateDicUI2MemElePartner builds a role → unit map. The control's own unit goes under the
 * variable name of its main binding. Each table entry whose value is a registered Control with a
 * unit adds that unit under the entry's key. Partners are found only if they were registered
 * first, so registration order decides what a map contains. CtrlLongAnalyseUnit2Long gives the
 * range for hour and minute units.
 */
using System.Collections;
using System.Windows.Forms;
using VelriFen.Globals;
using VelriFen.LittleDB.MemDB;
using VelriFen.ControllerFrame.MemUIRefEx;

namespace VelriFen.ControllerFrame.MemBase
{
    /// <summary>
    /// 时、分数字框对的角色：定义中主绑定的名字为本控件的角色，控件表中角色所指的控件为它的伙伴
    /// </summary>
    public static class HourOrMinuteCon
    {
        public const string HourL = "HourL";
        public const string HourR = "HourR";
    }

    /// <summary>
    /// 前景色所看的单元的角色
    /// </summary>
    public static class DefConName
    {
        public const string ForeColor = "ForeColor";
    }

    /// <summary>
    /// 控件与其伙伴的寄存器定义单元（控制器以using static调用）
    /// </summary>
    public static class MemUnitPartners
    {
        /// <summary>
        /// 登记控件表；控件或其伙伴有寄存器定义单元时为true
        /// </summary>
        public static bool RegisterMemUnits(object ctrl, Hashtable ctrlDic)
        {
            // Registering again for the same control replaces its earlier table.
            UCsExCollection.GetInstance().ucCollection[ctrl] = ctrlDic;
            return CreateDicUI2MemElePartner(ctrl).Count > 0;
        }

        /// <summary>
        /// 角色 → 单元：控件自己的单元在它主绑定的名字下，控件表中各项所指的（已登记的）控件的单元在该项的键下
        /// </summary>
        public static Hashtable CreateDicUI2MemElePartner(object ctrl)
        {
            Hashtable dic = new Hashtable();
            Hashtable table, partner;
            // An unregistered control gives an empty map rather than null.
            if (!UCsExCollection.GetInstance().ucCollection.TryGetValue(ctrl, out table))
                return dic;
            string main = table[UICntEleParser.KEY_MAIN] as string;
            MemUnit own = MemAndCfgFileInteract.GetMemUnit(table, null);
            if (main != null && own != null)
                dic[UICntEleParser.VarName(main)] = own;
            foreach (DictionaryEntry de in table)
            {
                // Only entries whose value is a Control that is registered and has a unit are
                // added; other entries are skipped.
                if (de.Value is Control && UCsExCollection.GetInstance().ucCollection.TryGetValue(de.Value, out partner)
                    && MemAndCfgFileInteract.GetMemUnit(partner, null) != null)
                    dic[de.Key] = MemAndCfgFileInteract.GetMemUnit(partner, null);
            }
            return dic;
        }

        /// <summary>
        /// 由单位得出数值的范围：时为0~23，分为0~59；其它单位记入日志，返回false
        /// </summary>
        public static bool CtrlLongAnalyseUnit2Long(string unit, LogFileWraper log, Hashtable dicUI2MemElePartner, out long L, out long R)
        {
            L = 0;
            // The unit is trimmed and lower-cased, and null counts as empty, so " H " and "MIN"
            // are also accepted.
            switch ((unit ?? "").Trim().ToLowerInvariant())
            {
                case "h":
                case "时":
                    R = 23;
                    return true;
                case "min":
                case "分":
                    R = 59;
                    return true;
            }
            // For any other unit both bounds are 0.
            R = 0;
            if (log != null)
                log.WriteLogWithTime("单位没有范围：" + unit);
            return false;
        }
    }
}
