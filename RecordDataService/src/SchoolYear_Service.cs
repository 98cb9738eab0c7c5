/*
 * Reads and writes School_Year rows (school years with a name, a sort number and a show flag)
 * through parameterised SQL sent by SQLServerHepler on the configured connection string. Inserts,
 * updates, the show toggle and the name checks build their own statements. Edit lookups and paging
 * go through SelectItem and PageInfo, inherited from SQLDataHandler, and this class's overrides
 * name the table, key column and key type for them. Insert and Update do not check names
 * themselves: the two IsExist overloads answer that separately. ExistJoin reports whether
 * TeacherPerformance rows still refer to given years.
 */
using DataAccessHelper;
using System;
using System.Data;
using System.Data.SqlClient;

namespace RecordDataService
{
    public class SchoolYear_Service : SQLDataHandler
    {
        /// <summary>
        ///  插入学年记录
        /// </summary>
        public bool Insert(object sy_name, object sy_sort, object sy_show)
        {
            // The show flag is stored as given. Update never writes sy_show, so after insertion it
            // changes only through ToggleShow.
            string commandText = " INSERT INTO [School_Year] ([sy_name], [sy_sort], [sy_show]) VALUES (@sy_name, @sy_sort, @sy_show)";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sy_name",SqlDbType.VarChar),
                                           new SqlParameter("@sy_sort",SqlDbType.Int),
                                           new SqlParameter("@sy_show",SqlDbType.Bit) 
                                              };
            Paramters[0].Value = sy_name;
            Paramters[1].Value = sy_sort;
            Paramters[2].Value = sy_show;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            // True when at least one row was written; a failure inside the helper is not caught
            // here.
            return result > 0;
        }
        /// <summary>
        ///  修改学年记录
        /// </summary>
        public bool Update(object sy_name, object sy_sort, object sy_id)
        {
            // Only name and sort change, and sy_show keeps its value. An sy_id that matches no row
            // updates nothing, and the method then returns false.
            string commandText = " UPDATE [School_Year] SET [sy_name] = @sy_name, [sy_sort] = @sy_sort WHERE [sy_id] = @sy_id";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sy_name",SqlDbType.VarChar),
                                           new SqlParameter("@sy_sort",SqlDbType.Int),
                                           new SqlParameter("@sy_id",SqlDbType.Int) 
                                              };
            Paramters[0].Value = sy_name;
            Paramters[1].Value = sy_sort;
            Paramters[2].Value = sy_id;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            return result > 0;
        }
        /// <summary>
        ///  相关连接字符串
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            return "School_Year";
        }

        protected override string DataKey()
        {
            return "sy_id";
        }

        protected override string DataTableName()
        {
            return "School_Year";
        }

        protected override string EditColumns()
        {
            // These are the two columns Update writes, so SelectEditItem returns exactly the
            // fields an update can change.
            return " [sy_name], [sy_sort]";
        }
        /// <summary>
        ///  按修改ID查询属性
        /// </summary>
        public DataRow SelectEditItem(string editID)
        {
            // Fetches the row for editID, limited to the EditColumns list, through the inherited
            // SelectItem.
            return SelectItem(editID, EditColumns());
        }

        protected override System.Data.SqlDbType KeyType()
        {
            return SqlDbType.Int;
        }
        /// <summary>
        ///  学年代码分页
        /// </summary>
        public DataTable Paging(int pagesize, int pageindex, out int count)
        {
            // The public signature takes the page size first, but PageInfo receives the page index
            // first. The first ordering string runs ascending by sort then id, and the second is
            // its exact reverse. count comes back through PageInfo's out parameter.
            DataTable dt = PageInfo(pageindex, pagesize,
                "[sy_id],[sy_name], [sy_sort], [sy_show]",
                "sy_sort,sy_id",
                "sy_sort desc,sy_id desc",
                out count);
            if (dt.Rows.Count > 0)
            {
                // Setting DefaultView.Sort orders only what reads through DefaultView; dt.Rows
                // keeps the order the query returned. An empty table is returned with no sort set.
                dt.DefaultView.Sort = "sy_sort,sy_id";
            }
            return dt;
        }
        /// <summary>
        ///  学年信息搜索分页
        /// </summary>
        public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
        {
            SqlParameter[] Paramters = { 
                                           new SqlParameter("@name",SqlDbType.VarChar) 
                                       };
            // Wraps the search text in % signs for a contains match: "2023" becomes %2023%, which
            // matches "2023-2024". A null name formats to %%, which matches every non-null
            // sy_name. Any % or _ in the input also acts as a LIKE wildcard.
            Paramters[0].Value = string.Format("%{0}%", name);

            // Same columns and orderings as Paging, with the LIKE filter and its parameter added.
            DataTable dt = this.PageInfo(pageindex, pagesize,
                "[sy_id],[sy_name], [sy_sort], [sy_show]",
                "sy_sort,sy_id",
                "sy_sort desc,sy_id desc",
                "sy_name like @name", Paramters,
                out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "sy_sort,sy_id";
            }
            return dt;
        }
        /// <summary>
        ///  切换显示
        /// </summary>
        public bool ToggleShow(string commendKey)
        {
            // ~ on a bit column flips it, so 1 becomes 0 and 0 becomes 1 in one statement. The
            // subquery reads the current value of the same row, so no separate read is needed.
            string commandText = "Update School_Year set  sy_show=~(Select sy_show From School_Year where sy_id=@sy_id) where sy_id=@sy_id";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sy_id",SqlDbType.Int)                                        
                                              };
            // commendKey is a string sent as an Int parameter, so a non-numeric key raises an
            // error when the command runs.
            Paramters[0].Value = commendKey;
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            if (result > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        ///  是否存在插入学年
        /// </summary>
        public bool IsExist(string sy_name)
        {
            // Counts rows with exactly this name, hidden years included. Any count above zero
            // returns true.
            string commandText = "Select Count(*) From School_Year where sy_name=@sy_name";
            SqlParameter[] Paramters = {
                                           new SqlParameter("@sy_name",SqlDbType.VarChar)                                        
                                              };
            Paramters[0].Value = sy_name;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters));
            if (result > 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        ///  是否存在修改学年
        /// </summary>
        public bool IsExist(string name, string EditID)
        {
            // sy_id<>@sy_id leaves out the record being edited, so saving a year under its own
            // unchanged name is not reported as a clash. Example: years 1 and 2 are both named
            // 2023; IsExist("2023", "1") counts row 2 and returns true.
            string commandText = "Select Count(*) From School_Year where sy_name=@sy_name AND sy_id<>@sy_id";
            SqlParameter[] Paramters = { 
                                           new SqlParameter("@sy_name",SqlDbType.VarChar),
                                           new SqlParameter("@sy_id",SqlDbType.Int) 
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
        ///  绑定数据下拉框
        /// </summary>
        public DataTable Fill()
        {
            // All years in sort order, hidden ones included.
            string commandText = "Select [sy_id],[sy_name] From School_Year  Order by [sy_sort] ";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commandText);
        }
        /// <summary>
        ///  输入界面绑定
        /// </summary>
        public DataTable EntryFill()
        {
            // Only years with sy_show = 1, in sort order. Hidden years are missing here but still
            // listed by Fill.
            string commandText = "Select [sy_id],[sy_name] From School_Year Where [sy_show]=1 Order by [sy_sort] ";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commandText);
        }
        /// <summary>
        ///  判断学年是否包含相关联的行
        /// </summary>
        public bool ExistJoin(string deleteList)
        {
            SqlParameter[] Paramters;
            // Build turns the comma-separated id list into @sy_id0,@sy_id1,… placeholders with
            // matching Int parameters. For an empty list it returns NULL, and in(NULL) matches
            // nothing.
            string idList = SqlInList.Build(deleteList, "sy_id", SqlDbType.Int, out Paramters);
            // Yields one row holding 1 when any TeacherPerformance row refers to a listed id, and
            // no row otherwise.
            string commandText = string.Format(@"Select 1 WHERE 
            exists(Select * From TeacherPerformance as tp inner join School_Year as sy on tp.tp_syid = sy.sy_id where sy_id in({0}))", idList);

            object result = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commandText, Paramters);
            // A null scalar stands for the no-row case, meaning no listed year is referenced.
            if (result == null)
            {
                return false;
            }
            return true;
        }
    }
}
