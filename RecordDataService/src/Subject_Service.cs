/*
 * Handles the Subject lookup table (integer st_id, st_name, st_sort, st_show) in the same way as
 * the degree and major services. Parameterized SQL on the Config connection string covers inserts,
 * updates, the show toggle, duplicate checks and list fills. Paging and edit loading go through
 * the SQLDataHandler base, which is configured by the overrides. ExistJoin checks whether
 * TeacherPerformance rows still reference given subjects.
 */
using System;
using System.Data;
using System.Data.SqlClient;


/// <summary>
///Subject_Service 的摘要说明
///--学科（录入字典）
/// </summary>
/// 
namespace RecordDataService
{
    public class Subject_Service : DataAccessHelper.SQLDataHandler
    {
        #region 操作数据库

        /// <summary>
        /// 添加记录
        /// </summary>
        /// <param name="st_name"></param>
        /// <param name="st_sort"></param>
        /// <param name="st_show"></param>
        /// <returns></returns>
        public bool Insert(object st_name, object st_sort, object st_show)
        {
            // The key column is left out, so st_id must be produced by the table and is not
            // returned. A positive affected-row count yields true.
            string sql = " INSERT INTO [Subject] ([st_name], [st_sort], [st_show])" +
" VALUES (@st_name, @st_sort, @st_show)";
            // The arguments are objects, typed here as VarChar, Int and Bit; conversion happens
            // when the command runs.
            SqlParameter ParamName = new SqlParameter("@st_name", SqlDbType.VarChar);
            ParamName.Value = st_name;
            SqlParameter ParamSort = new SqlParameter("@st_sort", SqlDbType.Int);
            ParamSort.Value = st_sort;
            SqlParameter ParamShow = new SqlParameter("@st_show", SqlDbType.Bit);
            ParamShow.Value = st_show;
            int InfluenceRowSum = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql, ParamName, ParamSort, ParamShow);
            if (InfluenceRowSum > 0)
                return true;
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 修改记录（根据主键判断操作对象）
        /// </summary>
        /// <param name="st_name"></param>
        /// <param name="st_sort"></param>
        /// <param name="st_id"></param>
        /// <returns></returns>
        public bool Update(object st_name,object st_sort,object st_id)
        {

            // Changes the name and sort only; st_show is changed through ToggleShow. An st_id that
            // matches no row leaves the count at 0, and the method returns false.
            string sql = " UPDATE [Subject] SET [st_name] = @st_name, [st_sort] = @st_sort" +
" WHERE [st_id] = @st_id";
            SqlParameter ParamName = new SqlParameter("@st_name", SqlDbType.VarChar);
            ParamName.Value = st_name;
            SqlParameter ParamSort = new SqlParameter("@st_sort", SqlDbType.Int);
            ParamSort.Value = st_sort;
            SqlParameter ParamKey = new SqlParameter("@st_id", SqlDbType.Int);
            ParamKey.Value = st_id;
            int InfluenceRowSum = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql, ParamName, ParamSort,ParamKey);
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
        /// Overrides that give the base class this table's connection, source, key, name, edit
        /// columns and key type.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }
        protected override string DataFrom()
        {
            return "Subject";
        }
        protected override string DataKey()
        {
            return "st_id";
        }
        protected override string DataTableName()
        {
            return "Subject";
        }
        protected override string EditColumns()
        {
            // These are the two fields Update writes, and they are what SelectEditItem reads.
            return " [st_name], [st_sort]";
        }

        /// <summary>
        /// 获取待修改的项（编辑时使用）
        /// </summary>
        /// <param name="editID"></param>
        /// <returns></returns>
        public DataRow SelectEditItem(string editID)
        {
            // The result is the row SelectItem returns for editID when given EditColumns.
            return this.SelectItem(editID, EditColumns());
        }

