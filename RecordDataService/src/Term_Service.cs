/*
 * Keeps the Term table of named, sortable terms that can be shown or hidden, paged and filtered by
 * name. Writes and checks run parameterized SQL on their own connection from Config, while the
 * factory region tells the base SQLDataHandler which table, key and edit columns to use for
 * SelectItem and PageInfo. Before deleting terms, ExistJoin checks that no TeacherPerformance row
 * refers to them through tp_term.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DataAccessHelper;

namespace RecordDataService
{
    /// <summary>
    /// Nothing is stored in fields; every call builds its own command and parameters.
    /// </summary>
    public class Term_Service : SQLDataHandler
    {


        /// <summary>
        /// 添加
        /// </summary>
        public bool Insert(object tm_name, object tm_sort, object tm_show)
        {
            // tm_show is set only here at creation; afterwards ToggleShow flips it.
            string strSQL = " INSERT INTO [Term] ([tm_name], [tm_sort], [tm_show]) VALUES (@tm_name, @tm_sort, @tm_show)";


            SqlParameter param_tm_name = new SqlParameter("@tm_name", SqlDbType.VarChar);
            param_tm_name.Value = tm_name;
            SqlParameter param_tm_sort = new SqlParameter("@tm_sort", SqlDbType.Int);
            param_tm_sort.Value = tm_sort;
            SqlParameter param_tm_show = new SqlParameter("@tm_show", SqlDbType.Bit);
            param_tm_show.Value = tm_show;

            // Returns true only when the helper reports more than zero affected rows.
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strSQL, param_tm_name, param_tm_sort, param_tm_show);
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        /// <summary>
        /// 更新
        /// </summary>
        public bool Update(object tm_name, object tm_sort, object tm_id)
        {
            // Changes name and sort but not tm_show. A tm_id with no matching row gives a count of
            // 0 and so false.
            string strSQL = " UPDATE [Term] SET [tm_name] = @tm_name, [tm_sort] = @tm_sort WHERE [tm_id] = @tm_id";


            SqlParameter param_tm_name = new SqlParameter("@tm_name", SqlDbType.VarChar);
            param_tm_name.Value = tm_name;
            SqlParameter param_tm_sort = new SqlParameter("@tm_sort", SqlDbType.Int);
            param_tm_sort.Value = tm_sort;
            SqlParameter param_tm_id = new SqlParameter("@tm_id", SqlDbType.Int);
            param_tm_id.Value = tm_id;

            // The parameters follow the SQL text's order, though SqlClient binds them by name.
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strSQL, param_tm_name, param_tm_sort, param_tm_id);
            if (result > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }



        #region 工厂

        /// <summary>
        /// Values the base class reads to build its generic queries on Term, keyed by the integer
        /// tm_id.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            return "Term";
        }

        protected override string DataKey()
        {
            return "tm_id";
        }

        protected override string DataTableName()
        {
            return "Term";
        }

        /// <summary>
        /// The columns SelectEditItem loads for editing, matching what Update writes.
        /// </summary>
        protected override string EditColumns()
        {
            return " [tm_name], [tm_sort]";
        }

        /// <summary>
        /// Hands editID and the edit columns to the base SelectItem and returns its single row.
        /// </summary>
        public DataRow SelectEditItem(string editID)
        {
            return SelectItem(editID, EditColumns());
        }

        protected override SqlDbType KeyType()
        {
            return SqlDbType.Int;
        }

        #endregion
        /// <summary>
        /// 分页显示
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="count"></param>
        /// <returns>代表当前页的表</returns>
        public DataTable Paging(int pagesize, int pageindex, out int count)
        {
            // Fetches one page of id, name, sort and show columns through the base PageInfo; the
            // total row count comes back in count.
            DataTable adt = this.PageInfo(pageindex, pagesize, "[tm_id],[tm_name], [tm_sort], [tm_show]", "tm_sort,tm_id", "tm_sort desc,tm_id desc", out   count);

            if (adt.Rows.Count > 0)
            {
                // Sorts the default view ascending by tm_sort then tm_id, only when the page has
                // rows.
                adt.DefaultView.Sort = "tm_sort,tm_id";
            }

            return adt;
        }

        /// <summary>
        /// 查询分页
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="count">总数</param>
        /// <returns>代表当前页的表</returns>
        public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
        {
            // The search term is wrapped as "%term%", so "spr" finds "Spring"; null becomes "%%",
            // and % or _ in the input are wildcards.
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@name",SqlDbType.VarChar){ Value=string.Format("%{0}%",name)}
            };

            // Adds the tm_name LIKE @name filter to the same paging call as Paging.
            DataTable adt = PageInfo(pageindex, pagesize, "[tm_id],[tm_name], [tm_sort], [tm_show]", "tm_sort,tm_id", "tm_sort desc,tm_id desc", "tm_name like @name", paras, out count);
            if (adt.Rows.Count > 0)
            {
                adt.DefaultView.Sort = "tm_sort,tm_id";
            }
            return adt;
        }

       
        /// <summary>
        /// 切换选项
        /// </summary>
        public bool ToggleShow(string commendKey)
        {
            // The inner SELECT reads the current tm_show and ~ inverts the bit, so 1 becomes 0 and
            // 0 becomes 1; NULL stays NULL.
            string strSQL = "Update Term set  tm_show=~(Select tm_show From Term where tm_id=@tm_id) where tm_id=@tm_id";
            SqlParameter param_tm_id = new SqlParameter("@tm_id", SqlDbType.Int);
            param_tm_id.Value = commendKey;
            // The string key is bound to an Int parameter, so it must be numeric; an unknown id
            // affects no rows and returns false.
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strSQL, param_tm_id);
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }


        #region  验证是否重复
        /// <summary>
        /// 添加时  验证是否重复
        /// </summary>
        public bool IsExist(string tm_name)
        {
            // A count above zero means another term already uses this name, so an insert with it
            // would duplicate.
            string strSQL = "Select Count(*) From Term where tm_name=@tm_name";
            SqlParameter param_tm_name = new SqlParameter("@tm_name", SqlDbType.VarChar);
            param_tm_name.Value = tm_name;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strSQL, param_tm_name));
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 更新时  验证是否重复
        /// </summary>
        public bool IsExist(string name, string EditID)
        {
            // Excluding the edited tm_id lets a term keep its current name: term 4 named "Autumn",
            // checked with "Autumn" and "4", counts 0.
            string strSQL = "Select Count(*) From Term where tm_name=@tm_name AND tm_id<>@tm_id";
            SqlParameter param_name = new SqlParameter("@tm_name", SqlDbType.VarChar);
            param_name.Value = name;

            SqlParameter param_tm_id = new SqlParameter("@tm_id", SqlDbType.Int);
            // EditID is a string bound to an Int parameter, so it has to be numeric.
            param_tm_id.Value = EditID;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strSQL, param_name, param_tm_id));
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }
        #endregion

        #region DataFill

        /// <summary>
        /// Returns id and name of all terms by tm_sort, hidden ones included.
        /// </summary>
        public DataTable Fill()
        {
            string strSQL = "Select [tm_id],[tm_name] From Term Order by tm_sort ";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, strSQL);
        }

        /// <summary>
        /// Same list as Fill but only terms whose tm_show is 1.
        /// </summary>
        public DataTable EntryFill()
        {
            string strSQL = "Select [tm_id],[tm_name] From Term where tm_show=1 Order by tm_sort ";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, strSQL);
        }
        #endregion

        #region Delete

        public bool ExistJoin(string deleteList)
        {
            // RemoveEmptyEntries drops blanks, so ",2,,5" gives two ids; a null or empty list
            // returns false at once.
            string[] ids = (deleteList ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ids.Length == 0)
            {
                return false;
            }
            List<string> names = new List<string>();
            List<SqlParameter> paras = new List<SqlParameter>();
            // Builds @id0, @id1 and so on, one parameter per id, so list values never go into the
            // SQL text.
            for (int i = 0; i < ids.Length; i++)
            {
                string paramName = "@id" + i;
                names.Add(paramName);
                // Trimming spaces and single quotes turns " '5' " into 5 before it is bound as an
                // integer.
                paras.Add(new SqlParameter(paramName, SqlDbType.Int) { Value = ids[i].Trim().Trim('\'') });
            }
            // With two ids the list becomes IN(@id0,@id1); the query yields a row holding 1 only
            // if a TeacherPerformance row references one of these terms through tp_term.
            string strSQL = string.Format(@"select 1 where 
            exists(Select * From TeacherPerformance as tp inner join  Term  as tm  on  tp.tp_term = tm.tm_id where tm_id in({0}))", string.Join(",", names));
            object result = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strSQL, paras.ToArray());
            // No result row reaches this point as null, so none of the terms is in use; any value
            // means at least one is referenced.
            if (result == null)
            {
                return false;
            }
            else
                return true;
        }
        #endregion
    }

}
