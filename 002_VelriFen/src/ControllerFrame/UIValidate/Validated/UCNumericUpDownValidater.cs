namespace VelriFen.ControllerFrame.UIValidate.Validated
{
    /// <summary>
    /// 数值框的验证器
    /// </summary>
    public class UCNumericUpDownValidater : Validaters
    {
        public void SetRangeToLimited()
        {
            LimitCtrl((int)Limit("instanceRange.Min", 0), (int)Limit("instanceRange.Max", 100));
        }
    }
}
