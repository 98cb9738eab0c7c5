/*
 * Lists, filters, creates, edits, views and deletes the teacher records of one school. The school
 * id comes from the "id" request value on first load and is then kept in both hfSchool and
 * ViewState["school"]. Every grid load goes through Pageing, which runs a filtered query when
 * ViewState["q"] is set and a plain school listing otherwise; btnQuery_Click stores the filter
 * values and sets that flag, and btnClear_Click resets them. The edit form inserts when hfEditID
 * is empty and updates that record when lbUpdate_Click has set it. Row actions act on the checked
 * "cbselect" boxes of the grid page now shown.
 */
namespace ASP {
using System;
using System.Text;
using System.Web;
using System.Web.Caching;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Generic;

using System.Data;
using RecordDataService;
using Wuqi.Webdiyer;


public class _edu_teacher_J1_ShoolTeacher : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    protected System.Web.UI.WebControls.Label labTitle;
    
    protected System.Web.UI.WebControls.Label labShoolName;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryTeacher;
    
    protected System.Web.UI.WebControls.DropDownList ddlQuerySex;
    
    protected System.Web.UI.WebControls.TextBox txtQuerybirth;
    
    protected System.Web.UI.WebControls.TextBox txtQueryidNumber;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryStartDegree;
    
    protected System.Web.UI.WebControls.TextBox txtQueryStartDegreeSchool;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryEndDegree;
    
    protected System.Web.UI.WebControls.TextBox txtQueryEndGSchool;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryStartMajor1;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryStartMajor2;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryEndMajor;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryWorkTimeExp;
    
    protected System.Web.UI.WebControls.TextBox txtQueryWorkTime;
    
    protected System.Web.UI.WebControls.TextBox txtQueryIDate;
    
    protected System.Web.UI.WebControls.RadioButtonList rblQueryState;
    
    protected System.Web.UI.WebControls.DropDownList ddlQueryTitle;
    
    protected System.Web.UI.WebControls.Button btnClear;
    
    protected System.Web.UI.WebControls.Button btnExcal;
    
    protected System.Web.UI.WebControls.Button btnQuery;
    
    protected System.Web.UI.WebControls.Button btnDelete;
    
    protected System.Web.UI.WebControls.Button lbUpdate;
    
    protected System.Web.UI.WebControls.Button btnLook;
    
    protected System.Web.UI.WebControls.Button lbrs;
    
    protected System.Web.UI.WebControls.GridView ViewData;
    
    protected Wuqi.Webdiyer.AspNetPager PagerButtom;
    
    protected System.Web.UI.WebControls.DropDownList txtSchool;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    
    protected System.Web.UI.WebControls.TextBox txttb_name;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_name;
    
    protected System.Web.UI.WebControls.RadioButtonList rblSex;
    
    protected System.Web.UI.WebControls.TextBox txttb_birth;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_birth;
    
    protected System.Web.UI.WebControls.DropDownList txttb_nation;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_nation;
    
    protected System.Web.UI.WebControls.TextBox txttb_idNumber;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_idNumber;
    
    protected System.Web.UI.WebControls.DropDownList txttb_entryDegree;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_entryDegree;
    
    protected System.Web.UI.WebControls.TextBox txttb_eg_school;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_eg_school;
    
    protected System.Web.UI.WebControls.DropDownList txttb_FinalDegree;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_FinalDegree;
    
    protected System.Web.UI.WebControls.TextBox txttb_fg_school;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_fg_school;
    
    protected System.Web.UI.WebControls.DropDownList txttb_e_major;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_e_major;
    
    protected System.Web.UI.WebControls.DropDownList txttb_e_major2;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_e_major2;
    
    protected System.Web.UI.WebControls.DropDownList txttb_f_major;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_f_major;
    
    protected System.Web.UI.WebControls.TextBox txttb_workTime;
    
    protected System.Web.UI.WebControls.RegularExpressionValidator revtb_workTime;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_workTime;
    
    protected System.Web.UI.WebControls.DropDownList txttb_title;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator rfvtb_title;
    
    protected System.Web.UI.WebControls.RadioButtonList rblState;
    
    protected System.Web.UI.WebControls.TextBox txttb_Note;
    
    protected System.Web.UI.WebControls.Button btnSubmit;
    
