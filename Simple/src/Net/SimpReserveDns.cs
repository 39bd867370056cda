/*
 * A host-name-to-IP map whose keys are stored lower-cased, so lookups through its indexer and Add
 * ignore case. The indexer returns null for an unknown host instead of throwing. Both the indexer
 * setter and Add replace an existing entry instead of rejecting a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace Simple.Net
{
    /// <summary>
    /// 自定义DNS解析。
    /// </summary>
    public class SimpReserveDns : Dictionary<string, IPAddress>
    {
        /// <summary>
        /// 默认构造函数。
        /// </summary>
        public SimpReserveDns() : base() { }
        /// <summary>
        /// 获取或设置保留的主机与IP地址。
        /// </summary>
        /// <param name="hostName">指定的主机名称。</param>
        /// <returns></returns>
        public new IPAddress this[string hostName]
        {
            get
            {
                // The indexer is hidden with new, so access through a Dictionary-typed reference
                // skips this lower-casing.
                string key = hostName.ToLower();
                if (this.ContainsKey(key))
                    return base[key];
                else return null;
            }
            set
            {
                string key = hostName.ToLower();
                if (this.ContainsKey(key))
                    base[key] = value;
                else
                    base.Add(key, value);
            }
        }
        /// <summary>
        /// 添加主机和IP地址的映射关系。
        /// </summary>
        /// <param name="hostKey">主机名称。</param>
        /// <param name="reserveIP">对应的IP地址。</param>
        public void Add(string hostKey, IPAddress reserveIP)
        {
            string key = hostKey.ToLower();
            if (this.ContainsKey(key))
                base[key] = reserveIP;
            else
                base.Add(key, reserveIP);
        }
    }
}
