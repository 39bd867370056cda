/*
 * Sends THHP requests to a configured server in one of two ways: over a single shared connection
 * that one thread owns, or over a fresh connection for each call. The static constructor sets the
 * host, port and extra client info from app and OEM config, then loads the proxy settings. Each
 * request takes its proxy, reserve DNS list, timeouts and session code from this static state.
 * OpenShareRequester must run before the GetByShare methods, which otherwise return null, and
 * CloseShareRequester frees the channel for other threads. On an expired session, every request
 * path logs in again with ReloginMethod and ReloginArgs, stores the new session code and resends
 * the request.
 */
using System;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using Microsoft.Win32;
using Simple;
using Simple.Net;
using Simple.Config;

namespace Bus.Tools
{
    /// <summary>
    /// 请求辅助操作类
    /// </summary>
    public class ReqHelper
    {
        /// <summary>
        /// Used both as the send timeout of each request and the receive timeout of each response,
        /// so 20000 allows 20 seconds in each direction.
        /// </summary>
        private static int s_timeOut =20000;
        /// <summary>
        /// 请求超时时间（以毫秒为单位）
        /// </summary>
        public static int RequestTimeOut
        {
            get { return s_timeOut; }
            set { s_timeOut = value; }
        }

        /// <summary>
        /// The shared connection and its latest response; CloseShareRequester resets both to null.
        /// </summary>
        private static THHPRequest s_shareReq = null;
        private static THHPResponse s_shareResp = null;

        /// <summary>
        /// 默认的下载地址
        /// </summary>
        public static string DownHost = "http://a.service.example/";
        /// <summary>
        /// http方式的主机地址
        /// </summary>
        public static string HttpHost = "http://www.service.example/";

        /// <summary>
        /// 服务器主机
        /// </summary>
        public static string ServerHost="thhp.service.example";
        /// <summary>
        /// 服务器主机开放的 THHP 协议端口
        /// </summary>
        public static int ServerTHHPPort=8080;
        /// <summary>
        /// Keep-alive value of the shared channel, kept so the network-retry paths reopen it with
        /// the same setting; OpenShareRequester stores 1 when given 0.
        /// </summary>
        private static byte s_alive = 0; //0--临时，1+--共享

        /// <summary>
        /// Managed thread id of the thread that owns the shared channel, or 0 when no thread does;
        /// OpenShareRequester claims it and CloseShareRequester releases it, and the shared-channel
        /// methods throw for any other thread while it is held.
        /// </summary>
        private static int s_shareThread = 0;

        /// <summary>
        /// Attempts allowed per call on socket failure: with 3, the first two failures reconnect
        /// and retry, and the third ends the call.
        /// </summary>
        private static int s_reTry = 3;
        /// <summary>
        /// 获取外网协议请求出错的重试次数
        /// </summary>
        public static int NetFailRetry
        {
            get { return s_reTry; }
            set { s_reTry = value; }
        }

        /// <summary>
        /// Reserve DNS list loaded on first use by GetResverveDns and reused by every connection
        /// until RefreshDnsConfig clears it.
        /// </summary>
        private static SimpReserveDns s_reserveDns = null;
        /// <summary>
        /// Null means connecting directly; within this class only ReadProxySettings assigns it.
        /// </summary>
        private static ProxyBase s_proxyInfo;

        /// <summary>
        /// 获取代理设置信息
        /// </summary>
        public static ProxyBase ProxyInfo 
        { 
            get { return s_proxyInfo; } 
            private set { s_proxyInfo=value; } 
        }

        /// <summary>
        /// Current session code; the shared-channel methods copy it into the shared request, and
        /// every successful relogin overwrites it.
        /// </summary>
        private static string s_sessionCode;
        /// <summary>
        /// 获取用户会话校验码
        /// </summary>
        public static string SessionCode 
        {
            get { return s_sessionCode; }
            set { s_sessionCode=value; }
        }

