/*
 * Gathers the number formatting and value-to-pixel arithmetic shared by the chart controls. The
 * axis-point methods centre the value origin on a rectangle, with the screen Y axis flipped. The
 * formatting methods turn precision strings or digit counts into invariant-culture text.
 * CPictureTool derives such a precision string from a step size, and NumericAnalysis cuts a value
 * to that many decimals.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace pictureView
{
    /// <summary>
    /// 图形控件共用的换算
    /// </summary>
    public static class CCommonLib
    {
        /// <summary>
        /// 按精度串写数：数字格式串（含0或#，如"0.00"）直接用，别的串（如"yyyyyyyy"）按其长度取有效位数
        /// </summary>
        public static string StringConcisePrecesion(double value, string precisionStr)
        {
            // A null string counts as empty, which then gives "G1".
            precisionStr = precisionStr ?? "";
            // The output always uses '.' as the decimal point. "0.00" formats 3.14159 as "3.14".
            // "yyyy" has no 0 or #, so it becomes "G4", and 1/3 gives "0.3333".
            return value.ToString(precisionStr.IndexOfAny(new[] { '0', '#' }) >= 0 ? precisionStr : "G" + Math.Max(1, precisionStr.Length), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 取digits位有效数字
        /// </summary>
        public static string CalPrecisionSpeciy(double value, int digits)
        {
            // Rounds to significant digits rather than decimals: 1234.5 with 3 digits gives
            // "1.23E+03".
            return value.ToString("G" + digits, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 以矩形中心为原点把(x, y)换成屏幕点：y每像素yValuePerPixel；precisionX大于0时X每像素precisionX/矩形宽，否则与y同比例
        /// </summary>
        public static PointF Axis_O_Point(double x, double y, double precisionX, double precisionY, double yValuePerPixel, Rectangle rct)
        {
            // With precisionX 100 over a rectangle 200 wide, each pixel is 0.5, so x = 10 lands 20
            // pixels right of centre.
            double xValuePerPixel = precisionX > 0 ? precisionX / rct.Width : yValuePerPixel;
            // y is subtracted because screen Y grows downward, so positive values plot above the
            // centre.
            return new PointF((float)((rct.Left + rct.Right) / 2.0 + x / xValuePerPixel), (float)((rct.Top + rct.Bottom) / 2.0 - y / yValuePerPixel));
        }

        /// <summary>
        /// 伪三维：平面上的点再移(centX, centY)，并沿angle方向斜移iScateTuple*dy像素
        /// </summary>
        public static PointF Axis_3D_O_Point(double x, double y, double precisionX, double precisionY, double yValuePerPixel, Rectangle rct, int iScateTuple, double centX, double centY, double angle, double dy)
        {
            PointF pt = Axis_O_Point(x, y, precisionX, precisionY, yValuePerPixel, rct);
            // angle is in radians. Sin is subtracted for the same flipped Y, so a positive angle
            // slants the point upward.
            return new PointF((float)(pt.X + centX + iScateTuple * dy * Math.Cos(angle)), (float)(pt.Y - centY - iScateTuple * dy * Math.Sin(angle)));
        }

        /// <summary>
        /// 两点间的像素距离
        /// </summary>
        public static int CalOriginalDist(double x1, double y1, double x2, double y2)
        {
            // The cast truncates: (0,0) to (3,4) gives 5, and (0,0) to (1,1) gives 1.
            return (int)Math.Sqrt((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2));
        }
    }

    public static class CPictureTool
    {
        /// <summary>
        /// 显示precision（如0.01）要的精度串，最多maxDecimals位小数
        /// </summary>
        public static string CalPrecisionString(double precision, int maxDecimals)
        {
            // A step of 0.05 gives -log10 = 1.30, rounded up to 2 decimals, so the result is
            // "0.00". A step of 5 gives a negative count, clamped to 0, so the result is "0". A
            // step of zero or less uses maxDecimals.
            int decimals = precision > 0 ? Math.Min(maxDecimals, Math.Max(0, (int)Math.Ceiling(-Math.Log10(precision)))) : maxDecimals;
            return decimals == 0 ? "0" : "0." + new string('0', decimals);
        }
    }

    public static class NumericAnalysis
    {
        /// <summary>
        /// 按精度串（如"0.00"）截去多余的小数，结果以最后一位小数为单位
        /// </summary>
        public static int TruncOf(double value, string precisionStr)
        {
            // A null or dotless string means 0 decimals, and in that case precisionStr.Length is
            // never read.
            int dot = (precisionStr ?? "").IndexOf('.');
            int decimals = dot < 0 ? 0 : precisionStr.Length - dot - 1;
            // "0.00" means 2 decimals, so 3.14159 gives 314 and -1.239 gives -123, since
            // truncation goes toward zero.
            return (int)Math.Truncate(value * Math.Pow(10, decimals));
        }
    }
}
