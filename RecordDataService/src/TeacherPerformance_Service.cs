/*
 * Implements reads and writes for teacher performance records in the TeacherPerformance table,
 * plus several reports built from them, all on top of the SQLDataHandler base class and the
 * SQLServerHepler helper. Single-record writes and reads send every value as a typed SqlParameter.
 * QueryPaging and QueryData share buildWhere, which appends one "column op @param AND " fragment
 * per non-empty filter into a fixed 17-slot parameter array; the callers then strip the trailing
 * "AND ". Comparison operators coming from callers pass through safeOperator, and comma-separated
 * id lists pass through buildInList. setRecycle copies the listed rows into
 * TeacherPerformanceRecycleBin and then deletes them, both inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using DataAccessHelper;
using System.Data;
namespace RecordDataService
{
    /// <summary>
    /// The overrides below supply the table name, key column, key type, join source and edit
    /// columns for this table; SelectEditItem and Paging use them through the base class's
    /// SelectItem and PageInfo.
    /// </summary>
    public class TeacherPerformance_Service : SQLDataHandler
    {
        /// <summary>
        /// 添加记录表数据
        /// </summary>
        /// <returns></returns>
        public bool Insert(object tp_id, object tp_tbid, object tp_syid, object tp_term, object tp_slid, object tp_scid, object tp_geid, object tp_class, object tp_studNumber, object tp_stid, object tp_avg, object tp_pass, object tp_er, object tp_etid, object tp_idate, object tp_user, SqlTransaction tran)
        {
            // All sixteen columns are written, including the caller-supplied VarChar key tp_id,
            // the submit date tp_idate and the user tp_user; each value is passed through as given
            // under the SqlDbType declared for its column.
            string sql = @" INSERT INTO [TeacherPerformance] ([tp_id], [tp_tbid], [tp_syid], [tp_term], [tp_slid], [tp_scid], [tp_geid], [tp_class], [tp_studNumber], [tp_stid], [tp_avg], [tp_pass], [tp_er], [tp_etid], [tp_idate], [tp_user]) VALUES (@tp_id, @tp_tbid, @tp_syid, @tp_term, @tp_slid, @tp_scid, @tp_geid, @tp_class, @tp_studNumber, @tp_stid, @tp_avg, @tp_pass, @tp_er, @tp_etid, @tp_idate, @tp_user)";
            SqlParameter param0 = new SqlParameter("@tp_id", SqlDbType.VarChar);
            param0.Value = tp_id;
            SqlParameter param1 = new SqlParameter("@tp_tbid", SqlDbType.VarChar);
            param1.Value = tp_tbid;
            SqlParameter param2 = new SqlParameter("@tp_syid", SqlDbType.Int);
            param2.Value = tp_syid;
            SqlParameter param3 = new SqlParameter("@tp_term", SqlDbType.Int);
            param3.Value = tp_term;
            SqlParameter param4 = new SqlParameter("@tp_slid", SqlDbType.Int);
            param4.Value = tp_slid;
            SqlParameter param5 = new SqlParameter("@tp_scid", SqlDbType.Int);
            param5.Value = tp_scid;
            SqlParameter param6 = new SqlParameter("@tp_geid", SqlDbType.Int);
            param6.Value = tp_geid;
            SqlParameter param7 = new SqlParameter("@tp_class", SqlDbType.VarChar);
            param7.Value = tp_class;
            SqlParameter param8 = new SqlParameter("@tp_studNumber", SqlDbType.Int);
            param8.Value = tp_studNumber;
            SqlParameter param9 = new SqlParameter("@tp_stid", SqlDbType.Int);
            param9.Value = tp_stid;
            SqlParameter param10 = new SqlParameter("@tp_avg", SqlDbType.Float);
            param10.Value = tp_avg;
            SqlParameter param11 = new SqlParameter("@tp_pass", SqlDbType.Float);
            param11.Value = tp_pass;
            SqlParameter param12 = new SqlParameter("@tp_er", SqlDbType.Float);
            param12.Value = tp_er;
            SqlParameter param13 = new SqlParameter("@tp_etid", SqlDbType.Int);
            param13.Value = tp_etid;
            SqlParameter param14 = new SqlParameter("@tp_idate", SqlDbType.DateTime);
            param14.Value = tp_idate;
            SqlParameter param15 = new SqlParameter("@tp_user", SqlDbType.VarChar);
            param15.Value = tp_user;
            // The statement runs on the caller's transaction, so the caller must commit or roll
            // back; nothing is committed here.
            int val = SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, sql, param0, param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11, param12, param13, param14, param15);

            // The result is true only when at least one row was inserted; a database error comes
            // back as an exception instead of false.
            if (val > 0)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 插入记录表数据
        /// </summary>
        ///  <returns>是否成功</returns>
        public  bool Insert(object tp_id, object tp_tbid, object tp_syid, object tp_term, object tp_slid, object tp_scid, object tp_geid, object tp_class, object tp_studNumber, object tp_stid, object tp_avg, object tp_pass, object tp_er, object tp_etid, object tp_idate, object tp_user)
        {
            // Same statement and parameters as the transactional overload, but it runs on its own
            // connection built from Config.getConnectionString(), so each call stands alone.
            string sql = @" INSERT INTO [TeacherPerformance] ([tp_id], [tp_tbid], [tp_syid], [tp_term], [tp_slid], [tp_scid], [tp_geid], [tp_class], [tp_studNumber], [tp_stid], [tp_avg], [tp_pass], [tp_er], [tp_etid], [tp_idate], [tp_user]) VALUES (@tp_id, @tp_tbid, @tp_syid, @tp_term, @tp_slid, @tp_scid, @tp_geid, @tp_class, @tp_studNumber, @tp_stid, @tp_avg, @tp_pass, @tp_er, @tp_etid, @tp_idate, @tp_user)";
            SqlParameter param0 = new SqlParameter("@tp_id", SqlDbType.VarChar);
            param0.Value = tp_id;
            SqlParameter param1 = new SqlParameter("@tp_tbid", SqlDbType.VarChar);
            param1.Value = tp_tbid;
            SqlParameter param2 = new SqlParameter("@tp_syid", SqlDbType.Int);
            param2.Value = tp_syid;
            SqlParameter param3 = new SqlParameter("@tp_term", SqlDbType.Int);
            param3.Value = tp_term;
            SqlParameter param4 = new SqlParameter("@tp_slid", SqlDbType.Int);
            param4.Value = tp_slid;
            SqlParameter param5 = new SqlParameter("@tp_scid", SqlDbType.Int);
            param5.Value = tp_scid;
            SqlParameter param6 = new SqlParameter("@tp_geid", SqlDbType.Int);
            param6.Value = tp_geid;
            SqlParameter param7 = new SqlParameter("@tp_class", SqlDbType.VarChar);
            param7.Value = tp_class;
            SqlParameter param8 = new SqlParameter("@tp_studNumber", SqlDbType.Int);
            param8.Value = tp_studNumber;
            SqlParameter param9 = new SqlParameter("@tp_stid", SqlDbType.Int);
            param9.Value = tp_stid;
            SqlParameter param10 = new SqlParameter("@tp_avg", SqlDbType.Float);
            param10.Value = tp_avg;
            SqlParameter param11 = new SqlParameter("@tp_pass", SqlDbType.Float);
            param11.Value = tp_pass;
            SqlParameter param12 = new SqlParameter("@tp_er", SqlDbType.Float);
            param12.Value = tp_er;
            SqlParameter param13 = new SqlParameter("@tp_etid", SqlDbType.Int);
            param13.Value = tp_etid;
            SqlParameter param14 = new SqlParameter("@tp_idate", SqlDbType.DateTime);
            param14.Value = tp_idate;
            SqlParameter param15 = new SqlParameter("@tp_user", SqlDbType.VarChar);
            param15.Value = tp_user;
            int val = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql, param0, param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11, param12, param13, param14, param15);

            if (val > 0)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 修改记录表数据
        /// </summary>
        ///  <returns>是否成功</returns>
        public bool Update(object tp_tbid, object tp_syid, object tp_term, object tp_slid, object tp_scid, object tp_geid, object tp_class, object tp_studNumber, object tp_stid, object tp_avg, object tp_pass, object tp_er, object tp_etid, object tp_id)
        {
            // Sets the same thirteen columns that EditColumns lists; tp_id, tp_idate and tp_user
            // stay unchanged.
            string sql = @" UPDATE [TeacherPerformance] SET [tp_tbid] = @tp_tbid, [tp_syid] = @tp_syid, [tp_term] = @tp_term, [tp_slid] = @tp_slid, [tp_scid] = @tp_scid, [tp_geid] = @tp_geid, [tp_class] = @tp_class, [tp_studNumber] = @tp_studNumber, [tp_stid] = @tp_stid, [tp_avg] = @tp_avg, [tp_pass] = @tp_pass, [tp_er] = @tp_er, [tp_etid] = @tp_etid WHERE [tp_id] = @tp_id";
            SqlParameter param0 = new SqlParameter("@tp_tbid", SqlDbType.VarChar);
            param0.Value = tp_tbid;
            SqlParameter param1 = new SqlParameter("@tp_syid", SqlDbType.Int);
            param1.Value = tp_syid;
            SqlParameter param2 = new SqlParameter("@tp_term", SqlDbType.Int);
            param2.Value = tp_term;
            SqlParameter param3 = new SqlParameter("@tp_slid", SqlDbType.Int);
            param3.Value = tp_slid;
            SqlParameter param4 = new SqlParameter("@tp_scid", SqlDbType.Int);
            param4.Value = tp_scid;
            SqlParameter param5 = new SqlParameter("@tp_geid", SqlDbType.Int);
            param5.Value = tp_geid;
            SqlParameter param6 = new SqlParameter("@tp_class", SqlDbType.VarChar);
            param6.Value = tp_class;
            SqlParameter param7 = new SqlParameter("@tp_studNumber", SqlDbType.Int);
            param7.Value = tp_studNumber;
            SqlParameter param8 = new SqlParameter("@tp_stid", SqlDbType.Int);
            param8.Value = tp_stid;
            SqlParameter param9 = new SqlParameter("@tp_avg", SqlDbType.Float);
            param9.Value = tp_avg;
            SqlParameter param10 = new SqlParameter("@tp_pass", SqlDbType.Float);
            param10.Value = tp_pass;
            SqlParameter param11 = new SqlParameter("@tp_er", SqlDbType.Float);
            param11.Value = tp_er;
            SqlParameter param12 = new SqlParameter("@tp_etid", SqlDbType.Int);
            param12.Value = tp_etid;
            // The key parameter comes last here, matching the WHERE clause, even though tp_id is
            // the first column in Insert.
            SqlParameter param13 = new SqlParameter("@tp_id", SqlDbType.VarChar);
            param13.Value = tp_id;
            int val = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, sql, param0, param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11, param12, param13);

            // false means no row had the given tp_id, since the WHERE clause matched nothing.
            if (val > 0)
            {
                return true;
            }
            else return false;
        }
        /// <summary>
        /// 获取连接字符串
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }
        /// <summary>
        /// 表from
        /// </summary>
        protected override string DataFrom()
        {
            // Every join is an inner join across eight tables, so a record whose teacher, year,
            // term, school, school classify, grade, subject or exam type has no matching lookup
            // row drops out of Paging, QueryPaging, QueryData and ReturnRecord. Column names such
            // as tb_name are left unqualified, so they must stay unique across the joined tables.
            return @"(((((((TeacherPerformance tp inner join TeacherBasic as tbaisc on tp.tp_tbid = tbaisc.tb_id)
                    inner join School_Year as sy  on tp.tp_syid = sy.sy_id)
                    inner join Term as tm on tp.tp_term = tm.tm_id)
                    inner join School as sl on tp_slid=sl.sl_id)
                    inner join School_Classify as sc on tp.tp_scid = sc.sc_id)
                    inner join Grade as ge on tp.tp_geid = ge.ge_id)
                    inner join Subject as st on tp.tp_stid = st.st_id)
                    inner join Exam_Type as et on tp.tp_etid = et.et_id";
        }
        /// <summary>
        /// 得到主键列名
        /// </summary>
        protected override string DataKey()
        {
            return "tp_id";
        }
        /// <summary>
        /// 得到表名
        /// </summary>
        protected override string DataTableName()
        {
            return "TeacherPerformance";
        }
        /// <summary>
        /// 得到编辑栏
        /// </summary>
        protected override string EditColumns()
        {
            // The column list and its order match the SET list in Update, so a row read by
            // SelectEditItem lines up with the fields Update writes back.
            return "[tp_tbid], [tp_syid], [tp_term], [tp_slid], [tp_scid], [tp_geid], [tp_class], [tp_studNumber], [tp_stid], [tp_avg], [tp_pass], [tp_er], [tp_etid]";
        }
        /// <summary>
        /// 得到主键类型
        /// </summary>
        protected override SqlDbType KeyType()
        {
            // VarChar matches the type used for @tp_id in every statement in this class.
            return System.Data.SqlDbType.VarChar;
        }
        /// <summary>
        /// 分页查询
        /// </summary>
        public DataTable Paging(object teacherid, int pagesize, int pageindex, out int count)
        {
             // Only one filter applies here: records belonging to a single teacher.
             SqlParameter[] param={new SqlParameter("@tp_tbid",SqlDbType.VarChar)};
              param[0].Value =teacherid;
              // The first order string sorts newest first by insert date, with tp_id breaking
              // ties; both order strings go to the base class's PageInfo, which also fills count.
              DataTable dt = PageInfo(pageindex, pagesize,
                "tp_id, tb_name,sy_name,tm_name,sl_name,sc_name,ge_name,tp_class,tp_studNumber,st_name,tp_avg,tp_pass,tp_er,et_name,tp_idate,tp_user",
                "tp_idate desc,tp_id desc", " tp_idate,tp_id", "tp_tbid=@tp_tbid", param,
                out count);
              if (dt.Rows.Count > 0)
              {
                  // Only the DefaultView gets this order, for binding; the rows of dt keep the
                  // order the query returned. An empty table is returned as is.
                  dt.DefaultView.Sort = "tp_idate desc,tp_id desc";
              }
              return dt;
        }


        /// <summary>
        /// 选择指定的教学绩效
        /// </summary>
        /// <param name="editID">主键</param>
        /// <returns></returns>
        public DataRow SelectEditItem(string editID)
        {
            // Returns the row for editID limited to the editable columns, through the base class's
            // SelectItem.
            return SelectItem(editID, EditColumns());
        }
        /// <summary>
        /// 返回编辑页所需的一条记录
        /// </summary>
        public DataTable ReturnRecord(string id)
        {
            // Aliases the id columns and their lookup names to readable names for the edit page.
            // Because it reads from DataFrom, a record with any missing lookup row returns an
            // empty table.
            string sql = string.Format(@"Select tp_id as ID, tp_tbid as TeacherID, tb_name as TeacherName, tp_syid as SchoolYear, sy_name as SchoolYearName,
                tp_term as Term, tm_name as TermName, tp_slid as SchoolId, sl_name as SchoolName, tp_scid as SchoolClassify, sc_name as SchoolClassifyName,
                tp_geid as Grade, ge_name as GradeName, tp_class as Class, tp_studNumber as SNumber, tp_stid as Subject, st_name as SubjectName,
                tp_avg as Avg, tp_pass as Pass, tp_er as Extremum, tp_etid as ExamType, et_name as ExamTypeName From {0} where tp_id=@tp_id", DataFrom());
            SqlParameter param = new SqlParameter("@tp_id", SqlDbType.VarChar);
            param.Value = id;
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql, param);
        }
        /// <summary>
        /// 查询 并分页
        /// </summary>
        /// <param name="pagesize">每页大小</param>
        /// <param name="pageindex">页索引</param>
        /// <param name="count">总数</param>
        /// <returns></returns>
        public object QueryPaging(object schoolid, object teacherID, object term, object schoolYear, object sclassify, object grade, 
            object examtype, object cls, object snumberExp, object snumber,object subject, object avgExp,object avg,  
            object passExp,object pass,  object erExp,object er,object dateExp, object cdate, object user,object ltname,object ltIDNumber, 
            int pagesize, int pageindex, out int count)
        {
            // Each argument before pagesize is a filter value or its operator. An empty string
            // disables that filter, and null is not allowed, because buildWhere calls ToString on
            // every one.
            StringBuilder _where = new StringBuilder();
            // Seventeen slots, one per filter in buildWhere (indices 0 to 16); slots for filters
            // that are turned off stay null.
            SqlParameter[] param = new SqlParameter[17];
            buildWhere(_where, param, schoolid, teacherID, term, schoolYear, sclassify, grade, examtype, cls, snumberExp, snumber, subject, avgExp, avg, passExp, pass, erExp, er, dateExp, cdate, user, ltname, ltIDNumber);
            // For example, with schoolid "3", avgExp ">=" and avg "60", the builder holds "
            // tp_slid=@tp_slid AND  tp_avg >= @tp_avg AND ". Removing the last four characters
            // drops the final "AND ", which leaves a valid condition. With no filters, condition
            // is empty.
            string condition = _where.Length > 0 ? _where.Remove(_where.Length - 4, 4).ToString() : "";
            // The column list adds tb_id and tb_idNumber to what Paging shows. The two order
            // strings here are in the opposite sense from Paging: ascending first, then
            // descending.
            DataTable dt = PageInfo(pageindex, pagesize, "tp_id,tb_id, tb_name,tb_idNumber,sy_name,tm_name,sl_name,sc_name,ge_name,tp_class,tp_studNumber,st_name,tp_avg,tp_pass,tp_er,et_name,tp_idate,tp_user", "tb_id ,tp_id", "tb_id desc,tp_id desc", condition, param, out count);
            if (dt.Rows.Count > 0)
            {
                // Matches the first, ascending order string, and applies only to the DefaultView.
                dt.DefaultView.Sort = "tb_id ,tp_id";
            }
            return dt;

        }
        /// <summary>
        /// 导出查询结果
        /// </summary>
        public DataTable QueryData(object schoolid, object teacherID, object term, object schoolYear, object sclassify, object grade,
            object examtype, object cls, object snumberExp, object snumber, object subject, object avgExp, object avg,
            object passExp, object pass, object erExp, object er, object dateExp, object cdate, object user, object ltname, object ltIDNumber)
        {
            // Same filters as QueryPaging, but returns every matching row in one unpaged table for
            // export.
            StringBuilder _where = new StringBuilder();
            SqlParameter[] param = new SqlParameter[17];
            buildWhere(_where, param, schoolid, teacherID, term, schoolYear, sclassify, grade, examtype, cls, snumberExp, snumber, subject, avgExp, avg, passExp, pass, erExp, er, dateExp, cdate, user, ltname, ltIDNumber);
            string condition = _where.Length > 0 ? _where.Remove(_where.Length - 4, 4).ToString() : "";
            string sql = "Select {0} From {1} {2} {3} ORDER BY {4}";
            // The columns are given display headings as aliases. The WHERE keyword is inserted
            // only when condition is non-empty, and rows are ordered by teacher then record id,
            // like the QueryPaging view.
            string sql1 = string.Format(sql, "tb_name as '教师名称',tb_idNumber as '身份证号码',sy_name as '年度',tm_name as '学期',sl_name as '任教学校',sc_name as '学校分类',ge_name as '年级',tp_class as '班级',tp_studNumber as '学生数',st_name as '任教学科',tp_avg as '平均分',tp_pass as '及格率',tp_er '优生率',et_name as '考试类别',tp_idate as '提交日期',tp_user as '提交用户'", DataFrom(), condition == string.Empty ? "" : " WHERE ", condition, "tb_id ,tp_id");
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, sql1, param);

        }
        /// <summary>
        /// 只允许比较运算符
        /// </summary>
        private static string safeOperator(object exp)
        {
            // The operator is trimmed and lower-cased, so " LIKE " becomes "like" and " >= "
            // becomes ">=". Only one of the eight listed operators is returned; null, empty or any
            // other text becomes "=". The result is formatted straight into SQL, so this whitelist
            // is the only thing that decides what text is placed there.
            string op = exp == null ? string.Empty : exp.ToString().Trim().ToLower();
            switch (op)
            {
                case "=":
                case "<>":
                case "!=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "like":
                    return op;
                default:
                    return "=";
            }
        }
        /// <summary>
        /// 将逗号分隔的主键列表转为参数列表
        /// </summary>
        private static string buildInList(string list, string prefix, List<SqlParameter> parameters)
        {
            // Builds one VarChar parameter per comma-separated item and returns their names joined
            // by commas, for use inside IN (...).
            StringBuilder names = new StringBuilder();
            // Split always returns at least one element, so a null or empty list still yields a
            // single parameter whose value is an empty string.
            string[] items = (list ?? string.Empty).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                // Names are the prefix plus a position, for example "tbid0,tbid1"; the prefix
                // keeps names distinct if two lists ever share one command.
                string name = string.Format("@{0}{1}", prefix, i);
                SqlParameter item = new SqlParameter(name, SqlDbType.VarChar);
                // Whitespace and then single quotes are removed from each item, so the list "'a',
                // 'b'" gives the values a and b.
                item.Value = items[i].Trim().Trim('\'');
                parameters.Add(item);
                if (names.Length > 0)
                {
                    names.Append(",");
                }
                names.Append(name);
            }
            return names.ToString();
        }
        private void buildWhere(StringBuilder where, SqlParameter[] param, object schoolid, object teacherID, object term, object schoolYear, object sclassify, object grade,
            object examtype, object cls, object snumberExp, object snumber, object subject, object avgExp, object avg,
            object passExp, object pass, object erExp, object er, object dateExp, object cdate, object user, object ltname, object ltIDNumber )
        {
            #region param
            // Each filter follows the same pattern: it adds its fragment ending in "AND " and
            // fills its fixed slot in param. A null filter argument throws NullReferenceException
            // here, because ToString is called on it.
            if (schoolid.ToString() != string.Empty)
            {
                where.Append(" tp_slid=@tp_slid AND ");
                SqlParameter param0 = new SqlParameter("@tp_slid", SqlDbType.Int);
                param0.Value = schoolid;
                param[0] = param0;
            }

            if (teacherID.ToString() != string.Empty)
            {
                where.Append(" tp_tbid=@tp_tbid AND ");
                SqlParameter param1 = new SqlParameter("@tp_tbid", SqlDbType.VarChar);
                param1.Value = teacherID;
                param[1] = param1;
            }


            if (term.ToString() != string.Empty)
            {
                where.Append(" tp_term=@tp_term AND ");
                SqlParameter param2 = new SqlParameter("@tp_term", SqlDbType.Int);
                param2.Value = term;
                param[2] = param2;
            }

            if (schoolYear.ToString() != string.Empty)
            {
                where.Append(" tp_syid=@tp_syid AND ");
                SqlParameter param3 = new SqlParameter("@tp_syid", SqlDbType.Int);
                param3.Value = schoolYear;
                param[3] = param3;
            }

            if (sclassify.ToString() != string.Empty)
            {
                where.Append(" tp_scid=@tp_scid AND ");
                SqlParameter param4 = new SqlParameter("@tp_scid", SqlDbType.Int);
                param4.Value = sclassify;
                param[4] = param4;
            }

            if (grade.ToString() != string.Empty)
            {
                where.Append(" tp_geid=@tp_geid AND ");
                SqlParameter param5 = new SqlParameter("@tp_geid", SqlDbType.Int);
                param5.Value = grade;
                param[5] = param5;
            }

            if (examtype.ToString() != string.Empty)
            {
                where.Append(" tp_etid=@tp_etid AND ");
                SqlParameter param6 = new SqlParameter("@tp_etid", SqlDbType.Int);
                param6.Value = examtype;
                param[6] = param6;
            }

            if (cls.ToString() != string.Empty)
            {
                where.Append(" tp_class=@tp_class AND ");
                SqlParameter param7 = new SqlParameter("@tp_class", SqlDbType.VarChar);
                param7.Value = cls;
                param[7] = param7;
            }

            // This filter is controlled by snumber alone; snumberExp only chooses the operator,
            // through safeOperator, and that operator defaults to "=".
            if (snumber.ToString() != string.Empty)
            {
                where.Append(string.Format(" tp_studNumber {0} @tp_studNumber AND ", safeOperator(snumberExp)));
                SqlParameter param8 = new SqlParameter("@tp_studNumber", SqlDbType.Int);
                param8.Value = snumber;
                param[8] = param8;
            }



            if (subject.ToString() != string.Empty)
            {
                where.Append(" tp_stid = @tp_stid AND ");
                SqlParameter param9 = new SqlParameter("@tp_stid", SqlDbType.Int);
                param9.Value = subject;
                param[9] = param9;
            }

            if (avg.ToString() != string.Empty)
            {
                where.Append(string.Format(" tp_avg {0} @tp_avg AND ", safeOperator(avgExp)));
                SqlParameter param10 = new SqlParameter("@tp_avg", SqlDbType.Float);
                param10.Value = avg;
                param[10] = param10;
            }

            if (pass.ToString() != string.Empty)
            {
                where.Append(string.Format(" tp_pass {0} @tp_pass AND ", safeOperator(passExp)));
                SqlParameter param11 = new SqlParameter("@tp_pass", SqlDbType.Float);
                param11.Value = pass;
                param[11] = param11;
            }

            if (er.ToString() != string.Empty)
            {
                where.Append(string.Format(" tp_er {0} @tp_er AND ", safeOperator(erExp)));
                SqlParameter param12 = new SqlParameter("@tp_er", SqlDbType.Float);
                param12.Value = er;
                param[12] = param12;
            }

            // The comparison operator may come from a caller, but the date value always goes in as
            // a parameter.
            if (cdate.ToString() != string.Empty)
            {
                where.Append(string.Format("CONVERT(varchar(20), tp_idate, 20) {0} @tp_idate AND ", safeOperator(dateExp)));
                SqlParameter param13 = new SqlParameter("@tp_idate", SqlDbType.DateTime);
                param13.Value = cdate;
                param[13] = param13;
            }

            if (user.ToString() != string.Empty)
            {
                where.Append(" tp_user = @tp_user AND ");
                SqlParameter param14 = new SqlParameter("@tp_user", SqlDbType.VarChar);
                param14.Value = user;
                param[14] = param14;
            }
            if (ltname.ToString() != string.Empty)
            {
                where.Append(" tb_name like @tb_name AND ");
                SqlParameter param15 = new SqlParameter("@tb_name", SqlDbType.VarChar);
                // The name and ID-number filters match a substring; for example "Li" becomes the
                // value "%Li%" for LIKE.
                param15.Value = string.Format("%{0}%",ltname);
                param[15] = param15;
            }
            if (ltIDNumber.ToString() != string.Empty)
            {
                where.Append(" tb_idNumber like @tb_idNumber AND ");
                SqlParameter param16 = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
                param16.Value = string.Format("%{0}%", ltIDNumber);
                param[16] = param16;
            }
            #endregion


        }

        /// <summary>
        /// deleteList is a comma-separated list of teacher ids; the result tells whether any
        /// performance record still refers to one of them.
        /// </summary>
        public bool isTeacherExistPerformance(string deleteList)
        {
            List<SqlParameter> inParams = new List<SqlParameter>();
            // The query returns a row holding 1 only when at least one match exists; otherwise it
            // returns no row, and the scalar is null.
            string sql = string.Format("Select  1 where exists (Select * From TeacherPerformance where tp_tbid in ({0}) ) ", buildInList(deleteList, "tbid", inParams));
            object obj = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, inParams.ToArray());
            if (obj != null)
            {
                return true;
            }
            else return false;

        }
        /// <summary>
        /// 放到回收站
        /// </summary>
        public int setRecycle(string deleteList)
        {
            // deleteList is a comma-separated list of tp_id values. The copy and the delete run in
            // one transaction, so either both succeed or neither does.
            int result = 0;
            using (SqlConnection conn = new SqlConnection(Config.getConnectionString()))
            {
                conn.Open();
                SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    List<SqlParameter> addParams = new List<SqlParameter>();
                    string addRecycle = string.Format(@"INSERT INTO TeacherPerformanceRecycleBin(tp_id,tp_tbid,tp_syid,tp_term,tp_slid,tp_scid,tp_geid,tp_class	,tp_studNumber,tp_stid,tp_avg,tp_pass,tp_er,tp_etid,tp_idate,tp_user)
                    SELECT tp_id,tp_tbid,tp_syid,tp_term,tp_slid,tp_scid,tp_geid,tp_class,tp_studNumber,tp_stid	,tp_avg	,tp_pass,tp_er,tp_etid,tp_idate,tp_user FROM TeacherPerformance WHERE tp_id IN({0})", buildInList(deleteList, "tpid", addParams));
                    // result is the number of rows copied into the recycle bin; it becomes the
                    // method's return value.
                    result = SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, addRecycle, addParams.ToArray());
                    List<SqlParameter> deleteParams = new List<SqlParameter>();
                    // A separate parameter list is built with the same names and values, so no
                    // SqlParameter object is shared between the two commands. The row count of the
                    // delete is not checked against the copy count.
                    string delete = string.Format("DELETE  FROM TeacherPerformance where tp_id in({0})", buildInList(deleteList, "tpid", deleteParams));
                    SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, delete, deleteParams.ToArray());
                    // The commit runs only after both statements succeed; an exception from either
                    // one goes to the rollback below.
                    tran.Commit();
                }
                catch (Exception)
                {
                    // Any failure is swallowed after rollback, and 0 is returned, as nothing was moved.
                    tran.Rollback();
                    result = 0;
                }
                // The connection is disposed when the using block exits, after either the commit
                // or the rollback.
                return result;
            }


        }
        /// <summary>
        /// 各学校不及格率及优秀率统计
        /// </summary>
        public DataTable getStatistics_1(string school, string year)
        {
            // school and year are optional id filters, and an empty string means no filter. The
            // statement applies them to sl_id and sy_id.
            StringBuilder sb = new StringBuilder();
            SqlParameter[] param = new SqlParameter[2];
            #region WHERE
            if (school != string.Empty)
            {
                sb.Append("sl_id=@sl_id AND ");
                SqlParameter param0 = new SqlParameter("@sl_id", SqlDbType.Int);
                param0.Value = school;
                param[0] = param0;
            }
            if (year != string.Empty)
            {
                sb.Append("sy_id=@sy_id AND ");
                SqlParameter param1 = new SqlParameter("@sy_id", SqlDbType.Int);
                param1.Value = year;
                param[1] = param1;
            }

            // Removing the last four characters drops the trailing "AND "; for example, both
            // filters give "WHERE sl_id=@sl_id AND sy_id=@sy_id ".
            string where = sb.Length > 0 ? string.Format("WHERE {0}", sb.Remove(sb.Length - 4, 4)) : string.Empty;
            #endregion

            // Starting from School with left joins keeps teachers who have no records. A year
            // filter still drops those teachers, because sy_id is null for them. Averages are
            // rounded to two decimals and returned as text with "%" appended; for example, an
            // average pass value of 87.456 becomes "87.46%". Results are grouped per teacher, year
            // and term, ordered by school sort order and then year.
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text,
                string.Format(@"Select sl_name,sy_name ,tb_idNumber,tb_name,tm_name,cast(cast(avg(tp_pass) as   numeric(10,2)) as varchar  )+'%'   as tp_pass,cast(cast(avg(tp_er) as   numeric(10,2)) as varchar  )+'%' as tp_er From 
                (((School as sl left outer join TeacherBasic as tb on sl.sl_id = tb.tb_school) 
                left outer join TeacherPerformance as tp on  tb.tb_id = tp.tp_tbid) 
                left outer join Term as tm on tm.tm_id = tp.tp_term)
                left outer join School_Year as sy on sy.sy_id = tp.tp_syid
                {0}
                Group by tb_id,tb_name,sy_id,sy_name,tb_idNumber,sl_name,tm_name,sl_sort order by sl_sort,sy_id", where)
                , param);

        }
        /// <summary>
        /// 各个学科不及格率及优秀率统计
        /// </summary>
        public DataTable getStatistics_3(string school)
        {
            // An empty school means no WHERE clause, and param stays null.
            string where = string.Empty;
            SqlParameter param = null;
            if (school != string.Empty)
            {
                where = " WHERE sl_id=@sl_id  ";
                param = new SqlParameter("@sl_id", SqlDbType.Int);
                param.Value = school;
            }
            // Starts from Subject, so subjects without records appear with null school and
            // averages unless a school filter is set; in that case they drop out, because sl_id is
            // null for them. Averages are formatted as text percentages, as in getStatistics_1.
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text,
                 string.Format(@"Select sl_name ,st_name ,cast(cast(avg(tp_pass) as   numeric(10,2)) as varchar  )+'%'   as tp_pass,cast(cast(avg(tp_er) as   numeric(10,2)) as varchar  )+'%' as tp_er  From 
                (Subject as st left outer join TeacherPerformance  as tp on st.st_id = tp.tp_stid)
                left outer join School as sl on  sl.sl_id = tp.tp_slid 
                {0} 
                Group by sl_name,st_name,sl_sort order by sl_sort,st_name", where), param);

        }
        /// <summary>
        /// 各个年级不及格率及优秀率统计
        /// </summary>
        public DataTable getStatistics_4(string school)
        {
            string where = string.Empty;
            SqlParameter param = null;
            if (school != string.Empty)
            {
                where = " WHERE sl_id=@sl_id  ";
                param = new SqlParameter("@sl_id", SqlDbType.Int);
                param.Value = school;
            }
            // Groups by school and grade, ordered by school sort order and then grade id. Schools
            // with no records give one row with null grade and averages, unless the school filter
            // excludes them.
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text,
                string.Format(@"Select sl_name,ge_name,cast(cast(avg(tp_pass) as   numeric(10,2)) as varchar  )+'%'   as tp_pass,cast(cast(avg(tp_er) as   numeric(10,2)) as varchar  )+'%' as tp_er  From 
                            (School as sl left outer join TeacherPerformance as tp on  sl.sl_id = tp.tp_slid)
                            left outer join Grade as ge on ge.ge_id = tp_geid
                            {0}
                            Group by sl_name,ge_id,ge_name,sl_sort order by sl_sort,ge_id", where), param);
        }
        /// <summary>
        /// 各学校各年份考试不及格率及优秀率比对统计
        /// </summary>
        public DataTable getStatistics_2(string school)
        {
            string where = string.Empty;
            SqlParameter param = null;
            if (school != string.Empty)
            {
                where = " WHERE sl_id=@sl_id  ";
                param = new SqlParameter("@sl_id", SqlDbType.Int);
                param.Value = school;
            }
            // Unlike the other reports, the averages here stay numeric(10,2) with no "%" suffix.
            // Grouping by school, year and term, ordered by their sort columns, gives one row per
            // school, year and term for comparison.
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text,
                string.Format(@"Select sl_name ,sy_name,tm_name ,cast(avg(tp_pass) as   numeric(10,2))   as tp_pass,cast(avg(tp_er) as   numeric(10,2)) as tp_er  From 
                                ((TeacherPerformance as tp left outer join School_Year as sy on sy.sy_id = tp.tp_syid)
                                left outer join Term as tm on tm.tm_id = tp.tp_term)
                                left outer join School as sl on sl.sl_id = tp.tp_slid
                                {0}
                                Group by sl_name,sy_id,sy_name,tm_name,tm_sort,sl_sort,sy_sort order by sl_sort,sy_sort,tm_sort
                                ", where), param);
        }
    }
}
