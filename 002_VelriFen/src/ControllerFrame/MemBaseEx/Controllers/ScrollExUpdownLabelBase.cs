/********************************************************************
	created:	2013年11月26日
	filename: 	ScrollExUpdownLabelBase.cs
*********************************************************************/
using System;
using System.Collections;
using System.Windows.Forms;

using VelriFen.ControllerFrame.Controllers;
using VelriFen.WorkFlow;
using VelriFen.CtrlEx.MemBaseEx;
using VelriFen.PrimitiveModule;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    /// <summary>
    /// 【设计之争】  涉及到界面控件的控制 和 公用业务逻辑控件的区分。界面特性  和 业务逻辑特性 ，合并在一块对吗？ （不知道，尝试这个做法看看）
    /// 用于创建 ScrollExUpdownLabels 。不过，难度挺大，不知道能不能分离出比较通用的东西。
    /// </summary>


    public class ScrollExUpdownLabelBase : MemChangedCon
    {
        public class SubGroup
        {
            public NumericUpDown upDown;
            public object scroll;       //可以是 ScrollBar 或 ScrollBarEx
            public Label label;
            public double value;
        }
        protected Hashtable htForSubGs;
        protected object obj;
#if DEBUG
#else
        System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();//用于记录界面绘图速度
#endif


        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
            base.AddUIEle(ctrl, ctrlDic);
            AddCtrlMoment(ctrl, (SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP], ctrlDic);
        }

        public override void RemoveUIEle(object ctrl)
        {
            if (htForSubGs.Contains(ctrl))
                htForSubGs.Remove(ctrl);

            htForSubGs.Remove(ctrl);
            base.RemoveUIEle(ctrl);

        }

        protected virtual void AddCtrlMoment(object ctrl, SubGroup sg, Hashtable ctrlDic)
        {
            htForSubGs[ctrl] = sg;
            sg.scroll.GetType().GetEvent("ValueChanged").AddEventHandler(sg.scroll, new EventHandler(scroll_ValueChanged));
            sg.upDown.ValueChanged += new EventHandler(upDown_ValueChanged);
        }

        protected override void MemChangedControl(object ctrl, Hashtable ctrlDic)
        {
#if DEBUG
#else
            if (stopwatch.IsRunning == true) stopwatch.Stop();
            stopwatch = System.Diagnostics.Stopwatch.StartNew();
#endif

        }

        //保存 bus
        public virtual void SaveNumericUpDown(NumericUpDown ctrl, Hashtable ctrlDic)
        {
        }

        public virtual string GetLabelText(Hashtable ctrlDic)
        {
            return null;
        }

        /// <summary>
        /// 官方推荐 用户指令 在MsgHandlerBody中完成。MsgHandler 主要用于定制其它的业务逻辑，如 心跳
        /// </summary>
        /// <param name="msg"></param>
        public override void MsgHandlerBody(CMsg msg)
        {
#if DEBUG
#else
            if (stopwatch.IsRunning == true) stopwatch.Stop();
            stopwatch = System.Diagnostics.Stopwatch.StartNew();
#endif


        }
        /// <summary>
        /// 滑块（Scroll）的数值发生变化时，运行该处理函数
        /// </summary>
        protected void scroll_ValueChanged(object sender, EventArgs e)
        {
        }

        //获取当前和新数值
        public virtual void GetOldAndNewValue(object sender, SubGroup sg, ref double C2, ref double C)
        {
        }

        //获取过去B的数值
        public virtual double GetOldB(object sender, SubGroup sg)
        {
            return 0;
        }

        //根据C1获取B1数值
        public virtual double ComputeNB1fromNC1(object sender, SubGroup sg)
        {
            return 0;
        }

        //前台控件先按照C1和B1进行绘制，待数字框小数值发生变化需要发送指令 判断是否需要运行该指令
        public virtual bool NeedSendMsg2Sender(object sender, SubGroup sgTrigger, double NB, double C, double B)
        {
            return true;
        }

        //保存数据，数字框触发的情况
        public virtual void SaveChangedValue(object sender, ScrollExUpdownLabelBase.SubGroup sg)
        {
        }

        //通过control控件获取调整值
        public virtual bool GetInterval(Control ctrl, Hashtable ctrlDic, ref double interval)
        {
            return true;
        }

        //比较C1进度是否超过XX1   &&  比较C2进度是否超过XX2
        public virtual bool CmpNBandB(object sender, ScrollExUpdownLabelBase.SubGroup sgTrigger, double NB, double B)
        {
            return true;
        }

        //坐标刷新
        protected virtual void CoordinateFlash(object sender)
        {
        }

        protected void upDown_ValueChanged(object sender, EventArgs e)
        {
        }


    }
}
