/*
 * Applies the stored range to a numeric box, using 0 and 100 when Min or Max is missing.
 */
namespace VelriFen.ControllerFrame.UIValidate.Validated
{
    /// <summary>
    /// 数值框的验证器
    /// </summary>
    public class UCNumericUpDownValidater : Validaters
    {
        public void SetRangeToLimited()
        {
            LimitCtrl(Limit("instanceRange.Min", 0), Limit("instanceRange.Max", 100));
        }
    }
}
