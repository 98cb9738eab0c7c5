/*
 * Reads and writes the Grade table (id, name, sort order and show flag) for list, edit and
 * dropdown screens. The overridden hooks give the SQLDataHandler base class the table, key column,
 * key type, edit columns and connection string used by its PageInfo and SelectItem calls. Inserts,
 * updates, toggles and lookups run their own parameterized SQL through SQLServerHepler, and each
 * call fetches the connection string from Config again, which decrypts the password every time.
 * Before a delete, ExistJoin checks TeacherPerformance for references, using BuildIdList to turn a
 * comma-separated id list into Int parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace RecordDataService
{
///<summary>
///学历  数据服务类
///</summary>
public class Grade_Service : DataAccessHelper.SQLDataHandler
{
      /// <summary>
      /// Returns true only when the INSERT reports at least one affected row. ge_show goes in as a
      /// Bit parameter, so the caller's value must convert to a boolean when the command runs.
      /// </summary>
      public bool Insert(object ge_name, object ge_sort, object ge_show){
		string commendText = @" INSERT INTO [Grade] ([ge_name], [ge_sort], [ge_show]) VALUES (@ge_name, @ge_sort, @ge_show)";

	 
		SqlParameter param_ge_name= new SqlParameter("@ge_name", SqlDbType.VarChar);
		param_ge_name.Value = ge_name;
		SqlParameter param_ge_sort= new SqlParameter("@ge_sort", SqlDbType.Int);
		param_ge_sort.Value = ge_sort;
		SqlParameter param_ge_show= new SqlParameter("@ge_show", SqlDbType.Bit);
		param_ge_show.Value = ge_show;
		int count=DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_ge_name,param_ge_sort,param_ge_show);
		    if (count > 0)
                    {
                        return true;
                    }
                    return false;
	}
      /// <summary>
      /// Changes only name and sort, because ge_show is changed through ToggleShow. An unknown
      /// ge_id updates no row and gives false.
      /// </summary>
      public bool Update(object ge_name, object ge_sort,object ge_id){
		string commendText = @" UPDATE [Grade] SET [ge_name] = @ge_name, [ge_sort] = @ge_sort WHERE [ge_id] = @ge_id";
	 
		SqlParameter param_ge_name= new SqlParameter("@ge_name", SqlDbType.VarChar);
		param_ge_name.Value = ge_name;
		SqlParameter param_ge_sort= new SqlParameter("@ge_sort", SqlDbType.Int);
		param_ge_sort.Value = ge_sort;
		SqlParameter param_ge_id= new SqlParameter("@ge_id", SqlDbType.Int);
		param_ge_id.Value = ge_id;
		int count=DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_ge_name,param_ge_sort,param_ge_id);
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
        return "Grade";
    }
    /// <summary>
    /// 指定 键名字
    /// </summary>
    protected override string DataKey()
    {
        return "ge_id";
    }
    /// <summary>
    /// 本页面数据表别名
    /// </summary>
    protected override string DataTableName()
    {
        return "Grade";
    }
    /// <summary>
    /// These columns match the fields Update writes, so SelectEditItem reads back just what the
    /// edit form changes.
    /// </summary>
    protected override string EditColumns()
    {
        return " [ge_name], [ge_sort]";
    }
    /// <summary>
    /// editID stays text here. The base SelectItem looks it up using the key column and key type
    /// declared in this class.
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

            // The base call takes page index before page size, the reverse of this method's
            // parameters. It gets an ascending and a descending ordering over ge_sort then ge_id,
            // and count comes back through it.
            DataTable dt = base.PageInfo(pageindex, pagesize, "[ge_id],[ge_name], [ge_sort], [ge_show]", "ge_sort,ge_id", "ge_sort desc,ge_id desc", out count);

            if (dt.Rows.Count > 0)
            {
                // Sorts only the DefaultView, so bindings through the view list rows by ge_sort
                // then ge_id ascending, while dt.Rows keeps the order the query returned.
                dt.DefaultView.Sort = "ge_sort,ge_id";
            }
            return dt;
        }
        public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
        {
           SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@name", SqlDbType.VarChar) };
           // Wraps the search text for a contains-match, e.g. Master becomes %Master%. A null name
           // gives %%, which matches every non-null ge_name, and % or _ typed by the user still
           // act as wildcards.
           parameters[0].Value = string.Format("%{0}%", name);
            DataTable dt = base.PageInfo(pageindex, pagesize, "[ge_id],[ge_name], [ge_sort], [ge_show]", "ge_sort,ge_id", "ge_sort desc,ge_id desc", "ge_name like @name", parameters, out count);

            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "ge_sort,ge_id";
            }
            return dt;
        }
        #region Toggle
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool ToggleShow(string commendKey)
        {
            
            // Flips the flag in one statement, since ~ on a bit turns 1 into 0 and 0 into 1. A
            // NULL ge_show stays NULL, yet the row still counts as updated.
            string commendText = "Update Grade set  ge_show=~(Select ge_show From Grade where ge_id=@ge_id) where ge_id=@ge_id";
            SqlParameter param_ge_id = new SqlParameter("@ge_id", SqlDbType.Int);
            // The text key is converted to Int only when the command runs, so a non-numeric key
            // fails there.
            param_ge_id.Value = commendKey;
            int row= DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_ge_id);
            if(row>0){return true;}
            return false;
        }
        #endregion
        #region 判断是否已经存在
        /// <summary>
        /// 判断是否已经存在
        /// </summary>
        /// <param name="ge_name">学历名</param>
        public bool IsExist(string ge_name)
        {
            string commendText = "Select Count(*) From Grade where ge_name=@ge_name";
            SqlParameter param_ge_name = new SqlParameter("@ge_name", SqlDbType.VarChar);
            param_ge_name.Value = ge_name;
            // Uses SQL equality, which ignores trailing spaces and follows the column collation
            // for case, so near-identical names can count as existing.
            int count = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, param_ge_name));
            if (count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 判断是否已存在
        /// </summary>
        /// <param name="name">学历名</param>
        /// <param name="EditID">学历id</param>
        public bool IsExist(string name, string EditID)
        {
            // Leaves out the row being edited, so saving a record under its own unchanged name is
            // not reported as a duplicate.
            string commendText = "Select Count(*) From Grade where ge_name=@ge_name AND ge_id<>@ge_id";
            SqlParameter param_ge_name = new SqlParameter("@ge_name", SqlDbType.VarChar);
            param_ge_name.Value = name;
            SqlParameter param_ge_id = new SqlParameter("@ge_id", SqlDbType.Int);
            param_ge_id.Value = EditID;
            int count = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, param_ge_name,param_ge_id));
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
            // Lists every grade, hidden ones included. EntryFill below keeps only rows whose
            // ge_show is 1.
            string commendText = "Select ge_id , ge_name From Grade  Order by ge_sort ";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commendText);
        }
        public DataTable EntryFill()
        {
            string commendText = "Select ge_id , ge_name From Grade where ge_show=1 Order by ge_sort ";
            return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commendText);
        }
        #endregion
        #region ExistJoin
        /// <summary>
        /// 判断选择要删除的数据，看看数据库中学历是否外键约束
        /// </summary>
        /// <param name="deleteList">选中的Id集合</param>
        public bool ExistJoin(string deleteList)
        {
            List<SqlParameter> parameters = new List<SqlParameter>();
            // Example: "3,'7',x" yields "@id0,@id1" with values 3 and 7. An input with no valid id
            // yields NULL, and IN (NULL) matches nothing, so the result is false.
            string idList = BuildIdList(deleteList, parameters);
            string commendText = string.Format(
@"select 1 where 
exists(Select * From TeacherPerformance as tp inner join Grade as ge on tp.tp_geid = ge.ge_id where ge_id in({0}))", idList);

            object count = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, parameters.ToArray());
            // With no reference the query returns no row, and a null scalar is taken to mean that,
            // so the ids are free to delete.
            if (count == null)
            {
                return false; 
            }
            return true; 
        }

        /// <summary>
        /// Trims spaces and single quotes before parsing, so quoted ids pass, and skips anything
        /// that isn't an Int32 without error. Names are numbered by accepted items only, so they
        /// stay consecutive and match the parameters list one to one.
        /// </summary>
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
