using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
namespace Simple
{
    /// <summary>
    /// SimLib提供的日志工具。
    /// <para>添加Listener后，消息可以写入指定的目的地。支持系统.NET提供的所有日志侦听器。</para>
    /// <para>注意 Listeners不会自动关闭，添加Listener后会占用资源。</para>
    /// </summary>
    public static class Simlog
    {
        #region -----成员定义-----
        /// <summary>
        /// 源追踪名称。
        /// </summary>
        private const string TRACE_NAME = "Simlog";
        /// <summary>
        /// Used as the event id whenever a caller supplies none.
        /// </summary>
        internal const int DEFAULT_ID = 0;
        #endregion
        #region -----公开属性-----

        /// <summary>
        /// The list is shared process-wide and has no locking. Adding or removing listeners while a
        /// trace runs can break the foreach in TraceMsg.
        /// </summary>
        private static List<TraceListener> s_traces  = new List<TraceListener>();
        /// <summary>
        /// 获取所有的追踪。
        /// </summary>
        public static List<TraceListener> Listeners { get { return s_traces; } }
        /// <summary>
        /// 获取或设置一个值，说明在输出流写入内容后是否调用其 Flush（） 方法。
        /// </summary>
        public static bool AutoFlush { get; set; }


        #endregion

        #region -----私有方法-----
        /// <summary>
        /// 格式化信息并返回。
        /// </summary>
        /// <param name="message">要格式化的信息。</param>
        /// <param name="values">附加值。</param>
        /// <returns></returns>
        private static string Format(string message,params object[] values)
        {
            // Each entry starts with a millisecond timestamp, then one "{Value n = x}" line per
            // extra value numbered from 1, then the message and a "====>>>>" terminator.
            StringBuilder sb = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] ----->\r\n",DateTime.Now),1024);
            if (values != null && values.Length > 0)
            {
                int len = values.Length;
                for (int i = 0; i < len; i++)
                    sb.AppendFormat("{{Value {0} = {1}}}\r\n", i + 1, values[i]);
            }

            sb.AppendFormat("{0}\r\n====>>>>\r\n", message);
            return sb.ToString();
        }

        /// <summary>
        /// 格式化信息并返回。
        /// </summary>
        /// <param name="title">信息标题。</param>
        /// <param name="content">信息内容。</param>
        /// <param name="values">附加值。</param>
        /// <returns></returns>
        private static string FormatTit(string title,string content, params object[] values)
        {
            StringBuilder sb = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] ---->\r\n", DateTime.Now), 1024);
            if (values != null && values.Length > 0)
            {
                int len = values.Length;
                for (int i = 0; i < len; i++)
                    sb.AppendFormat("{{Para {0} = {1}}}\r\n", i + 1, values[i]);
            }

