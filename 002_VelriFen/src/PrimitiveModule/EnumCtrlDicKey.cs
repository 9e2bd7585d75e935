/*
 * Keys under which a control table stores one group of number boxes, sliders and labels, or an
 * array of such groups.
 */
namespace VelriFen.PrimitiveModule
{
    /// <summary>
    /// 控件表中数字框、滑块与标签组的键：SUBGROUP为一组，SUBGROUPS为组的数组
    /// </summary>
    public enum EnumCtrlDicKey
    {
        SUBGROUP,
        SUBGROUPS
    }
}
