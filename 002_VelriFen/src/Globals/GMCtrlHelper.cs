/*
 * Collects static helpers that the controllers share: an assertion that throws, a process-wide
 * table of named objects, two fixed colours, value conversion and public-property reflection. The
 * table is kept as one entry of the common dictionary, under the GM type as its key. The generic
 * ConvertValue only casts what the Type form returns. ExistPro and GetPropertyValue look up the
 * same public instance property, so check with ExistPro first: GetPropertyValue on a missing
 * property throws a null reference.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;

namespace VelriFen.Globals
{
    /// <summary>
    /// 控制器用的全局帮助方法：断言，全局公共表，颜色，取值换算，反射取属性
    /// </summary>
    public static partial class GM
    {
        /// <summary>
        /// 条件不成立时抛出异常
        /// </summary>
        public static void ThrowOnFalse(bool b)
        {
            if (!b)
            {
                throw new InvalidOperationException("GM.ThrowOnFalse");
            }
        }

        /// <summary>
        /// 全局公共表（CCommonFun.GetCommonDic()中GM的一项），按名字存放各控制器共用的对象
        /// </summary>
        public static Hashtable RefCommonDic()
        {
            System.Collections.Generic.Dictionary<object, Hashtable> dic = CCommonFun.GetCommonDic();
            // The lock makes look-up-then-create one step, so two threads calling at once still
            // get the same table.
            lock (dic)
            {
                Hashtable ht;
                if (!dic.TryGetValue(typeof(GM), out ht))
                {
                    // The synchronized wrapper lets callers use the returned table without holding
                    // the dictionary lock.
                    ht = Hashtable.Synchronized(new Hashtable());
                    dic[typeof(GM)] = ht;
                }
                return ht;
            }
        }

        public static Color GetLightBlue()
        {
            return Color.LightBlue;
        }

        public static Color GetLightGreen()
        {
            return Color.LightGreen;
        }

        /// <summary>
        /// 值（常为文字）换算成T
        /// </summary>
        public static T ConvertValue<T>(object value)
        {
            return (T)ConvertValue(value, typeof(T));
        }

        /// <summary>
        /// 值换算成type（可空类型按其基础类型）；数的文字如"12.0"先换成数再换算
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            // Null, and a value already of the target type, come back unchanged; for int? the
            // check is made against int.
            if (value == null || t.IsInstanceOfType(value))
            {
                return value;
            }
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            // Example: "12.0" to int would fail a direct integer parse, so it becomes decimal 12.0
            // first and ChangeType then gives 12.
            if (t != typeof(string) && t.IsPrimitive && value is string)
            {
                value = decimal.Parse((string)value, ci);
            }
            return Convert.ChangeType(value, t, ci);
        }

        public static bool ExistPro(object obj, string name)
        {
            return obj != null && obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance) != null;
        }

        public static object GetPropertyValue(object obj, string name)
        {
            return obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance).GetValue(obj, null);
        }
    }
}
