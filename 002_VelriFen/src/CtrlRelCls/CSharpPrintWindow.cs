/*
 * Captures a control's on-screen image into a Bitmap. GetWindowBitmap creates a bitmap the size of
 * the control, borrows a device context from a Graphics drawn on that bitmap, and has user32's
 * PrintWindow paint the control's window into it. The other gdi32 and user32 imports are declared
 * here, but GetWindowBitmap calls only PrintWindow.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging; //图像处理包
namespace VelriFen.CtrlRelCls
{
    //截取窗体或控件的映像
    public class CSharpPrintWindow
    {
        #region Window Capture

        [DllImport("gdi32.dll")]
        static public extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);
         
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(IntPtr hdc);

        [DllImport("user32.dll")]
        //将hwnd 所指示的窗体，画到 hdcBlt 中
        public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        //取控件的映像
        public static Bitmap GetWindowBitmap(Control control)
        {
            // The bitmap is the control's Width by Height. A zero width or height makes the Bitmap
            // constructor throw ArgumentException.
            Bitmap bmp = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                IntPtr hdc = g.GetHdc();
                try
                {
                    // Flags 0 asks for the whole window, not only its client area. The bool result
                    // is ignored, so a failed print just leaves the bitmap blank.
                    PrintWindow(control.Handle, hdc, 0);
                }
                finally
                {
                    // The HDC is released in finally because the Graphics cannot be drawn on or
                    // disposed cleanly while its HDC is still held.
                    g.ReleaseHdc(hdc);
                }
            }
            // The caller owns the returned bitmap and must dispose it.
            return bmp;
        }
        #endregion
    }
}//end namespace VelriFen.CtrlRelCls
