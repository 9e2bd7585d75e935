/*
 * Static helpers for a DataGridView. One selects the first row whose cell in a named column
 * matches a value as text. Two apply column visibility and widths from string lists, matched by
 * column index. One reads the widths back as strings. GetColumnWidth produces the same form and
 * order that CoorColumnWidth reads, so saved widths can be restored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VelriFen;

namespace VelriFen.CtrlRelCls
{
    //显示dataGridView 控件数据,dataGridView表格排序相关
    public class DataGridViewOp
    {
        /// <summary>
        /// 设置DataGridView中当前选中行，(其实，也就是设置DataGridView的CurrentCell)
        /// </summary>
        /// <param name="dgv">DataGridView</param>
        /// <param name="colName">DataGridView列名</param>
        /// <param name="value">colName列的值</param>
        /// <param name="bSelAll">是否选中整行</param>
        public static void SelectRowByColumn(DataGridView dgv, string colName, object value, bool bSelAll = false)
        {
            foreach (DataGridViewRow row in dgv.Rows)
            {
                // Both sides are compared as strings, so 5 and "5" match, and a null cell or value
                // becomes "". A colName the grid lacks makes the Cells indexer throw.
                if (Convert.ToString(row.Cells[colName].Value) == Convert.ToString(value))
                {
                    // Setting CurrentCell moves the focus cell to the match. The scan stops at the
                    // first match.
                    dgv.CurrentCell = row.Cells[colName];
                    if (bSelAll)
                        row.Selected = true;
                    return;
                }
            }
        }

        /// <summary>
        /// 协调控制列的可视性
        /// </summary>
        /// <param name="dgv">DataGirdView</param>
        /// <param name="colViLs">各列的可视性</param>
        public static void CoorColumnVi(DataGridView dgv, List<string> colViLs)
        {
            // The loop stops at the shorter of the two lists, and surplus entries are ignored.
            // Each entry must read as "True" or "False" in any case, or Convert.ToBoolean throws
            // FormatException.
            for (int i = 0; i < dgv.Columns.Count && i < colViLs.Count; i++)
                dgv.Columns[i].Visible = Convert.ToBoolean(colViLs[i]);
        }

        public static void CoorColumnWidth(DataGridView dgv, List<string> colsWidth)
        {
            for (int i = 0; i < dgv.Columns.Count && i < colsWidth.Count; i++)
                dgv.Columns[i].Width = int.Parse(colsWidth[i]);
        }

        public static List<string> GetColumnWidth(DataGridView dgv)
        {
            List<string> colsWidth = new List<string>();
            // Widths are listed in Columns index order, the same index CoorColumnWidth uses.
            foreach (DataGridViewColumn col in dgv.Columns)
                colsWidth.Add(col.Width.ToString());
            return colsWidth;
        }
    }
} //end namespace VelriFen.CtrlRelCls
