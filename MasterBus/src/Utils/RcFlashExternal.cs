/*
 * Parses an invoke request coming from the Flash movie and turns known call names into .NET
 * events. For example, a request named PageChanged whose arguments hold a number 3 raises
 * PageChanged(3). Every request, known or not, gets the same reply.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Simple;

namespace MasterBus.Utils
{
    /// <summary>
    /// 处理成长档案Flash发来的调用（ExternalInterface 的 invoke 格式）
    /// </summary>
    public class RcFlashExternal
    {
        private RcFlashExpansion _expan;

        /// <summary>
        /// Flash初始化完成
        /// </summary>
        public event Action SwfInitCompleted;

        /// <summary>
        /// Flash翻页，参数为页码（从1开始）
        /// </summary>
        public event Action<int> PageChanged;

        public RcFlashExternal(RcFlashExpansion expan)
        {
            _expan = expan;
        }

        /// <summary>
        /// 执行Flash的请求，返回交给Flash的值
        /// </summary>
        public string Execute(string request)
        {
            XElement invoke = XElement.Parse(request);
            // Children of the arguments element in document order, whatever their tag, so args[0]
            // is the first argument.
            XElement[] args = invoke.Elements("arguments").Elements().ToArray();
            switch (invoke.Attr("name"))
            {
                case "SwfInitCompleted":
                    if (SwfInitCompleted != null) SwfInitCompleted();
                    break;
                case "PageChanged":
                    // Needs at least one argument; its text is converted to the page number.
                    if (PageChanged != null) PageChanged(args[0].Value.ToInt32());
                    break;
            }
            // The same reply is returned for every request, including names the switch does not
            // handle.
            return "<undefined/>";
        }
    }
}