    protected System.Web.UI.WebControls.HiddenField hfEditID;
    
    protected System.Web.UI.WebControls.Label Labtb_school;
    
    protected System.Web.UI.WebControls.Label Labtb_name;
    
    protected System.Web.UI.WebControls.Label Labtb_sex;
    
    protected System.Web.UI.WebControls.Label Labtb_birth;
    
    protected System.Web.UI.WebControls.Label Labtb_nation;
    
    protected System.Web.UI.WebControls.Label Labtb_idNumber;
    
    protected System.Web.UI.WebControls.Label Labtb_entryDegree;
    
    protected System.Web.UI.WebControls.Label Labtb_eg_school;
    
    protected System.Web.UI.WebControls.Label Labtb_FinalDegree;
    
    protected System.Web.UI.WebControls.Label Labtb_fg_school;
    
    protected System.Web.UI.WebControls.Label Labtb_e_major;
    
    protected System.Web.UI.WebControls.Label Labtb_e_major2;
    
    protected System.Web.UI.WebControls.Label Labtb_f_major;
    
    protected System.Web.UI.WebControls.Label Labtb_workTime;
    
    protected System.Web.UI.WebControls.Label Labtb_title;
    
    protected System.Web.UI.WebControls.Label Labtb_state;
    
    protected System.Web.UI.WebControls.Label Labtb_note;
    
    protected System.Web.UI.WebControls.HiddenField hfSchool;
    
    protected System.Web.UI.HtmlControls.HtmlForm form2;
    
    protected global::System.Web.HttpApplication ApplicationInstance {
        get {
            return this.Context.ApplicationInstance;
        }
    }
    /// <summary>
    /// Profile 属性。
    /// </summary>
    /// <remarks>
    /// 自动生成的属性。
    /// </remarks>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }

    /// <summary>
    /// Shared by submit, paging, delete, edit, view and export; a new page object, and so a new
    /// service, is created for each request.
    /// </summary>
    Teacher_Service service = new Teacher_Service();
    /// <summary>
    /// Rows per grid page; the same value is passed to the service and to the pager so their page
    /// counts agree.
    /// </summary>
    private int pagesize = 30;
    
    protected void Page_Load(object sender, System.EventArgs e) {
        
        // Runs on every request, postbacks included, before any school id is read or any data is
        // loaded.
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);

