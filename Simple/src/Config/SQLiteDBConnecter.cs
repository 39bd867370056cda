/*
 * Stores settings as key/value rows in one SQLite table behind the IDBConnecter interface. Every
 * read or write opens its own SQLiter and disposes it afterwards, so no connection is held between
 * calls. Rows are tracked through DBSetKeyValue.Change: GetSettings builds the items, and
 * FlushSeting writes only those not marked Added, then marks them Added.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using Simple.DB;

namespace Simple.Config
{
    /// <summary>
    /// 以SQLite数据表保存设置项，表结构：(Key TEXT PRIMARY KEY, Value TEXT)。
    /// </summary>
    public class SQLiteDBConnecter : IDBConnecter
    {
        private string _connStr;
        private string _table;

        /// <param name="connectionString">SQLite连接字符串。</param>
        /// <param name="tableName">设置项数据表名。</param>
        public SQLiteDBConnecter(string connectionString, string tableName)
        {
            _connStr = connectionString;
            _table = tableName;
        }

        public string ConnectionString { get { return _connStr; } }

        private SQLiter Open()
        {
            // Only the DataSource part of the connection string is passed to SQLiter.
            return new SQLiter(new SQLiteConnectionStringBuilder(_connStr).DataSource);
        }

        public List<DBSetKeyValue> GetSettings()
        {
            var ret = new List<DBSetKeyValue>();
            using (var sq = Open())
                foreach (var row in sq.GetArray(string.Format("SELECT Key, Value FROM [{0}];", _table)))
                    ret.Add(new DBSetKeyValue(row[0].ToString(), row[1].IsNull() ? null : row[1].ToString()));
            return ret;
        }

        /// <summary>
        /// 只写入新增（New）或已修改（Set）的设置项，写入后其状态回到Added。
        /// </summary>
        public void FlushSeting(DBSetKeyValue data)
        {
            // Added means the item already matches the table, so nothing is written.
            if (data.Change == ChangeType.Added)
                return;
            using (var sq = Open())
                sq.ExeSql(string.Format("INSERT OR REPLACE INTO [{0}] (Key, Value) VALUES (@k, @v);", _table),
                    new Dictionary<string, object> { { "@k", data.Key }, { "@v", data.Value } });
            // Reached only when ExeSql returns. If it throws, Change keeps its old state and a
            // later flush writes the item again.
            data.Change = ChangeType.Added;
        }

        public void FlushSetings(IEnumerable<DBSetKeyValue> data)
        {
            // Each item opens its own connection with no shared transaction, so a failure part way
            // leaves earlier items written and marked Added.
            foreach (var d in data)
                FlushSeting(d);
        }
    }
}
