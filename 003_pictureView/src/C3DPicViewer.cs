/*
 * Extends the 2D viewer with an oblique 3D frame. CalBackGround keeps the 2D origin as the front
 * bottom-left corner and adds a Z axis running diagonally from it. It then shortens the X and Y
 * axes so the frame fits, and DrawBackGroundContent paints the floor parallelogram, two vertical Y
 * axes and the axis names from those fields. Mouse events are routed by mode flags: in area mode a
 * left press inside the floor starts a selection frame, moves stretch it within the Y range, and
 * release turns it into pAreaSelected and leaves area mode. A, S and W turn the Z axis in 10
 * degree steps, most handlers finish with CalPoint and a repaint, and subclasses hook in by
 * overriding the protected virtual handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// 选中的区域：X为左边，Length为宽，Y为底边在地面上的高度，Width为高
    /// </summary>
    public class CSelectedArea
    {
        /// <summary>
        /// Filled by AreaScale_LeftMouseUp from the drag frame; Length is read back by
        /// AreaScale_LeftMouseMove to clamp the next drag.
        /// </summary>
        public int X, Y, Length, Width;
    }

    public class C3DPicViewer: C2DPicviewer
    {
        protected String zCoordinateName;
        protected String zCoordinateUnitName;
        protected double zCoordinateUnitPercent;
        protected String zCoordinatePrecisionStr;
        protected String zCursorPrecisionStr;

        protected CStringStyle zUnitStrStyle;
        /// <summary>
        /// CTure3DPicViewer.CalPoint refills this with one screen position per curve and its
        /// distance to the mouse, nearest first.
        /// </summary>
        protected LinkedList<CCoordinatePos> zPointCoordinatePos = new LinkedList<CCoordinatePos>(); //z坐标和坐标点的容器
        protected double originalPtAngle;
        /// <summary>
        /// Set only by a left press that no mode claimed; bLeftMouseClicked records that such a
        /// press happened.
        /// </summary>
        protected Point leftMouseClickPos;
        protected Boolean bLeftMouseClicked;

        /// <summary>
        /// Screen rectangle of the frame being dragged; a zero width or height means there is no
        /// frame, which is how Paint knows to skip it.
        /// </summary>
        protected Rectangle rctSelected;
        private IContainer components;

        #region 三维布局
        /// <summary>
        /// 前面的原点（左下角）、X轴和Y轴的像素长；Z轴从原点斜向右上，屏幕上长bottomScreenLength，
        /// 末端current3DPos相对原点偏zPicArea（Y向上为正）；rotateAngle为Z轴转过的角度
        /// </summary>
        protected Point leftBottom;
        protected int xLength;
        protected int yLength;
        protected double bottomScreenLength;
        protected Point zPicArea;
        protected Point current3DPos;
        /// <summary>
        /// Added to the default 45 degrees in CalBackGround; keys change it by pi/18 and it returns
        /// to 0 once it reaches a full turn either way.
        /// </summary>
        protected double rotateAngle;
        /// <summary>
        /// 左边y刻度的顶端；图例的大小
        /// </summary>
        protected Point pLeftPrintScale;
        /// <summary>
        /// Only its Width is read here, as a margin to the right of the origin where mouse moves do
        /// not stretch the frame.
        /// </summary>
        protected Size pLegend;
        #endregion

        #region 鼠标状态
        /// <summary>
        /// 鼠标指示的点，找最近的曲线用
        /// </summary>
        protected Point indicatorPosition;
        /// <summary>
        /// 选框的起点
        /// </summary>
        protected Point locationReservedOfX;
        /// <summary>
        /// True only between a press on the floor in area mode and the release; moves without it
        /// leave the frame alone.
        /// </summary>
        protected bool bMouseDown;
        protected bool bMovingPic;
        /// <summary>
        /// When set, every mouse press goes to AssistanceAnalysis_MouseDown and moves skip frame
        /// stretching.
        /// </summary>
        protected bool bIsAssistance;
        /// <summary>
        /// Toggled by AddCursorClicked; left presses then go to AddCursor_LeftMouseDown unless area
        /// mode or assistance is active.
        /// </summary>
        protected bool isAddingCursor;
        /// <summary>
        /// 自动缩放；选过区域后关掉
        /// </summary>
        protected bool isAutomate = true;
        protected bool bIsAllX;
        protected CSelectedArea pAreaSelected = new CSelectedArea();
        /// <summary>
        /// 区域选择就是左键菜单的区域操作
        /// </summary>
        protected bool isZoomInArea
        {
            get { return this.leftMousePurpose.MouseType == ELeftMouseType.AreaScale; }
            // Writing false sets the left-mouse purpose to None, so it clears whatever purpose was
            // set, not only area scaling.
            set { this.leftMousePurpose.MouseType = value ? ELeftMouseType.AreaScale : ELeftMouseType.None; }
        }
        #endregion

        public C3DPicViewer()
        {
            // Handlers are wired before the Z defaults are set; the Z unit style is built from the
            // X unit style.
            this.InitializeComponent();
            this.zCoordinateName = "z";
            this.zCoordinateUnitName = "";
            this.zCoordinateUnitPercent = 1;
            this.zCoordinatePrecisionStr = "0";
            this.zCursorPrecisionStr = "0";
            this.zUnitStrStyle = new CStringStyle(this.xUnitStrStyle);
        }

        public virtual String ZCoordinateName
        {
            get
            {
                return this.zCoordinateName;
            }
            set
            {
                this.zCoordinateName = value;
            }
        }

        public virtual String ZCoordinateUnitName
        {
            get
            {
                return this.zCoordinateUnitName;
            }
            set
            {
                this.zCoordinateUnitName = value;
            }
        }

        public double ZCoordinateUnitPercent
        {
            get
            {
                return this.zCoordinateUnitPercent;
            }
            set
            {
                this.zCoordinateUnitPercent = value;
            }
        }

        public String ZCoordinatePrecisionStr
        {
            get
            {
                return this.zCoordinatePrecisionStr;
            }
            set
            {
                this.zCoordinatePrecisionStr = value;
            }
        }

        public String ZCursorPrecisionStr
        {
            get
            {
                return this.zCursorPrecisionStr;
            }
            set
            {
                this.zCursorPrecisionStr = value;
            }
        }

        public CStringStyle ZUnitStrStyle
        {
            get
            {
                return this.zUnitStrStyle;
            }
            set
            {
                this.zUnitStrStyle = value;
            }
        }

        //得到两点连线和x负方向的夹角，y轴正方向为正，起点为original
        protected double GetAngleOfTwoPts(Point original, Point pt)
        {
            double angle = 0;
            // acos of horizontal offset over distance gives 0 to pi, measured from the positive X
            // direction.
            double cos = (pt.X - original.X) / Math.Sqrt(Math.Pow(pt.X - original.X, 2) + Math.Pow((pt.Y - original.Y), 2));
            Single ptY;
            //得到c的角度，
            if (cos > 1) //浮点数会出现这种结果
            {
                ptY = current3DPos.Y;
                cos = (pt.X - original.X) / Math.Sqrt(Math.Pow(pt.X - original.X, 2) + Math.Pow((ptY - original.Y), 2));
                angle = Math.Acos(cos);
            }
            else
            {
                ptY = current3DPos.Y;
                angle = Math.Acos(cos);
            }
            //pt在c下方，angle自动变为正值，故此时三角函数计算的结果是所求的角度的相反数，下列计算不成立；
            if (pt.Y <= original.Y)
            {
                // Screen Y grows downward, so this covers pt on or above original's row; e.g. pt
                // straight above gives pi/2, reflected to 3*pi/2.
                angle = (2 * Math.PI) - angle;
            }
            return angle;
        }

        /// <summary>
        /// 三维布局：原点沿用二维的原点；Z轴占画图区短边的三分之一，默认斜向右上45°，A/S键转动
        /// </summary>
        public override void CalBackGround()
        {
            base.CalBackGround();
            // The Z axis is a third of the shorter drawing side; e.g. 600 by 300 gives 100 pixels,
            // and at the default 45 degrees zPicArea is (70, 70) after truncation.
            this.bottomScreenLength = Math.Min(PicScale.HorizontalPictureLengh, PicScale.VerticalPictureLengh) / 3.0;
            double angle = Math.PI / 4 + this.rotateAngle;
            this.zPicArea = new Point((int)(this.bottomScreenLength * Math.Cos(angle)), (int)(this.bottomScreenLength * Math.Sin(angle)));
            this.leftBottom = this.originalPoint;
            // X and Y give up the Z axis's rightward and upward reach so the back edges fit; when
            // rotation makes a component negative, Max(0, ...) leaves that axis at full length.
            this.xLength = this.coordinateLineStyle.X2 - this.leftBottom.X - Math.Max(0, this.zPicArea.X);
            this.yLength = (int)(this.leftBottom.Y * this.yCoordinateLinePercent) - Math.Max(0, this.zPicArea.Y);
            // Back end of the Z axis; screen Y is subtracted because zPicArea counts Y upward,
            // e.g. origin (50, 400) with (70, 70) gives (120, 330).
            this.current3DPos = new Point(this.leftBottom.X + this.zPicArea.X, this.leftBottom.Y - this.zPicArea.Y);
            // Top of the front Y axis, where the Y name is written.
            this.pLeftPrintScale = new Point(this.leftBottom.X, this.leftBottom.Y - this.yLength);
        }

        /// <summary>
        /// 画地面（X轴、Z轴及对边）、前后两根Y轴和坐标名
        /// </summary>
        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
            Color color = this.CoordinateLineColor;
            Point xEnd = new Point(this.leftBottom.X + this.xLength, this.leftBottom.Y);
            // Floor edges first (X axis, Z axis and their two opposite edges), then the front and
            // back vertical Y axes, both yLength tall.
            this.DrawLine(this.leftBottom.X, this.leftBottom.Y, xEnd.X, xEnd.Y, graphicsObject, color);
            this.DrawLine(this.leftBottom.X, this.leftBottom.Y, this.current3DPos.X, this.current3DPos.Y, graphicsObject, color);
            this.DrawLine(xEnd.X, xEnd.Y, xEnd.X + this.zPicArea.X, xEnd.Y - this.zPicArea.Y, graphicsObject, color);
            this.DrawLine(this.current3DPos.X, this.current3DPos.Y, this.current3DPos.X + this.xLength, this.current3DPos.Y, graphicsObject, color);
            this.DrawLine(this.leftBottom.X, this.leftBottom.Y, this.leftBottom.X, this.leftBottom.Y - this.yLength, graphicsObject, color);
            this.DrawLine(this.current3DPos.X, this.current3DPos.Y, this.current3DPos.X, this.current3DPos.Y - this.yLength, graphicsObject, color);
            // Names go at the X axis end, the top of the front Y axis and the far end of the Z
            // axis.
            this.DrawString(new CCoordinate(xEnd), this.XUnitStrStyle, this.XCoordinateName + " " + this.XCoordinateUnitName, graphicsObject);
            this.DrawString(new CCoordinate(this.pLeftPrintScale), this.YUnitStrStyle, this.YCoordinateName + " " + this.YCoordinateUnitName, graphicsObject);
            this.DrawString(new CCoordinate(this.current3DPos), this.ZUnitStrStyle, this.ZCoordinateName + " " + this.ZCoordinateUnitName, graphicsObject);
        }

        //选框画在曲线之上
        private void C3DPicViewer_Paint(Object sender, PaintEventArgs e)
        {
            // rctSelected is zeroed on release, so the frame shows only during a drag.
            if (this.rctSelected.Width > 0 && this.rctSelected.Height > 0)
            {
                e.Graphics.DrawRectangle(this.leftMousePurpose.PenMouseSelect, this.rctSelected);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Returning true for every key keeps arrow keys from being used for focus navigation,
            // so they reach the KeyDown handler.
            if (keyData == Keys.Up || keyData == Keys.Down)
            {
                return true;
            }
            return true;
        }

        protected virtual void FormKeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.S || e.KeyCode == Keys.W)
            {
                // Each press turns the Z axis by pi/18 (10 degrees); S and W turn one way, A the
                // other.
                rotateAngle -= Math.PI / 18.0;
            }
            else if (e.KeyCode == Keys.Down)
            {
            }
            else if (e.KeyCode == Keys.W)
            {
            }
            else if (e.KeyCode == Keys.A)
            {
                rotateAngle += Math.PI / 18.0;
            }
            // Reaching plus or minus 2*pi resets to 0, so the angle stays within one turn.
            if (rotateAngle >= 2 * Math.PI || rotateAngle <= -2 * Math.PI)
            {
                rotateAngle = 0;
            }
            // CalPoint and Refresh run after every key, including keys that change nothing.
            CalPoint();
            Refresh();
        }

        private void C3DPicViewer_KeyDown(Object sender, KeyEventArgs e)
        {
            FormKeyDown(sender, e);
        }

        private void C3DPicViewer_MouseClick(Object sender, MouseEventArgs e)
        {
        }

        protected virtual void RightMouseDown(Object sender, MouseEventArgs e)
        {
        }

        //如果需要定义MouseDown，先根据是否在area内，再进行操作
        private void C3DPicViewer_MouseDown(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right press runs RightMouseDown and still falls through to the mode checks
                // below.
                RightMouseDown(sender, e);
                //下面三个分开写，以免子方法与父方法功能不一致
            }
            // Modes are checked in priority order: assistance analysis, area scaling, cursor
            // placing, then a plain left click.
            if (bIsAssistance)
            {
                AssistanceAnalysis_MouseDown(sender, e);
            }
            else if (e.Button == MouseButtons.Left && isZoomInArea == true)
            {
                AreaScale_LeftMouseDown(sender, e);
            }
            else if (e.Button == MouseButtons.Left && isAddingCursor)
            {
                AddCursor_LeftMouseDown(sender, e);
            }
            else if (e.Button == MouseButtons.Left)
            {
                leftMouseClickPos = new Point(e.X, e.Y);
                bLeftMouseClicked = true;
            }
            // Points are recomputed and a repaint scheduled for every press, whichever mode
            // handled it.
            CalPoint();
            Invalidate();
        }

        //区域操作时左键抬起结束选框
        private void C3DPicViewer_MouseUp(Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && isZoomInArea)
            {
                AreaScale_LeftMouseUp(sender, e);
            }
        }

        //MouseMove需要单独定义
        private void C3DPicViewer_MouseMove(Object sender, MouseEventArgs e)
        {
            // Every move records the pointer, which the subclass CalPoint uses to rank curves by
            // distance.
            indicatorPosition = new Point(e.X, e.Y);
            if (bIsAssistance)
            {
            }
            else if (isZoomInArea && e.X - leftBottom.X > pLegend.Width && bMovingPic == false)
            {
                // Reached only when the pointer is more than pLegend.Width right of the origin and
                // the picture is not being moved.
                AreaScale_LeftMouseMove(sender, e);
            }
            // Unlike MouseDown, no repaint is requested here; the frame code invalidates on its
            // own.
            CalPoint();
        }

        public override void AddCursorClicked()
        {
            // Toggles cursor mode; while on, left presses go to AddCursor_LeftMouseDown unless
            // area mode or assistance comes first.
            if (isAddingCursor == true)
            {
                isAddingCursor = false;
            }
            else
            {
                isAddingCursor = true;
            }
            CalPoint();
            Refresh();
        }

        //光标移动根据2D，但深度使用的改变；
        //需要计算Z值
        protected virtual void AddCursor_LeftMouseDown(Object sender, MouseEventArgs e)
        {
        }

        protected virtual void AreaScale_LeftMouseDown(Object sender, MouseEventArgs e)
        {
            // A frame can start only on the floor parallelogram; presses elsewhere leave
            // bMouseDown false, so moves do nothing.
            if (ContainsInXZ(new Point(e.X, e.Y)))
            {
                bMouseDown = true;
                locationReservedOfX = new Point(e.X, e.Y);
            }
        }

        protected virtual void AreaScale_LeftMouseMove(Object sender, MouseEventArgs e)
        {
            //按下右键以后开始绘制，作seletedPic的rectanle
            if (e.Button == MouseButtons.Left && bMouseDown)
            {
                //绘制矩形
                Point temp = new Point(e.X, e.Y);
                // The free corner's Y is clamped between the top of the back Y axis and the row
                // pAreaSelected.Length above the back floor edge; e.g. origin row 400, zPicArea.Y
                // 70, yLength 250 and Length 0 allow rows 80 to 330. X is not clamped.
                Int32 upperRangeY = leftBottom.Y - zPicArea.Y - pAreaSelected.Length;
                if (temp.Y > upperRangeY)
                {
                    temp.Y = upperRangeY;
                }
                else if (temp.Y < leftBottom.Y - zPicArea.Y - yLength)
                {
                    temp.Y = leftBottom.Y - zPicArea.Y - yLength;
                }
                else
                {
                    temp.Y = e.Y;
                }
                // Min and Abs normalize the rectangle, so dragging in any direction from the
                // anchor works.
                rctSelected.X = Math.Min(temp.X, locationReservedOfX.X);
                rctSelected.Y = Math.Min(temp.Y, locationReservedOfX.Y);
                rctSelected.Width = Math.Abs(temp.X - locationReservedOfX.X);
                rctSelected.Height = Math.Abs(temp.Y - locationReservedOfX.Y);
                Invalidate();
            }
        }

        //点是否在地面（X轴和Z轴张成的平行四边形）上
        protected virtual Boolean ContainsInXZ(Point pt)
        {
            using (System.Drawing.Drawing2D.GraphicsPath floor = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // The polygon runs origin, X end, far X end, Z end, and IsVisible tests the point
                // against that filled area.
                floor.AddPolygon(new Point[] { leftBottom, new Point(leftBottom.X + xLength, leftBottom.Y), new Point(current3DPos.X + xLength, current3DPos.Y), current3DPos });
                return floor.IsVisible(pt);
            }
        }

        protected virtual void AreaScale_LeftMouseUp(Object sender, MouseEventArgs e)
        {
            // The frame is read before it is cleared: X and Length are its left edge and width, Y
            // is how far its bottom edge sits above the origin row, and Width is its height; e.g.
            // frame (150, 200, 80, 50) with origin row 400 gives Y = 150.
            pAreaSelected.X = rctSelected.X;
            pAreaSelected.Length = rctSelected.Width;
            // 选框底边在地面上的高度
            pAreaSelected.Y = leftBottom.Y - (rctSelected.Y + rctSelected.Height);
            pAreaSelected.Width = rctSelected.Height;
            //checkbox选择后X的调整
            isAutomate = false;
            bIsAllX = false;
            isZoomInArea = false;
            // Zeroing the frame hides it in Paint; overrides that call this method first find
            // rctSelected already zero.
            rctSelected.X = rctSelected.Y = rctSelected.Width = rctSelected.Height = 0;
            bMouseDown = false;
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected virtual void AssistanceAnalysis_MouseDown(Object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Creates the container that Dispose releases and attaches the key, mouse and paint
        /// handlers; ResumeLayout(false) ends the suspended block without forcing a layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            this.KeyDown += new KeyEventHandler(this.C3DPicViewer_KeyDown);
            this.MouseClick += new MouseEventHandler(this.C3DPicViewer_MouseClick);
            this.MouseDown += new MouseEventHandler(this.C3DPicViewer_MouseDown);
            this.MouseMove += new MouseEventHandler(this.C3DPicViewer_MouseMove);
            this.MouseUp += new MouseEventHandler(this.C3DPicViewer_MouseUp);
            this.Paint += new PaintEventHandler(this.C3DPicViewer_Paint);
            this.ResumeLayout(false);
        }
    }
}
