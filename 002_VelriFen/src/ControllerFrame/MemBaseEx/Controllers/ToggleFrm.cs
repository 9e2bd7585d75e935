/*
 * Shows and hides a form from a button whose text holds the state. "开始" means hidden, so a click
 * shows the form and sets "停止", and the next click hides it again.
 */
using System;
using System.Windows.Forms;
using VelriFen.WorkFlow;
using VelriFen.ControllerFrame;
using VelriFen.ControllerFrame.Controllers;
using VelriFen.Globals;

namespace VelriFen.ControllerFrame.MemBaseEx.Controllers
{
    public class ToggleFrm : ControlClickCon
    {
        protected Form frmToggle = null;
        
        public Form FrmToggle
        {
            get { return frmToggle; }
            set { frmToggle = value; }
        }

        public override void Initial()
        {
            // FrmToggle must be assigned before Initial. The handler added here is removed again
            // in RemoveUIEle.
            FrmToggle.FormClosing += new FormClosingEventHandler(FrmToggle_FormClosing);
            base.Initial();
        }

        public override void RemoveUIEle(object ctrl)
        {
            FrmToggle.FormClosing -= new FormClosingEventHandler(FrmToggle_FormClosing);
            base.RemoveUIEle(ctrl);
        }

        /// <summary>
        /// Closing the form by the user only hides it and resets the button to its start text, so
        /// the next click shows it again.
        /// </summary>
        void FrmToggle_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                FrmToggle.Hide();
            }
            // Only a user close is cancelled. For any other reason the form really closes, but the
            // text is reset either way.
            control.Text = "开始";
        }

        public override void ControlClickCon_Click(object sender, EventArgs e)
        {
            // With no form assigned, clicks do nothing.
            if (FrmToggle == null)
                return;
            if (control.Text == "开始")
            {
                FrmToggle.Show();
                control.Text = "停止";
            }
            else
            {
                FrmToggle.Hide();
                control.Text = "开始";
            }
        }
    }
}
