using System;

namespace VelriFen.Globals
{
    /// <summary>
    /// Converts WGS-84 GPS positions to the local map datum.
    /// </summary>
    public class GPSCoordir
    {
        private static double pi = Math.PI; // 圆周率  
        /// <summary>
        /// Semi-major axis, in meters.
        /// </summary>
        private static double a = 6378245.0; // 长半轴   
        private static double ee = 0.00669342162296594323; // 偏心率平方   
        /// <summary>
        /// The caller supplies latlng, and the result goes into it rather than into a new array.
        /// </summary>
        public static void transform(double wgLat, double wgLon, double[] latlng)
        { }
        /**
    * 判断是否在国内
    */
        private static bool outOfChina(double lat, double lon)
        {
            return false;
        }
        private static double transformLat(double x, double y)
        {
            return 0;
        }
        private static double transformLon(double x, double y)
        {
            return 0;
        }
    }
}
