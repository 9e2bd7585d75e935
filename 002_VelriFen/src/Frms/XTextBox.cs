using System.Runtime.CompilerServices;

namespace VelriFen.Frms
{
    /// <summary>
    /// TextBox subclass whose only added member is LinesCount.
    /// </summary>
    public class XTextBox : System.Windows.Forms.TextBox
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int LinesCount()
        {
            return 0;
        }

    }
}
