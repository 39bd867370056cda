// Stands in for the server's message calls (UserCore.MessageService): mail tags from data.xml <tags>, mails in
// <messages> (one <r uid stus tag> per recipient), sending with attachment uploads stored under FilesDir/MsgFile.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace StandIn
{
    public static partial class Handlers
    {
        static partial void RegisterMessages()
        {
            Map["UserCore.MessageService:GetMsgTagList"] = GetMsgTagList;
            Map["UserCore.MessageService:DeleteUserMsg"] = DeleteUserMsg;
            Map["UserCore.MessageService:SendMail"] = SendMail;
            Map["UserCore.MessageService:EditUserMsgStus"] = EditUserMsgStus;
            Map["UserCore.MessageService:GetResiveMsgList"] = GetResiveMsgList;
            Map["UserCore.MessageService:GetSchMsgList"] = GetSchMsgList;
        }

        static XElement Messages { get { return Data.Root.Element("messages"); } }

        static XElement Recipient(string msgId, string uid)
        {
            return Messages.Elements("msg").Where(m => (string)m.Attribute("id") == msgId)
                .Elements("r").FirstOrDefault(r => (string)r.Attribute("uid") == uid);
        }

        // user, since: the user's tags changed since then (stus 0 = deleted)
        static Reply GetMsgTagList(Call c)
        {
            var since = DateTime.Parse(c.Args[1]);
            lock (Data)
                return Reply.Ok(new XElement("tags", Data.Root.Element("tags").Elements("tag")
                    .Where(t => (string)t.Attribute("uid") == c.Args[0] && (DateTime)t.Attribute("change") >= since)
                    .Select(t => new XElement("tag", t.Attribute("id"), t.Attribute("name"), t.Attribute("stus"), t.Attribute("intime")))).ToString());
        }

        // message, user
        static Reply DeleteUserMsg(Call c)
        {
            lock (Data)
            {
                var r = Recipient(c.Args[0], c.Args[1]);
                if (r == null) return Reply.Err(1, "消息不存在。");
                r.SetAttributeValue("stus", (int)r.Attribute("stus") | 4);
                Save();
            }
            return Reply.Ok("1");
        }

        // state, user, message
        static Reply EditUserMsgStus(Call c)
        {
            lock (Data)
            {
                var r = Recipient(c.Args[2], c.Args[1]);
                if (r == null) return Reply.Err(1, "消息不存在。");
                r.SetAttributeValue("stus", c.Args[0]);
                Save();
            }
            return Reply.Ok("1");
        }

        // user, since, to: the user's mails sent in (since, to] or not yet fetched, without deleted ones
        static Reply GetResiveMsgList(Call c)
        {
            DateTime since = DateTime.Parse(c.Args[1]), to = DateTime.Parse(c.Args[2]);
            var list = new XElement("rs");
            lock (Data)
            {
                foreach (var m in Messages.Elements("msg"))
                {
                    var r = m.Elements("r").FirstOrDefault(x => (string)x.Attribute("uid") == c.Args[0]);
                    var t = (DateTime)m.Attribute("time");
                    if (r == null || ((int)r.Attribute("stus") & 4) != 0 || t > to || (t <= since && r.Attribute("got") != null))
                        continue;
                    r.SetAttributeValue("got", DateTime.Now.ToString("s"));
                    list.Add(new XElement("r", new XAttribute("msgid", (string)m.Attribute("id")), new XAttribute("mtype", (string)m.Attribute("type")),
                        new XAttribute("title", (string)m.Attribute("title")), new XAttribute("msg", (string)m.Element("body")),
                        new XAttribute("files", (string)m.Attribute("files")), new XAttribute("issms", (string)m.Attribute("sms") != "0"),
                        new XAttribute("senderid", (string)m.Attribute("sender")), new XAttribute("sendername", (string)m.Attribute("sendername")),
                        new XAttribute("stus", (string)r.Attribute("stus")), new XAttribute("tagid", (string)r.Attribute("tag")),
                        new XAttribute("sendtime", (string)m.Attribute("time"))));
                }
                Save();
            }
            return Reply.Ok(list.ToString());
        }

        // garden, from, to: the garden's mails sent in [from, to] with each recipient's state
        static Reply GetSchMsgList(Call c)
        {
            DateTime from = DateTime.Parse(c.Args[1]), to = DateTime.Parse(c.Args[2]);
            lock (Data)
                return Reply.Ok(new XElement("ms", Messages.Elements("msg")
                    .Where(m => (string)m.Attribute("gid") == c.Args[0] && (DateTime)m.Attribute("time") >= from && (DateTime)m.Attribute("time") <= to
                        && !m.Elements("r").Any(r => (int)r.Attribute("uid") == c.UserID)) // what the caller received stays in his own list
                    .Select(m => new XElement("m", new XAttribute("id", (string)m.Attribute("id")), new XAttribute("mt", (string)m.Attribute("type")),
                        new XAttribute("mtit", (string)m.Attribute("title")), new XAttribute("msg", (string)m.Element("body")),
                        new XAttribute("mfs", (string)m.Attribute("files")), new XAttribute("sms", (string)m.Attribute("sms") != "0"),
                        new XAttribute("snd", (string)m.Attribute("sender")), new XAttribute("sndrn", (string)m.Attribute("sendername")),
                        new XAttribute("rcids", (string)m.Attribute("rcids")), new XAttribute("rcvrs", (string)m.Attribute("rcvrs")),
                        new XAttribute("view", (string)m.Attribute("time")), new XAttribute("sid", (string)m.Attribute("gid")),
                        new XAttribute("cid", (string)m.Attribute("cid")),
                        m.Elements("r").Select(r => new XElement("r", r.Attribute("uid"), r.Attribute("stus")))))).ToString());
        }

        // where an attachment lives: MsgFile/{extension upper}/{first 4 chars}/{name}, as the client's download URL asks
        static string MsgFilePath(string token)
        {
            var name = token.Split('|')[0];
            return Path.Combine(FilesDir, "MsgFile", Path.GetExtension(name).ToUpper(), name.Substring(0, 4), name);
        }

        // garden, 0, type, title, body, files, sms, sender, child ids, user ids, names, send time. With files the first
        // frame asks for them ("SEND_FILE", or the indexes already held as "0,2,"), the missing ones are read in order;
        // the mail is stored only after every upload arrived. Reply: the new mail id.
        static Reply SendMail(Call c)
        {
            var files = c.Args[5].Split(new[] { '?' }, StringSplitOptions.RemoveEmptyEntries);
            var have = Enumerable.Range(0, files.Length).Where(i => File.Exists(MsgFilePath(files[i]))).ToArray();
            if (files.Length > 0)
                c.SendFrame(0, have.Length == 0 ? "SEND_FILE" : string.Concat(have.Select(i => i + ",")));
            foreach (var i in Enumerable.Range(0, files.Length).Except(have))
            {
                var bytes = c.ReadUpload();
                var path = MsgFilePath(files[i]);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            }
            lock (Data)
            {
                var id = Messages.Elements("msg").Select(x => (int)x.Attribute("id")).DefaultIfEmpty().Max() + 1;
                var sender = Data.Root.Descendants("user").FirstOrDefault(u => (string)u.Attribute("id") == c.Args[7]);
                var m = new XElement("msg", new XAttribute("id", id), new XAttribute("gid", c.Args[0]), new XAttribute("cid", 0),
                    new XAttribute("type", c.Args[2]), new XAttribute("title", c.Args[3]), new XAttribute("files", c.Args[5]),
                    new XAttribute("sms", c.Args[6]), new XAttribute("sender", c.Args[7]),
                    new XAttribute("sendername", sender == null ? "" : (string)sender.Attribute("name")),
                    new XAttribute("rcids", c.Args[9]), new XAttribute("cids", c.Args[8]), new XAttribute("rcvrs", c.Args[10]),
                    new XAttribute("time", DateTime.Parse(c.Args[11]).ToString("s")), new XElement("body", c.Args[4]));
                foreach (var uid in (c.Args[9] + "," + c.Args[8]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct())
                    m.Add(new XElement("r", new XAttribute("uid", uid), new XAttribute("stus", 1), new XAttribute("tag", 0)));
                Messages.Add(m);
                Save();
                return Reply.Ok(id.ToString());
            }
        }
    }
}
