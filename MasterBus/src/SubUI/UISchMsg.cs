/*
 * Lists the current garden's sent messages for a chosen date range. On load and on each query,
 * ListMails first calls BusMail.GetSchHistory for the range when NetWatcher reports a connection.
 * It then rebuilds the list from BusMail.GetMessages and keeps each mail in its row's Tag, so
 * activating a row can open that mail.
 */
using System;
using System.Windows.Forms;
using Bus.Core;
using Bus.Max;
using Bus.Tools;
using Simple.Forms;

namespace MasterBus.SubUI
{
    /// <summary>
    /// 园内消息：按时间段列出本园发送过的消息
    /// </summary>
    public partial class UISchMsg : UserControl, IMaxChild
    {
        public UISchMsg()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The default range runs from one month before today up to today.
            dtpEnd.Value = XDate.Now.Date;
            dtpStart.Value = dtpEnd.Value.AddMonths(-1);
            ListMails();
        }

        private void ListMails()
        {
            var start = dtpStart.Value.Date;
            // The end day becomes midnight of the following day, so messages sent at any time on
            // the chosen end day fall inside the range.
            var end = dtpEnd.Value.Date.AddDays(1);
            // 未连接时只列出本地已有的记录
            if (NetWatcher.Connected)
            {
                try
                {
                    BusMail.GetSchHistory(GardenInfo.Current.ID, start, end);
                }
                catch (Exception ex)
                {
                    // A failed server call only shows a message; the list below is still rebuilt
                    // from whatever GetMessages returns.
                    MsgBox.Show("获取园内消息失败", ex);
                }
            }

            listData.Items.Clear();
            // -1 and 0 are passed as they stand; only announcements and user messages in the
            // SchHistory state within start..end are listed.
            foreach (var m in BusMail.GetMessages(-1, 0, MessageType.SystemAnnounce | MessageType.UserMessage, MessageState.SchHistory, start, end))
            {
                // Columns are type name plus title, sender, recipients and send time; the mail
                // object rides along in Tag for listData_ItemActive.
                listData.Items.Add(new string[] {
                    WinMailShow.GetTypeName(m) + m.Title,
                    m.SenderName,
                    m.SendToNames,
                    m.SendTime.ToString("yyyy-MM-dd HH:mm")}).Tag = m;
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            ListMails();
        }

        private void listData_ItemActive(object sender, ILListItemEventArgs e)
        {
            // The row's Tag holds the BusMail set in ListMails.
            WinMailShow.ShowMail(e.Item.Tag as BusMail);
        }

        /// <summary>
        /// This panel supplies nothing for the right-hand area.
        /// </summary>
        public Control RightArea
        {
            get { return null; }
        }
    }
}
