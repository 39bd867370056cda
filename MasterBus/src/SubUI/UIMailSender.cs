/*
 * Lists inbox messages (system announcements and user messages) and lets the user mark them read,
 * tag them, delete them, or switch to a compose panel. On load it syncs tags when connected,
 * receives mail, then fills the list. Every later change writes through BusMail or MailTag and
 * then rebuilds the whole list with ListMails. Composing edits one _draft: recipients come from
 * the right bar's checked items or from Reply, and attachments join it as soon as they are picked.
 * Send stamps the remaining fields, sends, then starts a fresh draft that keeps the recipient IDs.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Bus.Core;
using Bus.Max;
using Bus.Tools;
using MasterBus.Utils;
using Simple.Forms;

namespace MasterBus.SubUI
{
    /// <summary>
    /// 我的消息：收到的消息（状态、标签、删除）和写消息，收件人在右侧栏中勾选
    /// </summary>
    public partial class UIMailSender : UserControl, IMaxChild
    {
        /// <summary>
        /// Right-side panel returned by RightArea; its check changes set the draft's recipients,
        /// and cmsTo switches it between the teacher list and a class's children.
        /// </summary>
        UIMailSendRight _rightBar = new UIMailSendRight();

        /// <summary>
        /// 正在写的消息，附件在选取时加入
        /// </summary>
        BusMail _draft = new BusMail();

        public UIMailSender()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Subscribed in OnLoad, so recipient checks reach the draft only after the control has
            // loaded.
            _rightBar.CheckedChanged += _rightBar_CheckedChanged;
            // Only classes with a current term get an entry, and each entry's Tag carries the
            // ClassInfo that cmsTo_ItemClicked reads back.
            foreach (var c in GardenInfo.Current.Classes.Where(x => x.CurrentTerm != null))
                cmsTo.Items.Add(c.CurrentTerm.ClassName).Tag = c;
            // The test is Count > 1 and the read is index 1, so item 0 is passed over and the
            // right bar starts on the class held in item 1.
            if (cmsTo.Items.Count > 1)
                _rightBar.ChildrenClassID = (cmsTo.Items[1].Tag as ClassInfo).ID;

            try
            {
                // 标签走共享通道，与 DataLoader.SyncData 相同
                if (NetWatcher.Connected)
                {
                    // The finally closes the shared requester even if SyncMailTag throws; the
                    // exception still reaches the outer catch.
                    ReqHelper.OpenShareRequester(1);
                    try { MailTag.SyncMailTag(); }
                    finally { ReqHelper.CloseShareRequester(); }
                }
                // Receive runs whether or not the network is connected; a failure here or in the
                // tag sync is shown, and the list below is still built.
                BusMail.Receive();
            }
            catch (Exception ex)
            {
                MsgBox.Show("接收消息失败", ex);
            }
            ListMails();
        }

        private void ListMails()
        {
            // Tags are fetched once per refresh; a null result leaves every tag cell empty.
            var tags = MailTag.GetMailTags();
            // The list is rebuilt from scratch each time, so any selection is lost after a change.
            listData.Items.Clear();
            foreach (var m in BusMail.GetMessages(-1, 0, MessageType.SystemAnnounce | MessageType.UserMessage, MessageState.Inbox, DateTime.MinValue, DateTime.MinValue))
            {
                // A TagID that matches no tag gives an empty tag cell.
                var tag = tags == null ? null : tags.FirstOrDefault(t => t.ID == m.TagID);
                listData.Items.Add(new string[] {
                    WinMailShow.GetTypeName(m) + m.Title,
                    m.SenderName,
                    (m.State & MessageState.Unread) == MessageState.Unread ? "未读" : "已读",
                    tag == null ? "" : tag.Tag,
                    m.SendTime.ToString("yyyy-MM-dd HH:mm")}).Tag = m;
            }
        }

        private BusMail SelectedMail
        {
            // Only the first selected item counts; null when nothing is selected.
            get { return listData.SelectedItems.Count > 0 ? listData.SelectedItems[0].Tag as BusMail : null; }
        }

        private void listData_ItemActive(object sender, ILListItemEventArgs e)
        {
            var m = e.Item.Tag as BusMail;
            // 打开即为已读
            if ((m.State & MessageState.Unread) == MessageState.Unread)
            {
                // XOR clears the Unread bit only because the test above proved it set;
                // Inbox|Unread becomes Inbox.
                m.ChangeState(m.State ^ MessageState.Unread);
                // Refreshing first makes the status column show 已读 before the mail window opens.
                ListMails();
            }
            WinMailShow.ShowMail(m);
        }

        private void btnTag_Click(object sender, EventArgs e)
        {
            if (SelectedMail == null) return;
            cmsTag.Items.Clear();
            // The no-tag entry carries a freshly constructed MailTag, and its ID is what
            // cmsTag_ItemClicked writes to the mail.
            cmsTag.Items.Add("无标签").Tag = new MailTag();
            var tags = MailTag.GetMailTags();
            if (tags != null)
                foreach (var t in tags)
                    cmsTag.Items.Add(t.Tag).Tag = t;
            cmsTag.Show(btnTag.PointToScreen(new System.Drawing.Point(0, btnTag.Height)));
        }

        private void cmsTag_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Relies on btnTag_Click opening the menu only when a mail is selected.
            var m = SelectedMail;
            m.TagID = (e.ClickedItem.Tag as MailTag).ID;
            m.Update();
            ListMails();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (SelectedMail == null) return;
            BusMail.Remove(SelectedMail);
            ListMails();
        }

        #region 写消息

        /// <summary>
        /// 写一条回复给 mail 的发送者
        /// </summary>
        public void Reply(BusMail mail)
        {
            ShowWrite(true);
            txtTitle.Text = "回复：" + mail.Title;
            // The reply goes to the sender's user ID alone, with no child IDs, and replaces any
            // recipients already on the draft.
            SetSendTo(mail.SenderID.ToString(), "", mail.SenderName);
        }

        private void ShowWrite(bool write)
        {
            pnlWrite.Visible = write;
            // The write panel and the list with its buttons are never visible together.
            listData.Visible = btnWrite.Visible = btnTag.Visible = btnDelete.Visible = !write;
        }

        private void SetSendTo(string userIds, string childIds, string names)
        {
            _draft.UserIDString = userIds;
            _draft.ChildIDString = childIds;
            txtSendTo.Text = names;
        }

        void _rightBar_CheckedChanged(object sender, ILCheckChangedEventArgs e)
        {
            // The checked set replaces the recipients entirely, and items that are neither
            // UserInfo nor ChildInfo are ignored. Users 3 and 5 plus child 8 give "3,5", "8", and
            // the user names followed by the child name.
            var tags = e.NewCheckedItems.Select(i => i.Tag).ToArray();
            var users = tags.OfType<UserInfo>().ToArray();
            var childs = tags.OfType<ChildInfo>().ToArray();
            SetSendTo(string.Join(",", users.Select(u => u.ID)), string.Join(",", childs.Select(c => c.ID)),
                string.Join(",", users.Select(u => u.GetDisplayName()).Concat(childs.Select(c => c.Name))));
        }

        private void btnWrite_Click(object sender, EventArgs e)
        {
            ShowWrite(true);
        }

        private void btnTo_Click(object sender, EventArgs e)
        {
            cmsTo.Show(btnTo.PointToScreen(new System.Drawing.Point(0, btnTo.Height)));
        }

        private void cmsTo_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            var cls = e.ClickedItem.Tag as ClassInfo;
            if (cls != null)
                _rightBar.ChildrenClassID = cls.ID;
            // A non-class entry (null Tag) shows teachers and leaves the previous class ID in
            // place.
            _rightBar.ListContentData = cls == null ? UIMailSendRight.ListContent.Teacher : UIMailSendRight.ListContent.Children;
        }

        private void btnAddFile_Click(object sender, EventArgs e)
        {
            if (dlgFile.ShowDialog(this) == DialogResult.OK)
                AddFiles(dlgFile.FileNames);
        }

        private void AddFiles(string[] files)
        {
            foreach (var f in files)
            {
                var mf = _draft.AddFile(f);
                var item = new MailFileItem(f);
                // Removal takes the file off the draft and rebuilds FileString from the remaining
                // Files joined by '?'.
                item.Removed += (s, a) =>
                {
                    _draft.Files.Remove(mf);
                    _draft.FileString = string.Join("?", _draft.Files);
                    pnlFiles.Controls.Remove(item);
                };
                pnlFiles.Controls.Add(item);
            }
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // Only recipients and title are required; the body may be empty.
            if (txtSendTo.TextLength < 1 || txtTitle.TextLength < 1)
            {
                MsgBox.Show("请选择收件人并填写标题。", "提示");
                return;
            }
            _draft.Type = BusMailTypes.园长消息;
            _draft.Title = txtTitle.Text;
            // Encoding comes before the CRLF replacement, so typed angle brackets stay text while
            // line breaks become <br/>.
            _draft.Body = WebUtility.HtmlEncode(txtBody.Text).Replace("\r\n", "<br/>");
            _draft.Sms = chkSms.Checked ? 1 : 0;
            _draft.SenderID = UserInfo.Current.ID;
            _draft.SenderName = UserInfo.Current.GetDisplayName();
            _draft.SendToNames = txtSendTo.Text;
            _draft.SendTime = XDate.Now;
            try
            {
                _draft.Send();
            }
            catch (Exception ex)
            {
                MsgBox.Show("发送消息失败", ex);
                // Returning here keeps the draft and the fields as they were, so sending can be
                // tried again.
                return;
            }
            // The new draft keeps the recipient IDs, matching txtSendTo, which is not cleared;
            // title, body, SMS flag and attachments are dropped.
            _draft = new BusMail { UserIDString = _draft.UserIDString, ChildIDString = _draft.ChildIDString };
            txtTitle.Text = txtBody.Text = "";
            chkSms.Checked = false;
            pnlFiles.Controls.Clear();
            ShowWrite(false);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ShowWrite(false);
        }

        #endregion

        public Control RightArea
        {
            get { return _rightBar; }
        }
    }
}
