using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// 自绘滚动条（目前只有范围、步长、值与离散值表）
    /// </summary>
    public class ScrollBarEx : Control
    {
        private int maximum = 100, minimum = 0, value = 0;
        private List<double> lsValues;

        public int Maximum
        {
            get { return maximum; }
            set { maximum = value; minimum = Math.Min(minimum, value); Value = this.value; }
        }

        public int Minimum
        {
            get { return minimum; }
            set { minimum = value; maximum = Math.Max(maximum, value); Value = this.value; }
        }

        public int LargeChange { get; set; } = 10;

        public int SmallChange { get; set; } = 1;

        /// <summary>
        /// 限制在 [Minimum, Maximum] 之内
        /// </summary>
        public int Value
        {
            get { return value; }
            set { this.value = Math.Max(minimum, Math.Min(maximum, value)); Invalidate(); }
        }

        /// <summary>
        /// 离散值表：设置后范围为其下标 0 ~ Count-1
        /// </summary>
        public List<double> LsValues
        {
            get { return lsValues; }
            set
            {
                lsValues = value;
                if (value != null && value.Count > 0)
                {
                    Minimum = 0;
                    Maximum = value.Count - 1;
                }
            }
        }
    }
}
