/*
 * Reads and writes the Exam_Type table through SQL Server for an exam-type list that can be added
 * to, renamed, reordered, shown or hidden, and paged. Insert, Update, ToggleShow and the IsExist
 * checks run their own parameterized SQL through SQLServerHepler against Config's connection
 * string. The overrides in the factory region give the base SQLDataHandler the table, key and edit
 * columns, which it uses for SelectItem and PageInfo. ExistJoin checks TeacherPerformance for rows
 * that still point at given exam types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DataAccessHelper;

namespace RecordDataService
{
    /// <summary>
    /// Each method opens its connection from Config.getConnectionString() per call, so the class
    /// keeps no state between calls.
    /// </summary>
    public class ExamType_Service : SQLDataHandler
    {


        /// <summary>
        /// 添加
        /// </summary>
        public bool Insert(object et_name, object et_sort, object et_show)
        {
            // The caller supplies et_show here; after insertion it changes only through
            // ToggleShow.
            string strSQL = " INSERT INTO [Exam_Type] ([et_name], [et_sort], [et_show]) VALUES (@et_name, @et_sort, @et_show)";


            SqlParameter param_et_name = new SqlParameter("@et_name", SqlDbType.VarChar);
            param_et_name.Value = et_name;
            SqlParameter param_et_sort = new SqlParameter("@et_sort", SqlDbType.Int);
            param_et_sort.Value = et_sort;
            SqlParameter param_et_show = new SqlParameter("@et_show", SqlDbType.Bit);
            param_et_show.Value = et_show;

            // Success means the helper reported at least one affected row; a single-row insert
            // gives 1 and so true.
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strSQL, param_et_name, param_et_sort, param_et_show);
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
        public bool Update(object et_name, object et_sort, object et_id)
        {
            // Only name and sort order are written; et_show is left as it is. An et_id that
            // matches no row affects nothing and gives false.
            string strSQL = " UPDATE [Exam_Type] SET [et_name] = @et_name, [et_sort] = @et_sort WHERE [et_id] = @et_id";


            SqlParameter param_et_name = new SqlParameter("@et_name", SqlDbType.VarChar);
            param_et_name.Value = et_name;
            SqlParameter param_et_sort = new SqlParameter("@et_sort", SqlDbType.Int);
            param_et_sort.Value = et_sort;
            SqlParameter param_et_id = new SqlParameter("@et_id", SqlDbType.Int);
            param_et_id.Value = et_id;

            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strSQL, param_et_name, param_et_sort, param_et_id);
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
        /// These overrides tell SQLDataHandler which table, key column, key SQL type and edit
        /// columns to use in its shared queries.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            return "Exam_Type";
        }

        protected override string DataKey()
        {
            return "et_id";
        }

        protected override string DataTableName()
        {
            return "Exam_Type";
        }

        protected override string EditColumns()
        {
            return " [et_name], [et_sort]";
        }

        /// <summary>
        /// Passes the key and the edit columns to the base SelectItem, so the row carries et_name
        /// and et_sort for the edit form.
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
            // Passes the column list, the key columns and a descending sort order to the base
            // PageInfo, which fills count.
            DataTable adt = this.PageInfo(pageindex, pagesize, "[et_id],[et_name], [et_sort], [et_show]", "et_sort,et_id", "et_sort desc,et_id desc", out   count);

            if (adt.Rows.Count > 0)
            {
                // The DataView shows the page ascending by et_sort, then et_id, whatever order the
                // rows came back in; an empty page is left unsorted.
                adt.DefaultView.Sort = "et_sort,et_id";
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
            // The name is wrapped in % for a substring match: "mid" becomes "%mid%". A null name
            // gives "%%", which matches every non-null name, and % or _ typed by the user act as
            // wildcards.
            SqlParameter[] paras = new SqlParameter[]
            {
                new SqlParameter("@name",SqlDbType.VarChar){ Value=string.Format("%{0}%",name)}
            };

            // Same paging as Paging, with the et_name LIKE filter and its parameter added.
            DataTable adt = PageInfo(pageindex, pagesize, "[et_id],[et_name], [et_sort], [et_show]", "et_sort,et_id", "et_sort desc,et_id desc", "et_name like @name", paras, out count);
            if (adt.Rows.Count > 0)
            {
                adt.DefaultView.Sort = "et_sort,et_id";
            }
            return adt;
        }



        /// <summary>
        /// 切换选项
        /// </summary>
        public bool ToggleShow(string commendKey)
        {
            // The subquery reads the current bit and ~ flips it, so 1 becomes 0 and 0 becomes 1; a
            // NULL stays NULL. An id with no row updates nothing and gives false.
            string strSQL = "Update Exam_Type set  et_show=~(Select et_show From Exam_Type where et_id=@et_id) where et_id=@et_id";
            SqlParameter param_et_id = new SqlParameter("@et_id", SqlDbType.Int);
            param_et_id.Value = commendKey;
            // commendKey is a string but the parameter is Int, so it must hold a number for the
            // command to run.
            int result = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, strSQL, param_et_id);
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
        public bool IsExist(string et_name)
        {
            // Counts rows that already carry this name before an insert; any count above zero
            // means the name is taken.
            string strSQL = "Select Count(*) From Exam_Type where et_name=@et_name";
            SqlParameter param_et_name = new SqlParameter("@et_name", SqlDbType.VarChar);
            param_et_name.Value = et_name;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strSQL, param_et_name));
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
            // Leaves out the row being edited, so keeping a row's own name is no duplicate: row 5
            // named "Final", checked with "Final" and "5", counts 0 and gives false.
            string strSQL = "Select Count(*) From Exam_Type where et_name=@et_name AND et_id<>@et_id";
            SqlParameter param_name = new SqlParameter("@et_name", SqlDbType.VarChar);
            param_name.Value = name;

            SqlParameter param_et_id = new SqlParameter("@et_id", SqlDbType.Int);
            param_et_id.Value = EditID;
            int result = Convert.ToInt32(SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strSQL, param_name, param_et_id));
            if (result > 0)
            {
                return true;
            }
            else
                return false;
        }
        #endregion

        /// <summary>
        /// Lists every exam type by et_sort, hidden ones included; EntryFill below keeps only those
        /// with et_show = 1.
        /// </summary>
        public DataTable Fill()
        {
            string strSQL = "Select et_id,et_name From Exam_Type Order by et_sort";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, strSQL);
        }


        public DataTable EntryFill()
        {
            string strSQL = "Select et_id,et_name From Exam_Type where et_show=1 Order by et_sort";
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, strSQL);
        }


        public bool ExistJoin(string deleteList)
        {
            // Empty pieces are dropped, so "3,,7," gives two ids, and null or empty input returns
            // false with no query.
            string[] ids = (deleteList ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ids.Length == 0)
            {
                return false;
            }
            List<string> names = new List<string>();
            List<SqlParameter> paras = new List<SqlParameter>();
            for (int i = 0; i < ids.Length; i++)
            {
                string paramName = "@id" + i;
                names.Add(paramName);
                // Spaces and single quotes are stripped, so "'7'" is sent as 7. Each id gets its
                // own parameter, keeping list values out of the SQL text.
                paras.Add(new SqlParameter(paramName, SqlDbType.Int) { Value = ids[i].Trim().Trim('\'') });
            }
            // For "3,7" this becomes IN(@id0,@id1). SELECT 1 WHERE EXISTS returns one row only
            // when some TeacherPerformance row uses one of the ids.
            string strSQL = string.Format(@"SELECT 1 WHERE 
exists(Select * From TeacherPerformance as tp inner join Exam_Type as et on tp.tp_etid = et.et_id where et_id in({0}) )", string.Join(",", names));
            object result = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, strSQL, paras.ToArray());
            // No matching performance row means no result row, read here as null, so the ids are
            // free to delete.
            if (result == null)
            {
                return false;
            }
            else
                return true;
        }
    }

}
