//将NumericUpDown、ScrollBarEx与Label捆绑，随内存变化刷新显示
using System;
using System.Collections;
using System.Windows.Forms;
using VelriFen.ControllerFrame.Controllers;

using VelriFen.LittleDB.MemDB;
using VelriFen.UCs;
using VelriFen.WorkFlow;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ScrollExUpdownLabelsCon : MemChangedCon
    {
        protected Hashtable htForSubGs;
        protected Object obj;

        /// <summary>
        /// One NumericUpDown, ScrollBarEx and Label bound together, plus the value they show.
        /// </summary>
        public class SubGroup
        {
            public NumericUpDown upDown;
            public ScrollBarEx scroll;
            public Label label;
            public double value;
        }

        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
        }

        //移除和两个事件相关联的处理方法
        public override void RemoveUIEle(Object ctrl)
        {
        }

        protected virtual void AddCtrlMoment(Object ctrl, ScrollExUpdownLabelsCon.SubGroup sg, Hashtable ctrlDic)
        {
 
        }

        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
        }

        public virtual void SaveNumericUpDown(NumericUpDown ctrl, Hashtable ctrlDic)
        {
        }
        
        public virtual String GetLabelText(Hashtable ctrlDic)
        {
            return null;
        }
     
        //处理消息部分
        #region "处理消息部分"

        public override void MsgHandlerBody(CMsg msg)
        {            
        }

        protected void scroll_ValueChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Overrides hand back both values through the refs. The base returns without touching
        /// them, so callers keep whatever they passed in.
        /// </summary>
        public virtual void GetOldAndNewValue(Object sender, SubGroup sg, ref double oldValue, ref double newValue)
        {
            return;
        }

        protected virtual void CoordinateFlash(Object sender)
        {
            
        }

        protected void upDown_ValueChanged(Object sender, EventArgs e)
        {
        }

        #endregion
    }//end of ScrollExUpdownLabelsCon

    /// <summary>
    /// Overrides only AddCtrlMoment and CoordinateFlash. Adding, removing, memory updates and
    /// message handling all come from the base class.
    /// </summary>
    public class ScrollExUpdownLabelsPercentCon : ScrollExUpdownLabelsCon
    {
        protected override void AddCtrlMoment(Object ctrl, ScrollExUpdownLabelsCon.SubGroup sg, Hashtable ctrlDic)
        {
        }

        protected override void CoordinateFlash(Object sender)
        {
        }
    }//end of ScrollExUpdownLabelsPercentCon
} //end of VelriFen.ControllerFrame.MemBaseEx.Controllers
