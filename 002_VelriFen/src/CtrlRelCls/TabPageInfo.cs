using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// Records a tab page, its name and text, its tab control, the index it had there and the previous page.
    /// </summary>
    public class TabPageInfo
    {
        //////////////////////////////////////////////////////////////////////////
        ////////////////////////// Member Variables /////////////////////////
        public TabControl tabCtrl;
        public int viewIndex;
        public TabPage tabPage;
        public TabPage preTabPage;
        public string name;
        public string text;

        public TabPageInfo(TabPage page, TabControl tab, int index, int pageCount)
        {
            this.tabPage = page;
            this.tabCtrl = tab;
            this.viewIndex = index;
            this.name = page.Name;
            this.text = page.Text;
        }
    }
}
