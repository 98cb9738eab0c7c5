/*
 * Provides a base for reading and deleting rows in one SQL Server table or join, where a subclass
 * supplies the connection string, the source and table names, the key column and its type. Each
 * method builds SQL text with string.Format and runs it through SQLServerHepler, except DeleteIn,
 * which runs its own command. Paging always counts first and then uses two nested TOP queries
 * sized from that count. Comma-separated key lists are turned into @K0, @K1… parameters by
 * KeyParameters, which SelectItemList and DeleteIn share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DataAccessHelper
{
    /// <summary>
    /// Subclasses must implement every abstract member; the filtered count, single-row, list and
    /// paging queries read from DataFrom(), while the unfiltered count and the delete use
    /// DataTableName().
    /// </summary>
    public abstract class SQLDataHandler
    {
        /// <summary>
        /// 连接字符串
        /// </summary>
        protected internal abstract string ConnectionString();
        /// <summary>
        /// 数据表来源
        /// </summary>
        /// <returns></returns>
        protected internal abstract string DataFrom();
        /// <summary>
        /// 数据表关键字段
        /// </summary>
        protected internal abstract string DataKey();
        /// <summary>
        /// 数据表名称
        /// </summary>
        /// <returns></returns>
        protected internal abstract string DataTableName();
        /// <summary>
        /// 数据类型
        /// </summary>
        /// <returns></returns>
        protected internal abstract SqlDbType KeyType();
        /// <summary>
        /// 可编辑字段
        /// </summary>
        /// <returns></returns>
        protected internal abstract string EditColumns();

        public SQLDataHandler()
        {
        }

        #region --多表联合分页查询（From方式）

        /// <summary>
        /// 多表联合分页查询（From方式）
        /// </summary>
        /// <param name="pageindex"></param>
        /// <param name="pageSize"></param>
        /// <param name="from"></param>
        /// <param name="columns"></param>
        /// <param name="orderby"></param>
        /// <param name="whereClauses"></param>
        /// <param name="parameters"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable PageInfo(int pageindex, int pageSize, string from, string columns, string orderby, string pageOrder, string whereClauses, SqlParameter[] parameters, out int count)
        {
            string cmdText = null;
            // The count uses the caller's from text and where clause, so it matches the rows the
            // page query can reach.
            count = SelectCount(from, whereClauses, parameters);

            var pSize = pageSize;
            // index is the number of rows up to the end of the requested page, so pageindex is
            // 1-based: page 1 of size 10 gives index 10.
            var index = pageSize * pageindex;
            // When the last page is partial, pSize shrinks to the rows left; with 23 rows, size 10
            // and page 3, index is 30 and pSize becomes 10 - 7 = 3.
            if (count < index)
                pSize -= index - count;

            // A page past the end gives zero or negative pSize, e.g. page 4 of 23 rows gives -7,
            // and returns an empty table without touching the database.
            if (pSize > 0)
            {
                // The inner query takes the first index rows in orderby order; the outer TOP pSize
                // picks the last pSize of them only when pageOrder sorts the other way, and the
                // rows come back in pageOrder order.
                cmdText = @"SELECT TOP {0} * FROM  (SELECT TOP {1} {2}  FROM {3} {4} ORDER BY {5}) AS T_T ORDER BY {6}";
                // columns, from, whereClauses, orderby and pageOrder go straight into the text,
                // while the values behind names in whereClauses must come from parameters.
                cmdText = string.Format(cmdText, pSize, pageSize * pageindex, columns, from, string.IsNullOrEmpty(whereClauses) ? "" : " WHERE " + whereClauses, orderby, pageOrder);
            }
            else
            {
                return new DataTable();
            }
            return SQLServerHepler.DataTable(ConnectionString(), CommandType.Text, cmdText, parameters);
        }

        /// <summary>
        /// 多表联合分页查询（From方式）
        /// </summary>
        /// <param name="queryCount"></param>
        /// <param name="pageindex"></param>
        /// <param name="pageSize"></param>
        /// <param name="columns"></param>
        /// <param name="orderby"></param>
        /// <param name="whereClauses"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataTable PageInfo(int queryCount, int pageindex, int pageSize, string columns, string orderby, string pageOrder, string whereClauses, SqlParameter[] parameters)
        {
            string cmdText = null;
            // The caller's count is used as given, with no count query, and the source is
            // DataFrom() instead of a from argument.
            int count = queryCount;

            var pSize = pageSize;
            var index = pageSize * pageindex;
            // Same page-size trim as the other overload: the count decides whether the last page
            // is partial or out of range.
            if (count < index)
                pSize -= index - count;

            if (pSize > 0)
            {
                cmdText = @"SELECT TOP {0} * FROM  (SELECT TOP {1} {2}  FROM {3} {4} ORDER BY {5}) AS T_T ORDER BY {6}";
                cmdText = string.Format(cmdText, pSize, pageSize * pageindex, columns, DataFrom(), string.IsNullOrEmpty(whereClauses) ? "" : " WHERE " + whereClauses, orderby, pageOrder);
            }
            else
            {
                return new DataTable();
            }
            return SQLServerHepler.DataTable(ConnectionString(), CommandType.Text, cmdText, parameters);
        }

        /// <summary>
        /// 多表联合分页查询（From方式）无条件
        /// </summary>
        /// <param name="pageindex"></param>
        /// <param name="pageSize"></param>
        /// <param name="columns"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public DataTable PageInfo(int pageindex, int pageSize, string columns, string orderby, string pageOrder, out int dataCount)
        {
            // The total comes from DataTableName(), while the page itself is read from DataFrom(),
            // and it is also handed back through dataCount.
            int count = SelectCount();
            dataCount = count;
            return PageInfo(count, pageindex, pageSize, columns, orderby, pageOrder, null, null);
        }

        /// <summary>
        /// 多表联合分页查询（From方式）
        /// </summary>
        /// <param name="pageindex"></param>
        /// <param name="pageSize"></param>
        /// <param name="columns"></param>
        /// <param name="orderby"></param>
        /// <param name="whereClauses"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public DataTable PageInfo(int pageindex, int pageSize, string columns, string orderby, string pageOrder, string whereClauses, SqlParameter[] parameters, out int dataCount)
        {
            // The count uses the same where clause and parameters as the page query, and its
            // result is handed back through dataCount.
            int count = SelectCount(whereClauses, parameters);
            dataCount = count;
            return PageInfo(count, pageindex, pageSize, columns, orderby, pageOrder, whereClauses, parameters);
        }

        #endregion

        #region --查询个数

        /// <summary>
        /// 查询记录数
        /// </summary>
        /// <returns></returns>
        public int SelectCount()
        {
            // Counts every row of DataTableName() with no filter.
            string cmdText = @"Select Count(*) From {0} ";
            cmdText = string.Format(cmdText, DataTableName());
            return Convert.ToInt32(SQLServerHepler.ExecuteScalar(ConnectionString(), CommandType.Text, cmdText));
        }

        public int SelectCount(string whereClauses, SqlParameter[] parameters)
        {
            string cmdText = @"Select Count(*) From {0} {1}";
            // An empty or null whereClauses leaves out the WHERE keyword, so the count covers all
            // of DataFrom().
            cmdText = string.Format(cmdText, DataFrom(), string.IsNullOrEmpty(whereClauses) ? "" : " WHERE " + whereClauses);
            return Convert.ToInt32(SQLServerHepler.ExecuteScalar(ConnectionString(), CommandType.Text, cmdText, parameters));
        }

        /// <summary>
        /// The DataFrom argument here is text supplied by the caller and hides the DataFrom()
        /// method inside this body.
        /// </summary>
        public int SelectCount(string DataFrom, string whereClauses, SqlParameter[] parameters)
        {
            string cmdText = @"Select Count(*) From {0} {1}";
            cmdText = string.Format(cmdText, DataFrom, string.IsNullOrEmpty(whereClauses) ? "" : " WHERE " + whereClauses);
            return Convert.ToInt32(SQLServerHepler.ExecuteScalar(ConnectionString(), CommandType.Text, cmdText, parameters));
        }

        #endregion

        #region ---查询一条记录
        /// <summary>
        /// 根据主键查询一条记录
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public DataRow SelectItem(object key, string p_showColumns)
        {
            string cmdText = @"Select {0} FROM {1} Where {2}=@ID ";
            cmdText = string.Format(cmdText, p_showColumns, DataFrom(), DataKey());
            // The key is bound as @ID with the SqlDbType from KeyType(), so its value is sent as a
            // parameter and not as SQL text.
            SqlParameter parameter = new SqlParameter("@ID", KeyType());
            parameter.Value = key;
            DataTable table = SQLServerHepler.DataTable(ConnectionString(), CommandType.Text, cmdText, parameter);
            // Only the first matching row is returned; no match gives null.
            if (table.Rows.Count > 0)
                return table.Rows[0];
            else
            {
                return null;
            }
        }
        #endregion

        #region -批量加载列表
        /// <summary>
        ///批量加载列表
        /// </summary>
        /// <param name="p_keys">多个key用逗号隔开</param>
        /// <param name="p_showColumn">要加载的列</param>
        /// <returns></returns>
        public DataTable SelectItemList(string p_keys, string p_showColumn)
        {
            string cmdText = @"Select {0} FROM {1} Where {2} in ({3}) ";
            string names;
            // names holds the parameter names joined by commas and fills the IN list, e.g.
            // "@K0,@K1".
            SqlParameter[] parameters = KeyParameters(p_keys, out names);
            cmdText = string.Format(cmdText, p_showColumn, DataFrom(), DataKey(), names);
            DataTable list = SQLServerHepler.DataTable(ConnectionString(), CommandType.Text, cmdText, parameters);
            return list;
        }
        #endregion

        /// <summary>
        /// 将逗号分隔的key列表转换为参数
        /// </summary>
        private SqlParameter[] KeyParameters(string keys, out string names)
        {
            // A null or empty keys string leaves values empty, so names becomes "" and the
            // caller's IN list is empty.
            var values = new List<string>();
            if (!string.IsNullOrEmpty(keys))
            {
                var current = new StringBuilder();
                bool quoted = false;
                for (int i = 0; i < keys.Length; i++)
                {
                    char c = keys[i];
                    // Single quotes switch quoted mode; inside quotes commas and spaces are kept
                    // as part of the value, and the quote itself is not.
                    if (c == '\'')
                    {
                        // A doubled quote inside a quoted value gives one literal quote:
                        // 'O''Brien' becomes O'Brien, and i++ skips the second quote.
                        if (quoted && i + 1 < keys.Length && keys[i + 1] == '\'')
                        {
                            current.Append(c);
                            i++;
                        }
                        else
                            quoted = !quoted;
                    }
                    else if (c == ',' && !quoted)
                    {
                        values.Add(current.ToString());
                        current.Clear();
                    }
                    else if (!quoted && char.IsWhiteSpace(c))
                    {
                        continue;
                    }
                    else
                        current.Append(c);
                }
                // The last value is added even when empty, so "a," gives a and an empty string.
                values.Add(current.ToString());
            }
            var parameters = new SqlParameter[values.Count];
            var nameList = new string[values.Count];
            for (int i = 0; i < values.Count; i++)
            {
                // Names are numbered by position, so the same key list always maps to @K0 to
                // @Kn-1.
                nameList[i] = "@K" + i;
                parameters[i] = new SqlParameter(nameList[i], KeyType());
                // Each value is passed as a string with the type from KeyType(), leaving
                // conversion to SqlClient.
                parameters[i].Value = values[i];
            }
            names = string.Join(",", nameList);
            return parameters;
        }

        #region --删除when in
        /// <summary>
        /// 删除一项
        /// </summary>
        /// <param name="deletelist">格式"'a','b'"</param>
        /// <returns></returns>
        public int DeleteIn(string deletelist)
        {
            // Deletes rows of DataTableName() whose key is in the list; the input format matches
            // SelectItemList, e.g. "'a','b'".
            string cmdText = " DELETE FROM {0} WHERE {1} in({2})";
            string names;
            SqlParameter[] parameters = KeyParameters(deletelist, out names);
            cmdText = string.Format(cmdText, DataTableName(), DataKey(), names);
            int result;
            // The connection and command are disposed when the block ends, even if execution
            // throws.
            using (SqlConnection connection = new SqlConnection(ConnectionString()))
            using (SqlCommand command = new SqlCommand(cmdText, connection))
            {
                command.CommandType = CommandType.Text;
                command.Parameters.AddRange(parameters);
                connection.Open();
                // The result is the number of rows affected by the delete.
                result = command.ExecuteNonQuery();
            }
            return result;
        }
        #endregion
    }
}
