/*
 * Provides static helpers for a Windows Forms application. They cover date-time extraction driven
 * by a rule file, per-user autostart registry entries, CSV export of grids and key-value pairs,
 * conversions between string, number and bit lists, byte and bit packing in ushorts, CRC-16
 * framing checks, recursive control-tree searches by type or Tag, combo and list box binding, and
 * DataTable row matching. Most methods are independent and keep no state. GetExeDirPath supplies
 * the folder that the rule file, the .frym records and the autostart-free file helpers build on.
 * The shared list lsDtuids is filled lazily by ContainsUsedDTUID and appended to by
 * WriteUsedDTUID, so both see the same cache. Tag-based helpers read a control's Tag as text
 * shaped like name;value and split it on semicolons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO.Ports;
using System.Collections;
using System.Globalization;
using Com.VALRANIX.WSDDemo;
using System.IO;
using Microsoft.Win32;
using System.Data;
using System.Text.RegularExpressions;
using System.Numerics;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using VelriFen.Comm;
using System.Linq.Expressions;
using Spring.Core.TypeConversion;
using VelriFen.UCs;

namespace VelriFen.Globals
{
    public partial class CCommon
    {
        /// <summary>
        /// Mirrors the Win32 SYSTEMTIME layout: eight 16-bit fields passed by reference to the
        /// Kernel32 calls below. Marshalling is positional, so the field order and types must stay
        /// exactly as they are.
        /// </summary>
        public struct SystemTime
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMiliseconds;
        }
        #region Windows API Functions
        /// <summary>
        /// SetSystemTime takes the time as UTC and SetLocalTime as local time. Both return false
        /// when Windows refuses the change, for example without the privilege to set the clock.
        /// </summary>
        [DllImportAttribute("Kernel32.dll", EntryPoint = "SetSystemTime")]
        public static extern bool SetSystemTime(ref SystemTime sysTime);
        [DllImportAttribute("Kernel32.dll", EntryPoint = "SetLocalTime")]
        public static extern bool SetLocalTime(ref SystemTime sysTime);
        /// <summary>
        /// GetSystemTime fills the struct with UTC and GetLocalTime with local time. Neither
        /// reports failure.
        /// </summary>
        [DllImportAttribute("Kernel32.dll", EntryPoint = "GetSystemTime")]
        public static extern void GetSystemTime(ref SystemTime sysTime);
        [DllImportAttribute("Kernel32.dll", EntryPoint = "GetLocalTime")]
        public static extern void GetLocalTime(ref SystemTime sysTime);

        #endregion
        #region 提取日期时间名
        /// <summary>
        /// Splits input into candidate date-time fragments. Each key in Res\DateTimeRule.cfg is
        /// applied, in file order, as a regex to every fragment produced so far. A fragment that
        /// matches is replaced by its match texts, and one that doesn't is passed on whole. The
        /// result feeds DTimeStr2DTime through GetDTime.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetDTimeStr(string input)
        {
            //读取配置文件
            List<string> StrKey = new List<string>();
            List<string> StrValue = new List<string>();
            StreamReader sr;
            try
            {
                // The rule file is read as GB2312. A missing or unreadable file ends the method
                // with an empty list rather than an exception.
                sr = new StreamReader(Path.Combine(CCommon.GetExeDirPath(), "Res\\DateTimeRule.cfg"), Encoding.GetEncoding("gb2312"));
            }
            catch (Exception e)
            {
                return (new List<string>());
            }
            // Only lines shaped exactly word=word count. Spaces, dots or other punctuation make
            // the line be ignored. Because keys are limited to word characters, each key later
            // acts as a literal text pattern.
            Regex rgx = new Regex(@"^(?<Key>[\w]+)=(?<Value>[\w]+)$");
            while (!sr.EndOfStream)
            {
                String configText = sr.ReadLine();
                Match math = rgx.Match(configText);

                if (math.Success)
                {
                    StrKey.Add(math.Groups["Key"].ToString());
                    StrValue.Add(math.Groups["Value"].ToString());
                }
            }
            sr.Close();
            //处理文本
            List<string> temp = new List<string>();
            // The working list starts as the whole input, so with no rules the input comes back
            // unchanged as a single item.
            temp.Add(input);
            List<string> outTemp;
            int j;
            // Each pass rebuilds the fragment list from the previous one. Example: key "Year" on
            // the fragment "aYearbYear" gives ["Year", "Year"], and a later key only sees those
            // two fragments.
            for (int i = 0; i < StrKey.Count; i++)
            {
                outTemp = new List<string>();
                for (j = 0; j < temp.Count; j++)
                {
                    // A new Regex is built from the key for every fragment, so the cost grows with
                    // keys times fragments.
                    List<Match> ls = GetMatchs(temp[j], new Regex(StrKey[i]));
                    if (ls.Count > 0)
                    {
                        for (int k = 0; k < ls.Count; k++)
                        {
                            outTemp.Add(ls[k].Value);
                        }
                    }
                    else
                    {
                        // A fragment without a match is kept, so text that no key recognises
                        // survives to the parsing step and is dropped there if it fails to parse.
                        outTemp.Add(temp[j]);
                    }
                }
                temp = outTemp;
            }
            return temp;
        }
        /// <summary>
        /// Builds a DateTimeFormatInfo from the same rule file, then parses every string in ls with
        /// it. A missing file gives an empty list. Strings that fail to parse are skipped, so the
        /// output can be shorter than ls and its indexes need not line up with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DateTime> DTimeStr2DTime(List<string> ls)
        {
            // A copy of the current culture, so the patterns below neither touch the live culture nor
            // fail on a read-only one.
            CultureInfo info = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            DateTimeTemplate dtt = new DateTimeTemplate();
            //读取配置文件
            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            // Every key in the rule file must be one of these seven names, because the lookup
            // below indexes this dictionary by the key and throws on any other name.
            dic1.Add("Year", "dtt.Year");
            dic1.Add("Month", "dtt.Month");
            dic1.Add("Day", "dtt.Day");
            dic1.Add("Weekday", "dtt.Weekday");
            dic1.Add("Hour", "dtt.Hour");
            dic1.Add("Minute", "dtt.Minute");
            dic1.Add("Second", "dtt.Second");
            StreamReader sr;
            try
            {
                sr = new StreamReader(Path.Combine(CCommon.GetExeDirPath(), "Res\\DateTimeRule.cfg"), Encoding.GetEncoding("gb2312"));
            }
            catch(Exception)
            {
                return (new List<DateTime>());
            }
            Regex rgx = new Regex(@"^(?<Key>[\w]+)=(?<Value>[\w]+)$");
            List<string> lnames = new List<string>();
            string temp = "";
            while (!sr.EndOfStream)
            {
                String configText = sr.ReadLine();
                Match math = rgx.Match(configText);
                if (math.Success)
                {
                    lnames.Add(math.Groups["Key"].ToString());
                    // The rule's value text becomes the pattern installed for that key.
                    if (math.Groups["Value"].ToString() != dic1[math.Groups["Key"].ToString()])
                        temp = math.Groups["Value"].ToString();
                    else
                        temp = math.Groups["Value"].ToString() + @"+dtt.Year";
                    // The format character is the first letter of the key, so "Year" installs
                    // under 'Y' and "Day" under 'D'. Keys sharing an initial, such as "Month" and
                    // "Minute" ('M'), overwrite each other, and the later line in the file wins.
                    info.DateTimeFormat.SetAllDateTimePatterns(new string[] { temp }, lnames[lnames.Count - 1][0]);
                }
                // When a raw line equals a key already read, the following line is consumed here,
                // so it is not treated as a rule on the next pass of the loop.
                if (lnames.Contains(configText) && !lnames.Contains("Value"))
                {
                    configText = sr.ReadLine();
                    math = rgx.Match(configText);
                }
                if (lnames.Contains(configText) && !lnames.Contains("Value1"))
                {
                    configText = sr.ReadLine();
                    math = rgx.Match(configText);
                }
            }
            List<DateTime> outTemp = new List<DateTime>();
            // Each string is tried separately. A parse failure only skips that string and never
            // aborts the list.
            for (int j = 0; j < ls.Count; j++)
            {
                try
                {
                    DateTime dt = DateTime.Parse(ls[j], info.DateTimeFormat);//ParseExact会把那个2003年等都忽略！
                    outTemp.Add(dt);
                }
                catch
                {
                    continue;
                }
            }
            sr.Close();
            return outTemp;
        }
        /// <summary>
        /// Runs the two steps in order: fragment extraction, then parsing. The rule file is opened
        /// once by each step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DateTime> GetDTime(string input)
        {
            return DTimeStr2DTime(GetDTimeStr(input));
        }
        #endregion

        #region 设置開機啟動
        /// <summary>
        /// Writes under HKCU Run, so the entry applies only to the current user; the key is created
        /// when missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAutoStart(string valueKey, string valueStr)
        {
            RegistryKey HKLM = Registry.CurrentUser;
            RegistryKey software = HKLM.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
            // SetValue replaces any existing value with the same name, so calling this again
            // updates the command line instead of adding a second entry.
            software.SetValue(valueKey, valueStr);
            if (software != null) software.Close();
        }
        /// <summary>
        /// Deletes the named value from the current user's Run key. A missing key returns quietly,
        /// and passing false to DeleteValue keeps a missing value from throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveAutoStart(string valueKey)
        {
            RegistryKey HKLM = Registry.CurrentUser;
            RegistryKey software = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            if (software == null) return;
            software.DeleteValue(valueKey, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsAutoStart(string valueKey)
        {
            RegistryKey HKLM = Registry.CurrentUser;
            // Opened writable even though it is only read.
            RegistryKey software = HKLM.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
            // Only the presence of the value is checked. Any stored command, even one pointing
            // elsewhere, counts as true.
            if (software == null || software.GetValue(valueKey) == null) return false;
            return true;
        }
        #endregion

        #region 文本框查询语句
        /// <summary>
        /// Builds one query condition from a control whose Tag holds a format template with {0},
        /// optionally preceded by "name;". An empty Tag or empty text gives "". Example: template
        /// "Name like '%{0}%'" with text "Ab'c" gives "Name like '%ab''c%'".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetSearchStrFrmTxtBox(Control txtBox)
        {
            if (txtBox.Tag == null) return "";
            if (string.IsNullOrEmpty(txtBox.Text)) return "";
            else
            {
                string tagStr = txtBox.Tag.ToString();
                // Only the part after the first semicolon is the template. The part before it is
                // the tag name used elsewhere by the Tag search helpers.
                if (txtBox.Tag.ToString().Contains(";"))
                    tagStr = tagStr.Substring(tagStr.IndexOf(";") + 1);
                if (tagStr.Contains("#"))
                {
                    DateTime tempDT;
                    if (DateTime.TryParse(txtBox.Text, out tempDT))
                    {
                        // A template containing '#' marks a date field, and each '#' becomes a
                        // single quote. When the whole Tag ends with ']', the parsed date is moved
                        // one day forward before formatting as yyyy-MM-dd. Text that is not a date
                        // gives "" so the condition is left out.
                        tempDT = txtBox.Tag.ToString().EndsWith("]") ? tempDT.AddDays(1) : tempDT;
                        return String.Format(tagStr.Replace("#", "'"), tempDT.ToString("yyyy-MM-dd").ToLower());
                    }
                    else return "";
                }
                else return String.Format(tagStr, txtBox.Text.ToLower().Replace("'", "''"));
            }
        }
        #endregion
        #region 导出Csv
        /// <summary>
        /// Writes the pairs as colLen side-by-side groups of key and value columns, with an empty
        /// column between groups. Each group's header reads 属性,数据. colLen must be positive, since
        /// it is a divisor. The file is overwritten and encoded as GB2312.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExportKeyValue2Csv(Dictionary<string, string> dic, string filePath, int colLen, bool bJumpRow = true)
        {
            StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312"));
            // Row count is the ceiling of pairs over colLen. Example: 5 pairs with colLen 2 gives
            // 5/2 = 2 plus 1 for the remainder, so 3 rows of (p0,p1), (p2,p3) and (p4).
            int tempColLen = dic.Count / colLen;
            tempColLen = dic.Count % colLen == 0 ? tempColLen : tempColLen + 1;
            // The header is written for all colLen groups even when fewer pairs exist. Groups
            // after the first are preceded by ",," to leave the spacer column.
            for (int i = 0; i < colLen; i++)
            {
                if (i != 0)
                    sw.Write(",,");
                sw.Write("属性");
                sw.Write(",");
                sw.Write("数据");
            }
            sw.Write(Environment.NewLine);
            // When the pairs fit in one row, or bJumpRow is false, the else branch lists each pair
            // on its own line under the first group. Example: 2 pairs with colLen 3 gives one row
            // by count, so two lines are written.
            if (bJumpRow && tempColLen > 1)
            {
                KeyValuePair<string, string>[] ls = dic.ToArray<KeyValuePair<string, string>>();
                // Row j holds pairs j*colLen .. j*colLen+colLen-1; the last row may be shorter.
                for (int j = 0; j < tempColLen; j++)
                {
                    for (int i = 0; i < colLen && j * colLen + i < dic.Count; i++)
                    {
                        if (i != 0)
                            sw.Write(",,");
                        sw.Write(ls[j * colLen + i].Key + "," + ls[j * colLen + i].Value);
                    }
                    sw.Write(Environment.NewLine);
                }
            }
            else
            {
                // Pairs come out in the dictionary's enumeration order, the same order the grid
                // layout above uses.
                foreach (KeyValuePair<string, string> kv in dic)
                {
                    sw.Write(kv.Key);
                    sw.Write(",");
                    sw.Write(kv.Value);
                    sw.Write(Environment.NewLine);
                }
            }
            sw.Close();
        }
        /// <summary>
        /// Collects one row's visible cells keyed by column header text, in cell order. The shape
        /// matches the dic parameter of ExportKeyValue2Csv.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> Dgvr2KeyValues(DataGridViewRow dgvr)
        {
            Dictionary<string, string> kvs = new Dictionary<string, string>();
            for (int i = 0; i < dgvr.Cells.Count; i++)
            {
                DataGridViewCell dgvc = dgvr.Cells[i];
                // Only visible columns are included. An empty or null cell gives "--", and
                // duplicate header texts throw in Add.
                if (dgvc.OwningColumn.Visible)
                    kvs.Add(dgvc.OwningColumn.HeaderText, string.IsNullOrEmpty(Convert.ToString(dgvc.Value)) ? "--" : dgvc.Value.ToString());
            }
            return kvs;
        }
        /// <summary>
        /// Writes the grid's visible columns in on-screen order, with a header row of header texts
        /// followed by one line per data row. The file is overwritten as GB2312. Values are written
        /// as ToString text without quoting, so a value that contains a comma shifts the later
        /// columns of that line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExportDgv2Csv(DataGridView dgv, string filePath)
        {
            DataGridViewColumn[] dgvcs = new DataGridViewColumn[dgv.ColumnCount];
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                dgvcs[i] = dgv.Columns[i];
            }
            // Sorting by DisplayIndex makes the file follow the order the user sees after
            // reordering columns, not the Columns collection order.
            Array.Sort<DataGridViewColumn>(dgvcs, (ii, jj) => ii.DisplayIndex - jj.DisplayIndex);
            StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312"));
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                if (!dgvcs[i].Visible) continue;
                sw.Write(dgvcs[i].HeaderText);
                if (i != dgv.ColumnCount - 1)
                    sw.Write(",");
            }
            sw.Write(Environment.NewLine);
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                DataGridViewRow row = dgv.Rows[i];
                // The placeholder row for new entries is left out of the export.
                if (row.IsNewRow) continue;
                for (int j = 0; j < dgv.ColumnCount; j++)
                {
                    if (!dgvcs[j].Visible) continue;
                    // A null cell writes nothing but keeps its comma, so the values after it stay
                    // in their columns.
                    if (row.Cells[dgvcs[j].Name].Value != null)
                        sw.Write(row.Cells[dgvcs[j].Name].Value.ToString());
                    if (j != dgv.ColumnCount - 1)
                        sw.Write(",");
                }
                sw.Write(Environment.NewLine);
            }
            sw.Close();
        }

        /// <summary>
        /// Unlike ExportDgv2Csv, this writes every column in collection order, hidden ones
        /// included, and reads cells by index rather than by column name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ExportDgvAllPage2Csv(DataGridView dgv, string filePath)
        {
            StreamWriter sw = new StreamWriter(filePath, false, Encoding.GetEncoding("gb2312"));
            for (int i = 0; i < dgv.ColumnCount; i++)
            {
                sw.Write(dgv.Columns[i].HeaderText);
                if (i != dgv.ColumnCount - 1)
                    sw.Write(",");
            }
            sw.Write(Environment.NewLine);
            for (int i = 0; i < dgv.Rows.Count; i++)
            {
                DataGridViewRow row = dgv.Rows[i];
                if (row.IsNewRow) continue;
                for (int j = 0; j < dgv.Columns.Count; j++)
                {
                    sw.Write(row.Cells[j].Value.ToString());
                    if (j != dgv.Columns.Count - 1)
                        sw.Write(",");
                }
                sw.Write(Environment.NewLine);
            }
            sw.Close();
        }
        /// <summary>
        /// Shows the FPickNSave dialog in export mode. path is both the initial path shown and,
        /// afterwards, the path the dialog ends with, whatever button closed it. Callers should act
        /// only on DialogResult.OK.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult GetSavePath(string filter, string ext, string title, ref string path)
        {
            FPickNSave pns = new FPickNSave();
            pns.Forexport = true;
            pns.DefaultExt = ext;
            pns.Filter = filter;
            pns.Title = title;
            pns.Path = path;
            DialogResult dr = pns.ShowDialog();
            // Path is read before Dispose because the form's state is not to be read after it is
            // disposed.
            path = pns.Path;
            pns.Dispose();
            return dr;
        }
        /// <summary>
        /// Same as GetSavePath with the dialog in open mode (Forexport false). The chosen path
        /// comes back through path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult GetOpenPath(string filter, string ext, string title, ref string path)
        {
            FPickNSave pns = new FPickNSave();
            pns.Forexport = false;
            pns.DefaultExt = ext;
            pns.Filter = filter;
            pns.Title = title;
            pns.Path = path;
            DialogResult dr = pns.ShowDialog();
            path = pns.Path;
            return dr;
        }
        #endregion
        #region 字符映射
        /// <summary>
        /// rgxsStrsdic is a flat list of alternating pattern and result entries and needs an even
        /// count. The first pattern that matches str1 selects the entry after it. Example:
        /// ["^A","x","B","y"] with "CB" skips "^A", matches "B" and returns "y".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string str1CntsStr2Map(string str1, List<string> rgxsStrsdic, string strDefault = "")
        {
            int i = 0;
            string str = "";
            for (i = 0; i < rgxsStrsdic.Count; i += 2)
            {
                if (Regex.IsMatch(str1, rgxsStrsdic[i]))
                {
                    str = rgxsStrsdic[i + 1];
                    break;
                }
            }
            // A break leaves i below Count, so strDefault is used only when every pattern failed.
            if (i >= rgxsStrsdic.Count) str = strDefault;
            return str;
        }
        #endregion
        #region hash
        /// <summary>
        /// Builds a new table with the same key and value references. Objects held as values are
        /// shared with src, not cloned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hashtable DeepCloneHash(Hashtable src)
        {
            IDictionaryEnumerator e = src.GetEnumerator();
            Hashtable dic = new Hashtable();
            while (e.MoveNext())
            {
                dic.Add(e.Key, e.Value);
            }
            return dic;
        }
        #endregion
        #region 类型转换
        /// <summary>
        /// Converts through Spring.NET's TypeConversionUtils. Any exception during conversion
        /// yields defaultValue. The result is boxed, so callers cast it back to T.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ConvertToT<T>(object myvalue, T defaultValue)
        {
            T result;
            try
            {
                result = (T)TypeConversionUtils.ConvertValueIfNecessary(typeof(T), myvalue, null);
            }
            catch (Exception ex)
            {
                result = defaultValue;
            }
            return result;
        }
        #endregion
        #region 处理路径相关
        /// <summary>
        /// Reports free space, in whole megabytes, on the drive holding an existing directory. It
        /// returns false and leaves size unchanged when the directory doesn't exist or no drive
        /// matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetDriveRemenderSpace(string path, ref double size)
        {
            if (Directory.Exists(path))
            {
                // The drive is identified by the first character of the path root, lowercased.
                // Example: "D:\data" gives "d", matched against drive names such as "D:\".
                String driverName = Path.GetPathRoot(path).ToLower().Substring(0, 1);
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.Name.ToLower().StartsWith(driverName))
                    {
                        // TotalFreeSpace is a long, so the division by 1048576 truncates before
                        // the value becomes a double. Example: 1.5 MB free gives 1.
                        size = drive.TotalFreeSpace / (1024 * 1024);
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region WebObjArr2Ls
        /// <summary>
        /// arrLs must be an object[]. Each element is cast, not converted, to T, so an element of
        /// another type throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> WebObjArr2Ls<T>(object arrLs)
        {
            object[] tempObj = (object[])arrLs;
            List<T> ret = new List<T>();
            for (int i = 0; i < tempObj.Length; i++)
            {
                ret.Add((T)tempObj[i]);
            }
            return ret;
        }
        #endregion

        #region 路径处理
        #region TrimSlashInPath
        /// <summary>
        /// Rebuilds the path from its directory and file name, which drops a trailing separator.
        /// Example: "C:\a\b\" gives directory "C:\a\b" and name "", so the result is "C:\a\b". A
        /// root such as "C:\" has no directory name, and Combine then throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string TrimSlashInPath(string path)
        {
            return Path.Combine(Path.GetDirectoryName(path), Path.GetFileName(path));
        }
        #endregion

        #region GetDirPath
        /// <summary>
        /// Cuts at the last backslash. Example: "C:\a\b.txt" gives "C:\a". Forward slashes are not
        /// recognised, and a path with no backslash makes Substring throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDirPath(string path)
        {
            return path.Substring(0, path.LastIndexOf('\\'));
        }
        #endregion

        #region 相对与绝对转换
        /// <summary>
        /// Rooted paths return unchanged. Others are joined to startPath, or to the application
        /// base directory when startPath is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAbsolutePath(string rPath, string startPath = "")
        {
            if (Path.IsPathRooted(rPath)) return rPath;
            string exePath = string.IsNullOrEmpty(startPath) ? AppDomain.CurrentDomain.BaseDirectory : startPath;
            // The join is plain concatenation with a backslash. Path.Combine receives a single
            // string and does no normalising, so a base directory ending in '\' yields a doubled
            // separator, which Windows accepts.
            return Path.Combine(exePath + "\\" + rPath);
        }
        #endregion
        #endregion

        #region ConvertToGrayscale
        /// <summary>
        /// Works on a new Bitmap copy, so the input image is not modified. Pixels are read and
        /// written one at a time through GetPixel and SetPixel, which is slow for large images.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Drawing.Image ConvertToGrayscale(System.Drawing.Image image)
        {
            Bitmap myBitmap = new Bitmap(image);

            Color pixel;

            for (int x = 0; x < myBitmap.Width; ++x)
                for (int y = 0; y < myBitmap.Height; ++y)
                {

                    // get one pixel
                    pixel = myBitmap.GetPixel(x, y);
                    if (pixel == Color.Black)
                    {
                        continue;
                    }

                    int r = pixel.R, g = pixel.G, b = pixel.B;

                    // Plain integer mean of the three channels. Example: (200, 100, 50) gives 350
                    // / 3 = 116.
                    int avg = (r + g + b) / 3;

                    // FromArgb with three arguments makes an opaque color, so transparency in the
                    // source is lost.
                    myBitmap.SetPixel(x, y, Color.FromArgb(avg, avg, avg));
                }
            return myBitmap;
        }
        #endregion

        #region CmpLsCtrlLsCtrl
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CmpLsCtrlLsCtrl(List<Control> ls1, List<Control> ls2)
        {
            // 同样的控件，同样的顺序
            if (ls1 == null || ls2 == null) return ls1 == ls2;
            // Controls have no value equality, so this compares references element by element in
            // order.
            return ls1.SequenceEqual(ls2);
        }

        #endregion

        #region ChangeUpDownRange
        /// <summary>
        /// Maximum is set before Minimum. NumericUpDown adjusts the other bound when a new bound
        /// would cross it, so this order lets a range be moved in either direction, with Value kept
        /// inside the final range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeUpDownRange(NumericUpDown upDwn, decimal Max, decimal Min)
        {
            upDwn.Maximum = Max;
            upDwn.Minimum = Min;
        }

        #endregion

        #region 幅值相关
        #region IndexOfDoubleRanges
        /// <summary>
        /// Keys are lower bounds and values are upper bounds, both inclusive. Returns the position,
        /// in the dictionary's enumeration order, of the first range holding value, or -1. Example:
        /// {0:10, 20:30} with 25 gives 1. Pairs built by doubleLs2doublePairs fit this shape.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfDoubleRanges(double value, Dictionary<double, double> ranges)
        {
            int i = 0;
            foreach (KeyValuePair<double, double> kv in ranges)
            {
                if (value >= kv.Key && value <= kv.Value) break;
                i++;
            }
            if (i >= ranges.Count) i = -1;
            return i;
        }

        #endregion
        #endregion

        #region ChangeScrollbarRange
        /// <summary>
        /// Sets the range and the step sizes, with LargeChange from MaxBorder and SmallChange from
        /// MinBorder. It then pulls Value into the new range so it stays between Minimum and
        /// Maximum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeScrollbarRange(ScrollBar sbar, int Max, int Min, int MaxBorder, int MinBorder)
        {
            sbar.Maximum = Max;
            sbar.Minimum = Min;
            sbar.LargeChange = MaxBorder;
            sbar.SmallChange = MinBorder;
            // Value is clamped after both bounds change, so it is checked against the final range
            // rather than a half-updated one.
            if (sbar.Value > Max) sbar.Value = Max;
            if (sbar.Value < Min) sbar.Value = Min;
        }
        /// <summary>
        /// Same steps for the ScrollBarEx control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeScrollbarRange(ScrollBarEx sbar, int Max, int Min, int MaxBorder, int MinBorder)
        {
            sbar.Maximum = Max;
            sbar.Minimum = Min;
            sbar.LargeChange = MaxBorder;
            sbar.SmallChange = MinBorder;
            if (sbar.Value > Max) sbar.Value = Max;
            if (sbar.Value < Min) sbar.Value = Min;
        }
        /// <summary>
        /// Same steps for a TrackBar.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeTrackbarRange(TrackBar sbar, int Max, int Min, int MaxBorder, int MinBorder)
        {
            sbar.Maximum = Max;
            sbar.Minimum = Min;
            sbar.LargeChange = MaxBorder;
            sbar.SmallChange = MinBorder;
            if (sbar.Value > Max) sbar.Value = Max;
            if (sbar.Value < Min) sbar.Value = Min;
        }

        /// <summary>
        /// ctrl must be a ScrollBarEx or the cast throws. The list is assigned by reference, so
        /// later changes to it reach the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadScrollBarEx(Control ctrl, List<double> lsValues)
        {
            ((ScrollBarEx)ctrl).LsValues = lsValues;
        }

        /// <summary>
        /// ctrl must be a TrackBarEx. The list is assigned by reference, as in LoadScrollBarEx.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadTrackBar(Control ctrl, List<double> lsValues)
        {
            ((TrackBarEx)ctrl).LsValues = lsValues;
        }
        #endregion

        #region ChangeScrollbarRange_same_changeSmallerOnly
        /// <summary>
        /// The overloads without step sizes read the current LargeChange and SmallChange, change
        /// the range, then assign the saved step sizes back, so only the bounds and a clamped Value
        /// change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeScrollbarRange(ScrollBar sbar, int Max, int Min)
        {
            int maxBorder = sbar.LargeChange;
            int minBorder = sbar.SmallChange;
            sbar.Maximum = Max;
            sbar.Minimum = Min;
            sbar.LargeChange = maxBorder;
            sbar.SmallChange = minBorder;
            if (sbar.Value > Max) sbar.Value = Max;
            if (sbar.Value < Min) sbar.Value = Min;
        }

        /// <summary>
        /// TrackBar version of the range-only change, keeping the step sizes as they were.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ChangeTrackbarRange(TrackBar sbar, int Max, int Min)
        {
            int maxBorder = sbar.LargeChange;
            int minBorder = sbar.SmallChange;
            sbar.Maximum = Max;
            sbar.Minimum = Min;
            sbar.LargeChange = maxBorder;
            sbar.SmallChange = minBorder;
            if (sbar.Value > Max) sbar.Value = Max;
            if (sbar.Value < Min) sbar.Value = Min;
        }
        #endregion

        #region 将序列按位解译
        /// <summary>
        /// Expands every ulong into 64 entries of 0 or 1, least significant bit first, so the
        /// output holds 64 times as many items. Example: 5 (binary 101) gives 1, 0, 1 followed by
        /// 61 zeros.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ushort> ULongLs2UshortLs(List<ulong> ls)
        {
            List<ushort> ret = new List<ushort>();
            foreach (ulong uu in ls)
            {
                ulong ul = uu;
                for (int i = 0; i < 64; i++)
                {
                    ret.Add((ushort)(ul & 1));
                    ul = (ul >> 1);
                }
            }
            return ret;
        }
        #endregion

        #region IntContainsInRanges
        /// <summary>
        /// Each pair is an inclusive Key..Value range. A pair with Key above Value never matches.
        /// An empty list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IntContainsInRanges(int idx, List<KeyValuePair<int, int>> lsRanges)
        {
            foreach (KeyValuePair<int, int> ii in lsRanges)
            {
                if (ii.Key <= idx && ii.Value >= idx) return true;
            }
            return false;
        }
        #endregion

        #region CnvrtListListUlong2ArrArrUshort
        /// <summary>
        /// Turns each inner list into a row of 64 bits, least significant first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort[][] CnvrtListListUlong2ArrArrUshort(List<List<ulong>> lslsUlong)
        {
            ushort[][] ret = new ushort[lslsUlong.Count][];
            for (int i = 0; i < ret.Length; i++)
            {
                ret[i] = new ushort[64];
                // Only the first ulong of each inner list is read, so an empty inner list throws
                // and extra items are ignored. Example: [6] gives 0, 1, 1, then zeros.
                ulong ul = lslsUlong[i][0];
                for (int j = 0; j < 64; j++)
                {
                    ret[i][j] = (ushort)(ul & 1);
                    ul = (ul >> 1);
                }
            }
            return ret;
        }
        #endregion

        #region StrToFont
        /// <summary>
        /// Expects "name,size,style", the form FontToStr writes. Size is parsed as a float in the
        /// current culture, and style by FontStyle name. Example: "Arial,9,Bold" gives 9-point bold
        /// Arial.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Font StrToFont(string str)
        {
            string[] strs = str.Split(',');
            return new Font(strs[0], float.Parse(strs[1]), (FontStyle)Enum.Parse(typeof(FontStyle), strs[2]));
        }
        #endregion

        #region FontToStr
        /// <summary>
        /// Produces the name,size,style text that StrToFont reads, with size and style in their
        /// default string forms.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FontToStr(Font ft)
        {
            return ft.Name + "," + ft.Size + "," + ft.Style;
        }
        #endregion

        #region MakeACopy
        /// <summary>
        /// Deep copies obj by serialising it with BinaryFormatter into memory and reading it back.
        /// obj and everything it references must be marked serializable, or Serialize throws
        /// SerializationException. The caller casts the result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object MakeACopy(object obj)
        {
            //建立一个内存流对象
            MemoryStream myStream = new System.IO.MemoryStream();

            //建立一个二进制格式器

            IFormatter myFormatter = new BinaryFormatter();

            //序列化到myStream

            myFormatter.Serialize(myStream, obj);

            //反序列化

            myStream.Position = 0;

            // The stream is rewound first because Deserialize reads from the current position,
            // which is at the end after Serialize.
            return myFormatter.Deserialize(myStream);
        }
        #endregion

        #region String_split_list
        /// <summary>
        /// The splitter is matched as a whole string, not as separate characters. With None, empty
        /// pieces are kept: "a;;b" with ";" gives ["a", "", "b"].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> StrSplitToList(string str, string splitter)
        {
            return StrSplitToList(str, splitter, StringSplitOptions.None);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> StrSplitToList(string str, string splitter, StringSplitOptions splitOption)
        {
            return str.Split(new string[] { splitter }, splitOption).ToList();
        }

        /// <summary>
        /// Joins the items with splitter. With bNegnectEmpty only "" items are dropped. Otherwise
        /// null items are replaced by nullReplace, or dropped when it is null. Example: ["a", null,
        /// "b"] with "," and "-" gives "a,-,b", and without nullReplace gives "a,b". No items give
        /// "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string StrListToStr(List<string> ls, string splitter, string nullReplace = null, bool bNegnectEmpty = false)
        {
            List<string> lsTmp = new List<string>();
            foreach (string ii in ls)
            {
                // When bNegnectEmpty is set, nullReplace is never consulted. A null item then
                // passes the "" test and joins as empty text.
                if (bNegnectEmpty)
                {
                    if (ii != "") lsTmp.Add(ii);
                    continue;
                }
                else if (ii == null)
                {
                    if (nullReplace != null) lsTmp.Add(nullReplace);
                    continue;
                }
                lsTmp.Add(ii);
            }
            string sRet = "";
            if (lsTmp.Count > 0)
                sRet = lsTmp.Aggregate((current, next) => current + splitter + next);
            return sRet;
        }

        #region StrToIntIntPar
        /// <summary>
        /// Parses text such as "1,3;5,8" with splitter ";" into the pairs (1,3) and (5,8). Items
        /// that don't split into exactly two parts are skipped, and non-numeric parts throw
        /// FormatException. Passing "," as splitter leaves one part per item, so nothing is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<int, int>> StrToIntIntPar(string str, string splitter)
        {
            List<KeyValuePair<int, int>> lsRe = new List<KeyValuePair<int, int>>();
            // Full-width commas are normalised so pairs typed with either comma style are
            // accepted.
            str = str.Replace("，", ",");
            List<string> ls = StrSplitToList(str, splitter);
            foreach (string tmpStr in ls)
            {
                string[] strs = tmpStr.Split(',');
                if (strs.Length != 2) continue;
                lsRe.Add(new KeyValuePair<int, int>(int.Parse(strs[0]), int.Parse(strs[1])));
            }
            return lsRe;
        }
        #endregion

        #region ConvertStrList2ULongList
        /// <summary>
        /// Parses every item with ulong.Parse. Any item that is not a valid non-negative integer
        /// throws, so the whole list fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ulong> ConvertStrList2ULongList(List<string> ls)
        {
            List<ulong> result = new List<ulong>();
            foreach (string s in ls)
            {
                ulong u = ulong.Parse(s);
                result.Add(u);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Same as the ulong version, for signed 64-bit values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<long> StrList2LongLs(List<string> ls)
        {
            List<long> result = new List<long>();
            foreach (string s in ls)
            {
                long u = long.Parse(s);
                result.Add(u);
            }
            return result;
        }

        #region StrList2ULongLs
        /// <summary>
        /// Identical in behaviour to ConvertStrList2ULongList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ulong> StrList2ULongLs(List<string> ls)
        {
            List<ulong> result = new List<ulong>();
            foreach (string s in ls)
            {
                ulong u = ulong.Parse(s);
                result.Add(u);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Parses each item as a uint and throws on the first invalid or out-of-range item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<uint> StrList2UInt32Ls(List<string> ls)
        {
            List<uint> result = new List<uint>();
            foreach (string s in ls)
            {
                uint u = uint.Parse(s);
                result.Add(u);
            }
            return result;
        }
        #region StrList2DoubleLs
        /// <summary>
        /// Uses the current culture, so the decimal separator expected depends on the machine's
        /// settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<double> StrList2DoubleLs(List<string> ls)
        {
            List<double> result = new List<double>();
            foreach (string s in ls)
            {
                double d = double.Parse(s);
                result.Add(d);
            }
            return result;
        }
        #endregion

        #region ulongArr2Str
        /// <summary>
        /// Null or empty arrays give "". Example: [1, 2, 3] with "-" gives "1-2-3".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ulongArr2Str(ulong[] arr, string splitter)
        {
            if (arr == null || arr.Length == 0) return "";
            string sRet = "";
            for (int i = 0; i < arr.Length; i++)
            {
                sRet += arr[i];
                if (i != arr.Length - 1) sRet += splitter;
            }
            return sRet;
        }
        #endregion

        #region ulongLs2Str
        /// <summary>
        /// Same joining for a list: one item gives its text alone, and none gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ulongLs2Str(List<ulong> ls, string splitter)
        {
            string sRe = "";
            if (ls.Count == 1) sRe = ls[0].ToString();
            else if (ls.Count > 1)
            {
                sRe = ls[0].ToString();
                for (int i = 1; i < ls.Count; i++)
                    sRe += splitter + ls[i];
            }
            return sRe;
        }
        #endregion

        #region ulongLs2ushortLs
        /// <summary>
        /// Unlike ULongLs2UshortLs, only the first ulong is expanded into 64 bits, least
        /// significant first. Further items are ignored, and an empty list gives an empty result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ushort> ulongLs2ushortLs(List<ulong> ls)
        {
            List<ushort> lsRe = new List<ushort>();
            if (ls.Count >= 1)
            {
                ulong ul = ls[0];
                for (int i = 0; i < 64; i++)
                {
                    lsRe.Add((ushort)(ul & 1));
                    ul = ul >> 1;
                }
            }
            return lsRe;
        }
        #endregion

        #region ushortLs2ulongLs
        /// <summary>
        /// Inverse of ulongLs2ushortLs. It needs exactly 64 entries, otherwise it returns an empty
        /// list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ulong> ushortLs2ulongLs(List<ushort> ls)
        {
            List<ulong> lsRe = new List<ulong>();
            if (ls.Count == 64)
            {
                ulong temp = ls[0];
                for (int i = 1; i < 64; i++)
                {
                    ulong temp2 = ls[i];
                    // Entry i is shifted left by i and ORed in. Example: 1 at index 0 and 1 at
                    // index 2 give 5. An entry above 1 also sets bits above position i.
                    temp2 = temp2 << i;
                    temp = temp | temp2;
                }
                lsRe.Add(temp);
            }
            return lsRe;
        }
        #endregion

        #region ushortArr2StrList
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> ushortArr2StrList(ushort[] ls)
        {
            List<string> temp = new List<string>();
            foreach (ushort i in ls)
                temp.Add(i.ToString());
            return temp;
        }
        #endregion

        #region ushortList2StrList
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> ushortList2StrList(List<ushort> ls)
        {
            List<string> temp = new List<string>();
            foreach (ushort i in ls)
                temp.Add(i.ToString());
            return temp;
        }
        #endregion

        #region doubleArr2StrList
        /// <summary>
        /// ToString uses the current culture, so the text matches what double.Parse expects on the
        /// same machine.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> doubleArr2StrList(double[] ls)
        {
            List<string> temp = new List<string>();
            foreach (double i in ls)
                temp.Add(i.ToString());
            return temp;
        }
        #endregion

        #region doubleList2StrList
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> doubleList2StrList(List<double> ls)
        {
            List<string> temp = new List<string>();
            foreach (double i in ls)
                temp.Add(i.ToString());
            return temp;
        }
        #endregion

        #region 将double转换为有序的对
        /// <summary>
        /// Even-position items become keys, and each following item becomes that key's value.
        /// Example: [0, 10, 20, 30] gives {0:10, 20:30}. A trailing odd item is dropped, and a
        /// repeated key throws ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<double, double> doubleLs2doublePairs(List<double> ls)
        {
            Dictionary<double, double> ret = new Dictionary<double, double>();
            int i = 0;
            double k = 0;
            foreach (double jj in ls)
            {
                if (i % 2 == 0) k = jj;
                else ret.Add(k, jj);
                i++;
            }
            return ret;
        }
        #endregion
        #endregion

        #region GetRnd
        /// <summary>
        /// Builds a string of length characters drawn from custom followed by each enabled
        /// character set. Characters present in both custom and a set appear more often, since they
        /// occupy more positions.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRnd(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
        {
            byte[] b = new byte[4];
            System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();

            // s starts as null, so length 0 returns null rather than "". An empty alphabet makes
            // the modulo below divide by zero.
            string s = null, str = custom;

            if (useNum == true) { str += "0123456789"; }

            if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }

            if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }

            if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }

            for (int i = 0; i < length; i++)
            {
                rng.GetBytes(b);
                // Each character takes four random bytes from RNGCryptoServiceProvider as a uint
                // and uses the remainder by the alphabet length as its index.
                s += str.Substring((int)(BitConverter.ToUInt32(b, 0) % (uint)str.Length), 1);
            }

            return s;
        }
        #endregion

        /// <summary>
        /// Inserts str2 into str1 at a position that depends on the combined length: 10 for under
        /// 10 characters, 9 for 10-19, 8 for 20-29 and 7 for 30 or more. str1 must be at least that
        /// long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Str1Str2ToStr3(string str1, string str2)
        {
            int len = str1.Length + str2.Length;
            int r = 0;
            if (len >= 10 && len < 20) r = 1;
            else if (len >= 20 && len < 30) r = 2;
            else if (len >= 30) r = 3;
            // Example: str1 "ABCDEFGHIJKL" (12) and str2 "xy" (2) give length 14, so r is 1 and
            // the result is "ABCDEFGHI" + "xy" + "JKL".
            string ret = str1.Substring(0, 10 - r) + str2 + str1.Substring(10 - r);
            return ret;
        }
        /// <summary>
        /// Derives an eight-character code from a flow number: a seed from its hash code, a keyed
        /// SHA384 result from HashHelper, character substitutions, then the last eight characters.
        /// ValidateYanZhengCode calls it to check codes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GenYanZhengCodeFromFlowNo(string strFlowNo)
        {
            // The seed comes from string.GetHashCode combined with fixed constants. Every code
            // depends on all of them, so changing any one makes existing codes stop validating.
            // String hash codes are not promised to match across runtime versions or platforms.
            int c = (strFlowNo.GetHashCode() ^ 0x3edddee2) + 1024;
            c = c ^ 0x3ee3deaa;
            c = c ^ 0x4ffedda4;
            // The input is lowercased first, so flow numbers differing only in letter case give
            // the same code.
            strFlowNo = HashHelper.getInstance().Encrypt(strFlowNo.ToLower(), c, Common.EHashType.SHA384);
            // The replacements run in this order on the lowercased result, and none of them
            // produces a character that a later one replaces.
            strFlowNo = strFlowNo.ToLower().Replace("l", "r").Replace("o", "s").Replace("0", "d");
            // Keeps characters whose index is at least Length - 8, that is the final eight, or the
            // whole string when it is shorter.
            strFlowNo = strFlowNo.Where((ii, idx) => idx >= strFlowNo.Length - 8).Aggregate("", (jj, kk) => jj + kk);

            return strFlowNo;
        }

        /// <summary>
        /// Checks whether a .frym record exists for dtuid. The comparison is exact and
        /// case-sensitive against file names without extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsUsedDTUID(string dtuid)
        {
            // The cache fills from the executable's folder only while it is empty. If no record
            // files exist, the folder is scanned again on each call.
            if (lsDtuids.Count == 0)
            {
                foreach (string fileName in Directory.GetFiles(CCommon.GetExeDirPath(), "*.*"))
                {
                    if (fileName.EndsWith(".frym"))
                    {
                        // The id is the file's name, as WriteUsedDTUID gives it.
                        lsDtuids.Add(Path.GetFileNameWithoutExtension(fileName));
                    }
                }
            }
            return lsDtuids.Contains(dtuid);
        }

        /// <summary>
        /// Creates, or overwrites, &lt;exe folder&gt;\&lt;dtuid&gt;.frym with five fixed bytes
        /// followed by five bytes from Util.StringToByte(dtuid), and records dtuid in the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteUsedDTUID(string dtuid)
        {
            Stream stream = File.Create(CCommon.GetExeDirPath() + "\\" + dtuid + ".frym");
            // startIndex is an offset into each source array, not into the file. Each source
            // therefore needs startIndex plus five bytes, and the five-byte fixed array leaves
            // only 0 usable.
            int startIndex = new Util().readStartIndex_DTU_V002();
            stream.Write(new byte[] { 0x73, 0x31, 0x24, 0x65, 0x21 }, startIndex, 5);
            stream.Write(Util.StringToByte(dtuid), startIndex + 5, 5);
            stream.Close();
            // Adding to the cache lets ContainsUsedDTUID find the new id without rescanning the
            // folder.
            lsDtuids.Add(dtuid);
        }

        /// <summary>
        /// Codes longer than seven characters are checked by recomputing GenYanZhengCodeFromFlowNo
        /// from bytes decoded out of the code and comparing it with the text after the first three
        /// characters. Shorter codes are only looked up among stored .frym records.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ValidateYanZhengCode(string DTUID)
        {
            if (DTUID.Length > 7)
            {
                byte[] btBytes = Util.StringToByte(DTUID);
                // Byte 1 selects one of two ways of rebuilding the flow number from the remaining
                // bytes.
                if ((new Comm.Util()).Belong2SmallGroup(btBytes[1]))
                {
                    byte[] btBytes2 = new byte[3];
                    // Bytes 2 to 4 are divided by 10 with integer division and joined with "11"
                    // before each. Example: 45, 7 and 130 give 4, 0 and 13, so the flow number is
                    // "11411011113".
                    btBytes2[0] = (byte)(btBytes[2] / 10);
                    btBytes2[1] = (byte)(btBytes[3] / 10);
                    btBytes2[2] = (byte)(btBytes[4] / 10);
                    string btBytesStr = "11" + btBytes2[0].ToString() + "11" + btBytes2[1].ToString() + "11" + btBytes2[2].ToString();
                    // The generated code has at most eight characters, so a matching DTUID has at
                    // most eleven: three leading characters plus the code.
                    return CCommon.GenYanZhengCodeFromFlowNo(btBytesStr) == DTUID.Substring(3);
                }
                else
                {
                    // Otherwise bytes 1 onward are read as one big-endian integer. Each step
                    // shifts the total left by eight bits and adds the next byte.
                    BigInteger bi = new BigInteger(0);
                    for (int i = 1; i < btBytes.Length; i++)
                    {
                        BigInteger subBi = new BigInteger();
                        bi = bi << 8;
                        subBi = btBytes[i];
                        bi += subBi;

                    }
                    // The low six bits are dropped before the decimal text is used. Example: bytes
                    // 1 and 0 give 256, and 256 >> 6 gives 4, so the flow number is "4".
                    bi >>= 6;
                    return CCommon.GenYanZhengCodeFromFlowNo(bi.ToString()) == DTUID.Substring(3);
                }
            }
            else
            {
                // Short codes are accepted only if WriteUsedDTUID has stored them before.
                return ContainsUsedDTUID(DTUID);
            }
        }
        #region GetGPSWeiduAndJingdu
        /// <summary>
        /// Reads degree and minute numbers for both axes. Minutes are divided by 60 and added to
        /// the degrees. Example: 30 and 15 give 30.25. South and west make the value negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetGPSWeiduAndJingdu(string gpsStr, ref double wendu, ref double jingdu)
        {
            bool result = true;
            // Every run of digits and dots counts as one numeric group. Hemisphere letters are
            // collected separately below.
            Regex rgx = new Regex(@"[\d\.]+");
            MatchCollection m = rgx.Matches(gpsStr);
            // 半球字母：w[0] 属于第一组度分，最后一个属于第二组
            MatchCollection w = new Regex(@"[A-Za-z]+").Matches(gpsStr);
            // Fewer than four numbers means no degree and minute pair for each axis, so parsing
            // stops at once.
            if (m.Count < 4) return false;
            // A leading N or S means latitude comes first and longitude second. A leading E or W
            // reverses that in the next branch.
            if (gpsStr.ToUpper().Trim().StartsWith(@"N") || gpsStr.ToUpper().Trim().StartsWith(@"S"))
            {
                if (TryParseDegMin(m[0].ToString(), m[1].ToString(), out wendu))
                {
                    if (new[] { @"SOUTH", @"S" }.Contains(w[0].ToString().ToUpper(), StringComparer.OrdinalIgnoreCase)) wendu *= -1;
                }
                else result = false;
                // The first three numbers are cut out of the text, and the remaining numbers are
                // matched again, so the second axis is read from the first two groups that are
                // left.
                gpsStr = gpsStr.Replace(m[0].ToString(), "");
                gpsStr = gpsStr.Replace(m[1].ToString(), "");
                gpsStr = gpsStr.Replace(m[2].ToString(), "");
                m = rgx.Matches(gpsStr);
                // Four groups must remain after the cut, so the text needs at least seven numeric
                // groups in total for this axis to count as parsed.
                if (m.Count < 4 || !TryParseDegMin(m[0].ToString(), m[1].ToString(), out jingdu)) result = false;
                if (new[] { @"WEST", @"W" }.Contains(w[w.Count - 1].ToString().ToUpper(), StringComparer.OrdinalIgnoreCase)) jingdu *= -1;
            }
            else if (gpsStr.ToUpper().Trim().StartsWith("E") || gpsStr.ToUpper().Trim().StartsWith("W"))
            {
                // Longitude-first form: the same steps with the axes swapped, and with W and S
                // setting the signs.
                if (TryParseDegMin(m[0].ToString(), m[1].ToString(), out jingdu))
                {
                    if (new[] { @"WEST", @"W" }.Contains(w[0].ToString().ToUpper(), StringComparer.OrdinalIgnoreCase))
                        jingdu *= -1;
                }
                else result = false;
                gpsStr = gpsStr.Replace(m[0].ToString(), "");
                gpsStr = gpsStr.Replace(m[1].ToString(), "");
                gpsStr = gpsStr.Replace(m[2].ToString(), "");
                m = rgx.Matches(gpsStr);
                if (m.Count < 4 || !TryParseDegMin(m[0].ToString(), m[1].ToString(), out wendu)) result = false;
                if (new[] { @"SOUTH", @"S" }.Contains(w[w.Count - 1].ToString().ToUpper(), StringComparer.OrdinalIgnoreCase)) wendu *= -1;
            }

            #region 如果没有进行解析。
            // If an axis failed, three more groups are cut and exactly four must remain. Then
            // jingdu is parsed from the first two of them. result stays false either way, so the
            // method still returns false, though jingdu may have been overwritten.
            if (!result)
            {
                if (m.Count < 4) return false;
                gpsStr = gpsStr.Replace(m[0].ToString(), "");
                gpsStr = gpsStr.Replace(m[1].ToString(), "");
                gpsStr = gpsStr.Replace(m[2].ToString(), "");
                m = rgx.Matches(gpsStr);
                if (m.Count != 4) return false;
                if (!TryParseDegMin(m[0].ToString(), m[1].ToString(), out jingdu)) return false;
            }
            #endregion

            // true only when both axes parsed in one of the two branches. The out values can be
            // partly set even when false is returned.
            return result;
        }
        #endregion
        #region 实现C# Winform中的进程管理
        /// <summary>
        /// pName is the process name without ".exe", as GetProcessesByName expects. Null or empty
        /// names give false without a lookup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistProcess(string pName)
        {
            if (pName == "" || pName == null)
            {
                return false;
            }
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(pName);
            return processes.Length > 0;
        }

        /// <summary>
        /// Activator.GetObject only builds a .NET Remoting proxy for type t at the given URL.
        /// Nothing connects until a member of the proxy is called, so a wrong path fails at that
        /// first call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetIpcChannelClientObj(Type t, string path)
        {
            // 定义唯一标识
            string uri = path;

            return Activator.GetObject(t, uri);
        }
        #endregion
        #region GetExeDirPath
        /// <summary>
        /// Base directory without its trailing backslash. Example: "C:\app\" gives "C:\app".
        /// Callers add "\\" or use Path.Combine themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetExeDirPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
        }
        #endregion
        #region 实现四舍五入在在某种情况下出现精度丢失情况解决
        /// <summary>
        /// 将Double转换为小数点后保留几位的数值;
        /// </summary>
        /// <param name="v">要被截取的类型</param>
        /// <param name="x">小数点后的位数</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Round(double v, int x)
        {
            // Math.Round uses round-half-to-even by default, so 2.5 would become 2. The steps
            // below detect an exact half and round it away from the even choice.
            double returnValue = Math.Round(v, x);
            // An exact half leaves a gap of 10^-x / 2. Example: v = 2.5 with x = 0 gives 2 and a
            // gap of 0.5. Values whose binary form is not exactly half fail this equality test and
            // keep Math.Round's result.
            if (!Math.Abs(v - returnValue).Equals(Math.Pow(10, -x) / 2))
            {
                return returnValue;
            }
            else
            {
                // Reads the digit right after the kept decimals in v's text. Example: 2.5 with x =
                // 0 reads "5" and returns Ceiling(2.5) = 3. For negative halves, Ceiling moves
                // toward zero: -2.5 gives -2.
                switch (v.ToString().Substring(v.ToString().IndexOf(".") + x + 1, 1))
                {
                    case "0":
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                        return Math.Floor(v * Math.Pow(10, x)) / Math.Pow(10, x);
                    case "5":
                    case "6":
                    case "7":
                    case "8":
                    case "9":
                        return Math.Ceiling(v * Math.Pow(10, x)) / Math.Pow(10, x);
                    default:
                        return Math.Round(v, x);
                }
            }
        }
        /// <summary>
        /// Whole-number version of Round returning a ushort. v must lie within 0..65535, since the
        /// result is cast straight to ushort.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort Round(double v)
        {
            double returnValue = Math.Round(v, 0);
            if (!Math.Abs(v - returnValue).Equals(0.5))
            {
                // The cast truncates toward zero, which is exact here because returnValue is
                // already whole.
                return (ushort)returnValue;
            }
            else
            {
                switch (v.ToString().Substring(v.ToString().IndexOf(".") + 1, 1))
                {
                    case "0":
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                        return (ushort)Math.Floor(v);
                    case "5":
                    case "6":
                    case "7":
                    case "8":
                    case "9":
                        return (ushort)Math.Ceiling(v);
                    default:
                        return (ushort)Math.Round(v, 0);
                }
            }
        }
        /// <summary>
        /// Returns v untouched when it is a whole number, or when v * 10^x is whole, both within
        /// ushort range. Otherwise it falls back to Round(v, x). Example: 1.25 with x = 2 gives
        /// 125, which is whole, so 1.25. 1.255 gives 125.5 and goes to Round.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RoundCus(double v, int x)
        {
            double ret = 0;
            // The ushort cast limits the shortcut to 0..65535. Larger or negative values take the
            // later branches.
            if (v == (ushort)v)
                return v;
            else if ((v * Math.Pow(10, x)) == (ushort)(v * Math.Pow(10, x)))
            {
                if ((ushort)(v * Math.Pow(10, x)) % 2 != 0)
                    ret = (ushort)(v * Math.Pow(10, x)) / Math.Pow(10, x);
                else ret = (ushort)(v * Math.Pow(10, x)) / Math.Pow(10, x);
            }
            else ret = Round(v, x);
            return ret;
        }
        #endregion

        #region 提取字符串中的字符
        /// <summary>
        /// Keeps only the characters equal to the single digit idx. Example: "a1b21" with idx 1
        /// gives "11". An idx outside 0..9 selects the character at that offset from '0', so 10
        /// selects ':'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNumStr(string str, int idx)
        {
            string strRe = "";
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] >= idx + '0' && str[i] < idx + 1 + '0')
                    strRe += str[i];
            }
            return strRe;
        }

        /// <summary>
        /// Skips to the first digit, cuts at the first '.', then parses what is left. A minus sign
        /// before the digit is dropped: "-5" gives 5. "x3.7" gives 3. Trailing non-digits fail:
        /// "ab12cd" leaves "12cd" and returns false. With no digit, the whole string is tried.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetFirstInt(string str, ref int result)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] >= '0' && str[i] <= '9')
                {
                    str = str.Substring(i);
                    break;
                }
            }
            // Cutting at the dot turns a decimal into its integer part instead of failing
            // int.TryParse.
            if (str.Contains('.')) str = str.Split('.')[0];
            return int.TryParse(str, out result);
        }

        /// <summary>
        /// Starts at the first digit or dot, so "t12.5" gives 12.5 and "v=.5" gives 0.5. A trailing
        /// unit such as "12.5V" fails. Parsing uses the current culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetFirstDouble(string str, ref double result)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if ((str[i] >= '0' && str[i] <= '9') || str[i] == '.')
                {
                    str = str.Substring(i);
                    break;
                }
            }
            return double.TryParse(str, out result);
        }
        /// <summary>
        /// Same skip as GetFirstInt without the dot cut, so "12.5" fails. Values above 65535 or
        /// trailing text also give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetFirstUshort(string str, ref ushort result)
        {
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] <= '9' && str[i] >= '0')
                {
                    str = str.Substring(i);
                    break;
                }
            }
            return ushort.TryParse(str, out result);
        }
        #endregion
        #region 类型转换
        #region SetHighByte
        /// <summary>
        /// 设置ushort高8位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetHighByte(ref ushort uTmp, byte highByte)
        {
            ushort uRetVal;
            // Keeps the low byte and puts highByte above it. Example: 0x1234 with 0xAB gives
            // 0xAB34.
            uRetVal = (ushort)(uTmp & 0x00FF);
            uRetVal |= (ushort)(highByte << 8);
            uTmp = uRetVal;
        }
        #endregion

        #region SetLowByte
        /// <summary>
        /// 设置ushort低8位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLowByte(ref ushort uTmp, byte lowByte)
        {
            // Keeps the high byte and replaces the low one. Example: 0x1234 with 0xCD gives
            // 0x12CD.
            uTmp = (ushort)((uTmp & 0xFF00) | lowByte);
        }
        #endregion

        #region Get_Byte_From_Ushort
        /// <summary>
        /// 得到ushort的高字节
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte GetHighByte(ushort uTmp)
        {
            ushort uRetVal;
            // Converting to bytes and back with BitConverter uses the same byte order both ways,
            // so the value is unchanged. The shift then yields the high byte: 0xAB34 gives 0xAB.
            uRetVal = BitConverter.ToUInt16(BitConverter.GetBytes(uTmp), 0);
            uRetVal = (ushort)(uRetVal >> 8);
            return (byte)uRetVal;
        }
        #endregion
        #region GetLowByte
        /// <summary>
        /// 得到ushort的低字节
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte GetLowByte(ushort uTmp)
        {
            return (byte)(uTmp & 0xFF);
        }
        #endregion

        #region GetBit
        /// <summary>
        /// 读指定地址长度的值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort GetBit(ushort dest, int bitAddr, int len)
        {
            int i;
            ushort resultValue = 0x0000;
            // Collects bits bitAddr through bitAddr + len - 1 in place, then shifts them down.
            // Example: 0xB4 (1011 0100) with bitAddr 2 and len 3 keeps bits 2, 3 and 4 (1, 0, 1),
            // giving 5.
            for (i = bitAddr; i < bitAddr + len; i++)
            {
                resultValue |= (ushort)(dest & (1 << i));
            }
            resultValue = (ushort)(resultValue >> bitAddr);
            return resultValue;
        }
        #endregion

        #region SetBit
        /// <summary>
        /// 写指定地址长度的值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetBit(ref ushort dest, int bitAddr, int len, ushort value)
        {
            int i;
            // Clears the len-bit field first, so the new value replaces the old bits instead of
            // merging with them.
            for (i = bitAddr; i < bitAddr + len; i++)
            {
                dest &= (ushort)~(1 << i);
            }
            // value is not masked to len bits, so it must fit the field or it sets neighbouring
            // bits. Example: 0xFF, field at bit 4 with length 2, value 1: clearing gives 0xCF, and
            // ORing 0x10 gives 0xDF.
            dest |= (ushort)((value) << bitAddr);
        }
        #endregion
        #endregion

        #region VisibleCtrls
        /// <summary>
        /// Sets Visible on every non-null control in the array. Null entries are skipped so callers
        /// can pass optional controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VisibleCtrls(bool bVisible, Control[] ctrls)
        {
            foreach (var Ctrl in ctrls)
            {
                if (Ctrl != null) Ctrl.Visible = bVisible;
            }

        }
        #endregion

        #region UI_Controls_Ops
        #region GetClsControls
        /// <summary>
        /// Returns the descendants of rootCtrl whose runtime type name equals clsName. Base classes
        /// and namespaces are not considered. depth limits how many levels below the root's
        /// children are searched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Control> GetClsControls(string clsName, Control rootCtrl, int depth = 13)
        {
            List<Control> lsTemp = new List<Control>();
            GetClsControls(clsName, rootCtrl, ref lsTemp, depth);
            return lsTemp;
        }

        /// <summary>
        /// Recursive worker that appends into lsRetCtrl. With depth 0 only the direct children are
        /// examined, and each level down reduces depth by one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetClsControls(string clsName, Control rootCtrl, ref List<Control> lsRetCtrl, int depth)
        {
            if (rootCtrl == null || rootCtrl.Controls == null || (rootCtrl.Controls.Count == 0)) return;
            foreach (Control ctrl in rootCtrl.Controls)
            {
                if (ctrl == null) continue;
                // Matching controls are still searched inside, so nested controls of the same type
                // are found as well.
                if (ctrl.GetType().Name == clsName)
                    lsRetCtrl.Add(ctrl);
                if (ctrl.Controls.Count == 0) continue;
                if (depth <= 0) continue;
                GetClsControls(clsName, ctrl, ref lsRetCtrl, depth - 1);
            }
        }
        #endregion

        #region GetTagControls
        /// <summary>
        /// Returns the descendants whose Tag name, the text before any ';', equals tagName,
        /// searched to the given depth.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Control> GetTagControls(string tagName, Control rootCtrl, int depth = 13)
        {
            List<Control> lsTemp = new List<Control>();
            GetTagControls(tagName, rootCtrl, ref lsTemp, depth);
            return lsTemp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetTagControls(string tagName, Control rootCtrl, ref List<Control> lsRetCtrl, int depth)
        {
            if (rootCtrl == null || ((rootCtrl.Controls.Count == 0))) return;
            foreach (Control ctrl in rootCtrl.Controls)
            {
                if (ctrl == null) continue;
                if (ctrl.Tag == null) continue;
                string tag = ctrl.Tag.ToString();
                // Tag "Temp;5" is compared as "Temp", and a Tag without ';' is compared whole.
                if (tag.Contains(";")) tag = tag.Split(';')[0];
                if (tag == tagName)
                {
                    lsRetCtrl.Add(ctrl);
                    // A matching control's children are not searched, so a tagged container hides
                    // tagged controls inside it.
                    continue;
                }
                if (ctrl.Controls.Count == 0) continue;
                if (depth <= 0) continue;
                GetTagControls(tagName, ctrl, ref lsRetCtrl, depth - 1);
            }

        }
        #endregion

        #region GetTagControlsByTagValue
        /// <summary>
        /// Returns the descendants whose Tag is exactly "tagName;tagValue", or exactly tagName with
        /// no semicolon.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Control> GetTagControlsByTagValue(string tagName, string tagValue, Control rootCtrl, int depth = 13)
        {
            List<Control> lsTemp = new List<Control>();
            GetTagControlsByTagValue(tagName, tagValue, rootCtrl, ref lsTemp, depth);
            return lsTemp;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetTagControlsByTagValue(string tagName, string tagValue, Control rootCtrl, ref List<Control> lsRetCtrl, int depth)
        {
            if (rootCtrl == null || ((rootCtrl.Controls.Count == 0))) return;
            foreach (Control ctrl in rootCtrl.Controls)
            {
                if (ctrl == null) continue;
                if (ctrl.Tag == null) continue;
                if (ctrl.Tag.ToString().Contains(";"))
                {
                    string[] strs = ctrl.Tag.ToString().Split(';');
                    // Tags with a semicolon must have exactly two parts equal to the name and the
                    // value. "a;1;x" never matches.
                    if (strs.Length != 2 || strs[0] != tagName || strs[1] != tagValue)
                    {
                        continue;
                    }
                }
                else if (ctrl.Tag.ToString() != tagName)
                {
                    continue;
                }
                // A Tag without ';' matches on the name alone, whatever tagValue is.
                lsRetCtrl.Add(ctrl);
                // Only matching controls are searched inside. Unmatched ones hit a continue above,
                // so the search descends only through controls that match.
                if (ctrl.Controls.Count == 0) continue;
                if (depth <= 0) continue;
                GetTagControlsByTagValue(tagName, tagValue, ctrl, ref lsRetCtrl, depth - 1);
            }
        }
        #endregion

        #region GetFirstSiblingControl
        /// <summary>
        /// Returns the first control in the parent's collection, which can be ctrl itself. Null is
        /// returned when ctrl has no parent or no siblings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Control GetFirstSiblingControl(Control ctrl)
        {
            if (ctrl == null) return null;
            if (ctrl.Parent != null && ctrl.Parent.Controls.Count > 1) return ctrl.Parent.Controls[0];
            else return null;
        }

        #endregion

        #region EnmuControls
        /// <summary>
        /// Calls callBack for each descendant that is an instance of ctrlType, subclasses included,
        /// visiting a control before its children. The root itself is never passed to callBack.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnmuControls(Control root, int depth, Type ctrlType, FindControlCallBack callBack)
        {
            if (root == null || (root.Controls.Count == 0)) return;
            foreach (Control ctrl in root.Controls)
            {
                if (ctrlType.IsInstanceOfType(ctrl))
                {
                    callBack(ctrl);
                }
                if (ctrl.Controls.Count == 0) continue;
                if (depth <= 0) continue;
                EnmuControls(ctrl, depth - 1, ctrlType, callBack);
            }
        }

        /// <summary>
        /// Same walk, except that a control of excludeType is skipped together with its whole
        /// subtree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnmuControlsExclude(Control root, int depth, Type ctrlType, Type excludeType, FindControlCallBack callBack)
        {
            if (root == null || (root.Controls.Count == 0)) return;
            foreach (Control ctrl in root.Controls)
            {
                if (excludeType.IsInstanceOfType(ctrl)) continue;
                if (ctrlType.IsInstanceOfType(ctrl))
                {
                    callBack(ctrl);
                }
                if (ctrl.Controls.Count == 0) continue;
                if (depth <= 0) continue;
                EnmuControlsExclude(ctrl, depth - 1, ctrlType, excludeType, callBack);
            }
        }

        /// <summary>
        /// Runs the exclusion walk with the depth of 13 that the other helpers use by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnmuAllControlsExclude(Control root, Type ctrlType, Type excludeType, FindControlCallBack callBack)
        {
            EnmuControlsExclude(root, 13, ctrlType, excludeType, callBack);
        }

        /// <summary>
        /// List-returning form of EnmuAllControlsExclude, collecting in visiting order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Control> EnmuAllControlsExclude(Control root, Type ctrlType, Type excludeType)
        {
            List<Control> lsTemp = new List<Control>();
            EnmuControlsExclude(root, 13, ctrlType, excludeType, ctrl => lsTemp.Add(ctrl));
            return lsTemp;
        }

        /// <summary>
        /// True when obj is an instance of any type in the list. An empty list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInstanceOfType(object obj, List<Type> types)
        {
            foreach (Type t in types)
            {
                if (t.IsInstanceOfType(obj))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Collects UI objects that are instances of any type in ctrlTypes, with excludeTypes as
        /// the exclusion test. root is cast with as, so a root that is not a Control is passed on
        /// as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<object> EnmuUIObjsExclude(object root, List<Type> ctrlTypes, List<Type> excludeTypes)
        {
            List<object> ret = new List<object>();
            EnmuControlsExclude(root as Control, 13, t => IsInstanceOfType(t, ctrlTypes),
                t => IsInstanceOfType(t, excludeTypes),
                t => ret.Add(t),
                true);
            return ret;
        }

        /// <summary>
        /// Collects the common WinForms controls and items listed here, with UserControl given as
        /// the excluded type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<object> EnmuCommonUIObjsExcludeUC(object root)
        {
            return EnmuUIObjsExclude(root,
                new[] { 
                    typeof(Button),
                    typeof(ToolStripButton),
                    typeof(Label),
                    typeof(TextBox),
                    typeof(ComboBox),
                    typeof(CheckBox),
                    typeof(CheckedListBox),
                    typeof(RadioButton),
                    typeof(Panel),
                    typeof(PictureBox),
                    typeof(ListBox),
                    typeof(DataGridView),
                    typeof(GroupBox),
                    typeof(TreeView),
                    typeof(TreeNode),
                    typeof(ToolStripMenuItem),
                    typeof(TabPage),
                    typeof(TabControl),
                    typeof(DateTimePicker),
                    typeof(ListView),
                    typeof(ToolStripItem),
                    typeof(NumericUpDown),
                    typeof(Form),
                    typeof(VelriFen.UCs.IPAddrs.IPAddrsControl.IPAddressControl),
                    typeof(TrackBar),
                    typeof(TrackBarEx),
                }.ToList(),
                new[] { typeof(UserControl) }.ToList());
        }
        #endregion
        #region Control+Tag
        #region ContainsTag
        /// <summary>
        /// Plain substring test, so "ab" is found in the tags "cab;1".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsTag(string tags, string tag)
        {
            return (tags.Contains(tag));
        }

        /// <summary>
        /// Also a substring test, on "tag;value": tags "a;12" contain "a;1", so this returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsTagEValue(string tags, string tag, string tagValue)
        {
            if (!tags.Contains(tag)) return false;
            return tags.Contains(tag + ";" + tagValue);
        }

        /// <summary>
        /// Control form of ContainsTag. A null control or null Tag gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsTag(Control ctrl, string tag)
        {
            if (ctrl == null) return false;
            if (ctrl.Tag == null) return false;
            else return ctrl.Tag.ToString().Contains(tag);
        }

        /// <summary>
        /// Control form of ContainsTagEValue, with the same substring rules on the Tag text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ContainsTagEValue(Control ctrl, string tag, string tagValue)
        {
            if (ctrl == null) return false;
            if (ctrl.Tag == null) return false;
            string tags = ctrl.Tag.ToString();
            if (!tags.Contains(tag)) return false;
            return tags.Contains(tag + ";" + tagValue);
        }
        #endregion

        #region EnumTag2Hash
        /// <summary>
        /// Puts every Tag pair found under ctrl into a Hashtable keyed by tag name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hashtable EnumTag2Hash(object ctrl)
        {
            List<KeyValuePair<string, string>> lsPairs = EnumTagValuePairs(ctrl);
            Hashtable dic = new Hashtable();
            foreach (KeyValuePair<string, string> keyValuePair in lsPairs)
            {
                // Hashtable.Add throws ArgumentException on a repeated key, so two descendants
                // tagged with the same name make this throw.
                dic.Add(keyValuePair.Key, keyValuePair.Value);
            }
            return dic;
        }

        /// <summary>
        /// Reads the Tag of every descendant to depth 13. The root's own Tag is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<string, string>> EnumTagValuePairs(Control ctrl)
        {
            List<KeyValuePair<string, string>> lsPairs = new List<KeyValuePair<string, string>>();
            // typeof(Control) matches every control, so the callback sees all descendants.
            EnmuControls(ctrl, 13, typeof(Control), temp =>
            {
                if (temp.Tag == null) return;
                if (temp.Tag.ToString().Contains(";"))
                {
                    string[] strs = temp.Tag.ToString().Split(';');
                    // "a;b" gives (a, b) and "a;b;c" gives (a, c). Tags with four or more parts
                    // add nothing, and a Tag without ';' gives (tag, "").
                    if (strs.Length == 2) lsPairs.Add(new KeyValuePair<string, string>(strs[0], strs[1]));
                    if (strs.Length == 3) lsPairs.Add(new KeyValuePair<string, string>(strs[0], strs[2]));
                }
                else lsPairs.Add(new KeyValuePair<string, string>(temp.Tag.ToString(), ""));
            });
            return lsPairs;
        }

        /// <summary>
        /// Splits each item on pairGap into key and value. Empty parts are removed, so "=x" yields
        /// key "x" and value "". "a=1=2" yields key "a" and value "1". The first occurrence of a
        /// key wins.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> StrLsSplit2StrPairs(List<string> ls, string pairGap = "=")
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (string tagValue in ls)
            {
                string[] strs = tagValue.Split(new string[] { pairGap }, StringSplitOptions.RemoveEmptyEntries);
                string key = strs.Length >= 1 ? strs[0] : "";
                string value = strs.Length >= 2 ? strs[1] : "";
                if (!dic.ContainsKey(key)) dic.Add(key, value);
            }
            return (dic);
        }
        /// <summary>
        /// Example: "a=1;b=2" gives {a:1, b:2}. Empty segments from a trailing ";" add a single ""
        /// key with value "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> Str2StrPairs(string str, string pairSplitter = ";", string pairGap = "=")
        {
            return StrLsSplit2StrPairs(StrSplitToList(str, pairSplitter), pairGap);
        }
        /// <summary>
        /// Control objects go to the Control overload. Any other object returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<string, string>> EnumTagValuePairs(object ctrl)
        {
            if (ctrl == null) return null;
            if (ctrl is Control) return EnumTagValuePairs(ctrl as Control);
            else if (ctrl is TabControl)
            {
                List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>();
                TabControl tabC = ctrl as TabControl;
                foreach (TabPage kv in tabC.TabPages)
                {
                    ret.AddRange(EnumTagValuePairs(kv));
                }
                return ret;
            }
            return null;
        }
        #endregion

        #region 获取Control的Tag领域的值
        /// <summary>
        /// Returns the value of the last descendant pair with the given tag name, or "" when none
        /// has it. The root's own Tag is not considered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTagValue(Control ctrl, string tag)
        {
            string ret = "";
            List<KeyValuePair<string, string>> lsRet = CCommon.EnumTagValuePairs(ctrl);
            foreach (KeyValuePair<string, string> kv in lsRet)
            {
                if (kv.Key == tag) ret = kv.Value;
            }
            return ret;
        }
        #endregion
        #endregion
        #endregion

        #region 特许加密解密
        #region IntArr2DoubleArr
        /// <summary>
        /// Int to double
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] int32ArrToDoubleArr(int[] arr)
        {
            // Null or empty input returns null rather than an empty array, so callers must check
            // for null.
            if (arr == null || arr.Length == 0) return null;
            double[] doubArr = new double[arr.Length];
            for (int i = 0; i < arr.Length; i++)
                doubArr[i] = arr[i];
            return doubArr;
        }
        #endregion

        #region UshortArr2DoubleArr
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double[] ushortArrToDoubleArr(ushort[] arr)
        {
            if (arr == null || arr.Length == 0) return null;
            double[] intArr = new double[arr.Length];
            for (int i = 0; i < arr.Length; i++)
                intArr[i] = arr[i];
            return intArr;
        }
        #endregion

        #region 按位解译Int
        /// <summary>
        /// idx 0 is the least significant bit. Example: 0x0005 with idx 2 gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetBitFromUInt16(ushort value, int idx)
        {
            return (value & (1 << idx)) != 0;
        }
        #endregion
        #endregion

        #region 读命令配置
        /// <summary>
        /// Looks up a command in &lt;AppCommonFolder&gt;config\CommandCfg.csv, a GB2312 file of
        /// lines shaped "name,tryTimes,interval,responseTime". The first line with an exact name
        /// match wins. The ref values are left unchanged when false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool readcmdCfg(string cmdstr, ref int tryTimes, ref int tryInterval, ref int responseTime)
        {
            // AppCommonFolder is joined by plain concatenation, so it must end with a backslash.
            if (File.Exists(AppCommon.AppCommonFolder + @"config\CommandCfg.csv"))
            {
                StreamReader sr = new StreamReader(AppCommon.AppCommonFolder + @"config\CommandCfg.csv", System.Text.Encoding.GetEncoding("GB2312"));
                while (!sr.EndOfStream)
                {
                    String configText = sr.ReadLine();
                    string[] strTest = configText.Split(',');
                    if (strTest.Length > 3)
                    {
                        if (strTest[0] == cmdstr)
                        {
                            // Convert.ToInt16 limits each value to -32768..32767. Larger or
                            // non-numeric text throws instead of returning false. Example:
                            // "Read,3,100,500" gives 3, 100 and 500.
                            tryTimes = Convert.ToInt16(strTest[1]);
                            tryInterval = Convert.ToInt16(strTest[2]);
                            responseTime = Convert.ToInt16(strTest[3]);
                            sr.Close();
                            return true;
                        }
                    }
                }
                sr.Close();
            }
            return false;
        }

        /// <summary>
        /// Same lookup against an explicit file path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool readcmdCfg(string cmdstr, ref int tryTimes, ref int tryInterval, ref int responseTime, string fileName)
        {
            if (File.Exists(fileName))
            {
                StreamReader sr = new StreamReader(fileName, System.Text.Encoding.GetEncoding("GB2312"));
                while (!sr.EndOfStream)
                {
                    String configText = sr.ReadLine();
                    string[] strTest = configText.Split(',');
                    if (strTest.Length > 3)
                    {
                        if (strTest[0] == cmdstr)
                        {
                            tryTimes = Convert.ToInt16(strTest[1]);
                            tryInterval = Convert.ToInt16(strTest[2]);
                            responseTime = Convert.ToInt16(strTest[3]);
                            sr.Close();
                            return true;
                        }
                    }
                }
                sr.Close();
            }
            return false;
        }
        #endregion
        #region 控件定制
        #region SwitchLabelForeAndBkColor
        /// <summary>
        /// Swaps the label's fore and back colors. Calling it twice restores the original look.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SwitchLabelForeAndBkColor(Label lbl)
        {
            Color backColor = lbl.BackColor;
            lbl.BackColor = lbl.ForeColor;
            lbl.ForeColor = backColor;
        }
        #endregion
        #endregion
        #region CRC16
        #region GenCrcCode
        /// <summary>
        /// CRC-16 over the first len bytes, using initial value 0xFFFF and the reflected polynomial
        /// 0xA001, as Modbus RTU does. Example: the single byte 0x00 gives 0x40BF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort GenCRCCode(byte[] data, int len)
        {
            uint crc;
            uint crcLowBitFlipped;
            bool bLowBitZero;
            // The accumulator is a uint, but the shifts and XORs below never set bits above bit
            // 15.
            crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                // Each byte enters the low eight bits, then eight shift steps process it.
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    // crcLowBitFlipped is prepared before the low bit is tested; only the branch that takes it
                    // uses its value.
                    crcLowBitFlipped = crc ^ 1;
                    bLowBitZero = ((crc & 1) == 0);
                    if (!bLowBitZero)
                    {
                        // A set low bit is cleared before the shift, and that bit would be shifted
                        // out anyway, so the value after the shift is the same as a plain shift.
                        crc = crcLowBitFlipped;
                        crc = crc >> 1;
                        crc ^= 0xA001;
                    }
                    else
                    {
                        crc = crc >> 1;
                    }
                }
            }
            // Only the low 16 bits of the uint accumulator are returned.
            return (ushort)crc;
        }

        /// <summary>
        /// ushort form of the CRC. Each element gets only eight shift steps, so elements must hold
        /// byte values, as bsArrToUshortArr produces, to give the same result as the byte form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort GenCRCCode(ushort[] data, int len)
        {
            uint crc;
            uint crcLowBitFlipped;
            bool bLowBitZero;
            crc = 0xFFFF;
            for (int i = 0; i < len; i++)
            {
                // A value above 0xFF would leave its high bits in the accumulator after the eight
                // steps and change the result.
                crc ^= data[i];
                for (int j = 0; j < 8; j++)
                {
                    crcLowBitFlipped = crc ^ 1;
                    bLowBitZero = ((crc & 1) == 0);
                    if (!bLowBitZero)
                    {
                        crc = crcLowBitFlipped;
                        crc = crc >> 1;
                        crc ^= 0xA001;
                    }
                    else
                    {
                        crc = crc >> 1;
                    }
                }
            }
            return (ushort)crc;
        }
        #endregion

        #region bsArrToUshortArr
        /// <summary>
        /// Copies len bytes from startIndex on into a ushort array of length len, one byte per
        /// element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ushort[] bsArrToUshortArr(byte[] bsArr, int startIndex, int len)
        {
            ushort[] ja = new ushort[len];
            for (int i = startIndex; i < startIndex + len; i++)
            {
                ja[i - startIndex] = bsArr[i];
            }
            return ja;
        }
        #endregion

        #region CRCValidate
        /// <summary>
        /// Checks a frame whose last two bytes hold its CRC, low byte first. Example: {0x00, 0xBF,
        /// 0x40} is valid. The frame needs at least two bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CRCValidate(byte[] data)
        {
            int len = data.Length - 2;
            // BitConverter reads in machine byte order, which on little-endian hardware puts the
            // low CRC byte first, as Modbus frames do.
            ushort us1 = BitConverter.ToUInt16(data, data.Length - 2);
            ushort us2 = GenCRCCode(data, len);
            return (us1 == us2);
        }
        #endregion
        #endregion

        #region DGV
        #region CultureDgvCols
        /// <summary>
        /// Passes each column header through res.Parse and stores the result. Calling it again
        /// parses already translated text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CultureDGVColums(DataGridView dgv, ResourceCulture res)
        {
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                dgv.Columns[i].HeaderText = res.Parse(dgv.Columns[i].HeaderText);
            }
        }
        #endregion
        #endregion
        #region DataTable_Operations

        /// <summary>
        /// Returns the rows matching colName = value, using a filter built by GetQueryStr. A blank
        /// filter gives null rather than an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow[] FindRowsInDT(DataTable dt, string colName, object value)
        {
            string queryStr = GetQueryStr(dt, colName, value);
            if (string.IsNullOrWhiteSpace(queryStr)) return null;
            return dt.Select(queryStr);
        }

        /// <summary>
        /// True only when exactly one row matches. Zero or several matches both give false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistRow(DataTable dt, string colName, object value)
        {
            string queryStr = GetQueryStr(dt, colName, value);
            if (string.IsNullOrWhiteSpace(queryStr)) return false;
            DataRow[] drs = FindRowsInDT(dt, colName, value);
            return (drs != null && drs.Count() == 1);
        }

        #region GetDrCopy
        /// <summary>
        /// Makes a detached copy of dr in a new table with the same column names and values.
        /// Columns are created by name only, with the default column type, so the source column
        /// types are not carried over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow CopyDataRow(DataRow dr)
        {
            DataTable dt = new DataTable();
            DataRow createrw = dt.NewRow();
            foreach (var col in dr.Table.Columns)
            {
                // Each column is first filled with "" so the row has a value in every column
                // before the real values are copied.
                dt.Columns.Add(col.ToString());
                createrw[col.ToString()] = "";
            }
            foreach (var col in dr.Table.Columns)
            {
                createrw[col.ToString()] = dr[col.ToString()];
            }
            // The row is added to its new table, so it is no longer detached and its ItemArray is
            // ready for DTAddRow.
            dt.Rows.Add(createrw);
            return createrw;
        }
        #endregion

        #region CopyDataRow
        /// <summary>
        /// Copies values column by column, by name, from dr into toDr, except values that are
        /// DateTime. toDr must have every column name of dr.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyDataRow(DataRow dr, DataRow toDr)
        {
            foreach (var i in dr.Table.Columns)
            {
                // The check is on the value's runtime type, so DBNull in a date column is still
                // copied while a real DateTime is left as toDr had it.
                if (dr[i.ToString()].GetType() != typeof(DateTime))
                {
                    toDr[i.ToString()] = (dr[i.ToString()]);
                }
            }
        }
        #endregion

        #region AddRow
        /// <summary>
        /// Adds a new row to dt from a copy of dr's values. dt's columns must accept them in dr's
        /// column order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow DTAddRow(DataTable dt, DataRow dr)
        {
            return dt.Rows.Add(CopyDataRow(dr).ItemArray);
        }
        #endregion

        #region RemoveRow
        /// <summary>
        /// Removes every row matching colName = value and returns how many were removed. A blank
        /// filter or no match gives 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DTRemoveRow(DataTable dt, string colName, object value)
        {
            string queryStr = GetQueryStr(dt, colName, value);
            if (string.IsNullOrWhiteSpace(queryStr)) return 0;
            DataRow[] drs = FindRowsInDT(dt, colName, value);
            if (drs == null)
                return 0;
            foreach (var dr in drs)
            {
                dt.Rows.Remove(dr);
            }
            return drs.Count();
        }
        #endregion

        #region DeleteDTRow
        /// <summary>
        /// obj's public fields give the values to match. dt needs a column named after each field,
        /// and rows are compared with obj as text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteDTRowNotRIdx(DataTable dt, object obj)
        {
            // Removes the rows whose fields other than the [ReservedIdx] ones all match obj's, as
            // text.
            IList<DataRow> ls = dt.Rows.OfType<DataRow>().Where(
                dr => obj.GetType().GetFields().Where(
                    fi => !Attribute.IsDefined(fi, typeof(ReservedIdxAttribute))).Where(
                        fi1 => dr[fi1.Name].ToString() != obj.GetType().GetField(fi1.Name).GetValue(obj).ToString()).Count() == 0).ToList();
            // Matches are collected into a list first, because removing rows while the query is
            // still enumerating dt.Rows would change the collection mid-enumeration.
            foreach (DataRow dr in ls)
            {
                dt.Rows.Remove(dr);
            }
        }
        /// <summary>
        /// Removes the rows that CompareClassAndDataRow pairs with obj and returns how many were
        /// removed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int DeleteDTRow(DataTable dt, object obj)
        {
            // ToList gathers the matches before any removal, for the same reason as in
            // DeleteDTRowNotRIdx.
            List<DataRow> ls = dt.Rows.OfType<DataRow>().Where(
                    dr => CompareClassAndDataRow(obj, dr)).ToList();
            foreach (DataRow dr in ls)
            {
                dt.Rows.Remove(dr);
            }
            return ls.Count;
        }
        #endregion

        #region SelectRow
        /// <summary>
        /// First row that CompareClassAndDataRow pairs with obj, or null. A null table also gives
        /// null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DataRow FindDTRow(DataTable dt, object obj)
        {
            if (dt == null) return null;
            return dt.Rows.OfType<DataRow>().Where(
                    dr => CompareClassAndDataRow(obj, dr)).FirstOrDefault();
        }
        #endregion

        #region UpdateDTRow
        /// <summary>
        /// Copies dr into every row of dt that has the same text in each of dr's columns, except
        /// columns whose names end with CommMacros.RSIDXNAME_BrasaLor. DateTime values are not
        /// copied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDTRowNotRIdx(DataTable dt, DataRow dr)
        {
            // The query is lazy and runs during the loop below. dt must have every column of dr.
            var ls = dt.Rows.OfType<DataRow>().Where(
                   dr1 => dr.Table.Columns.OfType<DataColumn>().Where(
                       fi => !fi.ColumnName.EndsWith(CommMacros.RSIDXNAME_BrasaLor) && dr[fi.ColumnName].ToString() != dr1[fi.ColumnName].ToString()).Count() == 0);
            foreach (var dr1 in ls)
            {
                CopyDataRow(dr, dr1);
            }
        }
        /// <summary>
        /// Copies dr into every row that CompareDataRows matches. The count is taken afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int UpdateDTRow(DataTable dt, DataRow dr)
        {
            var ls = dt.Rows.OfType<DataRow>().Where(
                    dr1 => CompareDataRows(dr, dr1));
            foreach (var dr1 in ls)
            {
                CopyDataRow(dr, dr1);
            }
            // Count() runs the lazy query again after the copies, so it counts rows that match
            // once updated.
            return ls.Count();
        }

        /// <summary>
        /// For each grid row whose colName cell has the same text as dr's, every cell takes its
        /// value from the bound table row that FindDTRow finds for dr. The DataSource must be a
        /// DataTable, and each cell's column name must exist in it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDGVR(DataGridView dgv, DataRow dr, string colName)
        {
            foreach (DataGridViewRow drr in dgv.Rows)
            {
                if (drr.Cells[colName].Value.ToString() == dr[colName].ToString())
                {
                    foreach (DataGridViewCell dgvc in drr.Cells)
                    {
                        // The same lookup is repeated for every cell. The table row found does not
                        // depend on the cell.
                        var drr2 = CCommon.FindDTRow(dgv.DataSource as DataTable, dr);
                        if (drr2 != null) dgvc.Value = drr2[dgvc.OwningColumn.Name];
                    }
                }
            }
        }
        /// <summary>
        /// Updates the bound DataTable directly. The grid shows the change through its data
        /// binding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateDGVR(DataGridView dgv, DataRow dr)
        {
            UpdateDTRow(dgv.DataSource as DataTable, dr);
        }
        #endregion

        #region RemoveDgvR
        /// <summary>
        /// Removes the bound table's rows whose RSIDX column equals value. The grid must be bound
        /// to a DataTable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveDGVR(DataGridView dgv, object value)
        {
            var ls = CCommon.FindRowsInDT(dgv.DataSource as DataTable, "RSIDX", value);
            if (ls == null) return;
            foreach (DataRow dr in ls)
            {
                (dgv.DataSource as DataTable).Rows.Remove(dr);
            }
        }
        #endregion
        #endregion
        #region treeListEdit
        #region GetParent
        /// <summary>
        /// Walks up from ctrl, ctrl itself included, to the first control of type t or a subclass.
        /// The type is also matched on its short name, so a different class with the same name
        /// counts. Returns null at the top.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Control GetParent(Control ctrl, Type t)
        {
            if (ctrl == null) return null;

            // IsSubclassOf is false for the exact type, so the name test is what matches an
            // instance of t itself.
            if (ctrl.GetType().IsSubclassOf(t) || ctrl.GetType().Name == t.Name)
            {
                return ctrl;
            }
            if (ctrl.Parent != null)
                return GetParent(ctrl.Parent, t);
            else return null;
        }

        /// <summary>
        /// Climbs the UI tree to the nearest Form subclass. Controls follow Parent, and toolstrip
        /// items follow their Owner strip.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Form GetParentFrm(object uiEle)
        {
            if (uiEle.GetType().IsSubclassOf(typeof(Form))) return (Form)uiEle;
            else if (uiEle.GetType().IsSubclassOf(typeof(UserControl))) return GetParentFrm(((UserControl)uiEle).Parent);
            else if (uiEle.GetType().IsSubclassOf(typeof(Control))) return GetParentFrm(((Control)uiEle).Parent);
            else if (uiEle.GetType().IsSubclassOf(typeof(ToolStripItem))) return GetParentFrm(((ToolStripItem)uiEle).Owner);
            else return null;
        }
        #endregion

        #region ToolStripItemTree
        /// <summary>
        /// Flattens a ToolStrip into a list. For each top-level item, GetSubItems supplies the item
        /// and all its nested drop-down items, and then the item is appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ToolStripItem> GetAllToolStripItems(ToolStrip toolStrip)
        {
            if (toolStrip == null) return null;
            List<ToolStripItem> items = toolStrip.Items.OfType<ToolStripItem>().ToList();
            List<ToolStripItem> retItems = new List<ToolStripItem>();
            foreach (ToolStripItem item in items)
            {
                List<ToolStripItem> temps = GetSubItems((item as ToolStripDropDownItem));
                if (temps != null) retItems.AddRange(temps);
                retItems.Add(item);
            }
            return retItems;
        }

        /// <summary>
        /// Pre-order list: item first, then its nested drop-down items. A child that is not a
        /// ToolStripDropDownItem, such as a separator, turns into null through as and contributes
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ToolStripItem> GetSubItems(ToolStripDropDownItem item)
        {
            List<ToolStripItem> ls = new List<ToolStripItem>();
            if (item == null) return ls;
            ls.Add(item);
            if (item.DropDownItems.Count > 0)
            {
                foreach (ToolStripItem subItem in item.DropDownItems)
                {
                    ls.AddRange(GetSubItems((subItem as ToolStripDropDownItem)));
                }
            }
            return ls;
        }
        #endregion

        /// <summary>
        /// Same flattening for a MenuStrip. Top-level entries that are not ToolStripMenuItem are
        /// ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ToolStripMenuItem> GetAllMenuItems(MenuStrip menu)
        {
            if (menu == null) return null;
            List<ToolStripMenuItem> items = menu.Items.OfType<ToolStripMenuItem>().ToList();
            List<ToolStripMenuItem> retItems = new List<ToolStripMenuItem>();
            foreach (ToolStripMenuItem item in items)
            {
                List<ToolStripMenuItem> temps = GetSubItems(item);
                if (temps != null) retItems.AddRange(temps);
                retItems.Add(item);
            }
            return retItems;
        }

        /// <summary>
        /// Pre-order walk of menu items. Children that are not ToolStripMenuItem, such as
        /// separators, are omitted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ToolStripMenuItem> GetSubItems(ToolStripMenuItem item)
        {
            List<ToolStripMenuItem> ls = new List<ToolStripMenuItem>();
            if (item == null) return ls;
            ls.Add(item);
            if (item.DropDownItems.Count > 0)
            {
                foreach (ToolStripItem subItem in item.DropDownItems)
                {
                    ls.AddRange(GetSubItems((subItem as ToolStripMenuItem)));
                }
            }
            return ls;
        }

        /// <summary>
        /// Flattens a TreeView from its root nodes, using the pre-order lists from GetSubNodes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<TreeNode> GetAllTreeNodes(TreeView tv)
        {
            if (tv == null) return null;
            List<TreeNode> nodes = tv.Nodes.OfType<TreeNode>().ToList();
            List<TreeNode> retItems = new List<TreeNode>();
            foreach (TreeNode item in nodes)
            {
                List<TreeNode> temps = GetSubNodes((item));
                if (temps != null) retItems.AddRange(temps);
                retItems.Add(item);
            }
            return retItems;
        }

        /// <summary>
        /// Pre-order walk: a node, then each child's subtree in order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<TreeNode> GetSubNodes(TreeNode item)
        {
            List<TreeNode> ls = new List<TreeNode>();
            if (item == null) return ls;
            ls.Add(item);
            if (item.Nodes.Count > 0)
            {
                foreach (TreeNode subItem in item.Nodes)
                {
                    ls.AddRange(GetSubNodes((subItem)));
                }
            }
            return ls;
        }
        #endregion

        /// <summary>
        /// Replaces the item's text with res.Parse of it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CultureControl(ToolStripMenuItem item, ResourceCulture res, Hashtable staticDic)
        {
            item.Text = res.Parse(item.Text);
        }

        /// <summary>
        /// DataGridView text is left unchanged here; its column headers are what CultureDGVColums
        /// translates. Other controls have their Text passed through res.Parse.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CultureControl(Control control, ResourceCulture res, Hashtable staticDic)
        {
            if (control is DataGridView) return;
            control.Text = res.Parse(control.Text);
        }

        #region Pub
        /// <summary>
        /// The sub-item gets a Name, so it can later be found by that key in SubItems.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSubItemToListItem(ListViewItem lvi, string itemName, string itemValue)
        {
            lvi.SubItems.Add(new ListViewItem.ListViewSubItem() { Name = itemName, Text = itemValue });
        }

        /// <summary>
        /// Maps each enum name, with every occurrence of leftCut removed and the result trimmed, to
        /// its translation, or to itself when res is null. Example: prefix "E_" turns "E_Open" into
        /// "Open". When names collapse to the same key, the first one is kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hashtable GetCodeAndStrFromEnum(Type eType, string leftCut, ResourceCulture res)
        {
            Hashtable dic = new Hashtable();
            Array arr = Enum.GetNames(eType);
            foreach (string ss in arr)
            {
                // Replace removes leftCut anywhere in the name, not only at its start.
                string key = ss.Replace(leftCut, "").Trim();
                if (!dic.ContainsKey(key))
                    dic.Add(key, res != null ? res.Parse(key) : key);
            }
            return dic;
        }

        /// <summary>
        /// Builds binding pairs whose keys are the full enum names and whose display texts are the
        /// trimmed, optionally translated names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<string, string>> ToListForBind(
           Type type, string leftCut, ResourceCulture res)
        {
            List<KeyValuePair<string, string>> ret = new List<KeyValuePair<string, string>>();

            foreach (var k in Enum.GetNames(type))
            {
                string key = k.Replace(leftCut, "").Trim(); ;
                // Entries are skipped when their trimmed key matches one already added.
                if (!(from hh in ret where hh.Key.Replace(leftCut, "").Trim() == key select hh).Any())
                    ret.Add(new KeyValuePair<string, string>(
                        k, res != null ? res.Parse(key) : key));
            }
            return ret;
        }
        /// <summary>
        /// Pairs each int with its own text, for binding. Null input gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<KeyValuePair<int, string>> ConvertIntArrToIntStrPair(int[] arr)
        {
            if (arr == null) return null;
            List<KeyValuePair<int, string>> ret = new List<KeyValuePair<int, string>>();
            foreach (int item in arr)
                ret.Add(new KeyValuePair<int, string>(item, item.ToString()));
            return ret;
        }

        /// <summary>
        /// DataSource is cleared first so the display and value member names can be set against the
        /// new list. A null list binds an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindDDLWithIntStrPair(ComboBox ddl, List<KeyValuePair<int, string>> list)
        {
            ddl.DataSource = null;
            if (list == null)
            {
                ddl.DataSource = new object[0];
                return;
            }
            ddl.DataSource = list;
            ddl.DisplayMember = "Value";
            ddl.ValueMember = "Key";
        }

        /// <summary>
        /// Binds the ints and selects defaultValue. SelDDLValue compares keys as UInt32, so the
        /// values and defaultValue must be non-negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindDDLWithIntArr(ComboBox ddl, int[] arr, int defaultValue)
        {
            BindDDLWithIntStrPair(ddl, ConvertIntArrToIntStrPair(arr));
            SelDDLValue(ddl, defaultValue);
        }

        /// <summary>
        /// value and displayText are parallel object[] arrays. Each entry pairs value[i] with
        /// displayText[i].ToString(), so displayText must be at least as long as value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindDDLWithObjArr(ComboBox ddl, object value, object displayText, object defaultValue)
        {
            ddl.DataSource = null;
            if ((value as object[]).Length == 0)
            {
                ddl.DataSource = new object[0];
                return;
            }
            List<KeyValuePair<object, string>> list = new List<KeyValuePair<object, string>>();
            for (int i = 0; i < (value as object[]).Length; i++)
            {
                list.Add(new KeyValuePair<object, string>((value as object[])[i], (displayText as object[])[i].ToString()));
            }
            ddl.DataSource = list;
            ddl.DisplayMember = "Value";
            ddl.ValueMember = "Key";
            SelDDLValue(ddl, defaultValue);
        }

        /// <summary>
        /// Items are bound as they are, with "Value" displayed and "Key" as the value, so they must
        /// expose Key and Value properties.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindDDLWithObjArr(ComboBox ddl, object[] arr, object defaultValue)
        {
            BindDDLWithObjArr(ddl, arr, arr.Length, defaultValue, "Value", "Key");
        }

        /// <summary>
        /// Only the first arrLen items are bound, so arrLen must not exceed arr.Length.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindDDLWithObjArr(ComboBox ddl, object[] arr, int arrLen, object defaultValue, string DisplyName, string ValueName)
        {
            ddl.DataSource = null;
            if (arr.Length == 0)
            {
                ddl.DataSource = new object[0];
                return;
            }
            List<object> list = new List<object>();
            for (int i = 0; i < arrLen; i++)
            {
                list.Add(arr[i]);
            }
            ddl.DataSource = list;
            ddl.DisplayMember = DisplyName;
            ddl.ValueMember = ValueName;
            SelDDLValue(ddl, defaultValue);
        }

        /// <summary>
        /// A string in objA is compared by text with objB.ToString(). Lists are compared item by
        /// item in order, through EqualLs. Other values use object.Equals, so a list against a
        /// non-list gives false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EqualObj(object objA, object objB)
        {
            if (objA.GetType() == typeof(string))
            {
                return objA.ToString() == objB.ToString();
            }
            else
            {
                IList lsA = objA as IList;
                IList lsB = objB as IList;
                if (lsA == null && lsB == null) return Equals(objA, objB);
                return EqualLs(lsA, lsB);
            }
        }
        /// <summary>
        /// Order-sensitive comparison. Two nulls are equal, one null is not, and nested lists are
        /// compared recursively.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EqualLs(IList objA, IList objB)
        {
            if ((objA == null && objB != null) || (objA != null && objB == null)) return false;
            if (objA == null && objB == null) return true;
            if (objA.Count != objB.Count) return false;
            for (int i = 0; i < objA.Count; i++)
                if (!EqualObj(objA[i], objB[i])) return false;
            return true;
        }

        /// <summary>
        /// Order-free comparison. Nested lists are compared only against the list at the same index
        /// in objB. Each non-list element must match exactly one element of objB by its ToString
        /// text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EqualLsNoOrder(IList objA, IList objB)
        {
            if ((objA == null && objB != null) || (objA != null && objB == null)) return false;
            if (objA == null && objB == null) return true;
            if (objA.Count != objB.Count) return false;
            if (objA.Count == 0) return true;
            for (int i = 0; i < objA.Count; i++)
                if (typeof(IList).IsInstanceOfType(objA[i]) && typeof(IList).IsInstanceOfType(objB[i]))
                {
                    if (!EqualLsNoOrder(objA[i] as IList, objB[i] as IList)) return false;
                }
                else if ((from bb in objB.OfType<object>() where bb.ToString() == objA[i].ToString() select bb).Count() != 1) return false;
            // When the first element is a list, the loop above already did all the checks and the
            // second pass is skipped.
            if (typeof(IList).IsInstanceOfType(objA[0])) return true;
            foreach (object oo in objA)
            {
                if ((from bb in objB.OfType<object>() where bb.ToString() == oo.ToString() select bb).Count() != 1) return false;
            }
            return true;
        }

        /// <summary>
        /// Counts must be equal and every item of objA must occur in objB. Repeats are not counted,
        /// so ["a","a","b"] against ["a","b","b"] gives true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EqualLsStr(IEnumerable<string> objA, IEnumerable<string> objB)
        {
            if ((objA == null && objB != null) || (objA != null && objB == null)) return false;
            if (objA == null && objB == null) return true;
            if (objA.Count() != objB.Count()) return false;
            for (int i = 0; i < objA.Count(); i++)
                if (!objB.Contains(objA.ElementAt(i)))
                    return false;
            return true;
        }

        /// <summary>
        /// Selects the first item whose Key property equals value, both converted to UInt32. Items
        /// without a Key property are counted but never match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SelDDLValue(ComboBox ddl, object value)
        {
            int idx = 0;
            foreach (object o in ddl.Items)
            {
                Type t = o.GetType();
                // Compares keys as UInt32. With no match, idx ends at Items.Count and nothing is
                // selected.
                if (t.GetProperty("Key") != null && Convert.ToUInt32(t.GetProperty("Key").GetValue(o, null)) == Convert.ToUInt32(value))
                {
                    break;
                }
                idx++;
            }
            ddl.SelectedIndex = idx < ddl.Items.Count ? idx : -1;
        }
        /// <summary>
        /// Binds the array itself, so later changes to it show in the combo box after a rebind or
        /// refresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindDDLWithObjArr(ComboBox ddl, object[] arr, object defaultValue, string DisplyName, string ValueName)
        {
            object value = arr;
            ddl.DataSource = null;
            if ((value as object[]).Length == 0)
            {
                ddl.DataSource = new object[0];
                return;
            }
            ddl.DataSource = value;
            ddl.DisplayMember = DisplyName;
            ddl.ValueMember = ValueName;
            SelDDLValue(ddl, defaultValue);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void nihao()
        { }
        /// <summary>
        /// Selects the first item whose Value property equals value by object.Equals. Boxed types
        /// must match: an int 1 does not equal a long 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SelectDDLWithValueForObjValueName(ComboBox ddl, object value)
        {
            int idx = 0;
            foreach (object o in ddl.Items)
            {
                if (o.GetType().GetProperty("Value") != null && Equals(o.GetType().GetProperty("Value").GetValue(o, null), value))
                {
                    break;
                }
                idx++;
            }
            ddl.SelectedIndex = idx < ddl.Items.Count ? idx : -1;

        }
        /// <summary>
        /// Same search on the Key property, with the same exact-type equality.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SelectDDLWithValueForObjKeyValuePair(ComboBox ddl, object value)
        {
            int idx = 0;
            foreach (object o in ddl.Items)
            {
                if (o.GetType().GetProperty("Key") != null && Equals(o.GetType().GetProperty("Key").GetValue(o, null), value))
                {
                    break;
                }
                idx++;
            }
            ddl.SelectedIndex = idx < ddl.Items.Count ? idx : -1;
        }
        /// <summary>
        /// Returns -1 when nothing is selected. Otherwise the selected item's text must parse as a
        /// short, or short.Parse throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static short GetSelDDLWithValueForObjKeyValuePair(ComboBox ddl)
        {
            if (ddl.SelectedIndex > ddl.Items.Count - 1) return -1;
            if (ddl.SelectedItem == null) return -1;
            return short.Parse(ddl.SelectedItem.ToString());
        }
        /// <summary>
        /// Returns the fir field of the selected Pair, or -1 boxed as an object when nothing is
        /// selected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetSelDDLWithObjValueForObjKeyValuePair(ComboBox ddl)
        {
            if (ddl.SelectedIndex > ddl.Items.Count - 1) return -1;
            if (ddl.SelectedItem == null) return -1;
            return (ddl.SelectedItem as Pair).fir;
        }

        /// <summary>
        /// Returns the first item equal to findObj under EqualObj, so strings match by text. Null
        /// is returned when none matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object FindItemInListBox(ListBox listBox, object findObj)
        {
            foreach (var item in listBox.Items)
            {
                if (EqualObj(item, findObj)) return item;
            }
            return null;
        }

        /// <summary>
        /// Adds obj unless an equal item already exists, keeping the current selection in both
        /// cases.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddListBoxWithItemKeepingSel(ListBox listBox, object obj)
        {
            // Selected indexes are snapshotted before any change so they can be re-applied
            // afterwards.
            int[] selIdxs = listBox.SelectedIndices.OfType<int>().ToArray<int>();
            if (CCommon.FindItemInListBox(listBox, obj) != null)
            {
                foreach (int i in selIdxs)
                {
                    if (!listBox.GetSelected(i))
                        listBox.SetSelected(i, true);
                }
                return;
            }
            // After the add, the selection is cleared and the saved indexes are selected again, so
            // the same positions stay selected.
            listBox.Items.Add(obj);
            if (selIdxs.Length == 0) return; ;
            listBox.ClearSelected();
            foreach (int i in selIdxs)
            {
                if (!listBox.GetSelected(i))
                    listBox.SetSelected(i, true);
            }
        }

        /// <summary>
        /// Binds with "Value" displayed and "Key" as the value member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindListBoxWithObjArr(ListBox listBox, object[] arr, object defaultValue)
        {
            BindListBoxWithObjArr(listBox, arr, defaultValue, "Value", "Key");
        }

        /// <summary>
        /// Forwards the data source as an IList. A source that is not a list arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindListBoxWithObjArr(ListBox listBox, object Datasource, object defaultValue)
        {
            BindListBoxWithObjArr(listBox, Datasource as IList, defaultValue);
        }

        /// <summary>
        /// Only DataSource is set. Display and value members keep their previous settings, and
        /// defaultValue is not applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindListBoxWithObjArr(ListBox listBox, IList Datasource, object defaultValue)
        {
            listBox.DataSource = Datasource;
        }

        /// <summary>
        /// Binds the array directly. An empty array binds an empty source so the box is cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindListBoxWithObjArr(ListBox listBox, object[] arr, object defaultValue, string DisplyName, string ValueName)
        {
            object value = arr;
            listBox.DataSource = null;
            if ((value as object[]).Length == 0)
            {
                listBox.DataSource = new object[0];
                return;
            }
            listBox.DataSource = value;
            listBox.DisplayMember = DisplyName;
            listBox.ValueMember = ValueName;
        }
        /// <summary>
        /// Every item must be a CheckListBoxItem. All are unchecked first, then each item whose
        /// Value text equals a non-empty key in list is checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindListBoxUsingAKeyValueList(List<KeyValuePair<string, string>> list, ListBox listbox)
        {
            try
            {
                listbox.BeginUpdate();
                for (int i = 0; i < listbox.Items.Count; i++)
                {
                    var items = listbox.Items[i];
                    CheckListBoxItem itm = (CheckListBoxItem)items;
                    itm.Checked = false;
                }
            }
            finally
            {
                listbox.EndUpdate();
            }
            if (list != null)
                foreach (var kv in list)
                {
                    // Empty keys are skipped so blank entries never check anything.
                    if (kv.Key != "")
                        for (int i = 0; i < listbox.Items.Count; i++)
                        {
                            var items = listbox.Items[i];
                            CheckListBoxItem itm = (CheckListBoxItem)items;
                            if (kv.Key == itm.Value.ToString())
                            {
                                itm.Checked = true;
                            }
                        }
                }
        }
        /// <summary>
        /// Unchecks every item, then checks those whose text equals a key in list. Values in list
        /// are not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BindCmbUsingAKeyValueList(List<KeyValuePair<string, string>> list, CheckedListBox clb)
        {
            try
            {
                clb.BeginUpdate();
                for (int i = 0; i < clb.Items.Count; i++)
                {
                    clb.SetItemChecked(i, false);
                }

            }
            finally
            {
                clb.EndUpdate();
            }
            if (list != null)
                foreach (var kv in list)
                {
                    for (int i = 0; i < clb.Items.Count; i++)
                    {
                        if (kv.Key == clb.Items[i].ToString())
                        {
                            clb.SetItemChecked(i, true);
                        }
                    }
                }
        }
        /// <summary>
        /// valueStr is a comma-separated list of item texts. Spaces are kept, so "a, b" looks for
        /// "a" and " b".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCmbValueWithStr(CheckedListBox clb, string valueStr)
        {
            // The split happens before the boxes are cleared, so a null valueStr throws before
            // anything changes.
            string[] selItems = valueStr.Split(',');
            try
            {
                clb.BeginUpdate();
                for (int i = 0; i < clb.Items.Count; i++)
                {
                    clb.SetItemChecked(i, false);
                }

            }
            finally
            {
                clb.EndUpdate();
            }
            foreach (string kv in selItems)
            {
                for (int i = 0; i < clb.Items.Count; i++)
                {
                    if (kv == clb.Items[i].ToString())
                    {
                        clb.SetItemChecked(i, true);
                    }
                }
            }
        }

        /// <summary>
        /// Name of the one public field marked with ReservedIdxAttribute. It returns "" when there
        /// are none or more than one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetReservedFieldsName(Type type)
        {
            var fis = type.GetFields().Where(fi => Attribute.GetCustomAttribute(fi, typeof(ReservedIdxAttribute)) != null);
            if (fis.Count() == 1)
                return fis.Single().Name;
            else
                return "";
        }

        /// <summary>
        /// reversedValues holds one '0' or '1' per item position. Example: "101" checks items 0 and
        /// 2. All items are unchecked first, and characters beyond the item count are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetReversedValues(CheckedListBox clb, string reversedValues)
        {
            try
            {
                clb.BeginUpdate();
                for (int i = 0; i < clb.Items.Count; i++)
                    clb.SetItemChecked(i, false);
            }
            catch (Exception) { }
            finally { clb.EndUpdate(); }
            if (string.IsNullOrEmpty(reversedValues)) return;
            var ls = reversedValues.ToCharArray();
            if (ls.Select((se, idx) => se == '1' && idx < clb.Items.Count).Count() == 0) return;
            clb.BeginUpdate();
            // Only '1' checks an item. Any other character leaves it unchecked.
            for (int i = 0; i < ls.Length; i++)
            {
                if (i >= clb.Items.Count) break;
                if (ls[i] == '1')
                    clb.SetItemChecked(i, true);
            }
            clb.EndUpdate();
        }

        /// <summary>
        /// Inverse of SetReversedValues: one character per item, '1' when checked. Example: three
        /// items with the first and third checked give "101".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCmbSelValues(CheckedListBox clb)
        {
            var sRet = new string('0', clb.Items.Count);
            var ls = sRet.ToCharArray();
            for (int i = 0; i < clb.Items.Count; i++)
            {
                if (clb.GetItemChecked(i))
                {
                    ls[i] = '1';
                }
                else
                {
                    ls[i] = '0';
                }
            }
            return new String(ls);
        }

        #endregion

        #region 反射 方法
        /// <summary>
        /// Creates an object from a full type name found in the executing assembly. It returns null
        /// when the type is not found, and needs a public parameterless constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ReflectionObj(string assemlyTypeName)
        {
            return Assembly.GetExecutingAssembly().CreateInstance(assemlyTypeName);
        }
        /// <summary>
        /// Without an assembly-qualified name, Type.GetType searches only the calling assembly and
        /// mscorlib, and returns null when the type is not found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Type ReflectionType(string assemlyTypeName)
        {
            return Type.GetType(assemlyTypeName);
        }
        /// <summary>
        /// Example output: "Ns.Cls", then "X=1" on the next line for a public field X holding 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetReflectInfo(object obj)
        {
            // 类型名及各公共字段、属性的值，每项一行
            string traitStr = "";
            if (obj == null) return traitStr;
            Type t = obj.GetType();
            traitStr = t.FullName;
            foreach (FieldInfo fi in t.GetFields())
                traitStr += Environment.NewLine + fi.Name + "=" + fi.GetValue(obj);
            // Indexers are skipped because reading them needs index arguments. An exception thrown
            // by a getter propagates to the caller.
            foreach (PropertyInfo pi in t.GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
                traitStr += Environment.NewLine + pi.Name + "=" + pi.GetValue(obj, null);
            return traitStr;
        }
        #endregion

        #region 折现 相关
        /// <summary>
        /// An empty list makes Min throw InvalidOperationException. The same holds for Max.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetMin(List<double> ls)
        {
            return ls.Min();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetMax(List<double> ls)
        {
            return ls.Max();
        }
        /// <summary>
        /// Finds the first segment whose y values are ascending and contain yValue, then
        /// interpolates x on that line. With no segment, it returns the last x value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLinearXFromY(double yValue, List<double> ys, List<double> xs)
        {
            // y = kx + b
            // k = (y1 - y0)/(x1 - x0) b = (x0 * y1 - x1*y0)/(x0 - x1)
            // x = (y - b)/ k
            for (int i = 1; i < ys.Count; i++)
            {
                if (ys[i] >= yValue && ys[i - 1] <= yValue)
                {
                    // Example: ys [0, 10] and xs [0, 5] with y 4 give k = 2 and b = 0, so x = 2.
                    double k = (ys[i] - ys[i - 1]) / (xs[i] - xs[i - 1]);
                    double b = (xs[i - 1] * ys[i] - xs[i] * ys[i - 1]) / (xs[i - 1] - xs[i]);
                    return (yValue - b) / k;
                }
            }
            // No ascending segment contains yValue, so the last x is returned as a fallback.
            return xs[xs.Count - 1];
        }
        /// <summary>
        /// Mirrors a value within the 16-bit range. Example: 100 gives 65435.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double RevertScale(double scale)
        {
            return (65535 - scale);
        }
        #endregion
        /// <summary>
        /// Items left over make a last, shorter group.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<List<string>> SplitLs2Lss(List<string> ls, int splitLen)
        {
            // Example: five items with splitLen 2 give groups of 2, 2 and 1. With splitLen 0 or
            // less the count never equals it, so everything ends up in one group.
            List<string> lsTmp = new List<string>();
            List<List<string>> ret = new List<List<string>>();
            foreach (string ii in ls)
            {
                lsTmp.Add(ii);
                if (lsTmp.Count == splitLen)
                {
                    ret.Add(lsTmp);
                    lsTmp = new List<string>();
                }
            }
            if (lsTmp.Count > 0) ret.Add(lsTmp);
            return ret;
        }

        /// <summary>
        /// Cuts str into pieces of len characters. Example: "abcde" with 2 gives "ab", "cd", "e".
        /// len must be positive, or the loop never shortens str.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> Str2LsStrByLen(string str, int len)
        {
            List<string> lsTmp = new List<string>();
            // The last piece may be shorter than len.
            while (str.Length > 0)
            {
                // Math.Min keeps the last Substring inside the string when fewer than len
                // characters remain.
                lsTmp.Add(str.Substring(0, Math.Min(len, str.Length)));
                str = str.Substring(Math.Min(len, str.Length));
            }
            return lsTmp;
        }

        /// <summary>
        /// key is used as an unescaped regex and may match inside a longer name: key "a" also finds
        /// "ba=5". A missing key gives "".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStrInStrPairs(string key, string strPairs)
        {
            // The value runs up to the next ";", so "a=1;b=2;" with key "a" gives "1".
            return new Regex(key + @"=([^;]*)").Match(strPairs).Groups[1].ToString();
        }

        /// <summary>
        /// Null table or null key gives null, and Hashtable also gives null for a missing key, so
        /// callers can't tell these cases apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetObjInHtReNull(object key, Hashtable dic)
        {
            if (dic == null || key == null) return null;
            return dic[key];
        }
        /// <summary>
        /// GetFmtStrFromScaling
        /// </summary>
        /// <param name="scale">scale</param>
        /// <param name="value">value</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFmtStrFromScaling(double value, double scale)
        {
            double d = 0;
            // scale's text is parsed with GetFirstDouble, which skips a leading sign, so -2 acts
            // as 2. If nothing parses, the divisor is 10. Example: value 125 with scale 10 gives
            // "12.5".
            d = GetFirstDouble(scale + "", ref d) ? d : 10;
            return (value / d).ToString();
        }

        /// <summary>
        /// Copies the matches into a list, which also forces the regex to run over the whole string
        /// at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Match> GetMatchs(string s, Regex r)
        {
            MatchCollection mc = r.Matches(s);
            List<Match> ret = new List<Match>();
            for (int i = 0; i < mc.Count; i++)
                ret.Add(mc[i]);
            return ret;
        }

        /// <summary>
        /// Example: masks [1, 3] with strings ["a", "b"] and value 7 give "b", since 7 &amp; 3 is
        /// 3. A mask of 0 always matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStrByValue(ulong value, List<ulong> values, List<string> lsStrs, string noDefault = "")
        {
            string str = noDefault;
            // Searches from the end for the last mask that is fully contained in value. noDefault
            // is returned when nothing matches.
            for (int i = values.Count - 1; i >= 0; i--)
                if ((value & values[i]) == values[i])
                { str = lsStrs[i]; break; }
            return str;
        }

        /// <summary>
        /// Stores each piece under a fresh GUID key, so duplicates are kept. Hashtable enumeration
        /// order does not follow the split order, and pieces can only be found by scanning values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Hashtable StrSplit2HashTable(string s, string splitter)
        {
            List<string> ls = StrSplitToList(s, splitter);

            Hashtable dic = new Hashtable();
            foreach (var sss in ls)
                dic.Add(Guid.NewGuid().ToString(), sss);
            return dic;
        }
    }
}
