/*
 * Lets a logged-in administrator search teacher records by school, teacher, sex, dates, degrees,
 * majors, title, work time and state. It shows the results a page at a time and can export the
 * same match to Excel. The query button copies the form into ViewState and sets the "q" flag.
 * Paging and export rebuild the search only from those ViewState values, so they repeat the last
 * submitted search rather than what the form shows now. The clear button resets the flag and the
 * values, after which export reports that no query was given and paging runs no query.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using RecordDataService;
using System.Data;
public partial class _edu_teacher_J1_QueryTeacherInfo : Page
{
    /// <summary>
    /// Shared by Pageing and the export; both pass it the same seventeen ViewState criteria in the
    /// same order, so the two stay on the same match.
    /// </summary>
    Teacher_Service service = new Teacher_Service();
    /// <summary>
    /// Rows per page requested from service.Query.
    /// </summary>
    private int pagesize = 30;
    protected void Page_Load(object sender, EventArgs e)
    {
        // Checked on every request, postbacks included, before any handler touches the data.
        SystemLogin.AdminNotLoginBack(Request);

        if (!IsPostBack)
        {
            // Dropdowns are filled only on the first request; on postback they keep their items
            // and selections through view state, so refilling here would lose the user's choices.
            bindFill();

            // The grid starts empty until a query is run.
            ViewData.DataSource = null;
            ViewData.DataBind();
        }

    }
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string school = ddlSchool.Text.Trim();
        string teacher = hfteacherID.Value;

        // Maps the sex dropdown to the text the service gets: "" stays "" (any sex), "1" becomes
        // "True", and any other value becomes "False".
        object gender = ddlSex.SelectedValue == string.Empty ? string.Empty :
            ddlSex.SelectedValue == "1" ? "True" : "False";

        string birth = txtbirth.Text.Trim();
        string idnumber = txtidNumber.Text.Trim();
        string startDegree = ddlStartDegree.Text.Trim();
        string degreeSchool = txtStartDegreeSchool.Text.Trim();
        string endDegree = ddlEndDegree.Text.Trim();
        string endSchool = txtEndGSchool.Text.Trim();
        string startMajor1 = ddlStartMajor1.SelectedValue;
        string startMajor2 = ddlStartMajor2.SelectedValue;
        string endMajor = ddlEndMajor.SelectedValue;


        string workTimeExp = ddlWorkTimeExp.Text.Trim();
        string workTime = txtWorkTime.Text.Trim();

        string idate = txtIDate.Text.Trim();

        string state = rblState.SelectedValue;

        string title = ddlTitle.SelectedValue;
        //组合查询的数据如学校 科系 等这些条件存在ViewState中，这样当用EXCAL EXCEL导出功能时用ViewState里存储的数据查询出指定的记录
        ViewState["school"] = school;
        ViewState["teacher"] = teacher;
        ViewState["sex"] = gender;
        ViewState["birth"] = birth;
        ViewState["idnumber"] = idnumber;
        ViewState["startDegree"] = startDegree;
        ViewState["degreeSchool"] = degreeSchool;
        ViewState["endDegree"] = endDegree;
        ViewState["endSchool"] = endSchool;

        ViewState["startMajor1"] = startMajor1;
        ViewState["startMajor2"] = startMajor2;
        ViewState["endMajor"] = endMajor;

        ViewState["title"] = title;

        ViewState["workTimeExp"] = workTimeExp;
        ViewState["workTime"] = workTime;

        ViewState["idate"] = idate;

        ViewState["state"] = state;

        // q records that a search has been stored; Pageing and the export both test it before
        // querying.
        ViewState["q"] = true;
        // A new search always starts on page 1.
        Pageing(1);
    }

    protected void btnExcal_Click(object sender, EventArgs e)
    {
        if (ViewState["q"] != null)
        {

            DataTable dt = service.QueryData(ViewState["school"],
            ViewState["teacher"],
            ViewState["sex"],
            ViewState["birth"],
            ViewState["idnumber"],
            ViewState["startDegree"],
            ViewState["degreeSchool"],
            ViewState["endDegree"],
            ViewState["endSchool"], 
            ViewState["startMajor1"],
            ViewState["startMajor2"],
            ViewState["endMajor"], 
            ViewState["title"],
            ViewState["workTimeExp"],
            ViewState["workTime"],
            ViewState["idate"], 
            ViewState["state"]
            );




            // The download name joins a fixed title with the current local time in its default
            // string form, so its exact text follows the server culture.
            ExcalHelper.ExportDataTableToExcel(dt, "教师基本信息EXCAL" + DateTime.Now.ToLocalTime().ToString(), "教师基本信息");



        }
        else
        {
            // Shown when export is pressed before any query or after a clear.
            StaticOper.ExeScript(this, "message('未指定查询！')");
        }

    }

    /// <summary>
    /// btnClear_Click
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        // Clearing q is what makes export and paging refuse to query; the other keys are cleared
        // so no stale criteria remain in ViewState.
        ViewState["q"] = null;

        ViewState["school"] = null;
        ViewState["teacher"] = null;
        ViewState["sex"] = null;
        ViewState["birth"] = null;
        ViewState["idnumber"] = null;
        ViewState["startDegree"] = null;
        ViewState["degreeSchool"] = null;
        ViewState["endDegree"] = null;
        ViewState["endSchool"] = null;

        ViewState["startMajor1"] = null;
        ViewState["startMajor2"] = null;
        ViewState["endMajor"] = null;

        ViewState["title"] = null;

        ViewState["workTimeExp"] = null;
        ViewState["workTime"] = null;

        ViewState["idate"] = null;


        ViewState["state"] = null;

        // Empties the grid at once, since Pageing does not rebind it when no search is stored.
        ViewData.DataSource = null;
        ViewData.DataBind();
    }

    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        // The pager has already moved to the chosen page, so its index is passed back through
        // Pageing to load that page.
        Pageing(PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// With a stored search, asks the service for one page and gets the total match count through
    /// the out parameter, then binds. Without one, count stays 0 and the pager is still set to the
    /// given page with no records.
    /// </summary>
    private void Pageing(int pageindex)
    {

        int count = 0;
        if (ViewState["q"] != null)
        {

            ViewData.DataSource = service.Query(ViewState["school"],
            ViewState["teacher"],
            ViewState["sex"],
            ViewState["birth"],
            ViewState["idnumber"],
            ViewState["startDegree"],
            ViewState["degreeSchool"],
            ViewState["endDegree"],
            ViewState["endSchool"],
            ViewState["startMajor1"],
            ViewState["startMajor2"],
            ViewState["endMajor"],
            ViewState["title"],
            ViewState["workTimeExp"],
            ViewState["workTime"],
            ViewState["idate"],
            ViewState["state"],
            pagesize,
            pageindex,
            out count);
            ViewData.DataBind();







        }
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.RecordCount = count;

    }
    /// <summary>
    /// 绑定学历，学校，专业，头衔名称等
    /// </summary>
    private void bindFill()
    {
        // Each lookup table is read once, and the same table fills every dropdown of that kind.
        // For example, degrees fill both the start and end degree lists, and majors fill all three
        // major lists.
        School_Service school_Ser = new School_Service();
        DataTable dt = school_Ser.Fill();
        StaticOper.FillDwList(dt, ddlSchool, true);
        Degree_Service degree_Ser = new Degree_Service();
        dt = degree_Ser.Fill();
        StaticOper.FillDwList(dt, ddlStartDegree, true);
        StaticOper.FillDwList(dt, ddlEndDegree, true);
        Major_Service major_Ser = new Major_Service();
        dt = major_Ser.Fill();
        StaticOper.FillDwList(dt, ddlStartMajor1, true);
        StaticOper.FillDwList(dt, ddlStartMajor2, true);
        StaticOper.FillDwList(dt, ddlEndMajor, true);
        Title_Service title_Ser = new Title_Service();
        dt = title_Ser.Fill();
        StaticOper.FillDwList(dt, ddlTitle, true);


    }

}
