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
        protected Hashtable htForSubGs = new Hashtable();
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
            if (sg.scroll != null)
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
            // 内存的值为新的B；超出范围的不显示
            SubGroup sg = htForSubGs[ctrl] as SubGroup;
            if (sg == null) return;
            double NB = (double)((MemAddress)ctrlDic["memAddress"]).ValueT.Value.GetValueOrDefault();
            if (!CmpNBandB(ctrl, sg, NB, sg.value)) return;
            sg.value = NB;
            CoordinateFlash(ctrl);
        }

        //保存 bus
        public virtual void SaveNumericUpDown(NumericUpDown ctrl, Hashtable ctrlDic)
        {
            SubGroup sg = (SubGroup)htForSubGs[GetGroupKey(ctrl)];
            ((MemAddress)ctrlDic["memAddress"]).ValueT.Value = (ulong)Math.Round(sg.value);
            SendMemChangeMsg(ctrlDic, GetGroupKey(ctrl));
        }

        public virtual string GetLabelText(Hashtable ctrlDic)
        {
            return ((SubGroup)ctrlDic[EnumCtrlDicKey.SUBGROUP]).value.ToString();
        }

        /// <summary>
        /// 控件所在的组登记时的控件（htForSubGs的键）
        /// </summary>
        protected object GetGroupKey(object member)
        {
            foreach (DictionaryEntry de in htForSubGs)
            {
                SubGroup sg = (SubGroup)de.Value;
                if (de.Key == member || sg.upDown == member || sg.scroll == member || sg.label == member)
                    return de.Key;
            }
            return null;
        }

        //数字框或滑块的值
        protected static double ValueOf(object ctrl)
        {
            return Convert.ToDouble(ctrl.GetType().GetProperty("Value").GetValue(ctrl, null));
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
            base.MsgHandlerBody(msg);

        }
        /// <summary>
        /// 滑块（Scroll）的数值发生变化时，运行该处理函数
        /// </summary>
        protected void scroll_ValueChanged(object sender, EventArgs e)
        {
            ValueChangedByUser(sender);
        }

        /// <summary>
        /// C为控件（数字框、滑块）显示的值，B为总线（内存）的值：由新的C算出新的B，超出范围的恢复原样；
        /// 先按新值绘制，需要时再保存、发送
        /// </summary>
        private void ValueChangedByUser(object sender)
        {
            object key = GetGroupKey(sender);
            if (bLoading || key == null) return;
            SubGroup sg = (SubGroup)htForSubGs[key];
            double C2 = 0, C = 0;
            GetOldAndNewValue(sender, sg, ref C2, ref C);
            double B = GetOldB(sender, sg);
            double NB = ComputeNB1fromNC1(sender, sg);
            bool bInRange = CmpNBandB(sender, sg, NB, B);
            if (bInRange)
                sg.value = NB;
            bLoading = true;
            try
            {
                CoordinateFlash(sender);
            }
            finally
            {
                bLoading = false;
            }
            if (bInRange && NeedSendMsg2Sender(sender, sg, NB, C, B))
                SaveChangedValue(sender, sg);
        }

        //获取当前和新数值：C2为控件的新值，C为组当前的值
        public virtual void GetOldAndNewValue(object sender, SubGroup sg, ref double C2, ref double C)
        {
            C2 = ValueOf(sender);
            C = sg.value;
        }

        //获取过去B的数值
        public virtual double GetOldB(object sender, SubGroup sg)
        {
            return sg.value;
        }

        //根据C1获取B1数值
        public virtual double ComputeNB1fromNC1(object sender, SubGroup sg)
        {
            return ValueOf(sender);
        }

        //前台控件先按照C1和B1进行绘制，待数字框小数值发生变化需要发送指令 判断是否需要运行该指令
        public virtual bool NeedSendMsg2Sender(object sender, SubGroup sgTrigger, double NB, double C, double B)
        {
            return true;
        }

        //保存数据，数字框触发的情况
        public virtual void SaveChangedValue(object sender, ScrollExUpdownLabelBase.SubGroup sg)
        {
            SaveNumericUpDown(sg.upDown, ctrlDics[GetGroupKey(sender)]);
        }

        //通过control控件获取调整值
        public virtual bool GetInterval(Control ctrl, Hashtable ctrlDic, ref double interval)
        {
            return true;
        }

        //比较C1进度是否超过XX1   &&  比较C2进度是否超过XX2
        public virtual bool CmpNBandB(object sender, ScrollExUpdownLabelBase.SubGroup sgTrigger, double NB, double B)
        {
            return NB >= (double)sgTrigger.upDown.Minimum && NB <= (double)sgTrigger.upDown.Maximum;
        }

        //坐标刷新：组内控件按组的值显示
        protected virtual void CoordinateFlash(object sender)
        {
            object key = GetGroupKey(sender);
            SubGroup sg = (SubGroup)htForSubGs[key];
            sg.upDown.Value = (decimal)sg.value;
            if (sg.scroll != null)
                sg.scroll.GetType().GetProperty("Value").SetValue(sg.scroll, (int)sg.value, null);
            string text = GetLabelText(ctrlDics[key]);
            if (sg.label != null && !string.IsNullOrEmpty(text))
                sg.label.Text = text;
        }

        protected void upDown_ValueChanged(object sender, EventArgs e)
        {
            ValueChangedByUser(sender);
        }


    }
}
