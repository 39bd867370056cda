/*
 * Wraps a single SqlConnection and runs SQL text, parameterised queries and stored procedures
 * through it, returning counts, scalars, rows, columns, row lists, XML, DataSets or filled list
 * controls. Most methods open the shared connection if it is not already open, run one command and
 * close it again in a finally block unless KeepConnection is set. ExeSql and ExeSqlOut wrap their
 * single command in a transaction that commits on success and rolls back on any exception. Every
 * failure is rethrown as a plain Exception whose message holds the SQL (or procedure name and
 * arguments) and the inner exception text. Parameters from SQLQuery are turned into SqlParameters
 * by setPar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using Simple.Config;
using System.Web.UI.HtmlControls;

namespace Simple.DB
{
    /// <summary>
    /// 基于SqlClient的连接。
    /// </summary>
    public class SQLer : IDisposable
    {
        /// <summary>
        /// The one connection every method shares; set by the constructors, closed and released by
        /// Dispose, after which it is null and any further call throws NullReferenceException.
        /// </summary>
        private SqlConnection MyConn;
        /// <summary>
        /// When true, the methods that close in their finally block leave the connection open for
        /// the next call. GetDataSet closes it regardless, and readers opened with
        /// CommandBehavior.CloseConnection close it when they are disposed.
        /// </summary>
        public bool KeepConnection { get; set; }
        #region new
        /// <summary>
        /// 初始化连接。
        /// </summary>
        /// <param name="othercontentstring">特定连接字符串。</param>
        public SQLer(string othercontentstring) { MyConn = new SqlConnection(othercontentstring); }
        /// <summary>
        /// 初始化连接。
        /// </summary>
        public SQLer() : this(AppConfig.DefaultMainConnString) { }
        #endregion

        #region ExeSql
        /// <summary>
        /// 执行无结果的SQL语句。
        /// </summary>
        /// <param name="query">sql 语句</param>
        /// <returns>受影响的行数。</returns>
        public int ExeSql(SQLQuery query)
        {
            // Opens only when the state is not Open, so a connection kept open by KeepConnection
            // is reused rather than opened twice.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            // Each call gets its own transaction, so one statement (or batch) either commits whole
            // or rolls back whole; nothing spans two calls.
            SqlTransaction MyTrans = MyConn.BeginTransaction();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                int rowcount = -1;
                Comm.CommandText = query.SQLString;
                // Parameters are added after the text is set; setPar may throw on an unknown type
                // name, which lands in the catch below and rolls back.
                setPar(Comm, query.Parameters);
                Comm.Transaction = MyTrans;
                rowcount = Comm.ExecuteNonQuery();
                MyTrans.Commit();
                return rowcount;
            }
            catch (Exception ex)
            {
                // Undoes any partial work of the batch before the wrapped exception, carrying
                // query.Message() and the full inner text, is thrown.
                MyTrans.Rollback();
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "ExeSql异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
            finally
            {
                MyTrans.Dispose();
                Comm.Dispose(); 
                // Runs on both success and failure, after the transaction and command are
                // disposed.
                if (!KeepConnection) MyConn.Close();
            }
        }

        /// <summary>
        /// 执行无结果的SQL语句。
        /// </summary>
        /// <param name="sqlStr">sql 语句</param>
        /// <returns>受影响的行数。</returns>
        public int ExeSql(string sqlStr)
        {
            // Same flow as the SQLQuery overload, but the text is run as given with no parameters,
            // and the raw text goes into the error message.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlTransaction MyTrans = MyConn.BeginTransaction();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                int rowcount = -1;
                Comm.CommandText = sqlStr;
                Comm.Transaction = MyTrans;
                rowcount = Comm.ExecuteNonQuery();
                MyTrans.Commit();
                return rowcount;
            }
            catch (Exception ex)
            {
                MyTrans.Rollback();
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "ExeSql异常:\r\n{0};\r\n错误信息:{1};", sqlStr, ex.ToString()));
            }
            finally
            {
                MyTrans.Dispose();
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }
        /// <summary>
        /// Runs an insert and returns the identity value it produced instead of a row count.
        /// </summary>
        public int ExeSqlOut(SQLQuery query)
        {
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlTransaction MyTrans = MyConn.BeginTransaction();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                int rowcount = -1;
                // The appended select makes SCOPE_IDENTITY() the value ExecuteScalar reads when
                // the query itself yields no result set; for example "insert into T(a) values(@a)"
                // yields the new key, such as 42.
                Comm.CommandText = query.SQLString + " select scope_identity()";
                setPar(Comm, query.Parameters);
                Comm.Transaction = MyTrans;
                // SCOPE_IDENTITY() comes back as a SQL numeric, hence the Decimal cast; if no
                // identity was produced the value is DBNull, the cast throws, and the insert is
                // rolled back.
                rowcount = Expansion.ToInt32((Decimal)Comm.ExecuteScalar());
                MyTrans.Commit();
                return rowcount;
            }
            catch (Exception ex)
            {
                MyTrans.Rollback();
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "ExeSqlOut异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
            finally
            {
                MyTrans.Dispose();
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }
        #endregion

        #region GetScalar
        /// <summary>
        /// 按第一行第一列方式读取单值。
        /// </summary>
        /// <param name="query">sql 语句</param>
        /// <returns>获得的结果集第一行第一列的值。</returns>
        public object GetScalar(SQLQuery query)
        {
            // No transaction here: ExecuteScalar returns the first column of the first row, null
            // when there are no rows, and DBNull.Value when that cell is NULL.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = query.SQLString;
                setPar(Comm, query.Parameters);
                return Comm.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetScalar异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }

        /// <summary>
        /// 按第一行第一列方式读取单值。
        /// </summary>
        /// <param name="sqlStr">sql 语句</param>
        /// <returns>获得的结果集第一行第一列的值。</returns>
        public object GetScalar(string sqlStr)
        {
            // Unparameterised form of the same read; the text is run exactly as passed.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = sqlStr;
                return Comm.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetScalar异常:\r\n{0};\r\n错误信息:{1};", sqlStr, ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }
        #endregion

        #region GetRow
        /// <summary>
        /// 按数组方式读取一行。
        /// </summary>
        /// <param name="query">Select 语句</param>
        /// <returns>结果集第一行为null时返回null</returns>
        public object[] GetRow(SQLQuery query)
        {
            // Reads at most one row; extra rows are ignored because of CommandBehavior.SingleRow.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = query.SQLString;
                setPar(Comm, query.Parameters);
                using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.SingleRow))
                {
                    // Read before Read() so the array length matches the column count; NULL cells
                    // are kept as DBNull.Value, and no row gives null.
                    int FieldCount = Reader.FieldCount;
                    if (Reader.Read())
                    {
                        object[] par = new object[FieldCount];
                        for (int i = 0; i < FieldCount; i++)
                            par[i] = Reader[i];
                        return par;
                    }
                    else return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetRow异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }

        /// <summary>
        /// 按数组方式读取一行。
        /// </summary>
        /// <param name="sqlStr">Select 语句</param>
        /// <returns>结果集第一行为null时返回null</returns>
        public object[] GetRow(string sqlStr)
        {
            // Same as the SQLQuery overload without parameters; returns null when the query yields
            // no row.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = sqlStr;
                using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.SingleRow))
                {
                    int FieldCount = Reader.FieldCount;
                    if (Reader.Read())
                    {
                        object[] par = new object[FieldCount];
                        for (int i = 0; i < FieldCount; i++)
                            par[i] = Reader[i];
                        return par;
                    }
                    else return null;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetRow异常:\r\n{0};\r\n错误信息:{1};", sqlStr, ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }
        #endregion

        #region GetField
        /// <summary>
        /// 读取第一列。
        /// </summary>
        /// <param name="query">Select 语句</param>
        /// <returns>没查询到值则返回长度为0的数组</returns>
        public object[] GetField(SQLQuery query)
        {
            // Collects the first column of every row of the first result set; an empty result
            // gives a zero-length array.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = query.SQLString;
                setPar(Comm, query.Parameters);
                // With CloseConnection, disposing the reader closes MyConn, so the connection ends
                // closed here even when KeepConnection is true.
                using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    List<object> values = new List<object>(20);
                    while (Reader.Read())
                        values.Add(Reader[0]);
                    return values.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetField异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }

        /// <summary>
        /// 读取第一列。
        /// </summary>
        /// <param name="sqlStr">Select 语句</param>
        /// <returns>没查询到值则返回长度为0的数组</returns>
        public object[] GetField(string sqlStr)
        {
            // Unparameterised version; as above, the reader closes the connection when disposed.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = sqlStr;
                using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    List<object> values = new List<object>(20);
                    while (Reader.Read())
                        values.Add(Reader[0]);
                    return values.ToArray();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetField异常:\r\n{0};\r\n错误信息:{1};", sqlStr, ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }
        #endregion

        #region GetArray
        /// <summary>
        /// 按数组方式读取表。
        /// </summary>
        /// <param name="query">sql语句。</param>
        /// <returns>结果集数组</returns>
        public List<object[]> GetArray(SQLQuery query)
        {
            // Returns every row of every result set as an object array, in order; rows keep
            // DBNull.Value for NULL cells.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = query.SQLString;
                setPar(Comm, query.Parameters);
                using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    List<object[]> rows = new List<object[]>(20);
                    // The outer do-while walks all result sets, so "select 1,2; select 3" yields
                    // [[1,2],[3]]: rows from different sets can differ in length and are not
                    // marked apart.
                    do
                        while (Reader.Read())
                        {
                            int fieldCount = Reader.FieldCount;
                            object[] row = new object[fieldCount];
                            for (int i = 0; i < fieldCount; i++)
                                row[i] = Reader[i];
                            rows.Add(row);
                        }
                    while (Reader.NextResult());
                    return rows;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetArray异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
            finally
            {
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }

        /// <summary>
        /// 按数组方式读取表。
        /// </summary>
        /// <param name="sqlStr">sql语句。</param>
        /// <returns>结果集数组</returns>
        public List<object[]> GetArray(string sqlStr)
        {
            // Unparameterised version of GetArray with the same flattening of all result sets.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open();
            SqlCommand Comm = MyConn.CreateCommand();
            try
            {
                Comm.CommandText = sqlStr;
                using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.CloseConnection))
                {
                    List<object[]> rows = new List<object[]>(20);
                    do
                        while (Reader.Read())
                        {
                            int fieldCount = Reader.FieldCount;
                            object[] row = new object[fieldCount];
                            for (int i = 0; i < fieldCount; i++)
                                row[i] = Reader[i];
                            rows.Add(row);
                        }
                    while (Reader.NextResult());
                    return rows;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetArray异常:\r\n{0};\r\n错误信息:{1};", sqlStr, ex.ToString()));
            }
            finally
            { 
                Comm.Dispose();
                if (!KeepConnection) MyConn.Close();
            }
        }
        #endregion

        #region GetXml
        /// <summary>
        /// 获取Xml。
        /// </summary>
        /// <param name="query">sql语句。程序会自动添加 for xml raw 及根节点名称('rootname')。</param>
        /// <param name="rootname">xml根节点名称</param>
        /// <returns>结果集的xml元素</returns>
        public XElement GetXml(SQLQuery query, params string[] rootname)
        {
            // Only the first rootname is used; with none the root element is named region.
            string rootName = rootname.Length > 0 ? rootname[0] : "region";
            if (MyConn.State != ConnectionState.Open) MyConn.Open();
            using (SqlCommand Comm = MyConn.CreateCommand())
            {
                try
                {
                    // For SQLString "select id,name from T" and rootname "list" the server gets
                    // "select id,name from T for xml raw, root('list')" and returns <list><row
                    // id=".." name=".."/>…</list>, so the query must be one select that accepts a
                    // FOR XML clause.
                    Comm.CommandText = string.Format(TextEncoder.CurrentCultureInfo, "{0} for xml raw, root('{1}')", query.SQLString, rootName);
                    setPar(Comm, query.Parameters);
                    using (System.Xml.XmlReader reader = Comm.ExecuteXmlReader())
                        return XElement.Load(reader);
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetXmlString异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
                }
                finally
                {
                    // The command is disposed by the using block, so only the connection is
                    // handled here.
                    if (!KeepConnection) MyConn.Close();
                }
            }
        }
        #endregion

        #region ExeSqlSaving

        /// <summary>
        /// 执行带参数的存储过程。
        /// </summary>
        /// <param name="saving">存储过程名称。</param>
        /// <param name="parvalue">存储过程实际参数(在实参列表中必须与形参顺序一致)。</param>
        public object[] ExeSqlSaving(string saving, params object[] parvalue)
        {
            // Runs a stored procedure by name and returns the values of its output, input-output
            // and return-value parameters.
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open(); 
            using (SqlCommand Comm = MyConn.CreateCommand())
            {
                Comm.CommandType = System.Data.CommandType.StoredProcedure;
                try
                {
                    List<string> outputPar;
                    int j;
                    Comm.CommandText = saving;
                    // DeriveParameters asks the server for the procedure's parameter list, filling
                    // Comm.Parameters in declared order, including a return-value parameter; this
                    // needs the open connection above.
                    SqlCommandBuilder.DeriveParameters(Comm);
                    outputPar = new List<string>(30);
                    j = 0;
                    // Input parameters take the arguments positionally; every other direction is
                    // reset to DBNull (except the return value) and its name remembered for the
                    // result.
                    foreach (SqlParameter parameter in Comm.Parameters)
                        switch (parameter.Direction)
                        {
                            case ParameterDirection.Input :
                                // parvalue must hold at least one value per input parameter in
                                // declared order; too few throws IndexOutOfRangeException, which
                                // is wrapped below, and extra values are ignored.
                                parameter.Value = parvalue[j];
                                j++;
                                break;
                            case ParameterDirection.InputOutput :
                                parameter.Value = DBNull.Value;
                                outputPar.Add(parameter.ParameterName);
                                break;
                            case ParameterDirection.Output :
                                parameter.Value = DBNull.Value;
                                outputPar.Add(parameter.ParameterName);
                                break;
                            case ParameterDirection.ReturnValue :
                                outputPar.Add(parameter.ParameterName);
                                break;
                        }
                    Comm.ExecuteNonQuery();
                    // Values come back in derived order: for a procedure with a return value,
                    // input @a and output @b, the result is [return value, value of @b].
                    return outputPar.Select(t => Comm.Parameters[t].Value).ToArray();
                }
                catch (Exception ex)
                {
                    // Each argument is written on its own line with Convert.ToString so the
                    // message shows what was passed.
                    throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "ExeSqlSaving异常:\r\n存储过程名称:{0};参数:\r\n{1};\r\n错误信息:{2};", saving, string.Join("\r\n",parvalue.Select(t => Convert.ToString(t)).ToArray()), ex.ToString()));
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnection) MyConn.Close();
                }
            }
        }

        #endregion

        #region GetDataSet

        public DataSet GetDataSet(SQLQuery sql)
        {
            // The connection is closed first so that SqlDataAdapter.Fill opens and closes it
            // itself.
            if (MyConn.State != ConnectionState.Closed) MyConn.Close();
            SqlCommand comm = new SqlCommand();
            SqlDataAdapter adp = null;
            DataSet ds = null;
            try
            {
                comm.CommandText = sql.SQLString;
                setPar(comm, sql.Parameters);
                comm.Connection = MyConn;
                adp = new SqlDataAdapter(comm);
                ds = new DataSet();
                // Fill adds one DataTable per result set, named Table, Table1 and so on.
                adp.Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetDataSet异常:\r\n{0};\r\n错误信息:{1};", sql.Message(), ex.ToString()));
            }
            finally
            {
                if (adp != null) adp.Dispose();
                if (ds != null) ds.Dispose();
                comm.Dispose();
                // Closed unconditionally; KeepConnection has no effect on this method.
                MyConn.Close();
            }
        }
        /// <summary>
        /// First table of GetDataSet, or null when the query produced no result set.
        /// </summary>
        public DataTable GetDataTable(SQLQuery sql)
        {
            DataSet ds = GetDataSet(sql);
            if (ds == null) return null;
            else if (ds.Tables.Count > 0) return ds.Tables[0];
            else return null;
        }
        /// <summary>
        /// First row of GetDataTable, or null when there is no table or it has no rows.
        /// </summary>
        public DataRow GetDataRow(SQLQuery sql)
        {
            DataTable dt = GetDataTable(sql);
            if (dt == null) return null;
            else if (dt.Rows.Count > 0) return dt.Rows[0];
            else return null;
        }
        /// <summary>
        /// First cell of GetDataRow, or null when there is no row; a database NULL arrives as
        /// DBNull.Value in the DataRow.
        /// </summary>
        public object GetDataScalar(SQLQuery sql)
        {
            DataRow dr = GetDataRow(sql);
            if (dr == null) return null;
            else if (dr[0] == null) return null;
            else return dr[0];
        }
        #endregion

        #region ExeStoreProc

        /// <summary>
        /// 执行存储过程，原样返回结果集。
        /// </summary>
        /// <param name="storename">存储过程名称。</param>
        public List<object[]> ExeStoreProc(string storename, params object[] pars)
        {
            // Stays null until the reader runs; it is returned after the using block once the
            // output values are merged in.
            List<object[]> rows = null;
            if (MyConn.State != System.Data.ConnectionState.Open) MyConn.Open(); 
            using (SqlCommand Comm = MyConn.CreateCommand())
            {
                Comm.CommandType = CommandType.StoredProcedure;
                try
                {
                    Comm.CommandText = storename;
                    // Parameters are derived from the server exactly as in ExeSqlSaving, and
                    // inputs take pars positionally, so pars needs one entry per input parameter.
                    SqlCommandBuilder.DeriveParameters(Comm);
                    List<string> outputPar = new List<string>(30);
                    int j = 0;
                    foreach (SqlParameter parameter in Comm.Parameters)
                        switch (parameter.Direction)
                        {
                            case ParameterDirection.Input:
                                parameter.Value = pars[j];
                                j++;
                                break;
                            case ParameterDirection.InputOutput:
                                parameter.Value = DBNull.Value;
                                outputPar.Add(parameter.ParameterName);
                                break;
                            case ParameterDirection.Output:
                                parameter.Value = DBNull.Value;
                                outputPar.Add(parameter.ParameterName);
                                break;
                            case ParameterDirection.ReturnValue:
                                outputPar.Add(parameter.ParameterName);
                                break;
                        }
                    using (SqlDataReader Reader = Comm.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        rows = new List<object[]>(20);
                        do
                            while (Reader.Read())
                            {
                                int fieldCount = Reader.FieldCount;
                                object[] row = new object[fieldCount];
                                for (int i = 0; i < fieldCount; i++)
                                    row[i] = Reader[i];
                                rows.Add(row);
                            }
                        while (Reader.NextResult());
                    }

                    // A header row of output values is put in front of the result rows unless the
                    // only one is a value printing as "0". A procedure with just a return value of
                    // 0 gives the rows unchanged; a return value of 5 gives [[5], row1, row2…].
                    if (outputPar.Count > 0 && (outputPar.Count > 1 || (outputPar.Count == 1 && !Comm.Parameters[outputPar[0]].Value.ToString().Equals("0"))))
                        rows.Insert(0, outputPar.Select((t) => Comm.Parameters[t].Value).ToArray());
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "ExeStoreProc异常:\r\n存储过程名称:{0};参数:\r\n{1};\r\n错误信息:{2};", storename, string.Join("\r\n",pars.Select((t) => Convert.ToString(t)).ToArray()), ex.ToString()));
                }
                finally
                {
                    Comm.Dispose();
                    if (!KeepConnection) MyConn.Close();
                }
            }
            // Reached only on success; any failure leaves through the wrapped exception instead.
            return rows;
        }
        #endregion

        #region GetData

        /// <summary>
        /// 用于绑定数据。
        /// </summary>
        /// <param name="listControl">需要被绑定的控件。</param>
        /// <param name="query">查询语句。</param>
        public void GetData(ListControl listControl, SQLQuery query)
        {
            // A null control is ignored; otherwise GetArray's rows are appended to the items
            // already present.
            if (listControl == null) return;
            try
            {
                // Column 0 of each row becomes the item value and column 1 the text, since
                // ListItem takes text first; rows with fewer than two columns throw and are
                // wrapped.
                listControl.Items.AddRange(GetArray(query).Select(i => new ListItem(Expansion.ToStringOrDefault(i[1]),
                    Expansion.ToStringOrDefault(i[0]))).ToArray());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetData异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
        }
        /// <summary>
        /// 用于绑定数据。
        /// </summary>
        /// <param name="select">需要被绑定的下拉列表控件。</param>
        /// <param name="query">查询语句。</param>
        /// <param name="turn">排序数据,首字段为值，下一个字段为文本，再下一个字段为选中状态。参数数组索引0为值，索引1为文本，索引2为选中状态。没有时文本为值。</param>
        public void GetData(HtmlSelect select, SQLQuery query, params int[] turn)
        {
            if (select == null) return;
            // turn gives column indexes: value defaults to 0, text to 1, and the third flag column
            // to -1, meaning none; for example turn {2, 0} takes the value from column 2 and the
            // text from column 0.
            int valueturn = turn.Length > 0 ? turn[0] : 0, textturn = turn.Length > 1 ? turn[1] : 1, selectedturn = turn.Length > 2 ? turn[2] : -1;
            try
            {
                // The third ListItem constructor argument is Enabled; with no flag column every
                // item gets true, otherwise the cell must hold a boxed Int32, true only for 1, and
                // any other type throws an InvalidCastException that is wrapped.
                select.Items.AddRange(GetArray(query).Select(n => new ListItem(Expansion.ToStringOrDefault(n[textturn]), Expansion.ToStringOrDefault(n[valueturn]),
                    selectedturn < 0 || (int)n[selectedturn] == 1)).ToArray());
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(TextEncoder.CurrentCultureInfo, "GetData异常:\r\n{0};\r\n错误信息:{1};", query.Message(), ex.ToString()));
            }
        }
        #endregion
        #region SetPar
        /// <summary>
        /// Turns each SQLQuery.Parameter into a SqlParameter with the same name and value; a null
        /// or empty list adds nothing.
        /// </summary>
        private void setPar(SqlCommand Comm,List<SQLQuery.Parameter> pars)
        {           
            // When Expansion.IsNullOrEmpty is true for Type, the SQL type is inferred from the
            // value; otherwise Type is parsed case-insensitively as an SqlDbType name, so
            // "nvarchar" gives NVarChar and an unknown name throws ArgumentException into the
            // caller's catch.
            if (pars != null && pars.Count > 0)
                Comm.Parameters.AddRange(pars.ConvertAll<SqlParameter>(t =>  Expansion.IsNullOrEmpty(t.Type)?new SqlParameter{ ParameterName = t.Name,SqlValue=t.Value}:
                    new SqlParameter { ParameterName = t.Name, SqlValue =t.Value, SqlDbType=(SqlDbType) Enum.Parse(typeof(SqlDbType),t.Type,true) }).ToArray());
        }
        #endregion

        #region IDisposable 成员

        /// <summary>
        /// Implemented explicitly, so it is reached through a using block or a cast to IDisposable,
        /// not as sqler.Dispose().
        /// </summary>
        void IDisposable.Dispose()
        {
            if (MyConn != null && MyConn.State != System.Data.ConnectionState.Closed)
                MyConn.Close();
            // The field is cleared after disposal, so the instance cannot be used again; a second
            // Dispose does nothing more than call SuppressFinalize.
            if (MyConn != null) MyConn.Dispose();
            MyConn = null;
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
