/*
 * Shared base of the controllers that bind WinForms controls to memory addresses. AddUIEle
 * registers each control's Hashtable (keys such as "memAddress", "instanceName" and "UIRef.id") in
 * mems.dicUIRef and in the uiElePsr lookup, and keeps the last one added as the single-control
 * pair control/htBusiVars. Value changes go out as MemChangedMsg through the main form or through
 * a given pipe. The DependFlag variants send only when the address SortVer matches
 * VerMachineDefault or VerMachineHasSelf and its DataTransfer status is set. The load paths set
 * bLoading around value assignments so the change events they raise are not written back, and
 * ctrlDics must be filled by UpdateCtrlDic before the per-control methods run.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AppCommonClassLibrary.AppCommonClass;

using VelriFen.Globals;
using VelriFen.CtrlRelCls;
using VelriFen.WorkFlow;

using VelriFen.ControllerFrame.UIValidate;
using VelriFen.ControllerFrame.MemUIRefEx;
using VelriFen.ControllerFrame.WorkEnvironment;

namespace VelriFen.ControllerFrame
{
    public class ControllerBase
    {
        #region MemsManager
        /// <summary>
        /// Table of every bound control, filled by UpdateCtrlDic, and not only this controller's.
        /// IsBoundToMe filters it by controller id, and it stays null until UpdateCtrlDic runs.
        /// </summary>
        protected Dictionary<object, System.Collections.Hashtable> ctrlDics;
        public bool bInitialed;
        protected IMsgBroadCastor msgToOtherController;
        protected string id;
        protected UICntEleParser uiElePsr;
        protected MemsManager mems;
        public CWorkEnvironment env;
        /// <summary>
        /// True while code rather than the user changes control values. Handlers in subclasses
        /// return early while it is set, and the loaders save and restore the previous value so
        /// calls can nest.
        /// </summary>
        protected bool bLoading;
        /// <summary>
        /// Subclasses that override this replace the DicSortVerChanged routing, so they must call
        /// SortVerChangeMsg or SortVerChangeMsgBody themselves if they need it.
        /// </summary>
        public virtual void MsgHandlerBody(CMsg msg)
        {
            // 基类只处理地址版本变化消息
            if (CMsg.enumType.DicSortVerChanged.Equals(msg.type))
            {
                SortVerChangeMsg(msg);
            }
        }
        /// <summary>
        /// Log resolves through mems "MainForm" and then "Log", so Mems must be assigned before
        /// Initial runs.
        /// </summary>
        public virtual void Initial()
        {
            Log.InitialEnvironment();
        }
        public virtual void AddUIEle(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            // 按地址登记控件表，SendMemChangeMsg(MemAddress)由地址找到它
            mems.dicUIRef[ctrl] = ctrlDic;
            // Each call overwrites control and htBusiVars, so the single-control methods always
            // work on the control added last.
            control = ctrl as Control;
            htBusiVars = ctrlDic;
            // 控件传递的值（ValueT）取所绑定寄存器在内存里的值，例如寄存器定义文件装入的值
            MemAddress ma = ctrlDic["memAddress"] as MemAddress;
            // ValueT is filled from ma.addrValue.u64, converted by the entry's Format, only when
            // mems.GetAlignmentOrBitLenValue(ma) returns true.
            if (ma != null && mems.GetAlignmentOrBitLenValue(ma))
            {
                ma.ValueT.Value = ma.Enty.Format.GetDataValue(ma.addrValue.u64);
            }
            if (ctrlDic.ContainsKey("UIRef.id"))
            {
                uiElePsr.AddUIEle((string)ctrlDic["UIRef.id"], null, ctrl);
            }
            string group;
            if (ctrlDic.ContainsKey("instanceName"))
            {
                // The instance name is registered twice: once as member objID of group "UIRef.",
                // and once split at its last dot.
                string objID = (string)ctrlDic["instanceName"];
                {
                    group = "UIRef.";
                    uiElePsr.AddUIEle(group, objID, ctrl);
                }
                // Empty or one-character names stop after the "UIRef." registration.
                if (objID.Length <= 1)
                {
                    return;
                }
                // For example, "Axis.Speed" gives group "Axis" and member "Speed". A name with no
                // dot, such as "Speed" (index -1), becomes "null.Speed", giving group "null". A
                // leading dot, as in ".x" (index 0), becomes "null..x", giving group "null." and
                // member "x".
                int index = objID.LastIndexOf('.');
                if (index <= 0)
                {
                    objID = "null." + objID;
                    index = objID.LastIndexOf('.');
                }
                group = objID.Substring(0, index);
                string member = objID.Substring(index + 1, objID.Length - index - 1);
                uiElePsr[group][member] = ctrl;
            }
        }
        public virtual void InvokeAfterProcessOnMainForm(afterProcess processor, object para, object retPara)
        {
            uiElePsr.InvokeAfterProcessOnMainForm(processor, para, retPara);
        }
        public virtual void InvokeWaitCallBackOnMainForm(WaitCallback callback, object para)
        {
            uiElePsr.InvokeWaitCallBackOnMainForm(callback, para);
        }
        /// <summary>
        /// Unregisters the control first and then each child, recursing depth-first through the
        /// whole tree.
        /// </summary>
        public virtual void RemoveControl(Control ctrl)
        {
            RemoveUIEle(ctrl);
            foreach (Control c in ctrl.Controls)
            {
                RemoveControl(c);
            }
        }
        /// <summary>
        /// Undoes AddUIEle under the same keys: the "UIRef." entry is removed under the key
        /// "UIRef." plus the name, and the split group/member entry is removed the same way it was
        /// added. Controls not in ctrlDics are ignored.
        /// </summary>
        public virtual void RemoveUIEle(object ctrl)
        {
            if (!ctrlDics.ContainsKey(ctrl))
            {
                return;
            }
            System.Collections.Hashtable ctrlDic = ctrlDics[ctrl];
            mems.dicUIRef.Remove(ctrl);
            if (ctrlDic.ContainsKey("UIRef.id"))
            {
                uiElePsr.RemoveUIEle((string)ctrlDic["UIRef.id"]);
            }
            string group;
            if (ctrlDic.ContainsKey("instanceName"))
            {
                string objID = (string)ctrlDic["instanceName"];
                {
                    group = "UIRef.";
                    uiElePsr.RemoveUIEle(group + objID);
                }

                if (objID.Length <= 1)
                {
                    return;
                }
                int index = objID.LastIndexOf('.');
                if (index <= 0)
                {
                    objID = "null." + objID;
                    index = objID.LastIndexOf('.');
                }
                group = objID.Substring(0, index);
                string member = objID.Substring(index + 1, objID.Length - index - 1);
                uiElePsr[group].RemoveUIEle( member);
            }
        }
        public IMsgBroadCastor MsgToOtherController
        {
            get { return msgToOtherController; }
            set { msgToOtherController = value; }
        }
        // 向别的控制器广播一个消息
        protected void BroadMsgToOtherControllers(CMsg msg)
        {
            if (msgToOtherController != null)
            {
                CMsg msgT = msg.Copy();
                msgT.to = null;
                msgToOtherController.BroadcastMsg(msgT);
            }
        }
        public virtual CusStrResourceCulture StrRes
        {
            get
            {
                return (CusStrResourceCulture)mems.GetMem("StrRes");
            }
            set
            {
                mems.SetMem("StrRes", value);
            }
        }
        public string ID
        {
            get { return id; }
            set { id = value; }
        }
        public UICntEleParser UIElePsr
        {
            get { return uiElePsr; }
            set { uiElePsr = value; }
        }
        public virtual MemsManager Mems
        {
            get { return mems; }
            set { mems = value; }
        }
        public SimpleCfgFile AppCfg
        {
            get { return (SimpleCfgFile)mems.GetMem("AppCfg"); }
        }
        /// <summary>
        /// Log and UIValidateMan are looked up on each access through the "MainForm" member of
        /// mems, so both need that member to exist.
        /// </summary>
        public LogFileWraper Log
        {
            get{return (LogFileWraper)mems.GetMem("MainForm").GetMem("Log");}
        }
        public ValidateProcessMan UIValidateMan
        {
            get
            {
                return (ValidateProcessMan)mems.GetMem("MainForm").GetMem("uiValidateMan");
            }
        }
        public virtual ControllerBase GeneralRefCon
        {
            get{ return (ControllerBase)mems.GetMem("MainForm.GeneralRefCon"); }
            set{ mems.SetMem("MainForm.GeneralRefCon", value);}
        }
        #endregion
        #region single control
        /// <summary>
        /// 单控件的控制器：control是所绑定的控件（最后一次AddUIEle的），htBusiVars是它的控件表，
        /// note是最近记下的消息附注
        /// </summary>
        protected Control control;
        protected System.Collections.Hashtable htBusiVars;
        protected ThreadSafeNote note;
        /// <summary>
        /// 收到无关的消息时把控件恢复为地址的值；bLastCtxtRestored为已恢复过，收到相关的附注后复位
        /// </summary>
        protected bool bNeedRestoreIfIrrCtxt;
        protected bool bLastCtxtRestored;
        protected ToolTipContainer ttContainer;
        /// <summary>
        /// 控制器所属的流程：控件变化的消息经它发出
        /// </summary>
        public ControllerFlow ParentFlow { get; set; }
        /// <summary>
        /// 控件与内存的操作（控件的内存段，写入与同步）
        /// </summary>
        protected Real_Mem_Ctrl.CtrlAndMemOp cuMm;
        public Real_Mem_Ctrl.CtrlAndMemOp CuMm
        {
            // Created on first read when nothing was assigned.
            get { return cuMm ?? (cuMm = new Real_Mem_Ctrl.CtrlAndMemOp()); }
            set { cuMm = value; }
        }
        /// <summary>
        /// 控件的值存入它的写地址（控件配置的WriteAddr），负值按补码存；没有写地址的只读控件不存。
        /// ValueChanged时控件的文字还是旧值，所以值由调用者给出
        /// </summary>
        protected void SaveValueToWriteAddr(Control ctrl, long value)
        {
            // A null conWriteMemCont means the control has no write address. A value of -1 becomes
            // 18446744073709551615 after the ulong cast.
            Real_Mem_Ctrl.PreMemContent w = CuMm.GetCtrlCntObj(ctrl, mems).conWriteMemCont;
            if (w != null)
            {
                mems.SetAlignmentValue(w.MemName, w.Addr, (ulong)value);
            }
        }
        /// <summary>
        /// 定义中$(name|值)段的值，没有时为null
        /// </summary>
        protected string DefField(System.Collections.Hashtable ctrlDic, string name)
        {
            // A missing or non-string entry gives null. A piece that parses to a single field also
            // gives null, because the value is the second field.
            string piece = ctrlDic[name] as string;
            List<string> f = piece == null ? null : UICntEleParser.Fields(piece);
            return f != null && f.Count > 1 ? f[1] : null;
        }
        protected virtual void AddRecord(object msgNote)
        {
            // A note that is not a ThreadSafeNote leaves note null.
            note = msgNote as ThreadSafeNote;
        }
        protected void AddTips(Control ctrl, string tip)
        {
            // One ToolTipContainer per controller, created on the first tip.
            if (ttContainer == null)
            {
                ttContainer = new ToolTipContainer();
            }
            ttContainer.SetToolTip(ctrl, tip);
        }
        /// <summary>
        /// 消息与本控件的关系：本控件地址的内存变化（本控件发出的除外），发给本控件的"Control"消息，或无关
        /// </summary>
        protected virtual EMsgHandingResault OnMsgCanOccurInThisStart(CMsg msg)
        {
            if (control == null || htBusiVars == null)
            {
                return EMsgHandingResault.NotConByUI;
            }
            MemChangedMsg mMsg = msg as MemChangedMsg;
            // The address is matched by reference because both sides are typed object. The memory
            // check runs before the "Control" check, so a MemChangedMsg for this address never
            // reaches it.
            if (mMsg != null && mMsg.ctrlDic != null && mMsg.ctrlDic["memAddress"] == htBusiVars["memAddress"])
            {
                return mMsg.Keeps(control) ? EMsgHandingResault.NoRestoreCon : EMsgHandingResault.RelevantRecivedMem;
            }
            if ("Control".Equals(msg.type) && msg.to == control)
            {
                return EMsgHandingResault.RelevantRecivedContor;
            }
            return EMsgHandingResault.IrrelevantRecivedMsg;
        }
        /// <summary>
        /// 记下消息的附注（没有附注或要原值bNeedOri时，以地址的值做成），再按它刷新控件
        /// </summary>
        protected virtual void ReceiveNote(CMsg msg, bool bNeedOri)
        {
            // After the note is chosen, view runs on the UI thread and repaints from it.
            AddRecord(bNeedOri || !(msg.note is ThreadSafeNote) ? MemberMsgNote.FromCtrlDic(htBusiVars, msg.from) : msg.note);
            ViewOnUIThread();
        }
        /// <summary>
        /// 控件恢复为地址的值，恢复后到下一个相关附注前不再恢复
        /// </summary>
        protected virtual void RestoreOriStatus(bool bRestore)
        {
            if (bRestore && !bLastCtxtRestored && control != null)
            {
                AddRecord(MemberMsgNote.FromCtrlDic(htBusiVars, this));
                ViewOnUIThread();
                bLastCtxtRestored = true;
            }
        }
        protected void ViewOnUIThread()
        {
            // control must not be null. Invoke is synchronous, so a worker thread blocks here
            // until view has finished on the UI thread.
            if (control.InvokeRequired)
            {
                control.Invoke(new MethodInvoker(view));
            }
            else
            {
                view();
            }
        }
        /// <summary>
        /// 按控件表显示所绑定的控件（MemChangedCon按附注刷新；这里按dataIOType载入）
        /// </summary>
        protected virtual void view()
        {
            if (control != null)
            {
                // The base view only acts for dataIOPlace 64 with dataIOType 1024 or 2048;
                // MemChangedCon overrides it.
                TryLoadControlCfgDataEach(control);
            }
        }
        /// <summary>
        /// 控件值的文字：有Value属性的用它，否则用Text
        /// </summary>
        protected virtual string GetNoteText(Control ctrl, System.Collections.Hashtable ctrlDic)
        {
            // The Value property is formatted with the invariant culture, so 1.5 reads "1.5"
            // whatever the machine locale.
            return GM.ExistPro(ctrl, "Value") ?
                Convert.ToString(GM.GetPropertyValue(ctrl, "Value"), System.Globalization.CultureInfo.InvariantCulture) : ctrl.Text;
        }
        /// <summary>
        /// 控件表所指的控件（按instanceName登记在uiElePsr，找不到时为control）现在显示的文字
        /// </summary>
        protected virtual string GetOldValInCtrl(System.Collections.Hashtable ctrlDic)
        {
            Control ctrl = (ctrlDic.ContainsKey("instanceName") ? uiElePsr.GetUIEle("UIRef." + ctrlDic["instanceName"]) : null) as Control ?? control;
            return ctrl == null ? null : ctrl.Text;
        }
        #endregion
        #region send msg
        #region sendMsg
        /// <summary>
        /// Range End is exclusive, so Start 0 and End 3 send elements 0, 1 and 2. Each element's
        /// table copy is looked up by address and element, and elements with no bound table are
        /// dropped by the table overload. memSpell is reused across iterations.
        /// </summary>
        public void SendMemChangeMsg(List<MemRange> ranges, List<object> keepCtrls = null, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            System.Collections.Hashtable ctrlDic;
            MemSpell memSpell = new MemSpell();
            foreach (MemRange range in ranges)
            {
                for (int i = range.Start; i < range.End; i++)
                {
                    memSpell.Ele = (ushort)i;
                    memSpell.Addr = range.Addr.Addr;
                    ctrlDic = mems.dicUIRef.GetCopy(memSpell);
                    SendMemChangeMsg(ctrlDic, keepCtrls, para3, msgInPipe);
                }
            }
        }
        /// <summary>
        /// Same walk as SendMemChangeMsg, but each message is built by controller c, so msg.from is
        /// c. No pipe is passed, so every message goes to the main form.
        /// </summary>
        public void SendMemChangeMsgSync2Controller(List<MemRange> ranges, ControllerBase c, List<object> keepCtrls = null, object para3 = null)
        {
            System.Collections.Hashtable ctrlDic;
            MemSpell memSpell = new MemSpell();
            foreach (MemRange range in ranges)
            {
                for (int i = range.Start; i < range.End; i++)
                {
                    memSpell.Addr = range.Addr.Addr;
                    memSpell.Ele = (ushort)i;
                    ctrlDic = mems.dicUIRef.GetCopy(memSpell);
                    c.SendMemChangeMsg(ctrlDic, keepCtrls, para3);
                }
            }
        }
        /// <summary>
        /// A null address sends nothing. The table is a copy fetched from dicUIRef for that
        /// address.
        /// </summary>
        public void SendMemChangeMsg(MemAddress addr, object keepCtrl = null, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            if (addr == null)
            {
                return;
            }
            System.Collections.Hashtable ctrlDic = mems.dicUIRef.GetCopy(addr);
            SendMemChangeMsg(ctrlDic, keepCtrl, para3, msgInPipe);
        }
        /// <summary>
        /// A null or empty table sends nothing. Without a pipe the message goes to the main form.
        /// Through a pipe, tables that have a "ServerProcessName" key are wrapped by
        /// ForwardCma.MakeCMsg and other tables go as they are. This overload stores a list in
        /// keepCtrls.
        /// </summary>
        protected virtual void SendMemChangeMsg(System.Collections.Hashtable ctrlDic, List<object> keepCtrls = null, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            if (ctrlDic != null && ctrlDic.Count > 0)
            {
                MemChangedMsg msg = new MemChangedMsg();
                msg.from = this;
                msg.ctrlDic = ctrlDic;
                msg.keepCtrls = keepCtrls;
                msg.other = para3;
                if (msgInPipe == null)
                {
                    mems.mainForm.BroadcastMsg(msg);
                }
                else
                {
                    if (msg.ctrlDic.ContainsKey("ServerProcessName"))
                    {
                        Globals.ForwardCma CMA = new Globals.ForwardCma();
                        CMA.msg = msg;
                        msgInPipe.BroadcastMsg(CMA.MakeCMsg());
                    }
                    else
                    {
                        msgInPipe.BroadcastMsg(msg);
                    }
                }
            }
        }
        /// <summary>
        /// Same routing as the list overload, but one control is stored in SingleCtrl.
        /// </summary>
        protected virtual void SendMemChangeMsg(System.Collections.Hashtable ctrlDic, object keepCtrl, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            if (ctrlDic != null && ctrlDic.Count > 0)
            {
                MemChangedMsg msg = new MemChangedMsg();
                msg.from = this;
                msg.ctrlDic = ctrlDic;
                msg.SingleCtrl = keepCtrl;
                msg.other = para3;
                if (msgInPipe == null)
                {
                    mems.mainForm.BroadcastMsg(msg);
                }
                else
                {
                    if (msg.ctrlDic.ContainsKey("ServerProcessName"))
                    {
                        Globals.ForwardCma CMA = new Globals.ForwardCma();
                        CMA.msg = msg;
                        msgInPipe.BroadcastMsg(CMA.MakeCMsg());
                    }
                    else
                    {
                        msgInPipe.BroadcastMsg(msg);
                    }
                }
            }
        }
        protected virtual void SendMemChangeMsgDependFlag(System.Collections.Hashtable ctrlDic, List<object> keepCtrls = null, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            if (ctrlDic != null && ctrlDic.Count > 0)
            {
                // The table must hold a MemAddress under "memAddress" and env must be set, or this
                // throws. Callers silence a send by clearing status.DataTransfer around the call,
                // as SaveCombox does.
                int sortVer = (ctrlDic["memAddress"] as MemAddress).SortVer;
                if (
                    (sortVer == env.state.DicSortVer.GetMem("VerMachineDefault")
                    || sortVer == env.state.DicSortVer.GetMem("VerMachineHasSelf"))
                    &&
                    (((MemAddress)ctrlDic["memAddress"]).status.DataTransfer))
                {
                    MemChangedMsg msg = new MemChangedMsg();
                    msg.from = this;
                    msg.ctrlDic = ctrlDic;
                    msg.keepCtrls = keepCtrls;
                    msg.other = para3;
                    if (msgInPipe == null)
                    {
                        mems.mainForm.BroadcastMsg(msg);
                    }
                    else
                    {
                        if (msg.ctrlDic.ContainsKey("ServerProcessName"))
                        {
                            Globals.ForwardCma CMA = new Globals.ForwardCma();
                            CMA.msg = msg;
                            msgInPipe.BroadcastMsg(CMA.MakeCMsg());
                        }
                        else
                        {
                            msgInPipe.BroadcastMsg(msg);
                        }
                    }
                }
            }
        }
        protected virtual void SendMemChangeMsgDependFlag(System.Collections.Hashtable ctrlDic, object keepCtrl, object para3 = null, IMsgBroadCastor msgInPipe = null)
        {
            if (ctrlDic != null && ctrlDic.Count > 0)
            {
                // Same gate and routing as the list version, keeping a single control.
                int sortVer = (ctrlDic["memAddress"] as MemAddress).SortVer;
                if (
                    (sortVer == env.state.DicSortVer.GetMem("VerMachineDefault")
                    || sortVer == env.state.DicSortVer.GetMem("VerMachineHasSelf"))
                    &&
                    (((MemAddress)ctrlDic["memAddress"]).status.DataTransfer))
                {
                    MemChangedMsg msg = new MemChangedMsg();
                    msg.from = this;
                    msg.ctrlDic = ctrlDic;
                    msg.SingleCtrl = keepCtrl;
                    msg.other = para3;
                    if (msgInPipe == null)
                    {
                        mems.mainForm.BroadcastMsg(msg);
                    }
                    else
                    {
                        if (msg.ctrlDic.ContainsKey("ServerProcessName"))
                        {
                            Globals.ForwardCma CMA = new Globals.ForwardCma();
                            CMA.msg = msg;
                            msgInPipe.BroadcastMsg(CMA.MakeCMsg());
                        }
                        else
                        {
                            msgInPipe.BroadcastMsg(msg);
                        }
                    }
                }
            }
        }
        #endregion
        #endregion
        #region UI processing DataGridView
        #region combox
        /// <summary>
        /// Does nothing for non-ComboBoxes, for no selection (SelectedIndex -1) and for unbound
        /// controls. For bound controls it stores the index, sends the change, and for write-only
        /// controls re-sorts the version and announces it.
        /// </summary>
        protected virtual void SaveCombox(object cmb)
        {
            if (cmb as ComboBox == null)
            {
                return;
            }
            ComboBox ctrl = cmb as ComboBox;
            if ((ctrl.SelectedIndex) < 0)
            {
                return;
            }
            if (!ctrlDics.ContainsKey(cmb))
            {
                return;
            }
            System.Collections.Hashtable ctrlDic = (System.Collections.Hashtable)ctrlDics[cmb];
            MemAddress ma;
            ma = (MemAddress)ctrlDic["memAddress"];

            CMsg sortVerMsg;
            sortVerMsg = new CMsg();
            sortVerMsg.type = CMsg.enumType.DicSortVerChanged;
            sortVerMsg.from = ma;
            // The index is stored only when ValueT.Offset is 0; with any other offset the value is
            // left as it was.
            if (((MemAddress)ctrlDic["memAddress"]).ValueT.Offset != 0)
            {
            }
            else
            {
                ((MemAddress)ctrlDic["memAddress"]).ValueT.Value = (ulong)((ComboBox)cmb).SelectedIndex;
            }

            bool old = ma.status.DataTransfer;
            // env is re-read from "CurrentEnv" here, before the DependFlag send reads env.state.
            env = (CWorkEnvironment)mems.GetMem("CurrentEnv");

            // At SortVer 2, DataTransfer is cleared for this one send and then restored, so the
            // DependFlag gate sends nothing.
            if (ma.SortVer == 2)
            {
                ma.status.DataTransfer = false;
            }
            SendMemChangeMsgDependFlag(ctrlDic, cmb);
            ma.status.DataTransfer = old;


            // Only write-only controls go on to re-sort the version and announce
            // DicSortVerChanged.
            if (uiElePsr.JustWrite(ctrlDic))
            {
                // AutoSortVer can change SortVer. When the result is 2, the send is again held
                // back by clearing DataTransfer and VerMachineDefault is announced; otherwise
                // VerNoChanged is announced.
                ma.AutoSortVer();
                sortVerMsg.PropertiesClear();
                if (ma.SortVer == 2)
                {
                    old = ma.status.DataTransfer;
                    ma.status.DataTransfer = false;
                    SendMemChangeMsgDependFlag(ctrlDic, cmb);
                    ((MemAddress)ctrlDic["memAddress"]).status.DataTransfer = old;
                    sortVerMsg.PropertyAdd("sortVer", Globals.IntShort.GetMem(env.state.DicSortVer.GetMem("VerMachineDefault")));
                }
                else
                {
                    sortVerMsg.PropertyAdd("sortVer", Globals.IntShort.GetMem(env.state.DicSortVer.GetMem("VerNoChanged")));
                }
                // Other controllers get a copy, and the main form gets sortVerMsg itself.
                BroadMsgToOtherControllers(sortVerMsg);
                mems.mainForm.BroadcastMsg(sortVerMsg);
            }
        }
        #endregion
        #region button
        protected virtual void SaveCusBtn(UCs.CusButton btn)
        {
            SaveCusBtn(btn as object);
        }
        /// <summary>
        /// Does nothing for non-CusButtons, for unbound buttons and when DialogResult is already
        /// Cancel. Every path past those checks ends by setting Cancel, so the same press is not
        /// saved again until something resets DialogResult.
        /// </summary>
        protected virtual void SaveCusBtn(object btn)
        {
            if (btn as UCs.CusButton == null)
            {
                return;
            }
            System.Collections.Hashtable ctrlDic;
            if (ctrlDics.ContainsKey(btn))
            {
                ctrlDic = ctrlDics[btn];
            }
            else
            {
                return;
            }
            if ((btn as UCs.CusButton).DialogResult == DialogResult.Cancel)
            {
                return;
            }
            MemAddress ma;
            ma = (MemAddress)ctrlDic["memAddress"];

            CMsg sortVerMsg;
            sortVerMsg = new CMsg();
            sortVerMsg.type = CMsg.enumType.DicSortVerChanged;
            sortVerMsg.from = ma;

            // verOri is the version after AutoSortVer, and it picks the path below.
            ma.AutoSortVer();
            int verOri = ma.SortVer;

            // ButtonTag becomes the value only when ValueT.Offset is 0.
            if (((MemAddress)ctrlDic["memAddress"]).ValueT.Offset != 0)
            {
            }
            else
            {
                ((MemAddress)ctrlDic["memAddress"]).ValueT.Value = (ulong)((UCs.CusButton)btn).ButtonTag;
            }

            // Version 3 path. For Common or Debug addresses that transfer data, it sends once and
            // shows a stop notice. ButtonTag then decides further sends: 1 sends once more, 2 sends
            // none, 3 sends twice. No DicSortVerChanged message is sent on this path.
            if (verOri == 3)
            {
                if (
                    ((ma.status.Common) || (ma.status.Debug))
                    && (ma.status.DataTransfer)
                    )
                {
                    // Sends through mems.commMsgPipe, and the button is both the kept control and
                    // para3.
                    SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                    // MessageBox.Show blocks until dismissed, so the ButtonTag sends below happen
                    // only after the user closes the notice.
                    MessageBox.Show(StrRes.GetString("ButtonStrJobWillBeStop"));
                }
                switch ((btn as UCs.CusButton).ButtonTag)
                {
                    case 1:
                        SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                        break;
                    case 2:
                        break;
                    case 3:
                        SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                        SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                        if (
                            ((ma.status.Common) || (ma.status.Debug))
                            && (ma.status.DataTransfer)
                            )
                        {
                            MessageBox.Show(StrRes.GetString("ButtonStrJobWillBeResume"));
                        }
                        break;
                }
                ((UCs.CusButton)btn).DialogResult = DialogResult.Cancel;
                return;
            }

            // Other versions: ButtonTag 1 sends once, then announces SortVer after
            // AutoSortVer(Write2Plc, 1). ButtonTag 3 repeats this with 1 and then 2. The raw SortVer is
            // added, unlike SaveCombox, which passes it through Globals.IntShort.
            if (
                ((btn as UCs.CusButton).ButtonTag) == 1
                )
            {
                SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                ma.AutoSortVer(OpValType.Write2Plc, 1);
                sortVerMsg.PropertiesClear();
                sortVerMsg.PropertyAdd("sortVer", ma.SortVer);
                BroadMsgToOtherControllers(sortVerMsg);
                mems.mainForm.BroadcastMsg(sortVerMsg);
            }
            // ButtonTag values other than 1 and 3 send nothing on this path but still set Cancel.
            if (
                ((btn as UCs.CusButton).ButtonTag) == 3
                )
            {
                SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                ma.AutoSortVer(OpValType.Write2Plc, 1);
                sortVerMsg.PropertiesClear();
                sortVerMsg.PropertyAdd("sortVer", ma.SortVer);
                BroadMsgToOtherControllers(sortVerMsg);
                mems.mainForm.BroadcastMsg(sortVerMsg);

                SendMemChangeMsgDependFlag(ctrlDic, btn, btn, mems.commMsgPipe);
                ma.AutoSortVer(OpValType.Write2Plc, 2);
                sortVerMsg.PropertiesClear();
                sortVerMsg.PropertyAdd("sortVer", ma.SortVer);
                BroadMsgToOtherControllers(sortVerMsg);
                mems.mainForm.BroadcastMsg(sortVerMsg); 
            }
            ((UCs.CusButton)btn).DialogResult = DialogResult.Cancel;
        }

        #endregion
        #endregion
        #region UI processing scrollbar numerupdown

        #region common

        /// <summary>
        /// Forwards only ScrollBars; any other control is ignored.
        /// </summary>
        public virtual void LoadScrollBarEx(Control ctrl, System.Collections.Hashtable ctrlDic)
        {
            if (ctrl is ScrollBar)
            {
                LoadScrollBarEx((object)ctrl, ctrlDic);
            }
        }
        public virtual void LoadScrollBarEx(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            // 载入只显示寄存器的值：设范围与值引起的变化不写回（bLoading）
            bool bOld = bLoading;
            bLoading = true;
            try
            {
                int iMem = 0;
                // The instanceRange entries are unboxed as Double and then truncated to Int32, so
                // a value stored with any other boxed type throws InvalidCastException. Maximum is
                // Max minus Initial, so Min 0, Max 100 and Initial 10 give 0..90.
                if (ctrl is HScrollBar)
                {
                    (ctrl as HScrollBar).Minimum = (Int32)(Double)ctrlDic["instanceRange.Min"];
                    (ctrl as HScrollBar).Maximum = (Int32)(Double)ctrlDic["instanceRange.Max"] - (Int32)(Double)ctrlDic["instanceRange.Initial"];

                    // The value is set only when the address has at least one element.
                    // ScrollBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum.
                    if (iMem < ((MemAddress)(ctrlDic["memAddress"])).Range)
                    {
                        ((HScrollBar)ctrl).Value = (Int32)((MemAddress)(ctrlDic["memAddress"])).GetValueT(iMem).Value;
                    }
                }
                else if (ctrl is VScrollBar)
                {
                    (ctrl as VScrollBar).Minimum = (Int32)(Double)ctrlDic["instanceRange.Min"];
                    (ctrl as VScrollBar).Maximum = (Int32)(Double)ctrlDic["instanceRange.Max"] - (Int32)(Double)ctrlDic["instanceRange.Initial"];

                    if (iMem < ((MemAddress)(ctrlDic["memAddress"])).Range)
                    {
                        (ctrl as VScrollBar).Value = (Int32)((MemAddress)(ctrlDic["memAddress"])).GetValueT(iMem).Value;
                    }
                }
                // The factor version is set before the validators are fetched. This step runs for
                // any control passed in, and only a scrollbar validator gets the Leglimited style.
                UIValidateMan.SetFactorVer(UIValidate.ValidateProcessMan.EnumFactorVer.UCsExLineSpeedDefatult);
                Validaters uivl = UIValidateMan.GetValidaters(ctrl as Control,"");
                if (
                    uivl is UIValidate.Validated.UCsExScrollbarHorVerValidater
                    )
                {
                    (uivl as UIValidate.Validated.UCsExScrollbarHorVerValidater).EnumStyleChange(
                        UIValidate.Validated.UCsExScrollbarHorVerValidater.EnumStyle.Leglimited);
                    uivl.ParaIn();
                    (uivl as UIValidate.Validated.UCsExScrollbarHorVerValidater).SetRangeToLimited();
                }
            }
            finally
            {
                bLoading = bOld;
            }
        }
        public virtual void LoadTrackBar(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            // The scrollbar load already applies the Leglimited style and ParaIn. This second pass
            // sets TfBgTracbar and runs ParaIn again, so the last style wins. bLoading is set only
            // when the call comes through TryLoadControlCfgDataEach.
            LoadScrollBarEx(ctrl, ctrlDic);
            UIValidateMan.SetFactorVer(UIValidate.ValidateProcessMan.EnumFactorVer.UCsExLineSpeedDefatult);
            Validaters uivl = UIValidateMan.GetValidaters(ctrl as Control,"");
            if (
                uivl is UIValidate.Validated.UCsExScrollbarHorVerValidater
                )
            {
                (uivl as UIValidate.Validated.UCsExScrollbarHorVerValidater).EnumStyleChange(
                    UIValidate.Validated.UCsExScrollbarHorVerValidater.EnumStyle.TfBgTracbar);
                uivl.ParaIn();
                (uivl as UIValidate.Validated.UCsExScrollbarHorVerValidater).SetRangeToLimited();
            }
        }
        #endregion
        #region NumericUpdown
        public virtual void LoadNumericUpdown(Control ctrl, System.Collections.Hashtable ctrlDic)
        {
            if (ctrl is NumericUpDown)
            {
                LoadNumericUpdown((object)ctrl, ctrlDic);
            }
        }
        public virtual void LoadNumericUpdown(object ctrl, System.Collections.Hashtable ctrlDic)
        {
            // 载入只显示寄存器的值：设范围与值引起的变化不写回（bLoading）
            bool bOld = bLoading;
            bLoading = true;
            try
            {
                int iMem = 0;
                // Unlike scrollbars, the range is Min..Max with no Initial subtraction.
                // NumericUpDown.Value throws ArgumentOutOfRangeException for an address value
                // outside that range.
                if (
                    (ctrl as NumericUpDown) != null
                    )
                {
                    (ctrl as NumericUpDown).Minimum = (Decimal)(Double)ctrlDic["instanceRange.Min"];
                    (ctrl as NumericUpDown).Maximum = (Decimal)(Double)ctrlDic["instanceRange.Max"];

                    if (iMem < ((MemAddress)(ctrlDic["memAddress"])).Range)
                    {
                        (ctrl as NumericUpDown).Value = (Decimal)((MemAddress)(ctrlDic["memAddress"])).GetValueT(iMem).Value;
                    }
                }
            
                // A UCNumericUpDownValidater only gets SetRangeToLimited; other validators are
                // left as they are.
                UIValidateMan.SetFactorVer(UIValidate.ValidateProcessMan.EnumFactorVer.CusNumericUpDownDefault);
                Validaters uivl = UIValidateMan.GetValidaters(ctrl as Control, "");
                if (
                    uivl is UIValidate.Validated.UCNumericUpDownValidater
                    )
                {
                    (uivl as UIValidate.Validated.UCNumericUpDownValidater).SetRangeToLimited();
                }
            }
            finally
            {
                bLoading = bOld;
            }
        }
        #endregion
        #endregion
        #region UI processing Read MC
        public virtual void SaveUlong2Addr0(ulong ul, object ctrl)
        {
            (ctrlDics[ctrl]["memAddress"] as MemAddress).ValueT.Value =
            (ctrlDics[ctrl]["memAddress"] as MemAddress).Enty.Format.GetDataValue(ul);
            // ctrl must be in ctrlDics. The raw ulong goes through the entry's Format into ValueT
            // and is sent only at VerMachineDefault, and the DependFlag gate also needs
            // DataTransfer.
            if ((ctrlDics[ctrl]["memAddress"] as MemAddress).SortVer == env.state.DicSortVer.GetMem("VerMachineDefault"))
            {
                SendMemChangeMsgDependFlag(ctrlDics[ctrl], ctrl);
            }
        }
        #endregion
        #region common MainForm Response
        public virtual void MemRelateResponse(System.Collections.Hashtable ctrlDic)
        {
        }
        #endregion
        #region reverse point
        public MemAddress GetAddrFrmUIRef(string key)
        {
            // Throws InvalidCastException when the member is not a MemAddress; a null member comes
            // back as null.
            return (MemAddress)(mems.GetMem(key));
        }
        #endregion
        #region uiele parser
        public void UpdateCtrlDicAndParseController()
        {
            // ctrlDics is refreshed first so ParseController works on the current table.
            UpdateCtrlDic();
            uiElePsr.ParseController(this);
        }
        /// <summary>
        /// ctrlDics是全部已绑定的控件；定义的$(con|..)列有本控制器ID的才是本控制器的
        /// </summary>
        protected bool IsBoundToMe(object ctrl)
        {
            return ctrlDics.ContainsKey(ctrl) && UICntEleParser.ControllerIds(ctrlDics[ctrl]).Contains(id);
        }
        public void UpdateCtrlDic()
        {
            ctrlDics = UCsExCollection.GetInstance().ucCollection;
        }
        #endregion
        #region handle msg SortVerChange
        protected virtual void SortVerChangeMsg(CMsg msg)
        {
            // The body runs only when ctrlDics is set and the message has a "sortVer" property.
            // The base body does nothing.
            if (ctrlDics != null && msg.GetProperty("sortVer") != null)
            {
                SortVerChangeMsgBody(msg);
            }
        }
        protected virtual void SortVerChangeMsgBody(CMsg msg)
        {
        }
        #endregion
        #region saveControl/load Control
        public void TrySaveControlCfgDataEach(Control ctrl)
        {
            if (!ctrlDics.ContainsKey(ctrl))
                return;
            // Only dataIOPlace 64 is handled. A missing entry converts to 0 and returns.
            // dataIOType 256 saves a combo, 512 saves a button, and other values do nothing.
            Int32 n = Convert.ToInt32(ctrlDics[ctrl]["dataIOPlace"]);
            if (n != 64)
                return;
            n = Convert.ToInt32(ctrlDics[ctrl]["dataIOType"]);
            switch (n)
            {
                case 256 :
                    {
                        SaveCombox((object)ctrl);
                        break;
                    }
                case 512 :
                    {
                        SaveCusBtn((object)ctrl);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        public void TryLoadControlCfgDataEach(Control ctrl)
        {
            // 载入只显示寄存器的值：设范围与值引起的变化不写回（bLoading）
            bool bOld = bLoading;
            bLoading = true;
            try
            {
                // The early returns are inside try, so bLoading is restored on them too.
                // dataIOType 1024 loads a track bar, 2048 loads a numeric up-down, and other
                // values do nothing.
                if (!ctrlDics.ContainsKey(ctrl))
                    return;
                Int32 n = Convert.ToInt32(ctrlDics[ctrl]["dataIOPlace"]);
                if (n != 64)
                    return;
                n = Convert.ToInt32(ctrlDics[ctrl]["dataIOType"]);
                switch (n)
                {
                    case 1024:
                        {
                            LoadTrackBar((object)ctrl, ctrlDics[(object)ctrl]);
                            break;
                        }
                    case 2048:
                        {
                            LoadNumericUpdown((object)ctrl, (System.Collections.Hashtable)ctrlDics[(object)ctrl]);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            finally
            {
                bLoading = bOld;
            }
        }
        #endregion
    }
}
