/*
 * Builds exceptions whose message includes an error description, optional method and argument
 * details and the inner error's message, and reads back the extra values they carry in
 * Exception.Data under the KEY_ constants. Every NewException overload forwards to the
 * seven-argument one. That overload composes the message text, wraps the inner exception and fills
 * Data; if anything fails while doing so, it logs through Simlog and returns the inner exception
 * instead. ToErrText walks the inner-exception chain into a long report, while ToTipMessage gives
 * a short popup text. The getters and SetData read or replace single Data entries.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using Simple;
using System.Web;
using System.Reflection;
using System.Text;

namespace Simple
{
    /// <summary>
    /// 错误处理构造器
    /// </summary>
    public static class ErrBuilder
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public const string KEY_EER_CODE = "ErrCode";

        /// <summary>
        /// Simplest form: with no method, arguments or inner error, the message is errMsg alone and
        /// Data holds only the code.
        /// </summary>
        public static Exception NewException(string errCode, string errMsg)
        {
            return NewException(errCode, errMsg, null, null, null, null, null);
        }

        /// <summary>
        /// 构建一个带有错误代码和方法全局路径的错误
        /// </summary>
        /// <param name="errCode">错误代码</param>
        /// <param name="errMsg">错误的描述</param>
        /// <returns></returns>
        public static Exception NewException(string errCode, string errMsg, Exception innerException, params object[] args)
        {
            // The method comes from the inner error's TargetSite, the method that threw it. With
            // no inner error there is no method, and args are then dropped, because arguments are
            // only formatted beside a known method.
            return NewException(errCode, errMsg, null, null, innerException, innerException == null ? null : innerException.TargetSite, args);
        }

        /// <summary>
        /// 构建一个带有错误代码和方法全局路径的错误
        /// </summary>
        /// <param name="errCode">错误代码</param>
        /// <param name="errMsg">错误的描述</param>
        /// <returns></returns>
        public static Exception NewException(string errCode, string errMsg, MethodInfo mInfo, params object[] args)
        {
            // The MethodInfo is passed on as a MethodBase, so its parameter list is used to label
            // args.
            return NewException(errCode, errMsg, null, null, null, mInfo, args);
        }

        public static Exception NewException(string errCode, string errMsg, string hlpMsg)
        {
            return NewException(errCode, errMsg, hlpMsg, null, null, null, null);
        }

        public static Exception NewException(string errCode, string errMsg, string hlpMsg, string hlpLink)
        {
            return NewException(errCode, errMsg, hlpMsg, hlpLink, null, null, null);
        }

        public static Exception NewException(string errCode, string errMsg, string hlpMsg, string hlpLink, Exception innerException)
        {
            // args is null here, so even when TargetSite is known only the method line is added,
            // with no argument values.
            return NewException(errCode, errMsg, hlpMsg, hlpLink, innerException, innerException == null ? null : innerException.TargetSite, null);
        }

        /// <summary>
        /// 构建一个带有错误代码和方法全局路径的错误
        /// </summary>
        /// <param name="errCode">错误代码</param>
        /// <param name="errMsg">错误的描述</param>
        /// <returns></returns>
        public static Exception NewException(string errCode, string errMsg, Exception innerException, MethodBase mInfo, params object[] args)
        {
            return NewException(errCode, errMsg, null, null, innerException, mInfo, args);
        }


        /// <summary>
        /// 构建带参数的错误
        /// </summary>
        /// <param name="errCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="hlpMsg"></param>
        /// <param name="hlpLink"></param>
        /// <param name="innerException"></param>
        /// <param name="mInfo"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static Exception NewException(string errCode, string errMsg, string hlpMsg, string hlpLink, Exception innerException, MethodBase mInfo, params object[] args)
        {
            // retErr ends up null only when the catch branch runs and there was no inner
            // exception.
            Exception retErr = null;
            StringBuilder tips = new System.Text.StringBuilder(errMsg);
            string errParmInfo = null;
            try
            {
                if (mInfo != null)
                {
                    tips.AppendFormat("\r\n方法：[{0}] --> [{1}]", mInfo.DeclaringType.Name, mInfo.ToString());
                    ParameterInfo[] parameters = mInfo.GetParameters();

                    // Values are paired with declared parameters only when the counts match. For
                    // example, a method (int id, string name) with args {5, "a"} adds
                    // "System.Int32:id = {5}" and "System.String:name = {a}", each on its own
                    // line.
                    if (args != null && parameters.Length.Equals(args.Length))
                    {
                        // Records where the parameter text starts, so that only that portion is
                        // copied into Data under KEY_PARM_INFO.
                        int parmInfoStart = tips.Length;
                        foreach (var parm in parameters)
                        {
                            tips.AppendFormat("{0}:{1} = {{{2}}}\r\n",
                                parm.ParameterType.FullName,
                                parm.Name,
                                args[parm.Position] == null ? "null" : args[parm.Position].ToString());
                        }
                        errParmInfo = tips.ToString().Substring(parmInfoStart);
                    }
                    else
                    {
                        // When the counts differ, or no parameters fit, the args are listed by
                        // position inside braces. For example, three args for a two-parameter
                        // method give three numbered lines, and nothing is stored under
                        // KEY_PARM_INFO.
                        if (args != null && args.Length > 0)
                        {
                            tips.Append(Environment.NewLine + "{");
                            int position = 0;
                            foreach (var arg in args)
                            {
                                // Format slot {1} is the 1-based position, passed through
                                // GetFullWidth, and slot {0} is the argument itself.
                                tips.AppendFormat("参数{1}：{{{0}}}\r\n", arg, (++position).GetFullWidth());
                            }
                            tips.Append("}");
                        }
                    }
                }
                // Appending the inner message lets the outer message be read on its own, without
                // walking the chain.
                if (innerException != null) tips.AppendFormat("\r\n源错误信息-->{0}\r\n", innerException.Message);

                retErr = (innerException != null) ?
                    new Exception(tips.ToString(), innerException) :
                    new Exception(tips.ToString());

                // The code is always stored, even when it is null. The exception is new, so Add
                // cannot meet a duplicate key.
                retErr.Data.Add(KEY_EER_CODE, errCode);

                if (!string.IsNullOrEmpty(errParmInfo)) retErr.Data.Add(KEY_PARM_INFO, errParmInfo);
                if (!string.IsNullOrEmpty(hlpMsg)) retErr.Data.Add(KEY_HELP_MSG, hlpMsg);
                // The assignment sets the standard HelpLink property and also gives back hlpLink,
                // so the same value goes into Data as well.
                if (!string.IsNullOrEmpty(hlpLink)) retErr.Data.Add(KEY_HELP_LINK, (retErr.HelpLink = hlpLink));
            }
            catch (Exception ex)
            {
                // Any failure while composing, such as an argument's ToString throwing, lands
                // here. The text is rebuilt from the failure message, errMsg and each message down
                // the inner chain, then logged. The caller gets the inner exception itself, which
                // may be null, without errCode.
                tips.Remove(0, tips.Length);
                tips.AppendLine(ex.Message);
                tips.AppendLine(errMsg);
                for (var err = innerException; err != null; err = err.InnerException)
                {
                    tips.AppendLine(err.Message);
                }
                Simlog.TraceError(ex, tips.ToString(), true);
                retErr = innerException;
            }

            return retErr;
        }

        /// <summary>
        /// 提取异常信息
        /// </summary>
        /// <returns></returns>
        public static string ToErrText(this Exception ex)
        {
            StringBuilder errMsg = new System.Text.StringBuilder();
            var err = ex;
            // Header and footer lines mark where one report begins and ends when several are
            // written to the same log.
            errMsg.AppendFormat("{0}一段错误的捕捉从这里开始========>>>{0}", Environment.NewLine);
            // i is the nesting level. The outermost exception is level 1 and gets no heading, so
            // the first inner one is labelled level 2.
            for (int i = 1; err != null; err = err.InnerException)
            {
                if (!err.Equals(ex)) errMsg.AppendFormat("这是异常嵌套的第{0}级----↓-↓-↓{1}", (++i).ToString().GetFullWidth(), Environment.NewLine);
                // Garden and class IDs appear only if something has stored them, for example
                // through SetData; NewException never writes them.
                if (err.Data.Contains(KEY_INFO_GID))
                    errMsg.AppendFormat("园ID : {0}{1}", err.Data[KEY_INFO_GID], Environment.NewLine);

                if (err.Data.Contains(KEY_INFO_CID))
                    errMsg.AppendFormat("班级ID : {0}{1}", err.Data[KEY_INFO_CID], Environment.NewLine);

                if (err.Data.Contains(KEY_EER_CODE))
                    errMsg.AppendFormat("错误代码 : {0}{1}", err.Data[KEY_EER_CODE], Environment.NewLine);

                errMsg.AppendLine(err.Message);

                // Each extra entry is printed only when its key exists and its value is not null.
                if (err.Data.Contains(KEY_HELP_MSG) && err.Data[KEY_HELP_MSG] != null)
                    errMsg.AppendFormat("帮助信息：\r\n{0}{1}", err.Data[KEY_HELP_MSG], Environment.NewLine);

                if (err.Data.Contains(KEY_HELP_LINK) && err.Data[KEY_HELP_LINK] != null)
                    errMsg.AppendFormat("帮助链接：\r\n{0}{1}", err.Data[KEY_HELP_LINK], Environment.NewLine);

                if (err.Data.Contains(KEY_PARM_INFO) && err.Data[KEY_PARM_INFO] != null)
                    errMsg.AppendLine(err.Data[KEY_PARM_INFO].ToString());

                if (err.Data.Contains(KEY_PARM_VAL) && err.Data[KEY_PARM_VAL] != null)
                    errMsg.AppendFormat("错误参数 : {{{0}}}{1}", err.Data[KEY_PARM_VAL], Environment.NewLine);


                // StackTrace is null for an exception that was never thrown, such as one returned
                // from NewException and not yet raised.
                if (err.StackTrace != null)
                    errMsg.AppendFormat("\r\n栈信息：\r\n{0}{1}", err.StackTrace, Environment.NewLine);
            }

            errMsg.AppendFormat("一段错误的捕捉从这里终结<<<========{0}", Environment.NewLine);
            return errMsg.ToString();
        }

        /// <summary>
        /// 参数信息Key
        /// </summary>
        public const string KEY_PARM_INFO = "ParmInfo";

        /// <summary>
        /// 帮助信息Key
        /// </summary>
        public const string KEY_HELP_MSG = "HelpMsg";

        /// <summary>
        /// 帮助连接
        /// </summary>
        public const string KEY_HELP_LINK = "HelpLink";
        /// <summary>
        /// 错误的参数值
        /// </summary>
        public const string KEY_PARM_VAL = "ParmValue";

        /// <summary>
        /// These keys are read by ToErrText but written by no method here; SetData can set them.
        /// </summary>
        public const string KEY_INFO_GID = "GardenID";
        public const string KEY_INFO_CID = "ClassID";

        /// <summary>
        /// 获取错误信息中的错误代码
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetErrCode(this Exception ex)
        {
            // NewException always stores errCode even when it is null; a null code reads as empty.
            if (ex.Data.Contains(KEY_EER_CODE) && ex.Data[KEY_EER_CODE] != null) return ex.Data[KEY_EER_CODE].ToString();
            else return string.Empty;
        }

        /// <summary>
        /// 获取错误的帮助信息
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public static string GetHelpMessage(this Exception ex)
        {
            // The key exists only with a non-empty value when it was set by NewException or
            // SetData, because both skip or remove empty text.
            if (ex.Data.Contains(KEY_HELP_MSG)) return ex.Data[KEY_HELP_MSG].ToString();
            else return string.Empty;
        }

        /// <summary>
        /// 生成弹出窗显示的信息
        /// </summary>
        public static string ToTipMessage(this Exception ex)
        {
            StringBuilder ret = new StringBuilder();
            // The popup shows just the code, the message and the help text. The stack and inner
            // exceptions are left out, and empty parts are skipped.
            if (!string.IsNullOrEmpty(GetErrCode(ex))) ret.AppendFormat("错误代码：{0}\r\n\r\n", GetErrCode(ex));
            ret.AppendLine(ex.Message);
            if (!string.IsNullOrEmpty(GetHelpMessage(ex))) ret.AppendFormat("\r\n帮助提示：{0}\r\n", GetHelpMessage(ex));
            return ret.ToString();
        }

        /// <summary>
        /// 获取错误的帮助链接
        /// </summary>
        public static string GetHelpLink(this Exception ex)
        {
            // Reads the Data entry, not the Exception.HelpLink property, although NewException
            // sets both to the same value.
            if (ex.Data.Contains(KEY_HELP_LINK)) return ex.Data[KEY_HELP_LINK].ToString();
            else return string.Empty;
        }

        /// <summary>
        /// 设置错误的附加信息
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="keyName"></param>
        /// <param name="data"></param>
        public static void SetData(this Exception ex, string keyName, string data)
        {
            // Null or empty data removes the key, so the getters then return an empty string
            // instead of a blank value.
            if (string.IsNullOrEmpty(data))
            {
                if (ex.Data.Contains(keyName)) ex.Data.Remove(keyName);
                return;
            }

            // The indexer overwrites an existing entry, because Add would throw on a key that is
            // already present.
            if (ex.Data.Contains(keyName)) ex.Data[keyName] = data;
            else ex.Data.Add(keyName, data);
        }
    }
}
