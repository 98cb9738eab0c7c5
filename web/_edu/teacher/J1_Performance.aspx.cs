/*
 * Lists, adds, edits, deletes and exports the performance records of one teacher, whose id comes
 * in the request. The first load looks up that teacher's school and class, fills every dropdown
 * and shows page one of the records. Each later postback runs a button handler that ends by
 * calling Pageing again. ViewState is the shared state: it holds the teacher, school and class
 * ids, the advanced-query filters and a "q" flag, and that flag decides whether Pageing and the
 * Excel export use the filtered query or the plain teacher listing.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using RecordDataService;

public partial class _edu_teacher_J1_Performance : System.Web.UI.Page
{
    /// <summary>
    /// One service instance is used by every handler for paging, querying, inserting, updating,
    /// deleting and loading one record.
    /// </summary>
    TeacherPerformance_Service service = new TeacherPerformance_Service();
    /// <summary>
    /// Rows per grid page, passed to both query paths and to the pager.
    /// </summary>
    private int pagesize = 30;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Called on every request, postbacks included, before any data is read.
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);

        // Setup runs only on the first load; on postbacks the ids come back from ViewState and the
        // controls keep their posted values.
        if (!IsPostBack)
        {
            if (Request["id"] != null)
            {
                ViewState["teacherID"] = Request["id"].ToString();

                // The teacher's name, school and class come from one row; a null row means the id
                // matches no teacher.
                DataRow dr = new Teacher_Service().SelectNameAndSchoolAndSchoolClass(ViewState["teacherID"].ToString());
                if (dr == null)
                {
                    Response.Write("该教师已不存在！");
                    // Response.End stops the request here, so the dr lookups below never run on a
                    // null row.
                    Response.End();
                }

                // School and class ids are kept in ViewState for inserts and filtered queries;
                // without an id in the request they are never set, and the save is refused.
                ViewState["schoolid"] = dr["sl_id"].ToString();                     //教师所属学校
                ViewState["schoolClassID"] = dr["sc_id"].ToString();                //教师所属学校年级

                // The teacher name is HTML-encoded before it goes into Label text, which is
                // written to the page as it stands.
                labSchool.Text = dr["sl_name"].ToString();
                labClass.Text = dr["sc_name"].ToString();
                labQuerySchool.Text = dr["sl_name"].ToString();
                labQueryTeacher.Text = System.Web.HttpUtility.HtmlEncode(dr["tb_name"].ToString());

                labTitle.Text = dr["sl_name"].ToString() + " | " + System.Web.HttpUtility.HtmlEncode(dr["tb_name"].ToString()) + " | " + "教师业绩列表";
            }

            // No query flag exists yet, so this binds the plain listing for the teacher; with no
            // id in the request it is keyed on null.
            Pageing(1);
            bindList();
        }
    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        // Although they are prefixed txt, syid, term, geid, stid and etid are list controls filled
        // by bindList, so their Text is the selected value.
        string syid = txttp_syid.Text.Trim();
        string term = txttp_term.Text.Trim();
        string geid = txttp_geid.Text.Trim();
        string cls = txttp_class.Text.Trim();
        string stNumber = txttp_studNumber.Text.Trim();
        string stid = txttp_stid.Text.Trim();
        string avg = txttp_avg.Text.Trim();
        string pass = txttp_pass.Text.Trim();
        string er = txttp_er.Text.Trim();
        string etid = txttp_etid.Text.Trim();

        // Without a teacher id in the request there is no teacher to save the record for.
        if (ViewState["teacherID"] == null)
        {
            StaticOper.ExeScript(this, "message('无效参数',1);");
            return;
        }
        // Page_Load sets these three entries together, so once teacherID is present the other two
        // are too.
        string schoolid = ViewState["schoolid"].ToString();                 //教师所属学校
        string schoolClassID = ViewState["schoolClassID"].ToString();       //教师所属学校班级
        string teacherID = ViewState["teacherID"].ToString();               //教师的ID

        string admin = RecordDataService.SystemLogin.getKeyValue("@admin");
        string adminName = RecordDataService.SystemLogin.getKeyValue("adminName");

        // An empty hidden field means lbUpdate_Click loaded no record, so a new record is
        // inserted; otherwise the field holds the id of the record to update.
        if (hfEditID.Value == string.Empty)
        {
            // The insert gets a fresh GUID as its record id, the current local time as text, and a
            // submitter label that joins the fixed prefix, the admin name and the admin value with
            // dashes.
            string uuid = Guid.NewGuid().ToString();
            bool b = service.Insert(uuid, teacherID, syid, term, schoolid, schoolClassID, geid, cls,
                stNumber, stid, avg, pass, er, etid, DateTime.Now.ToLocalTime().ToString(), "教委-" + adminName + "-" + admin);
            if (b)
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
            // The record whose id is in hfEditID is rewritten with the same fields; creation time
            // and submitter are not among the arguments.
            bool b = service.Update(teacherID, syid, term,
                schoolid, schoolClassID, geid, cls, stNumber, stid, avg, pass, er, etid, hfEditID.Value);
            if (b)
            {
                StaticOper.ExeScript(this, "message('已提交编辑')");
                // Cleared after a successful update, so the next submit inserts a new record
                // instead of overwriting this one; kept after a failure for a retry.
                hfEditID.Value = string.Empty;
            }
            else
            {
                StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
        }
        // After either branch the grid returns to page one in whichever query mode is active.
        Pageing(1);
    }

    #region Function
    /// <summary>
    /// Each form dropdown and its matching query dropdown are filled from the same table, so both
    /// offer the same items; the school classify list exists only on the query side.
    /// </summary>
    private void bindList()
    {
        DataTable dtSc = new SchoolYear_Service().Fill();
        StaticOper.FillDwList(dtSc, txttp_syid, true);
        StaticOper.FillDwList(dtSc, ddlQuerySchoolYear, true);

        dtSc = new Term_Service().Fill();
        StaticOper.FillDwList(dtSc, txttp_term, true);
        StaticOper.FillDwList(dtSc, ddlQueryTerm, true);


        dtSc = new Grade_Service().Fill();
        StaticOper.FillDwList(dtSc, txttp_geid, true);
        StaticOper.FillDwList(dtSc, ddlQueryGrade, true);

        dtSc = new Subject_Service().Fill();
        StaticOper.FillDwList(dtSc, txttp_stid, true);
        StaticOper.FillDwList(dtSc, ddlQuerySubject, true);

        dtSc = new ExamType_Service().Fill();
        StaticOper.FillDwList(dtSc, txttp_etid, true);
        StaticOper.FillDwList(dtSc, ddlQueryExamType, true);

        dtSc = new SchoolClassify_Service().Fill();
        StaticOper.FillDwList(dtSc, ddlQuerySchoolClassify, true);
    }

    /// <summary>
    /// With "q" set, every stored filter goes to QueryPaging along with the school and teacher ids;
    /// otherwise only the teacher id is used. recordCount comes back through out and sets the
    /// pager's total. With pagesize 30, pageindex 2 asks for the second block of 30 rows.
    /// </summary>
    private void Pageing(int pageindex)
    {
        int recordCount = 0;

        if (ViewState["q"] != null)//所有字段高级查询
        {
            ViewData.DataSource = service.QueryPaging(ViewState["schoolid"],
                ViewState["teacherID"]
                , ViewState["term"]
                , ViewState["schoolYear"]
                , ViewState["sclassify"]
                , ViewState["grade"]
                , ViewState["examtype"]
                , ViewState["cls"]
                , ViewState["snumberExp"]
                , ViewState["snumber"]
                , ViewState["subject"]
                , ViewState["avgExp"]
                , ViewState["avg"]
                , ViewState["passExp"]
                , ViewState["pass"]
                , ViewState["erExp"]
                , ViewState["er"]
                , ViewState["dateExp"]
                , ViewState["cdate"]
                , ViewState["user"]
                , ViewState["ltname"]
                , ViewState["ltIDNumber"]
                , pagesize, pageindex, out recordCount);

            ViewData.DataBind();
        }
        else//默认分页查询
        {
            ViewData.DataSource = service.Paging(ViewState["teacherID"], pagesize, pageindex, out recordCount);
            ViewData.DataBind();
        }

        // The pager is set after binding so that its index, size and total match the data just
        // shown.
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        PagerButtom.RecordCount = recordCount;
    }
    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        // Builds a comma-separated list of quoted ids from the checked rows, doubling any single
        // quote inside a value, so ids a and b'c become 'a','b''c'.
        StringBuilder sb = new StringBuilder();

        foreach (GridViewRow gr in ViewData.Rows)
        {

            // Every grid row must contain an HtmlInputCheckBox with id cbselect whose value is the
            // record id.
            HtmlInputCheckBox cb = (HtmlInputCheckBox)gr.FindControl("cbselect");

            if (cb.Checked)
            {
                sb.Append('\'');
                sb.Append((cb.Value ?? string.Empty).Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
            }
        }
        // Drops the trailing comma; an empty builder stays empty.
        string info = sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1);


        if (sb.Length > 0)
        {
            //有删除就进恢复站

            int iCount = service.setRecycle(info);
            // Re-binds the page the pager is currently on.
            Pageing(PagerButtom.CurrentPageIndex);//重新刷新

            StaticOper.ExeScript(this.Page, "message('共删除" + iCount + "条信息',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }
    /// <summary>
    /// Only the first checked row is used. Every later row is unchecked, so if rows 2 and 4 are
    /// checked, info takes row 2's value, row 4 is cleared and row 2 stays checked.
    /// </summary>
    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string info = null;

        foreach (GridViewRow gr in ViewData.Rows)
        {

            HtmlInputCheckBox cb = (HtmlInputCheckBox)gr.FindControl("cbselect");

            if (info == null && cb.Checked)
            {
                info = cb.Value;
            }
            else
            {
                cb.Checked = false;
            }
        }

        if (info == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
        }
        else
        {
            // A null row means the record was removed after the grid was bound.
            DataRow tmp = service.SelectEditItem(info);
            if (tmp == null)
            {
                StaticOper.ExeScript(this.Page, "message('该教师信息已不存在！',1)");
            }
            else
            {
                // Setting Text on the list controls selects the item whose value matches the
                // stored value.
                txttp_syid.Text = tmp["tp_syid"].ToString();
                txttp_term.Text = tmp["tp_term"].ToString();
                txttp_geid.Text = tmp["tp_geid"].ToString();
                txttp_class.Text = tmp["tp_class"].ToString();
                txttp_studNumber.Text = tmp["tp_studNumber"].ToString();
                txttp_stid.Text = tmp["tp_stid"].ToString();
                txttp_avg.Text = tmp["tp_avg"].ToString();
                txttp_pass.Text = tmp["tp_pass"].ToString();
                txttp_er.Text = tmp["tp_er"].ToString();
                txttp_etid.Text = tmp["tp_etid"].ToString();

                // Storing the id here switches btnSubmit_Click to its update branch on the next
                // submit.
                hfEditID.Value = info;
                StaticOper.ExeScript(this.Page, "ShowEdit()");
            }
        }
    }

    #endregion

    /// <summary>
    /// Re-queries at the pager's current index and keeps the active query mode.
    /// </summary>
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// Re-queries the current page, so changes made by others since the last bind become visible.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// The export uses the same stored filters as QueryPaging but without paging, so the file holds
    /// every matching row. Without a query nothing is exported.
    /// </summary>
    protected void btnExcal_Click(object sender, EventArgs e)
    {
        if (ViewState["q"] != null)//所有字段高级查询
        {
            DataTable dt = service.QueryData(ViewState["schoolid"],
                ViewState["teacherID"]
                , ViewState["term"]
                , ViewState["schoolYear"]
                , ViewState["sclassify"]
                , ViewState["grade"]
                , ViewState["examtype"]
                , ViewState["cls"]
                , ViewState["snumberExp"]
                , ViewState["snumber"]
                , ViewState["subject"]
                , ViewState["avgExp"]
                , ViewState["avg"]
                , ViewState["passExp"]
                , ViewState["pass"]
                , ViewState["erExp"]
                , ViewState["er"]
                , ViewState["dateExp"]
                , ViewState["cdate"]
                , ViewState["user"]
                , ViewState["ltname"]
                , ViewState["ltIDNumber"]
                );

            // The file name ends with the current local time.
            ExcalHelper.ExportDataTableToExcel(dt, "教师业绩EXCAL" + DateTime.Now.ToLocalTime(), "教师业绩查询信息");

        }
        else
        {
            StaticOper.ExeScript(this, "message('未指定查询！')");
        }
    }

    /// <summary>
    /// The query form's values are copied into ViewState, so later paging, refreshes and exports
    /// reuse them across postbacks without reading the form again. term, avgExp and erExp are read
    /// through Text, which for list controls is the selected value.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        #region 取所有值
        string term = ddlQueryTerm.Text;
        string schoolYear = ddlQuerySchoolYear.SelectedValue;
        string sclassify = ddlQuerySchoolClassify.SelectedValue;
        string grade = ddlQueryGrade.SelectedValue;
        string examtype = ddlQueryExamType.SelectedValue;
        string cls = txtQueryClass.Text.Trim();
        string snumberExp = ddlQuerySNumberExp.SelectedValue;
        string snumber = txtQuerySNumber.Text.Trim();
        string subject = ddlQuerySubject.SelectedValue;
        string avgExp = ddlQueryavgExp.Text.Trim();
        string avg = txtQueryavg.Text.Trim();
        string passExp = ddlQuerypassExp.SelectedValue;
        string pass = txtQuerypass.Text.Trim();
        string erExp = ddlQueryerExp.Text.Trim();
        string er = txtQueryer.Text.Trim();
        string dateExp = ddlQueryDateExp.SelectedValue;
        string cdate = txtQueryDateTime.Text.Trim();
        string user = txtQuerySubmitUser.Text.Trim();
        string ltname = txtQueryLTName.Text.Trim();
        string ltIDNumber = txtQueryLTIDNumber.Text.Trim();
        #endregion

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

        // The flag is set after every filter is stored, and results then start at page one of the
        // new filter.
        ViewState["q"] = true;
        Pageing(1);
    }

    /// <summary>
    /// Goes back to the plain teacher listing by clearing the flag and every filter; the query
    /// form's inputs keep what was typed.
    /// </summary>
    protected void btnClear_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;

        ViewData.DataSource = null;
        ViewData.DataBind();

        ViewState["term"] = null;
        ViewState["schoolYear"] = null;
        ViewState["sclassify"] = null;
        ViewState["grade"] = null;
        ViewState["examtype"] = null;
        ViewState["cls"] = null;
        ViewState["snumberExp"] = null;
        ViewState["snumber"] = null;
        ViewState["subject"] = null;
        ViewState["avgExp"] = null;
        ViewState["avg"] = null;
        ViewState["passExp"] = null;
        ViewState["pass"] = null;
        ViewState["erExp"] = null;
        ViewState["er"] = null;
        ViewState["dateExp"] = null;
        ViewState["cdate"] = null;
        ViewState["user"] = null;
        ViewState["ltname"] = null;
        ViewState["ltIDNumber"] = null;

        // With "q" now null, this binds the default listing for the teacher in place of the empty
        // grid.
        Pageing(1);
    }
}
