/*
 * Reads and writes the Title table (id, name, sort order and show flag) for list, edit and
 * dropdown screens, and resolves a title name to its id inside a caller's transaction. The
 * overridden hooks give the SQLDataHandler base class the table, key column, key type, edit
 * columns and connection string behind its PageInfo and SelectItem calls. The other methods run
 * parameterized SQL through SQLServerHepler, each getting the connection string from Config anew
 * and so decrypting the password each time. ExistJoin checks TeacherBasic for references before a
 * delete, with BuildIdList turning the comma-separated ids into Int parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
namespace RecordDataService
{
///<summary>
/// 职称  数据服务类
///</summary>
public class Title_Service : DataAccessHelper.SQLDataHandler
{
    /// <summary>
    /// True only when the INSERT reports an affected row. te_show is a Bit parameter, so the value
    /// given must convert to a boolean at execution.
    /// </summary>
    public bool Insert(object te_name, object te_sort, object te_show)
    {
        string commendText = @" INSERT INTO [Title] ([te_name], [te_sort], [te_show]) VALUES (@te_name, @te_sort, @te_show)";


        SqlParameter param_te_name = new SqlParameter("@te_name", SqlDbType.VarChar);
        param_te_name.Value = te_name;
        SqlParameter param_te_sort = new SqlParameter("@te_sort", SqlDbType.Int);
        param_te_sort.Value = te_sort;
        SqlParameter param_te_show = new SqlParameter("@te_show", SqlDbType.Bit);
        param_te_show.Value = te_show;
        int count = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_te_name, param_te_sort, param_te_show);
        if (count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Leaves te_show alone, since ToggleShow handles it. A te_id that matches nothing updates no
    /// row and returns false.
    /// </summary>
    public bool Update(object te_name, object te_sort, object te_id)
    {
        string commendText = @" UPDATE [Title] SET [te_name] = @te_name, [te_sort] = @te_sort WHERE [te_id] = @te_id";

        SqlParameter param_te_name = new SqlParameter("@te_name", SqlDbType.VarChar);
        param_te_name.Value = te_name;
        SqlParameter param_te_sort = new SqlParameter("@te_sort", SqlDbType.Int);
        param_te_sort.Value = te_sort;
        SqlParameter param_te_id = new SqlParameter("@te_id", SqlDbType.Int);
        param_te_id.Value = te_id;
        int count = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_te_name, param_te_sort, param_te_id);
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
        return "Title";
    }
    /// <summary>
    /// 指定 键名字
    /// </summary>
    protected override string DataKey()
    {
        return "te_id";
    }
    /// <summary>
    /// 本页面数据表别名
    /// </summary>
    protected override string DataTableName()
    {
        return "Title";
    }
    /// <summary>
    /// The same two fields Update writes, read back for the edit form through SelectEditItem.
    /// </summary>
    protected override string EditColumns()
    {
        return " [te_name], [te_sort]";
    }
    /// <summary>
    /// The text id goes to the base SelectItem, which uses the te_id key and Int key type declared
    /// in this class.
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

        // The base takes page index first and page size second, the reverse of this method's
        // signature. It is given ascending and descending orderings on te_sort then te_id, and it
        // fills count.
        DataTable dt = base.PageInfo(pageindex, pagesize, "[te_id],[te_name], [te_sort], [te_show]", "te_sort,te_id", "te_sort desc,te_id desc", out count);

        if (dt.Rows.Count > 0)
        {
            // Sorting the DefaultView affects only consumers of the view, which see te_sort then
            // te_id ascending, while dt.Rows keeps the query order.
            dt.DefaultView.Sort = "te_sort,te_id";
        }
        return dt;
    }
    public DataTable QueryPaging(object name, int pagesize, int pageindex, out int count)
    {
        SqlParameter[] parameters = new SqlParameter[] { new SqlParameter("@name", SqlDbType.VarChar) };
        // Makes a contains-search, e.g. Professor becomes %Professor%. A null name becomes %% and
        // matches every non-null te_name, and % or _ in the input still work as wildcards.
        parameters[0].Value = string.Format("%{0}%", name);
        DataTable dt = base.PageInfo(pageindex, pagesize, "[te_id],[te_name], [te_sort], [te_show]", "te_sort,te_id", "te_sort desc,te_id desc", "te_name like @name", parameters, out count);

        if (dt.Rows.Count > 0)
        {
            dt.DefaultView.Sort = "te_sort,te_id";
        }
        return dt;
    }
    #region Toggle
    /// <summary>
    /// 是否显示
    /// </summary>
    public bool ToggleShow(string commendKey)
    {

        // Inverts the bit with ~ in one statement, 0 to 1 and 1 to 0. A NULL te_show remains NULL,
        // yet the row still counts as updated.
        string commendText = "Update Title set  te_show=~(Select te_show From Title where te_id=@te_id) where te_id=@te_id";
        SqlParameter param_te_id = new SqlParameter("@te_id", SqlDbType.Int);
        // The text key becomes Int only when the command runs, so a non-numeric key fails during
        // execution.
        param_te_id.Value = commendKey;
        int row = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, commendText, param_te_id);
        if (row > 0) { return true; }
        return false;
    }
    #endregion
    #region 判断是否已经存在
    /// <summary>
    /// 判断是否已经存在
    /// </summary>
    /// <param name="te_name">职称名</param>
    public bool IsExist(string te_name)
    {
        string commendText = "Select Count(*) From Title where te_name=@te_name";
        SqlParameter param_te_name = new SqlParameter("@te_name", SqlDbType.VarChar);
        param_te_name.Value = te_name;
        // Equality here ignores trailing spaces and uses the column collation for case, so such
        // variants count as existing.
        int count = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, param_te_name));
        if (count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断是否已存在
    /// </summary>
    /// <param name="name">职称名</param>
    /// <param name="EditID">职称id</param>
    public bool IsExist(string name, string EditID)
    {
        // Excludes the title being edited, so keeping its current name is not flagged as a
        // duplicate.
        string commendText = "Select Count(*) From Title where te_name=@te_name AND te_id<>@te_id";
        SqlParameter param_te_name = new SqlParameter("@te_name", SqlDbType.VarChar);
        param_te_name.Value = name;
        SqlParameter param_te_id = new SqlParameter("@te_id", SqlDbType.Int);
        param_te_id.Value = EditID;
        int count = Convert.ToInt32(DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, param_te_name, param_te_id));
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
        // Returns all titles, hidden ones too. EntryFill restricts the list to te_show = 1, both
        // ordered by te_sort.
        string commendText = "Select  [te_id],[te_name] From Title  Order by te_sort";
        return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commendText);
    }
    public DataTable EntryFill()
    {
        string commendText = "Select  [te_id],[te_name] From Title where te_show=1 Order by te_sort";
        return DataAccessHelper.SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, commendText);
    }
    #endregion

    #region ExistJoin
    /// <summary>
    /// 判断选择要删除的数据，看看数据库中职称是否外键约束
    /// </summary>
    /// <param name="deleteList">选中的Id集合</param>
    public bool ExistJoin(string deleteList)
    {
        List<SqlParameter> parameters = new List<SqlParameter>();
        // Example: "2,abc,'5'" yields "@id0,@id1" with values 2 and 5, and the text abc is
        // skipped. No valid id yields NULL, and IN (NULL) matches nothing.
        string idList = BuildIdList(deleteList, parameters);
        string commendText = string.Format(
@"Select 1 Where 
            exists(Select * From TeacherBasic as tb inner join Title as title on tb.tb_title = title.te_id where te_id in({0}))", idList);

        object count = DataAccessHelper.SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, commendText, parameters.ToArray());
        // If no TeacherBasic row references the ids, the query returns no row, and a null scalar
        // is read as "not in use".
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
    #region getTitleID
    /// <summary>
    /// 获取职称id
    /// </summary>
    /// <param name="title">职称名</param>
    /// <param name="tran">事务</param>
    public object getTitleID(string title, SqlTransaction tran)
    {

        string commendText = "Select te_id From Title where te_name=@te_name";
        SqlParameter param_te_name = new SqlParameter("@te_name", SqlDbType.VarChar);
        param_te_name.Value = title;
        return DataAccessHelper.SQLServerHepler.ExecuteScalar(tran, CommandType.Text, commendText, param_te_name);
    }
    #endregion
}
}
