/*
 * Serves the teacher performance entry page in two modes. A request with no form fields builds
 * HTML option lists for the entry form. A request with form fields saves a batch of rows and
 * answers with JSON. The batch path reads a comma-separated list of row indexes and gathers each
 * row's fields by appending the index to fixed field names. It inserts every row through one
 * SqlTransaction and replies with state 1 and the indexes that succeeded, or state -1 and the
 * exception message after a rollback.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;
using System.Text;
using Jayrock.Json;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading;
public partial class edu_teacher_J1_AddPerformance : System.Web.UI.Page
{
    /// <summary>
    /// Filled only when the request has no form fields; on a save request both stay null because
    /// the reply is written and ended first.
    /// </summary>
    public string labTitle;
    public JsonObject param;
    protected void Page_Load(object sender, EventArgs e)
    {
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);
        if (Request.Form.Count > 0)
        {
            Thread.Sleep(1000);
            string rowindex = Request.Form.Get("rowindex");

            // The saving user is read from the login helper under the key shown and is stored with
            // every inserted row.
            string user = SystemLogin.getKeyValue("@admin");
            TeacherPerformance_Service service = new TeacherPerformance_Service();

            List<string> arrsucc = new List<string>();//成功标记 更新客户端状态

            JsonObject data = new JsonObject();
            using (SqlConnection cnn = new SqlConnection(Config.getConnectionString()))
            {
                cnn.Open();
                // All inserts share this transaction, so a throw on any row rolls back the rows
                // already inserted in this batch. A false return from Insert rolls nothing back.
                SqlTransaction trans = cnn.BeginTransaction();
                try
                {
                    // If rowindex is missing, Split throws inside the try and the reply becomes
                    // state -1. Example: "0,2,5" reads teacher_0, teacher_2, teacher_5 and so on;
                    // a repeated index is read and inserted twice.
                    string[] rowIndexs = rowindex.Split(',');
                    foreach (string index in rowIndexs)
                    {
                        string ID = Guid.NewGuid().ToString();
                        string teacher = Request.Form.Get(string.Format("teacher_{0}", index));
                        string schoolyear = Request.Form.Get(string.Format("schoolyear_{0}", index));
                        string term = Request.Form.Get(string.Format("term_{0}", index));
                        string grade = Request.Form.Get(string.Format("grade_{0}", index));
                        string @class = Request.Form.Get(string.Format("class_{0}", index));
                        string snumber = Request.Form.Get(string.Format("snumber_{0}", index));
                        string subject = Request.Form.Get(string.Format("subject_{0}", index));
                        string avg = Request.Form.Get(string.Format("avg_{0}", index));
                        string pass = Request.Form.Get(string.Format("pass_{0}", index));
                        string er = Request.Form.Get(string.Format("er_{0}", index));
                        string examtype = Request.Form.Get(string.Format("examtype_{0}", index));
                        string school = Request.Form.Get(string.Format("school_{0}", index));
                        string schoolclassify = Request.Form.Get(string.Format("schoolclassify_{0}", index));
                        // The timestamp is the server's current time formatted with the current
                        // culture, so its text depends on server settings.
                        bool rs = service.Insert(ID, teacher, schoolyear, term, school,schoolclassify, grade, @class, snumber, subject, avg, pass, er, examtype, DateTime.Now.ToLocalTime().ToString(), user,trans);
                        // Example: if row 2 of "0,2,5" returns false, the reply value is "0,5" and
                        // the batch still commits.
                        if (rs)
                        {
                            arrsucc.Add(index);
                        }
                    }
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // Response.End stops the request here, so the success reply below is not also
                    // written; otherwise Accumulate would turn state and value into arrays holding
                    // both results.
                    trans.Rollback();
                    data.Accumulate("state", -1);
                    data.Accumulate("value", ex.Message);
                    Response.Write(data.ToString());
                    Response.End();
                }

                // Reached only when the try completed. If no row succeeded, value is an empty
                // string.
                data.Accumulate("state", 1);
                data.Accumulate("value", string.Join(",", arrsucc.ToArray()));
                Response.Write(data.ToString());
                Response.End();
            }
        }
        else
        {
            labTitle = " 教师业绩录入";
            //绑定Json
            param = new JsonObject();
            param.Accumulate("teacher", "<option value=''>选择</option>");
            param.Accumulate("schoolyear", this.bindSchoolYear());
            param.Accumulate("term", this.bindTerm());
            param.Accumulate("grade", this.bindGrade());
            param.Accumulate("subject", this.bindSubject());
            param.Accumulate("examtype", this.bindExamType());
            param.Accumulate("school", this.bindSchool());
            param.Accumulate("schoolclass", this.bindSchoolClass());
        }
    }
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
    /// Builds an option list whose first entry is an empty-valued placeholder marked selected, then
    /// one option per row with column 0 as value and column 1 as text, both HTML-encoded. Example:
    /// a row ("7", "A&amp;B") becomes &lt;option value='7'&gt;A&amp;amp;B&lt;/option&gt;; an empty
    /// table yields only the placeholder.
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
}
