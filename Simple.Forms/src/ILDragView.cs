/*
 * Shows a borderless, semi-transparent snapshot of a group of list items that follows the mouse
 * while they are dragged for reordering. All state is static and lives on one form instance made
 * by the static constructor. SetViewItems measures the items' bounding box, sizes the form to it
 * and paints every item into one cached bitmap, which OnPaint draws. ShowView centres the form on
 * a point, and HideView drops the cached state and hides it, so SetViewItems should come first.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Simple.Forms {
    /// <summary>
    /// 列表排序拖放效果View
    /// </summary>
    public class ILDragView : Form {

        /// <summary>
        /// The single shared instance that every static member acts on.
        /// </summary>
        private static ILDragView _this = null;
        private static ILListItem[] _items = null;
        private static int _minX = 0;
        private static int _minY = 0;
        private static int _sizeW = 0;
        private static int _sizeH = 0;
        /// <summary>
        /// Cached picture of all items at their relative positions; disposed when replaced and on
        /// HideView.
        /// </summary>
        private static Bitmap _itemsBitmap = null;


        public static int ViewWidth { get { return _this.Width; } }
        public static int ViewHeight { get { return _this.Height; } }

        /// <summary>
        /// 列表排序拖放效果View
        /// </summary>
        public ILDragView() {
            InitializeComponent();
        }

        static ILDragView() {
            _this = new ILDragView();
        }

        public static void SetViewItems(ILListItem[] items) {
            // A null or empty array is ignored, keeping any earlier snapshot and size.
            if(items != null) {
                if(items.Length > 0) {
                    _items = items;
                    // The box runs from the smallest item left/top to the largest right/bottom;
                    // e.g. items at (10,20) and (10,50), each 100x30, give origin (10,20) and size
                    // 100x60.
                    _minX = _items.Min(i => i.Location.X);
                    _minY = _items.Min(i => i.Location.Y);
                    _sizeW = _items.Max(i => i.Right) - _minX;
                    _sizeH = _items.Max(i => i.Bottom) - _minY;
                    _this.ClientSize = new Size(_sizeW, _sizeH);

                    if(_itemsBitmap != null) {
                        _itemsBitmap.Dispose();
                        _itemsBitmap = null;
                    }
                    _itemsBitmap = new Bitmap(_this.Width, _this.Height);

                    ILListItem item;
                    Rectangle cRect;
                    for(int i = 0; i < _items.Length; i++) {
                        item = _items[i];
                        cRect = item.ClientRectangle;
                        // Shift each rectangle by the item's distance from the box origin, so in
                        // the example the second item lands at (0,30).
                        cRect.Offset(item.Left - _minX, item.Top - _minY);
                        item.DrawToBitmap(_itemsBitmap, cRect);
                    }
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if(_itemsBitmap != null)
                e.Graphics.DrawImage(_itemsBitmap, Point.Empty);
        }

        public static void ShowView(Point mousePos) {
            Point fLoc = mousePos;
            // Centre on the pointer: a 100x60 box with the mouse at (300,200) puts the form at
            // (250,170).
            fLoc.Offset(-(_sizeW / 2), -(_sizeH / 2));
            _this.Location = fLoc;
            if(!_this.Visible) {
                // Owner is set only on first show, to whichever form is active then.
                _this.Owner = Form.ActiveForm;
                _this.Show();
            }
        }

        public static void HideView() {
            _items = null;
            _minX = _minY = 0;
            if(_itemsBitmap != null) {
                _itemsBitmap.Dispose();
                _itemsBitmap = null;
            }
            if(_this.Visible) {
                _this.Hide();
            }
        }

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // ILDragView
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

        #region Components

        private System.ComponentModel.IContainer components = null;

        #endregion

    }



}
