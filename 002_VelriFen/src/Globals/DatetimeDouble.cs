using System;
using System.Collections.Generic;
using System.Linq;

namespace VelriFen.Globals
{
    //Save value vs time
    public class DatetimeDouble
    {
        /// <summary>
        /// Zero by default; it stays zero unless a caller assigns it. When set, it is the window in
        /// seconds that both lists keep: older points are dropped as new ones are added.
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

        /// <summary>
        /// bCoor: apply the timeSpan window, counted back from dt.
        /// </summary>
        public void AddPoint(DateTime dt, double value, bool bCoor = true)
        {
            values.Add(new KeyValuePair<DateTime, double>(dt, value));
            if (bCoor && timeSpan > 0)
                values.RemoveAll(p => (dt - p.Key).TotalSeconds > timeSpan);
        }


        /// <summary>
        /// Value of the point nearest in time to dt; 0 when there is none.
        /// </summary>
        public double GetPointValue(DateTime dt)
        {
            if (values.Count == 0)
                return 0;
            return values.OrderBy(p => Math.Abs((p.Key - dt).Ticks)).First().Value;
        }

        /// <summary>
        /// The arrays are passed by ref so the method can replace them with arrays of a different
        /// length. x: seconds relative to dtNow (past points negative).
        /// </summary>
        public void GetPoints(DateTime dtNow, ref double[] x, ref double[] y)
        {
            GetPoints(dtNow, dtNow, ref x, ref y);
        }
    

        /// <summary>
        /// Points up to dtNow; x: seconds since dtOriginal.
        /// </summary>
        public void GetPoints(DateTime dtNow, DateTime dtOriginal, ref double[] x, ref double[] y)
        {
            var pts = values.Where(p => p.Key <= dtNow).ToList();
            x = pts.Select(p => (p.Key - dtOriginal).TotalSeconds).ToArray();
            y = pts.Select(p => p.Value).ToArray();
        }

        /// <summary>
        /// The last getSpan seconds of the evenly spaced values; x: seconds relative to the newest
        /// one (0), older ones negative.
        /// </summary>
        public void GetPointsByTimeInterval(int getSpan, double msInterval, ref double[] x, ref double[] y)
        {
            List<double> vs = vaulesWithTm ?? new List<double>();
            int n = Math.Min(vs.Count, (int)(getSpan * 1000 / msInterval) + 1);
            y = vs.Skip(vs.Count - n).ToArray();
            x = Enumerable.Range(0, n).Select(i => (i - n + 1) * msInterval / 1000).ToArray();
        }


        /// <summary>
        /// The evenly spaced values whose time, in seconds from the first value, is within
        /// [tStart, tEnd]; x: that time.
        /// </summary>
        public void GetPointsByTimeRange(double tStart, double tEnd, double msInterval, ref double[] x, ref double[] y)
        {
            List<double> vs = vaulesWithTm ?? new List<double>();
            var idx = Enumerable.Range(0, vs.Count).Where(i => i * msInterval / 1000 >= tStart && i * msInterval / 1000 <= tEnd).ToList();
            x = idx.Select(i => i * msInterval / 1000).ToArray();
            y = idx.Select(i => vs[i]).ToArray();
        }

        /// <summary>
        /// Appends a value msInterval after the previous one.
        /// </summary>
        public void AddPointByTimeInterval(double msInterval, double value)
        {
            if (vaulesWithTm == null)
                vaulesWithTm = new List<double>();
            vaulesWithTm.Add(value);
            if (timeSpan > 0 && vaulesWithTm.Count > timeSpan * 1000 / msInterval + 1)
                vaulesWithTm.RemoveRange(0, vaulesWithTm.Count - (int)(timeSpan * 1000 / msInterval) - 1);
        }

        public void AddPointsByTimeInterval(double msInterval, List<double> values)
        {
            foreach (double v in values)
                AddPointByTimeInterval(msInterval, v);
        }

        public void AddPointsByTimeInterval(double msInterval, List<UInt16> values)
        {
            foreach (UInt16 v in values)
                AddPointByTimeInterval(msInterval, v);
        }

        public void Clear()
        {
            values.Clear();
            if (vaulesWithTm != null)
                vaulesWithTm.Clear();
        }

    }
}
