using System;
using System.Linq;
using System.Xml.Linq;
using AxShockwaveFlashObjects;

namespace MasterBus.Utils
{
    /// <summary>
    /// 调用成长档案Flash中的方法（ExternalInterface 的 invoke 格式）
    /// </summary>
    public class RcFlashExpansion
    {
        private AxShockwaveFlash _flash;

        public RcFlashExpansion(AxShockwaveFlash flash)
        {
            _flash = flash;
        }

        /// <summary>
        /// 载入档案模版，从第 page 页开始显示
        /// </summary>
        public void SetModelXml(string xml, int page, int count)
        {
            Call("SetModelXml", xml, page, count);
        }

        /// <summary>
        /// 翻到指定页（从1开始）
        /// </summary>
        public void GotoPage(int page)
        {
            Call("GotoPage", page);
        }

        /// <summary>
        /// 显示当前页的数据
        /// </summary>
        public void SetPageData(string pageXml)
        {
            Call("SetPageData", pageXml);
        }

        private string Call(string name, params object[] args)
        {
            // Numbers go as <number>, everything else as <string> (XElement escapes the XML text).
            var invoke = new XElement("invoke", new XAttribute("name", name), new XAttribute("returntype", "xml"),
                new XElement("arguments", args.Select(a => new XElement(a is int ? "number" : "string", a))));
            return _flash.CallFunction(invoke.ToString(SaveOptions.DisableFormatting));
        }
    }
}
