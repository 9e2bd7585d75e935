/*
 * Holds one shared constant, the starting version number of an address.
 */
namespace VelriFen.ControllerFrame.helpers
{
    public static class CGlobalConst
    {
        /// <summary>
        /// 地址版本（MemAddress.SortVer）的初始值
        /// </summary>
        public const int VERINITIAL = 0;
    }
}
