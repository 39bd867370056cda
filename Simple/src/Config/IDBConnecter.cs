using System.Collections.Generic;

namespace Simple.Config
{
    /// <summary>
    /// 通过实现 IDBConnecter 接口，可用于保存键值对文件系统与数据库之间的连接
    /// </summary>
    public interface IDBConnecter
    {
        /// <summary>
        /// 获取连接字符串
        /// </summary>
        string ConnectionString { get; }

        /// <summary>
        /// 获取系统中所有的键值对
        /// </summary>
        List<DBSetKeyValue> GetSettings();

        /// <summary>
        /// 保存或更新键值对到系统中
        /// </summary>
        void FlushSetings(IEnumerable<DBSetKeyValue> data);

        /// <summary>
        /// 保存或更新单个键值对到系统中
        /// </summary>
        void FlushSeting(DBSetKeyValue data);
    }
}
