/*
 * Loads the "ProxySettings" config group into the radio buttons and text boxes, writes them back
 * when the user confirms, and can test an HTTP or SOCKS5 proxy against the server. OnLoad checks
 * the radio that matches the stored "proxy" attribute, then fills the fields. Each radio change
 * runs RadioProxy_CheckedChanged, which enables or disables the inputs and sets a default port.
 * btnOK_Click saves the values, flushes the config and calls ReqHelper.ReadProxySettings.
 * btnTest_Click runs the test on a pool thread and uses Invoke to show results and re-enable the
 * inputs.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Bus.Tools;
using Simple;
using Simple.Config;
using Simple.Forms;
using Simple.Net;
using Expansion = Simple.Expansion;

namespace MasterBus
{
    /// <summary>
    /// 联系背景设置窗体
    /// </summary>
    public partial class FrmContactSet : Simple.Forms.ILForm
    {
        /// <summary>
        /// 初始化联系背景设置窗体实例。
        /// </summary>
        public FrmContactSet ()
        {
            InitializeComponent ();
        }

        #region 窗体事件及重写
        /// <summary>
        /// All four radios route here, so the branch depends only on which radio sent the event.
        /// </summary>
        private void RadioProxy_CheckedChanged ( object sender, EventArgs e )
        {
            if ( sender == radNoProxy || sender == radIEProxy )
                SetInput ( false );
            else
                SetInput ( true );

            // For example, picking SOCKS5 replaces any typed port with "1080"; this assignment
            // also raises txtPort_TextChanged.
            if ( sender == radHTTP ) txtPort.Text = "80";
            else if ( sender == radSOCKS5 ) txtPort.Text = "1080";
        }
        private void SetInput ( bool enable )
        {
            btnTest.Enabled = labHost.Enabled = labPort.Enabled = labUid.Enabled = labPwd.Enabled =
                txtHost.Enabled = txtPort.Enabled = txtUid.Enabled = txtPwd.Enabled = enable;
        }

        private void btnOK_Click ( object sender, EventArgs e )
        {
            SettingsCollection proxySetting = AppConfig.Default.Groups["ProxySettings"];
            if ( proxySetting == null )
            {
                proxySetting = new SettingsCollection ( new System.Xml.Linq.XElement ( "ProxySettings" ), "set", "key", "value", true, false );
                AppConfig.Default.Groups.Add ( proxySetting );
            }
            // The proxy type goes into the group's "proxy" attribute. No proxy is stored as an
            // empty string, which OnLoad's default branch maps back to radNoProxy.
            if ( radIEProxy.Checked )
                proxySetting.Attributes ["proxy"] = "IE";
            else if ( radHTTP.Checked )
                proxySetting.Attributes ["proxy"] = "HTTP";
            else if ( radSOCKS5.Checked )
                proxySetting.Attributes ["proxy"] = "SOCKS5";
            else
                proxySetting.Attributes ["proxy"] = string.Empty;

            proxySetting ["host"] = txtHost.Text;
            proxySetting ["port"] = txtPort.Text;
            proxySetting ["uid"] = txtUid.Text;
            // The password is stored through TextEncoder.Encrypt, and OnLoad reverses it with
            // TextEncoder.Decrypt.
            proxySetting ["pwd"] = TextEncoder.Encrypt ( txtPwd.Text );

            // The settings are flushed before ReqHelper is told to read the proxy settings.
            AppConfig.Default.Flush ();
            ReqHelper.ReadProxySettings ();

            // Setting DialogResult closes the form when it was opened with ShowDialog.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// The designer gives btnCancel DialogResult.Cancel, so the click closes the dialog without
        /// this handler doing anything.
        /// </summary>
        private void btnCancel_Click ( object sender, EventArgs e )
        {
        }

        /// <summary>
        /// 读取已保存的代理设置并显示。
        /// </summary>
        protected override void OnLoad ( EventArgs e )
        {
            base.OnLoad ( e );

            SettingsCollection proxySetting = AppConfig.Default.Groups["ProxySettings"];
            // If the group is absent, no radio is checked and the fields keep their designer
            // state.
            if ( proxySetting != null )
            {
                switch ( proxySetting.Attributes ["proxy"] )
                {
                    case "IE":
                        radIEProxy.Checked = true;
                        break;
                    case "HTTP":
                        radHTTP.Checked = true;
                        break;
                    case "SOCKS5":
                        radSOCKS5.Checked = true;
                        break;
                    default:
                        radNoProxy.Checked = true;
                        break;
                }
                // The fields are filled after the radio is checked, so the saved port replaces the
                // default port that the radio handler just wrote.
                txtHost.Text = proxySetting["host"];
                txtPort.Text = proxySetting["port"];
                txtUid.Text = proxySetting["uid"];
                txtPwd.Text = TextEncoder.Decrypt ( proxySetting["pwd"] );
            }
        }
        /// <summary>
        /// A port must be 1 to 5 digits and at most 65535. For example, "70000" matches the pattern
        /// but fails the range, so under HTTP it becomes "80". Empty text fails the pattern too.
        /// Because the regex limits the text to 5 digits, int.Parse cannot overflow. The check runs
        /// only while the box is enabled.
        /// </summary>
        private void txtPort_TextChanged ( object sender, EventArgs e )
        {
            if ( txtPort.Enabled && (
                    !Regex.IsMatch ( txtPort.Text, @"^\d{1,5}$", RegexOptions.IgnoreCase ) ||
                    int.Parse ( txtPort.Text ) > 65535 ) )
            {
                if ( radHTTP.Checked )
                    txtPort.Text = "80";
                else if ( radSOCKS5.Checked )
                    txtPort.Text = "1080";
                else
                    txtPort.ResetText ();
            }
        }
        #endregion


        private void btnTest_Click ( object sender, EventArgs e )
        {
            // The inputs and the panel stay disabled until the final Invoke re-enables them.
            SetInput ( false );
            pnlProxy.Enabled = false;

            ProxyBase proxy = null;
            if ( radHTTP.Checked )
            {
                proxy = new HttpProxy (
                    txtHost.Text,
                    Expansion.ToInt32 ( txtPort.Text, 0 )
                    );
                proxy.UserName = txtUid.Text;
                proxy.PassWord = txtPwd.Text;
            }
            else if ( radSOCKS5.Checked )
            {
                proxy = new Socks5Proxy (
                    txtHost.Text,
                    Expansion.ToInt32 ( txtPort.Text, 0 )
                    );
                proxy.UserName = txtUid.Text;
                proxy.PassWord = txtPwd.Text;
            }
            else
            {
                // With no proxy or the IE setting there is nothing to test, so the inputs are
                // re-enabled at once.
                SetInput ( true );
                pnlProxy.Enabled = true;
                return;
            }

            // The request blocks in WaitResponse, so it runs off the UI thread, and every control
            // or message box access goes through Invoke.
            ThreadPool.QueueUserWorkItem ( delegate ( object state )
            {
                try
                {
                    THHPRequest req = new THHPRequest ();
                    req.Proxy = proxy;
                    req.Contact ( ReqHelper.ServerHost, ReqHelper.ServerTHHPPort );
                    THHPResponse resp = req.ExecFullName ( "UserCore.UserService:TestGet" );
                    resp.WaitResponse ();
                    string responseStr = resp.ReceiveText ();
                    resp.Close ();
                    resp.Dispose ();

                    // The test counts as a success only when the response code is noError and the
                    // body is exactly "1". Otherwise the body is shown to the user.
                    if ( resp.ResponseCode == (short)THHPResponse.ServerErrorType.noError && responseStr.Equals ( "1" ) )
                        this.Invoke ( new Action ( delegate
                         {
                             MsgBox.Show ( "代理服务器可用！", "成功" );
                         } ) );
                    else
                        this.Invoke ( new Action ( delegate
                         {
                             MsgBox.Show ( "代理服务器无法使用：" + responseStr, "失败", MessageBoxButtons.OK, MessageBoxIcon.Error );
                         } ) );
                }
                catch ( Exception ex )
                {

                    // Invoke is skipped once the form is disposed or hidden, because invoking on a
                    // disposed form throws.
                    if ( !this.IsDisposed && this.Visible )
                        this.Invoke ( new Action ( delegate
                        {
                            MsgBox.Show ( "代理服务器无法使用：" + ex.Message, "失败", ex, MessageBoxButtons.OK, MessageBoxIcon.Error );
                        } ) );
                }

                // This runs after both the success path and the exception path, and restores the
                // inputs and the panel.
                if ( !this.IsDisposed && this.Visible )
                    this.Invoke ( new Action ( delegate
                    {
                        SetInput ( true );
                        pnlProxy.Enabled = true;
                    } ) );
            } );
        }
    }
}
