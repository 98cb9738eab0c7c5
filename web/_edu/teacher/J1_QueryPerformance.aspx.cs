/*
 * Drives the performance search page through server controls. On first load it fills seven
 * dropdowns from lookup services and shows an empty grid. A query click copies every criterion
 * into ViewState and shows page 1. Paging and Excel export then rerun the search from those stored
 * criteria, not from the current controls. The ViewState key q marks that a query exists; without
 * it, paging shows nothing and export only shows a message. Any request carrying cascadeSchool is
 * answered first with JSON teacher options for that school.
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


public partial class edu_teacher_J1_QueryPerformance : System.Web.UI.Page
{
    TeacherPerformance_Service service = new TeacherPerformance_Service();
    /// <summary>
    /// Rows per grid page, sent both to QueryPaging and to the pager so their page boundaries
    /// match.
    /// </summary>
    private int pagesize = 30;
    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.AdminNotLoginBack(Request);
        // Request[...] searches the query string, form, cookies and server variables. The reply's
        // state is always 1 and its value is a placeholder option followed by one option per
        // teacher, column 0 as value and column 1 as HTML-encoded text.
        if (Request["cascadeSchool"] != null)
        {
            Teacher_Service teacherService = new Teacher_Service();
            DataTable dt = teacherService.Fill(Request["cascadeSchool"].ToString());
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='' selected='selected'>选择</option>");
            foreach (DataRow dr in dt.Rows)
            {
                sb.Append(string.Format("<option value='{0}'>{1}</option>", HttpUtility.HtmlEncode(dr[0]), HttpUtility.HtmlEncode(dr[1])));
            }
            JsonObject data = new JsonObject();
            data.Accumulate("state", 1);
            data.Accumulate("value", sb.ToString());
            Response.Write(data);
            // Response.End stops the request, so the first-load work below never runs for a
            // cascade call.
            Response.End();
        }

        // On first load the grid is bound to null so it renders empty until a query runs.
        if (!IsPostBack)
        {
            bindList();
            ViewData.DataSource = null;
            ViewData.DataBind();
        }
    }
    /// <summary>
    /// Called only on first load; on postbacks the dropdowns keep the items they already hold.
    /// Every list is filled with true as the third argument to FillDwList.
    /// </summary>
    private void bindList()
    {
        //学年
        SchoolYear_Service schoolYearService = new SchoolYear_Service();
        DataTable dt = schoolYearService.Fill();
        StaticOper.FillDwList(dt, ddlSchoolYear, true);
        //学期
        Term_Service termService = new Term_Service();
        dt = termService.Fill();
        StaticOper.FillDwList(dt, ddlTerm, true);
        //年纪
        Grade_Service gradeService = new Grade_Service();
        dt = gradeService.Fill();
        StaticOper.FillDwList(dt, ddlGrade, true);
        //科目
        Subject_Service subjectService = new Subject_Service();
        dt = subjectService.Fill();
        StaticOper.FillDwList(dt, ddlSubject, true);
        //考试类型
        ExamType_Service examtypeService = new ExamType_Service();
        dt = examtypeService.Fill();
        StaticOper.FillDwList(dt, ddlExamType, true);
        //学校
        School_Service schoolService = new School_Service();
        dt = schoolService.Fill();
        StaticOper.FillDwList(dt, ddlSchool, true);
        //班级类别
        SchoolClassify_Service schoolclassService = new SchoolClassify_Service();
        dt = schoolclassService.Fill();
        StaticOper.FillDwList(dt, ddlSchoolClassify, true);
    }

    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string schoolid = ddlSchool.SelectedValue;
        string teacherID = hfteacherID.Value;
        // Term and the avg and er operators are read through Text, which for a list control
        // returns the selected value, the same as SelectedValue.
        string term = ddlTerm.Text;
        string schoolYear = ddlSchoolYear.SelectedValue;
        string sclassify = ddlSchoolClassify.SelectedValue;
        string grade = ddlGrade.SelectedValue;
        string examtype = ddlExamType.SelectedValue;
        string cls = txtClass.Text.Trim();
        string snumberExp = ddlSNumberExp.SelectedValue;
        string snumber = txtSNumber.Text.Trim();
        string subject = ddlSubject.SelectedValue;
        string avgExp = ddlavgExp.Text.Trim();
        string avg = txtavg.Text.Trim();
        string passExp = ddlpassExp.SelectedValue;
        string pass = txtpass.Text.Trim();
        string erExp = ddlerExp.Text.Trim();
        string er = txter.Text.Trim();
        string dateExp = ddlDateExp.SelectedValue;
        string cdate = txtDateTime.Text.Trim();
        string user = txtSubmitUser.Text.Trim();
        string ltname = txtLTName.Text.Trim();
        string ltIDNumber = txtLTIDNumber.Text.Trim();

        //参数纪录到客户端状态
        ViewState["schoolid"] = schoolid;
        ViewState["teacherID"] = teacherID;
        ViewState["term"] = term;
        ViewState["schoolYear"] = schoolYear;
        ViewState["sclassify"] = sclassify;
        ViewState["grade"] = grade;
        ViewState["examtype"] = examtype;
        ViewState["cls"] = cls;
        ViewState["snumberExp"] = snumberExp;
        ViewState["snumber"] = snumber;
        ViewState["subject"] = subject;
        ViewState["avgExp"] = avgExp;
        ViewState["avg"] = avg;
        ViewState["passExp"] = passExp;
        ViewState["pass"] = pass;
        ViewState["erExp"] = erExp;
        ViewState["er"] = er;
        ViewState["dateExp"] = dateExp;
        ViewState["cdate"] = cdate;
        ViewState["user"] = user;
        ViewState["ltname"] = ltname;
        ViewState["ltIDNumber"] = ltIDNumber;
        // q is set only here and cleared only in btnClear_Click. Pageing and btnExcal_Click both
        // check it before querying.
        ViewState["q"] = true;

        // A new query always starts at page 1, whatever page the pager showed before.
        Pageing(1);
    }

    /// <summary>
    /// Runs the paged query from the stored criteria and sets the pager from the out record count.
    /// Without a stored query, the grid is left as it is and the pager gets a record count of 0.
    /// Example: 65 matches at 30 per page gives RecordCount 65 with PageSize 30.
    /// </summary>
    private void Pageing(int pageindex)
    {
        int irecordcount = 0;
        if (ViewState["q"] != null)
        {
            ViewData.DataSource = service.QueryPaging(ViewState["schoolid"], ViewState["teacherID"], ViewState["term"], ViewState["schoolYear"],
                                                        ViewState["sclassify"], ViewState["grade"], ViewState["examtype"], ViewState["cls"], ViewState["snumberExp"],
                                                        ViewState["snumber"], ViewState["subject"], ViewState["avgExp"], ViewState["avg"], ViewState["passExp"],
                                                        ViewState["pass"], ViewState["erExp"], ViewState["er"], ViewState["dateExp"], ViewState["cdate"],
                                                        ViewState["user"], ViewState["ltname"], ViewState["ltIDNumber"],
                pagesize, pageindex, out irecordcount);
            ViewData.DataBind();
        }
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        PagerButtom.RecordCount = irecordcount;
    }
    protected void Pager_PageChanged(Object sender, EventArgs e)
    {
        // Uses the page index the pager has just been set to and reruns the stored query for that
        // page.
        Pageing(PagerButtom.CurrentPageIndex);
    }
    /// <summary>
    /// Only the stored criteria, the q flag, the grid and the hidden teacher id are reset. The
    /// dropdowns, text boxes and pager keep their current state.
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;
        ViewData.DataSource = null;
        ViewData.DataBind();
        ViewState["schoolid"] = null;
        ViewState["teacherID"] = null;
        ViewState["term"] = null;
        ViewState["schoolYear"] = null;
        ViewState["sclassify"] = null;
        ViewState["grade"] = null;
        ViewState["examtype"] = null;
        ViewState["cls"] = null;
        ViewState["snumberExp"] = null;
        ViewState["snumber"] = null;
        ViewState["subject"] = null;
        ViewState["avgExp"] =null;
        ViewState["avg"] = null;
        ViewState["passExp"] =null;
        ViewState["pass"] = null;
        ViewState["erExp"] = null;
        ViewState["er"] =null;
        ViewState["dateExp"] =null;
        ViewState["cdate"] =null;
        ViewState["user"] =null;
        ViewState["ltname"] =null;
        ViewState["ltIDNumber"] = null;
        hfteacherID.Value = string.Empty;
    }
    protected void btnExcal_Click(object sender, EventArgs e)
    {
        // Exports every row matching the stored criteria through QueryData, which takes no page
        // size or index. The file name carries the current time in the server culture's format.
        if (ViewState["q"] != null)
        {
            DataTable dt = service.QueryData(ViewState["schoolid"], ViewState["teacherID"], ViewState["term"], ViewState["schoolYear"],
                                                        ViewState["sclassify"], ViewState["grade"], ViewState["examtype"], ViewState["cls"], ViewState["snumberExp"],
                                                        ViewState["snumber"], ViewState["subject"], ViewState["avgExp"], ViewState["avg"], ViewState["passExp"],
                                                        ViewState["pass"], ViewState["erExp"], ViewState["er"], ViewState["dateExp"], ViewState["cdate"],
                                                        ViewState["user"], ViewState["ltname"], ViewState["ltIDNumber"]);
            ExcalHelper.ExportDataTableToExcel(dt, "教师业绩EXCAL" + DateTime.Now.ToLocalTime().ToString(),"教师业绩查询信息");
        }
        else
        {
            // Without a stored query, only a client-side message is shown and no data is read.
            StaticOper.ExeScript(this, "message('未指定查询！')");
        }
    }
}
