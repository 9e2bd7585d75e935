// Stand-in for Spring.Core.TypeConversion.TypeConversionUtils of Spring.NET (Spring.Core is not served
// by any registry): converts a value to the required type through the framework's type converters.
using System;
using System.ComponentModel;
using System.Globalization;

namespace Spring.Core.TypeConversion
{
    public static class TypeConversionUtils
    {
        /// <summary>
        /// The value itself when it already is of requiredType, else converted; throws when it
        /// cannot be converted.
        /// </summary>
        public static object ConvertValueIfNecessary(Type requiredType, object newValue, string propertyName)
        {
            if (newValue == null || requiredType.IsInstanceOfType(newValue))
                return newValue;
            TypeConverter tc = TypeDescriptor.GetConverter(requiredType);
            if (tc.CanConvertFrom(newValue.GetType()))
                return tc.ConvertFrom(null, CultureInfo.InvariantCulture, newValue);
            return Convert.ChangeType(newValue, requiredType, CultureInfo.InvariantCulture);
        }
    }
}
