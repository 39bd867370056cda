/*
 * Defines the paint-event argument types used when an ILForm's background, caption, border or
 * control boxes are drawn. Each type extends PaintEventArgs, so a handler gets the Graphics and
 * clip rectangle from the base class. Each also adds the form being painted, and every type except
 * the background one adds whether the form is active. The control-box type also carries which box
 * is drawn and its state. All values are set once in the constructor and exposed through read-only
 * properties.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Simple.Forms
{
    /// <summary>
    /// Background paint data carries only the form beside the base Graphics and clip rectangle,
    /// with no active flag.
    /// </summary>
    public class ILFormBackgroundRenderEventArgs : PaintEventArgs
    {
        private ILForm _dcForm;
        public ILFormBackgroundRenderEventArgs(ILForm dcForm, Graphics g, Rectangle clipRect)
            : base(g, clipRect)
        {
            this._dcForm = dcForm;
        }
        public ILForm DcForm
        {
            get { return _dcForm; }
        }
    }

    /// <summary>
    /// Active is stored exactly as the caller passes it; the class does not read it from the form.
    /// </summary>
    public class ILFormCaptionRenderEventArgs : PaintEventArgs
    {
        private bool _active;
        private ILForm _DcForm;

        public ILFormCaptionRenderEventArgs(ILForm dcForm, Graphics g, Rectangle clipRect, bool active)
            : base(g, clipRect)
        {
            this._DcForm = dcForm;
            this._active = active;
        }
        public bool Active
        {
            get { return _active; }
        }
        public ILForm DcForm
        {
            get { return _DcForm; }
        }
    }

    /// <summary>
    /// Same shape as the caption arguments, so a border handler can branch on Active the same way.
    /// </summary>
    public class ILFormBorderRenderEventArgs : PaintEventArgs
    {
        private bool _active;
        private ILForm _dcForm;

        public ILFormBorderRenderEventArgs(ILForm dcForm, Graphics g, Rectangle clipRect, bool active)
            : base(g, clipRect)
        {
            this._dcForm = dcForm;
            this._active = active;
        }
        public bool Active
        {
            get { return _active; }
        }
        public ILForm DcForm
        {
            get { return _dcForm; }
        }
    }
}

namespace Simple.Forms
{
    /// <summary>
    /// Paint data for one of an ILForm's control boxes: which box, its mouse state and the form's
    /// active state.
    /// </summary>
    public class ILFormControlBoxRenderEventArgs : PaintEventArgs
    {
        private ILForm _dcForm;
        private bool _active;
        private ControlBoxStyle _style;
        private ControlBoxState _state;

        /// <summary>
        /// Style and state are stored as given, without any check against the boxes the form
        /// actually shows.
        /// </summary>
        public ILFormControlBoxRenderEventArgs(ILForm dcForm, Graphics g, Rectangle clipRect, bool active,
            ControlBoxStyle style, ControlBoxState state)
            : base(g, clipRect)
        {
            this._dcForm = dcForm;
            this._active = active;
            this._style = style;
            this._state = state;
        }
        public ILForm DcForm
        {
            get { return _dcForm; }
        }
        public bool Active
        {
            get { return _active; }
        }
        public ControlBoxStyle ControlBoxStyle
        {
            get { return _style; }
        }
        public ControlBoxState ControlBoxState
        {
            get { return _state; }
        }
    }
}
