/*
 * Formats a number as hexadecimal, binary, Base64 or decimal, and declares the delegate type for
 * Base64 formatting functions. The label view class adds nothing to the controller it extends.
 * Unknown format types fall back to decimal.
 */
using System;
using MyIvTextBoxNameSpace;

namespace VelriFen.ControllerFrame.MemBaseEx.DRDisplay.Controllers
{
    /// <summary>
    /// 以Base64显示的值由登记在"DicFormatFunc0.ByBase64"的函数格式化
    /// </summary>
    public delegate object formatFuncRouteToBase64(MemsManager mems, string value, object para);

    /// <summary>
    /// 按进制显示数值
    /// </summary>
    public static class DRFashion
    {
        public static string FormatValue(ulong value, TxtBoxDecimalType type)
        {
            switch (type)
            {
                // Hex digits are uppercase and not padded, so 255 gives "0xFF".
                case TxtBoxDecimalType.Hex: return "0x" + value.ToString("X");
                // The cast to long makes values above long.MaxValue print as 64-digit two's
                // complement.
                case TxtBoxDecimalType.Binary: return Convert.ToString((long)value, 2);
                // Encodes the 8 bytes in the machine's byte order, so every result is 12
                // characters; on a little-endian machine 1 gives "AQAAAAAAAAA=".
                case TxtBoxDecimalType.Base64: return Convert.ToBase64String(BitConverter.GetBytes(value));
                default: return value.ToString();
            }
        }
    }

    /// <summary>
    /// 标签显示控制器（提示控制器用它格式化标签文字）
    /// </summary>
    public class DRDC_LabelView : VelriFen.ControllerFrame.Controllers.ConRefObj.LabelViewCon
    {
    }
}
