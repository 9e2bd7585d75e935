/*
 * Builds string keys for grid records from a type name and a primary key.
 */
namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// dgv 列表的管理器，其记录对象由 ObjManager 管理
    /// </summary>
    public class DGVManager
    {
        public DGVObjManager ObjManager = new DGVObjManager();
    }

    /// <summary>
    /// 记录对象的摘要"记录类型:主键"，用作列表哈希表的键
    /// </summary>
    public class DGVObjManager
    {
        public string GetObjSummaryCWithHostObjType(string primaryKey, string hostObjType)
        {
            // Example: type "A.B" and key "7" give "A.B:7"; the type comes first even though it is
            // the second parameter.
            return hostObjType + ":" + primaryKey;
        }

        public string GetObjSummaryC(IDataObjForDataGridView obj)
        {
            // ToString gives the full type name, so classes that share a short name in different
            // namespaces get different keys.
            return GetObjSummaryCWithHostObjType(obj.GetPrimaryKey(), obj.GetType().ToString());
        }
    }
}
