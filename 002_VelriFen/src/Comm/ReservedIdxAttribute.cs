using System;

namespace VelriFen.Comm
{
    /// <summary>
    /// 标记作为行标识（保留索引）的字段
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ReservedIdxAttribute : Attribute
    {
    }
}
