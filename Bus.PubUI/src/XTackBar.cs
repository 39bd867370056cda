/*
 * A horizontal slider control made of a track (line), a draggable knob (btnBar) and an optional
 * fill rectangle (rectPro) that reaches to the knob's centre. Value is kept within
 * MinValue..MaxValue and mapped linearly onto the knob's Left position. SetValue is the single
 * path that clamps, moves the knob, resizes the fill and raises TackValueChanged. Dragging the
 * knob or clicking the track turns a pixel position back into a value, passes it through SetValue,
 * then raises UserTacked. Both events share one reused args object, with UserDrag true only during
 * user input.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Simple;
using Simple.Forms;

namespace Bus.PubUI
{
    [DefaultEvent("TackValueChanged")]
    public class XTackBar : UserControl, IStatusble
    {
        /// <summary>
        /// The same instance is passed to every event, so its Value and UserDrag are overwritten by
        /// later events; a handler that stores it will see the later values.
        /// </summary>
        XTackBarValueChangedEventArgs m_args = new XTackBarValueChangedEventArgs();

        private IContainer components = null;
        private ILRect line;
        private ILButton btnBar;
        private ILRect rectPro;

        public XTackBar()
        {
            InitializeComponent();
        }

        public Color TackLineStartColor
        {
            get
            {
                return line.GradientStart;
            }
            set
            {
                line.GradientStart = value;
            }
        }
        public Color TackLineEndColor
        {
            get
            {
                return line.GradientEnd;
            }
            set
            {
                line.GradientEnd = value;
            }
        }

        public Color TackBarColor
        {
            get
            {
                return btnBar.SkinColor;
            }
            set
            {
                btnBar.SkinColor = value;
            }
        }
        public Size TackBarSize
        {
            get
            {
                return btnBar.Size;
            }
            set
            {
                btnBar.Size = value;
            }
        }
        public int LineHeight
        {
            get
            {
                return line.Height;
            }

            set
            {
                line.Height = value;
            }
        }

        public Color ProcessColor
        {
            get
            {
                return rectPro.GradientStart;
            }
            set
            {
                // Both gradient ends get the same colour, so the fill is drawn solid.
                rectPro.GradientStart = rectPro.GradientEnd = value;
            }
        }

        public bool EnableProcessColor
        {
            get
            {
                return this.GetStatus(STUS_ENABLE_PROC);
            }
            set
            {
                // The assignment shows or hides the fill and stores the same flag as a status bit;
                // the getter reads the bit, not rectPro.Visible.
                this.SetStatus(STUS_ENABLE_PROC, rectPro.Visible = value);
            }
        }


        private int _maxValue = 3;

        public int MaxValue
        {
            get { return _maxValue; }
            set
            {
                // MaxValue must stay above MinValue, and a value at or below it is silently
                // ignored. SetValue then re-clamps the current value, so lowering max from 3 to 2
                // while Value is 3 makes Value 2.
                if (value <= _minValue)
                    return;
                _maxValue = value;
                SetValue(_value);
            }
        }

        private int _minValue = 0;

        public int MinValue
        {
            get { return _minValue; }
            set
            {
                // Negative input becomes 0. Input at or above MaxValue is ignored, which keeps max
                // − min at least 1, so SetValue never divides by zero.
                if (value < 0)
                    _minValue = 0;
                else
                {
                    if (value >= _maxValue)
                        return;
                    _minValue = value;
                }
                SetValue(_value);
            }
        }

        private int _value = 0;

        public int Value
        {
            get { return _value; }
            set
            {
                // Equal values raise no event, but the MaxValue and MinValue setters call SetValue
                // directly, so they raise TackValueChanged even when Value is unchanged.
                if (_value != value)
                    SetValue(value);
            }
        }

        private void SetValue(int v)
        {

            if (v > _maxValue)
                v = _maxValue;
            else if (v < _minValue)
                v = _minValue;

            _value = v;
            // With min 0, max 3, v 2 and the designer sizes (control 191, knob 12), p = 2/3 and
            // Left = (int)(179 × 2/3) = 119.
            double p = (double)(v - _minValue) / (_maxValue - _minValue);
            btnBar.Left = (int)((this.Width - btnBar.Width) * p);
            if (EnableProcessColor)
            {
                try
                {
                    // The fill ends at the knob's centre, for example 119 + 12/2 = 125. Any
                    // exception from the resize is swallowed.
                    rectPro.Width = btnBar.Left +
                                  btnBar.Width/2;
                }
                catch { }
            }

            OnTackValueChanged();
        }

        private int GetValue()
        {
            double p = (double)btnBar.Left / (this.Width - btnBar.Width);
            return (int)((_maxValue - _minValue) * p) + _minValue;
        }

        private Point _start = Point.Empty;
        private int _sLeft = 0;

        private void btnBar_MouseDown(object sender, MouseEventArgs e)
        {
            // Capturing the mouse keeps MouseMove arriving when the pointer leaves the knob. The
            // screen position and the knob's Left are stored as the drag origin.
            m_args.UserDrag = btnBar.Capture = true;
            _start = Control.MousePosition;
            _sLeft = btnBar.Left;
        }

        private void btnBar_MouseUp(object sender, MouseEventArgs e)
        {
            // UserTacked is raised while UserDrag is still true, so handlers see it as user input.
            OnUserTacked(m_args);
            m_args.UserDrag = btnBar.Capture = false;
        }

        private void btnBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (btnBar.Capture)
            {
                // Uses the screen-coordinate offset from the drag origin, so moving the knob does
                // not shift the reference point.
                int x = _sLeft + (Control.MousePosition.X - _start.X);
                int w = line.Width - btnBar.Width;
                if (x > w)
                    x = w;
                else if (x < 0)
                    x = 0;

                double p = (double)x / w;
                // Truncation snaps to whole values. With x 90 and w 179, p ≈ 0.503, and with the
                // range 0..3 that gives v = 1; SetValue then moves the knob to Left 59.
                int v = (int)((_maxValue - _minValue) * p) + _minValue;

                SetValue(v);
            }
        }

        protected virtual void OnTackValueChanged()
        {
            if (TackValueChanged != null)
            {
                m_args.Value = Value;
                TackValueChanged(this, m_args);
            }
        }
        public event TackBarValueChangedEventHandler UserTacked;
        public event TackBarValueChangedEventHandler TackValueChanged;

        int IStatusble.StatusNumber { get; set; }
        private const int STUS_ENABLE_PROC = 1;
        private void line_Click(object sender, EventArgs e)
        {
            Point pp = line.PointToClient(Control.MousePosition);

            m_args.UserDrag = true;
            // The click's x in track coordinates is scaled to the range: x 150 gives 150/179 × 3 ≈
            // 2.51, so the value becomes 2. Clicks past the end are clamped by SetValue.
            double v = (double)pp.X / (line.Width - btnBar.Width) * (_maxValue - _minValue);
            this.SetValue((int)v + _minValue);
            OnUserTacked(m_args);
            m_args.UserDrag = false;
        }
        protected void OnUserTacked(XTackBarValueChangedEventArgs e)
        {
            if (UserTacked != null)
            {
                // Every caller in this class passes m_args, so setting m_args.Value updates the
                // same object as e.
                m_args.Value = Value;
                UserTacked(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The knob is added to Controls first, which places it in front of the fill and the track.
        /// The fill shares the track's click handler, so clicking the filled part also sets the
        /// value.
        /// </summary>
        private void InitializeComponent()
        {
            this.line = new ILRect();
            this.btnBar = new ILButton();
            this.rectPro = new ILRect();
            this.SuspendLayout();
            // 
            // line
            // 
            this.line.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.line.BorderColor = Color.DarkGray;
            this.line.GradientAngle = 0;
            this.line.GradientEnd = Color.Gainsboro;
            this.line.GradientStart = Color.Gray;
            this.line.Location = new Point(0, 10);
            this.line.Name = "line";
            this.line.Radius = 8;
            this.line.RoundStyle = RoundStyle.All;
            this.line.Size = new Size(191, 8);
            this.line.TabIndex = 0;
            this.line.Text = "ilRect1";
            this.line.Click += new EventHandler(this.line_Click);
            // 
            // btnBar
            // 
            this.btnBar.BackColor = Color.Transparent;
            this.btnBar.Location = new Point(0, 6);
            this.btnBar.Name = "btnBar";
            this.btnBar.Radius = 10;
            this.btnBar.RoundStyle = RoundStyle.All;
            this.btnBar.Size = new Size(12, 15);
            this.btnBar.SkinColor = Color.FromArgb(51, 161, 224);
            this.btnBar.TabIndex = 1;
            this.btnBar.UseVisualStyleBackColor = false;
            this.btnBar.MouseDown += new MouseEventHandler(this.btnBar_MouseDown);
            this.btnBar.MouseMove += new MouseEventHandler(this.btnBar_MouseMove);
            this.btnBar.MouseUp += new MouseEventHandler(this.btnBar_MouseUp);
            // 
            // rectPro
            // 
            this.rectPro.BorderColor = Color.DarkGray;
            this.rectPro.GradientAngle = 0;
            this.rectPro.GradientEnd = Color.Gainsboro;
            this.rectPro.GradientStart = Color.Gray;
            this.rectPro.Location = new Point(0, 10);
            this.rectPro.Name = "rectPro";
            this.rectPro.Radius = 8;
            this.rectPro.RoundStyle = RoundStyle.All;
            this.rectPro.Size = new Size(0, 8);
            this.rectPro.TabIndex = 2;
            this.rectPro.Text = "ilRect1";
            this.rectPro.Visible = false;
            this.rectPro.Click += new EventHandler(this.line_Click);
            // 
            // XTackBar
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.btnBar);
            this.Controls.Add(this.rectPro);
            this.Controls.Add(this.line);
            this.Name = "XTackBar";
            this.Size = new Size(191, 28);
            this.ResumeLayout(false);
        }
    }

    public class XTackBarValueChangedEventArgs : EventArgs
    {
        bool userDrag;
        int value;

        public XTackBarValueChangedEventArgs()
        {
        }

        public bool UserDrag
        {
            get { return userDrag; }
            set { userDrag = value; }
        }

        public int Value
        {
            get { return value; }
            set { this.value = value; }
        }

    }

    public delegate void TackBarValueChangedEventHandler(object sender, XTackBarValueChangedEventArgs args);
    public enum DivBackStyle
    {
        Green, Blue
    }

    public enum PlayerStatus
    {
        Stop, Play, Pause,
        /// <summary>
        /// Loading is given the explicit value 4, while Stop, Play and Pause take 0, 1 and 2.
        /// </summary>
        Loading = 4
    }
}
