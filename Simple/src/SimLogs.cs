/*
 * Writes and reads plain-text run-time log entries. A writing instance formats each entry with a
 * row number, a timestamp, a type, and the milliseconds a stopwatch measured since the previous
 * entry. It appends the entry to a stream and raises LogingEvent with the same data. A reading
 * instance parses that text back into LogInfo objects with a regex, one entry at a time or all at
 * once. The constructor makes each instance either a reader or a writer, and Close releases
 * whichever stream it holds.
 */
namespace Simple
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    using System.Collections.Generic;

    [Obsolete("旧版本被否决的日志操作。")]
    public class SimLogs
    {
        #region Log表达式
        public const string LOG_TYPE_LOCAL = "Local";
        public const string LOG_TYPE_NORMAL = "Normal";
        public const string LOG_TYPE_SERVER = "Server";
        public const string LOG_TYPE_ERROR = "Error";

        /// <summary>
        /// The placeholders are: 0 time, 1 type, 2 text, 3 row, 4 elapsed milliseconds. Row 3 of
        /// type Error after 42 ms gives "3 - &lt;time&gt; - RT : 42", then "[Error] ---&gt;", then
        /// the text, then the end marker on its own line; reg parses exactly this layout.
        /// </summary>
        private const string logFormat = "{3} - {0:yyyy-MM-dd HH:mm:ss.fff} - RT : {4}\r\n[{1}] --->\r\n{2}\r\n|=RunTimeLogsEnd=|";
        #endregion
        #region 属性

        #region 获取读取器、写入器和操作Log类型
        private StreamReader reader = null;
        private StreamWriter writer = null;
        private LogsType logsType = LogsType.Read;

        /// <summary>
        /// Counts the entries written to the file. It goes up only when an entry is actually
        /// written, and it serves both as the next row number and as the test for whether a
        /// separating line break comes first.
        /// </summary>
        private long logRow = 0;
        #endregion
        #region CPU性能读取
        private PerformanceCounter cpu = null;
        #endregion

        /// <summary>
        /// Measures the time since the previous entry, or since construction for the first entry.
        /// Log stops it, reads it and restarts it from zero for each entry. It stays null for
        /// readers.
        /// </summary>
        private Stopwatch swlog = null;
        /// <summary>
        /// 正在记录日志事件处理程序的异常。
        /// </summary>
        private bool onEventError = false;
        #endregion
        #region 写入基础Log
        public void WriteLog(Exception er)
        {
            WriteLog(er.Message, er);
        }

        public void WriteLog(string title, Exception er)
        {
            // The stored content is the throwing method, if known, followed by the stack trace;
            // the exception message appears only in the title.
            WriteLog(title, (er.TargetSite != null ? er.TargetSite.ToString() + "\r\n" : "") +
                (string.IsNullOrEmpty(er.StackTrace) ? "" : er.StackTrace));
        }

        /// <summary>
        /// 写日志，保留完整的日志内容。
        /// </summary>
        /// <param name="errorMsg">日志主题。</param>
        /// <param name="errorContent">日志内容。</param>
        public void WriteLog(string errorMsg, string errorContent)
        {
            WriteLog(errorMsg, errorContent, true);
        }

        public void WriteLog(string errorMsg, string errorContent, bool isDetail)
        {
            errorMsg = string.IsNullOrEmpty(errorMsg) ? "[无错误描述]" : errorMsg;
            errorContent = string.IsNullOrEmpty(errorContent) ? "[无错误详细信息]" : errorContent;

            // With isDetail false, content longer than 1500 characters is cut to its first 1500;
            // the title is never shortened.
            if (!isDetail && errorContent.Length > 1500)
                errorContent = errorContent.Substring(0, 1500);

            Log(LOG_TYPE_ERROR, errorMsg + "\r\n" + errorContent);
        }
        #endregion

        #region 实时日志输出事件
        /// <summary>
        /// 日志事件。
        /// </summary>
        public event LogingEventHandler LogingEvent;
        #endregion
        #region 日志输出

        public void Log(string log)
        {
            Log(LOG_TYPE_NORMAL, log);
        }

        public void Log(string type, string log)
        {
            // Reader instances have no writer, so logging on them writes nothing and raises no
            // event.
            if (writer == null)
                return;

            lock (writer)
            {
                DateTime time = DateTime.Now;
                swlog.Stop();
                if (logRow > 0) writer.Write("\r\n");

                int ts = swlog.Elapsed.Milliseconds;
                // When justEvent is set, nothing is written and logRow is not incremented, so the
                // event carries the row number of the last written entry.
                if (!justEvent)
                    writer.Write(logFormat, time, type, log, ++logRow, ts);
                try
                {
                    // Handlers run while the writer lock is held, so events arrive one at a time
                    // in the same order as the entries.
                    if (LogingEvent != null && !onEventError) LogingEvent(new LogInfo(logRow, type, log, time, ts));
                }
                catch (Exception er)
                {
                    // An exception thrown by a handler is logged through the same writer; the lock
                    // is re-entrant on the same thread, so this does not deadlock. That entry
                    // raises no event, so a handler that fails on every entry is not called again.
                    onEventError = true;
                    try { WriteLog(er); }
                    finally { onEventError = false; }
                }
                swlog.Reset();
                swlog.Start();
            }
        }
       
        #endregion
        #region 只产生事件、不写入文件

        /// <summary>
        /// 是否只产生事件而不写入文件日志中，true是只产生事件，不写入文件。
        /// </summary>
        public bool JusrEvent
        {
            set { justEvent = value; }
            get { return justEvent; }
        }
        /// <summary>
        /// 只产生事件而不写入文件日志的标志。
        /// </summary>
        private bool justEvent = false;
        #endregion
        #region 正则转换表达式

        /// <summary>
        /// Groups are: 1 row (up to 9 digits), 2 timestamp, 3 elapsed milliseconds, 4 type (letters
        /// only), 5 text, matched lazily up to the first end marker. An entry whose type contains
        /// digits or other characters does not parse.
        /// </summary>
        private Regex reg = new Regex(@"(\d{1,9})\s?-\s?(\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3})\s?-\s?RT\s?:\s?(\d{1,10})\s{0,2}\[([A-Za-z]{1,20})\]\s?--->\s{0,2}([\w\W]+?)\s{1,2}" + @"\|=RunTimeLogsEnd=\|",
            RegexOptions.IgnoreCase);

        private Regex endReg = new Regex(@"\|=RunTimeLogsEnd=\|");
        #endregion

        private SimLogs()
        {
        }

        public SimLogs(Stream s, LogsType logType, Encoding ec)
            : this()
        {
            logsType = logType;
            if (logType == LogsType.Read)
            {
                reader = new StreamReader(s, ec);
            }
            else
            {
                writer = new StreamWriter(s, ec);
                writer.AutoFlush = true;

                swlog = new Stopwatch();
                swlog.Start();

                cpu = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                cpu.MachineName = ".";
                // The first sample sets the baseline a processor-time rate counter needs, since
                // the first NextValue of such a counter returns 0.
                cpu.NextValue();
            }
        }

        public SimLogs(StreamWriter sw)
            : this()
        {
            writer = sw;
            logsType = LogsType.Wirte;
            swlog = new Stopwatch();
            swlog.Start();

            try
            {
                cpu = new PerformanceCounter("Processor", "% Processor Time", "_Total");
                cpu.MachineName = ".";
                cpu.NextValue();
            }
            catch
            {
            }
        }

        public SimLogs(StreamReader sr)
            : this()
        {
            reader = sr;
            logsType = LogsType.Read;
        }

        /// <summary>
        /// Read mode opens an existing file; any other mode creates a new file and fails if one
        /// already exists. FileShare.Read still lets other processes open it for reading.
        /// </summary>
        public SimLogs(string filePath, LogsType logType, Encoding ec)
            : this(new FileStream(filePath, logType == LogsType.Read ?
            FileMode.Open : FileMode.CreateNew, logType == LogsType.Read ? FileAccess.Read : FileAccess.Write, FileShare.Read), logType, ec)
        {
        }

        public SimLogs(string filePath, LogsType logType)
            : this(filePath, logType, Encoding.Default)
        {
        }

        public SimLogs(string filePath)
            : this(filePath, LogsType.Read, Encoding.Default)
        {
        }
        #region 读取

        /// <summary>
        /// Collects lines up to and including the next end-marker line, then tries to parse them as
        /// one entry. A block that does not parse is skipped and the next one is tried. Returns
        /// null once the stream ends without a parsable entry.
        /// </summary>
        public LogInfo ReadLine()
        {
            LogInfo info = null;
            while (!reader.EndOfStream)
            {
                StringBuilder sb = new StringBuilder(1024);
                string str = reader.ReadLine();
                while (str != null && !endReg.IsMatch(str))
                {
                    sb.AppendLine(str);
                    str = reader.ReadLine();
                }
                // The end-marker line is appended without a newline. At end of stream str is null,
                // and only the collected lines are matched.
                if (!string.IsNullOrEmpty(str)) sb.Append(str);
                Match match = reg.Match(sb.ToString());
                if (match.Success)
                {
                    info = new LogInfo(
                        long.Parse(match.Groups[1].Value),
                        match.Groups[4].Value,
                        match.Groups[5].Value,
                        DateTime.Parse(match.Groups[2].Value),
                        int.Parse(match.Groups[3].Value));
                }
                if (info == null) continue;
                break;
            }
            return info;
        }
        public List<LogInfo> ReadAll()
        {
            List<LogInfo> list = new List<LogInfo>();
            if (!reader.EndOfStream)
            {
                // Reads everything left in the stream, so after ReadLine calls it returns only the
                // remaining entries. Text between or around entries that does not match is
                // ignored.
                MatchCollection mc = reg.Matches(reader.ReadToEnd());
                int count = mc.Count;
                for (int i = 0; i < count; i++)
                {
                    Match match = mc[i];
                    list.Add(new LogInfo(
                        long.Parse(match.Groups[1].Value), 
                        match.Groups[4].Value,
                        match.Groups[5].Value, 
                        DateTime.Parse(match.Groups[2].Value),
                        int.Parse(match.Groups[3].Value)));
                }
            }
            return list;
        }
        #endregion
        
        /// <summary>
        /// Closes the underlying stream and its reader or writer; any exception raised while
        /// closing is swallowed.
        /// </summary>
        public void Close()
        {
            try
            {
                if (reader != null)
                {
                    reader.BaseStream.Close();
                    reader.Close();
                    reader.Dispose();
                }
                if (writer != null)
                {
                    writer.BaseStream.Close();
                    writer.Close();
                    writer.Dispose();
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// A read-only record of one entry: row, type, text, time and milliseconds since the previous
    /// entry, as produced by Log or parsed back by ReadLine and ReadAll.
    /// </summary>
    public class LogInfo
    {
        private long row;
        private string type;
        private string log;
        private DateTime time;
        private int span;

        public long LogRow
        {
            get { return row; }
        }
        public string LogType
        {
            get { return type; }
        }
        public string LogText
        {
            get { return log; }
        }
        public DateTime Time
        {
            get { return time; }
        }
        public int LogTimeSpan
        {
            get { return span; }
        }

        public LogInfo(long rowPara, string typePara, string logPara, DateTime timePara, int spanPara)
        {
            this.row = rowPara;
            this.type = typePara;
            this.log = logPara;
            this.time = timePara;
            this.span = spanPara;
        }
    }
}
