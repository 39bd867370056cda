/*
 * Keeps messages in three places: a local Msg table reached through SQLiter, the static s_mails
 * cache keyed by ID, and a remote message service called by name through ReqHelper.Get. To send, a
 * caller fills the fields, attaches files while ID is below 1, and calls Send; Send uploads the
 * attachments the service asks for, takes the new ID from the reply, and stores the message
 * locally as Outbox through Update. Receive and GetSchHistory fetch XML from the service and write
 * it in bulk through WriteReceive and WriteSendHistory. GetMessages and GetMessageCount read rows
 * back, filtering Stus and mType bit by bit within GardenInfo.Current.ID. MailFile holds
 * attachments as "name|display" tokens joined with '?', and MessageState and MessageType are flag
 * enums combined in those filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Simple;
using Simple.Collection;
using Simple.DB;
using Bus.Tools;
using System.Xml.Linq;
using System.Xml.XPath;
using Simple.Config;
using Simple.Net;

namespace Bus.Core
{
    /// <summary>
    /// 消息类
    /// </summary>
    public class BusMail : IComparable, IComparable<BusMail>
    {
        #region 私有字段

        /// <summary>
        /// Stays 0 until Send parses a positive ID from the service reply. AddFile and AddFileRange
        /// only act while it is below 1. It is the key both in s_mails and in the Msg table.
        /// </summary>
        int _id = 0;
        MessageType _type = MessageType.SystemAnnounce;
        string _title = string.Empty;
        string _body = string.Empty;
        string _fileStr = string.Empty;
        /// <summary>
        /// Null until the first attachment is added, or until GetMessages rebuilds the list from
        /// _fileStr, so readers of Files must handle null.
        /// </summary>
        List<MailFile> _files;
        int _sms = 0;//0不需要发短信 1需要
        int _senderid = 0;
        string _senderName = string.Empty;
        /// <summary>
        /// Sent by Send as the recipient list and stored in SendToIDs. WriteReceive stores an empty
        /// string here for received messages.
        /// </summary>
        string _sendtoids = string.Empty;
        /// <summary>
        /// Passed to the service by Send, but Update does not write it, so it is not kept in Msg or
        /// restored by GetMessages.
        /// </summary>
        string _childsids = string.Empty;
        string _sendtoNames = string.Empty;
        /// <summary>
        /// Bit flags. GetMessages and GetMessageCount match a row when its Stus shares any bit with
        /// the requested state.
        /// </summary>
        MessageState _state = MessageState.Unread;
        int _tagID = 0;

        /// <summary>
        /// Both timestamps start at construction time. Update writes them with the "s" pattern
        /// (yyyy-MM-ddTHH:mm:ss), and the BETWEEN and ORDER BY Intime clauses compare that same
        /// text form.
        /// </summary>
        DateTime _sendTime = XDate.Now;
        DateTime _intime = XDate.Now;
        #endregion

        #region 字段访问器

        /// <summary>
        /// 获取或设置系统编号
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 获取或设置消息类型
        /// </summary>
        public MessageType Type
        {
            get { return _type; }
            set { _type = value; }
        }
        /// <summary>
        /// 获取或设置标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 获取或设置内容
        /// </summary>
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }
        /// <summary>
        /// 获取或设置文件名串
        /// </summary>
        public string FileString
        {
            get { return _fileStr; }
            set { _fileStr = value; }
        }
        /// <summary>
        /// 获取文件列表
        /// </summary>
        public List<MailFile> Files
        {
            // Read-only. Attachments are added only through AddFile or AddFileRange, which also
            // rebuild FileString.
            get { return _files; }
        }
        /// <summary>
        /// 获取或设置一个值, 该值指示是否发送短信
        /// </summary>
        public int Sms
        {
            get { return _sms; }
            set { _sms = value; }
        }

        /// <summary>
        /// 获取或设置发件人ID
        /// </summary>
        public int SenderID
        {
            get { return _senderid; }
            set { _senderid = value; }
        }

        /// <summary>
        /// Filled through UserInfo.GetUser by GetMessages and by Send (only when still null).
        /// Update does not persist it.
        /// </summary>
        UserInfo _sender;
        /// <summary>
        /// 发送者
        /// </summary>
        public UserInfo Sender
        {
            get => _sender;
            private set => _sender = value;
        }

        /// <summary>
        /// 获取或设置发件人名字
        /// </summary>
        public string SenderName
        {
            get { return _senderName; }
            set { _senderName = value;}
        }

        /// <summary>
        /// 获取或设置收件人
        /// </summary>
        public string UserIDString
        {
            get { return _sendtoids; }
            set { _sendtoids = value; }
        }
        /// <summary>
        /// 获取或设置关系人
        /// </summary>
        public string ChildIDString
        {
            get { return _childsids; }
            set { _childsids = value; }
        }

        /// <summary>
        /// Recipient display names, sent by Send and stored in the SendToNames column. Rows from
        /// WriteReceive store an empty string.
        /// </summary>
        public string SendToNames
        {
            get { return _sendtoNames; }
            set { _sendtoNames = value; }
        }

        /// <summary>
        /// 获取消息状态
        /// </summary>
        public MessageState State
        {
            // Changed only by Send (to Outbox) and ChangeState, and both persist the new value
            // through Update.
            get { return _state; }
        }
        
        /// <summary>
        /// 获取或设置分类
        /// </summary>
        public int TagID
        {
            get { return _tagID; }
            set { _tagID = value; }
        }

        /// <summary>
        /// 获取或设置发送时间
        /// </summary>
        public DateTime SendTime
        {
            get { return _sendTime; }
            set { _sendTime = value; }
        }

        /// <summary>
        /// 获取或设置入库时间
        /// </summary>
        public DateTime Intime
        {
            get { return _intime; }
            set { _intime = value;}
        }

        /// <summary>
        /// Update does not write this value and GetMessages does not load it, so it lives only on
        /// this instance.
        /// </summary>
        int _needSmsCount;
        /// <summary>
        /// 要发送短信的总数
        /// </summary>
        public int NeedSmsCount 
        {
            get => _needSmsCount;
            set => _needSmsCount = value;
        }

        #endregion

        #region 实例方法

        /// <summary>
        /// 更新数据
        /// </summary>
        public void Update()
        {
            // Opens and disposes its own connection. When several rows are written in a row, pass
            // one connection to the overload instead.
            using (SQLiter conn = new SQLiter())
            {
                Update(conn);
            }
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        public void Update(SQLiter dbConnecter)
        {
            // REPLACE INTO overwrites any row whose key matches. Null strings become '' and every
            // text value passes through SqlFmt before formatting. SchID comes from
            // GardenInfo.Current, which must be set before the call.
            dbConnecter.ExeSql
            (
                string.Format
                (
            @"REPLACE INTO Msg (ID, mType, Tit, Msg, Files, Sms, SendID, SendName, SendToIDs, SendToNames, Stus, Tag, SendTime, Intime, SchID) 
VALUES ({0}, {1}, '{2}', '{3}', '{4}', {5}, {6}, '{7}', '{8}', '{9}', {10}, {11}, '{12:s}', '{13:s}', {14})",
                    new object[]{
                        _id,
                        (int)_type,
                        (_title ?? string.Empty).SqlFmt(),
                        (_body ?? string.Empty).SqlFmt(),
                        (_fileStr ?? string.Empty).SqlFmt(),
                        _sms,
                        _senderid,
                        (_senderName ?? string.Empty).SqlFmt(),
                        (_sendtoids ?? string.Empty).SqlFmt(),
                        (_sendtoNames ?? string.Empty).SqlFmt(),
                        (int)_state,
                        _tagID,
                        _sendTime,
                        _intime,
                        GardenInfo.Current.ID}
                )
            );

            // Registers the instance only if the ID is absent. An entry already cached for the
            // same ID, even a different instance, is kept.
            if (!s_mails.ContainsKey(_id))
                s_mails.Add(_id, this);

        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public void Delete(SQLiter dbConnecter, bool submit = true)
        {
            // With submit set, the service is first asked to delete the message for
            // UserInfo.Current. The reply text is read and dropped, so the local delete below runs
            // whatever it says; only a thrown exception stops it.
            if (submit)
            {
                var resp = ReqHelper.Get("UserCore.MessageService:DeleteUserMsg", ID, UserInfo.Current.ID);
                var msg = resp.ReceiveText();
                resp.Close();
                resp.Dispose();
            }

            // Removing an ID that is not cached is a no-op, so this call is harmless when the mail
            // was never registered.
            dbConnecter.ExeSql(string.Format("DELETE FROM Msg WHERE ID={0};", _id));
            s_mails.Remove(_id);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        public void Delete(bool submit = true)
        {
            using (SQLiter conn = new SQLiter())
            {
                Delete(conn, submit);
            }
        }

        /// <summary>
        /// 添加单个邮件附件
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public MailFile AddFile(string fullName)
        {
            // Stays null when the message already has an ID, which tells the caller the attachment
            // was not added.
            var mf = default(MailFile);
            if (ID < 1)
            {
                if (_files == null)
                    _files = new List<MailFile>(5);

                // LoadFile reads the whole file to hash it and throws if the file cannot be
                // opened, before anything is added.
                mf = MailFile.LoadFile(fullName);
                _files.Add(mf);
                
                // Rebuilds FileString from every attachment so it always matches _files. Two files
                // give "hash1.jpg|a.jpg?hash2.pdf|b.pdf".
                _fileStr = string.Join
                (
                    "?",
                    _files
                        .Select(f => f.ToString())
                        .ToArray()
                );
            }
            return mf;
        }

        /// <summary>
        /// 添加邮件附件
        /// </summary>
        /// <param name="fullNames"></param>
        /// <returns></returns>
        public void AddFileRange(IEnumerable<string> fullNames)
        {
            // Unlike AddFile, this silently does nothing once the message has an ID.
            if (ID < 1)
            {
                if (_files == null)
                    _files = new List<MailFile>(5);
                // Select is lazy, so LoadFile runs inside AddRange. If one path fails, the earlier
                // files remain in _files and the FileString rebuild below is skipped.
                var mfs = fullNames.Select(s => MailFile.LoadFile(s));
                _files.AddRange(mfs);

                _fileStr = string.Join
                (
                    "?",
                    _files
                        .Select(f => f.ToString())
                        .ToArray()
                );
            }
        }

        public int Send()
        {
            // Positional arguments: their order must match what the service method expects.
            var resp = ReqHelper.Get("UserCore.MessageService:SendMail", GardenInfo.Current.ID, //方法参数
                                                                          0,
                                                                          (int)Type,
                                                                          Title,
                                                                          Body,
                                                                          FileString,
                                                                          Sms,
                                                                          SenderID,
                                                                          ChildIDString,
                                                                          UserIDString,
                                                                          SendToNames,
                                                                          SendTime);
            var recv = resp.ReceiveText();
            // Uploading happens only when there are attachments and the first reply has code 0.
            // "SEND_FILE" asks for every file in list order. Any other non-empty reply is read as
            // the indexes to skip, matched as "i,". With three files and the reply "0,2,", indexes
            // 0 and 2 match and only file 1 is sent. An empty reply sends nothing.
            if (_files != null
                && resp.ResponseCode.Equals(0))
            {
                if (recv.Equals("SEND_FILE"))
                {
                    foreach (var mf in _files)
                    {
                        SendFile(resp, mf);
                    }
                }
                else if (recv.Length > 0)
                {
                    for (var i = 0; i < _files.Count; i++)
                    {
                        if (System.Text.RegularExpressions.Regex.IsMatch(recv, string.Format("{0},", i)))
                            continue;

                        SendFile(resp, _files[i]);
                    }
                }

                // After the uploads, the second reply carries the result that is parsed as the new
                // ID below.
                resp.WaitResponse();
                recv = resp.ReceiveText();
            }
            resp.Dispose();
            // Success needs code 0 and a reply that parses to a positive integer. Any other reply
            // is thrown as the exception message, and the local state stays unchanged.
            if (resp.ResponseCode.Equals(0)
                && recv.ToInt32(0) > 0)
            {
                ID = recv.ToInt32(ID);
                if (Sender == null)
                    Sender = UserInfo.GetUser(SenderID);
                // Dictionary.Add throws if this ID is already cached. The state is then set to
                // Outbox, replacing the default Unread, and saved locally by Update.
                s_mails.Add(ID, this);
                _state = MessageState.Outbox;
                Update();
                return ID;
            }
            else
            {
                throw new Exception(recv);
            }

        }

        /// <summary>
        /// Each file goes out as a 4-byte length from BitConverter followed by the raw bytes.
        /// Refresh re-reads the file info, so a file deleted after AddFile is caught here and
        /// raises an exception naming its path.
        /// </summary>
        static void SendFile(THHPResponse resp, MailFile mf)
        {
            mf.LocalFile.Refresh();
            if (mf.LocalFile.Exists)
            {
                using (var stream = mf.LocalFile.OpenRead())
                {
                    resp.Request.SendBytes(BitConverter.GetBytes((int)stream.Length));
                    resp.Request.SendStream(stream);
                }
            }
            else
                throw new Exception(string.Format("本地文件“{0}”不存在！", mf.LocalFile.FullName));
        }

        /// <summary>
        /// 更改消息状态
        /// </summary>
        /// <param name="stus"></param>
        public void ChangeState(MessageState stus, bool submit = true)
        {
            // The local state is saved before the service call, so it stays changed even if the
            // request below throws.
            _state = stus;
            Update();
            if (submit)
            {
                // Outbox is a local-only bit and is removed before sending. Outbox|Unread (0x11)
                // goes out as 0x1, and Outbox|Deleted (0x14) as 0x4.
                if ((stus & MessageState.Outbox) == MessageState.Outbox)
                    stus = stus ^ MessageState.Outbox;
                // The reply text is read and dropped.
                var resp = ReqHelper.Get("UserCore.MessageService:EditUserMsgStus", stus.ToInt32(0), UserInfo.Current.ID, ID);
                var recv = resp.ReceiveText();
                resp.Close();
                resp.Dispose();
            }
        }

        #endregion

        #region 静态及共享的方法
        /// <summary>
        /// 从数据库中获取消息数
        /// </summary>
        /// <param name="tagID"></param>
        /// <param name="type"></param>
        /// <param name="state"></param>
        /// <param name="userid"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static int GetMessageCount(int tagID, int userid, MessageType type, MessageState state, DateTime start, DateTime end)
        {
            // With tagID -1, userid -7, type UserMessage, state Inbox and start = MinValue, the
            // WHERE part is "SchID=G AND Stus&8!=0 AND Stus&4=0 AND SendID!=7 AND mType&2!=0". Any
            // negative tagID drops the Tag filter. Rows with Deleted are excluded unless state
            // includes Deleted. userid 0 means any sender, a negative value excludes that sender,
            // and a positive value keeps only that sender. The inclusive SendTime range applies
            // only when neither bound is MinValue.
            string cmd = string.Format
                    (
                        @"SELECT COUNT(1) FROM Msg WHERE{0} SchID={6} AND Stus&{1}!=0{2}{3} AND mType&{4}!=0{5};",
                        //条件
                        tagID < 0 ? "" : string.Format(" Tag={0} AND", tagID),//tag
                        (int)state,//max stus
                        (state & MessageState.Deleted) == 0
                        ? string.Format(" AND Stus&{0}=0", (int)MessageState.Deleted)//过滤已删除标志
                        : "",
                        userid == 0
                        ? string.Empty
                        : userid < 0
                        ? string.Format(" AND SendID!={0}", -userid)//只取其他人发的消息
                        : string.Format(" AND SendID={0}", userid),//用户本人
                        (int)type,//包含的type
                        !(start.Equals(DateTime.MinValue) || end.Equals(DateTime.MinValue))
                        ? string.Format(" AND SendTime BETWEEN '{0:s}' AND '{1:s}'", start, end)//时间区间
                        : string.Empty
                        , GardenInfo.Current.ID
                    );

            using (var conn = new SQLiter())
            {
                // A scalar that cannot be converted counts as 0.
                return conn.GetScalar(cmd).ToInt32(0);
            }
        }

        /// <summary>
        /// 从数据库中获取消息
        /// </summary>
        /// <param name="tagID"></param>
        /// <param name="type"></param>
        /// <param name="state"></param>
        /// <param name="userid"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static SortedArray<BusMail> GetMessages(int tagID, int userid, MessageType type, MessageState state, DateTime start, DateTime end, int limit1 = 0, int limit2 = 0)
        {
            var mails = new Simple.Collection.SortedArray<BusMail>(limit2 > 0 ? limit2 : 512, true);
            // Uses the same filters as GetMessageCount, except that only tagID -1 drops the Tag
            // filter: -999, the tag WriteSendHistory gives history rows, selects exactly those
            // rows. LIMIT is offset,count over rows newest Intime first. limit1=20, limit2=10
            // returns rows 21 to 30, and limit1=20, limit2=0 returns none.
            var sql = string.Format
                    (
                        @"SELECT ID, mType, Tit, Msg, Files, Sms, SendID, SendName, SendToIDs, SendToNames, Stus, Tag, SendTime, Intime 
FROM Msg WHERE{0} SchID={7} AND Stus&{1}!=0{2}{3} AND mType&{4}!=0{5} ORDER BY Intime DESC{6};",
                        //条件
                        tagID == -1 ? "" : string.Format(" Tag={0} AND", tagID),//tag
                        (int)state,//max stus
                        (state & MessageState.Deleted) == 0
                        ? string.Format(" AND Stus&{0}=0", (int)MessageState.Deleted)//过滤已删除标志
                        : "",
                        userid == 0
                        ? string.Empty
                        : userid < 0
                        ? string.Format(" AND SendID!={0}", -userid)//只取其他人发的消息
                        : string.Format(" AND SendID={0}", userid),//用户本人
                        (int)type,//包含的type
                        !(start.Equals(DateTime.MinValue) || end.Equals(DateTime.MinValue))
                        ? string.Format(" AND SendTime BETWEEN '{0:s}' AND '{1:s}'", start, end)//时间区间
                        : string.Empty,
                        (limit1 == 0 && limit2 == 0)
                        ? ""
                        : string.Format(" LIMIT {0},{1}", limit1, limit2),
                        GardenInfo.Current.ID
                    );
            List<object[]> rows = null;
            using (var conn = new SQLiter())
            {
                rows = conn.GetArray(sql);
            }
            if (rows != null
                && rows.Count > 0)
            {
                BusMail mail;
                int id;
                foreach (object[] row in rows)
                {
                    mail = null;
                    // The cast needs the provider to return a boxed Int32. A cached instance is
                    // returned as it is, so changes to its row made since it was loaded do not
                    // show on it.
                    id = (int)row[0];
                    if (s_mails.TryGetValue(id, out mail))
                    {
                        mails.Add(mail);
                    }
                    else
                    {
                        // Enum columns fall back to UserMessage and None when they cannot be
                        // converted. SchID is not read back.
                        mail = new BusMail()
                        {
                            _id = id,
                            _type = row[1].ToEnum(MessageType.UserMessage),
                            _title = row[2].ToString(),
                            _body = row[3].ToString(),
                            _fileStr = row[4].ToString(),
                            _sms = (int)row[5],
                            _senderid = (int)row[6],
                            _senderName = row[7].ToString(),
                            _sendtoids = row[8].ToString(),
                            _sendtoNames = row[9].ToString(),
                            _state = row[10].ToEnum(MessageState.None),
                            _tagID = (int)row[11],
                            _sendTime = row[12].ToDateTime(),
                            _intime = row[13].ToDateTime()
                        };
                        mail.Sender = UserInfo.GetUser(mail.SenderID);
                        if (!mail.FileString.IsNullOrEmpty())
                        {
                            // Rebuilds attachments from the '?'-joined tokens. These MailFile
                            // objects have no LocalFile.
                            mail._files = mail.FileString
                                            .Split(new char[] { '?' }, StringSplitOptions.RemoveEmptyEntries)
                                            .Select(s => new MailFile(s, false)).ToList();
                        }
                        // Later calls return this same instance for the ID, so the cache and the
                        // lists returned share objects.
                        s_mails.Add(id, mail);
                        mails.Add(mail);
                    }
                }
                rows.Clear();
            }

            return mails;

        }

        /// <summary>
        /// 从数据库中获取最近一份消息的入库时间
        /// </summary>
        /// <returns></returns>
        public static DateTime GetLast(MessageState stus = MessageState.Inbox)
        {
            // Gives the latest Intime among rows with any bit of stus, plus one second, but never
            // earlier than 40 days ago. A latest row at 10:00:00 today gives 10:00:01, and a
            // latest row 60 days old gives now minus 40 days. The query does not filter by SchID,
            // and Intime is the local write time that WriteReceive sets.
            DateTime res = Bus.Tools.XDate.Now.AddDays(-40);
            object scalar = null;
            using (var conn = new SQLiter())
            {
                scalar = conn.GetScalar(string.Format("SELECT Intime FROM Msg WHERE Stus&{0}!=0 ORDER BY Intime DESC LIMIT 1;", (int)stus));
                if (!scalar.IsNull())
                {
                    DateTime dt = scalar.ToDateTime(res).AddSeconds(1);
                    if (res < dt)
                    {
                        res = dt;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="mail"></param>
        public static void Remove(BusMail mail)
        {
            // Delete() already drops the cache entry and, with its default submit, also asks the
            // service to delete, so the Remove here is a no-op.
            mail.Delete();
            s_mails.Remove(mail.ID);
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="mails"></param>
        public static void Remove(IEnumerable<BusMail> mails)
        {
            // One connection is shared by all the local deletes, but each mail still makes its own
            // service request, because Delete defaults submit to true.
            using (var conn = new SQLiter())
            {
                foreach (BusMail mail in mails)
                {
                    mail.Delete(conn);
                    s_mails.Remove(mail.ID);
                }
            }
        }

        /// <summary>
        /// Maps each ID to the single BusMail instance shared by GetMessages, Send and Update.
        /// WriteReceive and WriteSendHistory write rows without touching it, so an ID already
        /// cached keeps its old instance.
        /// </summary>
        static Dictionary<int, BusMail> s_mails = new Dictionary<int, BusMail>(1024 * 2);
        /// <summary>
        /// 接收消息
        /// </summary>
        /// <returns></returns>
        public static int Receive()
        {
            int res = 0;
            // Polls only while connected and when more than two minutes have passed since
            // s_preRecv.
            if (NetWatcher.Connected)
            {
                if ((XDate.Now - s_preRecv).TotalMinutes > 2)
                {
                    // Asks for the current user's messages from GetLast(), the last local Inbox
                    // arrival plus one second, up to now.
                    var resp = ReqHelper.Get
                        (
                            "UserCore.MessageService:GetResiveMsgList"
                            , UserInfo.Current.ID
                            , GetLast()
                            , XDate.Now.ToString("s")
                        );
                    
                    try
                    {
                        string recv = resp.ReceiveText();
                        if (resp.ResponseCode.Equals(0))
                        {
                            // An empty reply yields 0. XElement.Parse throws on malformed XML, and
                            // the finally block still closes the response.
                            if (!recv.IsNullOrEmpty())

                                res = WriteReceive(XElement.Parse(recv));
                        }
                    }
                    finally
                    {
                        if (resp != null)
                        {
                            resp.Close();
                            resp.Dispose();
                        }
                    }
                }
            }
            return res;
        }


        /// <summary>
        /// Starts at MinValue, so the first elapsed-time check in Receive passes.
        /// </summary>
        static DateTime s_preRecv = XDate.MinValue;

        /// <summary>
        /// 获取在start到end时间段内的短信
        /// </summary>
        /// <param name="gid"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns>返回首次转入本地的短信数</returns>
        public static int GetSchHistory(int gid, DateTime start, DateTime end)
        {
            int res = 0;

            // SchMsgEarly and SchMsgLast store the interval fetched before, and only the parts of
            // start..end outside it are requested. With stored day 3 to day 8: asking for day 5 to
            // day 12 fetches only day 8 to day 12; asking for day 1 to day 6 fetches day 1 to day
            // 3 and keeps last at day 8; asking for day 1 to day 12 fetches both gaps; asking for
            // day 4 to day 7 fetches nothing.
            var ranges = new List<DateTime[]>(2);
            var early = start;
            var last = end;
            if (AppConfig.Default.DbSettings["SchMsgEarly"] != null
                && AppConfig.Default.DbSettings["SchMsgLast"] != null)
            {
                var pe = AppConfig.Default.DbSettings["SchMsgEarly"].ToDateTime();
                var pl = AppConfig.Default.DbSettings["SchMsgLast"].ToDateTime();
                if (pe <= start)
                {
                    early = pe;
                    if (pl < end)
                    {
                        ranges.Add(new[] { pl, end });
                    }
                    else
                        last = pl;
                }
                if (pe > start)
                {
                    ranges.Add(new[] { start, pe });
                    if (pl > end)
                        last = pl;
                    else
                        ranges.Add(new[] { pl, end });
                }

            }
            else
            {
                ranges.Add(new[] { start, end });
            }

            foreach (var item in ranges)
            {
                var resp = ReqHelper.Get
                                (
                                    "UserCore.MessageService:GetSchMsgList"
                                    , gid
                                    , item[0]
                                    , item[1]
                                );

                try
                {
                    var recv = resp.ReceiveText();
                    // A non-zero code throws. Ranges already written stay in Msg, but the settings
                    // below are not updated, so those ranges are requested again next time and
                    // REPLACE overwrites the same rows.
                    if (resp.ResponseCode.Equals(0))
                    {
                        if (!recv.IsNullOrEmpty())
                            res += WriteSendHistory(XElement.Parse(recv));
                    }
                    else
                        throw new Exception(recv);
                }
                finally
                {
                    if (resp != null)
                    {
                        resp.Close();
                        resp.Dispose();
                    }
                }
            }

            // The stored interval is widened only when something was requested. A request that
            // falls fully inside it leaves the settings untouched.
            if (ranges.Count > 0)
            {
                AppConfig.Default.DbSettings["SchMsgEarly"] = early.ToString("s");
                AppConfig.Default.DbSettings["SchMsgLast"] = (last > XDate.Now ? XDate.Now : last).ToString("s");//此后发送的消息尚未取得
                AppConfig.Default.DbSettings.FlushSettings();
            }
            // Counts every m element returned, whether or not it was already stored locally.
            return res;
        }

        /// <summary>
        /// Collects r elements at any depth and writes them all with one ExeSql batch. Every r
        /// needs all the attributes read below, and a missing one throws before anything is
        /// written. Returns the number of r elements written.
        /// </summary>
        public static int WriteReceive(XElement xdoc)
        {
            int res = 0;
            XElement[] arr = xdoc.Descendants("r").ToArray();
            if (arr.Length > 0)
            {
                StringBuilder strCmd = new StringBuilder();
                string stus;
                foreach (var item in arr)
                {
                    // Stus "1" is stored as 9, which is Unread | Inbox in MessageState; other
                    // values are stored as parsed integers. Intime is set to now, which the next
                    // GetLast call reads.
                    stus = item.Attribute("stus").Value;
                    strCmd.AppendFormat
                    (
                        @"REPLACE INTO Msg (ID, mType, Tit, Msg, Files, Sms, SendID, SendName, SendToIDs, SendToNames, Stus, Tag, SendTime, Intime, SchID) 
VALUES ({0}, {1}, '{2}', '{3}', '{4}', {5}, {6}, '{7}', '{8}', '{9}', {10}, {11}, '{12:s}', '{13:s}', {14});
"
                        , item.Attribute("msgid").Value.ToInt32(0)
                        , item.Attribute("mtype").Value.ToInt32(0)
                        , item.Attribute("title").Value.SqlFmt()
                        , item.Attribute("msg").Value.SqlFmt()
                        , item.Attribute("files").Value.SqlFmt()
                        , item.Attribute("issms").Value.ToBool(false) ? 1 : 0
                        , item.Attribute("senderid").Value.ToInt32(0)
                        , item.Attribute("sendername").Value.SqlFmt()
                        , ""
                        , ""
                        , stus.Equals("1") ? "9" : stus.ToInt32(0).ToString()
                        , item.Attribute("tagid").Value.ToInt32(0)
                        , item.Attribute("sendtime").Value.ToDateTime()
                        , Bus.Tools.XDate.Now
                        , GardenInfo.Current.ID
                    );
                }

                using (var conn = new SQLiter())
                {
                    conn.ExeSql(strCmd.ToString());
                }
                strCmd.Remove(0, strCmd.Length);
                strCmd = null;
                res = arr.Length;
                arr = null;
            }
            return res;
        }

        /// <summary>
        /// 往库里插入发送过的消息
        /// </summary>
        /// <param name="xdoc"></param>
        public static int WriteSendHistory(XElement xdoc)
        {
            int res = 0;
            XElement[] arr = xdoc.Elements("m").ToArray();
            if (arr.Length > 0)
            {
                StringBuilder strCmd = new StringBuilder();
                int mid;
                IEnumerable<XElement> reces;
                foreach (var item in arr)
                {
                    mid = item.Attr("id").ToInt32(0);
                    strCmd.AppendFormat
                    (
                        @"REPLACE INTO Msg (ID, mType, Tit, Msg, Files, Sms, SendID, SendName, SendToIDs, SendToNames, Stus, Tag, SendTime, Intime, SchID, ClassID) 
VALUES ({0}, {1}, '{2}', '{3}', '{4}', {5}, {6}, '{7}', '{8}', '{9}', {10}, {11}, '{12:s}', '{13:s}', {14}, {15});",
                        mid
                        , item.Attr("mt").ToInt32(0)
                        , item.Attr("mtit").SqlFmt()
                        , item.Attr("msg").SqlFmt()
                        , item.Attr("mfs").SqlFmt()
                        , item.Attr("sms").ToBool(false) ? 1 : 0
                        , item.Attr("snd").ToInt32(0)
                        , (item.Attr("sndrn").IsNullOrEmpty() ? item.Attr("sndnn").IsNullOrEmpty() ? item.Attr("sndun") : item.Attr("sndnn") : item.Attr("sndrn")).SqlFmt()
                        , item.Attr("rcids").SqlFmt()
                        , item.Attr("rcvrs").SqlFmt()
                        , (int)MessageState.SchHistory
                        , -999
                        , item.Attr("view").ToDateTime()
                        , XDate.Now
                        , item.Attr("sid").ToInt32(0)
                        , item.Attr("cid").ToInt32(0)
                    );
                    reces = item.Elements("r");
                    foreach (var rec in reces)
                    {
                        strCmd.AppendFormat
                        (
                            "REPLACE INTO MsgRelat (UserID, MsgID, Stus) VALUES({0}, {1}, {2});"
                            , rec.Attr("uid").ToInt32(0)
                            , mid
                            , rec.Attr("stus").ToInt32(0)
                        );
                    }
                }
                using (var conn = new SQLiter())
                {
                    conn.ExeSql(strCmd.ToString());
                }
                strCmd.Remove(0, strCmd.Length);
                strCmd = null;
                res = arr.Length;
                arr = null;
            }
            return res;
        }

        #endregion

        #region IComparable<BusMail> 成员

        /// <summary>
        /// 与另一个相同类型的对象进行比较
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // An argument that is not a BusMail becomes null and compares as -1.
            return CompareTo(obj as BusMail);
        }

        /// <summary>
        /// 与另一个BusMail进行比较
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(BusMail other)
        {
            // A non-null mail sorts before null. Otherwise order follows SendTime, and equal times
            // give 0.
            if (other.IsNull())
                return -1;
            return this.SendTime.CompareTo(other.SendTime);
        }

        #endregion
    }

    /// <summary>
    /// 消息附件。记号为“服务器文件名|显示名”，多个记号以“?”连接成 FileString。
    /// </summary>
    public class MailFile
    {
        string _fileName;
        string _displayName;
        System.IO.FileInfo _localFile;

        /// <summary>
        /// 由记号还原附件（来自消息库或查看窗口，文件在服务器上，不关联本地文件）
        /// </summary>
        public MailFile(string token, bool remote)
        {
            // "ab12.jpg|photo.jpg" gives the name ab12.jpg and the display name photo.jpg. A token
            // without '|' uses its whole text for both. LocalFile stays null here.
            var ps = token.Split('|');
            _fileName = ps[0];
            _displayName = ps.Length > 1 ? ps[1] : ps[0];
        }

        /// <summary>
        /// 服务器上的文件名：内容的MD5加扩展名，前4个字符为存放目录
        /// </summary>
        public string FileNamae { get { return _fileName; } }
        /// <summary>
        /// The file name shown to users, taken from the part of the token after '|'.
        /// </summary>
        public string DisplayName { get { return _displayName; } }
        /// <summary>
        /// Set only by LoadFile. SendFile needs it to stream the content.
        /// </summary>
        public System.IO.FileInfo LocalFile { get { return _localFile; } }

        /// <summary>
        /// 从本地文件创建要发送的附件
        /// </summary>
        public static MailFile LoadFile(string localFullPath)
        {
            // Hashes the full content: "report.PDF" becomes the lowercase 32-character MD5 hex,
            // plus ".pdf", then "|report.PDF". Files with the same content get the same server
            // name. OpenRead throws when the file is missing.
            var fi = new System.IO.FileInfo(localFullPath);
            using (var md5 = System.Security.Cryptography.MD5.Create())
            using (var fs = fi.OpenRead())
                return new MailFile(BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower() + fi.Extension.ToLower() + "|" + fi.Name, false) { _localFile = fi };
        }

        public override string ToString()
        {
            // The inverse of the constructor's split, used to build FileString.
            return _fileName + "|" + _displayName;
        }
    }

    /// <summary>
    /// 消息状态（按位）
    /// </summary>
    [Flags]
    public enum MessageState
    {
        /// <summary>
        /// Stus checks test Stus&amp;state!=0, so passing Unread|Inbox matches rows that carry
        /// either bit.
        /// </summary>
        None = 0,
        Unread = 0x1,
        Deleted = 0x4,
        Inbox = 0x8,
        Outbox = 0x10,
        /// <summary>园内消息历史（GetSchMsgList 写入）</summary>
        SchHistory = 0x8000000
    }

    /// <summary>
    /// 消息类型（按位）
    /// </summary>
    [Flags]
    public enum MessageType
    {
        /// <summary>
        /// The two base bits. BusMailTypes combines them with higher bits, and mType&amp;type!=0
        /// lets a base bit match all of its subtypes.
        /// </summary>
        SystemAnnounce = 0x1,
        UserMessage = 0x2
    }

    /// <summary>
    /// 消息分类，与 BusMail.Type 按位比较
    /// </summary>
    public static class BusMailTypes
    {
        /// <summary>
        /// Each constant here except 请求回执 keeps one base bit plus one distinct higher bit. 园内通知 is
        /// 0x1|0x4 = 0x5, so a query for SystemAnnounce (0x1) matches it.
        /// </summary>
        public const MessageType 系统消息 = MessageType.SystemAnnounce;
        public const MessageType 园内通知 = MessageType.SystemAnnounce | (MessageType)0x4;
        public const MessageType 班级通知 = MessageType.SystemAnnounce | (MessageType)0x8;
        public const MessageType 育儿知识 = MessageType.SystemAnnounce | (MessageType)0x10;
        public const MessageType 老师消息 = MessageType.UserMessage | (MessageType)0x20;
        public const MessageType 园长消息 = MessageType.UserMessage | (MessageType)0x40;
        public const MessageType 家长消息 = MessageType.UserMessage | (MessageType)0x80;
        /// <summary>
        /// Has neither base bit, so mType&amp;type matches it only when the query type includes
        /// 0x100 itself.
        /// </summary>
        public const MessageType 请求回执 = (MessageType)0x100;
    }
}
