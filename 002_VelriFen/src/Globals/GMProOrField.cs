/*
 * Reads a named item from an object into an out parameter. A dictionary is indexed by the name.
 * For other objects, a public or non-public instance property is tried first, then a field of the
 * same name.
 */
using System.Collections;
using System.Reflection;

namespace VelriFen.Globals
{
    public static partial class GM
    {
        /// <summary>
        /// 取obj中名为name的项：表（IDictionary）取键为name的值，其它对象取同名的属性或字段
        /// </summary>
        public static void RefGetFromProOrField<T>(object obj, string name, out T value)
        {
            IDictionary dic = obj as IDictionary;
            if (dic != null)
            {
                // A missing key gives null, which throws at the cast when T is a value type.
                value = (T)dic[name];
                return;
            }
            PropertyInfo pi = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            value = (T)(pi != null ? pi.GetValue(obj, null) : obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj));
        }
    }
}
