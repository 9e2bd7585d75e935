/*
 * Converts values of a fixed set of types to and from text through two lookup tables keyed by
 * exact runtime type, and adds hex helpers. ToString looks up the object's GetType() in dic2str,
 * and FromString looks up the requested type in dicFromstr. Numeric arrays are joined with and
 * split on tab characters, and DateTime uses the same yyyyMMddHHmmss.fff pattern both ways. So
 * ToString output parses back through FromString for the same type. A type missing from a table
 * makes the Dictionary indexer throw KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Diagnostics;

namespace VelriFen.Globals
{
    public class StringHelper
    {
        #region 成员变量
        //for record convert to string from obj by type. 
        //assis change type to string, especially for byte[]
        protected static Dictionary<Type,Func<object,String>> dic2str = 
            new Dictionary<Type, Func<object, string>>
            {
                 { typeof(bool),o =>((bool)o).ToString()},
                 { typeof(byte),o =>((byte)o).ToString()},
                 { typeof(Int16),o =>((Int16)o).ToString()},
                 { typeof(Int32),o =>((Int32)o).ToString()},
                 { typeof(Int64),o =>((Int64)o).ToString()},
                 { typeof(UInt16),o =>((UInt16)o).ToString()},
                 { typeof(UInt32),o =>((UInt32)o).ToString()},
                 { typeof(UInt64),o =>((UInt64)o).ToString()},
                 { typeof(Single),o =>((Single)o).ToString()},
                 { typeof(Double),o =>((Double)o).ToString()},
                 {typeof(byte[]  ),ValueArr2Str<byte  >},
                 {typeof(UInt16[]),ValueArr2Str<UInt16>},
                 {typeof(UInt32[]),ValueArr2Str<UInt32>},
                 {typeof(UInt64[]),ValueArr2Str<UInt64>},
                 {typeof(Int16[] ),ValueArr2Str<Int16 >},
                 {typeof(Int32[] ),ValueArr2Str<Int32 >},
                 {typeof(Int64[] ),ValueArr2Str<Int64 >},
                 {typeof(Single[]),ValueArr2Str<Single>},
                 {typeof(Double[]),ValueArr2Str<Double>},
                 {typeof(DateTime),o => ((DateTime)o).ToString("yyyyMMddHHmmss.fff")},
                { typeof(string),o =>((string)o)}

            };

        //for record convert to obj from string by type. 
        //assis change type to object, especially for byte[]
        protected static  Dictionary<Type, Func<String, object>> dicFromstr =
            new Dictionary<Type, Func<string, object>>
            {
                
                { typeof(bool),o =>bool.Parse(o)},
                 { typeof(byte),o =>byte.Parse(o)},
                { typeof(Int16),o =>Int16.Parse(o)},
                 { typeof(Int32),o =>Int32.Parse(o)},
                 { typeof(Int64),o =>Int64.Parse(o)},
                 { typeof(UInt16),o =>UInt16.Parse(o)},
                 { typeof(UInt32),o =>UInt32.Parse(o)},
                 { typeof(UInt64),o =>UInt64.Parse(o)},
                 { typeof(Single),o =>Single.Parse(o)},
                 { typeof(Double),o =>Double.Parse(o)},
                 {typeof(byte[]  ),Str2ValueArr<byte  >},
                 {typeof(UInt16[]),Str2ValueArr<UInt16>},
                 {typeof(UInt32[]),Str2ValueArr<UInt32>},
                 {typeof(UInt64[]),Str2ValueArr<UInt64>},
                 {typeof(Int16[] ),Str2ValueArr<Int16 >},
                 {typeof(Int32[] ),Str2ValueArr<Int32 >},
                 {typeof(Int64[] ),Str2ValueArr<Int64 >},
                 {typeof(Single[]),Str2ValueArr<Single>},
                 {typeof(Double[]),Str2ValueArr<Double>},
                 {typeof(DateTime),o => DateTime.ParseExact(o,"yyyyMMddHHmmss.fff",System.Globalization.CultureInfo.InstalledUICulture)},
                { typeof(string),(string s)=>s}
            };
        #endregion
        #region 帮助方法

        #region 类型交换函数
        /// <summary>
        /// Checks only the parse table; both tables list the same types.
        /// </summary>
        public static bool ContainsType(Type t)
        {
            return dicFromstr.ContainsKey(t);
        }
        /// <summary>
        /// Joins elements with single tabs, so {1, 2, 3} gives 1, 2 and 3 separated by tabs. An
        /// empty array gives an empty string.
        /// </summary>
        protected static string ValueArr2Str<T>(object obj) where T : struct
        {

            T[] o = (T[])obj;
            if (o.Length == 0)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(o[0].ToString());
            for (int i = 1; i < o.Length; i++)
            {
                sb.Append("\t");
                sb.Append(o[i].ToString());
            }
         
            return sb.ToString();
        }

        /// <summary>
        /// Null items become empty strings, so the list keeps one entry per input, in order.
        /// </summary>
        public static List<string> ToString(IEnumerable < object > objs )
        {
            List<string> strs = new List<string>();
            foreach(object obj in objs)
            {
                if(obj ==null)
                {
                    strs.Add(string.Empty);
                    continue;
                }
                Type t = obj.GetType();
                strs.Add (dic2str[ t](obj));
            }
            return strs;
        }
        public static string ToString(object data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            else
            {
                Type t = data.GetType();
                return dic2str[t](data);
            }
        }

        /// <summary>
        /// Inverse of ValueArr2Str. The empty-string check is needed because Split would yield one
        /// empty element, which Parse rejects. Splitting "1", tab, "2", tab, "3" for Int32 gives
        /// {1, 2, 3}. An empty field between two tabs throws FormatException.
        /// </summary>
        protected static object Str2ValueArr<T>(string str) where T : struct
        {
            if (str != null && str.Length == 0)
            {
                return new T[0];
            }
            string[] strs = str.Split('\t');
            int n = strs.Length;
            T[] o = new T[n];

            try
            {
                Type t =typeof(T);
                // Dispatches on the type's full name, and the double cast through object unboxes
                // the parsed value into T. A T with no case falls to default and returns n default
                // values.
                switch (t.ToString() )
                {
                    case "System.Byte":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)Byte.Parse(strs[i]);

                        }

                        break;
                    case "System.UInt16":
                        {

                            for (int i = 0; i < n; i++)
                            {

                                o[i] = (T)(object)UInt16.Parse(strs[i]);

                            }

                        }
                        break;
                    case "System.UInt32":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)UInt32.Parse(strs[i]);

                        }

                        break;
                    case "System.UInt64":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)UInt64.Parse(strs[i]);

                        }

                        break;
                    case "System.Int16":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)Int16.Parse(strs[i]);

                        }

                        break;
                    case "System.Int32":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)Int32.Parse(strs[i]);

                        }

                        break;
                    case "System.Int64":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)Int64.Parse(strs[i]);

                        }

                        break;
                    case "System.Single":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)Single.Parse(strs[i]);

                        }

                        break;
                    case "System.Double":
                        for (int i = 0; i < n; i++)
                        {

                            o[i] = (T)(object)Double.Parse(strs[i]);

                        }

                        break;
                    default:
                        return o;
                  
                    

                }
                return o;
            }
            catch (Exception ex)
            {
               // Logs the failure to Trace, then rethrows with the original stack intact.
               Trace.TraceError(ex.ToString());
                throw;
            }
        }


        public static object FromString(Type t,string str)
        {
            
            return dicFromstr[t](str);
        }

        #endregion

        #region 十六进制文本
        /// <summary>
        /// 十六进制文本转字节，"0A1B" 或 "0A 1B" -> { 0x0A, 0x1B }
        /// </summary>
        public static byte[] HexToBytes(string hex)
        {
            // Spaces and dashes are dropped first. Length / 2 truncates, so an odd-length string
            // loses its last digit: "ABC" gives the single byte 0xAB. Any non-hex character makes
            // Convert.ToByte throw.
            hex = hex.Replace(" ", "").Replace("-", "");
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// 字节转十六进制文本，{ 0x0A, 0x1B } -> "0A1B"
        /// </summary>
        public static string ByteToString(byte[] bytes)
        {
            // BitConverter gives uppercase pairs joined by dashes, e.g. "0A-1B". Removing the
            // dashes gives the form HexToBytes reads back.
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        /// <summary>
        /// 十六进制数转十进制文本，"0000012C" -> "300"
        /// </summary>
        public static string ConvertHex(string hex)
        {
            // Up to 16 hex digits fit in UInt64; a larger value throws OverflowException.
            return Convert.ToUInt64(hex, 16).ToString();
        }
        #endregion

        #endregion
    }
}
