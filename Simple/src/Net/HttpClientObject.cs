/*
 * Delegate signatures for callbacks; each receives the raising object as sender.
 */
namespace Simple.Net
{
    /// <summary>
    /// Handler that receives the sender and an HttpClientEventArgs.
    /// </summary>
    public delegate void HttpClientEventHandler(object sender, HttpClientEventArgs e);

    /// <summary>
    /// 用于系统中的连接请求，监听通讯的方法。
    /// </summary>
    public delegate void SimpClientEventHander(object sender, params object[] args);

    /// <summary>
    /// 用于系统中的连接请求，监听通讯的方法。
    /// </summary>
    public delegate void WhenTimeOutHandle(object sender, TimeOutEventArgs e);

}