        // Setup only on first load; on postbacks the school id comes back through hfSchool and
        // ViewState["school"].
        if (!IsPostBack)
        {
            if (Request["id"] != null)
            {
                hfSchool.Value = Request["id"].ToString();
                // Query and QueryData receive this ViewState copy, while Paging and bindFill read
                // hfSchool.Value; both hold the same id.
                ViewState["school"] = hfSchool.Value;
            }
            else
            {
                // Response.End stops the request here, so without an id neither bindFill nor
                // Pageing runs.
                Response.Write("无效参数");
                Response.End();
            }
            bindFill();
            Pageing(1);
        }
    }

    private void bindFill()
    {
        //所属学校
        School_Service school_service=new School_Service();
        // The school table is fetched before the name check but only used for the school list at
        // the end.
        DataTable dt = school_service.Fill();
        txtSchool.Text = hfSchool.Value;

        string schoolname=school_service.SelectName(hfSchool.Value);
        // A null name means the id matches no school; Response.End then stops before any label or
        // list is filled.
        if (schoolname == null)
        {
            Response.Write("该学校已不存在！");
            Response.End();
        }
        labTitle.Text = schoolname + " | 教师列表";
        labShoolName.Text = schoolname;
        StaticOper.FillDwList(dt, txtSchool, true);

        Teacher_Service teacher_service = new Teacher_Service();

         // The query panel's teacher list is limited to teachers of the school from hfSchool.
         dt = teacher_service.Fill(hfSchool.Value);
        StaticOper.FillDwList(dt, ddlQueryTeacher, true);

        //学历
        Degree_Service degree_service = new Degree_Service();
        // One degree table feeds both the edit form's lists and the query panel's start and end
        // lists, so form values and filter values come from the same source.
        dt = degree_service.Fill();
        StaticOper.FillDwList(dt, txttb_entryDegree, true);
        StaticOper.FillDwList(dt, txttb_FinalDegree, true);
        StaticOper.FillDwList(dt, ddlQueryStartDegree, true);
        StaticOper.FillDwList(dt, ddlQueryEndDegree, true);

        //专业
        Major_Service major_Service = new Major_Service();
        // Same table for all six major lists, three in the edit form and three in the query panel.
        dt = major_Service.Fill();
        StaticOper.FillDwList(dt, txttb_e_major, true);
        StaticOper.FillDwList(dt, txttb_e_major2, true);
        StaticOper.FillDwList(dt, txttb_f_major, true);
        StaticOper.FillDwList(dt, ddlQueryStartMajor1, true);
        StaticOper.FillDwList(dt, ddlQueryStartMajor2, true);
        StaticOper.FillDwList(dt, ddlQueryEndMajor, true);

        //职称
        Title_Service title_Service = new Title_Service();
        // One title table fills both the edit form's list and the query panel's list.
        dt = title_Service.Fill();
        StaticOper.FillDwList(dt, txttb_title, true);
        StaticOper.FillDwList(dt, ddlQueryTitle, true);
    }

    /// <summary>
    /// Reads the form, checks the birth date, refuses a duplicate id number, then inserts or
    /// updates depending on hfEditID, and finally reloads the grid page now shown. The early
    /// returns skip that reload.
    /// </summary>
    protected void btnSubmit_Click(object sender, System.EventArgs e)
    {
        object school = txtSchool.Text.Trim();
        object name = txttb_name.Text.Trim();
        // Stored as a bool: "1" gives true, and any other value, no selection included, gives
        // false. lbUpdate_Click maps it back to "1" or "0".
        object sex =rblSex.SelectedValue=="1";
        object birth = txttb_birth.Text.Trim();
        DateTime outTime=DateTime.MinValue;
        // Only the birth date is parsed, using the current culture; the parsed outTime, not the
        // text, is what the service receives. For example "1980-05-01" parses, "abc" shows the
        // error and nothing is saved.
        if (!DateTime.TryParse(birth.ToString(), out outTime))
        {
            StaticOper.ExeScript(this,"message('错误 出生年月格式无效！',1);");
            return;
        }
        object nation =  txttb_nation.Text.Trim();
        object idNumber = txttb_idNumber.Text.Trim();
        object entryDegree = txttb_entryDegree.Text.Trim();
        object eg_school = txttb_eg_school.Text.Trim();
        object FinalDegree = txttb_FinalDegree.Text.Trim();
        object fg_school = txttb_fg_school.Text.Trim();
        object e_major = txttb_e_major.Text.Trim();
        object e_major2 = txttb_e_major2.Text.Trim();
        object f_major = txttb_f_major.Text.Trim();
        object workTime = txttb_workTime.Text.Trim();
        object title = txttb_title.Text.Trim();
        object state = rblState.Text.Trim();
        object note = txttb_Note.Text.Trim();

        //对不重复字段做查询验证
        if (hfEditID.Value == string.Empty)
        {
            // Insert path: the id number from the form is checked against the school from the
            // form; a true result stops the insert.
            if (service.IsExistIdNumber(idNumber, school.ToString()))
            {
                StaticOper.ExeScript(this, "message('错误 该身份证号码已存在',1);");
                return;
            }
            // The new record's key is a fresh GUID string made here and passed to Insert.
            string id = Guid.NewGuid().ToString();
            bool isSuccess = service.Insert(id, school, name, sex, outTime, nation, idNumber, entryDegree, eg_school, FinalDegree, fg_school, e_major, e_major2, f_major, workTime, title, state, note);
            if (isSuccess)
            {
                StaticOper.ExeScript(this, "message('已保存');");
            }
            else
            {
                StaticOper.ExeScript(this, "message('错误 保存失败',1);");
            }
        }
        else
        {
            // Update path: the check also receives the edited record's id along with the id number
            // and the school.
            if (service.IsExistIdNumber(idNumber, hfEditID.Value, school.ToString()))
            {
                StaticOper.ExeScript(this, "message('错误 该身份证号码已存在',1);");
                return;
            }
            // The edited record's id is passed last, after all field values.
            bool isSuccess = service.Update(school, name, sex, outTime, nation, idNumber, entryDegree, eg_school, FinalDegree, fg_school, e_major, e_major2, f_major, workTime, title, state, note, hfEditID.Value);
            if (isSuccess)
            {
                StaticOper.ExeScript(this, "message('已提交编辑')");
                // Clearing the edit id after a successful update sends the next submit down the
                // insert path; after a failure it is kept, so a retry updates the same record.
                hfEditID.Value = string.Empty;
            }
            else
            {
                StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
        }
        // Reloads the same page after both success and failure so the grid shows the current data.
        Pageing(PagerButtom.CurrentPageIndex);
    }


    /// <summary>
    /// 分页读取参数
    /// </summary>
    /// <param name="pageindex"></param>
    private void Pageing(int pageindex)
    {
        // Filled by whichever service call runs and then given to the pager as the total.
        int recordCount = 0;
        // ViewState["q"] is set only by btnQuery_Click and cleared by btnClear_Click, so it
        // decides between filtered and plain listing.
        if (ViewState["q"] != null)
        {
            // Filter keys come from btnQuery_Click and "school" from Page_Load; any key never set
            // is passed as null.
            ViewData.DataSource = service.Query(ViewState["school"], ViewState["teacher"],ViewState["sex"], ViewState["birth"],ViewState["idnumber"],  ViewState["startDegree"],ViewState["degreeSchool"],ViewState["endDegree"],ViewState["endSchool"],ViewState["startMajor1"],ViewState["startMajor2"],  ViewState["endMajor"],ViewState["title"],ViewState["workTimeExp"],ViewState["workTime"],ViewState["idate"],ViewState["state"], pagesize, pageindex,out recordCount);
            ViewData.DataBind();
        }
        else
        {
            // Plain listing of the school in hfSchool, with no filters.
            ViewData.DataSource = service.Paging(hfSchool.Value, pagesize, pageindex, out recordCount);
            ViewData.DataBind();
        }

        // Page size and index are set after the bind so the pager matches the data just loaded.
        PagerButtom.PageSize = pagesize;
        PagerButtom.CurrentPageIndex = pageindex;
        // The pager is updated after binding because the total record count is only known from
        // the service call.
        PagerButtom.RecordCount = recordCount;
    }

    /// <summary>
    /// 更换页码
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        // Reloads using the pager's CurrentPageIndex; the filters in ViewState stay as they are,
        // so paging through a query keeps it applied.
        Pageing(PagerButtom.CurrentPageIndex);
    }


    /// <summary>
    /// 提交删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        // Builds a comma-separated, quoted list of the checked rows' ids, with any single quote
        // inside an id doubled. For ids a and b'c the result is 'a','b''c'.
        System.Text.StringBuilder selectBuilder = new System.Text.StringBuilder();
        foreach (GridViewRow grw in ViewData.Rows)
        {
            HtmlInputCheckBox check = (HtmlInputCheckBox)grw.FindControl("cbselect");
            if (check.Checked)
            {
                selectBuilder.Append('\'');
                // A null checkbox value appends nothing, giving an empty quoted entry ''.
                selectBuilder.Append(check.Value == null ? null : check.Value.Replace("'", "''"));
                selectBuilder.Append('\'');
                selectBuilder.Append(',');
            }
        }
        // Drops the trailing comma; with nothing checked the list stays an empty string.
        string deleteSelectValue = selectBuilder.ToString() == "" ? "" : selectBuilder.ToString().Remove(selectBuilder.Length - 1);

        // 删除表格中的数据

        if (selectBuilder.Length > 0)
        {
            TeacherPerformance_Service performance_service = new TeacherPerformance_Service();
            // If any selected teacher has linked performance records, the whole batch is refused
            // and none are deleted.
            bool isexist = performance_service.isTeacherExistPerformance(deleteSelectValue);
            if (isexist)
            {
                StaticOper.ExeScript(this.Page, "message('删除失败 删除教师中存在与之关联的业绩信息 无法删除',1)");
                return;
            }
            // The returned count goes into the message; the grid is reloaded before the message is
            // queued.
            int i = service.setRecycle(deleteSelectValue);
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共删除" + i + "条教师基本信息',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
            return;
        }
    }

    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        // Only the first checked row is used, and every later checkbox is unchecked. For example,
        // with rows 2 and 5 checked, row 2 is edited and row 5 is cleared.
        string updateID = null;
        foreach (GridViewRow grw in ViewData.Rows)
        {
            HtmlInputCheckBox check = (HtmlInputCheckBox)grw.FindControl("cbselect");
            if (updateID == null && check.Checked)
            {
                updateID = check.Value;
            }
            else
            {
                check.Checked = false;
            }
        }

        if (updateID == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
            return;
        }

        // 修改数据
        DataRow dr = service.SelectEditItem(updateID);

        if (dr == null)
        {
            StaticOper.ExeScript(this.Page, "message('该教师信息已不存在！',1)");
            return;
        }
        // Raw column values go straight into the form. Setting Text on a DropDownList selects the
        // item with that value, so the lists must already hold the ids filled by bindFill.
        txtSchool.Text = dr["tb_school"].ToString();
        txttb_name.Text = dr["tb_name"].ToString();
        // tb_sex is turned back into "1" or "0", the reverse of the mapping in btnSubmit_Click.
        rblSex.Text = Convert.ToBoolean(dr["tb_sex"]) ? "1" : "0";
        // Keeps the text before the first space, dropping the time part. For example "1980/5/1
        // 0:00:00" becomes "1980/5/1".
        txttb_birth.Text = dr["tb_birth"].ToString().Split(' ')[0];
        txttb_nation.Text = dr["tb_nation"].ToString();
        txttb_idNumber.Text = dr["tb_idNumber"].ToString();
        txttb_entryDegree.Text = dr["tb_entryDegree"].ToString();
        txttb_eg_school.Text = dr["tb_eg_school"].ToString();
        txttb_FinalDegree.Text = dr["tb_FinalDegree"].ToString();
        txttb_fg_school.Text = dr["tb_fg_school"].ToString();
        txttb_e_major.Text = dr["tb_e_major"].ToString();
        txttb_e_major2.Text = dr["tb_e_major2"].ToString();
        txttb_f_major.Text = dr["tb_f_major"].ToString();
        txttb_workTime.Text = dr["tb_workTime"].ToString();
        txttb_title.Text = dr["tb_title"].ToString();
        rblState.Text = dr["tb_state"].ToString();
        txttb_Note.Text = dr["tb_note"].ToString();
        // hfEditID is set only after the form is filled, which switches the next submit to the
        // update path; the ShowEdit script is queued last.
        hfEditID.Value = updateID;
        StaticOper.ExeScript(this.Page, "ShowEdit()");
    }

    protected void btnLook_Click(object sender, EventArgs e)
    {
        // Selection works as in lbUpdate_Click: the first checked row wins and the others are
        // unchecked.
        string updateID = null;
        foreach (GridViewRow grw in ViewData.Rows)
        {
            HtmlInputCheckBox check = (HtmlInputCheckBox)grw.FindControl("cbselect");
            if (updateID == null && check.Checked)
            {
                updateID = check.Value;
            }
            else
            {
                check.Checked = false;
            }
        }

        if (updateID == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择查看教师！',1)");
            return;
        }

        // This row carries name columns such as sl_name, de_name and te_name in place of the raw
        // ids the edit form uses.
        DataRow dr = service.SelectLookItem(updateID);

        if (dr == null)
        {
            StaticOper.ExeScript(this.Page, "message('该教师信息已不存在！',1)");
            return;
        }
        Labtb_school.Text = dr["sl_name"].ToString();
        // The name is HTML-encoded before it goes into the label.
        Labtb_name.Text = HttpUtility.HtmlEncode(dr["tb_name"].ToString());
        // tb_sex true shows one label and false the other, matching the "1"/"0" mapping used on
        // submit.
        Labtb_sex.Text = Convert.ToBoolean(dr["tb_sex"]) ? "男" : "女";
        Labtb_birth.Text = dr["tb_birth"].ToString().Split(' ')[0];
        Labtb_nation.Text = dr["tb_nation"].ToString();
        Labtb_idNumber.Text = dr["tb_idNumber"].ToString();
        Labtb_entryDegree.Text = dr["de_name"].ToString();
        Labtb_eg_school.Text = dr["tb_eg_school"].ToString();
        Labtb_FinalDegree.Text = dr["final_deName"].ToString();
        Labtb_fg_school.Text = dr["tb_fg_school"].ToString();
        Labtb_e_major.Text = dr["mr_name"].ToString();
        Labtb_e_major2.Text = dr["mr_name2"].ToString();
        Labtb_f_major.Text = dr["fmr_name"].ToString();
        Labtb_workTime.Text = dr["tb_workTime"].ToString();
        Labtb_title.Text = dr["te_name"].ToString();

        // tb_state is parsed into TeacherStateType, up to three times. The three known members
        // each get their own text, and any other parsed value gets the last text. Enum.Parse
        // throws on an empty string or a name that matches no member.
        Labtb_state.Text = (TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString()) == TeacherStateType.OnTheJob ? "在职" :
                       ((TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString()) == TeacherStateType.LeaveOffice ? "离职" :
                       ((TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString()) == TeacherStateType.Retirement ? "退休" : "未设置"));

        Labtb_note.Text = dr["tb_note"].ToString();
        StaticOper.ExeScript(this.Page, "ShowLook()");
    }


    /// <summary>
    /// 刷新列表
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Keeps both the active filters and the current page.
        Pageing(PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// 清空查询
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        // Clearing "q" switches Pageing back to plain listing; each filter key is nulled so an
        // export or a later load does not see old values. "school" is kept because it identifies
        // the page's school.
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

        // Empties the grid first; Pageing(1) then binds the unfiltered first page.
        ViewData.DataSource = null;
        ViewData.DataBind();
        Pageing(1);
    }

    /// <summary>
    /// 导出EXCAL
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnExcal_Click(object sender, EventArgs e)
    {
        // Export needs an active query; it uses the same stored filters but passes no page size or
        // index.
        if (ViewState["q"] != null)
        {
            DataTable excaldt = service.QueryData(ViewState["school"], ViewState["teacher"], ViewState["sex"], ViewState["birth"], ViewState["idnumber"], ViewState["startDegree"], ViewState["degreeSchool"], ViewState["endDegree"], ViewState["endSchool"], ViewState["startMajor1"], ViewState["startMajor2"], ViewState["endMajor"], ViewState["title"], ViewState["workTimeExp"], ViewState["workTime"], ViewState["idate"], ViewState["state"]);
            // The file name is built from a fixed text plus the current local time's default
            // string form.
            ExcalHelper.ExportDataTableToExcel(excaldt, "教师基本信息EXCAL" + DateTime.Now.ToLocalTime().ToString(), "教师基本信息");
        }
        else
        {
            StaticOper.ExeScript(this, "message('未指定查询！')");
            return;
        }
    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string teacher = this.ddlQueryTeacher.SelectedValue;
        // Maps the sex filter to text: "" stays "" (no filter), "1" becomes "True", and any other
        // value becomes "False".
        object sex = this.ddlQuerySex.SelectedValue==string.Empty ? string.Empty : this.ddlQuerySex.SelectedValue =="1" ? "True" : "False" ;
        string birth = this.txtQuerybirth.Text.Trim();
        string idnumber = this.txtQueryidNumber.Text.Trim();

        //学历
        string startDegree = this.ddlQueryStartDegree.Text.Trim();
        string degreeSchool = this.txtQueryStartDegreeSchool.Text.Trim();
        string endDegree = this.ddlQueryEndDegree.Text.Trim();
        string endSchool = this.txtQueryEndGSchool.Text.Trim();
        //专业
        string startMajor1 = this.ddlQueryStartMajor1.SelectedValue;
        string startMajor2 = this.ddlQueryStartMajor2.SelectedValue;
        string endMajor = this.ddlQueryEndMajor.SelectedValue;
        //职称及工作时间
        string workTimeExp = this.ddlQueryWorkTimeExp.Text.Trim();
        string workTime = this.txtQueryWorkTime.Text.Trim();
        string idate = this.txtQueryIDate.Text.Trim();
        string state = this.rblQueryState.SelectedValue;
        string title = this.ddlQueryTitle.SelectedValue;

        //存储查询条件
        ViewState["teacher"] = teacher;
        ViewState["sex"] = sex;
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

        // Turns on the filtered branch of Pageing; the query restarts at page 1 because the old
        // page index may not exist in the new result.
        ViewState["q"] = true;
        Pageing(1);
    }
}
}
