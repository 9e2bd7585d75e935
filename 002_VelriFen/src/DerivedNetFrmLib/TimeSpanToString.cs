using System;

namespace VelriFen.DerivedNetFrmLib {
  //It's tricky we can't for convenience derive from TimeSpan once and mutiple times
  public class TimeSpanToString {
    /// <summary>
    /// Replaces the dddd:/ddd:/dd:, hh:, mm: and ss tokens with zero-padded TimeSpan components
    /// (Days, Hours, Minutes, Seconds, not totals). A leading zero day, hour or minute drops its token and
    /// colon, and zero seconds give "00". E.g. "dd:hh:mm:ss" for 0d 0h 5m 7s gives "05:07".
    /// </summary>
    public static string ToString(TimeSpan ts, string fmtStr) {
      string res = fmtStr;
      if (ts.Days != 0) {
        // Longer day tokens are tested first, since "dd:" also matches inside "ddd:" and "dddd:".
        if (res.IndexOf("dddd:") != -1) {
          res = res.Replace("dddd:", ts.Days.ToString().PadLeft(4, '0') + ":");
        } else if (res.IndexOf("ddd:") != -1) {
          res = res.Replace("ddd:", ts.Days.ToString().PadLeft(3, '0') + ":");
        } else if (res.IndexOf("dd:") != -1) {
          res = res.Replace("dd:", ts.Days.ToString().PadLeft(2, '0') + ":");
        }
      } else {
          //just the same as hh:mm:ss(with no leading 0)
          if (res.IndexOf("dddd:") != -1) {
            res = res.Replace("dddd:", "");
          } else if (res.IndexOf("ddd:") != -1) {
            res = res.Replace("ddd:", "");
          } else if (res.IndexOf("dd:") != -1) {
            res = res.Replace("dd:", "");
          }
      }

      if (ts.Hours != 0 || ts.Days != 0) {
        if (res.IndexOf("hh:") != -1) {
          res = res.Replace("hh:", ts.Hours.ToString().PadLeft(2, '0') + ":");
        }  
      } else {
          //just the same as mm:ss(with no leading 0)
          if (res.IndexOf("hh:") != -1) {
            res = res.Replace("hh:", "");
          }
      }

      if (ts.Minutes != 0 || ts.Hours != 0 || ts.Days != 0) {
        if (res.IndexOf("mm:") != -1) {
          res = res.Replace("mm:", ts.Minutes.ToString().PadLeft(2, '0') + ":");
        }
      } else {
          //just the same as ss(with no leading 0)
          if (res.IndexOf("mm:") != -1) {
            res = res.Replace("mm:", "");
          }
      }


      if (ts.Seconds != 0) {
        if (res.IndexOf("ss") != -1) {
          res = res.Replace("ss", ts.Seconds.ToString().PadLeft(2, '0'));
        }
      } else {
          if (res.IndexOf("ss") != -1) {
            res = res.Replace("ss", "00");
          }
      }

      return res;
    }
   }

}