        private static string s_reloginMethod = "UserCore.UserService:TeacherLogin";
        /// <summary>
        /// 获取或设置当会话校验码失效时重新登录的方法名
        /// </summary>
        public static string ReloginMethod
        {
            // Sent by full name on every relogin path, including GetByShareMethod, which otherwise
            // sends by method name.
            get { return s_reloginMethod; }
            set { s_reloginMethod=value; }
        }

        /// <summary>
        /// Defaults to an empty array, so relogin is attempted with no arguments; setting it to
        /// null turns automatic relogin off, since every expired-session check tests it for null.
        /// </summary>
        private static object[] s_reloginArgs = new object[0];
        /// <summary>
        /// 获取或设置当会话校验码失效时重新登录的参数列表
        /// </summary>
        public static object[] ReloginArgs
        {
            get { return s_reloginArgs; }
            set { s_reloginArgs=value; }
        }

        /// <summary>
        /// When not empty, it is sent as the extended header of each new connection; the
        /// constructor fills it from the OEM version name.
        /// </summary>
        private static string s_extendInfo;
        /// <summary>
        /// 获取或设置客户端的额外信息
        /// </summary>
        public static string ExtendInfo
        {
            get { return s_extendInfo; }
            set { s_extendInfo=value; }
        }

        /// <summary>
        /// 获取一个值，该值指示协议共享通道是否已建立连接
        /// </summary>
        public static bool ShareRequesterAlive
        {
            get
            {
                // True only when a shared request exists and its connection is still up; the
                // shared methods loop on this, so a channel that is down makes them return null.
                return s_shareReq != null && s_shareReq.IsConnected;
            }
        }

        /// <summary>
        /// 获取通过共享通道的上一次请求响应
        /// </summary>
        public static THHPResponse LastShareResponse
        {
            // Overwritten by each shared send, including an expired reply that triggers a relogin,
            // and cleared when the channel is closed during that relogin.
            get { return s_shareResp; }
        }

        static ReqHelper()
        {
            // Set before any request is made, so every connection reports the running client
            // version.
            THHPRequest.ClientVersion = (int)Updater.CurrentVersion;
            // The app config host is applied first so that an OEM host below can override it.
            if (!string.IsNullOrEmpty(AppConfig.DefaultAppSettings["ServerHost"]))
                ServerHost = AppConfig.DefaultAppSettings["ServerHost"];

            if (!OEMConfig.OC.IsEmpty)
            {
                ExtendInfo = "V=" + OEMConfig.OC.XVerName;

                if (!Expansion.IsNullOrEmpty(OEMConfig.OC.Hosts))
                {
                    // Splits the OEM host entry into at most two parts: "h:9000" sets host h and
                    // port 9000, "h" sets only the host, and ":9000" sets only the port; any
                    // further colons stay in the port text, which is converted with 8080 passed as
                    // the fallback.
                    string[] hts = OEMConfig.OC.Hosts.Split(new char[] { ':' }, 2);
                    if (!Expansion.IsNullOrEmpty(hts[0]))
                        ServerHost = hts[0];
                    if (hts.Length > 1 && !Expansion.IsNullOrEmpty(hts[1]))
                        ServerTHHPPort = Expansion.ToInt32(hts[1], 8080);
                }
            }

            // Runs last so the proxy is known before the first request.
            ReadProxySettings();
        }

