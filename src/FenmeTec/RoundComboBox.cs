/*
 * Draws a combo box as a filled rounded rectangle with an optional outline. OnPaint builds a
 * four-arc path from the current size and corner value, fills it with ControlBackColor, and
 * strokes it when ShowBorder is on and the width is positive. Property setters and opening the
 * drop-down call Invalidate, so the shape is redrawn with the current settings.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace FenmeTec
{
    public class RoundComboBox : ComboBox
    {
 
        public RoundComboBox()
        {
            // UserPaint sends drawing to OnPaint. ResizeRedraw repaints the whole control on
            // resize, so the arcs follow the new Width and Height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            this.FlatStyle = FlatStyle.Flat;
        }

        private Color _BackColor = Color.FromArgb(15, 93, 244);
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("背景颜色"), Category("FenmeTec"), Browsable(true)]
        public Color ControlBackColor
        {
            get { return _BackColor; }
            set
            {
                _BackColor = value;
                this.Invalidate();
            }
        }


        private Color _BorderColor = Color.Transparent;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("边框颜色"), Category("FenmeTec"), Browsable(true)]
        public Color ControlBorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Defaults to 0, so no outline appears until this is positive and ShowBorder is true.
        /// </summary>
        private int _BorderWidth;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("边框宽度"), Category("FenmeTec"), Browsable(true)]
        public int ControlBorderWidth
        {
            get { return _BorderWidth; }
            set
            {
                _BorderWidth = value;
                this.Invalidate();
            }
        }


        /// <summary>
        /// Passed to AddArc as the size of each arc's bounding box, so the visible curve radius is
        /// half of it: 10 gives 5-pixel corners.
        /// </summary>
        private int _CornerRadius = 10;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("圆角半径"), Category("FenmeTec"), Browsable(true)]
        public int ControlCornerRadius
        {
            get { return _CornerRadius; }
            set
            {
                _CornerRadius = value;
                this.Invalidate();
            }
        }

        private bool _ShowBorder;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("是否显示边框"), Category("FenmeTec"), Browsable(true)]
        public bool ShowBorder
        {
            get { return _ShowBorder; }
            set
            {
                _ShowBorder = value;
                this.Invalidate();

            }
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (GraphicsPath path = new GraphicsPath())
            {
                // Arcs are added clockwise from the top-left (180 to 270 degrees). GraphicsPath
                // links each arc to the next with a straight edge, and CloseFigure joins the last
                // arc back to the first.
                path.AddArc(0, 0, _CornerRadius, _CornerRadius, 180, 90);
                // The box is placed flush with the right edge: width 120 with value 10 puts it at
                // x = 110.
                path.AddArc(this.Width - _CornerRadius, 0, _CornerRadius, _CornerRadius, 270, 90);
                path.AddArc(this.Width - _CornerRadius, this.Height - _CornerRadius, _CornerRadius, _CornerRadius, 0, 90);
                path.AddArc(0, this.Height - _CornerRadius, _CornerRadius, _CornerRadius, 90, 90);
                path.CloseFigure();

                // Anti-aliasing smooths the curved edges of both the fill and the outline.
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                using (SolidBrush brush = new SolidBrush(_BackColor))
                {
                    e.Graphics.FillPath(brush, path);
                }
                // The outline is stroked after the fill so it is drawn over the fill's edge.
                if (_ShowBorder && _BorderWidth > 0)
                {
                    using (Pen pen = new Pen(_BorderColor, _BorderWidth))
                    {
                        e.Graphics.DrawPath(pen, path);
                    }
                }




            }
        }

        protected override void OnDropDown(EventArgs e)
        {
            // 强制ComboBox在下拉时重绘自身  
            this.Invalidate();
            // Invalidate comes before the base call, so a repaint is already queued when the list
            // opens.
            base.OnDropDown(e);
        }



        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RoundComboBox
            // 
            this.DropDownStyle = ComboBoxStyle.DropDown;
            this.FlatStyle = FlatStyle.Flat;
            this.ResumeLayout(false);

        }



    }
}
