/*
 * Lists, shows and restores teachers held in TeacherBasicRecycleBin. Paging and SelectLookItem
 * read through a chain of left joins that turns title, degree, major and school ids into names.
 * setRestore copies the chosen rows back into TeacherBasic and deletes them from the bin inside
 * one transaction on its own connection.
 */
using DataAccessHelper;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
namespace RecordDataService
{
    /// <summary>
    ///  教师基本信息回收站
    /// </summary>
    public class TeacherBaiscRecycleBin_Service : SQLDataHandler
    {
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }

        protected override string DataFrom()
        {
            // Left outer joins keep every bin row even when a lookup id is null or unmatched; the
            // missing names come back as null. Degree is joined twice and Major three times. The
            // later copies go through subqueries that rename their columns (final_deName,
            // mr_name2, fmr_name), so the select lists can name each copy without ambiguity.
            return @"((((((TeacherBasicRecycleBin as basic left outer join Title as title on basic.tb_title = title.te_id) 
                    left outer join Degree as de1 on  basic.tb_entryDegree = de1.de_id)
                    left outer join (Select de_id as final_deid, de_name as final_deName  From Degree) as de2 on basic.tb_FinalDegree = de2.final_deid)
                    left outer join Major as major1 on basic.tb_e_major  =major1.mr_id)
                    left outer join (Select mr_id as mr_id2,mr_name as mr_name2 From Major) as major2 on basic.tb_e_major2 = major2.mr_id2)
                    left outer join (Select mr_id as fmr_id,mr_name as fmr_name From Major) as fmajor on basic.tb_f_major = fmajor.fmr_id)
                    left outer join  School as sl on basic.tb_school = sl.sl_id
                ";
        }

        protected override string DataKey()
        {
            return "tb_id";
        }

        protected override string DataTableName()
        {
            return "TeacherBasicRecycleBin";
        }

        protected override string EditColumns()
        {
            // No edit column list, since bin rows are only viewed and restored in this class.
            return null;
        }

        protected override System.Data.SqlDbType KeyType()
        {
            // tb_id is a string key, so ids are sent as VarChar, including in the IN lists of
            // setRestore.
            return System.Data.SqlDbType.VarChar;
        }
        /// <summary>
        ///  回收站教师信息分页
        /// </summary>
        public DataTable Paging(int pagesize, int pageindex, out int count)
        {
            // Newest first by tb_rdate, then tb_id. Here the first ordering string is descending
            // and the second is its ascending reverse, the opposite of the school services.
            DataTable dt = PageInfo(pageindex, pagesize,
               "tb_id,sl_name,tb_name,tb_sex,tb_birth,tb_nation,tb_idNumber,de_name,tb_eg_school,final_deName,tb_fg_school,mr_name,mr_name2,fmr_name,tb_workTime,te_name,tb_state,tb_rdate",
               "tb_rdate desc ,tb_id desc ",
               "tb_rdate ,tb_id ",
               out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "tb_rdate desc ,tb_id desc";
            }
            return dt;
        }
        /// <summary>
        ///  回收站教师信息详细
        /// </summary>
        public DataRow SelectLookItem(string tbid)
        {
            // Same joined source as Paging, with tb_note in place of tb_rdate.
            string commandText = string.Format("Select {0} From {1} where tb_id=@tb_id", "tb_id,sl_name,tb_name,tb_sex,tb_birth,tb_nation,tb_idNumber,de_name,tb_eg_school,final_deName,tb_fg_school,mr_name,mr_name2,fmr_name,tb_workTime,te_name,tb_state,tb_note", DataFrom());
            SqlParameter[] parameter = { 
                                        new SqlParameter("@tb_id",SqlDbType.VarChar)
                                       };
            parameter[0].Value = tbid;
            return SQLServerHepler.DataRow(Config.getConnectionString(), CommandType.Text, commandText, parameter);
        }
        /// <summary>
        ///  回收站教师信息恢复
        /// </summary>
        public int setRestore(string restoreList)
        {
            int result = 0;
            // Both statements share one transaction on this connection, so TeacherBasic and the
            // bin change together or not at all.
            using (SqlConnection conn = new SqlConnection(Config.getConnectionString()))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    SqlParameter[] insertParameters;
                    // The insert runs first, so if it fails nothing has been removed from the bin.
                    // result holds the inserted row count, which is what the method returns.
                    string insertList = SqlInList.Build(restoreList, "tb_id", SqlDbType.VarChar, out insertParameters);
                    string commandText_one = string.Format(@"INSERT INTO TeacherBasic([tb_id],[tb_school],[tb_name], [tb_sex], [tb_birth], [tb_nation], [tb_idNumber], [tb_entryDegree], [tb_eg_school], [tb_FinalDegree], [tb_fg_school], [tb_e_major], [tb_e_major2], [tb_f_major], [tb_workTime], [tb_title], [tb_state],[tb_note])
                SELECT [tb_id],[tb_school],[tb_name], [tb_sex], [tb_birth], [tb_nation], [tb_idNumber], [tb_entryDegree], [tb_eg_school], [tb_FinalDegree], [tb_fg_school], [tb_e_major], [tb_e_major2], [tb_f_major], [tb_workTime], [tb_title], [tb_state],[tb_note] FROM TeacherBasicRecycleBin WHERE tb_id IN({0})",insertList);

                    result = SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, commandText_one, insertParameters);
                    SqlParameter[] deleteParameters;
                    // A second parameter set is built instead of reusing insertParameters, because
                    // ADO.NET does not let one SqlParameter sit in two commands' collections at
                    // once. Listing an id twice makes two parameters, but IN still matches that
                    // row once.
                    string deleteList = SqlInList.Build(restoreList, "tb_id", SqlDbType.VarChar, out deleteParameters);
                    string commandText = string.Format(@"DELETE  FROM TeacherBasicRecycleBin where tb_id in({0})", deleteList);
                    SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, commandText, deleteParameters);
                    // Commits only after the delete, so the copy and the removal become visible
                    // together.
                    tran.Commit();
                }
                catch (Exception)
                {
                    // On any failure both steps are undone and the exception is not passed on; the
                    // method then returns 0, as nothing was restored.
                    tran.Rollback();
                    result = 0;
                }
                return result;
            }
        }
    }
}
