/*
 * Paints a tab control itself: the background is cleared to a chosen colour, then an optional
 * rectangular border, then a fixed-size grey header with text for each tab page. The mouse wheel
 * scrolls the headers sideways through the shared offsetX field, which OnPaint subtracts from
 * every header's x position. Each property setter calls Invalidate, so changes show on the next
 * paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace FenmeTec
{

    //选项卡控件
    [DesignerCategory("Code")]
    public class CustomTabControl : TabControl
    {
        /// <summary>
        /// When false, OnPaint skips the header loop entirely; the border and background are still
        /// drawn.
        /// </summary>
        private bool _ShowTabs = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("设置是否显示标签"), Category("FenmeTec"), Browsable(true)]

        public bool ShowTabs
        {
            get { return _ShowTabs; }
            set
            {
                _ShowTabs = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Used as the pen width in OnPaint; zero or a negative value skips the border.
        /// </summary>
        private int _BorderThickness = 2;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("设置边框的厚度"), Category("FenmeTec"), Browsable(true), DefaultValue(2)]
        public int BorderThickness
        {
            get { return _BorderThickness; }
            set
            {
                _BorderThickness = value;
                Invalidate();
            }
        }

        private Color _BorderColor = Color.Black;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("设置边框的颜色"), Category("FenmeTec"), Browsable(true)]
        public Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// OnPaintBackground clears with this on every paint, while BackColor is copied from it
        /// only once, in the constructor.
        /// </summary>
        private Color _BackgroundColor = Color.White;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("设置背景颜色"), Category("FenmeTec"), Browsable(true)]
        public Color BackgroundColor
        {
            get { return _BackgroundColor; }
            set
            {
                _BackgroundColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Horizontal header scroll in pixels. OnMouseWheel keeps it between 0 and the header width
        /// that does not fit in the client area.
        /// </summary>
        private int offsetX = 0;
        private const int tabWidth = 100; // 假设每个标签页的宽度为100像素

        public CustomTabControl()
        {
            // UserPaint and AllPaintingInWmPaint send all drawing through OnPaintBackground and
            // OnPaint; DoubleBuffer draws off-screen first to reduce flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            BackColor = _BackgroundColor; // 使用自定义背景颜色作为控件的背景色
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {

            e.Graphics.Clear(_BackgroundColor);

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_BorderThickness > 0)
            {
                using (Pen pen = new Pen(_BorderColor, _BorderThickness))
                {
                    // Subtracting the thickness keeps the right and bottom edges on the control.
                    // For example, thickness 2 on a 300x200 control gives a 298x198 rectangle from
                    // the origin.
                    e.Graphics.DrawRectangle(pen, 0, 0, this.Width - _BorderThickness, this.Height - _BorderThickness);
                }

            }

            if (_ShowTabs)
            {
                // 绘制标签头  
                for (int i = 0; i < this.TabCount; i++)
                {
                    // Headers sit side by side at the top. For tab 2 with offsetX 40: x = 200 - 40
                    // = 160, width 100, height 30.
                    Rectangle tabRect = new Rectangle(i * tabWidth - offsetX, 0, tabWidth, 30);
                    e.Graphics.FillRectangle(Brushes.LightGray, tabRect); // 绘制标签头背景  
                    e.Graphics.DrawString(this.TabPages[i].Text, this.Font, Brushes.Black, tabRect); // 绘制标签头文本  
                }
            }

        }

        /// <summary>
        /// The offset changes by a fixed 20 pixels per event, whatever the size of Delta. A
        /// positive Delta raises offsetX, which moves the headers left.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // e.Delta是滚轮滚动的距离  
            if (e.Delta > 0)
            {
                offsetX += 20; // 每次滚轮滚动，我们向右移动20像素  
            }
            else
            {
                offsetX -= 20; // 每次滚轮滚动，我们向左移动20像素  
            }

            // 确保offsetX不会超出范围  
            offsetX = Math.Min(offsetX, this.TabCount * tabWidth - this.ClientSize.Width);
            // Max runs after Min so that tabs which fit give 0. With 5 tabs and a client width of
            // 300 the cap is 200; with 2 tabs the cap is -100, which becomes 0.
            offsetX = Math.Max(offsetX, 0);

            this.Invalidate(); // 重绘控件  
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Releases the components container only when disposing and it is set, then lets the base
        /// class release the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            SuspendLayout();

            Size = new Size(300, 200);

            ResumeLayout(false);
        }
    }

}
