/*
 * Defines the column keys read from print tables, and the small item types used by lists and page
 * layout. ListItem and EnumComboItem override ToString because list controls show items through
 * ToString. PrintItemInfo pairs text with a position on the page.
 */
using System.Drawing;

namespace VelriFen.ControllerFrame.Print
{
    /// <summary>
    /// 打印用的控件表中各列的键
    /// </summary>
    public static class ColKeyComposes
    {
        /// <summary>位序号：值的第几位</summary>
        public const string colBits2StrsIndex = "Bits2StrsIndex";
        /// <summary>该位为1时打印的文字</summary>
        public const string colTrueValue = "TrueValue";
    }
}

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    /// <summary>
    /// 下拉框的一项：data为项的内容
    /// </summary>
    public class ListItem
    {
        public object data;
        public override string ToString()
        {
            // Null data shows as an empty item instead of throwing.
            return data == null ? "" : data.ToString();
        }
    }

    /// <summary>
    /// 枚举项：值与它的说明
    /// </summary>
    public class EnumComboItem
    {
        public int EnumVal;
        public string EnumValDescribe;
        public override string ToString()
        {
            // The list shows the description, not the numeric value.
            return EnumValDescribe;
        }
    }

    /// <summary>
    /// 配置打印的一项：文字及其在页上的位置
    /// </summary>
    public class PrintItemInfo
    {
        public string text;
        public PointF pos;
    }
}
