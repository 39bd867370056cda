// Stands in for the server's record calls (UserCore.ModelService): record templates with their pages from
// data.xml <models>, and the child record values the client submits, stored as <trace> elements in <traces>.
using System;
using System.Linq;
using System.Xml.Linq;

namespace StandIn
{
    public static partial class Handlers
    {
        static partial void RegisterRecords()
        {
            Map["UserCore.ModelService:GetSchModelChanges"] = GetSchModelChanges;
            Map["UserCore.ModelService:GetSchPage"] = GetSchPage;
            Map["UserCore.ModelService:SubmitTraceEx"] = SubmitTraceEx;
            Map["UserCore.ModelService:SubChildsTraceEx"] = SubChildsTraceEx;
        }

        // model id, since: the template's attributes; when it changed after since also its relations (rs) and one
        // <p id> per page, which the client fetches through GetSchPage
        static Reply GetSchModelChanges(Call c)
        {
            lock (Data)
            {
                var m = Data.Root.Element("models").Elements("model").FirstOrDefault(x => (string)x.Attribute("id") == c.Args[0]);
                if (m == null) return Reply.Err(1, "模版不存在：" + c.Args[0]);
                var book = new XElement("book", m.Attributes());
                if ((DateTime)m.Attribute("change") > DateTime.Parse(c.Args[1]))
                    book.Add(new XElement("rs", m.Elements("r")), m.Elements("page").Select(p => new XElement("p", p.Attribute("id"))));
                return Reply.Ok(book.ToString(SaveOptions.DisableFormatting));
            }
        }

        static Reply GetSchPage(Call c)
        {
            lock (Data)
            {
                var p = Data.Root.Element("models").Descendants("page").FirstOrDefault(x => (string)x.Attribute("id") == c.Args[0]);
                return p == null ? Reply.Err(1, "页面不存在：" + c.Args[0]) : Reply.Ok(p.ToString(SaveOptions.DisableFormatting));
            }
        }

        // child, term, model, page oid, view time, page value
        static Reply SubmitTraceEx(Call c)
        {
            var page = XElement.Parse(c.Args[5]);
            lock (Data)
            {
                PutTrace(c.Args[0], c.Args[1], c.Args[2], c.Args[3], page);
                Save();
            }
            return Reply.Ok("1");
        }

        // term, model, view time, <region><child id>page value</child>...</region>: the number of children stored
        static Reply SubChildsTraceEx(Call c)
        {
            var children = XElement.Parse(c.Args[3]).Elements("child").ToArray();
            lock (Data)
            {
                foreach (var x in children)
                {
                    var page = x.Element("page");
                    PutTrace((string)x.Attribute("id"), c.Args[0], c.Args[1], (string)page.Attribute("oid"), page);
                }
                Save();
            }
            return Reply.Ok(children.Length.ToString());
        }

        // one trace per child, term, model and page; time = when the server took it
        static void PutTrace(string cid, string tid, string hid, string oid, XElement page)
        {
            var traces = Data.Root.Descendants("traces").First();
            traces.Elements("trace").Where(t => (string)t.Attribute("cid") == cid && (string)t.Attribute("tid") == tid
                && (string)t.Attribute("hid") == hid && (string)t.Attribute("oid") == oid).Remove();
            traces.Add(new XElement("trace", new XAttribute("cid", cid), new XAttribute("tid", tid), new XAttribute("hid", hid),
                new XAttribute("oid", oid), new XAttribute("time", DateTime.Now.ToString("s")), page));
        }
    }
}
