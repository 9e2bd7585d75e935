using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace VelriFen.Globals
{
    /// <summary>
    /// Helpers for the property grid state of obj. The property is picked by its name as a string,
    /// so renaming a property needs matching callers.
    /// The property must declare [Browsable] / [ReadOnly] itself; the change then holds for every
    /// object of its type. Without the attribute nothing is changed, since the shared default
    /// attribute of all properties would be altered.
    /// </summary>
    public class PPGridOp
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPropertyVisibility(object obj, string propertyName, bool visible)
        {
            SetAttributeFlag(obj, propertyName, typeof(BrowsableAttribute), BrowsableAttribute.Default, visible);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPropertyVisibility(object obj, string propertyName)
        {
            return ((BrowsableAttribute)TypeDescriptor.GetProperties(obj)[propertyName].Attributes[typeof(BrowsableAttribute)]).Browsable;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetPropertyReadOnly(object obj, string propertyName, bool readOnly)
        {
            SetAttributeFlag(obj, propertyName, typeof(ReadOnlyAttribute), ReadOnlyAttribute.Default, readOnly);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetPropertyReadOnly(object obj, string propertyName)
        {
            return ((ReadOnlyAttribute)TypeDescriptor.GetProperties(obj)[propertyName].Attributes[typeof(ReadOnlyAttribute)]).IsReadOnly;
        }

        // 改写属性自身特性实例中唯一的bool字段（字段名随运行库不同）
        private static void SetAttributeFlag(object obj, string propertyName, Type attrType, Attribute defaultAttr, bool value)
        {
            Attribute attr = TypeDescriptor.GetProperties(obj)[propertyName].Attributes[attrType];
            if (ReferenceEquals(attr, defaultAttr)) return;
            foreach (FieldInfo field in attrType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(bool)) field.SetValue(attr, value);
            }
        }

    }
}
