using System;
using System.Collections.Generic;
using VelriFen.ControllerFrame.WorkEnvironment;
using System.Windows.Forms;
using System.Collections;
using VelriFen.Xml;

namespace VelriFen.ControllerFrame.Controllers
{
    public class ComboComments : ControllerBase
    {
        //键值是要添加UI控件的popLstView的ID
        private Dictionary<String, Control> cmtPanel;

        /// <summary>
        /// AddUIEle and RemoveUIEle both leave ctrl unchanged, and cmtPanel is never filled here.
        /// </summary>
        public override void AddUIEle(object ctrl, Hashtable ctrlDic)
        {
        }
        public override void RemoveUIEle(object ctrl)
        {
        }
        /// <summary>
        /// These drop-down and draw handlers have empty bodies, so subscribing them changes
        /// nothing.
        /// </summary>
        private void cmb_DropDownClosed(Object sender, EventArgs e)
        {
        }
        private void cmb_DropDown(Object sender, EventArgs e)
        {
            
        }
        private void cmb_DrawItem(Object sender, DrawItemEventArgs e)
        {
        }
    }
}
