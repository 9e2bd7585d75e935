using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace pictureView
{
    /// <summary>
    /// Adds a depth axis, keyboard rotation and area selection on top of the 2D viewer.
    /// </summary>
    public class C3DPicViewer: C2DPicviewer
    {
        protected String zCoordinateName;
        protected String zCoordinateUnitName;
        protected double zCoordinateUnitPercent;
        protected String zCoordinatePrecisionStr;
        protected String zCursorPrecisionStr;

        protected CStringStyle zUnitStrStyle;
        protected LinkedList<CCoordinatePos> zPointCoordinatePos = new LinkedList<CCoordinatePos>(); //z坐标和坐标点的容器
        protected double originalPtAngle;
        protected Point leftMouseClickPos;
        protected Boolean bLeftMouseClicked;

        protected Rectangle rctSelected;
        private IContainer components;

        public C3DPicViewer()
        {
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
            // When pt equals original the denominator is 0 and cos becomes NaN.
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
                angle = (2 * Math.PI) - angle;
            }
            return angle;
        }

        public override void CalBackGround()
        {
        }

        protected override void DrawBackGroundContent(Graphics graphicsObject)
        {
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Both branches return true, so every key reaches the key handlers, arrow keys
            // included.
            if (keyData == Keys.Up || keyData == Keys.Down)
            {
                return true;
            }
            return true;
        }

        protected virtual void FormKeyDown(Object sender, KeyEventArgs e)
        {
            // W is caught by this first test, so the later W branch never runs.
            if (e.KeyCode == Keys.S || e.KeyCode == Keys.W)
            {
                // Each key press rotates by π/18, which is 10 degrees.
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
            // After a full turn either way the angle resets to 0 and does not wrap.
            if (rotateAngle >= 2 * Math.PI || rotateAngle <= -2 * Math.PI)
            {
                rotateAngle = 0;
            }
            CalPoint();
            Refresh();
        }

        private void C3DPicViewer_KeyDown(Object sender, KeyEventArgs e)
        {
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
                RightMouseDown(sender, e);
                //下面三个分开写，以免子方法与父方法功能不一致
            }
            // Assistance mode takes priority over zoom-box and cursor handling; a right click
            // still reaches RightMouseDown first.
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
            CalPoint();
        }

        //MouseMove需要单独定义
        private void C3DPicViewer_MouseMove(Object sender, MouseEventArgs e)
        {
            indicatorPosition = new Point(e.X, e.Y);
            if (bIsAssistance)
            {
            }
            else if (isZoomInArea && e.X - leftBottom.X > pLegend.Width && bMovingPic == false)
            {
                AreaScale_LeftMouseMove(sender, e);
            }
            CalPoint();
        }

        public override void AddCursorClicked()
        {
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
                // The box's y is clamped between the top of the y axis and the top of the already
                // selected area.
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
                rctSelected.X = Math.Min(temp.X, locationReservedOfX.X);
                rctSelected.Y = Math.Min(temp.Y, locationReservedOfX.Y);
                rctSelected.Width = Math.Abs(temp.X - locationReservedOfX.X);
                rctSelected.Height = Math.Abs(temp.Y - locationReservedOfX.Y);
            }
        }

        protected virtual Boolean ContainsInXZ(Point pt)
        {
            return true;
        }

        protected virtual void AreaScale_LeftMouseUp(Object sender, MouseEventArgs e)
        {
            pAreaSelected.X = rctSelected.X;
            pAreaSelected.Length = rctSelected.Width;
            // Converts the box bottom into the coordinate used by pAreaSelected, relative to Top
            // and the left print scale.
            pAreaSelected.Y = (Top - (this.leftBottom.Y - pLeftPrintScale.Y)) - (leftBottom.Y - (rctSelected.Y + rctSelected.Height));
            pAreaSelected.Width = rctSelected.Height;
            //checkbox选择后X的调整
            isAutomate = false;
            bIsAllX = false;
            isZoomInArea = false;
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
