/*
 * Calls a method found by reflection and casts its result to T.
 */
using System;

namespace VelriFen.Globals
{
    /// <summary>
    /// 反射帮助
    /// </summary>
    public static class Funcs
    {
        /// <summary>
        /// 按名称和参数类型调用 t 的方法（静态方法直接调用，实例方法在新建的实例上调用），返回其结果
        /// </summary>
        public static T ReflectMethod<T>(Type t, string name, Type[] argsType, object[] args)
        {
            var mi = t.GetMethod(name, argsType);
            // Instance methods run on a new object from t's parameterless constructor, so they see
            // no state from existing instances.
            return (T)mi.Invoke(mi.IsStatic ? null : Activator.CreateInstance(t), args);
        }
    }
}
