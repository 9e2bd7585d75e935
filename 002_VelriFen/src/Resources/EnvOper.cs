/*
 * Lists the machine's ODBC data sources from the registry, and provides a combo-box item that
 * pairs a key with display text.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using VelriFen.Globals;

namespace VelriFen.Resources
{
    /// <summary>
    /// 运行环境操作
    /// </summary>
    public static class EnvOper
    {
        /// <summary>
        /// 本机的ODBC数据源(用户和系统DSN): key 为驱动名, value 为DSN名
        /// </summary>
        public static List<KeyValuePairItem<string, string>> GetODBCDsnWin7FromReg()
        {
            List<KeyValuePairItem<string, string>> dsns = new List<KeyValuePairItem<string, string>>();
            // Current-user DSNs are collected before machine-wide ones, and a name found in both
            // appears twice.
            foreach (RegistryKey root in new RegistryKey[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                // A missing key, for which OpenSubKey returns null, is skipped; using releases
                // each key that was opened.
                using (RegistryKey key = root.OpenSubKey(@"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources"))
                {
                    if (key == null) continue;
                    foreach (string name in key.GetValueNames())
                    {
                        // Each value's data is the driver name; data that is not a string gives a
                        // null key.
                        dsns.Add(new KeyValuePairItem<string, string>(key.GetValue(name) as string, name));
                    }
                }
            }
            return dsns;
        }
    }

    /// <summary>
    /// 下拉框的一项: 显示 Text, 带一个 Key
    /// </summary>
    public class KeyValueComboxItem
    {
        public string Key;
        public string Text;

        public KeyValueComboxItem(string key, string text)
        {
            Key = key;
            Text = text;
        }

        /// <summary>
        /// Combo boxes display ToString, so only Text is shown while Key stays hidden for lookup.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
