/*
 * Calibrates sensor correction parameters from a form. Controls named group.member are collected
 * per group, and a button click turns every group with a parseable target value into a
 * JiaoZhunFlowEle. The list is broadcast as a JiaoZhunFlow bus message. Its Handling reads each
 * parameter register, adds the rounded difference between the target and current values, writes
 * the sum and reads it back, recording a result code per point. AfterCoordinateSaving then shows
 * the old and new parameter values and an OK, No answer or Refused text per group on the UI
 * thread.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using VelriFen;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;
using CommManager.CusCls;
using CommManager.CusCls.General;
using CommManager.CusCls.LXC;
using CommManager.UCs;
using VelriFen.ControllerFrame.MemBase.ModbusBusRWs;
using VelriFen.ModbusBus;
using VelriFen.ModbusBase;
using CommManager.Controllers.LXC7xxx;

namespace CommManager.Controllers.LXC7xxx
{
	public class CoordinateCon : MemChangedCon
	{
		/// <summary>
		/// The four controls of one calibration point. They are stored as object and cast when
		/// clicked, so Cur, Old and New must be Labels and Tar a CusTextBoxDouble.
		/// </summary>
		public class GroupEle
		{
			public object CurValueCtrl;
			public object TarValueCtrl;
			public object OldParaCtrl;
			public object NewParaCtrl;
		}

		/// <summary>
		/// Maps group name to GroupEle; a click walks every entry in hashtable order.
		/// </summary>
		public Hashtable htGroups;
		/// <summary>
		/// Maps group name to that group's Res label.
		/// </summary>
		public Hashtable htViewLabels;

		protected LinkModelOftenLogic linkModelOftenLogic;

		/// <summary>
		/// Curve indexes are read in Initial and copied into every element built by
		/// ConstructCoordiEle.
		/// </summary>
		protected int cusTempCurveIndex1;
		protected int cusTempCurveIndex2;
		protected int cusOilPaCurveIndex1;
		protected int cusOilPaCurveIndex2;
		protected int cusFuelLevelCurveIndex1;
		protected int cusFuelLevelCurveIndex2;

		public virtual LinkModel LinkModel
		{
			get;
			set;
		}
		public virtual LinkModelOftenLogic LinkModelOftenLogic
		{
			get
			{
				return linkModelOftenLogic;
			}
			set
			{
				linkModelOftenLogic = value;
			}
		}

		#region 相关组件辅助函数

		/// <summary>
		/// 控件名为"组.成员"：成员Cur（当前值标签）、Tar（目标值输入框）、Old、New（修正参数的旧值和新值标签）
		/// 是组内一个校准点的四个控件，Res是该组显示结果的标签，Btn是开始校准的按钮
		/// </summary>
		public override void AddUIEle(object ctrl, Hashtable ctrlDic)
		{
			base.AddUIEle(ctrl, ctrlDic);
			string group, member;
			SplitName(ctrlDic, out group, out member);
			// An existing entry is reused, so members added in any order fill the same GroupEle.
			// Res and Btn return before the store below, so they never create a group entry by
			// themselves.
			GroupEle g = htGroups[group] as GroupEle ?? new GroupEle();
			switch (member)
			{
				case "Cur": g.CurValueCtrl = ctrl; break;
				// Editing the target blanks the group's result label through
				// CoordinateCon_TextChanged.
				case "Tar": g.TarValueCtrl = ctrl; ((Control)ctrl).TextChanged += CoordinateCon_TextChanged; break;
				case "Old": g.OldParaCtrl = ctrl; break;
				case "New": g.NewParaCtrl = ctrl; break;
				case "Res": htViewLabels[group] = ctrl; return;
				// A button is not bound to its group: any click calibrates every group that has a
				// target value.
				case "Btn": ((Control)ctrl).Click += CoordinateCon_Click; return;
				default: return;
			}
			htGroups[group] = g;
		}

		public override void RemoveUIEle(object ctrl)
		{
			if (!ctrlDics.ContainsKey(ctrl))
			{
				return;
			}
			string group, member;
			SplitName(ctrlDics[ctrl], out group, out member);
			base.RemoveUIEle(ctrl);
			((Control)ctrl).TextChanged -= CoordinateCon_TextChanged;
			((Control)ctrl).Click -= CoordinateCon_Click;
			// Removing any one member drops the whole group and its result label, so the group's
			// remaining members no longer take part in a click.
			htGroups.Remove(group);
			htViewLabels.Remove(group);
		}

		private static void SplitName(Hashtable ctrlDic, out string group, out string member)
		{
			string name = (string)ctrlDic["instanceName"];
			int index = name.LastIndexOf('.');
			// The split is at the last dot, e.g. "A.B.Cur" gives group "A.B" and member "Cur".
			// With no dot the index is -1, so "Btn" gives group "" and member "Btn".
			group = name.Substring(0, Math.Max(index, 0));
			member = name.Substring(index + 1);
		}

		#endregion


		#region 初始化辅助函数

		/// <summary>
		/// 各传感器两条自定义曲线的序号来自设置（CusTempCurveIndex1等，默认0）
		/// </summary>
		public override void Initial()
		{
			base.Initial();
			// int.Parse throws on a non-numeric setting; only a missing setting falls back to 0.
			cusTempCurveIndex1 = int.Parse(AppCfg["CusTempCurveIndex1", "0"]);
			cusTempCurveIndex2 = int.Parse(AppCfg["CusTempCurveIndex2", "0"]);
			cusOilPaCurveIndex1 = int.Parse(AppCfg["CusOilPaCurveIndex1", "0"]);
			cusOilPaCurveIndex2 = int.Parse(AppCfg["CusOilPaCurveIndex2", "0"]);
			cusFuelLevelCurveIndex1 = int.Parse(AppCfg["CusFuelLevelCurveIndex1", "0"]);
			cusFuelLevelCurveIndex2 = int.Parse(AppCfg["CusFuelLevelCurveIndex2", "0"]);
		}

		/// <summary>
		/// 改了目标值，组里上次校准的结果不再适用
		/// </summary>
		private void CoordinateCon_TextChanged(object sender, EventArgs e)
		{
			string group, member;
			SplitName(ctrlDics[sender], out group, out member);
			((Label)htViewLabels[group]).Text = "";
		}

		#endregion

		public CoordinateCon()
		{
			this.htGroups=new Hashtable();
			this.htViewLabels = new Hashtable();
		}


		#region 自定义的点击函数
		public void CoordinateClr(System.Windows.Forms.Label lbl, VelriFen.UCs.CusTextBoxDouble cusTxt)
		{
			lbl.Text = "";
			cusTxt.Text = "";
		}

		/// <summary>
		/// 填了目标值的各点组成校准表交给总线；目标值用过即清掉（再点不会重复修正），新参数待结果显示
		/// </summary>
		private void CoordinateCon_Click(object sender, EventArgs e)
		{
			List<JiaoZhunFlowEle> list = new List<JiaoZhunFlowEle>();
			foreach (DictionaryEntry de in htGroups)
			{
				GroupEle g = (GroupEle)de.Value;
				CusTextBoxDouble cusTxt = (CusTextBoxDouble)g.TarValueCtrl;
				double d;
				// An empty or non-numeric target skips the group; '.' is the decimal separator.
				if (!double.TryParse(cusTxt.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				{
					continue;
				}
				// The target box's parsed addresses supply the parameter register, and the current
				// value comes from the Cur label text.
				AddCoEle(list, (Label)g.CurValueCtrl, cusTxt, uiElePsr.ParseAddrs(ctrlDics[cusTxt]), false, (string)de.Key, (Label)g.OldParaCtrl, (Label)g.NewParaCtrl);
				// Clearing the target also fires TextChanged, which blanks the result label until
				// AfterCoordinateSaving fills it again.
				CoordinateClr((Label)g.NewParaCtrl, cusTxt);
			}
			// Nothing is sent when no group had a target.
			if (list.Count > 0)
			{
				SendCoMsg(list, AfterCoordinateSaving, null);
			}
		}

		#endregion




		#region 消息调度辅助函数，新增的一定有对消息处理的需求
		public override void MsgHandlerBody(CMsg msg)
		{
			base.MsgHandlerBody(msg);
		}


		#endregion


		#region 内存变化的辅助函数
		/// <summary>
		/// 当前值标签显示寄存器的值
		/// </summary>
		protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
		{
			base.MemChangedControl(ctrl, ctrlDic);
		}
		#endregion

		#region 读修正参数相关的辅助函数，仅限于本次寄存器读取
		public void AddCoEle
				(
				List<JiaoZhunFlowEle> list,
				Label lbl, CusTextBoxDouble cusTxt,
				List<MemAddress> coParaAddr,
				bool bWriteCfgfile

				, string viewName,
				Label oldParaView = null,
				Label newParaView = null
				)
		{
			// Both texts must parse with the invariant culture, else double.Parse throws.
			JiaoZhunFlowEle ele = ConstructCoordiEle(double.Parse(lbl.Text, CultureInfo.InvariantCulture), coParaAddr,
				double.Parse(cusTxt.Text, CultureInfo.InvariantCulture), bWriteCfgfile);
			ele.ViewName = viewName;
			ele.old = oldParaView;
			ele.newL = newParaView;
			list.Add(ele);
		}


		/// <summary>
		/// 修正参数的地址取地址表的第一个
		/// </summary>
		public JiaoZhunFlowEle ConstructCoordiEle(
			double curValue,
			List<MemAddress> coodiParaAddr,
			double coodiValue,
			bool bWriteCfgFile)
		{
			return new JiaoZhunFlowEle
			{
				curValue = curValue,
				coodiParaAddr = coodiParaAddr[0].Addr,
				coodiValue = coodiValue,
				bWriteCfgFile = bWriteCfgFile,
				cusTempCurveIndex1 = cusTempCurveIndex1,
				cusTempCurveIndex2 = cusTempCurveIndex2,
				cusOilPaCurveIndex1 = cusOilPaCurveIndex1,
				cusOilPaCurveIndex2 = cusOilPaCurveIndex2,
				cusFuelLevelCurveIndex1 = cusFuelLevelCurveIndex1,
				cusFuelLevelCurveIndex2 = cusFuelLevelCurveIndex2
			};
		}

		public void SendCoMsg(List<JiaoZhunFlowEle> list, afterProcess postProc, object para)
		{
			// AfterCoordinateSaving, the postProc the click passes, reads its retParas as this
			// list.
			mems.commMsgPipe.BroadcastMsg(new JiaoZhunFlow { MsgContent = list, PostProcessor = postProc, Para = para });
		}

		/// <summary>
		/// 在界面线程显示各点修正参数的旧值、新值（有符号数）和组的结果
		/// </summary>
		protected void AfterCoordinateSaving(object para, object retParas)
		{
			// Off the UI thread, it re-queues itself on the main form and returns, so labels are
			// only written on the UI thread.
			if (env.MFrm.InvokeRequired)
			{
				InvokeAfterProcessOnMainForm(AfterCoordinateSaving, para, retParas);
				return;
			}
			foreach (JiaoZhunFlowEle ele in (List<JiaoZhunFlowEle>)retParas)
			{
				// The (short) cast shows the raw register as signed, e.g. 65531 as -5. The old
				// value is hidden only when there was no answer (-1).
				ele.old.Text = ele.coResult == -1 ? "" : ((short)ele.uOldCoPara).ToString();
				// The new value shows only on full success. The group label reads OK for 0, No
				// answer for any negative code, and Refused with the code otherwise.
				ele.newL.Text = ele.coResult == 0 ? ((short)ele.uNewCoPara).ToString() : "";
				((Label)htViewLabels[ele.ViewName]).Text = ele.coResult == 0 ? "OK" : (ele.coResult < 0 ? "No answer" : "Refused (" + ele.coResult + ")");
			}
		}
		#endregion


	}
}

namespace CommManager.CusCls
{
	// 描述修正点的属性
	public class JiaoZhunFlowEle
	{
		/// <summary>
		/// Value parsed from the Cur label when the point was built.
		/// </summary>
		public double curValue;
		public int coodiParaAddr;
		/// <summary>
		/// Target value parsed from the Tar box.
		/// </summary>
		public double coodiValue;
		/// <summary>
		/// Raw register values; each is set only when its read succeeds.
		/// </summary>
		public ushort uOldCoPara;
		public ushort uNewCoPara;
		public bool bWriteCfgFile;
		public int curValueAddr;
		/// <summary>
		/// Holds the result of the step that stopped the point, or of the read-back when every step
		/// succeeds.
		/// </summary>
		public int coResult;

		public string CoParaName;
		public string ViewName;
		public string coordiType;


		public int addrOfCfgSensorType;
		public int addrOfCfgSensorCurveType;

		public int addrOfCusSensorCurve;
		public List<List<ushort>> ysTemp;
		public List<List<ushort>> xsTemp;
		public List<List<ushort>> ysOilLevel;
		public List<List<ushort>> xsOilLevel;
		public List<List<ushort>> ysOilPa;
		public List<List<ushort>> xsOilPa;

		// 曲线点
		public int cusTempCurveIndex1;
		public int cusTempCurveIndex2;
		public int cusOilPaCurveIndex1;
		public int cusOilPaCurveIndex2;
		public int cusFuelLevelCurveIndex1;
		public int cusFuelLevelCurveIndex2;

		/// <summary>
		/// Labels AfterCoordinateSaving writes the old and new parameter values to.
		/// </summary>
		public Label old;
		public Label newL;
	}

	/// <summary>
	/// 校准流程（总线指令）：对表中各点读出修正参数的旧值，加上目标值与当前值之差得新值写往控制器，再读回；
	/// coResult为结果（CModbusBus.ResultOf：0成功，异常码，-1没有应答）；RetPara为该表
	/// </summary>
	public class JiaoZhunFlow : ModbusBusRW
	{
		public override void Handling()
		{
			List<JiaoZhunFlowEle> list = (List<JiaoZhunFlowEle>)MsgContent;
			foreach (JiaoZhunFlowEle ele in list)
			{
				// Only the low 16 bits of the address are sent.
				ushort addr = (ushort)ele.coodiParaAddr;
				ModbusSlaveCmd reply = Bus.Request(0x03, addr, 1);
				// A failed read skips the write, leaving uOldCoPara as it was.
				if ((ele.coResult = CModbusBus.ResultOf(reply)) != 0)
				{
					continue;
				}
				ele.uOldCoPara = reply.addrCnt[0];
				// Math.Round rounds halves to even. Example: old 100, target 25.4, current 20.0
				// gives 100 + 5 = 105. The ushort cast wraps, so old 2 with correction -5 writes
				// 65533, shown as -3.
				reply = Bus.Request(0x06, addr, (ushort)(ele.uOldCoPara + (int)Math.Round(ele.coodiValue - ele.curValue)));
				if ((ele.coResult = CModbusBus.ResultOf(reply)) != 0)
				{
					continue;
				}
				// Read back so the new value shown is what the controller holds, not what was
				// sent.
				reply = Bus.Request(0x03, addr, 1);
				if ((ele.coResult = CModbusBus.ResultOf(reply)) == 0)
				{
					ele.uNewCoPara = reply.addrCnt[0];
				}
			}
			// The same list instance comes back with the results filled in.
			RetPara = list;
		}
	}
}
