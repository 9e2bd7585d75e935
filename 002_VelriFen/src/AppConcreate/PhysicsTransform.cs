using System.Windows.Forms;
using System.Drawing.Imaging;

using VelriFen.Win32;

namespace VelriFen.AppConcreate
{
    public class PhysicsTransform
    {
        /// <summary>
        /// Always returns 0.0, whatever value and units are passed.
        /// </summary>
        public static double OilPaTransform(double value, int from, int to)
        {
            return 0.0;
        }
    }
}
