/*
 * Sets a bound CheckBox's text color from the color the owning form's ConSer reports for a memory
 * unit. AddUIEle registers the control's units through the base class and throws when none are
 * usable. On each memory change, MemChangedControl looks up the unit stored under ForeColor and
 * posts its color to the checkbox.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

using AppCommonClassLibrary.AppCommonClass;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Win32;
using VelriFen.WorkFlow;

using VelriFen.ControllerFrame.MemBase;
using VelriFen.LittleDB.MemDB;
using VelriFen.LittleDB;
using VelriFen.Comm;
using VelriFen.Globals;
using VelriFen.Frms;
using static VelriFen.ControllerFrame.MemBase.MemUnitPartners;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ControlColorSwitcher : MemChangedCon
    {
        public override void AddUIEle(Object ctrl, Hashtable ctrlDic)
        {
            if (!RegisterMemUnits(ctrl, ctrlDic))
            {
                throw new Exception("未得到可用的UI元素组件");
            }
        }

        public override void MsgHandlerBody(CMsg msg)
        {
            base.MsgHandlerBody(msg);
        }

        protected override void MemChangedControl(Object ctrl, Hashtable ctrlDic)
        {
            CheckBox chk = ctrl as CheckBox;
            ctrlDic = CreateDicUI2MemElePartner(chk);
            MemUnit unit = ctrlDic[DefConName.ForeColor] as MemUnit;
            FrmBase form = chk.FindForm() as FrmBase;
            Color clr;
            form.ConSer.IsParameterItem(unit, out clr);
            // BeginInvoke queues the assignment on the control's owning thread and returns at
            // once, so the color shows only once that thread's message loop runs.
            chk.BeginInvoke(new Action(()=>{
            chk.ForeColor = clr;
            }));
            
        }
    }
}
