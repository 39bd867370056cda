/*
 * Wraps one SQLite database file behind a single connection object shared by all instance methods.
 * Each execute or query method locks on the connection string, opens the connection through
 * OpenConn when it is not open, and in its finally block disposes the command and closes the
 * connection unless KeepConnect is set. The ExeSql and ExeSqlOut overloads run inside a
 * transaction that commits on success and rolls back on failure. Dictionary parameters are added
 * by setPar, and OpenConn retries a failed open first by removing the journal file, then by
 * building a fresh connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Globalization;

namespace Simple.DB
{
    /// <summary>
    /// SQLite 访问类
    /// </summary>
    public class SQLiter : IDisposable
    {
        private static IFormatProvider format = new CultureInfo("zh-cn", true);
        /// <summary>
        /// 连接字符串
        /// </summary>
        private string _connStr = string.Empty;

        /// <summary>
        /// 数据库文件的密码
        /// </summary>
        private string _dataPwd = String.Empty;

        /// <summary>
        /// 数据源文件
        /// </summary>
        private string _datasource = string.Empty;

        /// <summary>
        /// 数据源文件
        /// </summary>
        public string DataSource
        {
            get { return _datasource; }
            // Setting this does not change the connection string or the connection already built;
            // it only changes the path OpenConn uses to find the journal file.
            set { _datasource = value; }
        }

        /// <summary>
        /// 连接对象
        /// </summary>
        private SQLiteConnection _myConn = null;

        /// <summary>
        /// When true, methods leave the connection open after a call, except where a
        /// CloseConnection reader, GetTable, Compression or Dispose closes it anyway.
        /// </summary>
        private bool _keepConnect;

        /// <summary>
        /// 需要保持连接
        /// </summary>
        public bool KeepConnect { get => _keepConnect; set => _keepConnect = value; }

        /// <summary>
        /// 数据库访问类
        /// </summary>
        public SQLiter() : this(Simple.Config.AppConfig.DefaultConnectionStrings["Default"])
        { }


        /// <summary>
        /// The file path goes into DataSource of the builder, so the "Default" entry used by the
        /// parameterless constructor is taken as a file path. A file name failing the IsNullOrEmpty
        /// check throws ArgumentNullException before any connection exists.
        /// </summary>
        public SQLiter(string dbFile, string dbPwd)
        {
            if (dbFile.IsNullOrEmpty())
                throw new ArgumentNullException("dbFile");

            SQLiteConnectionStringBuilder strBuilder = new SQLiteConnectionStringBuilder();
            strBuilder.DataSource = dbFile;
            // The Password key is added only for a non-empty password; otherwise the string
            // carries just the data source.
            if (!string.IsNullOrEmpty(dbPwd))
                strBuilder.Password = dbPwd;

            _datasource = dbFile;
            _connStr = strBuilder.ToString();
            _dataPwd = dbPwd;
            _myConn = new SQLiteConnection(_connStr);
            // The builder is cleared only after ToString, so _connStr already holds the finished
            // string.
            strBuilder.Clear();
        }

        public SQLiter(string dbFile) : this(dbFile, null) { }


        /// <summary>
        /// 非事务类型的数据库操作
        /// </summary>
        /// <param name="sql"></param>
        /// <returns>影响的记录数</returns>
        public int ExeSqlWithOutTran(string sql)
        {
            // Locking on this instance's connection string serializes calls on the same SQLiter
            // around the shared _myConn and its open/close handling.
            lock (_connStr)
            {
                // Any state other than Open, including Broken, goes through OpenConn, which closes
                // first and then opens.
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    Comm.CommandText = sql;
                    // No explicit transaction here, so SQLite commits each statement on its own as
                    // it runs.
                    return Comm.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public int ExeSql(string sql)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                // All statements in sql run in this one transaction, so a failure in a later
                // statement also undoes the earlier ones in the same text.
                var Tran = _myConn.BeginTransaction();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    int ret = -1;
                    Comm.CommandText = sql;
                    Comm.Transaction = Tran;
                    ret = Comm.ExecuteNonQuery();
                    Tran.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    try
                    {
                        // A failing rollback is swallowed so that the caller receives the
                        // exception from the command rather than one from the rollback.
                        Tran.Rollback();
                    }
                    catch { }
                    throw e;
                }
                finally
                {
                    Tran.Dispose();
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public int ExeSql(string sql, Dictionary<string, byte[]> pars)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                var Tran = _myConn.BeginTransaction();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    int ret = -1;
                    Comm.CommandText = sql;
                    // Each byte array is bound as DbType.Binary under its dictionary key, which
                    // must match the parameter name written in sql.
                    setPar(Comm, pars);
                    Comm.Transaction = Tran;
                    ret = Comm.ExecuteNonQuery();
                    Tran.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    try
                    {
                        Tran.Rollback();
                    }
                    catch { }
                    throw e;
                }
                finally
                {
                    Tran.Dispose();
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>影响的记录数</returns>
        public int ExeSql(string sql, Dictionary<string, object> pars)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                var Tran = _myConn.BeginTransaction();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    int ret = -1;
                    Comm.CommandText = sql;
                    setPar(Comm, pars);
                    Comm.Transaction = Tran;
                    ret = Comm.ExecuteNonQuery();
                    Tran.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    try
                    {
                        Tran.Rollback();
                    }
                    catch { }
                    throw e;
                }
                finally
                {
                    Tran.Dispose();
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回最后插入记录的行号
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>最后插入记录的行号</returns>
        public int ExeSqlOut(string sql)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                var Tran = _myConn.BeginTransaction();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    int ret = -1;
                    // The appended SELECT runs inside the same transaction before commit, so for
                    // an INSERT the scalar read is the rowid of the row just inserted on this
                    // connection.
                    Comm.CommandText = sql + " ;\r\nselect LAST_INSERT_ROWID()";
                    Comm.Transaction = Tran;
                    // The rowid is a 64-bit value; above Int32.MaxValue Convert.ToInt32 throws
                    // OverflowException and the insert is rolled back.
                    ret = Convert.ToInt32(Comm.ExecuteScalar());
                    Tran.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    try
                    {
                        Tran.Rollback();
                    }
                    catch { }
                    throw e;
                }
                finally
                {
                    Tran.Dispose();
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行SQL语句，返回最后插入记录的行号
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <returns>最后插入记录的行号</returns>
        public int ExeSqlOut(string sql, Dictionary<string, byte[]> pars)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                var Tran = _myConn.BeginTransaction();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    int ret = -1;
                    Comm.CommandText = sql + " ;" + "select LAST_INSERT_ROWID()";
                    setPar(Comm, pars);
                    Comm.Transaction = Tran;
                    ret = Convert.ToInt32(Comm.ExecuteScalar());
                    Tran.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    try
                    {
                        Tran.Rollback();
                    }
                    catch { }
                    throw e;
                }
                finally
                {
                    Tran.Dispose();
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行查询语句，返回首行首列的值
        /// </summary>
        /// <param name="sql">计算查询结果语句</param>
        /// <returns>查询结果（object）</returns>
        public Object GetScalar(string sql)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    Comm.CommandText = sql;
                    // Runs without a transaction; ExecuteScalar returns null when the query yields
                    // no rows.
                    return Comm.ExecuteScalar();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 执行带参数的查询语句，返回首行首列的值
        /// </summary>
        /// <param name="sql">计算查询结果语句</param>
        /// <param name="pars">参数</param>
        /// <returns>查询结果（object）</returns>
        public Object GetScalar(string sql, Dictionary<string, object> pars)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    Comm.CommandText = sql;
                    setPar(Comm, pars);
                    // There is no catch block: exceptions propagate as thrown, while finally still
                    // disposes the command and closes the connection.
                    return Comm.ExecuteScalar();
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 返回单行数据
        /// </summary>
        /// <param name="sql">Sql</param>
        /// <returns>object[]</returns>
        public object[] GetRow(string sql)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    System.Collections.ArrayList result = new System.Collections.ArrayList(20);
                    Comm.CommandText = sql;
                    // CommandBehavior.SingleRow reads at most one row, and when none exists the
                    // result is an empty array; capacity 20 is only the starting size of the list.
                    SQLiteDataReader myDr = Comm.ExecuteReader(CommandBehavior.SingleRow);
                    if (myDr.Read())
                    {
                        for (int i = 0; i < myDr.FieldCount; i++)
                            result.Add(myDr[i]);
                    }
                    myDr.Close();
                    return result.ToArray();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 返回带参数查询的单行数据；没有记录时为空数组
        /// </summary>
        /// <param name="sql">Sql</param>
        /// <param name="pars">参数</param>
        /// <returns>object[]</returns>
        public object[] GetRow(string sql, Dictionary<string, object> pars)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    Comm.CommandText = sql;
                    setPar(Comm, pars);
                    using (SQLiteDataReader myDr = Comm.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        // The length is the column count after a successful Read and zero
                        // otherwise, so an empty result is object[0] rather than null.
                        object[] result = new object[myDr.Read() ? myDr.FieldCount : 0];
                        for (int i = 0; i < result.Length; i++)
                            result[i] = myDr[i];
                        return result;
                    }
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 根据sql语句获取对应的记录集存至object[],
        /// 并返回该对象地址
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object[] GetField(string sql)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    System.Collections.ArrayList result = new System.Collections.ArrayList(20);
                    Comm.CommandText = sql;
                    // CommandBehavior.CloseConnection makes closing the reader close _myConn as
                    // well, so after GetField the connection is closed even with KeepConnect set.
                    SQLiteDataReader mydr = Comm.ExecuteReader(CommandBehavior.CloseConnection);
                    while (mydr.Read())
                        result.Add(mydr[0]);
                    mydr.Close();
                    return result.ToArray();
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// 获取返回结果集
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public List<object[]> GetArray(string sql)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    Comm.CommandText = sql;
                    // As in GetField, closing this reader also closes the connection regardless of
                    // KeepConnect.
                    SQLiteDataReader mydr = Comm.ExecuteReader(CommandBehavior.CloseConnection);
                    List<object[]> result = ReadRows(mydr);
                    mydr.Close();
                    return result;
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }


        /// <summary>
        /// 获取带参数查询的返回结果集
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="pars">参数</param>
        /// <returns></returns>
        public List<object[]> GetArray(string sql, Dictionary<string, object> pars)
        {
            lock (_connStr)
            {
                if (_myConn.State != ConnectionState.Open)
                    OpenConn();
                SQLiteCommand Comm = _myConn.CreateCommand();
                try
                {
                    Comm.CommandText = sql;
                    setPar(Comm, pars);
                    // Default reader behaviour here, so disposing the reader leaves the connection
                    // open when KeepConnect is set.
                    using (SQLiteDataReader mydr = Comm.ExecuteReader())
                        return ReadRows(mydr);
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnect)
                        _myConn.Close();
                }
            }
        }

        /// <summary>
        /// Collects the rows of every result set into one flat list, moving on with NextResult;
        /// rows from different statements can differ in length, e.g. "select 1,2; select 3" gives
        /// [[1,2],[3]].
        /// </summary>
        private static List<object[]> ReadRows(SQLiteDataReader mydr)
        {
            List<object[]> result = new List<object[]>();
            do
            {
                while (mydr.Read())
                {
                    var fieldCount = mydr.FieldCount;
                    object[] row = new object[fieldCount];
                    for (int i = 0; i < fieldCount; i++)
                    {
                        try
                        {
                            row[i] = mydr.GetValue(i);
                        }
                        catch
                        {
                            // A value that GetValue cannot read becomes DBNull for that cell
                            // instead of aborting the whole read.
                            row[i] = Convert.DBNull;
                        }
                    }
                    result.Add(row);
                }
            } while (mydr.NextResult());

            return result;
        }

        /// <summary>
        /// 设置sql语句中的参数
        /// </summary>
        /// <param name="Comm">执行对象</param>
        /// <param name="pars">参数</param>
        private void setPar(SQLiteCommand Comm, Dictionary<string, byte[]> pars)
        {
            // A null or empty dictionary adds no parameters at all.
            if (pars != null && pars.Count > 0)
            {
                SQLiteParameter Par;
                foreach (var item in pars)
                {
                    Par = new SQLiteParameter(DbType.Binary);
                    Par.ParameterName = item.Key;
                    Par.Value = item.Value;
                    Comm.Parameters.Add(Par);
                }
            }
        }

        /// <summary>
        /// 设置sql语句中的参数
        /// </summary>
        /// <param name="Comm">执行对象</param>
        /// <param name="pars">参数</param>
        private void setPar(SQLiteCommand Comm, Dictionary<string, object> pars)
        {
            if (pars != null && pars.Count > 0)
            {
                SQLiteParameter Par;
                foreach (var item in pars)
                {
                    // Every value is declared as DbType.String regardless of its CLR type, and
                    // each key is used verbatim as the parameter name.
                    Par = new SQLiteParameter(DbType.String);
                    Par.ParameterName = item.Key;
                    Par.Value = item.Value;
                    Comm.Parameters.Add(Par);
                }
            }
        }

        /// <summary>
        /// 压缩数据库
        /// </summary>
        public void Compression()
        {
            lock (_connStr)
            {
                // OpenConn is called even when the connection is already open, which closes and
                // reopens it; the connection is closed at the end whatever KeepConnect says.
                OpenConn();
                // VACUUM rebuilds the database file to reclaim unused space.
                SQLiteCommand cmd = new SQLiteCommand("VACUUM", _myConn);
                cmd.ExecuteNonQuery();
                cmd.Dispose();
                _myConn.Close();
            }
        }

        void IDisposable.Dispose()
        {
            // Closes but does not dispose _myConn, so a later call on this instance can open it
            // again.
            _myConn.Close();
        }


        /// <summary>
        /// 根据语句查询，返回DataTable
        /// </summary>
        /// <param name="sql">Sql</param>
        /// <returns>DataTable</returns>
        public DataTable GetTable(string sql)
        {
            DataTable dt = new DataTable();
            lock (_connStr)
            {
                // Closing first hands control to SQLiteDataAdapter.Fill, which opens a closed
                // connection itself and closes it afterwards, so the connection ends closed
                // whatever KeepConnect says.
                if (_myConn.State != ConnectionState.Closed)
                    _myConn.Close();
                try
                {
                    SQLiteDataAdapter da = new SQLiteDataAdapter(sql, _myConn);
                    da.Fill(dt);
                    da.Dispose();
                }
                catch (Exception err)
                {
                    throw err;
                }
            }
            return dt;
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        private void OpenConn()
        {
            // Closing any non-closed state first means a Broken connection starts again from
            // Closed before Open.
            if (_myConn.State != ConnectionState.Closed)
                _myConn.Close();
            try
            {
                _myConn.Open();
            }
            catch (Exception firstError)
            {
                try
                {
                    // After the first failure, the file named DataSource plus "-journal" is
                    // deleted if present; if that deletion throws, the original open error is
                    // rethrown instead.
                    if (File.Exists(_datasource + "-journal"))
                        File.Delete(_datasource + "-journal");
                }
                catch
                {
                    throw firstError;
                }
                try
                {
                    // Second attempt after the journal step, which runs even when no journal file
                    // existed.
                    _myConn.Open();
                }
                catch
                {
                    try
                    {
                        // As a last resort the shared _myConn is replaced by a new connection
                        // built from the same string; callers read _myConn after OpenConn returns,
                        // so they use the replacement.
                        _myConn.Dispose();
                        _myConn = new SQLiteConnection(_connStr);
                        _myConn.Open();
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }
        /// <summary>
        /// 创建新数据库文件
        /// </summary>
        /// <param name="fileName"></param>
        public static SQLiter CreateNewFile(string fileName)
        {
            try
            {
                // Any failure, whether creating the file or constructing the SQLiter, is wrapped
                // in an Exception whose InnerException holds the cause.
                System.Data.SQLite.SQLiteConnection.CreateFile(fileName);
                return new SQLiter(fileName);
            }
            catch (Exception ex)
            {
                throw new Exception("创建数据文件失败！", ex);
            }
        }
    }
}
