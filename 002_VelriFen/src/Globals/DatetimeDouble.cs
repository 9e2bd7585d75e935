using System;
using System.Collections.Generic;

namespace VelriFen.Globals
{
    //Save value vs time
    public class DatetimeDouble
    {
        /// <summary>
        /// Zero by default; it stays zero unless a caller assigns it.
        /// </summary>
        public int timeSpan;
        public List<KeyValuePair<DateTime, double>> values;
        /// <summary>
        /// The constructor does not create this list, so it is null until assigned elsewhere.
        /// </summary>
        public List<double> vaulesWithTm;//(d, d, d, ...)

        public DatetimeDouble()
        {
            // Only values is created here; callers can read values safely right after
            // construction.
            values = new List<KeyValuePair<DateTime, double>>();
        }

        public void AddPoint(DateTime dt, double value, bool bCoor = true)
        {
        }


        public double GetPointValue(DateTime dt)
        {
            return 0;
        }

        /// <summary>
        /// The arrays are passed by ref so the method can replace them with arrays of a different
        /// length.
        /// </summary>
        public void GetPoints(DateTime dtNow, ref double[] x, ref double[] y)
        {
        }
    

        public void GetPoints(DateTime dtNow, DateTime dtOriginal, ref double[] x, ref double[] y)
        {
   
        }

        public void GetPointsByTimeInterval(int getSpan, double msInterval, ref double[] x, ref double[] y)
        {
            
        }


        public void GetPointsByTimeRange(double tStart, double tEnd, double msInterval, ref double[] x, ref double[] y)
        {

        }

        public void AddPointByTimeInterval(double msInterval, double value)
        {

        }

        public void AddPointsByTimeInterval(double msInterval, List<double> values)
        {
            
        }

        public void AddPointsByTimeInterval(double msInterval, List<UInt16> values)
        {
            
        }

        public void Clear()
        {

        }

    }
}
