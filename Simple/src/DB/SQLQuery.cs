/*
 * Holds a SQL text together with the named parameters found in it, so that values and provider
 * type names can be attached by position or by name. Assigning SQLString stores the raw text and
 * at once rebuilds Parameters by scanning it with s_PatParms. Any values or types set before that
 * assignment are discarded and must be set again afterwards. The SetParmValue and SetParType
 * overloads then fill the Parameter objects in place, and Message renders the text followed by
 * each name and value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Simple.DB
{
    public class SQLQuery
    {
        #region 变量
        string m_sql;
        List<Parameter> _pars;
        static readonly Regex s_PatParms = new Regex(@"(?:^|[^@])(@[\w#$\u4E00-\u9FA5]{1,255})");
        object m_useState;
        #endregion

        #region 构造函数
        public SQLQuery()
        { }
        public SQLQuery(string sql)
            : this()
        {
            SQLString = sql;
        }
        #endregion

        #region SQL 变量
        public List<Parameter> Parameters { get => _pars; set => _pars = value; }

        public string SQLString
        {
            // The scan in ReadParmsFromSql runs on the raw text, so writing ~name keeps a token
            // out of Parameters while callers still read it back as @name.
            get { return m_sql.Replace('~', '@'); }
            set
            {
                m_sql = value;
                ReadParmsFromSql();
            }
        }
        /// <summary>
        /// 设置参数值,自动跳过NULL值
        /// </summary>
        /// <param name="parvalueobject">参数值序列</param>
        public void SetParmValue(params object[] parvalueobject)
        {
            if (parvalueobject != null && Parameters != null)
            {
                parvalueobject = parvalueobject.Where(t => t != null).ToArray(); /*将非null的值重新整合成数组*/
                int count = Parameters.Count > parvalueobject.Length ? parvalueobject.Length : Parameters.Count;
                // Count() only forces the lazy Select to run; its assignments are the point. Nulls
                // are dropped first, so with parameters @a,@b,@c and values (1, null, "x"), @a
                // gets 1, @b gets "x" and @c keeps its old value.
                parvalueobject.Take(count).Select((t, i) => Parameters[i].Value = t).Count();
            }
        }
        public void SetParmValue(Dictionary<string, object> parms)
        {
            if (Parameters != null && parms != null)
            {
                // Exactly one entry per parameter is required, and keys must include the leading @
                // because Name comes from the regex group; a key matching no parameter leaves that
                // parameter unset.
                if (!parms.Count.Equals(Parameters.Count))
                    throw new Exception("亲~参数的数目不匹配哦！");
                var pairs = Parameters.Join(parms, o => o.Name, i => i.Key, (o, i) => new { Parm = o, Val = i },
                    TextEncoder.StringIgnoreCaseEqualiter);
                foreach (var pair in pairs)
                    pair.Parm.Value = pair.Val.Value;
            }
        }
        /// <summary>
        /// 设置SQL的参数数据类型,与参数个数对应。
        /// </summary>
        /// <remarks>
        /// SQLSERVER : 请参考 SQLDBType.SqlType
        /// OLEDB : 参数类型枚举ADODB.DataTypeEnum
        /// ODBC : 参数类型枚举ODBC_DataTypeEnum
        /// </remarks>
        /// <param name="partypestring">参数类型</param>
        public void SetParType(string partypestring)
        {
            if (!string.IsNullOrEmpty(partypestring))
            {
                // Types are applied by position and not trimmed, so "int, text" gives the second
                // parameter " text"; more types than parameters makes Parameters[i] throw, and
                // fewer leaves the rest unchanged.
                string[] partypes = partypestring.Split(',');
                for (int i = 0; i < partypes.Length; i++)
                    Parameters[i].Type = partypes[i];
            }
        }
        /// <summary>
        /// 设置特定参数名的数据类型
        /// </summary>
        /// <param name="parName">参数名</param>
        /// <param name="typeName">类型名( 请参考 SQLDBType.SqlType )</param>
        public void SetParType(string parName, string typeName)
        {
            // Only the first case-insensitive match is updated; an unknown name changes nothing.
            var ps = Parameters.Where(p => p.Name.Equals(parName, StringComparison.CurrentCultureIgnoreCase)).ToArray();
            if (ps.Length > 0)
                ps[0].Type = typeName;
        }
        #endregion

        #region 公共方法
        public string Message()
        {
            StringBuilder s = new StringBuilder("SQL:" + this.SQLString);
            if (Parameters != null)
            {
                foreach (Parameter parm in Parameters)
                    s.AppendFormat(TextEncoder.CurrentCultureInfo, "{0}: {1};\r\n", parm.Name, parm.Value.ToStringOrDefault());
            }
            return s.ToString();
        }
        /// <summary>
        /// 用户自定义标记符
        /// </summary>
        public object UserState
        {
            get { return m_useState; }
            set { m_useState = value; }
        }
        #endregion

        /// <summary>
        /// 从SQL语句中解析参数
        /// </summary>
        private void ReadParmsFromSql()
        {
            if (Parameters != null)
            {
                // Clear empties the old list object itself, so a list fetched earlier through
                // Parameters is emptied too; Parameters stays null when the text is empty or holds
                // no names.
                Parameters.Clear();
                Parameters = null;
            }
            if (m_sql.IsNullOrEmpty())
                return;
            MatchCollection matches = s_PatParms.Matches(m_sql);
            // Duplicates are removed with TextEncoder.StringIgnoreCaseEqualiter, keeping order of
            // first appearance: "where id=@id or pid=@id and n=@n" gives @id then @n.
            if (matches.Count > 0)
                Parameters = matches.OfType<Match>()
                    .Select(m => m.Groups[1].Value)
                    .Distinct(TextEncoder.StringIgnoreCaseEqualiter)
                    .Select(n => new Parameter(n))
                    .ToList();
        }

        /// <summary>
        /// SQL 解析出来的参数
        /// </summary>
        public class Parameter
        {
            private string _name;
            /// <summary>
            /// 参数名,如@id
            /// </summary>
            public string Name
            {
                get
                {
                    return _name;
                }

                set
                {
                    _name = value;
                }
            }

            /// <summary>
            /// 参数值
            /// </summary>
            public object Value { get; set; }
            /// <summary>
            /// 参数类型,一般用于: oledb, odbc
            /// </summary>
            public string Type { get; set; }

            public Parameter(string name)
            {
                _name = name;
            }
            public Parameter(string name, object value)
            {
                _name = name;
                Value = value;
            }
            /// <summary>
            /// A string second argument binds to this overload and sets Type, not Value; cast it to
            /// object to store a string value.
            /// </summary>
            public Parameter(string name, string type)
            {
                _name = name;
                Type = type;
            }
            public Parameter(string name, object value, string type)
            {
                _name = name;
                Value = value;
                Type = type;
            }
        }
        /// <summary>
        /// 参数比较
        /// </summary>
        public class SqlParComparer : IEqualityComparer<SQLQuery.Parameter>
        {
            #region IEqualityComparer<SQLQuery.Parameter> 成员

            /// <summary>
            /// Equality and hash code both use current-culture case-insensitive comparison of Name,
            /// so they stay consistent inside hashed collections.
            /// </summary>
            bool IEqualityComparer<SQLQuery.Parameter>.Equals(SQLQuery.Parameter x, SQLQuery.Parameter y)
            {
                return x.Name.Equals(y.Name, StringComparison.CurrentCultureIgnoreCase);
            }

            int IEqualityComparer<SQLQuery.Parameter>.GetHashCode(SQLQuery.Parameter obj)
            {
                return StringComparer.CurrentCultureIgnoreCase.GetHashCode(obj.Name);
            }

            #endregion
        }
    }

}
