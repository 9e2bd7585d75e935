/*
 * Declares LabelOri, a Label subclass with no members of its own.
 */
namespace VelriFen.UCs
{
    #region Using Directives
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    #endregion

    public class LabelOri : Label
    {
    }
} //end of VelriFen.UCs::LabelOri.cs
