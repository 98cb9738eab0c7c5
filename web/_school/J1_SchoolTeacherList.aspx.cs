/*
 * Code-behind for a school's teacher list page, combining a paged GridView of teachers, a query
 * panel that narrows the list, an add/edit form and an Excel export. On every request the school
 * id is read from the login values into hfSchool; on the first load it is also stored in
 * ViewState["school"]. btnQuery_Click copies the query criteria into ViewState and sets the flag
 * ViewState["q"]. Pageing and btnExcal_Click test that flag to choose between the saved query and
 * plain paging of the school's teachers. btnSubmit_Click inserts a teacher when hfEditID is empty,
 * updates the named record otherwise, and then rebinds the current page.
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

public class _school_J1_SchoolTeacherList : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Controls declared in the page markup. The ddlQuery, txtQuery and rblQueryState controls feed
    /// btnQuery_Click, while the txttb_ controls together with rblSex and rblState make up the
    /// add/edit form read by btnSubmit_Click.
    /// </summary>
    protected Label labTitle;
    protected Label labShoolName;
    protected DropDownList ddlQueryTeacher;
    protected DropDownList ddlQuerySex;
    protected TextBox txtQuerybirth;
    protected TextBox txtQueryidNumber;
    protected DropDownList ddlQueryStartDegree;
    protected TextBox txtQueryStartDegreeSchool;
    protected DropDownList ddlQueryEndDegree;
    protected TextBox txtQueryEndGSchool;
    protected DropDownList ddlQueryStartMajor1;
    protected DropDownList ddlQueryStartMajor2;
    protected DropDownList ddlQueryEndMajor;
    protected DropDownList ddlQueryWorkTimeExp;
    protected TextBox txtQueryWorkTime;
    protected TextBox txtQueryIDate;
    protected RadioButtonList rblQueryState;
    protected DropDownList ddlQueryTitle;
    protected Button btnClear;
    protected Button btnExcal;
    protected Button btnQuery;
    protected Button lbrs;
    protected GridView ViewData;
    protected Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected TextBox txttb_name;
    protected RequiredFieldValidator rfvtb_name;
    protected RadioButtonList rblSex;
    protected TextBox txttb_birth;
    protected RequiredFieldValidator rfvtb_birth;
    protected DropDownList txttb_nation;
    protected RequiredFieldValidator rfvtb_nation;
    protected TextBox txttb_idNumber;
    protected RequiredFieldValidator rfvtb_idNumber;
    protected DropDownList txttb_entryDegree;
    protected RequiredFieldValidator rfvtb_entryDegree;
    protected TextBox txttb_eg_school;
    protected RequiredFieldValidator rfvtb_eg_school;
    protected DropDownList txttb_FinalDegree;
    protected RequiredFieldValidator rfvtb_FinalDegree;
    protected TextBox txttb_fg_school;
    protected RequiredFieldValidator rfvtb_fg_school;
    protected DropDownList txttb_e_major;
    protected RequiredFieldValidator rfvtb_e_major;
    protected DropDownList txttb_e_major2;
    protected RequiredFieldValidator rfvtb_e_major2;
    protected DropDownList txttb_f_major;
    protected RequiredFieldValidator rfvtb_f_major;
    protected TextBox txttb_workTime;
    protected RegularExpressionValidator revtb_workTime;
    protected RequiredFieldValidator rfvtb_workTime;
    protected DropDownList txttb_title;
    protected RequiredFieldValidator rfvtb_title;
    protected RadioButtonList rblState;
    protected TextBox txttb_Note;
    protected Button btnSubmit;
    /// <summary>
    /// Empty means the form adds a new teacher; otherwise it holds the id passed to Update, and it
    /// is cleared after a successful update so the next submit inserts again.
    /// </summary>
    protected HiddenField hfEditID;
    /// <summary>
    /// School id used by the insert, the update, both duplicate checks and the unfiltered paging.
    /// </summary>
    protected HiddenField hfSchool;
    protected HtmlForm form2;

    /// <summary>
    /// A single service instance per page request, shared by every handler and by Pageing.
    /// </summary>
    RecordDataService.Teacher_Service service = new RecordDataService.Teacher_Service();
    /// <summary>
    /// Rows per page; the same value is passed to the service and to the pager, so they agree on
    /// page boundaries.
    /// </summary>
    int pagesize = 30;

    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.TeacherNotLoginBack(this.Request);
        //登陆验证
        // The school always comes from the signed-in user's cookie, never from the posted hidden field.
        hfSchool.Value = SystemLogin.getKeyValue("school");

        // Dropdowns and the first page are filled only on the initial GET; on postbacks, view
        // state restores them.
        if (!IsPostBack)
        {
            //1 设置页面id
            string id = SystemLogin.getKeyValue("school");
            if (id != null)
            {
                hfSchool.Value = id;
                // The ViewState copy is what the saved-query path passes to Query and QueryData,
                // so it must be set before any query runs.
                ViewState["school"] = id;
            }
            else
            {
                Response.Write("无效参数");
                // Response.End stops the page, so bindFill and Pageing never run without a school
                // id.
                Response.End();
            }

            //2 加载页面控件数据
            bindFill();

            //3 加载数据表格
            Pageing(1);
        }
    }


    /// <summary>
    /// Sets the page titles from the school name, then fills each dropdown from its lookup table.
    /// The degree, major and title tables are each loaded once and reused for both the query lists
    /// and the form lists, so both sides offer the same values.
    /// </summary>
    private void bindFill()
    {
        School_Service schoolService = new School_Service();
        string name = schoolService.SelectName(hfSchool.Value);
        // A null name ends the response before the labels are set.
        if (name == null)
        {
            Response.Write("该学校已不存在！");
            Response.End();
        }

        labTitle.Text = name + " | 教师列表";
        labShoolName.Text = name;
        //加载教师下拉列表
        RecordDataService.Teacher_Service teacherService = new RecordDataService.Teacher_Service();
        DataTable dt = teacherService.Fill(hfSchool.Value);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryTeacher,true);

        //加载学历下拉列表
        RecordDataService.Degree_Service degreeService = new RecordDataService.Degree_Service();
        dt = degreeService.Fill();
        RecordDataService.StaticOper.FillDwList(dt, txttb_entryDegree, true);
        RecordDataService.StaticOper.FillDwList(dt, txttb_FinalDegree, true);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryStartDegree,true);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryEndDegree, true);

        //加载专业下拉列表
        RecordDataService.Major_Service majorService = new RecordDataService.Major_Service();
        dt = majorService.Fill();
        RecordDataService.StaticOper.FillDwList(dt, txttb_e_major, true);
        RecordDataService.StaticOper.FillDwList(dt, txttb_e_major2, true);
        RecordDataService.StaticOper.FillDwList(dt, txttb_f_major, true);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryStartMajor1, true);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryStartMajor2, true);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryEndMajor,true);

        //加载职称下拉列表
        RecordDataService.Title_Service titleService = new RecordDataService.Title_Service();
        dt = titleService.Fill();
        RecordDataService.StaticOper.FillDwList(dt, txttb_title, true);
        RecordDataService.StaticOper.FillDwList(dt, ddlQueryTitle,true);
       
    }



    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        object tb_name = txttb_name.Text.Trim();
        // Stored as a bool: true only when the selected value is "1", and false for any other
        // value, including no selection.
        object sex = rblSex.SelectedValue=="1";
        object birth = txttb_birth.Text.Trim();
        DateTime date = DateTime.MinValue;
        // Birth dates are parsed with the server's culture; an unparsable value such as "abc"
        // stops the save before any database call, and the grid is not rebound.
        if(!DateTime.TryParse(birth.ToString(),out date)){
            RecordDataService.StaticOper.ExeScript(this, "message('错误 出生年月格式无效！',1);");
            return;  
        }
        object nation = txttb_nation.Text.Trim();
        object idNumber =txttb_idNumber.Text.Trim();
        object degree = txttb_entryDegree.Text.Trim();
        object degreeSchool = txttb_eg_school.Text.Trim();
        object finalDegree = txttb_FinalDegree.Text.Trim();
        object endGSchool = txttb_fg_school.Text.Trim();
        object major = txttb_e_major.Text.Trim();
        object major2 = txttb_e_major2.Text.Trim();
        object fmajor =txttb_f_major.Text.Trim();
        object workTime = txttb_workTime.Text.Trim();
        object title = txttb_title.Text.Trim();
        object state =  rblState.Text.Trim();
        object note = txttb_Note.Text.Trim();
     

        // An empty hfEditID selects insert; any other value selects update of that record.
        if (hfEditID.Value == string.Empty)
        {
            // On insert, an id number that already exists within this school blocks the save.
            if (service.IsExistIdNumber(idNumber, hfSchool.Value))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该身份证号码已存在',1);");
                return;
            }

            string id = Guid.NewGuid().ToString();
            bool result = service.Insert(id, hfSchool.Value, tb_name, sex, date, nation, idNumber, degree,
                          degreeSchool, finalDegree, endGSchool, major, major2, fmajor, workTime, title, state, note);

            if (result)
            {
                RecordDataService.StaticOper.ExeScript(this, "message('已保存');");
            }
            else
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 保存失败',1);");
            }

        }
        else
        {
            // Same duplicate rule as on insert, but this overload also receives the edited
            // record's id.
            if (service.IsExistIdNumber(idNumber,hfEditID.Value,hfSchool.Value))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该身份证号码已存在',1);");
                return;
            }

            bool result = service.Update(hfSchool.Value, tb_name, sex, date, nation, idNumber, degree,
                          degreeSchool, finalDegree, endGSchool, major, major2, fmajor,
                          workTime, title, state, note, hfEditID.Value);

            if (result)
            {
                RecordDataService.StaticOper.ExeScript(this, "message('已提交编辑')");
                // Cleared only on success, so a failed update leaves the form in edit mode for a
                // retry.
                hfEditID.Value = string.Empty;
            }
            else
            {
                RecordDataService.StaticOper.ExeScript(this, "message('保存编辑失败！');");
            }
        }
        // Rebinds the pager's current page so the grid shows the change; the early returns above
        // skip this.
        Pageing(PagerButtom.CurrentPageIndex);
    }



    //  数据加载和分页
    //------------------------
    private void Pageing(int pageindex)
    {
        // Binds one page of rows and syncs the pager. When ViewState["q"] is set, it reruns the
        // saved criteria against ViewState["school"]; otherwise it pages all teachers of hfSchool.
        // The service returns the total through recordcount, which lets the pager work out the
        // page count; for example, 65 records at 30 per page give three pages.
        int recordcount = 0;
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
                                                pagesize, pageindex, out recordcount);
            ViewData.DataBind();

        }
        else
        {
            ViewData.DataSource = service.Paging(hfSchool.Value, pagesize, pageindex, out recordcount);
            ViewData.DataBind();
        }


        // The pager is updated after binding, so it reflects the count the service just returned.
        PagerButtom.PageSize = pagesize;
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.RecordCount = recordcount;

    }

    /// <summary>
    /// Rebinds at the pager's current index; since Pageing checks ViewState["q"], any active query
    /// stays applied while paging.
    /// </summary>
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// Drops only the query flag; the saved criteria stay in ViewState but are ignored until a new
    /// query sets the flag again.
    /// </summary>
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }

    /// <summary>
    /// Clears the flag and every saved criterion except ViewState["school"], empties the grid, and
    /// then shows the first page of the unfiltered list.
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;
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
        ViewData.DataSource = null;
        ViewData.DataBind();
        Pageing(1);

    }

    /// <summary>
    /// Export works only while a query is active. QueryData takes the same criteria as Query, but
    /// no page size or index. The file name ends with the current local time.
    /// </summary>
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

             RecordDataService.ExcalHelper.ExportDataTableToExcel(dt, "教师基本信息EXCAL" + DateTime.Now.ToLocalTime().ToString(), "教师基本信息");
        }
        else
        {
            RecordDataService.StaticOper.ExeScript(this, "message('未指定查询！')");
        }
       
    }

    /// <summary>
    /// Reads every criterion as a string, with unset fields giving empty strings. Sex is mapped for
    /// the service: no selection gives "", "1" gives "True", and any other value gives "False".
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string teacher = ddlQueryTeacher.SelectedValue ;
        string sex = ddlQuerySex.SelectedValue == string.Empty ? string.Empty : ddlQuerySex.SelectedValue == "1" ? "True" : "False";
        string birth = txtQuerybirth.Text.Trim();
        string idnumber = txtQueryidNumber.Text.Trim();
        string startDegree = ddlQueryStartDegree.Text.Trim();
        string degreeSchool = txtQueryStartDegreeSchool.Text.Trim();
        string endDegree = ddlQueryEndDegree.Text.Trim();
        string endschool = txtQueryEndGSchool.Text.Trim();
        string startMajor1 = ddlQueryStartMajor1.SelectedValue ;
        string startMajor2 = ddlQueryStartMajor2.SelectedValue;
        string endmajor = ddlQueryEndMajor.SelectedValue;
        string workTimeExp = ddlQueryWorkTimeExp.Text.Trim();
        string workTime = txtQueryWorkTime.Text.Trim();
        string idate = txtQueryIDate.Text.Trim();
        string state = rblQueryState.SelectedValue;
        string title = ddlQueryTitle.SelectedValue;
        

        ViewState["teacher"] = teacher;
        ViewState["sex"] = sex;
        ViewState["birth"] = birth;
        ViewState["idnumber"] = idnumber;
        ViewState["startDegree"] = startDegree;
        ViewState["degreeSchool"] =degreeSchool;
        ViewState["endDegree"] = endDegree;
        ViewState["endSchool"] = endschool;
        ViewState["startMajor1"] = startMajor1;
        ViewState["startMajor2"] = startMajor2;
        ViewState["endMajor"] = endmajor;
        ViewState["title"] = title;
        ViewState["workTimeExp"] = workTimeExp;
        ViewState["workTime"] = workTime;
        ViewState["idate"] = idate;
        ViewState["state"] = state;

        // The flag is set only after all criteria are stored; the query then starts at page 1,
        // because the result count can differ from the previous listing.
        ViewState["q"] = true;
        Pageing(1);
    }
}
