/*
 * Stores what the left mouse button currently does, together with the state of a drag-selection
 * box, including the pen that draws the box.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace pictureView
{
    /// <summary>
    /// 鼠标左键的用途，由左键菜单选择
    /// </summary>
    public enum ELeftMouseType
    {
        None,
        Cursor,
        BeiPinMul,
        XiHuaChange,
        AreaScale,
        BigSignal,
        SmallSignal
    }

    /// <summary>
    /// 左键的用途与拖动选框的状态
    /// </summary>
    public class ELeftMousePurpose
    {
        /// <summary>
        /// None means a left click has no special use. IsMouseDown and rctSelectFromMouseDown
        /// describe a box drag while it is under way.
        /// </summary>
        public ELeftMouseType MouseType { get; set; }
        /// <summary>
        /// 正在拖动选框
        /// </summary>
        public bool IsMouseDown { get; set; }
        /// <summary>
        /// 从左键按下处开始的选框
        /// </summary>
        public Rectangle rctSelectFromMouseDown;
        /// <summary>
        /// Each instance gets its own red dashed pen by default. The setter lets callers supply
        /// another pen.
        /// </summary>
        public Pen PenMouseSelect { get; set; } = new Pen(Color.Red) { DashStyle = DashStyle.Dash };
    }
}
