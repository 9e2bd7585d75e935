namespace VelriFen.Comm
{
    /// <summary>
    /// 日期时间规则（Res\DateTimeRule.cfg）里以 "dtt.Year" 等名字引用的模板
    /// </summary>
    public class DateTimeTemplate
    {
    }
}
