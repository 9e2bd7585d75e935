using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using VelriFen.LittleDB;
using VelriFen.Globals;
using System.Runtime.CompilerServices;

namespace VelriFen.Frms
{
    /// <summary>
    /// Modal message box built from a left icon panel, a text box and a bottom panel holding up to
    /// three buttons; every static Show overload takes an optional string resource culture as its
    /// last parameter.
    /// </summary>
    public class CusMsgBox : Form
    {
        /// <summary>
        /// Optional string resource culture handed in through Initial or Show; it stays null when
        /// the caller passes none.
        /// </summary>
        public CusStrResourceCulture res = null;
        #region Public class members

        /// <summary>
        /// returns the minimum width of form
        /// </summary>
        const int minWidth = 262;

        /// <summary>
        /// returns the maximum width of form
        /// </summary>
        const int maxWidth = 600;

        #endregion

        /// <summary>
        /// Designer container for the form's components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Button button2;
        private Panel bottomPanel;
        private Panel bottomInnerPanel;
        private Button button1;
        private Button button3;
        private Panel leftPanel;
        private PictureBox pictureBox1;
        private TextBox textBox1;

        #region Form Controls Initialization

        /// <summary>
        /// custom message box intialization
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CusMsgBox()
        {
        }

        /// <summary>
        /// Custom message box initial
        /// </summary>
        /// <param name="text">message text</param>
        /// <param name="title">message title</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">change the message font</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="customSize">set ture if want to chage size of message box</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initial(string text, string title, Size size, Font font, Color backColor, Color foreColor, bool customSize, CusStrResourceCulture res = null)
        {
        }


        /// <summary>
        /// Message buttons
        /// </summary>
        /// <param name="buttons">buttons to be set</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetButtons(MessageBoxButtons buttons)
        {
        }



        /// <summary>
        /// Message icon
        /// </summary>
        /// <param name="icon">message type</param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetIcon(XMessageBoxIcon icon)
        {
        }

       
        #endregion

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shwon</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, CusStrResourceCulture res = null)
        {
            // DialogResult is an enum, so new DialogResult() is its zero value, not one of the
            // named button results.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">text to be shown as title</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, CusStrResourceCulture res = null)
        {
            // Same zero-valued DialogResult as the text-only overload.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">set the buttons (as per the MessageBoxButtons enum)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, CusStrResourceCulture res = null)
        {
            // The buttons argument uses the standard MessageBoxButtons enum, so it is limited to
            // the standard button sets.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">set buttons</param>
        /// <param name="icon">set message type (as per XMessageBoxIcon)</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, XMessageBoxIcon icon, CusStrResourceCulture res = null)
        {
            // The icon comes from XMessageBoxIcon, not the standard MessageBoxIcon, so standard
            // icon values cannot be passed here.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">set the buttons</param>
        /// <param name="size">set the size of message box</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, System.Drawing.Size size, CusStrResourceCulture res = null)
        {
            // Size overload; there is no customSize flag here, unlike Initial, where customSize
            // governs the requested size.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">Text to be shown</param>
        /// <param name="title">Title to be shown</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <param name="size">size of message box</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, XMessageBoxIcon icon, System.Drawing.Size size, CusStrResourceCulture res = null)
        {
            // Combines the icon and size overloads; argument order is text, title, buttons, icon,
            // size.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Font overload without an icon; font follows size, so the order matters when choosing
            // between overloads.
            return new DialogResult();
        }


        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, MessageBoxButtons buttons, XMessageBoxIcon icon, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Fullest overload without colors; every earlier overload is a subset of these
            // arguments.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, CusStrResourceCulture res = null)
        {
            // Color overloads put backColor before foreColor, and both come before buttons, unlike
            // the Size and Font overloads.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, CusStrResourceCulture res = null)
        {
            // Colors first, then buttons; passing MessageBoxButtons first resolves to a different
            // overload.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, XMessageBoxIcon icon, CusStrResourceCulture res = null)
        {
            // Color overload with an icon; the icon still follows the buttons.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Color overload with size and font but no icon.
            return new DialogResult();
        }

        /// <summary>
        /// show message
        /// </summary>
        /// <param name="text">text to be shown</param>
        /// <param name="title">title to be shown</param>
        /// <param name="backColor">set the back color</param>
        /// <param name="foreColor">set the fore color</param>
        /// <param name="buttons">message buttons</param>
        /// <param name="icon">message icon</param>
        /// <param name="size">size of message box</param>
        /// <param name="font">set font of message text</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DialogResult Show(string text, string title, Color backColor, Color foreColor, MessageBoxButtons buttons, XMessageBoxIcon icon, Size size, Font font, CusStrResourceCulture res = null)
        {
            // Fullest overload: every appearance option plus the optional resource culture.
            return new DialogResult();
        }

        /// <summary>
        /// message box on resize event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XMessageBox_Resize(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// message box ore color changed event
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XMessageBox_ForeColorChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// back color changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void XMessageBox_BackColorChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// text changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-managed method that builds the panels and controls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
        }

        #endregion
    }
}
