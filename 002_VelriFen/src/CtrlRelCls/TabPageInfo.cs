using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// Records a tab control, a page index, the current page and the previous page.
    /// </summary>
    public class TabPageInfo
    {
        //////////////////////////////////////////////////////////////////////////
        ////////////////////////// Member Variables /////////////////////////
        public TabControl tab;
        public int index;
        public TabPage tabPage;
        public TabPage preTabPage;
    }
}
