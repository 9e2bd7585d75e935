using System;
using System.Collections.Generic;
using VelriFen.LittleDB;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using System.Drawing.Printing;

namespace VelriFen.ControllerFrame.Printing {
  ///*******************************************************
  ///MVC pattern: C deal with M1(Mems) and V1(ctrls) directly
  ///             C inter-communicate with each other to give arise to M2(M1+V1)
  ///*******************************************************
  //Desc:負責打印PCA進入點控制，目前以Label方式出力，有需要可重載為繪圖方式出力
  public class PrintBase:ControllerBase{
    //If document is null, we need to construction
    //We haven't use Mem Construct document except if current Control is empty
    //Only process which use scrollbar or numbericupdown need to construct mutiple pages
    //Some case we need treat 1 page mutiple page eg.trend curve or history record
    //We don't consider this case
    protected bool bHaveConsPages;

    protected float baseX;
    protected float baseY;
    protected float curX;
    protected float curY;
    protected LinkedListNode<Object> curPrintPage;
    protected LinkedList<Object> printPages;

    /// <summary>
    /// Resets the page cursor and drawing position before each job. printPages must already be set,
    /// since First is read unconditionally.
    /// </summary>
    public virtual void printCfg()
    { 
      //initialize Graphic process related member
      curPrintPage = printPages.First;
      curY = baseY;
      curX = baseX;

      // With no CtrlRoot, nothing is printed.
      if (ParentFlow.CtrlRoot == null)
      {
        //Control Controller Frame
      }
      else
      {
        PrintDocument printdoc = new PrintDocument();
        printdoc.PrintPage += new PrintPageEventHandler(printdoc_PrintPage);
        // Print runs synchronously and raises PrintPage once per page for as long as the handler
        // sets e.HasMorePages.
        printdoc.Print();
      }
    }
    //Print Button Call Back
    //For PrintPage and Description and Expasion, name not named as common style
    protected virtual void printdoc_PrintPage(object sender, PrintPageEventArgs e) {
      // Pages are built lazily on the first PrintPage event. Subclasses must set bHaveConsPages
      // themselves, since this class never does.
      if (!bHaveConsPages)
      {
        ConstructPrintPages(e);
        // ConstructPrintPages may set e.Cancel to abandon the job; curPrintPage is then not used.
        if (e.Cancel == true)
          return;//This PrintPage maybe null
      }

      //All Pages are the same
      PrintPage(curPrintPage.Value, e);
    }

    //Construct curPage & Go to next Page
    //First time construct BreakPageList, the following call will detech change form BreakCon(Called MemChanged Function)
    //But After construct pages, we detech change from PageCon
    protected virtual void ConstructPrintPages(PrintPageEventArgs e) {
    }
    //Just Print Current Page(or Page set)
    //Print areas Printing Style property, we can use Label or Graph to printing 
    protected virtual void PrintPage(Object page, PrintPageEventArgs e) {
    }
  }
}
