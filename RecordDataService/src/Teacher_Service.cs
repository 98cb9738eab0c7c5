/*
 * Reads and writes teacher records in the TeacherBasic table of a SQL Server database. Every SQL
 * statement is built as text with named SqlParameters, and runs through SQLServerHepler on the
 * connection string from Config or on a transaction the caller passes in. Listing and search
 * methods read through DataFrom, a join that turns the stored lookup ids into school, degree,
 * major and title names. Query and QueryData share buildWhere, which writes optional filters into
 * a fixed sixteen-slot parameter array. setRecycle and isRestoreExistIDNumber use buildInList to
 * bind comma-separated id lists one value at a time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DataAccessHelper;

namespace RecordDataService
{
    /// <summary>
    /// Teacher table service built on SQLDataHandler; the protected overrides below supply the
    /// table name, key, key type, editable columns, source join and connection string that the base
    /// class members such as PageInfo and SelectItem are given.
    /// </summary>
    public class Teacher_Service:SQLDataHandler
    {
        /// <summary>
        /// Adds one teacher row on a connection it opens itself, and returns true when the INSERT
        /// reports at least one affected row. Arguments are untyped objects, so each value is
        /// converted to the SqlDbType declared for its parameter only when the command runs. For
        /// example, tb_sex must convert to Bit and tb_school, tb_workTime, tb_title and tb_state
        /// must convert to Int.
        /// </summary>
        public bool Insert(object tb_id, object tb_school, object tb_name, object tb_sex, object tb_birth, object tb_nation, object tb_idNumber, object tb_entryDegree, object tb_eg_school, object tb_FinalDegree, object tb_fg_school, object tb_e_major, object tb_e_major2, object tb_f_major, object tb_workTime, object tb_title, object tb_state, object tb_note)
        {
            const string Insert_Cmdtxt = @" INSERT INTO [TeacherBasic]
                                    (
                                     [tb_id],[tb_school],[tb_name],[tb_sex],[tb_birth],[tb_nation],[tb_idNumber],[tb_entryDegree],[tb_eg_school],[tb_FinalDegree],[tb_fg_school],[tb_e_major],[tb_e_major2],[tb_f_major],[tb_workTime],[tb_title],[tb_state],[tb_note] 
                                     ) 
                                    VALUES(
                                    @tb_id,@tb_school,@tb_name,@tb_sex,@tb_birth,@tb_nation,@tb_idNumber,@tb_entryDegree,@tb_eg_school,@tb_FinalDegree,@tb_fg_school,@tb_e_major,@tb_e_major2,@tb_f_major,@tb_workTime,@tb_title,@tb_state,@tb_note)";

            // SqlClient binds text-command parameters by name, so the order of param1 to param18
            // only has to cover every placeholder in Insert_Cmdtxt, not follow it.
            SqlParameter param1 = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param1.Value = tb_id;
            SqlParameter param2 = new SqlParameter("@tb_school", SqlDbType.Int);
            param2.Value = tb_school;
            SqlParameter param3 = new SqlParameter("@tb_name", SqlDbType.VarChar);
            param3.Value = tb_name;
            SqlParameter param4 = new SqlParameter("@tb_sex", SqlDbType.Bit);
            param4.Value = tb_sex;
            SqlParameter param5 = new SqlParameter("@tb_birth", SqlDbType.DateTime);
            param5.Value = tb_birth;
            SqlParameter param6 = new SqlParameter("@tb_nation", SqlDbType.VarChar);
            param6.Value = tb_nation;
            SqlParameter param7 = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
            param7.Value = tb_idNumber;
            SqlParameter param8 = new SqlParameter("@tb_entryDegree", SqlDbType.VarChar);
            param8.Value = tb_entryDegree;
            SqlParameter param9 = new SqlParameter("@tb_eg_school", SqlDbType.VarChar);
            param9.Value = tb_eg_school;
            SqlParameter param10 = new SqlParameter("@tb_FinalDegree", SqlDbType.VarChar);
            param10.Value = tb_FinalDegree;
            SqlParameter param11 = new SqlParameter("@tb_fg_school", SqlDbType.VarChar);
            param11.Value = tb_fg_school;
            SqlParameter param12 = new SqlParameter("@tb_e_major", SqlDbType.VarChar);
            param12.Value = tb_e_major;
            SqlParameter param13 = new SqlParameter("@tb_e_major2", SqlDbType.VarChar);
            param13.Value = tb_e_major2;
            SqlParameter param14 = new SqlParameter("@tb_f_major", SqlDbType.VarChar);
            param14.Value = tb_f_major;
            SqlParameter param15 = new SqlParameter("@tb_workTime", SqlDbType.Int);
            param15.Value = tb_workTime;
            SqlParameter param16 = new SqlParameter("@tb_title", SqlDbType.Int);
            param16.Value = tb_title;
            SqlParameter param17 = new SqlParameter("@tb_state", SqlDbType.Int);
            param17.Value = tb_state;
            SqlParameter param18 = new SqlParameter("@tb_note", SqlDbType.VarChar);
            param18.Value = tb_note;
            int m = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, Insert_Cmdtxt, param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11, param12, param13, param14, param15, param16, param17, param18);
            if (m > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same INSERT as the overload above, but run on the caller's transaction and its
        /// connection. The caller commits or rolls back, so a true result only means the row is
        /// pending inside that transaction.
        /// </summary>
        public bool Insert(object tb_id, object tb_school, object tb_name, object tb_sex, object tb_birth, object tb_nation, object tb_idNumber, object tb_entryDegree, object tb_eg_school, object tb_FinalDegree, object tb_fg_school, object tb_e_major, object tb_e_major2, object tb_f_major, object tb_workTime, object tb_title, object tb_state, object tb_note,SqlTransaction tran)
        {
            const string Insert_Cmdtxt = @" INSERT INTO [TeacherBasic]
                                    (
                                     [tb_id],[tb_school],[tb_name],[tb_sex],[tb_birth],[tb_nation],[tb_idNumber],[tb_entryDegree],[tb_eg_school],[tb_FinalDegree],[tb_fg_school],[tb_e_major],[tb_e_major2],[tb_f_major],[tb_workTime],[tb_title],[tb_state],[tb_note] 
                                     ) 
                                    VALUES(
                                    @tb_id,@tb_school,@tb_name,@tb_sex,@tb_birth,@tb_nation,@tb_idNumber,@tb_entryDegree,@tb_eg_school,@tb_FinalDegree,@tb_fg_school,@tb_e_major,@tb_e_major2,@tb_f_major,@tb_workTime,@tb_title,@tb_state,@tb_note)";

            SqlParameter param1 = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param1.Value = tb_id;
            SqlParameter param2 = new SqlParameter("@tb_school", SqlDbType.Int);
            param2.Value = tb_school;
            SqlParameter param3 = new SqlParameter("@tb_name", SqlDbType.VarChar);
            param3.Value = tb_name;
            SqlParameter param4 = new SqlParameter("@tb_sex", SqlDbType.Bit);
            param4.Value = tb_sex;
            SqlParameter param5 = new SqlParameter("@tb_birth", SqlDbType.DateTime);
            param5.Value = tb_birth;
            SqlParameter param6 = new SqlParameter("@tb_nation", SqlDbType.VarChar);
            param6.Value = tb_nation;
            SqlParameter param7 = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
            param7.Value = tb_idNumber;
            SqlParameter param8 = new SqlParameter("@tb_entryDegree", SqlDbType.VarChar);
            param8.Value = tb_entryDegree;
            SqlParameter param9 = new SqlParameter("@tb_eg_school", SqlDbType.VarChar);
            param9.Value = tb_eg_school;
            SqlParameter param10 = new SqlParameter("@tb_FinalDegree", SqlDbType.VarChar);
            param10.Value = tb_FinalDegree;
            SqlParameter param11 = new SqlParameter("@tb_fg_school", SqlDbType.VarChar);
            param11.Value = tb_fg_school;
            SqlParameter param12 = new SqlParameter("@tb_e_major", SqlDbType.VarChar);
            param12.Value = tb_e_major;
            SqlParameter param13 = new SqlParameter("@tb_e_major2", SqlDbType.VarChar);
            param13.Value = tb_e_major2;
            SqlParameter param14 = new SqlParameter("@tb_f_major", SqlDbType.VarChar);
            param14.Value = tb_f_major;
            SqlParameter param15 = new SqlParameter("@tb_workTime", SqlDbType.Int);
            param15.Value = tb_workTime;
            SqlParameter param16 = new SqlParameter("@tb_title", SqlDbType.Int);
            param16.Value = tb_title;
            SqlParameter param17 = new SqlParameter("@tb_state", SqlDbType.Int);
            param17.Value = tb_state;
            SqlParameter param18 = new SqlParameter("@tb_note", SqlDbType.VarChar);
            param18.Value = tb_note;
            // Passing tran instead of a connection string makes this row visible to later commands
            // on the same transaction, such as the transactional IsExistIdNumber overload, before
            // commit.
            int m = SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, Insert_Cmdtxt, param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11, param12, param13, param14, param15, param16, param17, param18);
            if (m > 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Overwrites every editable column of the row whose tb_id matches; tb_id itself is never
        /// changed and comes last in the argument list. Returns false when no row has that tb_id,
        /// because the affected-row count is then 0.
        /// </summary>
        public bool Update(object tb_school, object tb_name, object tb_sex, object tb_birth, object tb_nation, object tb_idNumber, object tb_entryDegree, object tb_eg_school, object tb_FinalDegree, object tb_fg_school, object tb_e_major, object tb_e_major2, object tb_f_major, object tb_workTime, object tb_title, object tb_state, object tb_note, object tb_id)
        {
            const string Update_Cmdtxt = @" Update [TeacherBasic] SET  [tb_school]=@tb_school,[tb_name] = @tb_name,[tb_sex] = @tb_sex,[tb_birth] = @tb_birth,
                                    [tb_nation] = @tb_nation,[tb_idNumber] = @tb_idNumber,[tb_entryDegree] = @tb_entryDegree,
                                    [tb_eg_school] = @tb_eg_school,[tb_FinalDegree] = @tb_FinalDegree,[tb_fg_school] = @tb_fg_school,
                                    [tb_e_major] = @tb_e_major,[tb_e_major2] = @tb_e_major2,[tb_f_major] = @tb_f_major,
                                    [tb_workTime] = @tb_workTime,[tb_title] = @tb_title,[tb_state]=@tb_state,[tb_note]=@tb_note WHERE [tb_id] = @tb_id";

            SqlParameter param1 = new SqlParameter("@tb_school", SqlDbType.Int);
            param1.Value = tb_school;
            SqlParameter param2 = new SqlParameter("@tb_name", SqlDbType.VarChar);
            param2.Value = tb_name;
            SqlParameter param3 = new SqlParameter("@tb_sex", SqlDbType.Bit);
            param3.Value = tb_sex;
            SqlParameter param4 = new SqlParameter("@tb_birth", SqlDbType.DateTime);
            param4.Value = tb_birth;
            SqlParameter param5 = new SqlParameter("@tb_nation", SqlDbType.VarChar);
            param5.Value = tb_nation;
            SqlParameter param6 = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
            param6.Value = tb_idNumber;
            SqlParameter param7 = new SqlParameter("@tb_entryDegree", SqlDbType.VarChar);
            param7.Value = tb_entryDegree;
            SqlParameter param8 = new SqlParameter("@tb_eg_school", SqlDbType.VarChar);
            param8.Value = tb_eg_school;
            SqlParameter param9 = new SqlParameter("@tb_FinalDegree", SqlDbType.VarChar);
            param9.Value = tb_FinalDegree;
            SqlParameter param10 = new SqlParameter("@tb_fg_school", SqlDbType.VarChar);
            param10.Value = tb_fg_school;
            SqlParameter param11 = new SqlParameter("@tb_e_major", SqlDbType.VarChar);
            param11.Value = tb_e_major;
            SqlParameter param12 = new SqlParameter("@tb_e_major2", SqlDbType.VarChar);
            param12.Value = tb_e_major2;
            SqlParameter param13 = new SqlParameter("@tb_f_major", SqlDbType.VarChar);
            param13.Value = tb_f_major;
            SqlParameter param14 = new SqlParameter("@tb_workTime", SqlDbType.Int);
            param14.Value = tb_workTime;
            SqlParameter param15 = new SqlParameter("@tb_title", SqlDbType.Int);
            param15.Value = tb_title;
            SqlParameter param16 = new SqlParameter("@tb_state", SqlDbType.Int);
            param16.Value = tb_state;
            SqlParameter param17 = new SqlParameter("@tb_note", SqlDbType.VarChar);
            param17.Value = tb_note;
            // The key parameter is VarChar, matching KeyType, so teacher ids are compared as
            // strings.
            SqlParameter param18 = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param18.Value = tb_id;
            int m = SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(), CommandType.Text, Update_Cmdtxt, param1, param2, param3, param4, param5, param6, param7, param8, param9, param10, param11, param12, param13, param14, param15, param16, param17, param18);
            if (m > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Supplies the base class with the same connection string every method here uses directly
        /// through Config.
        /// </summary>
        protected override string ConnectionString()
        {
            return Config.getConnectionString();
        }


        /// <summary>
        /// Builds the FROM clause for read queries. It left-joins Title, School, Degree twice and
        /// Major three times, so a teacher with a missing or unmatched lookup id still appears,
        /// with NULL names. The second Degree join and the second and third Major joins go through
        /// derived tables that rename de_id/de_name and mr_id/mr_name (final_deName, mr_name2,
        /// fmr_name). This keeps the column names apart, so select lists can name them without
        /// table prefixes.
        /// </summary>
        protected override string DataFrom()
        {
            return @"((((((TeacherBasic as basic left outer join Title as title on basic.tb_title = title.te_id) 
                    left outer join Degree as de1 on  basic.tb_entryDegree = de1.de_id)
                    left outer join (Select de_id as final_deid, de_name as final_deName  From Degree) as de2 on basic.tb_FinalDegree = de2.final_deid)
                    left outer join Major as major1 on basic.tb_e_major  =major1.mr_id)
                    left outer join (Select mr_id as mr_id2,mr_name as mr_name2 From Major) as major2 on basic.tb_e_major2 = major2.mr_id2)
                    left outer join (Select mr_id as fmr_id,mr_name as fmr_name From Major) as fmajor on basic.tb_f_major = fmajor.fmr_id)
                    left outer join  School as sl on basic.tb_school = sl.sl_id
                " ;
        }

        /// <summary>
        /// Key column name handed to the base class; it must stay consistent with KeyType.
        /// </summary>
        protected override string DataKey()
        {
            return "tb_id";
        }

        protected override string DataTableName()
        {
            return "TeacherBasic";
        }

        /// <summary>
        /// Raw stored columns, ids rather than joined names, used by SelectEditItem to load a row
        /// for editing; the list matches the INSERT column list.
        /// </summary>
        protected override string EditColumns()
        {
            return "[tb_id],[tb_school],[tb_name], [tb_sex], [tb_birth], [tb_nation], [tb_idNumber], [tb_entryDegree], [tb_eg_school], [tb_FinalDegree], [tb_fg_school], [tb_e_major], [tb_e_major2], [tb_f_major], [tb_workTime], [tb_title], [tb_state],[tb_note]";
        }

        protected override System.Data.SqlDbType KeyType()
        {
            return SqlDbType.VarChar;
        }


        public DataTable Paging(object school,  int pagesize, int pageindex, out int count)
        {
            SqlParameter[] param = new SqlParameter[1];

            // The school value is bound as Int, so a non-numeric school fails when the command
            // runs.
            SqlParameter param1 = new SqlParameter("tb_school", SqlDbType.Int);
            param1.Value = school;
            param[0] = param1;

            DataTable dt = PageInfo(pageindex, pagesize, "tb_id,sl_name,tb_name,tb_sex,tb_birth,tb_nation,tb_idNumber,de_name,tb_eg_school,final_deName,tb_fg_school,mr_name,mr_name2,fmr_name,tb_workTime,te_name,tb_state,tb_idate", "tb_name,tb_id", "tb_name desc,tb_id desc", "tb_school = @tb_school", param, out count);
            if (dt.Rows.Count > 0)
            {
                // Only sets the sort of DefaultView, so grids bound to the view see the page
                // ascending by name then id, while dt.Rows keeps the order the query returned.
                dt.DefaultView.Sort = "tb_name,tb_id";
            }
            return dt;
        }

        /// <summary>
        /// Changes only tb_state of one teacher, storing the enum's integer value. Returns false
        /// when the id matches no row.
        /// </summary>
        public bool setState(string teacherID, TeacherStateType state)
        {
            const string Cmdtxt = "Update TeacherBasic set tb_state=@tb_state Where tb_id=@tb_id";
            SqlParameter param1=new SqlParameter("@tb_state",SqlDbType.Int);
            param1.Value =(int) state;
            SqlParameter param2 = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param2.Value = teacherID;
            int m=   SQLServerHepler.ExecuteNonQuery(Config.getConnectionString(),CommandType.Text,Cmdtxt,param1,param2);
            if (m > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Reports whether any teacher in the given school already has this id number. SELECT 1
        /// WHERE EXISTS yields either one row holding 1 or no row at all, and the check relies on
        /// the scalar result being null for no row. The same id number in a different school does
        /// not count.
        /// </summary>
        public bool IsExistIdNumber(object tb_idnumber, object schoolid)
        {
            string Cmdtxt = "SELECT 1 WHERE EXISTS(Select * From TeacherBasic where tb_idNumber=@tb_idNumber AND tb_school=@tb_school)";
            SqlParameter param = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
            param.Value = tb_idnumber;
            SqlParameter param2 = new SqlParameter("@tb_school", SqlDbType.Int);
            param2.Value = schoolid;
           object m = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, Cmdtxt, param,param2);
           if (m != null)
               return true;
           else
               return false;
        }

        public bool IsExistIdNumber(object tb_idnumber, string tb_id, string schoolid)
        {
            string Cmdtxt = "SELECT 1  WHERE EXISTS(Select * From TeacherBasic where tb_idNumber=@tb_idNumber AND tb_id<>@tb_id AND tb_school=@tb_school)";
            SqlParameter param = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
            param.Value = tb_idnumber;
            SqlParameter param2 = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param2.Value = tb_id;
            SqlParameter param3 = new SqlParameter("@tb_school", SqlDbType.Int);
            param3.Value = schoolid;
            object m = SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, Cmdtxt, param,param2,param3);
            if (m != null)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Same per-school check as the first overload, run on the caller's transaction. This lets
        /// it see rows inserted earlier in that transaction, for example when several teachers are
        /// added together and two share an id number.
        /// </summary>
        public bool IsExistIdNumber(object tb_idnumber, object schoolid, SqlTransaction tran)
        {
            string Cmdtxt = "SELECT 1 WHERE EXISTS(Select * From TeacherBasic where tb_idNumber=@tb_idNumber AND tb_school=@tb_school)";
            SqlParameter param = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
            param.Value = tb_idnumber;
            SqlParameter param2 = new SqlParameter("@tb_school", SqlDbType.Int);
            param2.Value = schoolid;
            object m = SQLServerHepler.ExecuteScalar(tran, CommandType.Text, Cmdtxt, param,param2);
            if (m != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Loads the editable raw columns of one teacher through the base SelectItem, keyed by
        /// DataKey.
        /// </summary>
        public DataRow SelectEditItem(string editID)
        {
            return SelectItem(editID,EditColumns());
        }

        /// <summary>
        /// Lists id, name and state for every teacher of a school, ordered by name. The school text
        /// is bound as Int, so it must be numeric.
        /// </summary>
        public DataTable getTeacherNodes(string school)
        {
            string Cmdtxt = "Select tb_id,tb_name,tb_state From TeacherBasic where tb_school=@tb_school order by tb_name  ";
            SqlParameter param = new SqlParameter("@tb_school", SqlDbType.Int);
            param.Value = school;
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, Cmdtxt, param);
        }

        /// <summary>
        /// Reads one teacher with joined display names, with school, degree, major and title names
        /// in place of ids, by combining this column list with DataFrom.
        /// </summary>
        public DataRow SelectLookItem(string tbid)
        {
            string Cmdtxt = string.Format("Select {0} From {1} where tb_id=@tb_id",
                "tb_id,sl_name,tb_name,tb_sex,tb_birth,tb_nation,tb_idNumber,de_name,tb_eg_school,final_deName,tb_fg_school,mr_name,mr_name2,fmr_name,tb_workTime,te_name,tb_state,tb_note",
                DataFrom());

            SqlParameter param = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param.Value = tbid;
            return SQLServerHepler.DataRow(Config.getConnectionString(), CommandType.Text, Cmdtxt, param);
        }

        /// <summary>
        /// Same school filter and name order as getTeacherNodes, but only id and name, for simple
        /// pick lists.
        /// </summary>
        public DataTable Fill(string school)
        {
            string Cmdtxt = "Select tb_id,tb_name From TeacherBasic where tb_school=@tb_school Order by tb_name";
            SqlParameter param = new SqlParameter("@tb_school",SqlDbType.Int);
            param.Value = school;
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, Cmdtxt, param);
        }

        /// <summary>
        /// Returns school id and name, teacher name and the school's classification for one
        /// teacher. The joins are inner, so no row comes back when the teacher's school or that
        /// school's School_Classify entry does not exist.
        /// </summary>
        public DataRow SelectNameAndSchoolAndSchoolClass(string teacherID)
        {
            string Cmdtxt = "Select [sl_id],[sl_name],[tb_name],[sc_id],[sc_name] From (TeacherBasic as tb inner join School as sl on tb.tb_school = sl.sl_id) inner join School_Classify as sc on sl.sl_scid=sc.sc_id  where tb_id=@tb_id ";
            SqlParameter param = new SqlParameter("@tb_id", SqlDbType.VarChar);
            param.Value = teacherID;
            DataRow item = SQLServerHepler.DataRow(Config.getConnectionString(), CommandType.Text, Cmdtxt, param);
            return item;
        }

        /// <summary>
        /// Paged search over any mix of the optional filters, each applied only when its argument
        /// is non-empty. The result is declared object but is the DataTable from PageInfo, and
        /// count receives the total PageInfo reports.
        /// </summary>
        public object Query(object school,object teacher, object sex, object birth, object idnumber, object startDegree, object degreeSchool, object endDegree, object endSchool, object startMajor1, object startMajor2, object endMajor, object title, object workTimeExp, object workTime, object idate, object state, int pagesize, int pageindex, out int count)
        {
            StringBuilder where = new StringBuilder();
            // Sixteen slots, one per filter in buildWhere. Slots for unused filters stay null, and
            // the array is passed to PageInfo as is.
            SqlParameter[] param = new SqlParameter[16];

            buildWhere(where, param, school,teacher, sex, birth, idnumber, startDegree, degreeSchool, endDegree, endSchool, startMajor1, startMajor2, endMajor, title, workTimeExp, workTime, idate, state);
            // buildWhere ends every condition with "AND ", so the last four characters are cut
            // off. For example, school and sex set gives "tb_school = @tb_school AND tb_sex =
            // @tb_sex AND ", which becomes "tb_school = @tb_school AND tb_sex = @tb_sex ". No
            // filters leaves an empty string.
            string whereResult = where.Length > 0 ? where.Remove(where.Length - 4, 4).ToString() : "";

            DataTable dt = PageInfo(pageindex, pagesize, "tb_id,sl_name,tb_name,tb_sex,tb_birth,tb_nation,tb_idNumber,de_name,tb_eg_school,final_deName,tb_fg_school,mr_name,mr_name2,fmr_name,tb_workTime,te_name,tb_state,tb_idate", "tb_name,tb_id", " tb_name desc,tb_id desc",whereResult, param, out count);
            if (dt.Rows.Count > 0)
            {
                // As in Paging, this only orders DefaultView ascending, not the Rows collection.
                dt.DefaultView.Sort = "tb_name,tb_id";
            }
            return dt;
        }

        /// <summary>
        /// Same filters as Query but unpaged. It returns every matching row with display-ready
        /// captions for export: sex 1 and other values map to two labels, state 0, 1 and 2 map to
        /// three labels, and any other state gives NULL because the CASE has no ELSE.
        /// </summary>
        public DataTable QueryData(object school, object teacher, object sex, object birth, object idnumber, object startDegree, object degreeSchool, object endDegree, object endSchool, object startMajor1, object startMajor2, object endMajor, object title, object workTimeExp, object workTime, object idate, object state)
        {
            StringBuilder where = new StringBuilder();
            SqlParameter[] param = new SqlParameter[16];
            buildWhere(where, param, school, teacher, sex, birth, idnumber, startDegree, degreeSchool, endDegree, endSchool, startMajor1, startMajor2, endMajor, title, workTimeExp, workTime, idate, state);
            string whereResult = where.Length > 0 ? where.Remove(where.Length - 4, 4).ToString() : "";
        

            // Placeholders are select list, FROM join, the WHERE keyword, conditions and ORDER BY
            // columns. {2} is blank when there are no conditions, so the statement stays valid
            // without filters.
            string sql = "Select {0} From {1} {2} {3} ORDER BY {4}";
            // Convert style 23 renders tb_birth as yyyy-mm-dd text, so the export carries the date
            // without a time part.
            string selectSql = string.Format(sql,
           "sl_name as '所在学校',tb_name as '教师姓名',Case tb_sex  WHEN 1 THEN '男' ELSE '女' END as  '性别',Convert(varchar(14),tb_birth,23) as '出生年月',tb_nation as '民族',tb_idNumber as '身份证号码',de_name as '入职学历',tb_eg_school as '入职毕业学校',final_deName as '最终学历',tb_fg_school as '最终毕业学校',mr_name as '入职所学专业',mr_name2 as '入职所学专业(2)',fmr_name as '最终所学专业',tb_workTime as '参加工作时间',te_name as '职称',Case tb_state WHEN 0 THEN '在职' WHEN 1 THEN '离职' WHEN 2 THEN '退休' END as '状态',tb_idate '录入时间'",
           DataFrom(),
           whereResult == string.Empty ? "" : " WHERE ",
           whereResult,
           "tb_idNumber ,tb_id"
           );      
            DataTable dt = SQLServerHepler.DataTable(Config.getConnectionString(),CommandType.Text, selectSql, param);
            return dt;
        }

        /// <summary>
        /// Fills where with "condition AND " fragments and puts each matching parameter at a fixed
        /// index 0 to 15, in the order the filters are tested. Every filter argument is tested with
        /// ToString, so none may be null; an empty string means "not used". Only the school, id
        /// number, degree, major, title, work time, state and other values are written to SQL as
        /// parameters. The only text spliced in directly is the whitelisted work-time operator.
        /// </summary>
        private void buildWhere(StringBuilder @where, SqlParameter[] param, object school, object teacher, object sex, object birth, object idnumber, object startDegree, object degreeSchool, object endDegree, object endSchool, object startMajor1, object startMajor2, object endMajor, object title, object workTimeExp, object workTime, object idate, object state)
        {
            if (school.ToString() != string.Empty)
            {
                @where.Append("tb_school = @tb_school AND ");
                SqlParameter param1= new SqlParameter("@tb_school", SqlDbType.Int);
                param1.Value=school;
                param[0] = param1;
            }
            if (teacher.ToString() != string.Empty)
            {
                @where.Append("tb_id = @tb_id AND ");
                SqlParameter param2 = new SqlParameter("@tb_id", SqlDbType.VarChar);
                param2.Value = teacher;
                param[1]=param2;
            }
            if (sex.ToString() != string.Empty)
            {
                @where.Append("tb_sex = @tb_sex AND ");
                SqlParameter param3 = new SqlParameter("@tb_sex", SqlDbType.Bit);
                param3.Value = sex;
                param[2]=param3;
            }
            if (birth.ToString() != string.Empty)
            {
                @where.Append("tb_birth = @tb_birth AND ");
                SqlParameter param4 = new SqlParameter("@tb_birth", SqlDbType.DateTime);
                param4.Value = birth;
                param[3] = param4;
            }
            if (idnumber.ToString() != string.Empty)
            {
                // The id-number filter is a substring match: "123" becomes the pattern %123% and
                // matches any id number containing it.
                @where.Append("tb_idNumber like @tb_idNumber AND ");
                SqlParameter param5 = new SqlParameter("@tb_idNumber", SqlDbType.VarChar);
                param5.Value = string.Format("%{0}%", idnumber);
                param[4] = param5;
            }
            if (startDegree.ToString() != string.Empty)
            {
                @where.Append("tb_entryDegree = @tb_entryDegree AND ");
                SqlParameter param6 = new SqlParameter("@tb_entryDegree", SqlDbType.Int);
                param6.Value = startDegree;
                param[5] = param6;
            }
            if (degreeSchool.ToString() != string.Empty)
            {
                @where.Append("tb_eg_school = @tb_eg_school AND ");
                SqlParameter param7 = new SqlParameter("@tb_eg_school", SqlDbType.VarChar);
                param7.Value = degreeSchool;
                param[6]=param7;
            }
            if (endDegree.ToString() != string.Empty)
            {
                @where.Append("tb_FinalDegree = @tb_FinalDegree AND ");
                SqlParameter param8 = new SqlParameter("@tb_FinalDegree", SqlDbType.Int);
                param8.Value = endDegree;
                param[7]=param8;
            }
            if (endSchool.ToString() != string.Empty)
            {
                @where.Append("tb_fg_school = @tb_fg_school AND ");
                SqlParameter param9 = new SqlParameter("@tb_fg_school", SqlDbType.VarChar);
                param9.Value = endSchool;
                param[8]=param9;
            }
            if (startMajor1.ToString() != string.Empty)
            {
                @where.Append("tb_e_major = @tb_e_major AND ");
                SqlParameter param10 = new SqlParameter("@tb_e_major", SqlDbType.Int);
                param10.Value = startMajor1;
                param[9] = param10;
            }
            if (startMajor2.ToString() != string.Empty)
            {
                @where.Append("tb_e_major2 = @tb_e_major2 AND ");
                SqlParameter param11 = new SqlParameter("@tb_e_major2", SqlDbType.Int);
                param11.Value = startMajor2;
                param[10]=param11;
            }
            if (endMajor.ToString() != string.Empty)
            {
                @where.Append("tb_f_major = @tb_f_major AND ");
                SqlParameter param12 = new SqlParameter("@tb_f_major", SqlDbType.Int);
                param12.Value = endMajor;
                param[11] = param12;
            }
            if (title.ToString() != string.Empty)
            {
                @where.Append("tb_title = @tb_title AND ");
                SqlParameter param13 = new SqlParameter("@tb_title", SqlDbType.Int);
                param13.Value = title;
                param[12]=param13;
            }
            // workTimeExp is read only when workTime is given, and it is the one piece of caller
            // text placed into the SQL itself.
            if (workTime.ToString() != string.Empty)
            {
                string workTimeOperator = Convert.ToString(workTimeExp).Trim();
                // Anything outside the seven comparison operators falls back to "=". For example,
                // ">=" with workTime 10 gives "tb_workTime >= @tb_workTime", while "LIKE" or an
                // empty operator gives "tb_workTime = @tb_workTime".
                if (Array.IndexOf(new string[] { "=", "<>", "!=", ">", ">=", "<", "<=" }, workTimeOperator) < 0)
                    workTimeOperator = "=";
                @where.Append(string.Format("tb_workTime {0} @tb_workTime AND ", workTimeOperator));
                SqlParameter param14 = new SqlParameter("@tb_workTime", SqlDbType.Int);
                param14.Value = workTime;
                param[13] = param14;
            }
            if (idate.ToString() != string.Empty)
            {
                // tb_idate is converted to text with style 20 before the comparison, rather than
                // compared as a stored datetime.
                @where.Append("Convert(varchar(20),tb_idate,20) = @tb_idate AND ");
                SqlParameter param15 = new SqlParameter("@tb_idate", SqlDbType.DateTime);
                param15.Value = idate;
                param[14]=param15;
            }
            if (state.ToString() != string.Empty)
            {
                @where.Append("tb_state = @tb_state AND ");
                SqlParameter param16 = new SqlParameter("@tb_state", SqlDbType.Int);
                param16.Value = state;
                param[15] = param16;
            }
        }

        private static string buildInList(string list, string prefix, List<SqlParameter> parameters)
        {
            StringBuilder names = new StringBuilder();
            string[] items = (list ?? string.Empty).Split(',');
            for (int i = 0; i < items.Length; i++)
            {
                string item = items[i].Trim().Trim('\'');
                if (item == string.Empty)
                    continue;
                string name = "@" + prefix + i;
                SqlParameter param = new SqlParameter(name, SqlDbType.VarChar);
                param.Value = item;
                parameters.Add(param);
                if (names.Length > 0)
                    names.Append(",");
                names.Append(name);
            }
            // A null or all-empty list returns "NULL", so the caller's IN (NULL) matches no rows
            // instead of producing invalid SQL.
            return names.Length > 0 ? names.ToString() : "NULL";
        }

        /// <summary>
        /// Fetches display rows for the given teacher ids for spreadsheet output, with birth
        /// formatted as yyyy-mm-dd. An empty key list returns an empty table because buildInList
        /// yields IN (NULL).
        /// </summary>
        public DataTable SelectExcalWriterInfos(string keys)
        {
            List<SqlParameter> keyParams = new List<SqlParameter>();
            string Cmdtxt = string.Format(@"Select {0} From {1} where tb_id in ({2})",
                @"tb_id,sl_name,tb_name,tb_sex,Convert(varchar(10),tb_birth,23)as tb_birth,tb_nation,tb_idNumber,de_name,tb_eg_school,final_deName,
                            tb_fg_school,mr_name,mr_name2,fmr_name,tb_workTime,te_name,tb_state",
                DataFrom(),
                buildInList(keys, "key", keyParams));
            return SQLServerHepler.DataTable(Config.getConnectionString(), CommandType.Text, Cmdtxt, keyParams.ToArray());
        }
        
        /// <summary>
        /// 将记录设置为回收站记录
        /// </summary>
        public int setRecycle(string deleteList)
        {
            // Moves the listed teachers into TeacherBasicRecycleBin by copying their rows and then
            // deleting them from TeacherBasic, both inside one transaction. Either both steps take
            // effect or neither does. Returns the number of rows copied, or 0 after any failure.
            int result = 0;
            using (SqlConnection conn = new SqlConnection(Config.getConnectionString()))
            {
                conn.Open();
                System.Data.SqlClient.SqlTransaction tran = conn.BeginTransaction();
                try
                {
                    List<SqlParameter> insertParams = new List<SqlParameter>();
                    // The copy must run before the delete, because it reads the rows from
                    // TeacherBasic; swapping the two would copy nothing.
                    string sql1 = string.Format(@"INSERT INTO TeacherBasicRecycleBin([tb_id],[tb_school],[tb_name], [tb_sex], [tb_birth], [tb_nation], [tb_idNumber], [tb_entryDegree], [tb_eg_school], [tb_FinalDegree], [tb_fg_school], [tb_e_major], [tb_e_major2], [tb_f_major], [tb_workTime], [tb_title], [tb_state],[tb_note]) SELECT [tb_id],[tb_school],[tb_name], [tb_sex], [tb_birth], [tb_nation], [tb_idNumber], [tb_entryDegree], [tb_eg_school], [tb_FinalDegree], [tb_fg_school], [tb_e_major], [tb_e_major2], [tb_f_major], [tb_workTime], [tb_title], [tb_state],[tb_note] FROM TeacherBasic WHERE tb_id IN({0})", buildInList(deleteList, "id", insertParams));
                    result = SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, sql1, insertParams.ToArray());

                    // A second parameter list is built from the same deleteList because a
                    // SqlParameter can belong to only one command's parameter collection. Reusing
                    // insertParams for the delete would throw.
                    List<SqlParameter> deleteParams = new List<SqlParameter>();
                    string sql2 = string.Format("DELETE  FROM TeacherBasic where tb_id in({0})", buildInList(deleteList, "id", deleteParams));
                    // The delete's row count is not checked, so the returned result reflects the
                    // copy step only.
                    SQLServerHepler.ExecuteNonQuery(tran, CommandType.Text, sql2, deleteParams.ToArray());

                    tran.Commit();
                }
                catch (System.Exception)
                {
                    // Any exception from either statement or from Commit lands here. The
                    // transaction is rolled back, so no teacher is left half-moved, and the caller
                    // sees 0.
                    tran.Rollback();
                    result = 0;
                }

                return result;
            }
        }


        /// <summary>
        /// Before restoring recycled teachers, reports whether any listed recycle-bin record has an
        /// id number that already belongs to a row in TeacherBasic. Unlike IsExistIdNumber, this
        /// check is not limited to one school. An empty list gives IN (NULL), finds nothing and
        /// returns false.
        /// </summary>
        public bool isRestoreExistIDNumber(string restoreList)
        {
            List<SqlParameter> restoreParams = new List<SqlParameter>();
            string sql = string.Format("SELECT 1 WHERE Exists(SELECT * FROM  TeacherBasic AS tr INNER JOIN TeacherBasicRecycleBin AS tbrb ON tr.tb_idNumber = tbrb.tb_idNumber where tbrb.tb_id in({0}) )",buildInList(restoreList, "id", restoreParams));
            object m= SQLServerHepler.ExecuteScalar(Config.getConnectionString(), CommandType.Text, sql, restoreParams.ToArray());
            if (m == null)
            {
                return false;
            }
            else
                return true;
        }
    }
}
