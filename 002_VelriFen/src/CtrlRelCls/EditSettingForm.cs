/*
 * Holds a paging settings window's controls as public fields created with the form, plus a static
 * reference to the open instance.
 */
using System.Windows.Forms;

namespace VelriFen.CtrlRelCls
{
    /// <summary>
    /// 分页设置窗体：筛选与翻页按钮、跳页输入框、"当前页/总页数"标签。打开的实例记在 set 中，没有时为 null
    /// </summary>
    public class EditSettingForm : Form
    {
        /// <summary>
        /// Being static, it is shared by the whole program.
        /// </summary>
        public static EditSettingForm set;
        public Button btnFilter = new Button();
        public Button btnFirstPage = new Button();
        public Button btnPrevPage = new Button();
        public Button btnNextPage = new Button();
        public Button btnLastPage = new Button();
        public Button btnGnth = new Button();
        public TextBox tbGnthPage = new TextBox();
        public Label lblCurrentGnthPageNoData = new Label();
    }
}
