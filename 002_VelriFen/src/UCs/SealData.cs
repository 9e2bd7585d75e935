/*
 * Static two-column string table (MC name, SZ setting), created empty when the type first loads.
 */
using System.Data;

namespace VelriFen.UCs
{
    /// <summary>
    /// 程序的参数设置表：每行一个名称（MC）和它的设置值（SZ）；程序不填时为空表，
    /// 控件取默认值
    /// </summary>
    public static class SealData
    {
        public static DataTable DT_TCSZ = NewTable();

        private static DataTable NewTable()
        {
            DataTable dt = new DataTable("TCSZ");
            dt.Columns.Add("MC", typeof(string));
            dt.Columns.Add("SZ", typeof(string));
            return dt;
        }
    }
}