        protected override SqlDbType KeyType()
        {
            // Int, matching the @st_id parameters used throughout this class.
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
            // PageInfo takes pageindex before pagesize, the reverse of this method's signature.
            // st_id after st_sort gives equal sort values a fixed order.
            DataTable dt = this.PageInfo(pageindex, pagesize, "[st_id],[st_name], [st_sort], [st_show]", "st_sort,st_id", "st_sort desc,st_id desc", out count);
            if (dt.Rows.Count > 0)
            {
                // Re-sorts only the bound view, ascending; dt's rows and empty results are left
                // unchanged.
                dt.DefaultView.Sort = "st_sort,st_id";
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
            SqlParameter ParamName = new SqlParameter("@name", SqlDbType.VarChar);
            // A contains-match: "Math" turns into "%Math%". Null turns into "%%" and matches every
            // non-null st_name; % or _ in the input still act as wildcards.
            ParamName.Value = String.Format("%{0}%", name);
            Params[0] = ParamName;
            // Adds the "st_name like @name" filter to the same paging call that Paging makes.
            DataTable dt = this.PageInfo(pageindex, pagesize, " [st_id],[st_name], [st_sort], [st_show]", "st_sort,st_id", "st_sort desc,st_id desc", "st_name like @name", Params, out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "st_sort,st_id";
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
            // The bit read by the subquery from the same row is inverted, swapping 0 and 1; NULL
            // stays NULL. An unknown id updates nothing, and the method returns false.
            string sql = "Update Subject set  st_show=~(Select st_show From Subject where st_id=@st_id) where st_id=@st_id";
            SqlParameter Param = new SqlParameter("@st_id", SqlDbType.Int);
            Param.Value = commendKey;
            int effectRow = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql, Param);
            if (effectRow > 0)
                return true;
            return false;
        }
        public bool IsExist(string st_name)
        {
            string sql = "Select Count(*) From Subject where st_name=@st_name";
            SqlParameter Param = new SqlParameter("@st_name", SqlDbType.VarChar);
            Param.Value = st_name;
            // COUNT(*) always produces one row, so the conversion is safe from nulls, and a count
            // above 0 means the name exists.
            int rowCount = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, Param));
            if (rowCount > 0)
                return true;
            return false;
        }
        public bool IsExist(string name, string EditID)
        {
            // The record being edited is excluded, so keeping its own name does not count as a
            // clash, while taking another row's name gives a count of 1 and returns true.
            string sql = "Select Count(*) From Subject where st_name=@st_name AND st_id<>@st_id";
            SqlParameter ParamName = new SqlParameter("@st_name", SqlDbType.VarChar);
            ParamName.Value = name;
            SqlParameter ParamID = new SqlParameter("@st_id", SqlDbType.Int);
            ParamID.Value = EditID;
            int rowCount = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, ParamName, ParamID));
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
            // Every subject, shown or hidden, ordered only by st_sort.
            string sql = "Select st_id,st_name  From Subject  Order by st_sort  ";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql);
        }
        public DataTable EntryFill()
        {
            // Restricted to subjects with st_show = 1.
            string sql = "Select st_id,st_name  From Subject where st_show=1 Order by st_sort  ";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql);
        }
        public bool ExistJoin(string deleteList)
        {
            SqlParameter[] idParams;
            // Splits the id string into Int parameters and @inN placeholders, ignoring blank or
            // non-integer entries.
            string idList = SqlInList.Build(deleteList, SqlDbType.Int, out idParams);
            // No valid ids means nothing can be referenced, so false is returned without a query.
            if (idParams.Length == 0)
            {
                return false;
            }
            // Yields a row containing 1 only when some TeacherPerformance row has tp_stid equal to
            // one of the ids; the ids are bound as parameters, not formatted into the text.
            string sql = string.Format(@"select 1 where 
            exists(Select * From TeacherPerformance as tp inner join Subject as st on tp.tp_stid = st.st_id where st_id in({0}) )"
            , idList);
            object result = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, idParams);
            // A null result means no row came back, so the subjects are unused.
            if (result == null)
            {
                return false;
            }
            return true;
        }
        #endregion 实现父类的抽象方法
    }
}
