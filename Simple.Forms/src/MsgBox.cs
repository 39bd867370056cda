/*
 * Shows a modal message dialog with an icon, caption, buttons, optional help text, a help link,
 * collapsible exception details and an optional check box. Every public Show overload funnels into
 * the ten-argument Show. That overload moves the call onto the UI thread if needed, builds a
 * private instance, calls SetParms to fill the controls and pick the owner, icon and buttons, then
 * shows it modally. Showing raises VisibleChanged, which runs UILayout, so SetParms must finish
 * before the dialog becomes visible. A button click stores the choice in _result and ends the
 * modal loop. OnFormClosing copies the check box back to the caller's AlertChecker, and Show
 * returns _result before disposing the instance, while the icon images loaded once by the static
 * constructor stay shared by all instances.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
namespace Simple.Forms
{
    /// <summary>
    /// Modal replacement for MessageBox. Each static Show builds a new instance, shows it modally,
    /// reads the choice and disposes it, so no dialog is ever reused.
    /// </summary>
    public class MsgBox
        : ILForm
    {
        /// <summary> 以Owner为窗体属性的静态样式 </summary>
        public static FormAutoStyle BoxStyleParent { get { return MsgBox.s_boxStyleParent; } set { MsgBox.s_boxStyleParent = value; } }
        /// <summary>
        /// These values match the Win32 MB_ICON flags and the numeric values of MessageBoxIcon, so
        /// a MessageBoxIcon cast to UInt16 can be compared with them directly in SetParms.
        /// </summary>
        private const ushort MB_OK = 0x00;
        private const ushort MB_ICONHAND = 0x0010;
        private const ushort MB_ICONQUESTION = 0x0020;
        private const ushort MB_ICONEXCLAMATION = 0x0030;
        private const ushort MB_ICONASTERISK = 0x0040;
        /// <summary>
        /// Loaded once by the static constructor and shared by every dialog through
        /// picIcon.BackgroundImage, so no single instance may dispose them.
        /// </summary>
        private static Bitmap[] s_Images = new Bitmap[5];
        /// <summary>
        /// Window icons built from s_Images. Index i here always pairs with index i there, and
        /// SetParms picks both with the same index.
        /// </summary>
        private static Icon[] s_Icons = new Icon[5];
        private static void s_box_FormClosing(object sender, FormClosingEventArgs e) {
            if (e.CloseReason == CloseReason.None) {
                e.Cancel=true;
                (sender as Control).Hide();
            }
        }
        /// <summary>
        /// Plays the system sound for the given MB value. ShowDialog passes MB_CURRENT, so the
        /// sound follows the chosen icon.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern void MessageBeep(UInt16 uType);
        /// <summary>
        /// Typed nulls let the many Show overloads be called without a bare null literal, which
        /// would be ambiguous between overloads.
        /// </summary>
        public static readonly ILForm NULL_WIN= null;
        public static readonly string NULL_STR= null;
        public static readonly Exception NULL_ERR = null;
        /// <summary>
        /// Per-instance sound and icon selector. SetParms overwrites it from the icon argument
        /// before ShowDialog reads it for the beep.
        /// </summary>
        private UInt16 MB_CURRENT = MB_OK;

        /// <summary>
        /// The image index order is fixed and SetParms relies on it: 0 tips (default), 1 info, 2
        /// help, 3 warning, 4 error. Any failure here surfaces as a type initializer exception,
        /// leaving MsgBox unusable for the rest of the process.
        /// </summary>
        static  MsgBox() {
            // The five loads run in a fixed order, and the first one to throw ends the whole
            // block, so no partial set of images is ever used.
            try {
                Assembly assmbly = Assembly.GetExecutingAssembly();
                // GetManifestResourceStream returns null when the resource name is absent from the
                // assembly. FromStream then throws, and the catch below wraps that exception.
                Stream strm = assmbly.GetManifestResourceStream("Simple.Forms.Res.Box_Icon_Tips.ico");
                s_Images[0] =(Bitmap)Bitmap.FromStream(strm);
                strm = assmbly.GetManifestResourceStream("Simple.Forms.Res.Box_Icon_Info.ico");
                s_Images[1] = (Bitmap)Bitmap.FromStream(strm);
                strm = assmbly.GetManifestResourceStream("Simple.Forms.Res.Box_Icon_Help.ico");
                s_Images[2] = (Bitmap)Bitmap.FromStream(strm);
                strm = assmbly.GetManifestResourceStream("Simple.Forms.Res.Box_Icon_Warning.ico");
                s_Images[3] = (Bitmap)Bitmap.FromStream(strm);
                strm = assmbly.GetManifestResourceStream("Simple.Forms.Res.Box_Icon_Error.ico");
                s_Images[4] = (Bitmap)Bitmap.FromStream(strm);

                for (int i = 0; i < s_Images.Length; i++) {
                    // The icons wrap handles from GetHicon and stay alive for the process,
                    // matching s_Images by index.
                    s_Icons[i] = Icon.FromHandle(s_Images[i].GetHicon());
                }
                // Default style that Show applies to a dialog once it has an owner. Callers can
                // replace it through BoxStyleParent at any time.
                BoxStyleParent = FormAutoStyle.FromMainWindow;
            }
            catch(Exception ex) {
                // Rethrowing from a static constructor makes the runtime raise
                // TypeInitializationException on this and every later use of MsgBox, with this
                // exception as its inner one.
                throw new Exception("MsgBox类型初始化异常。", ex);
            }
        }

        /// <summary>
        /// Caller-owned checker. SetParms reads it to set up the check box, and OnFormClosing
        /// writes the final check state back into it.
        /// </summary>
        private AlertChecker _alertChecker = null;
        /// <summary>
        /// Help target, filled only when a non-empty hlpLink was passed. lnkHelp_LinkClicked opens
        /// it.
        /// </summary>
        private string link = string.Empty;

        /// <summary>
        /// The button the user pressed. It stays None unless DialogButton_Click runs, for example
        /// when the dialog is closed from the title bar.
        /// </summary>
        private DialogResult _result = DialogResult.None;

        /// <summary>
        /// Private, so instances come only from the static Show, and each one is used for a single
        /// display.
        /// </summary>
        private MsgBox()
        {
            InitializeComponent();
            // Clears the label's border, gradient and glow styling, overriding the Gray border set
            // by the designer, so the message renders as plain text.
            labMsg.BorderColor = Color.Transparent;
            labMsg.GradientEnd = Color.Transparent;
            labMsg.GradientStart = Color.Transparent;
            labMsg.LightWidth = 0;
            labMsg.Radius = 0;
            // Layout is done on showing, after SetParms has filled the AutoSize labels, so their
            // sizes are known.
            VisibleChanged += new EventHandler(MsgBox_VisibleChanged);
        }
        /// <summary>
        /// VisibleChanged also fires on hiding, so the Visible check keeps layout to the moment the
        /// dialog appears.
        /// </summary>
        private void MsgBox_VisibleChanged(object sender, EventArgs e) {
            if (Visible) UILayout();

        }
        private void Show() {}
        /// <summary>
        /// Beeps with the icon value. MB_OK (0) gives the default sound.
        /// </summary>
        private void ShowDialog() {
            MessageBeep(MB_CURRENT);
            // If showing fails, it is retried on the owner's thread. With no owner, the failure is
            // swallowed and _result stays None.
            try { base.ShowDialog(); }
            catch {
                if (Owner != null) {
                    Owner.Invoke((Action)(() => { base.ShowDialog(); })); 
                }
            }
        }
        /// <summary>
        /// Hides Form.DialogResult inside this class so callers here get the button actually
        /// clicked.
        /// </summary>
        private DialogResult DialogResult {
            get {
                return _result;
            }
        }
        /// <summary>
        /// Fills every control from the arguments and resolves the owner. It must run before
        /// showing, because UILayout measures what it sets. Any failure is rethrown wrapped, so
        /// Show never displays a half-filled dialog.
        /// </summary>
        private void SetParms(ILForm owner, string msgText, string caption, string errCode, string hlpMsg, string hlpLink, Exception ex, MessageBoxButtons button, MessageBoxIcon icon, AlertChecker alertChecker) {
            try
            {
                _alertChecker = alertChecker;
                labMsg.Text = msgText;
                // A null caption becomes an empty title, so the error-code suffix appended below
                // still has a string to join with.
                Text = string.IsNullOrEmpty(caption) ? string.Empty : caption;
                // An explicit owner is used as given, with none of the liveness or caption checks
                // applied to the active form below.
                if (owner != null)
                    Owner = owner;
                else
                {
                    // Without an explicit owner, the active form is preferred, but only if it is
                    // alive, is not another MsgBox and has a caption.
                    if (Form.ActiveForm != null && !Form.ActiveForm.IsDisposed &&
                        !Form.ActiveForm.GetType().Equals(this.GetType()) &&
                        Form.ActiveForm.Text.Length > 0)
                        Owner = Form.ActiveForm;
                    else if(!(Form.ActiveForm != null && Form.ActiveForm.Equals(this) && Owner != null)){
                        // Clears Owner unless this dialog is itself the active form and already
                        // has one. On a new instance Owner is normally null already, so the
                        // fallback loop then runs.
                        if (Owner != null) Owner = null;
                    }
                    // Fallback is the first live open form. Unlike the check above, this accepts
                    // other MsgBox instances and untitled forms.
                    if (Owner == null) {
                        // Application.OpenForms lists forms in the order they were opened, so the
                        // earliest live form that is not this dialog wins.
                        foreach (Form form in Application.OpenForms) {
                            if (!form.IsDisposed && !form.Equals(this)) {
                                Owner = form;
                                break;
                            }
                        }
                    }
                }
                // MessageBoxIcon values equal the MB_ICON constants. For example, Error (0x10)
                // maps to image 4 and Question (0x20) to image 2; None (0) and any unmatched value
                // use image 0.
                MB_CURRENT = (UInt16)icon;
                // Image 0, the tips icon, stays selected unless one of the cases below matches.
                int image = 0;
                switch (MB_CURRENT) {
                    // Hand shares the value 0x10 with Error and Stop, so all three show the error
                    // image.
                    case MB_ICONHAND: 
                        image = 4;
                        break;
                    case MB_ICONQUESTION:
                        image = 2;
                        break;
                    // Exclamation and Warning are both 0x30, so either one shows the warning
                    // image.
                    case MB_ICONEXCLAMATION:
                        image = 3;
                        break;
                    // Asterisk and Information are both 0x40, so either one shows the info image.
                    case MB_ICONASTERISK:
                        image = 1;
                        break;
                }
                // The title-bar icon is set from the same index, so it always matches the large
                // picture.
                picIcon.BackgroundImage = s_Images[image];
                Icon = s_Icons[image];
                // The checkbox shows only when there is a checker with non-empty CheckText.
                if (_alertChecker != null && !string.IsNullOrEmpty(_alertChecker.CheckText)) {
                    // The box starts in the checker's current state, so a value saved from an
                    // earlier dialog shows up again.
                    uCheck.Text = _alertChecker.CheckText;
                    uCheck.Visible = true;
                    uCheck.Checked = _alertChecker.IsChecked;
                }
                else uCheck.Visible = false;
                // Sets which buttons are visible before layout, because the auto-sized flpBtns
                // width feeds the width check in UILayout.
                SetButton(button);
                if (!string.IsNullOrEmpty(errCode))
                {
                    // The error code is appended to the title. With an empty caption the title is
                    // only the bracketed code.
                    Text = Text + "（错误代码：" + errCode + "）";
                }
                if (!string.IsNullOrEmpty(hlpMsg))
                {
                    // The prefix and a line break sit above the help text. The label auto-sizes,
                    // and UILayout stacks it under the message.
                    labHlp.Text = "帮助信息：\r\n" + hlpMsg;
                    labHlp.Visible = true;
                }
                else labHlp.Visible = false;

                if (!string.IsNullOrEmpty(hlpLink))
                {
                    // Kept in a field because the link label's click handler has no other way to
                    // reach the argument.
                    link = hlpLink;
                    lnkHelp.Visible = true;
                }
                else lnkHelp.Visible = false;

                if (ex != null)
                {
                    // ErrBuilder.ToErrText turns the exception into the text shown in the detail
                    // box.
                    txtDetail.Text = ErrBuilder.ToErrText(ex);
                    // Both start visible. UILayout then sets the form height to end above
                    // txtDetail, so the details start collapsed but stay ready for lnkDetail to
                    // reveal.
                    lnkDetail.Visible = txtDetail.Visible = true;
                    lnkDetail.Text = "查看详情>>";
                }
                else lnkDetail.Visible = txtDetail.Visible = false;
                // Reset so that closing without pressing a button returns None.
                _result = DialogResult.None;
            }
            catch(Exception exc) { throw new Exception("创建消息对话框失败。", exc); }
        }
        /// <summary>
        /// Applies the MessageBoxButtons choice to the seven fixed buttons, and also decides which
        /// button receives focus.
        /// </summary>
        private void SetButton(MessageBoxButtons button)
        {
            // Every case sets all seven buttons. Visible ones take flpBtns' fixed order (OK, Yes,
            // No, Cancel, Abort, Retry, Ignore), so RetryCancel shows Cancel before Retry. OK and
            // unknown values fall to default.
            switch (button)
            {
                case MessageBoxButtons.OKCancel:
                    btnOK.Visible = btnCancel.Visible = true;
                    btnYes.Visible = btnNo.Visible = btnAbort.Visible = btnRetry.Visible = btnIgnore.Visible = false; 
                    // Focus goes to the affirmative or most likely button of each set. Here that
                    // is OK, which is the first button in the row.
                    btnOK.Focus();
                    break;
                case MessageBoxButtons.YesNo:
                    btnYes.Visible = btnNo.Visible = true;
                    btnOK.Visible = btnCancel.Visible = btnAbort.Visible = btnRetry.Visible = btnIgnore.Visible = false;
                    btnYes.Focus();
                    break;
                case MessageBoxButtons.YesNoCancel:
                    btnYes.Visible = btnNo.Visible = btnCancel.Visible = true;
                    btnOK.Visible = btnAbort.Visible = btnRetry.Visible = btnIgnore.Visible = false; 
                    btnYes.Focus();
                    break;
                case MessageBoxButtons.RetryCancel:
                    btnRetry.Visible = btnCancel.Visible = true;
                    btnOK.Visible = btnNo.Visible = btnAbort.Visible = btnYes.Visible = btnIgnore.Visible = false;
                    btnRetry.Focus();
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    btnAbort.Visible = btnRetry.Visible = btnIgnore.Visible = true;
                    btnOK.Visible = btnYes.Visible = btnNo.Visible = btnCancel.Visible = false;
                    // Retry, the middle of the three buttons, gets focus rather than Abort.
                    btnRetry.Focus();
                    break;
                // Besides OK itself, any value without a case of its own gets a single OK button.
                default:
                    btnOK.Visible = true;
                    btnYes.Visible = btnNo.Visible = btnAbort.Visible = btnRetry.Visible = btnCancel.Visible = btnIgnore.Visible = false;
                    btnOK.Focus();
                    break;
            }
        }
        /// <summary>
        /// Sets the dialog's text colour once after the base load, before the first paint.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // ColorTable.CaptionText supplies the text colour, so it follows the library's colour
            // table rather than the designer value.
            this.ForeColor = ColorTable.CaptionText;
        }
        /// <summary>
        /// Stacks the visible text blocks with 10px gaps and puts the buttons under whichever is
        /// lower, the text or the icon. Example: labMsg bottom 60, picIcon bottom 106 gives
        /// flpBtns.Top 116.
        /// </summary>
        private void UILayout()
        {
            // Cleared first so the form can shrink. It is locked to the final size at the end.
            MinimumSize=Size.Empty;
            // labMsg auto-sizes, so long text widens the dialog.
            Width = labMsg.Right + 15;
            // Tracks the lowest text block placed so far. It starts at labMsg, which sits at its
            // designer position and is never moved.
            Control lastLabel = labMsg;
            if (labHlp.Visible)
            {
                // The help text goes 10px under the message. When labHlp is hidden, the link
                // stacks directly under the message instead.
                labHlp.Top = lastLabel.Bottom+10;
                lastLabel = labHlp;
            }
            if (lnkHelp.Visible)
            {
                // lnkHelp is anchored to the top and right, so only its Top changes here and it
                // keeps its distance from the right edge.
                lnkHelp.Top = lastLabel.Bottom + 10;
                lastLabel = lnkHelp;
            }
            // The buttons must clear the 64px icon as well as the text, so a one-line message
            // still leaves room for the picture.
            flpBtns.Top = (lastLabel.Bottom > picIcon.Bottom ?lastLabel.Bottom : picIcon.Bottom) + 10;
            // The check box sits in the button row, 13px below its top and at the left edge, next
            // to the buttons.
            uCheck.Top = flpBtns.Top + 13;
            // Height stops 8px under the buttons, while txtDetail starts 15px under them, so
            // details begin collapsed.
            Height = flpBtns.Bottom + 8;
            // Room for the check box, the button panel and a 35px margin. Example: a 78px check
            // box and a 132px two-button panel give 245.
            int preferWidth = uCheck.Width + flpBtns.Width + 35;
            // flpBtns is anchored top-right, so widening the form moves the buttons right and away
            // from the check box.
            if (Width < preferWidth) Width = preferWidth;
            if (txtDetail.Visible)
            {
                // txtDetail is anchored left and right, so the later 400px minimum stretches it as
                // well.
                txtDetail.Width = Width-12;
                // Placed after the width is final, 15px under the buttons, which is below the
                // collapsed height set above.
                txtDetail.Top = flpBtns.Bottom + 15;
                // Detail dialogs are at least 400px wide, so stack traces have usable room even
                // when the message is short.
                if (Width < 400) Width = 400;
            }
            //画面位置
            if (Owner == null)
            {
                // With no owner, the dialog is centred in the primary screen's working area.
                Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - Width) / 2, (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2);
            }
            else
            {
                // Centred on the owner. Example: an owner at (100,100) sized 800x600 and a dialog
                // sized 400x200 give (300,300). A dialog larger than its owner gets offsets below
                // the owner's corner.
                Location = new Point(Owner.Location.X + ((Owner.Width - Width) / 2), Owner.Location.Y + ((Owner.Height - Height) / 2));
                // Copying the owner's colour triggers OnBackColorChanged, which reskins the
                // buttons.
                BackColor = Owner.BackColor;
            }
            // Locking the minimum to the computed size keeps the dialog from being shrunk below
            // its layout while it is collapsed.
            MinimumSize = this.Size;
        }

        #region 静态显示消息

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(string msgText) { return MsgBox.Show(msgText, MsgBox.NULL_STR); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText,MessageBoxIcon icon) { return MsgBox.Show(MsgBox.NULL_WIN, msgText, NULL_STR, MessageBoxButtons.OK, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, MessageBoxIcon icon) { return MsgBox.Show(MsgBox.NULL_WIN, msgText, caption, MessageBoxButtons.OK, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption) { return MsgBox.Show(msgText, caption, MessageBoxButtons.OK); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, MessageBoxButtons button) { return MsgBox.Show(msgText, caption, button, MessageBoxIcon.None); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(MsgBox.NULL_WIN, msgText, caption, button, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, MessageBoxButtons button, MessageBoxIcon icon, AlertChecker alertChecker) { return MsgBox.Show(MsgBox.NULL_WIN, msgText, caption, button, icon,alertChecker); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(owner, msgText, caption, NULL_STR, NULL_STR, NULL_STR, NULL_ERR, button, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, MessageBoxButtons button, MessageBoxIcon icon, AlertChecker alertChecker) { return MsgBox.Show(owner, msgText, caption, NULL_STR, NULL_STR, NULL_STR, NULL_ERR, button, icon, alertChecker); }
        
        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, String errCode, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(null, msgText, caption, errCode, NULL_STR, NULL_STR, NULL_ERR, button, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, String errCode, String hlpMsg, String hlpLink) { return MsgBox.Show(null, msgText, caption, errCode, hlpMsg, hlpLink, NULL_ERR, MessageBoxButtons.OK, MessageBoxIcon.None); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, String errCode, String hlpMsg, String hlpLink, MessageBoxButtons button) { return MsgBox.Show(null, msgText, caption, errCode, hlpMsg, hlpLink, NULL_ERR, button, MessageBoxIcon.None); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, String errCode, String hlpMsg, String hlpLink, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(null, msgText, caption, errCode, hlpMsg, hlpLink, NULL_ERR, button, icon); }
        
        /// <summary> 显示消息 </summary>
        public static DialogResult Show(Exception ex) { return MsgBox.Show(null, ex.Message, "错误", ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, MessageBoxButtons.OK, MessageBoxIcon.Error); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String caption, Exception ex) { return MsgBox.Show(null, ex.Message, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, MessageBoxButtons.OK, ex == null ? MessageBoxIcon.None : MessageBoxIcon.Error); }
        
        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String caption, Exception ex, MessageBoxButtons button) { return MsgBox.Show(null, ex.Message, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, ex == null ? MessageBoxIcon.None : MessageBoxIcon.Error); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String caption, Exception ex, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(null, ex.Message, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, Exception ex) { return MsgBox.Show(null, msgText, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, MessageBoxButtons.OK, ex == null ? MessageBoxIcon.None : MessageBoxIcon.Error); }
        
        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, Exception ex, MessageBoxButtons button) { return MsgBox.Show(null, msgText, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, ex == null ? MessageBoxIcon.None : MessageBoxIcon.Error); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, Exception ex, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(null, msgText, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, icon); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(String msgText, String caption, Exception ex, MessageBoxButtons button, MessageBoxIcon icon, AlertChecker alertChecker) { return MsgBox.Show(null, msgText, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, icon, alertChecker); }
        
        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, Exception ex, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(owner, msgText, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, icon, null); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, Exception ex, MessageBoxButtons button, MessageBoxIcon icon, AlertChecker alertChecker) { return MsgBox.Show(owner, msgText, caption, ErrBuilder.GetErrCode(ex), ErrBuilder.GetHelpMessage(ex), ErrBuilder.GetHelpLink(ex), ex, button, icon, alertChecker); }
        
        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, String hlpMsg, String hlpLink, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(owner, msgText, caption, NULL_STR, hlpMsg, hlpLink, NULL_ERR, button, icon, null); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, String errCode, String hlpMsg, String hlpLink, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(owner, msgText, caption, errCode, hlpMsg, hlpLink, NULL_ERR, button, icon, null); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, String errCode, String hlpMsg, String hlpLink, Exception ex, MessageBoxButtons button, MessageBoxIcon icon) { return MsgBox.Show(owner, msgText, caption, errCode, hlpMsg, hlpLink, ex, button, icon, null); }

        /// <summary> 显示消息 </summary>
        public static DialogResult Show(ILForm owner, String msgText, String caption, String errCode, String hlpMsg, String hlpLink, Exception ex, MessageBoxButtons button, MessageBoxIcon icon, AlertChecker alertChecker) {
            // Entry point all other overloads reach. Off the UI thread, the call is re-run on
            // actForm's thread; there InvokeRequired is false, so the recursive call takes the
            // first branch.
            DialogResult result = DialogResult.None;
            // owner is used only when neither ILForm.MainWindow nor an active form exists; it only
            // picks the thread and does not set the dialog's owner.
            Form actForm = ILForm.MainWindow ?? Form.ActiveForm;
            // The explicit owner serves only as a last resort for picking the thread. Example:
            // with no main window and no active form, a worker-thread call marshals to owner's
            // thread.
            if (actForm == null && owner != null) actForm = owner;
            // With no form at all, there is no UI thread to marshal to, so the dialog is created
            // on the calling thread.
            if (actForm == null || !actForm.InvokeRequired) {
                // Each call gets a new instance, so state such as link or _alertChecker never
                // carries over between messages.
                MsgBox dlg = new MsgBox();
                // SetParms may assign dlg.Owner, and the branch below depends on whether it did.
                dlg.SetParms(owner, msgText, caption, errCode, hlpMsg, hlpLink, ex, button, icon, alertChecker);
                // This path calls Form.ShowDialog(IWin32Window) directly, not the private
                // ShowDialog, so it does not beep. BoxStyleParent is applied only when an owner
                // was found.
                if (dlg.Owner != null) {
                    // Applied before showing, so the dialog takes its style from the owner before
                    // the first paint.
                    dlg.AutoStyle = BoxStyleParent;
                    Form f = dlg.Owner;
                    // The explicit overload makes the owner modal-blocked for the lifetime of the
                    // dialog.
                    dlg.ShowDialog(f);
                    // The owner link is cleared before the dialog is disposed.
                    dlg.Owner = null;
                    // Returns keyboard focus to the owner once the modal loop has ended.
                    f.Activate();
                    // Setting TopMost on then off brings the owner to the front without leaving it
                    // topmost. It is skipped for a form that is already topmost, because the reset
                    // would clear that.
                    if (!f.TopMost) { f.TopMost = true; f.TopMost = false; }
                }
                else dlg.ShowDialog();
                // This reads the private DialogResult (_result), not Form.DialogResult. Closing
                // with the title-bar button leaves None.
                result = dlg.DialogResult;
                // Disposing releases the controls and the window. The shared static images remain
                // for later dialogs.
                dlg.Dispose();
            }else {
                // Signalled from inside the marshalled delegate once the nested Show has produced
                // a result.
                AutoResetEvent set = new AutoResetEvent(false);
                actForm.Invoke((Action)delegate() {
                    // The nested call runs on actForm's thread and writes the captured local
                    // result, which this thread returns after the wait.
                    result = Show(owner, msgText, caption, errCode, hlpMsg, hlpLink, ex, button, icon, alertChecker);
                    set.Set();
                });
                // Invoke already blocks until the delegate finishes, so the event is set by then
                // and WaitOne returns at once. Close releases the event's handle.
                set.WaitOne(); set.Close();
            }
            return result;
        }
        #endregion
        #region 按钮，链接事件

        /// <summary>
        /// Shared by all seven buttons. The choice is keyed on the control Name set in
        /// InitializeComponent, so renaming a button without updating these cases leaves _result at
        /// None.
        /// </summary>
        private void DialogButton_Click(Object sender, EventArgs e) {
            Button btn = sender as Button;
            switch (btn.Name) {
                case "btnOK":
                    _result = DialogResult.OK;
                    break;
                case "btnYes":
                    _result = DialogResult.Yes;
                    break;
                case "btnNo":
                    _result = DialogResult.No;
                    break;
                case "btnCancel":
                    _result = DialogResult.Cancel;
                    break;
                case "btnAbort":
                    _result = DialogResult.Abort;
                    break;
                case "btnRetry":
                    _result = DialogResult.Retry;
                    break;
                case "btnIgnore":
                    _result = DialogResult.Ignore;
                    break;
            }
            // Setting Form.DialogResult ends ShowDialog and gives the owner back its input (a plain
            // Hide leaves the owner disabled under Mono). The choice is kept in _result.
            base.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        /// <summary>
        /// Toggles the detail box by resizing the form. The text box itself stays visible and is
        /// only clipped by the form's bottom edge.
        /// </summary>
        private void lnkDetail_LinkClicked(object sender, EventArgs e)
        {
            // Collapsed state is detected by the form ending above txtDetail.Bottom.
            if (Height < txtDetail.Bottom)
            {
                // Expanded height ends 6px below the detail box. Example: with flpBtns.Bottom at
                // 139, txtDetail.Top is 154 and, at its 172px designer height, its Bottom is 326,
                // so Height becomes 332.
                Height = txtDetail.Bottom + 6;
                lnkDetail.Text = "<<隐藏详情";
                // The expanded size becomes the minimum, so resizing can only enlarge the details.
                MinimumSize = Size;
                // Resizing and maximizing are allowed only while the details are open. The
                // collapse branch turns both off again.
                CanResize = MaximizeBox = true;
            }
            else
            {
                // Same collapsed height as UILayout uses: 8px below the buttons.
                MinimumSize = new Size(Width, flpBtns.Bottom + 8);
                // Height takes the collapsed minimum, which moves the form edge back above
                // txtDetail.Top so the next click expands again.
                Height = MinimumSize.Height;
                lnkDetail.Text = "查看详情>>";
                CanResize = MaximizeBox = false;
            }
        }
        /// <summary>
        /// Opens the stored help target. It does nothing when no help link was given.
        /// </summary>
        private void lnkHelp_LinkClicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(link))
            {
                // Started through the shell, so a URL opens in the default browser. Failures
                // propagate out of this click handler.
                Process.Start(link);
            }
        }        
        #endregion

        /// <summary>
        /// Runs whenever BackColor changes, including when UILayout copies the owner's colour.
        /// </summary>
        protected override void OnBackColorChanged(EventArgs e) {
            base.OnBackColorChanged(e);
            // Guards calls made before InitializeComponent has created the buttons.
            if (btnOK != null) {
                // All seven buttons take ColorTable.BaseBack, whatever the new BackColor is, so
                // the buttons stay uniform on any owner colour.
                btnOK.SkinColor = btnYes.SkinColor =btnNo.SkinColor=btnAbort.SkinColor =
                btnRetry.SkinColor=btnCancel.SkinColor= btnIgnore.SkinColor = ColorTable.BaseBack;
            }
        }

        protected override void OnActivated(EventArgs e) {
            base.OnActivated(e);
        }

        /// <summary>
        /// Keeps the detail box filling the form whenever the user resizes or the dialog toggles
        /// between collapsed and expanded.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The detail box fills down to 8px above the bottom edge only while its top lies
            // inside the form, which avoids a negative height.
            if (txtDetail.Top<Height)
            {
                // Example: Height 332 with Top 154 gives a 170px box. In the collapsed state Top
                // lies below Height, so this line is skipped.
                txtDetail.Height = Height - txtDetail.Top - 8;
            }
        }

        /// <summary>
        /// Copies the check box state back whether the dialog closes by a button or from the title
        /// bar.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Copies the checkbox back to the caller's checker. When the box was hidden, uCheck
            // keeps its unchecked initial state, and that is what gets copied.
            if (_alertChecker != null) _alertChecker.IsChecked = uCheck.Checked;
        }

        /// <summary>
        /// Runs while the dialog still has its owner, because Show clears dlg.Owner only after
        /// ShowDialog returns.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Same on/off TopMost toggle as in Show, to raise the owner after the dialog closes.
            if (Owner != null) {
                // Raises the owner above other windows without leaving it topmost. Unlike the
                // matching toggle in Show, this one runs even when the owner was already topmost.
                Owner.TopMost = true; Owner.TopMost = false;
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Form dispose releases the window handle and the child controls that
            // InitializeComponent added.
            base.Dispose(disposing);
        }        

        /// <summary>
        /// Builds the controls with their designer positions and sizes, which UILayout later
        /// adjusts. The order of the flpBtns Controls.Add calls fixes the left-to-right order of
        /// the buttons, and each button's Name is the key DialogButton_Click switches on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgBox));
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.uCheck = new System.Windows.Forms.CheckBox();
            this.flpBtns = new System.Windows.Forms.FlowLayoutPanel();
            this.btnOK = new Simple.Forms.ILButton();
            this.btnYes = new Simple.Forms.ILButton();
            this.btnNo = new Simple.Forms.ILButton();
            this.btnCancel = new Simple.Forms.ILButton();
            this.btnAbort = new Simple.Forms.ILButton();
            this.btnRetry = new Simple.Forms.ILButton();
            this.btnIgnore = new Simple.Forms.ILButton();
            this.lnkDetail = new System.Windows.Forms.Label();
            this.txtDetail = new System.Windows.Forms.TextBox();
            this.labHlp = new System.Windows.Forms.Label();
            this.lnkHelp = new System.Windows.Forms.Label();
            this.labMsg = new Simple.Forms.SLabel();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.flpBtns.SuspendLayout();
            this.SuspendLayout();
            // 
            // picIcon
            // 
            this.picIcon.BackColor = System.Drawing.Color.Transparent;
            this.picIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picIcon.Location = new System.Drawing.Point(17, 42);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(64, 64);
            this.picIcon.TabIndex = 1;
            this.picIcon.TabStop = false;
            // 
            // uCheck
            // 
            this.uCheck.AutoSize = true;
            this.uCheck.BackColor = System.Drawing.Color.Transparent;
            this.uCheck.Location = new System.Drawing.Point(18, 142);
            this.uCheck.Name = "uCheck";
            this.uCheck.Size = new System.Drawing.Size(78, 16);
            this.uCheck.TabIndex = 2;
            this.uCheck.Text = "checkBox1";
            this.uCheck.UseVisualStyleBackColor = false;
            // 
            // flpBtns
            // 
            this.flpBtns.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.flpBtns.AutoSize = true;
            this.flpBtns.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flpBtns.BackColor = System.Drawing.Color.Transparent;
            this.flpBtns.Controls.Add(this.btnOK);
            this.flpBtns.Controls.Add(this.btnYes);
            this.flpBtns.Controls.Add(this.btnNo);
            this.flpBtns.Controls.Add(this.btnCancel);
            this.flpBtns.Controls.Add(this.btnAbort);
            this.flpBtns.Controls.Add(this.btnRetry);
            this.flpBtns.Controls.Add(this.btnIgnore);
            this.flpBtns.Location = new System.Drawing.Point(114, 129);
            this.flpBtns.Name = "flpBtns";
            this.flpBtns.Size = new System.Drawing.Size(462, 29);
            this.flpBtns.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.Location = new System.Drawing.Point(3, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnOK.Size = new System.Drawing.Size(60, 23);
            this.btnOK.SkinColor = System.Drawing.Color.Transparent;
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定(&O)";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // btnYes
            // 
            this.btnYes.BackColor = System.Drawing.Color.Transparent;
            this.btnYes.Location = new System.Drawing.Point(69, 3);
            this.btnYes.Name = "btnYes";
            this.btnYes.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnYes.Size = new System.Drawing.Size(60, 23);
            this.btnYes.SkinColor = System.Drawing.Color.Transparent;
            this.btnYes.TabIndex = 0;
            this.btnYes.Text = "是(&Y)";
            this.btnYes.UseVisualStyleBackColor = false;
            this.btnYes.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // btnNo
            // 
            this.btnNo.BackColor = System.Drawing.Color.Transparent;
            this.btnNo.Location = new System.Drawing.Point(135, 3);
            this.btnNo.Name = "btnNo";
            this.btnNo.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnNo.Size = new System.Drawing.Size(60, 23);
            this.btnNo.SkinColor = System.Drawing.Color.Transparent;
            this.btnNo.TabIndex = 0;
            this.btnNo.Text = "否(&N)";
            this.btnNo.UseVisualStyleBackColor = false;
            this.btnNo.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.Location = new System.Drawing.Point(201, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnCancel.Size = new System.Drawing.Size(60, 23);
            this.btnCancel.SkinColor = System.Drawing.Color.Transparent;
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // btnAbort
            // 
            this.btnAbort.BackColor = System.Drawing.Color.Transparent;
            this.btnAbort.Location = new System.Drawing.Point(267, 3);
            this.btnAbort.Name = "btnAbort";
            this.btnAbort.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnAbort.Size = new System.Drawing.Size(60, 23);
            this.btnAbort.SkinColor = System.Drawing.Color.Transparent;
            this.btnAbort.TabIndex = 0;
            this.btnAbort.Text = "终止(&A)";
            this.btnAbort.UseVisualStyleBackColor = false;
            this.btnAbort.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // btnRetry
            // 
            this.btnRetry.BackColor = System.Drawing.Color.Transparent;
            this.btnRetry.Location = new System.Drawing.Point(333, 3);
            this.btnRetry.Name = "btnRetry";
            this.btnRetry.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnRetry.Size = new System.Drawing.Size(60, 23);
            this.btnRetry.SkinColor = System.Drawing.Color.Transparent;
            this.btnRetry.TabIndex = 0;
            this.btnRetry.Text = "重试(&R)";
            this.btnRetry.UseVisualStyleBackColor = false;
            this.btnRetry.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // btnIgnore
            // 
            this.btnIgnore.BackColor = System.Drawing.Color.Transparent;
            this.btnIgnore.Location = new System.Drawing.Point(399, 3);
            this.btnIgnore.Name = "btnIgnore";
            this.btnIgnore.RoundStyle = Simple.Forms.RoundStyle.All;
            this.btnIgnore.Size = new System.Drawing.Size(60, 23);
            this.btnIgnore.SkinColor = System.Drawing.Color.Transparent;
            this.btnIgnore.TabIndex = 0;
            this.btnIgnore.Text = "忽略(&I)";
            this.btnIgnore.UseVisualStyleBackColor = false;
            this.btnIgnore.Click += new System.EventHandler(this.DialogButton_Click);
            // 
            // lnkDetail
            // 
            this.lnkDetail.AutoSize = true;
            this.lnkDetail.BackColor = System.Drawing.Color.Transparent;
            this.lnkDetail.ForeColor = System.Drawing.Color.Blue;
            this.lnkDetail.Location = new System.Drawing.Point(16, 116);
            this.lnkDetail.Name = "lnkDetail";
            this.lnkDetail.Size = new System.Drawing.Size(65, 12);
            this.lnkDetail.TabIndex = 4;
            this.lnkDetail.TabStop = true;
            this.lnkDetail.Text = "查看详情>>";
            this.lnkDetail.Click += new System.EventHandler(this.lnkDetail_LinkClicked);
            // 
            // txtDetail
            // 
            this.txtDetail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDetail.BackColor = System.Drawing.SystemColors.Window;
            this.txtDetail.Location = new System.Drawing.Point(6, 177);
            this.txtDetail.Multiline = true;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            this.txtDetail.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetail.Size = new System.Drawing.Size(575, 172);
            this.txtDetail.TabIndex = 5;
            // 
            // labHlp
            // 
            this.labHlp.AutoSize = true;
            this.labHlp.BackColor = System.Drawing.Color.Transparent;
            this.labHlp.Location = new System.Drawing.Point(97, 70);
            this.labHlp.Name = "labHlp";
            this.labHlp.Size = new System.Drawing.Size(41, 12);
            this.labHlp.TabIndex = 6;
            this.labHlp.Text = "label1";
            // 
            // lnkHelp
            // 
            this.lnkHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lnkHelp.AutoSize = true;
            this.lnkHelp.BackColor = System.Drawing.Color.Transparent;
            this.lnkHelp.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lnkHelp.ForeColor = System.Drawing.Color.Blue;
            this.lnkHelp.Location = new System.Drawing.Point(489, 107);
            this.lnkHelp.Name = "lnkHelp";
            this.lnkHelp.Size = new System.Drawing.Size(85, 13);
            this.lnkHelp.TabIndex = 7;
            this.lnkHelp.TabStop = true;
            this.lnkHelp.Text = "查看帮助信息";
            this.lnkHelp.Click += new System.EventHandler(this.lnkHelp_LinkClicked);
            // 
            // labMsg
            // 
            this.labMsg.AutoSize = true;
            this.labMsg.BackColor = System.Drawing.Color.Transparent;
            this.labMsg.BackgroundAnchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.labMsg.BackgroundFeatheredStyle = ((Simple.Forms.FeatheredStyle)((Simple.Forms.FeatheredStyle.Bottom | Simple.Forms.FeatheredStyle.Right)));
            this.labMsg.BorderColor = System.Drawing.Color.Gray;
            this.labMsg.FeatheredColor = System.Drawing.Color.Transparent;
            this.labMsg.GlassHeight = 0F;
            this.labMsg.GradientStart = System.Drawing.Color.Transparent;
            this.labMsg.InnerBorder = true;
            this.labMsg.LightWidth = 0;
            this.labMsg.Location = new System.Drawing.Point(97, 45);
            this.labMsg.Name = "labMsg";
            this.labMsg.Radius = 0;
            this.labMsg.RoundStyle = Simple.Forms.RoundStyle.All;
            this.labMsg.Size = new System.Drawing.Size(47, 15);
            this.labMsg.TabIndex = 8;
            this.labMsg.Text = "sLabel1";
            // 
            // MsgBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.SkyBlue;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(587, 355);
            this.Controls.Add(this.labHlp);
            this.Controls.Add(this.lnkHelp);
            this.Controls.Add(this.labMsg);
            this.Controls.Add(this.txtDetail);
            this.Controls.Add(this.lnkDetail);
            this.Controls.Add(this.flpBtns);
            this.Controls.Add(this.uCheck);
            this.Controls.Add(this.picIcon);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IconImage = ((System.Drawing.Bitmap)(resources.GetObject("$this.IconImage")));
            this.IconMargin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgBox";
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.flpBtns.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        /// <summary>
        /// Backing field for BoxStyleParent. It is shared by all dialogs and first set by the
        /// static constructor.
        /// </summary>
        private static FormAutoStyle s_boxStyleParent;
        private System.ComponentModel.IContainer components = null;
        private ILButton btnOK;
        private ILButton btnAbort;
        private ILButton btnRetry;
        private ILButton btnCancel;
        /// <summary>
        /// Protected so derived forms can restyle the icon, check box, button panel and links. The
        /// buttons and the message label stay private.
        /// </summary>
        protected System.Windows.Forms.PictureBox picIcon;
        protected System.Windows.Forms.CheckBox uCheck;
        protected System.Windows.Forms.FlowLayoutPanel flpBtns;
        protected System.Windows.Forms.Label lnkDetail;
        private ILButton btnYes;
        private ILButton btnNo;
        /// <summary>
        /// Read-only multiline box that holds the exception text. Its Top and Height are managed by
        /// UILayout, OnSizeChanged and lnkDetail_LinkClicked.
        /// </summary>
        private System.Windows.Forms.TextBox txtDetail;
        protected System.Windows.Forms.Label lnkHelp;
        protected System.Windows.Forms.Label labHlp;
        private ILButton btnIgnore;
        private SLabel labMsg;
    }
}
