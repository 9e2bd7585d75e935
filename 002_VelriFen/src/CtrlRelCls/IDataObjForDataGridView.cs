using System.Data;
using VelriFen.Globals;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 列表控件(UCDGVPagableList)中的一条记录。toDataRow 生成的行在第1列(从0起)放记录自身，
    /// 列表据此由行找回记录。
    /// </summary>
    public interface IDataObjForDataGridView
    {
        /// <summary>
        /// 记录的主键
        /// </summary>
        string GetPrimaryKey();

        /// <summary>
        /// 记录所在的 dgv 行索引(由编辑该行的一方设置)
        /// </summary>
        int RowIndex { get; set; }

        DataRow toDataRow(ResourceCulture res);
    }
}
