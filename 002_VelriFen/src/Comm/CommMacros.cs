/*
 * Shared name constants used when naming reserved index columns.
 */
namespace VelriFen.Comm
{
    public static class CommMacros
    {
        /// <summary>
        /// 保留索引列（行标识）名的结尾
        /// </summary>
        public const string RSIDXNAME_BrasaLor = "RSIDX";
    }
}
