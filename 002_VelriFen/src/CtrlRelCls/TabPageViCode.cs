/*
 * Takes a tab page's read address and visibility condition from its CtrlContent, then turns that
 * condition into one for a given address value.
 */
using VelriFen.Real_Mem_Ctrl;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 一个TabPage的显示条件：条件式中"_页名"代表页的读地址（memName中的StartAddr）的值
    /// </summary>
    public class TabPageViCode
    {
        public string memName;
        public int StartAddr;
        protected string code;
        protected string name;

        public TabPageViCode(CtrlContent cCnt, string pageName)
        {
            memName = cCnt.conReadMemCont.MemName;
            StartAddr = cCnt.conReadMemCont.Addr;
            code = cCnt.viCode;
            // The page name with an underscore in front is the token to replace; for example, page
            // Main gives _Main.
            name = '_' + pageName;
        }

        /// <summary>
        /// 读地址的值为value时的条件式
        /// </summary>
        public string GetViAddrAry(ulong value)
        {
            // Every occurrence of the token is replaced with the same text, which MemBinExp builds
            // from the condition, the token and the value.
            return code.Replace(name, new MemBinExp(code, name, value).str);
        }
    }
}
