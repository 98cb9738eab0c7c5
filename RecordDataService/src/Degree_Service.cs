/*
 * Stores and reads the Degree lookup table, whose rows hold an integer de_id key, a name, a sort
 * number and a de_show flag. Insert, Update, ToggleShow, the IsExist checks and the fill queries
 * run their own parameterized SQL through the static SQLServerHepler, using the connection string
 * from Config. The overrides give the SQLDataHandler base this table's name, key column, key type
 * and editable columns, and SelectEditItem and the two paging methods call into that base.
 * ExistJoin reports whether TeacherBasic still references given ids. getDegreeID looks a name up
 * inside a transaction that the caller already holds.
 */
using System;
using System.Data;
using System.Data.SqlClient;


/// <summary>
///Degree_Service 的摘要说明
///--学位（录入字典）
/// </summary>
/// 
namespace RecordDataService
{
    public class Degree_Service : DataAccessHelper.SQLDataHandler
    {
        #region 操作数据库

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="de_name"></param>
        /// <param name="de_sort"></param>
        /// <param name="de_show"></param>
        /// <returns></returns>
        public bool Insert (object de_name,object de_sort,object de_show)
        {
             // de_id is not in the column list, so the table itself must supply it, and the new
             // key is not returned. The method returns true when the INSERT reports at least one
             // affected row.
             string sql=" INSERT INTO [Degree] ([de_name], [de_sort], [de_show])" +
" VALUES (@de_name, @de_sort, @de_show)";
            // Each parameter is typed to match its column: name as VarChar, sort as Int and show
            // as Bit. The values arrive as object, so they are converted only when the command
            // executes.
            SqlParameter ParamName = new SqlParameter("@de_name", SqlDbType.VarChar);
            ParamName.Value = de_name;
            SqlParameter ParamSort = new SqlParameter("@de_sort", SqlDbType.Int);
            ParamSort.Value = de_sort;
            SqlParameter ParamShow = new SqlParameter("@de_show", SqlDbType.Bit);
            ParamShow.Value = de_show;
            int InfluenceRowSum =   DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql,ParamName,ParamSort,ParamShow);
            if(InfluenceRowSum>0)
                return true;
            else
            {
                return false;
            }
        }
/// <summary>
/// 修改记录（根据主键判断操作对象）
/// </summary>
/// <param name="de_name"></param>
/// <param name="de_sort"></param>
/// <param name="de_id"></param>
/// <returns></returns>
        public bool Update(object de_name,object de_sort,object de_id)
        {
           
            // Only the name and sort are written; de_show keeps its value and is changed only
            // through ToggleShow. An unknown de_id affects 0 rows, and the method then returns
            // false rather than reporting an error.
            string sql=" UPDATE [Degree] SET [de_name] = @de_name, [de_sort] = @de_sort" +
" WHERE [de_id] = @de_id";
            SqlParameter ParamName = new SqlParameter("@de_name", SqlDbType.VarChar);
            ParamName.Value = de_name;
            SqlParameter ParamSort = new SqlParameter("@de_sort", SqlDbType.Int);
            ParamSort.Value = de_sort;
            SqlParameter ParamKey = new SqlParameter("@de_id", SqlDbType.Int);
            ParamKey.Value = de_id;
            int InfluenceRowSum = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql, ParamName, ParamSort, ParamKey);
            if (InfluenceRowSum > 0)
                return true;
            else
            {
                return false;
            }
        }
        #endregion 操作数据库
        #region 继承并实现父类的抽象方法
        /// <summary>
        /// The overrides below tell the SQLDataHandler base which connection, FROM source, key
        /// column, table name, edit columns and key type to use for this table.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }
        protected override string DataFrom()
        {
            return "Degree";
        }
        protected override string DataKey()
        {
            return "de_id";
        }
        protected override string DataTableName()
        {
            return "Degree";
        }
        protected override string EditColumns()
        {
            // Lists exactly the two columns that Update writes, so an edit form loaded through
            // SelectEditItem has the fields it can change.
            return " [de_name], [de_sort]";
        }

        /// <summary>
        /// 获取待修改的项（编辑时使用）
        /// </summary>
        /// <param name="editID"></param>
        /// <returns></returns>
        public DataRow SelectEditItem(string editID)
        {
            // Asks the base SelectItem for the row keyed by editID, passing EditColumns as the
            // columns to read.
            return this.SelectItem(editID, EditColumns());
        }
        
        protected override SqlDbType KeyType()
        {
            // Matches the Int typing of @de_id in Update, ToggleShow and the second IsExist
            // overload.
            return SqlDbType.Int;
        }
        /// <summary>
        /// 返回分页后的结果集
        /// </summary>
        /// <param name="pagesize">页码大小</param>
        /// <param name="pageindex">页码</param>
        /// <param name="count">页数</param>
        /// <returns>结果集</returns>
        public DataTable Paging(int pagesize, int pageindex, out int count)
        {
            // This method takes pagesize first, but PageInfo receives pageindex first. The
            // ascending and descending orderings both end in de_id, which breaks ties between rows
            // that share a de_sort value.
            DataTable dt = this.PageInfo(pageindex, pagesize, "[de_id],[de_name], [de_sort], [de_show]", "de_sort,de_id", "de_sort desc,de_id desc", out count);
            if (dt.Rows.Count > 0)
            {
                // Setting DefaultView.Sort changes only what bound controls see (ascending by
                // sort, then id); the rows in dt keep the order the query returned. An empty page
                // is returned unchanged.
                dt.DefaultView.Sort = "de_sort,de_id";
            }
            return dt;
        }
        /// <summary>
        /// 根据指定条件查询,返回分页后的结果集
        /// </summary>
        /// <param name="pagesize"></param>
        /// <param name="pageindex"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
        {
            SqlParameter[] Params = new SqlParameter[1];
            SqlParameter ParamName = new SqlParameter("@name",SqlDbType.VarChar);
            // The name is wrapped in % so LIKE matches it anywhere in de_name: "Art" becomes
            // "%Art%". A null name formats to "%%", which matches every non-null name, and any %
            // or _ the user types still acts as a wildcard.
            ParamName.Value = String.Format("%{0}%",name);
            Params[0] = ParamName;
            // Same call as in Paging, plus a WHERE clause that uses the @name parameter from
            // Params.
            DataTable dt = this.PageInfo(pageindex, pagesize, " [de_id],[de_name], [de_sort], [de_show]", "de_sort,de_id", "de_sort desc,de_id desc", "de_name like @name", Params, out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "de_sort,de_id";
            }
            return dt;
        }
        /// <summary>
        /// 快速转换是否显示
        /// </summary>
        /// <param name="commendKey">主键</param>
        /// <returns></returns>
        public bool ToggleShow(string commendKey)
        {
            // The subquery reads the current bit of the same row and ~ inverts it, so 0 becomes 1
            // and 1 becomes 0 in a single statement. A NULL de_show stays NULL. An unknown id
            // updates nothing, and the method returns false.
            string sql = "Update Degree set  de_show=~(Select de_show From Degree where de_id=@de_id) where de_id=@de_id";
            SqlParameter Param = new SqlParameter("@de_id", SqlDbType.Int);
            // The key arrives as a string but the parameter is Int, so the value is converted when
            // the command runs.
            Param.Value = commendKey;
            int effectRow = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(),CommandType.Text, sql, Param);
            if (effectRow > 0)
                return true;
            return false;
        }
        public bool IsExist(string de_name)
        {
            // COUNT(*) always returns exactly one row, so the scalar converts to an int, and any
            // value above 0 means a row already has this name.
            string sql = "Select Count(*) From Degree where de_name=@de_name";
            SqlParameter Param = new SqlParameter("@de_name",SqlDbType.VarChar);
            Param.Value = de_name;
            int rowCount=Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(),CommandType.Text, sql, Param));
            if (rowCount>0)
                return true;
            return false;
        }
        public bool IsExist(string name, string EditID)
        {
            // Used when editing: the row being edited is excluded, so saving a record under its
            // own unchanged name is not reported as a duplicate. Example with rows (1,'A') and
            // (2,'B'): IsExist("A","1") counts 0 and returns false, while IsExist("A","2") counts
            // 1 and returns true.
            string sql = "Select Count(*) From Degree where de_name=@de_name AND de_id<>@de_id";
            SqlParameter ParamName = new SqlParameter("@de_name", SqlDbType.VarChar);
            ParamName.Value = name;
            SqlParameter ParamID = new SqlParameter("@de_id", SqlDbType.Int);
            ParamID.Value = EditID;
            int rowCount = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, ParamName,ParamID));
            if (rowCount > 0)
                return true;
            return false;
        }
        /// <summary>
        /// 绑定DropDownList控件
        /// </summary>
        /// <returns></returns>
        public DataTable Fill()
        {
            // Returns every degree, hidden ones included. The order is by de_sort alone, so rows
            // with equal sort values come back in no fixed order.
            string sql = "Select [de_id], [de_name] From Degree Order by de_sort";
           return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql);
        }
        /// <summary>
        /// 绑定可输入页面
        /// </summary>
        /// <returns></returns>
        public DataTable EntryFill()
        {
            // Same list as Fill, restricted to rows with de_show = 1.
            string sql = "Select [de_id], [de_name] From Degree Where [de_show]=1 Order by de_sort";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql);
        }

        public bool ExistJoin(string deleteList)
        {
            SqlParameter[] idParams;
            // deleteList is a comma-separated id string. SqlInList turns it into placeholders
            // (@in0,@in1,...) with matching Int parameters, dropping blank and non-numeric items.
            string idList = SqlInList.Build(deleteList, SqlDbType.Int, out idParams);
            // With no usable id there is nothing to check, so the method returns false without
            // querying.
            if (idParams.Length == 0)
            {
                return false;
            }
            // Only the placeholder names are formatted into the SQL; the ids travel as parameters.
            // The statement yields a row containing 1 when any TeacherBasic row references one of
            // the ids through tb_entryDegree or tb_FinalDegree, and yields no row otherwise.
            string sql = string.Format(@"SELECT 1 where exists(
                        select * From Degree de inner join TeacherBasic as tb on de.de_id=tb.tb_entryDegree where de.de_id in ({0})) 
                        or exists(
                        select * From Degree de inner join TeacherBasic as tb on de.de_id=tb.tb_FinalDegree where de.de_id in ({0}))", idList);
            object result = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, idParams);
            // A null result means no row came back, so none of the degrees is referenced.
            if (result == null)
            {
                return false;
            }
            return true;
        }
        #endregion 实现父类的抽象方法

        /// <summary>
        /// 为了转换学位名称得到ID，这里需要用事务，所以没有写入父类
        /// </summary>
        /// <param name="startDegreeStr">学位名称</param>
        /// <param name="tran">事务</param>
        public object getDegreeID(string startDegreeStr, SqlTransaction tran)
        {
            // Runs on the caller's transaction, so it uses that connection and sees rows written
            // earlier in the same transaction. It returns the raw scalar: the de_id of the first
            // matching row, or null when the name is unknown (as with ADO.NET ExecuteScalar).
            // Callers must check for null before converting.
            string sql = "Select de_id From Degree where de_name=@de_name";
            SqlParameter Param = new SqlParameter("@de_name", SqlDbType.VarChar);
            Param.Value = startDegreeStr;
            object result= DataAccessHelper.SQLServerHepler.ExecuteScalar(tran, CommandType.Text, sql, Param);
            return result;
        }
    }
}
