/*
 * Shifts a latitude/longitude pair by an empirical offset when it lies inside a rough bounding box
 * around China, and returns it unchanged otherwise. transform moves the origin to 105°E, 35°N and
 * passes both offsets to transformLat and transformLon, which build displacements from polynomial
 * and sine terms. It then converts those displacements to degrees using the ellipsoid radii
 * derived from a and ee.
 */
using System;

namespace VelriFen.Globals
{
    public class GPSCoordir
    {
        private static double pi = Math.PI; // 圆周率  
        private static double a = 6378245.0; // 长半轴   
        private static double ee = 0.00669342162296594323; // 偏心率平方   
        /// <summary>
        /// Writes latitude to latlng[0] and longitude to latlng[1], so the caller must pass an
        /// array of at least two elements. The two input values are not modified.
        /// </summary>
        public static void transform(double wgLat, double wgLon, double[] latlng)
        {
            if (outOfChina(wgLat, wgLon))
            {
                latlng[0] = wgLat;
                latlng[1] = wgLon;
                return;
            }
            // Both series take x = longitude − 105 and y = latitude − 35. For example, the point
            // 40°N, 116°E gives x = 11 and y = 5.
            double dLat = transformLat(wgLon - 105.0, wgLat - 35.0);
            double dLon = transformLon(wgLon - 105.0, wgLat - 35.0);
            double radLat = wgLat / 180.0 * pi;
            double magic = Math.Sin(radLat);
            magic = 1 - ee * magic * magic;
            double sqrtMagic = Math.Sqrt(magic);
            // Dividing by the meridian radius a(1−ee)/(1−ee·sin²φ)^1.5 times π/180 turns the
            // latitude displacement into degrees. The next line does the same for longitude with
            // the prime-vertical radius a/√(1−ee·sin²φ) scaled by cos φ.
            dLat = (dLat * 180.0) / ((a * (1 - ee)) / (magic * sqrtMagic) * pi);
            dLon = (dLon * 180.0) / (a / sqrtMagic * Math.Cos(radLat) * pi);
            latlng[0] = wgLat + dLat;
            latlng[1] = wgLon + dLon;
        }
        /**
    * 判断是否在国内
    */
        private static bool outOfChina(double lat, double lon)
        {
            // A point such as 10°N, 10°E fails the longitude test (10 < 72.004), so transform
            // copies it through unchanged.
            return lon < 72.004 || lon > 137.8347 || lat < 0.8293 || lat > 55.8271;
        }
        private static double transformLat(double x, double y)
        {
            double ret = -100.0 + 2.0 * x + 3.0 * y + 0.2 * y * y + 0.1 * x * y + 0.2 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(y * pi) + 40.0 * Math.Sin(y / 3.0 * pi)) * 2.0 / 3.0;
            ret += (160.0 * Math.Sin(y / 12.0 * pi) + 320 * Math.Sin(y * pi / 30.0)) * 2.0 / 3.0;
            return ret;
        }
        private static double transformLon(double x, double y)
        {
            double ret = 300.0 + x + 2.0 * y + 0.1 * x * x + 0.1 * x * y + 0.1 * Math.Sqrt(Math.Abs(x));
            ret += (20.0 * Math.Sin(6.0 * x * pi) + 20.0 * Math.Sin(2.0 * x * pi)) * 2.0 / 3.0;
            ret += (20.0 * Math.Sin(x * pi) + 40.0 * Math.Sin(x / 3.0 * pi)) * 2.0 / 3.0;
            ret += (150.0 * Math.Sin(x / 12.0 * pi) + 300.0 * Math.Sin(x / 30.0 * pi)) * 2.0 / 3.0;
            return ret;
        }
    }
}
