/*
 * TrackBar whose positions are indexes into a list of discrete values.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelriFen.UCs
{
    /// <summary>
    /// 按离散值表取值的滑块
    /// </summary>
    public class TrackBarEx : TrackBar
    {
        private List<double> lsValues;

        /// <summary>
        /// 离散值表：设置后范围为其下标 0 ~ Count-1
        /// </summary>
        public List<double> LsValues
        {
            get { return lsValues; }
            set
            {
                lsValues = value;
                // A null or empty list leaves the range unchanged. SetRange clamps the current
                // Value, so a list of 5 values gives 0..4.
                if (value != null && value.Count > 0)
                    SetRange(0, value.Count - 1);
            }
        }
    }
}
