/*
 * Works the same way as the degree service, but for the Major lookup table with integer mr_id,
 * mr_name, mr_sort and mr_show. Writes, the show toggle, duplicate checks and list fills use
 * direct parameterized SQL on the Config connection string. Editing and paging go through the
 * SQLDataHandler base, which learns the table name, key and columns from the overrides. ExistJoin
 * checks three TeacherBasic columns for references, and getMajorID resolves a name inside an open
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;


/// <summary>
///Major_Service 的摘要说明
///--专业（录入字典）
/// </summary>
/// 
namespace RecordDataService
{
    public class Major_Service : DataAccessHelper.SQLDataHandler
    {
        #region 操作数据库

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="mr_name"></param>
        /// <param name="mr_sort"></param>
        /// <param name="mr_show"></param>
        /// <returns></returns>
        public bool Insert (object mr_name,object mr_sort,object mr_show)
        {
             // mr_id is not supplied, so the key must come from the table and is not returned to
             // the caller. The method reports success when at least one row was inserted.
             string sql=" INSERT INTO [Major] ([mr_name], [mr_sort], [mr_show])" +
" VALUES (@mr_name, @mr_sort, @mr_show)";
            // The Bit parameter for mr_show receives the caller's object as-is; conversion to a
            // bit happens at execution.
            SqlParameter ParamName = new SqlParameter("@mr_name", SqlDbType.VarChar);
            ParamName.Value = mr_name;
            SqlParameter ParamSort = new SqlParameter("@mr_sort", SqlDbType.Int);
            ParamSort.Value = mr_sort;
            SqlParameter ParamShow = new SqlParameter("@mr_show", SqlDbType.Bit);
            ParamShow.Value = mr_show;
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
/// <param name="mr_name"></param>
/// <param name="mr_sort"></param>
/// <param name="mr_id"></param>
/// <returns></returns>
        public bool Update(object mr_name,object mr_sort,object mr_id)
        {
           
            // The show flag is not touched here; it is changed only by ToggleShow. The method
            // returns false when no row carries the given mr_id.
            string sql=" UPDATE [Major] SET [mr_name] = @mr_name, [mr_sort] = @mr_sort" +
" WHERE [mr_id] = @mr_id";
            SqlParameter ParamName = new SqlParameter("@mr_name", SqlDbType.VarChar);
            ParamName.Value = mr_name;
            SqlParameter ParamSort = new SqlParameter("@mr_sort", SqlDbType.Int);
            ParamSort.Value = mr_sort;
            SqlParameter ParamKey = new SqlParameter("@mr_id", SqlDbType.Int);
            ParamKey.Value = mr_id;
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
        /// These overrides supply the base class with this table's connection, FROM source, key,
        /// table name, edit columns and key type.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }
        protected override string DataFrom()
        {
            return "Major";
        }
        protected override string DataKey()
        {
            return "mr_id";
        }
        protected override string DataTableName()
        {
            return "Major";
        }
        protected override string EditColumns()
        {
            // These two columns are the ones Update can change, and they are what SelectEditItem
            // reads for an edit form.
            return " [mr_name], [mr_sort]";
        }

        /// <summary>
        /// 获取待修改的项（编辑时使用）
        /// </summary>
        /// <param name="editID"></param>
        /// <returns></returns>
        public DataRow SelectEditItem(string editID)
        {
            // The row comes from the base SelectItem for the given key string, with EditColumns as
            // the column list.
            return this.SelectItem(editID, EditColumns());
        }
        
        protected override SqlDbType KeyType()
        {
            // Int, in line with every @mr_id parameter in this class.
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
            // The argument order flips here: pageindex goes to PageInfo before pagesize. mr_id
            // follows mr_sort in both orderings, so rows with equal sort values keep a definite
            // order.
            DataTable dt = this.PageInfo(pageindex, pagesize, "[mr_id],[mr_name], [mr_sort], [mr_show]", "mr_sort,mr_id", "mr_sort desc,mr_id desc", out count);
            if (dt.Rows.Count > 0)
            {
                // Only the view is re-sorted for binding (mr_sort, then mr_id, ascending). The
                // table's own row order and empty results are left as they are.
                dt.DefaultView.Sort = "mr_sort,mr_id";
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
            // Surrounding the input with % makes this a contains-search: "Law" becomes "%Law%". A
            // null name gives "%%", which matches every non-null mr_name, and user-typed % or _
            // characters keep their wildcard meaning.
            ParamName.Value = String.Format("%{0}%",name);
            Params[0] = ParamName;
            // The filter "mr_name like @name" and its parameter are passed alongside the same
            // columns and orderings that Paging uses.
            DataTable dt = this.PageInfo(pageindex, pagesize, " [mr_id],[mr_name], [mr_sort], [mr_show]", "mr_sort,mr_id", "mr_sort desc,mr_id desc", "mr_name like @name", Params, out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "mr_sort,mr_id";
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
            // Inverts mr_show in place using the value the subquery reads from the same row: 1
            // becomes 0 and 0 becomes 1, while NULL stays NULL. The method returns false when the
            // id matches no row.
            string sql = "Update Major set  mr_show=~(Select mr_show From Major where mr_id=@mr_id) where mr_id=@mr_id";
            SqlParameter Param = new SqlParameter("@mr_id", SqlDbType.Int);
            Param.Value = commendKey;
            int effectRow = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(),CommandType.Text, sql, Param);
            if (effectRow > 0)
                return true;
            return false;
        }
        public bool IsExist(string mr_name)
        {
            string sql = "Select Count(*) From Major where mr_name=@mr_name";
            SqlParameter Param = new SqlParameter("@mr_name",SqlDbType.VarChar);
            Param.Value = mr_name;
            // A single COUNT row always comes back, so Convert.ToInt32 gets a number, and any
            // count above 0 means the name is already used.
            int rowCount=Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(),CommandType.Text, sql, Param));
            if (rowCount>0)
                return true;
            return false;
        }
        public bool IsExist(string name, string EditID)
        {
            // Skips the record being edited. For example, with rows (4,'X') and (5,'Y'), renaming
            // row 4 to "X" counts 0 and returns false, while renaming row 5 to "X" counts 1 and
            // returns true.
            string sql = "Select Count(*) From Major where mr_name=@mr_name AND mr_id<>@mr_id";
            SqlParameter ParamName = new SqlParameter("@mr_name", SqlDbType.VarChar);
            ParamName.Value = name;
            SqlParameter ParamID = new SqlParameter("@mr_id", SqlDbType.Int);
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
            // Includes hidden majors. Ties in mr_sort have no defined order.
            string sql = "Select [mr_id],[mr_name] From Major  Order by  mr_sort";
           return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql);
        }
        public DataTable EntryFill()
        {
            // Only majors with mr_show = 1 are listed, in mr_sort order.
            string sql = "Select [mr_id],[mr_name] From Major where mr_show=1 Order by  mr_sort";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql);
        }

        public bool ExistJoin(string deleteList)
        {
            SqlParameter[] idParams;
            // Converts the comma-separated ids into Int parameters with @in0, @in1, ...
            // placeholders; entries that are empty or not integers are skipped.
            string idList = SqlInList.Build(deleteList, SqlDbType.Int, out idParams);
            // An input with no valid id gives false immediately, and no query is sent.
            if (idParams.Length == 0)
            {
                return false;
            }
            // The ids reach the SQL only as parameter names. A row containing 1 comes back if any
            // TeacherBasic row references one of the majors through tb_e_major, tb_e_major2 or
            // tb_f_major; otherwise no row is returned.
            string sql = string.Format(@"Select 1 WHERE 
            exists(Select * From TeacherBasic as tb inner join major as mr on tb.tb_e_major = mr.mr_id where mr_id in({0}))
            or
            exists(Select * From TeacherBasic as tb inner join major as mr on tb.tb_e_major2  = mr.mr_id where mr_id in({0}))
            or
            exists(Select * From TeacherBasic as tb inner join major as mr on tb.tb_f_major  = mr.mr_id where mr_id in({0}))",idList);
            object result = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, idParams);
            // No row means none of the majors is in use.
            if (result == null)
            {
                return false;
            }
            else
            return true;
        }
        #endregion 实现父类的抽象方法
        /// <summary>
        /// 为了转换专业名称得到ID，这里需要用事务，所以没有写入父类
        /// </summary>
        /// <param name="mr_name">专业名称</param>
        /// <param name="tran">事务</param>
        public object getMajorID(string mr_name, SqlTransaction tran)
        {
            // Executes on the supplied transaction and its connection, so rows added earlier in
            // that transaction are visible. The result is the first matching mr_id, or null when
            // no name matches (as with ADO.NET ExecuteScalar), and the caller has to handle that.
            string sql = "Select mr_id From Major where mr_name=@mr_name";
            SqlParameter Param = new SqlParameter("@mr_name", SqlDbType.VarChar);
            Param.Value = mr_name;
           return DataAccessHelper.SQLServerHepler.ExecuteScalar(tran, CommandType.Text, sql, Param);
            
        }
    }
}
