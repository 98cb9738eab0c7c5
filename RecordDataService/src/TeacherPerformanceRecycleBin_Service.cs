/*
 * Lists and restores rows held in TeacherPerformanceRecycleBin. The overrides describe the bin to
 * the SQLDataHandler base, with a FROM source that joins eight lookup tables so Paging can return
 * names instead of ids. Because every join is inner, a bin row whose lookup row is missing does
 * not appear in the list. setRestore copies the selected rows back into TeacherPerformance and
 * deletes them from the bin inside one transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace RecordDataService
{

    /// <summary>
    /// TeacherPerformanceRecycleBin_Service 的摘要说明
    /// 教师业绩表回收站Service
    /// </summary>
    public class TeacherPerformanceRecycleBin_Service : DataAccessHelper.SQLDataHandler
    {
        #region 实现父类的抽象方法
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }
        protected override string DataFrom()
        {
            //此处引用表，并为各表取别名
            return @"(((((((TeacherPerformanceRecycleBin tp inner join TeacherBasic as tbaisc on tp.tp_tbid = tbaisc.tb_id)
                    inner join School_Year as sy  on tp.tp_syid = sy.sy_id)
                    inner join Term as tm on tp.tp_term = tm.tm_id)
                    inner join School as sl on tp_slid=sl.sl_id)
                    inner join School_Classify as sc on tp.tp_scid = sc.sc_id)
                    inner join Grade as ge on tp.tp_geid = ge.ge_id)
                    inner join Subject as st on tp.tp_stid = st.st_id)
                    inner join Exam_Type as et on tp.tp_etid = et.et_id";
        }
        protected override string DataKey()
        {
            return "tp_id";
        }

        protected override string DataTableName()
        {
            return "TeacherPerformanceRecycleBin";
        }

        protected override string EditColumns()
        {
            // No edit columns are defined, and this service offers no edit method for bin rows.
            return null;
        }

        protected override SqlDbType KeyType()
        {
            // tp_id is a VarChar key, which is also why setRestore builds its IN lists with
            // VarChar parameters.
            return SqlDbType.VarChar;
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
            string columns = @"tp_id,
                            tb_name,
                            sy_name,
                            tm_name,
                            sl_name,
                            sc_name,
                            ge_name,
                            tp_class,
                            tp_studNumber,
                            st_name,
                            tp_avg,
                            tp_pass,
                            tp_er,
                            et_name,
                            tp_idate,
                            tp_user,
                            tp_rdate";

            // Pages are ordered by tp_rdate, then tp_id, and the view is sorted descending, so
            // bound controls show the latest tp_rdate first. As elsewhere, pageindex is passed
            // before pagesize.
            DataTable dt = this.PageInfo(pageindex, pagesize, columns, "tp_rdate,tp_id", "tp_rdate desc,tp_id desc", out count);
            if (dt.Rows.Count > 0)
            {
                dt.DefaultView.Sort = "tp_rdate desc,tp_id desc";
            }
            return dt;
        }
        /// <summary>
        /// 将回收站数据恢复到主表
        /// </summary>
        /// <param name="restoreList">需要恢复的ID数组</param>
        /// <returns></returns>
        public int setRestore(string restoreList)
        {
            int effectRows = 0;
            SqlParameter[] insertParams;
            // Both lists are built from the same input, so they carry identical names and values;
            // the insert and the delete each get their own parameter array.
            string insertList = SqlInList.Build(restoreList, SqlDbType.VarChar, out insertParams);
            SqlParameter[] deleteParams;
            string deleteList = SqlInList.Build(restoreList, SqlDbType.VarChar, out deleteParams);
            // With nothing valid to restore, the method returns 0 without opening a connection.
            if (insertParams.Length == 0)
            {
                return effectRows;
            }
            using (SqlConnection conn = new SqlConnection(Config.getConnectionString()))
            {
                conn.Open();
                // The copy and the delete share this transaction, so a row either moves completely
                // or stays in the bin.
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    //1.加入主表
                    string sql1 = string.Format(@"INSERT INTO TeacherPerformance
                    (tp_id,tp_tbid,tp_syid,tp_term,tp_slid,tp_scid,tp_geid,tp_class,tp_studNumber,tp_stid,tp_avg,tp_pass,tp_er,tp_etid,tp_idate,tp_user)
                    SELECT tp_id,tp_tbid,tp_syid,tp_term,tp_slid,tp_scid,tp_geid,tp_class,tp_studNumber,tp_stid,tp_avg,tp_pass,tp_er,tp_etid,tp_idate,tp_user
                    FROM TeacherPerformanceRecycleBin WHERE tp_id IN({0})", insertList);
                    // tp_id is copied with the data, so a restored row keeps its key, but tp_rdate
                    // is not among the copied columns. The count returned to the caller is this
                    // insert's row count. Inserting before deleting means a failed insert never
                    // loses a bin row.
                    effectRows = DataAccessHelper.SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, sql1, insertParams);
                    //2.从回收站中删除
                    string sql2 = string.Format("DELETE  FROM TeacherPerformanceRecycleBin where tp_id in({0})", deleteList);
                    DataAccessHelper.SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, sql2, deleteParams);
                    // The commit happens only after both statements have succeeded.
                    tran.Commit();
                }
                catch (Exception)
                {
                    // Any failure rolls back both steps and is swallowed; the method then returns
                    // 0, as nothing was restored.
                    tran.Rollback();
                    effectRows = 0;
                }
                // Returned inside the using block; Dispose closes the connection once the value
                // has been taken.
                return effectRows;
            }
        }
        #endregion
    }
}
