/*
 * Names the paging buttons and the query modes, and keeps the current query mode in one static
 * field.
 */
namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 分页按钮：首页、上一页、下一页、末页
    /// </summary>
    public enum EnumPager
    {
        FIRSTBUTTON,
        PREVBUTTON,
        NEXTBUTTON,
        LASTBUTTON
    }

    /// <summary>
    /// 查询方式：全部记录或按条件筛选
    /// </summary>
    public enum QueryInfoType
    {
        ALL,
        FILTER
    }

    /// <summary>
    /// 当前分页器的查询方式
    /// </summary>
    public static class CurrentPager
    {
        /// <summary>
        /// Starts as ALL until some code sets FILTER.
        /// </summary>
        public static QueryInfoType QueryInfoOpt = QueryInfoType.ALL;
    }
}
