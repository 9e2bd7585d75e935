/*
 * Declares PopupHelper as an empty internal class with no members.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using VelriFen.Globals;

namespace VelriFen.UCs.PopupCtrl
{
    class PopupHelper
    {
    }
}
