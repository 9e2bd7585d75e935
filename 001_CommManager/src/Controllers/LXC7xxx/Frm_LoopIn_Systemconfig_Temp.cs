using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

using VelriFen;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.ControllerFrame.MemBase;
using VelriFen.ControllerFrame.MemBaseEx.ControllersLocal;
using VelriFen.WorkFlow;
using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;
using CommManager.CusCls;
using CommManager.CusCls.General;
using CommManager.CusCls.LXC;
using CommManager.UCs;
using VelriFen.ControllerFrame.MemBase.ModbusBusRWs;
using VelriFen.LittleTools;
using VelriFen.ModbusBus;
using VelriFen.ModbusBase;
using CommManager.Controllers.LXC7xxx;

namespace CommManager.Controllers.LXC7xxx
{
	/// <summary>
	/// Coordinates calibration of sensor values: it keeps the UI controls of each calibration point
	/// and builds the point list that is sent to the controller.
	/// </summary>
	public class CoordinateCon : MemChangedCon
	{
		/// <summary>
		/// Holds the four controls shown for one calibration point: current value, target value,
		/// old parameter and new parameter.
		/// </summary>
		public class GroupEle
		{
			public object CurValueCtrl;
			public object TarValueCtrl;
			public object OldParaCtrl;
			public object NewParaCtrl;
		}

		/// <summary>
		/// Both tables are created in the constructor, so they are never null once an instance
		/// exists.
		/// </summary>
		public Hashtable htGroups;
		public Hashtable htViewLabels;

		protected LinkModelOftenLogic linkModelOftenLogic;

		/// <summary>
		/// Each sensor kind (temperature, oil pressure, fuel level) has two custom curve indexes,
		/// matching the same pairs on JiaoZhunFlowEle.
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
		/// <summary>
		/// The getter always returns null and the setter discards the value, so callers get nothing
		/// from this base property.
		/// </summary>
		public virtual LinkModelOftenLogic LinkModelOftenLogic
		{
			get
			{
				// Overriding classes must supply a real value; code that uses this property
				// without an override gets null.
				return null;
			}
			set
			{
			}
		}

		#region 相关组件辅助函数

		public override void AddUIEle(object ctrl, Hashtable ctrlDic)
		{
		}

		public override void RemoveUIEle(object ctrl)
		{
		}

		#endregion


		#region 初始化辅助函数

		public override void Initial()
		{
		}

		private void CoordinateCon_TextChanged(object sender, EventArgs e)
		{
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
		}

		private void CoordinateCon_Click(object sender, EventArgs e)
		{
		}

		#endregion




		#region 消息调度辅助函数，新增的一定有对消息处理的需求
		public override void MsgHandlerBody(CMsg msg)
		{
		}


		#endregion


		#region 内存变化的辅助函数
		protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
		{
		}
		#endregion

		#region 读修正参数相关的辅助函数，仅限于本次寄存器读取
		/// <summary>
		/// Adds one calibration point to the list; the two old/new parameter labels are optional
		/// and default to null.
		/// </summary>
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
		}


		/// <summary>
		/// Always returns null here, so a caller that adds the result to a list without checking
		/// adds a null entry.
		/// </summary>
		public JiaoZhunFlowEle ConstructCoordiEle(
			double curValue,
			List<MemAddress> coodiParaAddr,
			double coodiValue,
			bool bWriteCfgFile)
		{
			return null;
		}

		/// <summary>
		/// postProc is called with para after the list is handled; AfterCoordinateSaving has the
		/// matching signature.
		/// </summary>
		public void SendCoMsg(List<JiaoZhunFlowEle> list, afterProcess postProc, object para)
		{
		}

		protected void AfterCoordinateSaving(object para, object retParas)
		{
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
		/// One calibration point: the measured value, the target value, and the raw 16-bit
		/// correction parameter before and after the change.
		/// </summary>
		public double curValue;
		public int coodiParaAddr;
		public double coodiValue;
		public ushort uOldCoPara;
		public ushort uNewCoPara;
		public bool bWriteCfgFile;
		public int curValueAddr;
		public int coResult;

		public string CoParaName;
		public string ViewName;
		public string coordiType;


		public int addrOfCfgSensorType;
		public int addrOfCfgSensorCurveType;

		public int addrOfCusSensorCurve;
		/// <summary>
		/// Curve points are kept as lists of raw 16-bit register groups, one pair of x and y lists
		/// per sensor kind.
		/// </summary>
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

		public Label old;
		public Label newL;
	}
}
