/*
 * A TextBox that reports how many lines its text fills when wrapped to its client width.
 */
using System.Runtime.CompilerServices;

namespace VelriFen.Frms
{
    public class XTextBox : System.Windows.Forms.TextBox
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int LinesCount()
        {
            // 按控件宽度折行后显示的行数
            System.Drawing.Size size = System.Windows.Forms.TextRenderer.MeasureText(Text + " ", Font,
                new System.Drawing.Size(ClientSize.Width, int.MaxValue),
                System.Windows.Forms.TextFormatFlags.WordBreak | System.Windows.Forms.TextFormatFlags.TextBoxControl);
            // Integer division floors, so a measured height of 45 with a 15 pixel font gives 3,
            // and the result is never below 1.
            return System.Math.Max(1, size.Height / Font.Height);
        }

    }
}
