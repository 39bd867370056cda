// Stands in for the server's garden sync calls: the change lists (UserCore.DataInfoService:GetChanges, for the garden data
// and for child record values), the garden, grades, classes with teachers, terms and children, and users
// (UserCore.GardenService), parents' login and teachers' upload statistics counted from the <login>/<upload> events,
// SMS counts, and child record values (GetSchTrace), all from data.xml <garden> and its <traces>.
// A change list entry carries back the "since" time it was asked with; the update call returns what changed after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace StandIn
{
    public static partial class Handlers
    {
        static partial void RegisterGarden()
        {
            Map["UserCore.DataInfoService:GetChanges"] = GetChanges;
            Map["UserCore.GardenService:SchoolUpdate"] = c => Answer(c, g => new XElement("school", g.Attribute("id"), g.Attribute("name"), g.Attribute("time")));
            Map["UserCore.GardenService:GradeUpdate"] = c => Answer(c, g => new XElement("grades", g.Elements("grade").Where(x => Newer(x, c.Args[1]))
                .Select(x => new XElement("grade", x.Attribute("id"), x.Attribute("name"), x.Attribute("time")))));
            Map["UserCore.GardenService:ClassUpdateEx"] = ClassUpdateEx;
            Map["UserCore.GardenService:UsersUpdate"] = c => Answer(c, g => new XElement("users", Users(g).Where(x => Newer(x, c.Args[1]))
                .Select(x => new XElement("user", x.Attribute("id"), x.Attribute("login"), x.Attribute("name"), x.Attribute("time")))));
            Map["UserCore.MessageService:GetMonthSmsCount"] = c => Answer(c, g => new XElement("sms", g.Element("sms").Attributes()));
            Map["UserCore.DataInfoService:GetLoginStats"] = c => Answer(c, g => new XElement("stats", g.Descendants("child").Where(x => x.Elements("login").Any())
                .Select(x => Counted(new XElement("c", x.Attribute("id"), new XAttribute("cid", (string)x.Parent.Attribute("id"))), g, x.Elements("login")))));
            Map["UserCore.DataInfoService:GetFileStats"] = c => Answer(c, g => new XElement("stats", Users(g).Where(x => x.Elements("upload").Any())
                .Select(x => Counted(new XElement("u", x.Attribute("id")), g, x.Elements("upload")))));
            Map["UserCore.ModelService:GetSchTrace"] = GetSchTrace;
        }

        static XElement Garden(string id)
        {
            return Data.Root.Elements("garden").FirstOrDefault(g => (string)g.Attribute("id") == id);
        }

        static IEnumerable<XElement> Users(XElement garden)
        {
            return garden.Element("users").Elements("user");
        }

        static IEnumerable<XElement> Traces()
        {
            return Data.Root.Descendants("traces").Elements("trace");
        }

        static bool Newer(XElement x, string since)
        {
            return (DateTime)x.Attribute("time") > DateTime.Parse(since, CultureInfo.InvariantCulture);
        }

        // first argument = garden id
        static Reply Answer(Call c, Func<XElement, XElement> build)
        {
            lock (Data)
            {
                var g = Garden(c.Args[0]);
                return g == null ? Reply.Err(1, "园不存在：" + c.Args[0]) : Reply.Ok(build(g).ToString(SaveOptions.DisableFormatting));
            }
        }

        // events in the current term (from the garden's term start), in the last 30 and 7 days, and the last one's attributes
        static XElement Counted(XElement e, XElement garden, IEnumerable<XElement> events)
        {
            var times = events.Select(x => (DateTime)x.Attribute("time")).ToArray();
            var last = events.OrderBy(x => (DateTime)x.Attribute("time")).Last();
            DateTime now = DateTime.Now;
            e.Add(new XAttribute("term", times.Count(t => t >= (DateTime)garden.Attribute("term"))),
                new XAttribute("d30", times.Count(t => t >= now.AddDays(-30))), new XAttribute("d7", times.Count(t => t >= now.AddDays(-7))),
                new XAttribute("last", (string)last.Attribute("time")), last.Attributes().Where(a => a.Name != "time"));
            return e;
        }

        // <changes> with sections of <parm id time/> (schtrace: <parm cid tid hid time/>): the same sections listing what changed
        static Reply GetChanges(Call c)
        {
            var r = new XElement("changes");
            lock (Data)
                foreach (var sec in XElement.Parse(c.Args[0]).Elements())
                {
                    var o = new XElement(sec.Name);
                    foreach (var p in sec.Elements("parm"))
                        o.Add(Changed(sec.Name.LocalName, p));
                    if (o.HasElements) r.Add(o);
                }
            return Reply.Ok(r.ToString(SaveOptions.DisableFormatting));
        }

        static IEnumerable<XElement> Changed(string section, XElement p)
        {
            string since = (string)p.Attribute("time");
            var none = new XElement[0];
            if (section == "schtrace")
                return Traces().Any(t => Match(t, (string)p.Attribute("cid"), (string)p.Attribute("tid"), (string)p.Attribute("hid")) && Newer(t, since)) ? new[] { p } : none;
            var g = Garden((string)p.Attribute("id"));
            if (g == null) return none;
            var at = new XAttribute("time", since);
            var one = new[] { new XElement("parm", g.Attribute("id"), at) };
            switch (section)
            {
                case "school": return Newer(g, since) ? one : none;
                case "schgrade": return g.Elements("grade").Any(x => Newer(x, since)) ? one : none;
                case "schusers": return Users(g).Any(x => Newer(x, since)) ? one : none;
                // one entry per class; schchilds gives the class id as the element's value
                case "schclass": return g.Descendants("class").Where(x => Newer(x, since)).Select(x => new XElement("parm", x.Attribute("id"), at));
                case "schchilds": return g.Descendants("class").Where(x => x.Elements("child").Any(ch => Newer(ch, since)))
                    .Select(x => new XElement("parm", at, (string)x.Attribute("id")));
                default: return none;
            }
        }

        // class id, class since, children since: <update> with <class> (teachers, terms) if it changed, and the changed <child>ren
        static Reply ClassUpdateEx(Call c)
        {
            lock (Data)
            {
                var cls = Data.Root.Elements("garden").Descendants("class").FirstOrDefault(x => (string)x.Attribute("id") == c.Args[0]);
                if (cls == null) return Reply.Err(1, "班级不存在：" + c.Args[0]);
                var r = new XElement("update");
                if (Newer(cls, c.Args[1]))
                    r.Add(new XElement("class", cls.Attributes(), new XAttribute("gid", (string)cls.Ancestors("garden").First().Attribute("id")),
                        cls.Elements("teacher"), cls.Elements("term")));
                r.Add(cls.Elements("child").Where(x => Newer(x, c.Args[2])).Select(x => new XElement("child", x.Attributes())));
                return Reply.Ok(r.ToString(SaveOptions.DisableFormatting));
            }
        }

        static bool Match(XElement t, string cid, string tid, string hid)
        {
            return (string)t.Attribute("cid") == cid && (string)t.Attribute("tid") == tid && (string)t.Attribute("hid") == hid;
        }

        // child, term, model, since: <schtrace><trace oid time>page value</trace>...</schtrace>
        static Reply GetSchTrace(Call c)
        {
            lock (Data)
                return Reply.Ok(new XElement("schtrace", Traces().Where(t => Match(t, c.Args[0], c.Args[1], c.Args[2]) && Newer(t, c.Args[3]))
                    .Select(t => new XElement("trace", t.Attribute("oid"), t.Attribute("time"), t.Elements()))).ToString(SaveOptions.DisableFormatting));
        }
    }
}
