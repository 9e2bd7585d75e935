/*
 * Moves values between Windows Forms controls and the shared memory store. Each call parses a
 * control's configuration into a CtrlContent, and from it derives memory ranges, parameter
 * expression results and display strings. Loads evaluate every parameter expression against memory
 * and push the results into labels, text boxes, tab controls, bit-bound and data-access controls.
 * Saves write the control into memory, run the write synchronisation over its ranges and queue a
 * mem-changed message on a broadcaster. Visibility comes from evaluating a control's viCode as a
 * boolean condition over memory. res must be set before display strings with boolean results are
 * built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using VelriFen.LittleDB.MemDB;
using VelriFen.Globals;
using VelriFen.CtrlRelCls;
using System.Text.RegularExpressions;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using CommonControlMem = VelriFen.ControllerFrame.MemsManager;

namespace VelriFen.Real_Mem_Ctrl {
  /// <summary>
  /// 1) For controls write their value to memory.
  /// From control object to multi-memory variables(including a middle memory variable to put control object value)
  /// 
  /// 3)与memory交互的部分旧形式 Mem->Mem
  /// 
  /// 4)与memory交互的部分新形式 Ctrl->Mem->GetCtrlPara
  /// 
  /// 5)与ListView控制交互的是一个特殊情况 无法Mem->View, View->Mem
  /// </summary>

  public class CtrlAndMemOp {
    /// <summary>
    /// Supplies the STD_STR_YES and STD_STR_NO texts and is handed to PostCalculator;
    /// GetFormattedDisplays dereferences it.
    /// </summary>
    public ResourceCulture res;
    /// <summary>
    /// Passed unchanged to PostCalculator.SelfCalculateDelegate when display strings are built.
    /// </summary>
    public bool bMem2Ctrl;
    public List<ComboBox> ddlLoadRecords;
    /// <summary>
    /// Replaced by every IsVisibleByViCode call with a non-empty viCode, so it holds the calculator
    /// of the last evaluated condition.
    /// </summary>
    public SimpleConditionCalculator booCalculator;
    /// <summary>
    /// 將from位圖寫入to位圖，to位圖大小固定，於from位圖中擷取
    /// </summary>
    /// <param name="hdcDest"> 目的的DC</param>
    /// <param name="nXDest"> 目的DC的x座標 </param>
    /// <param name="nYDest"> 目的DC的y座標</param>
    /// <param name="nWidth"> 目的DC的寬度</param>
    /// <param name="nHeight"> 目的DC的高度</param>
    /// <param name="hdcSrc"> 來源DC的hdc</param>
    /// <param name="nXSrc"> 來源DC的x座標</param>
    /// <param name="nYSrc"> 來源DC的Y座標</param>
    /// <param name="dwRop"> 複製的方式</param>
    /// <returns></returns>
    [System.Runtime.InteropServices.DllImport("gdi32.dll", EntryPoint = "BitBlt")]
    private static extern
    bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest,
    int nWidth, int nHeight, IntPtr hdcSrc,
    int nXSrc, int nYSrc, int dwRop);

    public CtrlAndMemOp() {
    }

    /// <summary>
    /// Write runs DataSync, then BinaryControlControl, then DataSync again over the same ranges, so
    /// the ranges are synchronised once more after the binary step; Read stops after the binary
    /// step; any other type string does nothing.
    /// </summary>
    public void CarryoutMmC2MM(string type, List<MemRange> ranges, CommonControlMem mems) {
      Display.WordCalculation.WordCal WcObj;
      ControlSet CsObj;

      WcObj = new Display.WordCalculation.WordCal();
      CsObj = new ControlSet();
      if (type == "Write")
      {
        WcObj.DataSync(ranges, mems);
        CsObj.BinaryControlControl(ranges, mems);
        WcObj.DataSync(ranges, mems);
      }
      if (type == "Read")
      {
        WcObj.DataSync(ranges, mems);
        CsObj.BinaryControlControl(ranges, mems);
      }
    }

    /// <summary>
    /// Each ParaExps entry has its addresses replaced by memory values, then all addresses turned
    /// into decimal numbers, then a conversion by parameter 0's PreMemContent (null when there are
    /// no parameters), and is then evaluated to a double. The result is an outer list whose first
    /// list holds one value per expression.
    /// </summary>
    public List<List<double>> GetParaExpResult(CtrlContent cCnt, CommonControlMem mems) {
      PreMemContent preCnt;
      CalculateEngine cE;
      DataConvertByPreMemCnt dataConv;
      string tmpexp;
      List<double> preParaResults;
      List<string> preParaStrs;//奇异数, 保存Exp计算结果或Address替换结果
      List<List<double>> resultValues;

      preCnt = GetFirstParaPreCnt(cCnt, mems);
      cE = new CalculateEngine(BoolCalFun, mems);
      dataConv = new DataConvertByPreMemCnt(mems);

      List<string> paraExp = cCnt.ctrlCfg.ParaExps;
      preParaResults = new List<double>();
      preParaStrs = new List<string>();
      resultValues = new List<List<double>>();
      for (int i = 0; i < paraExp.Count; i++)
      {
        tmpexp = cE.ReplaceAddressToMemValue(paraExp[i]);
        tmpexp = cE.CvtAllAddintoDecNum(tmpexp);
        tmpexp = dataConv.convertByPreMemCnt(preCnt, tmpexp);
        preParaStrs.Add(tmpexp);

        // When PsBc is set and PreCalculator's delegate reports true for the strings gathered so
        // far, -1 stands in for this expression and evaluation is skipped.
        if (cCnt.ctrlCfg.PsBc != null)
        {
          PreCalculator preCal = new PreCalculator(mems);
          if (preCal.SelfCalculateDelegate(ref preParaStrs) == true)
          {
            preParaResults.Add(-1);
            // Adds the shared list early, once; with the final Add the outer list then has two
            // entries that are the same list object, so index 1 exists only in this case.
            if (resultValues.Count == 0)//Just the first Column;
              resultValues.Add(preParaResults);
            continue;
          }
        }//end of if (cCnt.ctrlCfg.PsBc != null)

        preParaResults.Add(cE.CarryoutDecCalExp(preParaStrs[i]));
      }
      resultValues.Add(preParaResults);
      return resultValues;
    }

    /// <summary>
    /// Builds one display string per ParaExps entry: a bool result becomes the Yes or No resource
    /// text, and any other result's text is used as a composite format with the expression's
    /// numeric value as {0}, e.g. text "{0:F1}" and value 2.5 give "2.5".
    /// </summary>
    public List<string> GetFormattedDisplays(CtrlContent cCnt, CommonControlMem mems) {
      PreMemContent preCnt;
      DisplayString ds;
      CalculateEngine cE;
      DataConvertByPreMemCnt dataConv;
      string tmpStr;
      List<string> displayStrs = new List<string>();
      List<double> preParaResult;
      List<string> postParaExps;

      preCnt = GetFirstParaPreCnt(cCnt, mems);
      ds = new DisplayString();
      cE = new CalculateEngine(BoolCalFun, mems);
      dataConv = new DataConvertByPreMemCnt(mems);

      List<string> paraExp = cCnt.ctrlCfg.ParaExps;
      // GetParaExpResult is run twice: once for the numbers, once for the strings PostCalculator
      // may rewrite through its ref argument.
      preParaResult = GetParaExpResult(cCnt, mems)[0];
      postParaExps = GetParaExpResult(cCnt, mems)[0].ConvertAll<string>(p => p.ToString());
      for (int i = 0; i < paraExp.Count; i++) {
        //When for Picture Box combination, if First indicated postCalIndicator = 0
        if (cCnt.ctrlCfg.PsBc != null) {
          PostCalculator postCal = new PostCalculator(mems);
          // When PostCalculator reports true, the entry at i after the call is the display text
          // and normal evaluation is skipped.
          if (postCal.SelfCalculateDelegate(ref postParaExps, res, bMem2Ctrl) == true) {
            displayStrs.Add(postParaExps[i]);
            continue;
          }
        }//end of if (cCnt.ctrlCfg.PsBc != null)

        //Result is bool return "Yes" or "No"
        object tmpBoolResult = cE.CarryoutObjCalExp(paraExp[i]);

        if (tmpBoolResult is bool){
          tmpStr = (bool)tmpBoolResult == true ? res.GetString("STD_STR_YES"):res.GetString("STD_STR_NO");
        }
        else tmpStr = string.Format(tmpBoolResult.ToString(), preParaResult[i]);
        displayStrs.Add(tmpStr);
      }
      return displayStrs;
    }

    /// <summary>
    /// Match evaluator: counts the '#' characters in the matched text and puts that count in place
    /// of each 'A', e.g. "A##" becomes "2##" and "A#A" becomes "1#1".
    /// </summary>
    protected string editMath(Match m) {
      string name = m.Value;
      int num_after = 0;
      foreach (char c in name) {
        if (c == '#') num_after++;
      }
      return m.Value.Replace("A", num_after.ToString());
    }

    /// <summary>
    /// Builds a new CtrlContent from the control's configuration on every call; nothing is cached
    /// here.
    /// </summary>
    public CtrlContent GetCtrlCntObj(Control ctrl, CommonControlMem mems) {
      return new CtrlContent(new CtrlCfgInfoCls(ctrl), mems);
    }

    /// <summary>
    /// Returns content for parameter 0, or null when the control has no parameters;
    /// GetParaExpResult passes that null on to convertByPreMemCnt.
    /// </summary>
    public PreMemContent GetFirstParaPreCnt(CtrlContent cCnt, CommonControlMem mems) {
      PreMemContent preCnt = null;

      if (cCnt.paraConts.Count > 0){
        preCnt = new PreMemContent(cCnt, 0, mems);
      }
      return preCnt;
    }

    public PreMemContent GetFirstPara(Control ctrl, CommonControlMem mems) {
      CtrlContent cCnt;

      cCnt = GetCtrlCntObj(ctrl, mems);
      return GetFirstParaPreCnt(ctrl, mems);
    }

    public PreMemContent GetFirstParaPreCnt(Control ctrl, CommonControlMem mems) {
      return GetFirstParaPreCnt(GetCtrlCntObj(ctrl, mems), mems);
    }

    public List<MemRange> ConsMmRange(string mmName, int addrStart, int addrEnd) {
      List<MemRange> ranges = new List<MemRange>();
      ranges.Add(new MemRange(mmName, addrStart, addrEnd));
      return ranges;
    }

    /// <summary>
    /// Ranges are single addresses except the list range, in this order: the write address
    /// (writable controls only), each parameter's address, then the list memory range. E.g.
    /// LstMemName "M~N" with start 10 and end 20 adds M 10..19; a single name adds only address 10.
    /// </summary>
    public List<MemRange> ConsMmRangeFromCtrl(Control ctrl, CommonControlMem mems) {
      CtrlContent cCnt;
      List<MemRange> ranges = new List<MemRange>();
      // MessageList controls bind no ranges, so callers get an empty list.
      if (ctrl is MessageList) 
        return ranges;

      cCnt = GetCtrlCntObj(ctrl, mems);
      
      //is Read Only
      if (!cCnt.IsReadOnly()) {
        // The write address takes parameter 0's memory name, so a writable control needs at least
        // one parameter.
        MemRange range = new MemRange(cCnt.paraConts[0].MemName, cCnt.conWriteMemCont.Addr, cCnt.conWriteMemCont.Addr);
        ranges.Add(range);
      }
      for (int i = 0; i < cCnt.paraConts.Count; i++){
        MemRange range = new MemRange(cCnt.paraConts[i].MemName, cCnt.paraConts[i].Addr, cCnt.paraConts[i].Addr);
        ranges.Add(range);
      }

      //Controller Cfg Changed
      if (cCnt.ctrlCfg.LstMemName != "") {
        // RemoveEmptyEntries drops empty parts, so "M~" counts as a single name and gives a
        // one-address range.
        string[] spl = cCnt.ctrlCfg.LstMemName.Split(new String[] { "~" }, StringSplitOptions.RemoveEmptyEntries);
        if (spl.Length == 1) {
          MemRange range = new MemRange(spl[0], cCnt.ctrlCfg.LstMemIdxStart, cCnt.ctrlCfg.LstMemIdxStart);
          ranges.Add(range);
        } else {
          MemRange range = new MemRange(spl[0], cCnt.ctrlCfg.LstMemIdxStart, cCnt.ctrlCfg.LstMemIdxEnd - 1);
          ranges.Add(range);
        }
      }
      return ranges;
    }

    //try do the change from memory to control(view)
    public void TryLoadAllViewStyleControlDataEach(Control ctrl, CommonControlMem mems) {
      List<List<double>> mulParaResults;
      List<string> strings;
      List<MemRange> ranges;
      List<MemRange> msgRanges;
      CMsg msg;
      Hashtable ctrlDic;
      IMsgBroadCastor msgBc;

      // Evaluation happens before any control is touched; each type test below is separate, so a
      // control that matches more than one is updated by each.
      mulParaResults = GetParaExpResult(GetCtrlCntObj(ctrl, mems), mems);
      strings = GetFormattedDisplays(GetCtrlCntObj(ctrl, mems), mems);
      ranges = ConsMmRangeFromCtrl(ctrl, mems);
      msgRanges = new List<MemRange>();
      // The message's second range list holds only the first range, the write address for writable
      // controls; ranges must not be empty.
      msgRanges.Add(ranges[0]);

      if (ctrl is Label)
      {
        // Labels are set through Invoke, which runs the delegate on the control's UI thread and
        // needs its handle created; TextBox and TabControl are set directly on the calling thread.
        ctrl.Invoke(new MethodInvoker(delegate { ctrl.Text = strings[0];}));
      }
      if (ctrl is MemBinBase)
      {
        ((MemBinBase)ctrl).ApplyMemResult(mulParaResults);
      }
      if (ctrl is ICtrlDataAccess)
      {
        ((ICtrlDataAccess)ctrl).LoadData(mems, this, mulParaResults);
      }
      if (ctrl is TextBox)
      {
        ctrl.Text = strings[0];
      }
      if (ctrl is TabControl) {
        ctrl.Text = strings[0];
      }
      // The message is only queued on the nearest broadcasting parent; broadcasting is left to the
      // caller.
      ctrlDic = InfoDics.GetCtrlConfigDic(ctrl, null);
      msg = MsgGenerator.Instance().GenMemChangedMsg(ctrl, this, true, ranges, msgRanges, ctrlDic);
      msgBc = ParentBroadCastor(ctrl);
      msgBc.AddMsg(msg);
    }

    /// <summary>
    /// Fills a Label with a comma-separated list built from the second result list: five tags give
    /// five wrapped values, any other count gives 4096 values and needs at least two tags. No
    /// message is queued here.
    /// </summary>
    public void TryLoadInterationCtrlDataEach(Control ctrl, CommonControlMem mems) {
      List<List<double>> mulParaResults;
      List<MemRange> ranges;
      List<MemRange> msgRanges;
      CMsg msg;
      Hashtable ctrlDic;
      IMsgBroadCastor msgBc;

      mulParaResults = GetParaExpResult(GetCtrlCntObj(ctrl, mems), mems);
      ranges = ConsMmRangeFromCtrl(ctrl, mems);
      msgRanges = new List<MemRange>();
      msgRanges.Add(ranges[0]);
      List<string> node = new List<string>();
      List<string> tag = new List<string>();
      if (ctrl is Label)
      {
        node.Clear();
        foreach (string s in mulParaResults[0].ConvertAll<string>(p => p.ToString())) node.Add(s);
        // A second list exists only when a PsBc pre-calculation succeeded, and it is then the same
        // list as the first; tags are double text parsed back with Convert.ToInt32, which throws
        // on fractional values.
        foreach (string s in mulParaResults[1].ConvertAll<string>(p => p.ToString())) tag.Add(s);
        string serchnode = string.Empty;
        int nodeRe;
        if (tag.Count == 5)
        {
          for (int i = 0; i < tag.Count; i++)
          {
            // Each tag is shifted by 12·i and reduced modulo 12, with 0 shown as 12; e.g. tags
            // 0,5,12,13,24 give "12,5,12,1,12".
            Math.DivRem(i * 12 + Convert.ToInt32(tag[i]), 12, out nodeRe);
            serchnode += (nodeRe == 0) ? 12.ToString() : nodeRe.ToString();
            if (i != tag.Count - 1) serchnode += ",";
          }
          ctrl.Text = serchnode;
        }
        else
        {
          for (int i = 0; i < 4096; i++)
          {
            // For i from 0 to 4095 the entry is |4096·tag1 + i − tag0|, written as 4096 when
            // larger; e.g. tag0 = 10 and tag1 = 0 give 10,9,…,0,1,2,….
            nodeRe = Math.Abs(4096 * Convert.ToInt32(tag[1]) + i - Convert.ToInt32(tag[0]));
            if (Convert.ToInt32(tag[0]) < 0)
            {
              if (nodeRe <= 4096) serchnode += nodeRe.ToString();
              else serchnode += "4096";
            }
            else
            {
              if (nodeRe <= 4096) serchnode += nodeRe.ToString();
              else serchnode += "4096";
            }
            if (i != 4095) serchnode += ",";
          }
          ctrl.Text = serchnode;
        }
      }
    }

    /// <summary>
    /// Ranges are taken before the control is saved into memory, then the write synchronisation
    /// runs over them and a message listing them twice is queued on the nearest broadcasting
    /// parent.
    /// </summary>
    public void TrySaveCtrlDataToMemEach(Control ctrl, CommonControlMem mems) {
      List<MemRange> ranges;
      CMsg msg;
      Hashtable ctrlDic;
      IMsgBroadCastor msgBc;

      ranges = ConsMmRangeFromCtrl(ctrl, mems);
      GetCtrlCntObj(ctrl, mems).SaveCtrlToMem(mems);
      CarryoutMmC2MM("Write", ranges, mems);

      ctrlDic = InfoDics.GetCtrlConfigDic(ctrl, null);
      msg = MsgGenerator.Instance().GenMemChangedMsg(ctrl, this, true, ranges, ranges, ctrlDic);
      msgBc = ParentBroadCastor(ctrl);
      msgBc.AddMsg(msg);
    }

    /// <summary>
    /// Reloads the control if its read address, write address or any parameter address falls inside
    /// the given ranges; the first hit returns, so one call reloads at most once.
    /// </summary>
    public void TryRefreshDataRelateByMems(Control ctrl, List<MemRange> ranges, CommonControlMem mems) {
      CtrlContent cCnt;

      cCnt = GetCtrlCntObj(ctrl, mems);
      if (PreCntRelateToMemRanges(cCnt.conReadMemCont, ranges)) {
        TryLoadAllViewStyleControlDataEach(ctrl, mems);
        return;
      }
      if (PreCntRelateToMemRanges(cCnt.conWriteMemCont, ranges)) {
        TryLoadAllViewStyleControlDataEach(ctrl, mems);
        return;
      }
      for (int i = 0; i < cCnt.paraConts.Count; i++) {
        if (PreCntRelateToMemRanges(cCnt.paraConts[i], ranges)) {
          TryLoadAllViewStyleControlDataEach(ctrl, mems);
          return;
        }
      }
    }

    public bool PreCntRelateToMemRanges(PreMemContent preCnt, List<MemRange> ranges) {
      // Null content counts as unrelated to any range.
      if (preCnt == null) return false;
      return addrInMemRanges(preCnt.MemName, preCnt.Addr, ranges);
    }

    /// <summary>
    /// Matches on memory name alone, ignoring addresses.
    /// </summary>
    public bool memInMemRanges(string memName, List<MemRange> ranges) {
      foreach (MemRange range in ranges) {
        if (range.MemName == memName)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Delegates the test to MemRange.Contains per range and stops at the first hit.
    /// </summary>
    public bool addrInMemRanges(string memName, int addr, List<MemRange> ranges) {
      foreach (MemRange range in ranges) {
        if (range.Contains(memName, addr)) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Condition callback handed to CalculateEngine; it returns true for every expression.
    /// </summary>
    protected bool BoolCalFun(string exp, object para) {
      return true;
    }

    /// <summary>
    /// 控件在原处按显示条件显示或隐藏，条件再成立时又显示
    /// </summary>
    public void ShowControlEachControledByMem(Control ctrl, CommonControlMem mems) {
      // Shows or hides the control in place; an empty viCode resolves to visible.
      string viCode = GetViCode(ctrl, mems);
      ctrl.Visible = IsVisibleByViCode(viCode, false, mems);
    }

    /// <summary>
    /// 控件可在Panel、GroupBox或TabPage里：内存变化消息交给最近的是广播者的上级（窗体）
    /// </summary>
    protected IMsgBroadCastor ParentBroadCastor(Control ctrl) {
      // Climbs parents until one implements IMsgBroadCastor; returns null when no ancestor does.
      Control parent = ctrl.Parent;
      while (parent != null && !(parent is IMsgBroadCastor)) {
        parent = parent.Parent;
      }
      return parent as IMsgBroadCastor;
    }

    public void ShowControlRefreshedByMem(Control ctrl, List<MemRange> ranges, CommonControlMem mems) {
      // Data is reloaded before visibility is applied.
      TryLoadAllViewStyleControlDataEach(ctrl, mems);
      ShowControlEachControledByMem(ctrl, mems);
    }

    //this control self visibility handling code
    public string GetViCode(Control ctrl, CommonControlMem mems) {
      CtrlContent cCnt;
      string viCode;
      IMemUnit unit;

      // When viCode contains '_' plus the control's own name, that token is replaced by
      // MemBinExp's text, built from the dictionary's viCode, the token and the value of the unit
      // at the read address; other viCodes are returned as they are.
      cCnt = GetCtrlCntObj(ctrl, mems);
      viCode = cCnt.viCode;

      //other control dependency vi codes take from infomation dictionary
      if (viCode.Contains('_' + ctrl.Name)) {
        PreCalculator preCal;
        CalculateEngine cE;

        unit = mems.SearchMemUnit(cCnt.conReadMemCont.MemName, cCnt.conReadMemCont.Addr);
        cE = new CalculateEngine(BoolCalFun, mems);
        preCal = new PreCalculator(mems);
        if (preCal.bMemDb) {
          unit = mems.SearchMemUnit(cCnt.conReadMemCont.MemName, cCnt.conReadMemCont.Addr);
        } else {
          cE.CarryoutDecCalExp(cCnt.conReadMemCont.Addr.ToString());
        }
        Hashtable ctrlDicTmp = InfoDics.GetCtrlConfigDic(ctrl, null);
        // The control dictionary needs a viCode entry, or ToString on the missing value throws
        // NullReferenceException.
        MemBinExp mbe = new MemBinExp(ctrlDicTmp["viCode"].ToString(), '_' + ctrl.Name, unit.Value);
        viCode = viCode.Replace('_' + ctrl.Name, mbe.str);
      }
      return viCode;
    }

    public bool IsVisibleByViCode(string viCode, bool replaceBool, CommonControlMem mems)
    {
      BoolExpression BoolExp;

      // A non-empty viCode is parsed into a BoolExpression bound to mems, simplified, has its
      // parameters replaced and is evaluated with argument 1; the result is cast to bool. An empty
      // viCode gives the opposite of replaceBool.
      if (viCode != "")
      {
        //Construct Boolean Calculator
        BoolExp = new BoolExpression(viCode);
        BoolExp.SetMemConForBoolCal(mems);
        booCalculator = new SimpleConditionCalculator(BoolExp.simplifiedConditionStr);
        booCalculator.SetDelegate(BoolExp.SimpleConditionFun);
        booCalculator.ScriptParaReplacing();

        return (bool)booCalculator.SimpleConditionCalculateDelegate(1);
      }
      if (replaceBool)
      {
        return false;
      } else {
        return true;
      }
    }

    public bool IsVisibleByMem(Control ctrl, CommonControlMem mems) {
      return IsVisibleByViCode(GetCtrlCntObj(ctrl, mems).viCode, false, mems);
    }

    public void ShowTabCtrlRefresh(TabCtrlVisibleManager tabMan, CommonControlMem mems) {
      IMemUnit memUnit;

      // For each page, the unit at the page's viCode memory and start address is read, its value
      // turned into a viCode by GetViAddrAry, and the page shown or hidden by that condition.
      while (tabMan.NextPage()) {
        memUnit = mems.SearchMemUnit(tabMan.curViCode.memName, tabMan.curViCode.StartAddr);
        if (IsVisibleByViCode(tabMan.curViCode.GetViAddrAry(memUnit.Value), false, mems)) {
          tabMan.ShowControl();
        } else {
          tabMan.HideControl();
        }
      }
    }

    public void GeneralSecondsView(Label lbl, HScrollBar sbar) {
      // The label text must parse as a TimeSpan; one or two colon-separated parts set Maximum to
      // 59, three parts set 24·60−1 = 1439, and Seconds must then lie within the bar's range or
      // the Value setter throws ArgumentOutOfRangeException.
      string[] propStrAry = lbl.Text.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
      Tm2Scrollbar t2s = new Tm2Scrollbar(TimeSpan.Parse(lbl.Text));
      if (propStrAry.Length == 1) {
        sbar.Maximum = 59;
      } else if (propStrAry.Length == 2) {
        sbar.Maximum = 59;
      } else if (propStrAry.Length == 3) {
        sbar.Maximum = 24 * 60 - 1;
      }
      sbar.Value = t2s.Seconds;
    }

    /// <summary>
    /// 截取或抓取Control的外觀
    /// </summary>
    /// <param name="ctrl">要擷取外觀的控制項</param>
    /// <returns>回傳位圖檔</returns>
    public Image CaptureContrlAppearance(Control ctrl) {
      // Copies the control's on-screen pixels into a new Bitmap of the control's size by BitBlt
      // between the two device contexts; both HDCs are released before the image is returned.
      Graphics srcGraphics = ctrl.CreateGraphics();//建立圖形物件
      Image image = new Bitmap(ctrl.Width, ctrl.Height, srcGraphics);
      //建立image物件，大小為欲擷取範圍的長寬，根據srcGraphics物件
      Graphics memGraphics = Graphics.FromImage(image);
      //以image做為源圖
      IntPtr dc1 = srcGraphics.GetHdc();
      //取得源圖的Device Context(DC)
      IntPtr dc2 = memGraphics.GetHdc();
      //取得目的圖的DC
      BitBlt(dc2, ctrl.ClientRectangle.Left, ctrl.ClientRectangle.Top,
      ctrl.Width, ctrl.Height, dc1, 0, 0, 13369376);
      //複製DC，大小為欲擷取範圍的寬長，dc1座標(0，0)，位置複製dc2的(ctrl.ClientRectangle.Left，ctrl.ClientRectangle.Top)
      srcGraphics.ReleaseHdc(dc1);
      memGraphics.ReleaseHdc(dc2);
      //不再使用，釋出物件
      return image;
    }

    public TabPage GetCurTabPage(TabControl tab) {
      // Needs a selected page: SelectedIndex -1 makes the indexer throw
      // ArgumentOutOfRangeException.
      return tab.TabPages[tab.SelectedIndex];
    }

    /// <summary>
    /// Walks from ctrl itself up through its parents and keeps each TabPage on the way with its
    /// TabControl. AddFirst leaves the outermost TabControl first, and list stays null if the
    /// chain holds no TabPage.
    /// </summary>
    public void GetVisableTabPage(ref LinkedList<KeyValuePair<TabControl, TabPage>> list, Control ctrl) {
      if (ctrl is TabPage && ctrl.Parent is TabControl) {
        if (list == null) {
          list = new LinkedList<KeyValuePair<TabControl, TabPage>>();
        }
        list.AddFirst(new KeyValuePair<TabControl, TabPage>((TabControl)ctrl.Parent, (TabPage)ctrl));
      }
      if (ctrl.Parent != null) {
        GetVisableTabPage(ref list, ctrl.Parent);
      }
    }

    /// <summary>
    /// Selects each enclosing tab page from the outermost TabControl inward, so every page on the
    /// control's parent chain becomes the shown one.
    /// </summary>
    public void VisiableTabPage(Control ctrl) {
      LinkedList<KeyValuePair<TabControl, TabPage>> list = null;
      GetVisableTabPage(ref list, ctrl);
      if (list != null) {
        foreach (KeyValuePair<TabControl, TabPage> kvp in list) {
          kvp.Key.SelectedTab = kvp.Value;
        }
      }
    }

    public void SaveCtrl_BroMsg_MmChTrigger(Control ctrlChanged, CommonControlMem Mems, IMsgBroadCastor msgBroadcastor, bool bTriggerA = false, bool bBroadCast = true) {
      CMsg msg;
      Hashtable ctrlDic;

      // Same save path as TrySaveCtrlDataToMemEach, but the message is queued on the broadcaster
      // passed in rather than on the nearest parent.
      List<MemRange> ranges = ConsMmRangeFromCtrl(ctrlChanged, Mems);
      GetCtrlCntObj(ctrlChanged, Mems).SaveCtrlToMem(Mems);
      CarryoutMmC2MM("Write", ranges, Mems);

      ctrlDic = InfoDics.GetCtrlConfigDic(ctrlChanged, null);
      msg = MsgGenerator.Instance().GenMemChangedMsg(ctrlChanged, this, true, ranges, ranges, ctrlDic);
      msgBroadcastor.AddMsg(msg);
    }

    public void SendMemChangeMsg(Control ctrlChanged, CommonControlMem Mems, IMsgBroadCastor msgBroadcastor, bool bTriggerA = false) {
      CMsg msg;
      Hashtable ctrlDic;
    
      // Queues a message only, with no memory write: ranges come from the control's configuration
      // and the JumpParentNameEqual generator is given no control dictionary.
      List<MemRange> ranges = ConsMmRangeFromCtrl(ctrlChanged, Mems);
      msg = MsgGenerator.Instance().GenMemChangedMsgJumpParentNameEqual(ctrlChanged, this, true, ranges, ranges, null);
      msgBroadcastor.AddMsg(msg);
    }

    //For Rtc Time need 4 registers, has no individual controller
    public void SendMemChangeMsg(List<MemRange> ranges, IMsgBroadCastor msgBroadcastor, List<Control> keepCtrls = null) {
      CMsg msg;
      Hashtable ctrlDic;
      //need to be a main controls not subcontrols

      ctrlDic = new Hashtable();
      // The dictionary carries the first range's memory name as NAMEINFORM, so ranges needs at
      // least one entry; keepCtrls falls back to an empty list.
      ctrlDic["NAMEINFORM"] = ranges[0].MemName;
      msg = MsgGenerator.Instance().GenMemChangedMsg(msgBroadcastor, this, true, ranges, keepCtrls ?? new List<Control>(), ranges, ctrlDic);
      msgBroadcastor.AddMsg(msg);
    }
  }
}
