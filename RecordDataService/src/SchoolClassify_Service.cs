/*
 * Reads and writes the School_Classify table (id, name, sort order and show flag) for list, edit
 * and dropdown screens. The overridden hooks tell the SQLDataHandler base class which table, key
 * column, key type, edit columns and connection string its PageInfo and SelectItem calls use.
 * Inserts, updates, toggles and lookups run their own parameterized SQL through SQLServerHepler,
 * and each call takes a new connection string from Config, decrypting the password again. Before a
 * delete, ExistJoin looks for references from TeacherPerformance and School, with BuildIdList
 * turning a comma-separated id list into Int parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

namespace RecordDataService
{
///<summary>
///学校分类  数据服务类
///</summary>
public class SchoolClassify_Service : DataAccessHelper.SQLDataHandler
{
      /// <summary>
      /// Returns true only when the INSERT affects at least one row. sc_show is sent as Bit, so the
      /// caller's value must convert to a boolean when the command runs.
      /// </summary>
      public bool Insert(object sc_name, object sc_sort, object sc_show){
		string commendText = @" INSERT INTO [School_Classify] ([sc_name], [sc_sort], [sc_show]) VALUES (@sc_name, @sc_sort, @sc_show)";

	 
		SqlParameter param_sc_name= new SqlParameter("@sc_name", SqlDbType.VarChar);
		param_sc_name.Value = sc_name;
		SqlParameter param_sc_sort= new SqlParameter("@sc_sort", SqlDbType.Int);
		param_sc_sort.Value = sc_sort;
		SqlParameter param_sc_show= new SqlParameter("@sc_show", SqlDbType.Bit);
		param_sc_show.Value = sc_show;
		int count=DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_sc_name,param_sc_sort,param_sc_show);
		    if (count > 0)
                    {
                        return true;
                    }
                    return false;
	}
      /// <summary>
      /// Writes name and sort only, because the show flag is changed by ToggleShow. An sc_id that
      /// matches nothing affects no rows and gives false.
      /// </summary>
      public bool Update(object sc_name, object sc_sort,object sc_id){
		string commendText = @" UPDATE [School_Classify] SET [sc_name] = @sc_name, [sc_sort] = @sc_sort WHERE [sc_id] = @sc_id";
	 
		SqlParameter param_sc_name= new SqlParameter("@sc_name", SqlDbType.VarChar);
		param_sc_name.Value = sc_name;
		SqlParameter param_sc_sort= new SqlParameter("@sc_sort", SqlDbType.Int);
		param_sc_sort.Value = sc_sort;
		SqlParameter param_sc_id= new SqlParameter("@sc_id", SqlDbType.Int);
		param_sc_id.Value = sc_id;
		int count=DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_sc_name,param_sc_sort,param_sc_id);
		  if (count > 0)
                    {
                        return true;
                    }
                    return false;
	}
     /// <summary>
    /// 数据库连接字符
    /// </summary>
    protected override string ConnectionString()
    {
        return Config.getConnectionString();
    }

    /// <summary>
    /// 指定 from 语句
    /// </summary>
    protected override string DataFrom()
    {
        return "School_Classify";
    }
    /// <summary>
    /// 指定 键名字
    /// </summary>
    protected override string DataKey()
    {
        return "sc_id";
    }
    /// <summary>
    /// 本页面数据表别名
    /// </summary>
    protected override string DataTableName()
    {
        return "School_Classify";
    }
    /// <summary>
    /// Matches the fields Update writes, so SelectEditItem loads exactly what the edit form can
    /// change.
    /// </summary>
    protected override string EditColumns()
    {
        return " [sc_name], [sc_sort]";
    }
    /// <summary>
    /// The id is passed on as text. The base SelectItem finds the row with the key column and Int
    /// key type declared here.
    /// </summary>
    public DataRow SelectEditItem(string editID)
    {
        return base.SelectItem(editID, this.EditColumns());
    }
    /// <summary>
    /// 键的字段类型
    /// </summary>
    protected override System.Data.SqlDbType KeyType()
    {
        return System.Data.SqlDbType.Int;
    }

    
    
    
        public DataTable Paging(int pagesize, int pageindex, out int count)
        {

            // Note the argument order: the base takes page index, then page size. It gets an
            // ascending and a descending ordering over sc_sort then sc_id, and fills count.
            DataTable dt = base.PageInfo(pageindex, pagesize, "[sc_id],[sc_name], [sc_sort], [sc_show]", "sc_sort,sc_id", "sc_sort desc,sc_id desc", out count);

            if (dt.Rows.Count > 0)
            {
                // Only the DefaultView is sorted, so bound controls show sc_sort then sc_id
                // ascending while dt.Rows stays in query order.
                dt.DefaultView.Sort = "sc_sort,sc_id";
            }
            return dt;
        }
        public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
        {
           SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@name", SqlDbType.VarChar) };
           // Example: name Primary becomes %Primary%, a contains-match. A null name becomes %% and
           // matches every non-null sc_name, and % or _ inside name still act as wildcards.
           parameters[0].Value = string.Format("%{0}%", name);
            DataTable dt = base.PageInfo(pageindex, pagesize, "[sc_id],[sc_name], [sc_sort], [sc_show]", "sc_sort,sc_id", "sc_sort desc,sc_id desc", "sc_name like @name", parameters, out count);

            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "sc_sort,sc_id";
            }
            return dt;
        }
        #region Toggle
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool ToggleShow(string commendKey)
        {
            
            // The ~ operator inverts the bit in a single statement, 1 to 0 and 0 to 1. A NULL
            // sc_show stays NULL, but the update still counts its row.
            string commendText = "Update School_Classify set  sc_show=~(Select sc_show From School_Classify where sc_id=@sc_id) where sc_id=@sc_id";
            SqlParameter param_sc_id = new SqlParameter("@sc_id", SqlDbType.Int);
            // The text key is converted to Int when the command executes, so a non-numeric key
            // throws at that point.
            param_sc_id.Value = commendKey;
            int row= DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_sc_id);
            if(row>0){return true;}
            return false;
        }
        #endregion
        #region 判断是否已经存在
        /// <summary>
        /// 判断是否已经存在
        /// </summary>
        /// <param name="sc_name">学校分类名</param>
        public bool IsExist(string sc_name)
        {
            string commendText = "Select Count(*) From School_Classify where sc_name=@sc_name";
            SqlParameter param_sc_name = new SqlParameter("@sc_name", SqlDbType.VarChar);
            param_sc_name.Value = sc_name;
            // SQL equality ignores trailing spaces and follows the column collation for case, so
            // names differing only in these ways count as existing.
            int count = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, param_sc_name));
            if (count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否已存在
        /// </summary>
        /// <param name="name">学校分类名</param>
        /// <param name="EditID">学校分类id</param>
        public bool IsExist(string name, string EditID)
        {
            // The sc_id<>@sc_id filter skips the record being edited, so keeping its own name is
            // not a duplicate.
            string commendText = "Select Count(*) From School_Classify where sc_name=@sc_name AND sc_id<>@sc_id";
            SqlParameter param_sc_name = new SqlParameter("@sc_name", SqlDbType.VarChar);
            param_sc_name.Value = name;
            SqlParameter param_sc_id = new SqlParameter("@sc_id", SqlDbType.Int);
            param_sc_id.Value = EditID;
            int count = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, param_sc_name,param_sc_id));
            if (count > 0)
            {
                return true;
            }
            return false;
        }
        #endregion
        #region 填充下拉框数据
        /// <summary>
        /// 填充下拉框数据
        /// </summary>
        public DataTable Fill()
        {
            // Includes hidden classifications. EntryFill keeps only those with sc_show set to 1,
            // both ordered by sc_sort.
            string commendText = "Select sc_id,sc_name From School_Classify Order by sc_sort  ";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commendText);
        }
        public DataTable EntryFill()
        {
            string commendText = "Select sc_id,sc_name From School_Classify where sc_show=1 Order by sc_sort  ";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commendText);
        }
        #endregion
        #region ExistJoin
        /// <summary>
        /// 判断选择要删除的数据，看看数据库中学校分类是否外键约束
        /// </summary>
        /// <param name="deleteList">选中的Id集合</param>
        public bool ExistJoin(string deleteList)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Example: "4, '9'" yields "@id0,@id1" holding 4 and 9. With no valid id it yields
            // NULL, and IN (NULL) matches nothing.
            string idList = BuildIdList(deleteList, parameters);
            // The same {0} list is used by both EXISTS clauses and shares one set of parameters,
            // so a classification counts as in use if a TeacherPerformance row or a School row
            // points to it.
            string commendText = string.Format(
@"select 1 where 
            exists(Select * From TeacherPerformance as tp inner join  School_Classify  as sc  on  tp.tp_scid = sc.sc_id where sc_id in({0}))
            or 
            exists(Select * From School as sl inner join School_Classify as sc on sl.sl_scid = sc.sc_id where sc_id in ({0}) )", idList);

            object count = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, parameters.ToArray());
            // When neither table refers to the ids the query returns no row, and a null scalar is
            // read as that case.
            if (count == null)
            {
                return false; 
            }
            return true; 
        }

        private static string BuildIdList(string deleteList, List<SqlParameter> parameters)
        {
            List<string> names = new List<string>();
            foreach (string item in (deleteList ?? string.Empty).Split(','))
            {
                int id;
                if (int.TryParse(item.Trim().Trim('\''), out id))
                {
                    string paramName = "@id" + names.Count;
                    SqlParameter param_id = new SqlParameter(paramName, SqlDbType.Int);
                    param_id.Value = id;
                    parameters.Add(param_id);
                    names.Add(paramName);
                }
            }
            return names.Count > 0 ? string.Join(",", names) : "NULL";
        }
        #endregion
}
}
