/*
 * Limits a scroll bar or track bar to the stored range; the chosen style decides how the upper
 * bound is computed.
 */
namespace VelriFen.ControllerFrame.UIValidate.Validated
{
    /// <summary>
    /// 滚动条与滑块的验证器；Leglimited样式的上限为Max，TfBgTracbar样式为Max-Initial
    /// </summary>
    public class UCsExScrollbarHorVerValidater : Validaters
    {
        public enum EnumStyle
        {
            Leglimited,
            TfBgTracbar
        }

        /// <summary>
        /// Stays Leglimited unless EnumStyleChange is called before SetRangeToLimited.
        /// </summary>
        protected EnumStyle style = EnumStyle.Leglimited;

        public void EnumStyleChange(EnumStyle style)
        {
            this.style = style;
        }

        public void SetRangeToLimited()
        {
            double max = Limit("instanceRange.Max", 100);
            if (style == EnumStyle.TfBgTracbar)
            {
                // Example: Max 100 and Initial 20 give an upper bound of 80, and a missing Initial
                // subtracts nothing.
                max -= Limit("instanceRange.Initial", 0);
            }
            // The int casts truncate both bounds, so 10.7 becomes 10.
            LimitCtrl((int)Limit("instanceRange.Min", 0), (int)max);
        }
    }
}
