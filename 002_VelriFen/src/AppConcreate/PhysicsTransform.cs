using System.Windows.Forms;
using System.Drawing.Imaging;

using VelriFen.Win32;

namespace VelriFen.AppConcreate
{
    public class PhysicsTransform
    {
        /// <summary>
        /// Pascals per unit, indexed by unit code: 0 Pa, 1 kPa, 2 MPa, 3 bar, 4 psi, 5 kgf/cm2.
        /// </summary>
        private static readonly double[] paPerUnit = { 1, 1e3, 1e6, 1e5, 6894.757, 98066.5 };

        /// <summary>
        /// Converts an oil pressure from unit code 'from' to unit code 'to' (see paPerUnit).
        /// </summary>
        public static double OilPaTransform(double value, int from, int to)
        {
            return value * paPerUnit[from] / paPerUnit[to];
        }
    }
}
