using System.Collections.Generic;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Printing;

namespace VelriFen.ControllerFrame.MemBaseEx.Print
{
    public class PrintCfgImplement : VelriFen.ControllerFrame.Printing.PrintBase
    {
        #region 构造函数
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrintCfgImplement()
        {
            ;
        }
        #endregion     
       
        public List<PrintItemInfo> printItems;
        public UICntDic printDic;        

        #region 级联列表         
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void ConstructPrintPages(System.Drawing.Printing.PrintPageEventArgs e)
        {
            if (pages == null)
                pages = new List<List<ItemPrintBase>>();
            pages.Add(string_page_str);
        }
        #endregion
    }
}
