// Stands in for the server's update check (UserCore.UpdateService:CheckVersion, called by Bus.Tools.Updater):
// answers from data.xml <update>, the newest version and its patch zip under files/.
using System;
using System.IO;
using System.Xml.Linq;

namespace StandIn
{
    public static partial class Handlers
    {
        static partial void RegisterUpdate()
        {
            Map["UserCore.UpdateService:CheckVersion"] = CheckVersion;
            s_open.Add("UserCore.UpdateService:CheckVersion");   // 登录前检查更新，无会话
        }

        // client version a.b.c.d: the <update> element with the patch length when the client is older, else stus NotUpdate
        static Reply CheckVersion(Call c)
        {
            XElement u;
            lock (Data) u = new XElement(Data.Root.Element("update"));
            if (new Version(c.Args[0]) >= new Version((string)u.Attribute("ver")))
                return Reply.Ok(new XElement("update", new XAttribute("stus", "-2"), u.Attribute("ver")).ToString());
            u.SetAttributeValue("flen", new FileInfo(Path.Combine(FilesDir, (string)u.Attribute("down"))).Length);
            return Reply.Ok(u.ToString(SaveOptions.DisableFormatting));
        }
    }
}
