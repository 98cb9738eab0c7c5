/*
 * Serves the edit page for one performance record in two modes. A request carrying form fields
 * updates the record named by the id parameter and replies with JSON whose state is the string "1"
 * or "0". Otherwise the page fills param with a full option list for each lookup, then BindField
 * adds the record's current values. Jayrock's Accumulate gathers repeated keys into an array, so
 * the order matters: for keys filled by both steps, the full list comes first and the record's own
 * option second.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using RecordDataService;
using Jayrock.Json;

public partial class edu_teacher_J1_EditPerformance : System.Web.UI.Page
{
    public string labTitle;
    public JsonObject param;
    protected void Page_Load(object sender, EventArgs e)
    {
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);
        if (Request.Form.Count > 0)
        {
            // The id comes from Request.Params, so it may arrive in the query string as well as
            // the form; every other field is read from the form only.
            string ID = Request.Params.Get("id");
            string teacher = Request.Form.Get("teacher");
            string schoolyear = Request.Form.Get("schoolyear");
            string term = Request.Form.Get("term");
            string school = Request.Form.Get("school");
            string schoolClassify = Request.Form.Get("schoolclassify");
            string grade = Request.Form.Get("grade");
            string @class = Request.Form.Get("class");
            string snumber = Request.Form.Get("snumber");
            string subject = Request.Form.Get("subject");
            string avg = Request.Form.Get("avg");
            string pass = Request.Form.Get("pass");
            string er = Request.Form.Get("er");
            string examtype = Request.Form.Get("examtype");
            string user = SystemLogin.getKeyValue("@admin");

            TeacherPerformance_Service service = new TeacherPerformance_Service();
            // No transaction is used here. Update's bool becomes the strings "1" or "0", unlike
            // the numeric states of the add pages.
            bool rs = service.Update(teacher, schoolyear, term, school, schoolClassify, grade, @class, snumber, subject, avg, pass, er, examtype, ID);
            string resultstatus = rs ? "1" : "0";
            JsonObject data = new JsonObject();
            data.Accumulate("state", resultstatus);
            // Writing the JsonObject writes its text form, and Response.End stops the request so
            // no page markup follows the JSON.
            Response.Write(data);
            Response.End();
        }
        else
        {
            labTitle = " 教师业绩编辑";
            //绑定Json
            param = new JsonObject();
            param.Accumulate("schoolyear", this.bindSchoolYear());
            param.Accumulate("term", this.bindTerm());
            param.Accumulate("grade", this.bindGrade());
            param.Accumulate("subject", this.bindSubject());
            param.Accumulate("examtype", this.bindExamType());
            param.Accumulate("school", this.bindSchool());
            param.Accumulate("schoolclass", this.bindSchoolClass());

            // Runs after the lists, so schoolyear, term, grade, subject, examtype and school each
            // become a two-item array: the full list, then the record's own option. Example:
            // param["term"] becomes [full list, "<option value=\"2\">…</option>"].
            this.BindField();
        }
    }
    /// <summary>
    /// Looks up the record by the same id parameter and reads only the first returned row. When no
    /// row comes back, none of these keys are added and param holds only the lists.
    /// </summary>
    private void BindField()
    {
        string ID = Request.Params.Get("id");

        TeacherPerformance_Service service = new TeacherPerformance_Service();
        DataTable dt = service.ReturnRecord(ID);
        if (dt != null && dt.Rows.Count > 0)
        {
            DataRow dr = dt.Rows[0];
            param.Accumulate("ID", dr["ID"].ToString());
            // Each lookup field becomes a single option whose value is the stored id and whose
            // text is the matching name column, both HTML-encoded inside double-quoted attributes.
            param.Accumulate("teacher", ("<option value=\"" + HttpUtility.HtmlEncode(dr["TeacherID"]) + "\">" + HttpUtility.HtmlEncode(dr["TeacherName"]) + "</option>"));
            param.Accumulate("schoolyear", ("<option value=\"" + HttpUtility.HtmlEncode(dr["SchoolYear"]) + "\">" + HttpUtility.HtmlEncode(dr["SchoolYearName"]) + "</option>"));
            param.Accumulate("term", ("<option value=\"" + HttpUtility.HtmlEncode(dr["Term"]) + "\">" + HttpUtility.HtmlEncode(dr["TermName"]) + "</option>"));
            param.Accumulate("school", ("<option value=\"" + HttpUtility.HtmlEncode(dr["SchoolId"]) + "\">" + HttpUtility.HtmlEncode(dr["SchoolName"]) + "</option>"));
            param.Accumulate("schoolclassify", ("<option value=\"" + HttpUtility.HtmlEncode(dr["SchoolClassify"]) + "\">" + HttpUtility.HtmlEncode(dr["SchoolClassifyName"]) + "</option>"));
            param.Accumulate("grade", ("<option value=\"" + HttpUtility.HtmlEncode(dr["Grade"]) + "\">" + HttpUtility.HtmlEncode(dr["GradeName"]) + "</option>"));
            // Class, SNumber, Avg, Pass and Extremum (sent under the key er) are passed as plain
            // text, not option markup.
            param.Accumulate("class", dr["Class"].ToString());
            param.Accumulate("snumber", dr["SNumber"].ToString());
            param.Accumulate("subject", ("<option value=\"" + HttpUtility.HtmlEncode(dr["Subject"]) + "\">" + HttpUtility.HtmlEncode(dr["SubjectName"]) + "</option>"));
            param.Accumulate("avg", dr["Avg"].ToString());
            param.Accumulate("pass", dr["Pass"].ToString());
            param.Accumulate("er", dr["Extremum"].ToString());
            param.Accumulate("examtype", ("<option value=\"" + HttpUtility.HtmlEncode(dr["ExamType"]) + "\">" + HttpUtility.HtmlEncode(dr["ExamTypeName"]) + "</option>"));
        }
    }
    #region BindData
    //学年
    private string bindSchoolYear()
    {
        SchoolYear_Service service = new SchoolYear_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    //学期
    private string bindTerm()
    {
        Term_Service service = new Term_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    //年纪上
    private string bindGrade()
    {
        Grade_Service service = new Grade_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    //科目
    private string bindSubject()
    {
        Subject_Service service = new Subject_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    //考试类型
    private string bindExamType()
    {
        ExamType_Service service = new ExamType_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    // 学校
    private string bindSchool()
    {
        School_Service service = new School_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    //班级类别
    private string bindSchoolClass()
    {
        SchoolClassify_Service service = new SchoolClassify_Service();
        DataTable dt = service.Fill();
        return FillArray(dt);
    }
    /// <summary>
    /// Same option-list builder as the add pages: a selected empty-valued placeholder first, then
    /// column 0 as value and column 1 as HTML-encoded text for each row.
    /// </summary>
    private string FillArray(DataTable data)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("<option value='' selected='selected'>选择</option>");
        foreach (DataRow dr in data.Rows)
        {
            sb.Append(string.Format("<option value='{0}'>{1}</option>", HttpUtility.HtmlEncode(dr[0]), HttpUtility.HtmlEncode(dr[1])));
        }
        return sb.ToString();
    }
    #endregion
}