        /// <summary>
        /// 读取系统设置中的网络代理配置
        /// </summary>
        public static void ReadProxySettings()
        {
            // A missing group or an empty proxy attribute clears ProxyInfo, while an unrecognised
            // proxy type leaves the previous value untouched.
            SettingsCollection sc = AppConfig.Default.Groups["ProxySettings"];
            if (sc != null)
            {
                string px = sc.Attributes["proxy"];
                if (!Expansion.IsNullOrEmpty(px))
                {
                    switch (px)
                    {
                        case "HTTP":
                            // An empty port becomes 0 and a non-numeric one makes int.Parse throw;
                            // the stored password is decrypted before use, and the SOCKS5 case
                            // below follows the same rules.
                            ProxyInfo = new HttpProxy(sc["host"], Expansion.IsNullOrEmpty(sc["port"]) ? 0 : int.Parse(sc["port"]), sc["uid"], TextEncoder.Decrypt(sc["pwd"]));
                            break;
                        case "SOCKS5":
                            ProxyInfo = new Socks5Proxy(sc["host"], Expansion.IsNullOrEmpty(sc["port"]) ? 0 : int.Parse(sc["port"]), sc["uid"], TextEncoder.Decrypt(sc["pwd"]));
                            break;
                        case "IE":
                            // Follows the current user's Windows Internet Settings: there is no
                            // proxy unless ProxyEnable is "1" and ProxyServer holds an entry the
                            // pattern below accepts.
                            RegistryKey internetSettings = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");
                            bool proxyEnabled = internetSettings.GetValue("ProxyEnable") != null && internetSettings.GetValue("ProxyEnable").ToString().Equals("1");
                            if (!proxyEnabled)
                                ProxyInfo = null;
                            else
                            {
                                object proxyServer = internetSettings.GetValue("ProxyServer");
                                if (proxyServer == null)
                                    ProxyInfo = null;
                                else
                                {
                                    // Takes the host and port either from the start of the value
                                    // or from after "http=": "proxy:8080" gives proxy and 8080,
                                    // and "http=p:3128;https=q:443" gives p and 3128.
                                    Match hostPort = Regex.Match(proxyServer.ToString(), @"(?:^|http=)([^:=]+)\:(\d{1,5})", RegexOptions.IgnoreCase);
                                    if (!hostPort.Success)
                                        ProxyInfo = null;
                                    else
                                    {
                                        ProxyInfo = new HttpProxy(hostPort.Groups[1].Value, int.Parse(hostPort.Groups[2].Value));
                                    }
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else ProxyInfo = null;
            }
            else ProxyInfo = null;
        }

        /// <summary>
        /// 初始化协议共享通道
        /// </summary>
        /// <param name="alive">
        /// 保持连接时间，当值小于或等于 0 时表示永久保持连接；当值大于 0 时表示连接的保持时间
        /// </param>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        public static void OpenShareRequester(byte alive=1)
        {
            // Any thread may open the channel while it is unowned and then becomes its owner; a
            // repeat call from the owner only reuses an open connection.
            if (!s_shareThread.Equals(0) && !s_shareThread.Equals(System.Threading.Thread.CurrentThread.ManagedThreadId))
                throw new InvalidOperationException("协议共享通道正在被其它线程占用。");
            s_shareThread = System.Threading.Thread.CurrentThread.ManagedThreadId;

            // An already connected channel is kept as is, so a new alive value has no effect until
            // the channel is closed and reopened.
            if (!ShareRequesterAlive)
            {
                if (alive > 0)
                    s_alive = alive;
                else s_alive = 1;

                try
                {
                    // Builds the connection from the same static settings a one-off request uses,
                    // then connects to the configured host and port.
                    lock (ServerHost)
                    {
                        s_shareReq = new THHPRequest();
                        s_shareReq.CharSet = AppConfig.DefaultCharSet;
                        s_shareReq.SendTimeOut = RequestTimeOut; //请求超时
                        // Uses the cached reserve DNS list, loading it on the first connection.
                        s_shareReq.ReserveDns = GetResverveDns();

                        s_shareReq.KeepAlive = s_alive;
                        s_shareReq.Proxy = ProxyInfo;

                        if (!Expansion.IsNullOrEmpty(ExtendInfo))
                            s_shareReq.ExtendHeader = ExtendInfo;

                        // If connecting throws, s_shareReq stays set but unconnected, and this
                        // thread keeps ownership until CloseShareRequester runs.
                        s_shareReq.Contact(ServerHost, ServerTHHPPort);
                    }
                }
                catch (SocketException ex)
                {
                    // Checks whether the machine is online: if not, the socket error is wrapped as
                    // a general connection failure; if so, it is rethrown unchanged.
                    NetWatcher.CheckNow();
                    if (!NetWatcher.Connected)
                        throw new Exception("打开共享通道时连接异常。", ex);
                    else throw ex;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 通过共享通道发送请求
        /// </summary>
        /// <param name="fullName">请求方法的全名</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        public static THHPResponse GetByShare(string fullName, params object[] args)
        {
            // Uses the configured NetFailRetry as the attempt count.
            return GetByShare(NetFailRetry, fullName, args);
        }

        /// <summary>
        /// 通过共享通道发送请求
        /// </summary>
        /// <param name="fullName">请求方法的全名</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <param name="netRetry">指定如果网络异常时的重试次数</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        /// <exception cref="Simple.SimpleException">会话已超时。</exception>
        public static THHPResponse GetByShare(int netRetry, string fullName, params object[] args)
        {
            // Only the owning thread, or any thread while nobody owns the channel, may send over
            // it.
            if (!s_shareThread.Equals(0) && !s_shareThread.Equals(System.Threading.Thread.CurrentThread.ManagedThreadId))
                throw new InvalidOperationException("协议共享通道正在被其它线程占用。");

            int replyNum = 0;
            // The outer loop exists for socket-failure retries; it returns null at once when the
            // channel was never opened or is down.
            while (ShareRequesterAlive)
            {
                try
                {
                    if (s_shareReq != null)
                    {
                        lock (s_shareReq)
                        {
                            // Only replaces a session code the request already carries; a null
                            // code on the request is left unchanged.
                            if (s_shareReq.SessionCode != null && !s_shareReq.SessionCode.Equals(SessionCode)) s_shareReq.SessionCode = SessionCode;

                            // Counts relogins within this call, up to 3.
                            int retryCount = 0;
                            while (true)
                            {
                                s_shareResp = s_shareReq.ExecFullName(fullName, args);
                                s_shareResp.ReceiveTimeOut = RequestTimeOut;
                                s_shareResp.WaitResponse();

                                // On an expired session, the channel is rebuilt and ReloginMethod
                                // is sent through it before the original request is resent.
                                if (s_shareResp.ResponseCode.Equals((short)THHP_ResponseCode.SessionExpired) && ReloginArgs != null && retryCount < 3) //会话校验码失效
                                {
                                    try
                                    {
                                        // Close releases ownership and Open claims it again, so
                                        // the same thread keeps the channel across the rebuild.
                                        CloseShareRequester();
                                        OpenShareRequester(s_alive);
                                        THHPResponse rsp = s_shareReq.ExecFullName(ReloginMethod, ReloginArgs);

                                        string sdata;
                                        // Keeps waiting while the server answers with the Wait
                                        // code; the text read from the final reply is the one
                                        // used.
                                        do
                                        {
                                            rsp.WaitResponse();
                                            sdata = rsp.ReceiveText();
                                        }
                                        while (rsp.ResponseCode.Equals((short)THHP_ResponseCode.Wait)); //响应代码为 2 时继续等待

                                        if (rsp.ResponseCode.Equals((short)THHP_ResponseCode.Success))
                                        {
                                            // The new session code is the text before the first
                                            // '|': a reply "abc|x" stores "abc", and a reply
                                            // without '|' is used whole.
                                            SessionCode = sdata.Split('|')[0];
                                            s_shareReq.SessionCode = SessionCode;
                                            retryCount++;
                                            continue; //登录方法请求成功，则可以重发上一次的请求请求
                                        }
                                        else throw new SimpleException(
                                            string.Format("登录失效后重新请求登录失败（代码 {0}）：{1}", rsp.ResponseCode, sdata))
                                            { Name = "LoginTimeOut" };
                                    }
                                    catch (SocketException netError)
                                    {
                                        // A socket error during relogin passes to the outer
                                        // handler, which reconnects and retries the whole request
                                        // while attempts remain; a SimpleException keeps its
                                        // LoginTimeOut name, and other errors are wrapped.
                                        throw netError;
                                    }
                                    catch (SimpleException selfEx)
                                    {
                                        throw selfEx;
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("对服务器请求发生异常。", ex);
                                    }
                                }
                                // Also returned as is when the session is still expired after 3
                                // relogins, or when ReloginArgs is null.
                                return s_shareResp;
                            }
                        }
                    }
                    else return null;
                }
                catch (SocketException netEx)
                {
                    // replyNum counts socket failures across the whole call; with netRetry 3 the
                    // third failure stops retrying, and with netRetry 0 or 1 the first failure
                    // does.
                    replyNum++;
                    if (replyNum < netRetry)
                    {
                        // Reopens with the remembered keep-alive value before looping to resend.
                        CloseShareRequester();
                        OpenShareRequester(s_alive);
                        continue;
                    }
                    else
                    {
                        // Same online check as in OpenShareRequester, deciding whether the error
                        // is wrapped or rethrown.
                        NetWatcher.CheckNow();
                        if(!NetWatcher.Connected)
                            throw new Exception("对服务器发动请求时连接异常。", netEx);
                        throw netEx;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            // Reached only when the channel is not alive at the top of an attempt.
            return null;
        }

        /// <summary>
        /// 通过共享通道发送 HTTP GET 请求
        /// </summary>
        /// <param name="methodName">请求方法的名称</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        public static THHPResponse GetByShareMethod(string methodName, params object[] args)
        {
            // Uses the configured NetFailRetry as the attempt count.
            return GetByShareMethod(NetFailRetry, methodName, args);
        }

        /// <summary>
        /// 通过共享通道发送 HTTP GET 请求
        /// </summary>
        /// <param name="methodName">请求方法的名称</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <param name="netRetry">指定如果网络异常时的重试次数</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        /// <exception cref="Simple.SimpleException">会话已超时。</exception>
        public static THHPResponse GetByShareMethod(int netRetry, string methodName, params object[] args)
        {
            if (!s_shareThread.Equals(0) && !s_shareThread.Equals(System.Threading.Thread.CurrentThread.ManagedThreadId))
                throw new InvalidOperationException("协议共享通道正在被其它线程占用。");

            int replyNum = 0;
            while (ShareRequesterAlive)
            {
                try
                {
                    if (s_shareReq != null)
                    {
                        lock (s_shareReq)
                        {
                            if (s_shareReq.SessionCode != null && !s_shareReq.SessionCode.Equals(SessionCode)) s_shareReq.SessionCode = SessionCode;

                            int retryCount = 0;
                            // The service currently selected on the connection is captured before
                            // any relogin, so the rebuilt connection can be switched back to it.
                            string svr = s_shareReq.RequestService;
                            while (true)
                            {
                                // Sent by method name through ExecMethod rather than by full name
                                // as in GetByShare.
                                s_shareResp = s_shareReq.ExecMethod(methodName, args);
                                s_shareResp.ReceiveTimeOut = RequestTimeOut;
                                s_shareResp.WaitResponse();

                                if (s_shareResp.ResponseCode.Equals((short)THHP_ResponseCode.SessionExpired) && ReloginArgs != null && retryCount < 3) //会话校验码失效
                                {
                                    try
                                    {
                                        // Reopens with the connection's own keep-alive value
                                        // rather than the remembered s_alive.
                                        byte orgalive = s_shareReq.KeepAlive;
                                        CloseShareRequester();
                                        OpenShareRequester(orgalive);
                                        THHPResponse rsp = s_shareReq.ExecFullName(ReloginMethod, ReloginArgs);

                                        // The relogin reply is awaited once, without the Wait-code
                                        // loop used in GetByShare.
                                        rsp.WaitResponse();
                                        string sdata = rsp.ReceiveText();
                                        if (rsp.ResponseCode.Equals((short)THHP_ResponseCode.Success))
                                        {
                                            // Same session-code rule as GetByShare: the text
                                            // before the first '|'.
                                            SessionCode = sdata.Split('|')[0];
                                            s_shareReq.SessionCode = SessionCode;
                                            s_shareReq.RequestService = svr; //保持之前的切换
                                            retryCount++;
                                            continue; //登录方法请求成功，则可以重发上一次的请求请求
                                        }
                                        else throw new SimpleException(
                                            string.Format("登录失效后重新请求登录失败（代码 {0}）：{1}", rsp.ResponseCode, sdata))
                                            { Name = "LoginTimeOut" };
                                    }
                                    catch (SocketException netError)
                                    {
                                        throw netError;
                                    }
                                    catch (SimpleException selfEx)
                                    {
                                        throw selfEx;
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception("对服务器请求发生异常。", ex);
                                    }
                                }

                                // As in GetByShare, an expired reply is returned once 3 relogins
                                // have been made or when ReloginArgs is null.
                                return s_shareResp;
                            }
                        }
                    }
                    else return null;
                }
                catch (SocketException netEx)
                {
                    // Socket-failure retries work as in GetByShare.
                    replyNum++;
                    if (replyNum < netRetry)
                    {
                        CloseShareRequester();
                        OpenShareRequester(s_alive);
                        continue;
                    }
                    else
                    {
                        NetWatcher.CheckNow();
                        if(!NetWatcher.Connected)
                            throw new Exception("对服务器发动请求时连接异常。", netEx);
                        throw netEx;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            return null;
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="fullName">请求方法的全名</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        public static THHPResponse Get(string fullName, params object[] args)
        {
            // One-off request with keep-alive 0 and the configured retry count.
            return Get(NetFailRetry, 0, fullName, args);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="fullName">请求方法的全名</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <param name="netRetry">指定如果网络异常时的重试次数</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        public static THHPResponse Get(int netRetry, string fullName, params object[] args)
        {
            return Get(netRetry, 0, fullName, args);
        }

        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="fullName">请求方法的全名</param>
        /// <param name="keepAlive">保持连接的时间限制</param>
        /// <param name="args">请求参数，可以包含 ASCII 之外的字符</param>
        /// <returns>返回响应对象</returns>
        /// <exception cref="InvalidOperationException">协议共享通道正在被其它线程占用。</exception>
        /// <exception cref="Exception">服务器失去响应（请求发生超时）。</exception>
        public static THHPResponse Get(int netRetry, byte keepAlive, string fullName, params object[] args)
        {
            // Opens a new connection for each attempt, so it needs no channel ownership and any
            // thread may call it.
            THHPRequest req=null;
            // A single counter tracks both relogins and socket failures: with netRetry 3, one
            // relogin followed by two socket failures ends the call.
            int replyNum=0;
            while (true)
            {
                try
                {
                    req = new THHPRequest();
                    req.CharSet = AppConfig.DefaultCharSet;
                    req.SendTimeOut = RequestTimeOut; //请求超时

                    // Only replaces a session code the new request already carries.
                    if (req.SessionCode != null && !req.SessionCode.Equals(SessionCode)) req.SessionCode = SessionCode;

                    req.ReserveDns = GetResverveDns();
                    req.KeepAlive = keepAlive;
                    req.Proxy = ProxyInfo;

                    if (!Expansion.IsNullOrEmpty(ExtendInfo))
                        req.ExtendHeader = ExtendInfo;

                    req.Contact(ServerHost, ServerTHHPPort);
                    THHPResponse resp = req.ExecFullName(fullName, args);

                    resp.ReceiveTimeOut = RequestTimeOut; //响应超时
                    resp.WaitResponse();
                    // Relogin is allowed only while fewer than 3 relogins and socket failures
                    // together have been counted.
                    if (resp.ResponseCode.Equals((short)THHP_ResponseCode.SessionExpired) && ReloginArgs != null && replyNum < 3) //会话校验码失效
                    {
                        try
                        {
                            // Relogin runs over a separate connection set up with only the reserve
                            // DNS list and proxy; the finally block closes it whether the login
                            // succeeds or fails.
                            req.Close();
                            req = null;

                            req = new THHPRequest(); //重新连接
                            req.ReserveDns = GetResverveDns();
                            req.Proxy = ProxyInfo;
                            req.Contact(ServerHost, ServerTHHPPort);
                            resp = req.ExecFullName(ReloginMethod, ReloginArgs);
                            resp.WaitResponse();

                            string sdata = resp.ReceiveText();
                            if (resp.ResponseCode.Equals((short)THHP_ResponseCode.Success))
                            {
                                // Only the static SessionCode is updated here; the loop then
                                // resends on a freshly built connection.
                                SessionCode = sdata.Split('|')[0];
                                replyNum++;
                                continue; //登录方法请求成功，则可以重发上一次的请求请求
                            }
                            else throw new Exception(string.Format("登录失效后重新请求登录失败（代码 {0}）：{1}", resp.ResponseCode, sdata));
                        }
                        catch (SocketException netEx)
                        {
                            // A socket error here reaches the outer catch and counts as a network
                            // failure; other errors are wrapped.
                            throw netEx;
                        }
                        catch (Exception ex)
                        {
                            throw new Exception("对服务器请求发生异常。", ex);
                        }
                        finally
                        {
                            if (req != null)
                            {
                                req.Close();
                                req = null;
                            }
                        }
                    }
                    return resp;
                }
                catch (SocketException netEx)
                {
                    // The failed connection is closed before the next attempt; once attempts run
                    // out, the online check decides whether the error is wrapped.
                    replyNum++;
                    if (replyNum < netRetry)
                    {
                        if (req != null)
                        {
                            req.Close();
                            req = null;
                        }
                        continue;
                    }
                    else
                    {
                        NetWatcher.CheckNow();
                        if(!NetWatcher.Connected)
                            throw new Exception("对服务器发动请求时连接异常。", netEx);
                        throw netEx;
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 关闭共享通道
        /// </summary>
        public static void CloseShareRequester()
        {
            // Throws for a non-owning thread; otherwise closes any live connection and always
            // releases ownership, even when nothing was open.
            if (!s_shareThread.Equals(0) && !s_shareThread.Equals(System.Threading.Thread.CurrentThread.ManagedThreadId))
                throw new InvalidOperationException("协议共享通道正在被其它线程占用。");

            if (ShareRequesterAlive)
            {
                s_shareReq.Close();
                s_shareReq = null;
                s_shareResp = null;
            }
            s_shareThread = 0;
        }

        /// <summary>
        /// 获取保留域名列表
        /// </summary>
        /// <returns>返回已加载的保留域名列表集</returns>
        private static SimpReserveDns GetResverveDns()
        {
            //读取新版启动时保存的结果
            if (s_reserveDns == null && AppConfig.DefaultGroups["ReserveDns"] != null)
            {
                // Loaded once and cached; while the ReserveDns group is missing, the method
                // returns null and checks again on the next call.
                SettingsCollection sc = AppConfig.DefaultGroups["ReserveDns"];
                s_reserveDns = new SimpReserveDns();
                string[] keys = AppConfig.DefaultGroups["ReserveDns"].GetKeys();
                foreach (string key in keys)
                {
                    // Entries with an empty name or address are skipped; an address that
                    // IPAddress.Parse rejects makes the load throw.
                    if (!Expansion.IsNullOrEmpty(key) && !Expansion.IsNullOrEmpty(sc[key]))
                    {
                        s_reserveDns.Add(key, System.Net.IPAddress.Parse(sc[key]));
                        // Each entry is also added to the library's DNS cache under the same name.
                        Simple.SimUtils.AddDnsCache(key, sc[key]);
                    }
                }
            }

            return s_reserveDns;
        }

        /// <summary>
        /// 刷新DNS配置
        /// </summary>
        public static void RefreshDnsConfig()
        {
            // Clearing the cache first forces GetResverveDns to rebuild the list from the current
            // config.
            s_reserveDns = null;
            GetResverveDns();
        }

        public static string GetDomainName(string host)
        {
            string domain = host;
            Match m1 = Regex.Match(host, @"^(?:https?://)?([-\.\w]{3,256})/?", RegexOptions.IgnoreCase);
            if (m1.Success)
            {
                domain = m1.Groups[1].Value;
            }

            return domain;
        }
    }
}
