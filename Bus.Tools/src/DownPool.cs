/*
 * Keeps one QueueWorkDomain per domain name in a static dictionary, creating it on first use and
 * disposing it on unload. Items added to a domain are keyed by the MD5 of their remote URL.
 */
using System;
using System.Collections.Generic;
using Simple;

namespace Bus.Tools
{
    /// <summary>
    /// 下载池：按域名称排队下载
    /// </summary>
    public static class DownPool
    {
        /// <summary>
        /// 每个域默认的同时下载数
        /// </summary>
        public static int DomainDefaultMaxRequest = 2;
        /// <summary>
        /// Lookup and insert happen under one lock, so two callers with a new name share a single
        /// domain.
        /// </summary>
        private static Dictionary<string, QueueWorkDomain> s_domains = new Dictionary<string, QueueWorkDomain>();

        /// <summary>
        /// 将下载加入指定域的队列，没有该域时创建
        /// </summary>
        /// <param name="downloadedCallBack">下载结束（成功或失败）时调用</param>
        public static QueueWorkItemInfo QueueWorkItem(string domain, string remoteUrl, string savePath, QueueDownloadEventHandler downloadedCallBack)
        {
            QueueWorkDomain qd;
            lock (s_domains)
            {
                if (!s_domains.TryGetValue(domain, out qd))
                    s_domains.Add(domain, qd = new QueueWorkDomain(domain));
            }
            // AddItem runs outside the lock, so a busy domain does not block queuing to other
            // domains.
            return qd.AddItem(remoteUrl.GetMD5(), remoteUrl, savePath, false, null, downloadedCallBack);
        }

        /// <summary>
        /// 移除并关闭域
        /// </summary>
        public static void UnloadDomain(string name)
        {
            QueueWorkDomain qd;
            lock (s_domains)
            {
                // Unknown names are ignored. Dispose runs after the lock is released.
                if (s_domains.TryGetValue(name, out qd)) s_domains.Remove(name);
            }
            if (qd != null) qd.Dispose();
        }
    }

    /// <summary>
    /// 下载域的状态位
    /// </summary>
    public static class DomainStatus
    {
        /// <summary>
        /// Bit flags that can be combined with |.
        /// </summary>
        public const int IsOpen = 0x01;
        public const int AlwyaysAlive = 0x02;
    }
}
