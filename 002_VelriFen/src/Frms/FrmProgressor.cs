/*
 * Drives a FrmProgress window for long work that runs on the UI thread. Intial creates and shows
 * the window and must come before any other call, since the rest use the window it stores. Step
 * and the hint setters update the window and call Application.DoEvents, so it repaints and the
 * Cancel button responds while the caller's loop keeps running.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using VelriFen.Interfaces;
using VelriFen.Globals;

namespace VelriFen.Frms
{
    public class FrmProgressor : IProgressor
    {
        protected FrmProgress prgress;

        public void Intial(double totalEle, String hintTxt = "",
            System.Threading.WaitCallback cancelBack = null, Object para =null)
        {
            prgress = new FrmProgress(totalEle);
            prgress.btnCancel.Click += btnCancel_Click;
            prgress.lblMessage.Text = hintTxt;
            this.cancelBack = cancelBack;
            this.cancelPara = para;
            prgress.Show();
            Application.DoEvents();
        }

        protected System.Threading.WaitCallback cancelBack;
        protected Object cancelPara;
        /// <summary>
        /// When a cancel callback is set, Cancel only calls it with the stored parameter and leaves
        /// closing the window to the caller; without a callback it closes the window.
        /// </summary>
        void btnCancel_Click(object sender, EventArgs e)
        {
            if (cancelBack != null)
            {
                cancelBack(cancelPara);
            }
            else
            { prgress.Close(); }
        }

        public void ChangeHintTxt(String txt)
        {
            this.prgress.lblMessage.Text = txt;
            Application.DoEvents();
        }

        public void Close()
        {
            prgress.Close();
        }

        public void Dispose()
        {
            prgress.Dispose();
        }

        public void ChangeHintTxtColor(Color clr)
        {
            this.prgress.lblMessage.ForeColor = clr;
        }

        public void Step(double iCount)
        {
            prgress.Step(iCount);
            Application.DoEvents();
        }

        public void ChangeHint(String txt, Color clr)
        {
            ChangeHintTxt(txt);
            ChangeHintTxtColor(clr);
        }


    }
}
