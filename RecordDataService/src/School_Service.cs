/*
 * Reads and writes School rows: a school with a classify id (sl_scid) pointing into
 * School_Classify, a name, a sort number and a show flag. Writes, the show toggle and the name
 * checks run their own parameterised statements through SQLServerHepler. Edit lookups and paging
 * go through the inherited SelectItem and PageInfo, and this class's overrides name the table, key
 * and source for them. The paging column lists and SelectNameAndClassify read through a join with
 * School_Classify, so the category name sc_name comes back with each school. ExistJoin checks
 * three tables for references, and getSchoolID runs inside a transaction the caller owns.
 */
using DataAccessHelper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace RecordDataService
{
    public class School_Service : SQLDataHandler
    {
        /// <summary>
        ///  插入学校记录
        /// </summary>
        public bool Insert(object sl_scid, object sl_name, object sl_sort, object sl_show)
        {
            // The name is not checked here; IsExist answers that separately.
            string commandText = " INSERT INTO [School] ([sl_scid], [sl_name], [sl_sort], [sl_show]) VALUES (@sl_scid, @sl_name, @sl_sort, @sl_show)";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_scid",SqlDbType.Int),
                                           new SqlParameter("@sl_name",SqlDbType.VarChar),  
                                           new SqlParameter("@sl_sort",SqlDbType.Int),  
                                           new SqlParameter("@sl_show",SqlDbType.Bit) 
                                              };
            Paramters[0].Value = sl_scid;
            Paramters[1].Value = sl_name;
            Paramters[2].Value = sl_sort;
            Paramters[3].Value = sl_show;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            return result > 0;
        }
        /// <summary>
        ///  修改学校记录
        /// </summary>
        public bool Update(object sl_scid, object sl_name, object sl_sort, object sl_id)
        {
            // Changes classify, name and sort. sl_show is left alone and changes only through
            // ToggleShow. Returns false when no row has this sl_id.
            string commandText = " UPDATE [School] SET [sl_scid] = @sl_scid, [sl_name] = @sl_name, [sl_sort] = @sl_sort WHERE [sl_id] = @sl_id";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_scid",SqlDbType.Int),
                                           new SqlParameter("@sl_name",SqlDbType.VarChar),  
                                           new SqlParameter("@sl_sort",SqlDbType.Int),
                                           new SqlParameter("@sl_id",SqlDbType.Int)
                                              };
            Paramters[0].Value = sl_scid;
            Paramters[1].Value = sl_name;
            Paramters[2].Value = sl_sort;
            Paramters[3].Value = sl_id;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            return result > 0;
        }
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            // Inner join, so a school whose sl_scid matches no School_Classify row drops out of
            // anything read from this source. DataTableName below names School alone, apart from
            // this joined source.
            return "School as sl inner join School_Classify as sc on sl.sl_scid = sc.sc_id ";
        }

        protected override string DataKey()
        {
            return "sl_id";
        }

        protected override string DataTableName()
        {
            return "School";
        }

        protected override string EditColumns()
        {
            // The fields Update writes, which SelectEditItem returns for editing.
            return " [sl_scid],[sl_name], [sl_sort]";
        }
        /// <summary>
        ///  按修改ID查找属性
        /// </summary>
        public DataRow SelectEditItem(string editID)
        {
            return SelectItem(editID, EditColumns());
        }
        protected override System.Data.SqlDbType KeyType()
        {
            return SqlDbType.Int;
        }
        /// <summary>
        ///  学校代码分页
        /// </summary>
        public DataTable Paging(int pagesize, int pageindex, out int count)
        {
            // Size comes first in the signature, but PageInfo receives the index first. The second
            // ordering string reverses the first. sc_name is available only because of the
            // School_Classify join in DataFrom.
            DataTable dt = PageInfo(pageindex, pagesize,
                "[sl_id],[sc_name],[sl_name], [sl_sort], [sl_show]",
                "sl_sort,sl_id",
                "sl_sort desc,sl_id desc",
                out count);
            if (dt.Rows.Count > 0)
            {
                // Orders only the DefaultView; dt.Rows stay in query order.
                dt.DefaultView.Sort = "sl_sort,sl_id";
            }
            return dt;
        }
        /// <summary>
        ///  按学校名称搜索信息
        /// </summary>
        public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
        {
            SqlParameter[] Paramters = { 
                                           new SqlParameter("@name",SqlDbType.VarChar) 
                                       };
            // Contains match on the school name: "North" becomes %North% and matches "North Hill
            // School". A null name gives %%, which matches every non-null name.
            Paramters[0].Value = string.Format("%{0}%", name);

            DataTable dt = this.PageInfo(pageindex, pagesize,
                "[sl_id],[sc_name],[sl_name], [sl_sort], [sl_show]",
                "sl_sort,sl_id",
                "sl_sort desc,sl_id desc",
                "sl_name like @name", Paramters,
                out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "sl_sort,sl_id";
            }
            return dt;
        }
        /// <summary>
        ///  切换显示状态
        /// </summary>
        public bool ToggleShow(string commendKey)
        {
            // Flips sl_show with bitwise NOT on the bit in one statement. The subquery reads the
            // current value of the same row.
            string commandText = "Update School set  sl_show=~(Select sl_show From School where sl_id=@sl_id) where sl_id=@sl_id";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_id",SqlDbType.Int)                                        
                                              };
            // The string key is sent as an Int parameter, so a non-numeric value fails when the
            // command runs.
            Paramters[0].Value = commendKey;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        ///  是存在插入的学校名称
        /// </summary>
        public bool IsExist(string sl_name)
        {
            // Counts schools with exactly this name, hidden ones included. Any positive count
            // returns true.
            string commandText = "Select Count(*) From School where sl_name=@sl_name";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_name",SqlDbType.VarChar)                                        
                                              };
            Paramters[0].Value = sl_name;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters));
            if (result > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        ///  是存在修改的学校名称
        /// </summary>
        public bool IsExist(string name, string EditID)
        {
            // Excludes the school being edited, so keeping its own name is not a clash. Example:
            // schools 4 and 9 are both named X, and IsExist("X", "4") counts row 9 and returns
            // true. If only school 4 is named X, the result is false.
            string commandText = "Select Count(*) From School where sl_name=@sl_name AND sl_id<>@sl_id";
            SqlParameter[] Paramters = { 
                                           new SqlParameter("@sl_name",SqlDbType.VarChar),
                                           new SqlParameter("@sl_id",SqlDbType.Int) 
                                       };
            Paramters[0].Value = name;
            Paramters[1].Value = EditID;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters));
            if (result > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        ///  获得学校备注
        /// </summary>
        public DataTable getSchoolNote()
        {

            // Every school with its show flag, in sort order. Unlike Fill, this result keeps
            // sl_show, so hidden schools can be told apart.
            string commandText = "Select [sl_id],[sl_name],[sl_show] From  [School]  Order by  sl_sort";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commandText);
        }
        /// <summary>
        ///  查询页面绑定
        /// </summary>
        public DataTable Fill()
        {
            // All schools in sort order, hidden ones included.
            string commandText = "Select [sl_id],[sl_name] From  [School]  Order by  sl_sort ";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commandText);
        }
        /// <summary>
        ///  输入界面绑定
        /// </summary>
        public DataTable EntryFill()
        {
            // Only schools with sl_show = 1, in sort order.
            string commandText = "Select [sl_id],[sl_name] From  [School] where sl_Show=1  Order by  sl_sort ";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commandText);
        }
        /// <summary>
        ///  按学校ID查学校名称
        /// </summary>
        public string SelectName(string slid)
        {
            string commandText = "Select sl_name From [School] where [sl_id]=@sl_id";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_id",SqlDbType.Int) 
                                              };
            Paramters[0].Value = slid;

            object result = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            // An unmatched id gives a null scalar, which is returned as null; getSchoolID returns
            // string.Empty in the same case.
            if (result == null) { return null; }

            return result.ToString();
        }

        /// <summary>
        /// 按学校ID查询学校名称及类别
        /// </summary>
        public DataRow SelectNameAndClassify(string schoolid)
        {
            // Reads through the DataFrom join so sc_name is available. A school whose sl_scid has
            // no School_Classify match finds no row here.
            string commandText = string.Format("Select [sl_name],[sl_scid],[sc_name] From {0} where [sl_id]=@sl_id", DataFrom());
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_id",SqlDbType.Int) 
                                              };
            Paramters[0].Value = schoolid;
            return SQLServerHepler.DataRow(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
        }
        /// <summary>
        ///  判断学校是否包含相关联的行
        /// </summary>
        public bool ExistJoin(string deleteList)
        {
            SqlParameter[] Paramters;
            // Builds @sl_id0,@sl_id1,… with Int parameters, or NULL for an empty list.
            string idList = SqlInList.Build(deleteList, "sl_id", SqlDbType.Int, out Paramters);
            // Each of the three subqueries repeats the same placeholder list, so one parameter
            // array serves all of them. The row holding 1 appears when any TeacherPerformance,
            // TeacherBasic or School_User row points at a listed school.
            string commandText = string.Format(@"SELECT 1 WHERE 
            exists(Select * From TeacherPerformance as tp inner join School as sl on tp.tp_slid = sl.sl_id where sl_id in({0}))
            or
            exists(Select * From TeacherBasic as tb inner join School as sl on tb.tb_school = sl.sl_id where sl_id in({0}))
            or
            exists(Select * From School_User as su inner join School as sl on su.ur_school = sl.sl_id where sl_id in({0}))", idList);

            object result = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            // No row back means none of the three tables refers to the listed schools.
            if (result == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        ///  判断学校是否被禁用
        /// </summary>
        public bool isCancel(object schoolid)
        {
            string commandText = "Select sl_show From  [School] where sl_id=@sl_id";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_id",SqlDbType.Int) 
                                              };
            Paramters[0].Value = schoolid;
            // The result is true when sl_show is false. If the scalar comes back null,
            // Convert.ToBoolean gives false, so that case also reports true.
            bool IsShow = Convert.ToBoolean(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters));
            return !IsShow;
        }
        /// <summary>
        ///  按学校名称查学校ID 与事物连接
        /// </summary>
        public string getSchoolID(object schoolName, SqlTransaction tran)
        {
            // Runs on the caller's transaction, so it reads within it, including rows that
            // transaction has written but not yet committed. The caller keeps ownership of tran
            // and its connection.
            string commandText = "Select sl_id From [School] where sl_name=@sl_name";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sl_name",SqlDbType.VarChar) 
                                              };
            Paramters[0].Value = schoolName;
            // When several schools share the name, only the first row's sl_id is used. With no
            // ORDER BY, which row comes first is not fixed.
            object result=SQLServerHepler.ExecuteScalar(tran, CommandType.Text, commandText, Paramters);
            if (result == null) { return string.Empty; }
            return result.ToString();
        }
    }
}