            // Title and content sit on separate lines so multi-line content stays readable.
            sb.AppendFormat("{0} ->\r\n{1}\r\n====>>>>\r\n", title,content);
            return sb.ToString();
        }

        /// <summary>
        /// 格式化错误信息。
        /// </summary>
        /// <param name="title">信息标题。</param>
        /// <param name="err">错误。</param>
        /// <param name="values">附加值。</param>
        /// <returns></returns>
        private static string FormatErr(string title, Exception err, params object[] values)
        {
            StringBuilder sb = new StringBuilder(string.Format("[{0:yyyy-MM-dd HH:mm:ss.fff}] ---->\r\n", DateTime.Now), 1024);
            if (values != null && values.Length > 0)
            {
                int len = values.Length;
                for (int i = 0; i < len; i++)
                    sb.AppendFormat("{{Para {0} = {1}}}\r\n", i + 1, values[i]);
            }

            Exception current = err;
            // Walks the whole InnerException chain and prints each level's message, stack trace
            // and Data entries, with "---->->->" between levels.
            while (current != null)
            {
                sb.AppendFormat("{0} ->\r\n{1} -->\r\n{2}\r\n", title,current.Message, current.StackTrace);
                if (current.Data != null && current.Data.Count > 0)
                {
                    sb.Append("Data : {\r\n");
                    foreach (object key in current.Data.Keys)
                        sb.AppendFormat("{{{0} = {1}}}\r\n", key, current.Data[key]);
                    sb.Append("\r\n}\r\n");
                }
                current = current.InnerException;
                if (current != null)
                    sb.AppendLine("---->->->");
            }
            sb.AppendLine("====>>>>");
            return sb.ToString();
        }
        /// <summary>
        /// 格式化错误信息。
        /// </summary>
        /// <param name="err">错误。</param>
        /// <param name="values">附加值。</param>
        /// <returns></returns>
        private static string FormatErr(Exception err, params object[] values)
        {
            // This overload only formats the outer exception's message and stack trace. Inner
            // exceptions are not printed.
            return FormatTit(err.Message, err.StackTrace, values);
        }

        #endregion
        #region -----输出信息格式------
        /// <summary>
        /// 跟踪一条消息。
        /// </summary> 
        /// <param name="message">要包含的信息。</param>
        /// <param name="values">附加值。</param>
        public static void TraceMsg(string message, params object[] values)
        {
            TraceMsg(TraceEventType.Information, Simlog.DEFAULT_ID, message, values);
        }

        /// <summary>
        /// 跟踪一条消息。
        /// </summary>
        /// <param name="traceType">事件追踪类型。</param>
        /// <param name="message">要包含的信息。</param>
        /// <param name="values">附加值。</param>
        public static void TraceMsg(TraceEventType traceType, string message, params object[] values)
        {
            TraceMsg(traceType, Simlog.DEFAULT_ID, message, values);
        }

        /// <summary>
        /// 跟踪一条消息。
        /// </summary>
        /// <param name="id">消息编号。</param>
        /// <param name="message">要包含的信息。</param>
        /// <param name="values">附加值。</param>
        public static void TraceMsg(int id, string message, params object[] values)
        {
            TraceMsg(TraceEventType.Information, id, message, values);
        }
        /// <summary>
        /// 跟踪一条消息。
        /// </summary>
        /// <param name="traceType">事件追踪类型。</param>
        /// <param name="id">消息编号。</param>
        /// <param name="message">要包含的信息。</param>
        /// <param name="values">附加值。</param>
        public static void TraceMsg(TraceEventType traceType, int id, string message, params object[] values)
        {
            foreach (TraceListener listener in Simlog.s_traces)
            {
                // Locking on each listener keeps the trace and its flush together when called from
                // several threads.
                lock (listener)
                {
                    // A new TraceEventCache for each call, so the thread id and timestamp are this
                    // call's.
                    listener.TraceEvent(new TraceEventCache(),TRACE_NAME, traceType , id, Format(message, values));
                    if (AutoFlush) listener.Flush();
                }
            }
        }

        /// <summary>
        /// 跟踪文本块。
        /// </summary>
        /// <param name="title">标题。</param>
        /// <param name="content">内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceTitle(string title, string content,params object[] values)
        {
            TraceTitle(TraceEventType.Information,Simlog.DEFAULT_ID, title, content,values);
        }

        /// <summary>
        /// 跟踪文本块。
        /// </summary>
        /// <param name="traceType">事件追踪类型。</param>
        /// <param name="title">标题。</param>
        /// <param name="content">内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceTitle(TraceEventType traceType,string title, string content, params object[] values)
        {
            // The result of FormatTit passes through Format again, so the text gets a second
            // timestamp header. The values appear once, inside the title block.
            TraceMsg(traceType,Simlog.DEFAULT_ID, FormatTit(title, content, values));
        }

        /// <summary>
        /// 跟踪文本块。
        /// </summary>
        /// <param name="id">消息编号。</param>
        /// <param name="title">标题。</param>
        /// <param name="content">内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceTitle(int id, string title, string content, params object[] values)
        {
            TraceTitle(TraceEventType.Information,id,title,content, values);
        }
        /// <summary>
        /// 跟踪文本块。
        /// </summary>
        /// <param name="traceType">事件追踪类型。</param>
        /// <param name="id">消息编号。</param>
        /// <param name="title">标题。</param>
        /// <param name="content">内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceTitle(TraceEventType traceType,int id, string title, string content,params object[] values)
        {
            TraceMsg(traceType, id, FormatTit(title, content, values));
        }

        /// <summary>
        /// 跟踪一个错误。
        /// </summary>
        /// <param name="errorContent">错误内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceError(string errorContent, params object[] values)
        {
            TraceMsg(TraceEventType.Error, Simlog.DEFAULT_ID, errorContent, values);
        }

        /// <summary>
        /// 跟踪一个错误。
        /// </summary>
        /// <param name="descritption">错误的解释。</param>
        /// <param name="err">标准的错误。</param>
        /// <param name="values">附加值。</param>
        public static void TraceError(string descritption, Exception err, params object[] values)
        {
            TraceMsg(TraceEventType.Error, Simlog.DEFAULT_ID, FormatErr(descritption, err, values));
        }

        /// <summary>
        /// 跟踪一个错误。
        /// </summary>
        /// <param name="err">标准的错误。</param>
        /// <param name="values">附加值。</param>
        public static void TraceError(Exception err, params object[] values)
        {
            TraceMsg(TraceEventType.Error, Simlog.DEFAULT_ID, FormatErr(err, values));
        }
        /// <summary>
        /// 跟踪一个错误。
        /// </summary>
        /// <param name="id">错误编号。</param>
        /// <param name="errorContent">错误内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceError(int id, string errorContent, params object[] values)
        {
            TraceMsg(TraceEventType.Error, id, errorContent, values);
        }
        /// <summary>
        /// 跟踪一个错误。
        /// </summary>
        /// <param name="id">错误编号。</param>
        /// <param name="descritption">错误的解释。</param>
        /// <param name="err">标准的错误。</param>
        /// <param name="values">附加值。</param>
        public static void TraceError(int id, string descritption, Exception err, params object[] values)
        {
            TraceMsg(TraceEventType.Error, id, FormatErr(descritption, err, values));
        }
        /// <summary>
        /// 跟踪一个错误。
        /// </summary>
        /// <param name="id">错误编号。</param>
        /// <param name="err">标准的错误。</param>
        /// <param name="values">附加值。</param>
        public static void TraceError(int id, Exception err, params object[] values)
        {
            TraceMsg(TraceEventType.Error, id, FormatErr(err, values));
        }
        /// <summary>
        /// 跟踪警告。
        /// </summary>
        /// <param name="warning">警告文本内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceWarning(string warning, params object[] values)
        {
            TraceMsg(TraceEventType.Warning, Simlog.DEFAULT_ID, warning, values);
        }
        /// <summary>
        /// 跟踪警告。
        /// </summary>
        /// <param name="id">警告编号。</param>
        /// <param name="warning">警告文本内容。</param>
        /// <param name="values">附加值。</param>
        public static void TraceWarning(int id, string warning, params object[] values)
        {
            TraceMsg(TraceEventType.Warning, id, warning, values);
        }
        #endregion

        #region -----公开方法-----

        /// <summary>
        /// 卸载所有的TraceListener。
        /// </summary>
        public static void UnLoadListeners()
        {
            if (Listeners.Count > 0)
            {
                // Listeners are disposed before the list is cleared. A trace running at the same
                // time may use a disposed listener.
                foreach (TraceListener listener in s_traces)
                    listener.Dispose();
                Listeners.Clear();
            }
        }
        #endregion
        /// <summary>
        /// The field is initialised in declaration order, after s_traces. TraceMsg makes its own
        /// cache for each call instead of reading this one.
        /// </summary>
        private static TraceEventCache s_cache = new TraceEventCache();
    }
}
