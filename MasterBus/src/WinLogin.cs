/*
 * A login dialog that pre-fills its fields from RecentLogin entries. When the first entry is
 * marked for auto login and has a stored password, it clicks Login itself once the form is shown.
 * Login opens WinLoad with the entered values, and this form closes with OK only if WinLoad
 * returns OK.
 */
using System;
using System.Windows.Forms;
using Bus.Tools;
using Simple;
using Simple.Forms;

namespace MasterBus
{
    /// <summary>
    /// 园长登录窗体
    /// </summary>
    public partial class WinLogin : ILForm
    {
        public WinLogin()
        {
            InitializeComponent();

            //载入最近登录项
            cmbUser.Items.AddRange(RecentLogin.GetLogins());
            // Selecting index 0 fires cmbUser_SelectedIndexChanged, which fills the password and
            // check boxes.
            if (cmbUser.Items.Count > 0)
                cmbUser.SelectedIndex = 0;
        }

        /// <summary>
        /// Auto login runs in OnShown rather than the constructor, so the form is already visible
        /// as the owner of WinLoad.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            //自动登录
            var li = cmbUser.SelectedItem as RecentLogin.LoginItem;
            // Both the AutoLogin flag and a non-empty stored password are required; otherwise the
            // user logs in by hand.
            if (li != null && li.AutoLogin && !li.UserPwd.IsNullOrEmpty())
                btnLogin.PerformClick();
        }

        private void cmbUser_SelectedIndexChanged(object sender, EventArgs e)
        {
            var li = cmbUser.SelectedItem as RecentLogin.LoginItem;
            // Typed text that matches no item gives a null SelectedItem, and the fields are left
            // alone.
            if (li == null) return;
            // A password is stored only when it was remembered.
            txtPwd.Text = li.UserPwd;
            chkRemPwd.Checked = !li.UserPwd.IsNullOrEmpty();
            chkAutoLog.Checked = li.AutoLogin;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // The user name is trimmed before checking, but the password is checked and passed
            // exactly as typed.
            if (cmbUser.Text.Trim().IsNullOrEmpty() || txtPwd.Text.IsNullOrEmpty())
            {
                MsgBox.Show(this, "请输入用户名和密码。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // WinLoad receives the remember-password and auto-login choices along with the
            // credentials.
            using (var load = new WinLoad(cmbUser.Text.Trim(), txtPwd.Text, chkRemPwd.Checked, chkAutoLog.Checked))
            {
                if (load.ShowDialog(this) == DialogResult.OK)
                {
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
            }
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            using (var set = new FrmContactSet())
                set.ShowDialog(this);
        }
    }
}
