/*
 * Part of CCommon with helpers for matching data. It builds DataTable.Select filters, compares an
 * object's public fields or a DataRow with a row, parses degrees and minutes, and walks a control
 * tree with match and exclude callbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using VelriFen.Comm;

namespace VelriFen.Globals
{
    public partial class CCommon
    {
        /// <summary>
        /// 已用的 DTU 编号（程序目录下 .frym 文件所记）
        /// </summary>
        public static List<string> lsDtuids = new List<string>();

        /// <summary>
        /// DataTable.Select 的条件 "[colName] = value"，文本值加引号；表、列或值缺少时为 null
        /// </summary>
        public static string GetQueryStr(DataTable dt, string colName, object value)
        {
            if (dt == null || value == null || !dt.Columns.Contains(colName)) return null;
            Type t = dt.Columns[colName].DataType;
            // Numbers are the primitive types other than bool and char, plus decimal. They are
            // written unquoted in the invariant culture, so 1.5 stays 1.5 in any locale;
            // everything else, dates and bools included, is quoted.
            bool bNumeric = t.IsPrimitive && t != typeof(bool) && t != typeof(char) || t == typeof(decimal);
            string strValue = bNumeric ? Convert.ToString(value, CultureInfo.InvariantCulture)
                : "'" + value.ToString().Replace("'", "''") + "'";
            // A ] in the column name gets a backslash; for example, column Qty with value 5 gives
            // "[Qty] = 5".
            return "[" + colName.Replace("]", "\\]") + "] = " + strValue;
        }

        /// <summary>
        /// obj 的公共字段与 dr 同名列的文本相同；有 [ReservedIdx] 字段时只比较这些字段。obj 为 DataRow 时按 CompareDataRows
        /// </summary>
        public static bool CompareClassAndDataRow(object obj, DataRow dr)
        {
            if (obj is DataRow) return CompareDataRows((DataRow)obj, dr);
            // Only fields whose names are also columns count, and with none the result is false.
            var fis = obj.GetType().GetFields().Where(fi => dr.Table.Columns.Contains(fi.Name)).ToList();
            // Fields marked ReservedIdx narrow the comparison to themselves, so other fields may
            // differ.
            var reserved = fis.Where(fi => Attribute.IsDefined(fi, typeof(ReservedIdxAttribute))).ToList();
            if (reserved.Count > 0) fis = reserved;
            // Values are compared as text, so an int field 5 matches a string column holding "5".
            return fis.Count > 0 && fis.All(fi => dr[fi.Name].ToString() == Convert.ToString(fi.GetValue(obj)));
        }

        /// <summary>
        /// 两行的保留索引列（名以 RSIDX 结尾）文本相同；没有这种列时比较所有列
        /// </summary>
        public static bool CompareDataRows(DataRow dr, DataRow dr1)
        {
            // The key columns come from dr's table, chosen by their name suffix.
            var cols = dr.Table.Columns.OfType<DataColumn>().Where(c => c.ColumnName.EndsWith(CommMacros.RSIDXNAME_BrasaLor)).ToList();
            if (cols.Count == 0) cols = dr.Table.Columns.OfType<DataColumn>().ToList();
            // A column missing from dr1's table makes the rows unequal.
            return cols.All(c => dr1.Table.Columns.Contains(c.ColumnName) && dr[c].ToString() == dr1[c.ColumnName].ToString());
        }

        /// <summary>
        /// 度与分（分/60 加到度上）
        /// </summary>
        private static bool TryParseDegMin(string deg, string min, out double value)
        {
            bool ok = double.TryParse(deg, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            // Example: "30" and "15" give 30.25, since 15/60 is rounded to six places. The return
            // value reflects only the degree text.
            value += Math.Round(double.Parse(min, CultureInfo.InvariantCulture) / 60, 6);
            return ok;
        }

        /// <summary>
        /// 按条件枚举控件；bSubItems 时也枚举工具条的项和树的节点
        /// </summary>
        public static void EnmuControlsExclude(Control root, int depth, Func<object, bool> isMatch, Func<object, bool> isExclude, Action<object> callBack, bool bSubItems)
        {
            // A null root, or one without children, ends the walk; the root itself is never
            // matched.
            if (root == null || (root.Controls.Count == 0)) return;
            foreach (Control ctrl in root.Controls)
            {
                // An excluded control is skipped together with its whole subtree.
                if (isExclude(ctrl)) continue;
                if (isMatch(ctrl)) callBack(ctrl);
                if (bSubItems)
                {
                    // Repeated items and nodes are dropped before matching, and they are not
                    // recursed into on their own.
                    IEnumerable<object> items = ctrl is ToolStrip ? GetAllToolStripItems((ToolStrip)ctrl).Distinct().Cast<object>()
                        : ctrl is TreeView ? GetAllTreeNodes((TreeView)ctrl).Distinct().Cast<object>() : new object[0];
                    foreach (object item in items)
                        if (!isExclude(item) && isMatch(item)) callBack(item);
                }
                // depth counts the extra levels below root's children: 0 visits only the direct
                // children, and 1 also visits theirs.
                if (depth <= 0) continue;
                EnmuControlsExclude(ctrl, depth - 1, isMatch, isExclude, callBack, bSubItems);
            }
        }
    }
}
