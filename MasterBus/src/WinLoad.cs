/*
 * Runs the login splash window: the constructor picks and sizes the background image, and OnLoad
 * logs in on a thread-pool worker and then closes the form with a DialogResult. When the network
 * is available, the worker sends the credentials to the server, parses the session code and the
 * first "g" element's id from the reply, and syncs data for that id. When it is not, it accepts
 * the login only against a matching saved recent-login entry and a GID stored by an earlier online
 * login. Every result, success or failure, ends in CloseReturn: OK for success, Abort after an
 * error box. UI updates from the worker go through ShowText, AddProc and CloseReturn, which
 * marshal to the UI thread with Invk.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Bus.Tools;
using System.IO;
using System.Threading;
using Simple;
using Simple.Forms;
using Simple.Net;
using System.Xml.Linq;

namespace MasterBus
{
    public partial class WinLoad : Form
    {
        /// <summary>
        /// Credentials and options passed in by the caller. The worker reads them for the server
        /// request, the offline password check, the recent-login record and the per-user GID
        /// settings key.
        /// </summary>
        private string _uname = string.Empty;
        private string _upwd = string.Empty;
        private bool _remPwd = false;
        private bool _autoLog = false;

        public WinLoad(string uname, string upwd, bool remPwd, bool autoLog)
        {
            InitializeComponent();
            _uname = uname;
            _upwd = upwd;
            _remPwd = remPwd;
            _autoLog = autoLog;

            if (!OEMConfig.OC.IsEmpty)
            {
                this.Text = OEMConfig.OC.Name;
            }

            // Default background file, used unless a date-specific face from LoadingFace.cfg is
            // found below.
            string loadFile = Bus.Tools.Pather.ResDirectory + "Owner.lg";

            //检查是否存在加载图片设置文件
            string faceConfig = Path.Combine(Pather.ResDirectory, "LoadingFace.cfg");
            if (File.Exists(faceConfig))
            {
                //如果有设置文件，读取今天的启动图片
                XElement xeSet = XElement.Load(faceConfig);
                // Only a face element whose "at" attribute equals today's date, formatted as
                // yyyy-MM-dd, matches. When several match, the first in document order wins.
                var xeFace = xeSet.Elements("face").Where((f) => f.Attr("at") == Bus.Tools.XDate.Today.ToString("yyyy-MM-dd")).FirstOrDefault();
                if (xeFace != null && xeFace.HasAttributes)
                {
                    //如果有，则更换图片
                    string tmpFace = Path.Combine(Pather.ResDirectory, "SysAct\\" + Path.GetFileName(xeFace.Attr("f")));
                    if (File.Exists(tmpFace)) loadFile = tmpFace;
                }
            }

            // Image fallback order: the chosen file if it exists, then the OEM load face, then the
            // built-in resource. Whichever is used also sets the form size on the next lines.
            if (File.Exists(loadFile))
                pnl.SBackImage = Images.ReadFile(loadFile, true, null, null);
            else if (!OEMConfig.OC.IsEmpty && !string.IsNullOrEmpty(OEMConfig.OC.LoadFace))
                pnl.SBackImage = Images.ReadOEMRes(OEMConfig.OC.LoadFace);
            else
                pnl.SBackImage = Properties.Resources.LoadBack;
            this.Size = pnl.SBackImage.Size;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            MsgBox.BoxStyleParent = FormAutoStyle.AutoParentStyle;
            labStus.Text = "正在与服务器握手……";
            // The login runs off the UI thread so the window keeps painting while it waits on the
            // network.
            System.Threading.ThreadPool.QueueUserWorkItem((state) =>
                {
                    NetWatcher.Initialization();
                    string text = string.Empty;
                    if (NetWatcher.Connected)
                    {
                        // The server method name and argument order here must match ReloginArgs
                        // set further down.
                        var response = ReqHelper.Get("UserCore.UserService:GMasterLogin", new object[] { _uname, _upwd });
                        response.WaitResponse();
                        text = response.ReceiveText();
                        response.Close(); response.Dispose();

                        ShowText("与服务器握手成功……");
                        // First progress step, after the handshake. The bar's Maximum is 9 with
                        // Step 1, so the remaining steps come from the login step and the SyncData
                        // callbacks.
                        AddProc();
                        if (!response.ResponseCode.Equals((short)THHPResponse.ServerErrorType.noError))
                        {
                            //请求服务失败
                            Invk(() =>
                            {
                                MsgBox.Show((Owner as ILForm), "登录失败。" + text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                CloseReturn(DialogResult.Abort);
                            });
                            return;
                        }
                        else
                        {
                            //添加到最近登录项
                            RecentLogin.Set(_uname, _remPwd ? _upwd : string.Empty, _autoLog);
                        }
                    }
                    else
                    {
                        //检查当前登录项中，是否有该帐号
                        var ri = RecentLogin.GetRecentLogin(_uname);
                        if (ri == null)
                        {
                            //无
                            Invk(() =>
                                                    {
                                                        MsgBox.Show((Owner as ILForm), "请检查计算机是否正确连接到互联网。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                        CloseReturn(DialogResult.Abort);
                                                    });
                            return;
                        }
                        else
                        {
                            // An entry saved with an empty password never allows an offline login,
                            // even when the typed password is also empty.
                            if (ri.UserPwd.IsNullOrEmpty() || !ri.UserPwd.Equals(_upwd))
                            {
                                //有，但密码错误
                                Invk(() =>
                                                                    {
                                                                        MsgBox.Show((Owner as ILForm), "用户名或密码错误。", "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                                                        CloseReturn(DialogResult.Abort);
                                                                    });
                                return;
                            }
                            else if (ri.UserPwd.Equals(_upwd))
                            {
                                //有，且密码正确
                                text = "OFF_LINE";
                            }
                        }
                    }

                    // "OFF_LINE" is a marker set only by the offline branch above. Any other
                    // non-empty text is a server reply.
                    if (text != "OFF_LINE" && !string.IsNullOrEmpty(text))
                    {
                        //登录成功且正常登录
                        string[] sArr = text.Split(new char[] { '|' }, 2);
                        if (sArr.Length < 2)
                        {
                            Invk(() =>
                            {
                                MsgBox.Show((Owner as ILForm), "无效的园长帐号。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                CloseReturn(DialogResult.Abort);
                            });
                            return;
                        }
                        else
                        {
                            text = sArr[1];
                        }
                        XElement xe = XElement.Parse(text);
                        // The session code and relogin data are set before the garden checks, so
                        // they remain set even if those checks then abort.
                        ReqHelper.SessionCode = sArr[0];
                        ReqHelper.ReloginMethod = "UserCore.UserService:GMasterLogin";
                        ReqHelper.ReloginArgs = new object[] { _uname, _upwd };
                        ShowText("登录成功……");
                        AddProc();
                        XElement[] xes = xe.Elements("g").ToArray();
                        if (xes.Length < 1)
                        {
                            //非园长帐号
                            Invk(() =>
                            {
                                MsgBox.Show((Owner as ILForm), "无效的园长帐号。" + text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                CloseReturn(DialogResult.Abort);
                            });
                            return;
                        }
                        // Only the first "g" element is used. A missing or non-numeric id becomes
                        // 0 and is rejected by the next check.
                        int gid = Simple.Expansion.ToInt32(xes[0].Attr("id"), 0);
                        if (gid < 1)
                        {
                            Invk(() =>
                            {
                                MsgBox.Show((Owner as ILForm), "用户名或密码错误。" + text, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                CloseReturn(DialogResult.Abort);
                            });
                            return;
                        }
                        //将GID保存到本地
                        ShowText("开始同步数据……");
                        // SyncData reports each stage through the callbacks: a progress step per
                        // call to the first, and a status line per call to the second.
                        if (!DataLoader.SyncData(gid, () => { AddProc(); }, (tx) => { ShowText(tx); }))
                        {
                            Invk(() =>
                            {
                                MsgBox.Show((Owner as ILForm), "同步数据失败。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                CloseReturn(DialogResult.Abort);
                            });
                            return;
                        }
                        // The GID is saved only after a successful sync. This stored value is what
                        // the offline branch needs.
                        Simple.Config.AppConfig.DefaultDbSettings["GID_" + _uname] = gid.ToString();

                        // CloseReturn marshals itself to the UI thread, so calling it from the
                        // worker is fine.
                        CloseReturn(DialogResult.OK);
                    }
                    else if (text == "OFF_LINE" && !Simple.Expansion.IsNullOrEmpty(Simple.Config.AppConfig.DefaultDbSettings["GID_" + _uname]))
                    {
                        //离线
                        Bus.Core.GardenInfo.InitCurrent(Simple.Expansion.ToInt32(Simple.Config.AppConfig.DefaultDbSettings["GID_" + _uname], 0));
                        // Offline login sets the current garden, user and user path from local
                        // data only, with no sync.
                        Bus.Core.UserInfo.InitCurrent(_uname, _upwd);
                        Pather.InitUserPath(_uname);
                        CloseReturn(DialogResult.OK);
                    }
                    else
                    {
                        // This branch covers an empty server reply, and an offline login for a
                        // user with no GID stored by an earlier online login.
                        Invk(() =>
                        {
                            MsgBox.Show((Owner as ILForm), text == "OFF_LINE" ? "请检查计算机是否正确连接到互联网。" : "无效的园长帐号。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            CloseReturn(DialogResult.Abort);
                        });
                    }
                });
        }

        private void AddProc()
        {
            // When called from the worker, this re-enters itself on the UI thread, so PerformStep
            // always runs there.
            if (proBar.InvokeRequired) Invk(() => AddProc());
            else proBar.PerformStep();
        }

        private void ShowText(string text)
        {
            if (labStus.InvokeRequired) Invk(() => labStus.Text = text);
            else labStus.Text = text;
        }

        private void Invk(Action a)
        {
            // Invoke is synchronous, so the worker waits until the delegate finishes. Because of
            // this, a message box shown this way blocks the worker until the user dismisses it.
            this.Invoke(a);
        }

        private void CloseReturn(DialogResult result)
        {
            if (this.InvokeRequired) Invk(() => CloseReturn(result));
            else
            {
                // Restores the message-box style that OnLoad switched to AutoParentStyle while
                // this window was open.
                MsgBox.BoxStyleParent = FormAutoStyle.AutoChildStyle;
                this.DialogResult = result;
                this.Close();
            }
        }
    }
}
