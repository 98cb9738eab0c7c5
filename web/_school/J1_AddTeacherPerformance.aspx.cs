/*
 * Serves a teacher-performance entry page in two modes, chosen by whether the request carries any
 * form fields. With no form values, it looks up the signed-in user's school and builds param, a
 * JsonObject of HTML option lists (teacher, school year, term, grade, subject, exam type) plus the
 * school names, for the page markup to read. With form values, it reads a comma-separated list of
 * row indexes and inserts one performance record per row, all inside a single SQL transaction. It
 * then writes a JSON reply: state 1 with the saved indexes, or -1 with a message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using RecordDataService;
using Jayrock.Json;
using System.Data.SqlClient;
using System.Text;

public class _school_J1_AddTeacherPerformance : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Set only on the non-post branch; schoolid must be assigned before bindTeacher runs, because
    /// the teacher list is filtered by it.
    /// </summary>
    public string labTitle, schoolid,scid,sc_name;
    /// <summary>
    /// Option markup keyed by field name; it stays null on a post, because that branch always ends
    /// the response.
    /// </summary>
    public JsonObject param;
    protected void Page_Load(object sender, EventArgs e)
    {

        SystemLogin.TeacherNotLoginBack(this.Request);

        // Any form field at all selects the save branch, so a save post must include the rowindex
        // field.
        if (Request.Form.Count>0)//保存录入资料
        {

            string school_param = SystemLogin.getKeyValue("school");
            // rowindex names the suffixes of the row fields to read; for example "0,2,5" makes the
            // loop read teacher_0, teacher_2 and teacher_5, and likewise for each other field.
            string index_param = Request.Form.Get("rowindex");
            string username = SystemLogin.getKeyValue("UserName");

            //资料保存
            TeacherPerformance_Service service = new TeacherPerformance_Service();
            // Collects the indexes whose Insert returned true; a false result is not treated as an
            // error, and that row is simply left out of the reply.
            List<string> list = new List<string>();
            JsonObject json = new JsonObject();

            School_Service schoolService = new School_Service();
            DataRow schoolRow = schoolService.SelectNameAndClassify(school_param);
            // A missing school ends the request with state -1 before any connection is opened.
            if (schoolRow == null)
            {
                json.Accumulate("state", -1);
                json.Accumulate("value", "该学校已不存在！");
                Response.Write(json.ToString());
                Response.End();
                return;
            }
            // The school's classify id is stored with every inserted row alongside the school id.
            string schoolclassify_param = schoolRow["sl_scid"].ToString();
            using (SqlConnection cn = new SqlConnection(Config.getConnectionString()))
            {
                cn.Open();
                // Every row shares this transaction, so an exception on any row rolls back the
                // rows already inserted in this request.
                SqlTransaction trans = cn.BeginTransaction();
                try
                {
                    // If rowindex was not posted, Split on null throws here; the catch then rolls
                    // back and replies with state -1.
                    string[] rowIndex = index_param.Split(',');
                    foreach (string index in rowIndex)
                    {
                        // Each row gets a fresh GUID as its key, so resubmitting the same rows
                        // inserts new records rather than updating the old ones.
                        string id=Guid.NewGuid().ToString();
                        string teacher = Request.Form.Get(string.Format("teacher_{0}", index));
                        string schoolyear = Request.Form.Get(string.Format("schoolyear_{0}", index));
                        string term = Request.Form.Get(string.Format("term_{0}", index));
                        string grade = Request.Form.Get(string.Format("grade_{0}", index));
                        string cclass = Request.Form.Get(string.Format("class_{0}", index));
                        string snumber = Request.Form.Get(string.Format("snumber_{0}", index));
                        string subject = Request.Form.Get(string.Format("subject_{0}", index));
                        string avg = Request.Form.Get(string.Format("avg_{0}", index));
                        string pass = Request.Form.Get(string.Format("pass_{0}", index));
                        string er = Request.Form.Get(string.Format("er_{0}", index));
                        string examtype = Request.Form.Get(string.Format("examtype_{0}", index));

                        bool result = service.Insert(id,teacher, schoolyear, term, school_param, schoolclassify_param, grade, cclass, snumber, subject,
                            avg, pass, er, examtype,DateTime.Now.ToLocalTime().ToString(), username, trans);
                        if (result)
                        {
                            list.Add(index);
                        }
                    }
                    // Commits once, only after every row has been attempted.
                    trans.Commit();

                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    json.Accumulate("state", -1);
                    json.Accumulate("value", ex.Message);
                    Response.Write(json.ToString());
                    // Response.End aborts the request here, so the success reply below is never
                    // appended after a failure.
                    Response.End();
                }


                // Reached only after a commit; for example, rows "0,2,5" where row 2's Insert
                // returned false give the value "0,5".
                json.Accumulate("state", 1);
                json.Accumulate("value", string.Join(",", list.ToArray()));
                Response.Write(json.ToString());
                Response.End();
            }
        }
        else
        {

            schoolid = SystemLogin.getKeyValue("school");
            School_Service schoolService = new School_Service();
            DataRow dr = schoolService.SelectNameAndClassify(schoolid);
            if (dr == null)
            {
                Response.Write("该学校已不存在！");
                // Response.End stops the request, so the row lookups below never run against a
                // null row.
                Response.End();
            }
            labTitle = dr["sl_name"].ToString() + " | 教师业绩录入";
            scid = dr["sl_scid"].ToString();

            param = new JsonObject();
            // Only the teacher list depends on the school; the other lists come from EntryFill
            // calls that take no school argument.
            param.Accumulate("teacher", bindTeacher());
            param.Accumulate("schoolyear", bindSchoolYear());
            param.Accumulate("term", bindTerm());
            param.Accumulate("grade", bindGrade());
            param.Accumulate("subject", bindSubject());
            param.Accumulate("examtype", bindExamType());
            param.Accumulate("sc_name", dr["sc_name"].ToString());
            param.Accumulate("sl_name", dr["sl_name"].ToString());
        }
    }

    private string bindTeacher()
    {
        Teacher_Service service = new Teacher_Service();
        DataTable data = service.Fill(schoolid);

        return FillArray(data);
    }

    private string bindSchoolYear()
    {
        SchoolYear_Service service = new SchoolYear_Service();
        DataTable data = service.EntryFill();
        return FillArray(data);
    }

    private string bindTerm()
    {
        Term_Service service = new Term_Service();
        DataTable data = service.EntryFill();
        return FillArray(data);
    }

    private string bindGrade()
    {
        Grade_Service service = new Grade_Service();
        DataTable data = service.EntryFill();
        return FillArray(data);
    }

    private string bindSubject()
    {
        Subject_Service service = new Subject_Service();
        DataTable data = service.EntryFill();
        return FillArray(data);
    }

    private string bindExamType()
    {
        ExamType_Service service = new ExamType_Service();
        DataTable data = service.EntryFill();
        return FillArray(data);
    }



    /// <summary>
    /// Builds option markup from a table: first a preselected placeholder with an empty value, then
    /// one option per row, with column 0 as the value and column 1 as the text, both HTML-encoded.
    /// Only the first two columns are read, so every lookup table passed in must put the id first
    /// and the display name second. An empty table yields just the placeholder.
    /// </summary>
    private string FillArray(DataTable data)
    {
        StringBuilder Builder = new StringBuilder();
        Builder.Append("<option value='' selected='selected'>选择</option>");

        foreach (DataRow dr in data.Rows)
        {
            Builder.Append(string.Format("<option value='{0}'>{1}</option>", HttpUtility.HtmlEncode(dr[0]), HttpUtility.HtmlEncode(dr[1])));
        }
        return Builder.ToString();
    }


}
