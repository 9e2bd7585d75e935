using System;
using System.Collections.Generic;
using VelriFen.LittleDB;
using VelriFen.ControllerFrame;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using System.Drawing;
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
    protected LinkedList<Object> printPages = new LinkedList<Object>();

    /// <summary>
    /// Resets the page cursor and drawing position before each job; pages built by an earlier job
    /// are printed again.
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
      // Pages are built lazily on the first PrintPage event, then printing starts at the first.
      if (!bHaveConsPages)
      {
        ConstructPrintPages(e);
        // ConstructPrintPages may set e.Cancel to abandon the job; curPrintPage is then not used.
        if (e.Cancel == true)
          return;//This PrintPage maybe null
        bHaveConsPages = true;
        curPrintPage = printPages.First;
      }

      //All Pages are the same
      PrintPage(curPrintPage.Value, e);
      //翻到下一页，还有页时继续打印
      curPrintPage = curPrintPage.Next;
      e.HasMorePages = curPrintPage != null;
    }

    //Construct curPage & Go to next Page
    //First time construct BreakPageList, the following call will detech change form BreakCon(Called MemChanged Function)
    //But After construct pages, we detech change from PageCon
    //Here: each bound Label under CtrlRoot is one line (top to bottom, then left to right); a line
    //that does not fit in the margins starts a new page. No label cancels the job
    protected virtual void ConstructPrintPages(PrintPageEventArgs e) {
      List<KeyValuePair<Point, Label>> labels = new List<KeyValuePair<Point, Label>>();
      List<ItemPrintBase> page = null;
      UpdateCtrlDic();
      CollectLabels(ParentFlow.CtrlRoot, Point.Empty, labels);
      labels.Sort((a, b) => a.Key.Y != b.Key.Y ? a.Key.Y.CompareTo(b.Key.Y) : a.Key.X.CompareTo(b.Key.X));
      baseX = e.MarginBounds.Left;
      baseY = e.MarginBounds.Top;
      curX = baseX;
      foreach (KeyValuePair<Point, Label> kv in labels) {
        float h = kv.Value.Font.GetHeight(e.Graphics);
        if (page == null || curY + h > e.MarginBounds.Bottom) {
          page = new List<ItemPrintBase>();
          printPages.AddLast(page);
          curY = baseY;
        }
        page.Add(new StringPrint(kv.Value.Font, Brushes.Black, new PointF(curX, curY), kv.Value.Text));
        curY += h;
      }
      e.Cancel = printPages.Count == 0;
    }
    //ctrl下已绑定的Label及其相对CtrlRoot的位置
    private void CollectLabels(Control ctrl, Point pos, List<KeyValuePair<Point, Label>> labels) {
      foreach (Control c in ctrl.Controls) {
        Point p = new Point(pos.X + c.Left, pos.Y + c.Top);
        if (c is Label && ctrlDics.ContainsKey(c))
          labels.Add(new KeyValuePair<Point, Label>(p, (Label)c));
        CollectLabels(c, p, labels);
      }
    }
    //Just Print Current Page(or Page set)
    //Print areas Printing Style property, we can use Label or Graph to printing 
    protected virtual void PrintPage(Object page, PrintPageEventArgs e) {
      foreach (ItemPrintBase item in (List<ItemPrintBase>)page)
        item.Print(e.Graphics);
    }
  }
}
