/*
 * Prints a single page built from configured text items: each PrintItemInfo in printItems becomes
 * a StringPrint drawn in the default system font, in black, at that item's position.
 * ConstructPrintPages appends this page to printPages on each call, creating the list first if
 * needed. printItems must therefore be filled before printing starts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
            if (printPages == null)
                printPages = new LinkedList<Object>();
            // string_page_str builds a fresh list on every read, so the appended page reflects
            // printItems as they are at this moment.
            printPages.AddLast(string_page_str);
        }

        /// <summary>
        /// 配置的各项（printItems）组成的一页，各项的文字印在它的位置上
        /// </summary>
        protected List<ItemPrintBase> string_page_str
        {
            get
            {
                List<ItemPrintBase> page = new List<ItemPrintBase>();
                // A null printItems throws here; an empty one gives a blank page.
                foreach (PrintItemInfo item in printItems)
                    page.Add(new StringPrint(SystemFonts.DefaultFont, Brushes.Black, item.pos, item.text));
                return page;
            }
        }
        #endregion
    }
}
