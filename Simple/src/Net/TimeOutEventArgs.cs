/*
 * Carries one settable flag, ReConnect, which starts as true.
 */
namespace Simple.Net
{
    /// <summary>
    /// 此类提供HTTP连接超时后的事件参数。
    /// </summary>
    public class TimeOutEventArgs
    {
        private bool reConnect = true;

        /// <summary>
        /// 获取或设置超时后是否重新连接。
        /// </summary>
        public bool ReConnect
        {
            get { return reConnect; }
            set { reConnect = value; }
        }
    }
}
