/*
 * A single borderless, semi-transparent window shows a snapshot of a group of list items that
 * follows the mouse. SetViewItems finds the items' bounding box, sizes the window to it and draws
 * each item into a cached bitmap, which OnPaint paints. ShowView centers the window on the mouse
 * and shows it, and HideView drops the items and bitmap. The window, items, offsets and bitmap are
 * static, so every call shares one instance made in the static constructor.
 */
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace Simple.Forms
{
    public class SItemDragView : Form
    {
        static SItemDragView _this = null;
        static ILListItem[] _items = null;
        static int _minX = 0;
        static int _minY = 0;
        static int _sizeW = 0;
        static int _sizeH = 0;
        static Bitmap _itemsBitmap = null;

        public static int ViewWidth { get { return _this.Width; } }
        public static int ViewHeight { get { return _this.Height; } }

        static SItemDragView()
        {
            _this = new SItemDragView();
        }

        public static void SetViewItems(ILListItem[] items)
        {
            if (items != null && items.Length > 0)
            {
                _items = items;
                // Example: items at X 10 and 40 with Right 30 and 90 give _minX 10 and _sizeW 80.
                _minX = _items.Min(i => i.Location.X);
                _minY = _items.Min(i => i.Location.Y);
                _sizeW = _items.Max(i => i.Right) - _minX;
                _sizeH = _items.Max(i => i.Bottom) - _minY;
                _this.ClientSize = new Size(_sizeW, _sizeH);

                if (_itemsBitmap != null)
                {
                    _itemsBitmap.Dispose();
                    _itemsBitmap = null;
                }

                // The border style is None, so Width and Height match the client size just set.
                _itemsBitmap = new Bitmap(_this.Width, _this.Height);
                foreach (ILListItem i in _items)
                {
                    Rectangle r = i.ClientRectangle;
                    // ClientRectangle starts at 0,0, so this places each item relative to the
                    // group's top-left corner.
                    r.Offset(i.Left - _minX, i.Top - _minY);
                    i.DrawToBitmap(_itemsBitmap, r);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_itemsBitmap != null)
                e.Graphics.DrawImage(_itemsBitmap, Point.Empty);
        }

        public static void ShowView(Point mousePos)
        {
            Point p = mousePos;
            // Example: a group 80 wide is moved 40 left so the mouse sits at its center.
            p.Offset(-(_sizeW / 2), -(_sizeH / 2));
            _this.Location = p;
            if (!_this.Visible)
            {
                // The owner is only set when the window goes from hidden to shown.
                _this.Owner = Form.ActiveForm;
                _this.Show();
            }
        }

        public static void HideView()
        {
            _items = null;
            // _sizeW and _sizeH keep their last values.
            _minX = _minY = 0;
            if (_itemsBitmap != null)
            {
                _itemsBitmap.Dispose();
                _itemsBitmap = null;
            }
            if (_this.Visible)
            {
                _this.Hide();
            }
        }

        #region 创建代码

        private System.ComponentModel.IContainer components = null;

        public SItemDragView()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SItemDragView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(66, 66);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ILDragView";
            this.Opacity = 0.6D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "ILDragView";
            this.TransparencyKey = System.Drawing.Color.White;
            this.ResumeLayout(false);

        }

        #endregion
    }
}
