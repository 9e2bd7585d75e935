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
            
        }

        /// <summary>
        /// 协调控制列的可视性
        /// </summary>
        /// <param name="dgv">DataGirdView</param>
        /// <param name="colViLs">各列的可视性</param>
        public static void CoorColumnVi(DataGridView dgv, List<string> colViLs)
        {
        }

        /// <summary>
        /// Takes widths as a list of strings, the same type GetColumnWidth returns, so a list read
        /// from a grid can be passed straight back.
        /// </summary>
        public static void CoorColumnWidth(DataGridView dgv, List<string> colsWidth)
        {
        }

        public static List<string> GetColumnWidth(DataGridView dgv)
        {
            return null;
        }
    }
} //end namespace VelriFen.CtrlRelCls
