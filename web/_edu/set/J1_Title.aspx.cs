/// <summary>
/// Keeps the list of teacher title types, each a name and a sort number, in one paged grid: it
/// lists 30 per page, filters by name, adds or edits one type, deletes the checked types and
/// toggles a type's shown state. The shared service field backs every handler, and those that
/// change data or the filter rebind through Pageing. Pageing reads its filter from the ViewState
/// keys "q" and "name". hfEditID passes the id picked in lbUpdate_Click to btnSaveEdit_Click, and
/// outcomes appear as message or ShowEdit script calls.
/// </summary>
public class _edu_set_J1_Title : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Button btnDelete;
    protected System.Web.UI.WebControls.Button btnQuery;
    protected System.Web.UI.WebControls.HiddenField hfEditID;
    protected System.Web.UI.WebControls.RegularExpressionValidator revgr_sort;
    protected System.Web.UI.WebControls.RequiredFieldValidator nrfv;
    protected System.Web.UI.WebControls.Button btnSaveEdit;
    protected System.Web.UI.WebControls.Button lbUpdate;
    protected System.Web.UI.WebControls.Button lbrs;
    protected System.Web.UI.WebControls.Button btnShowAll;
    protected Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected System.Web.UI.HtmlControls.HtmlForm form2;
    protected System.Web.UI.WebControls.TextBox txtQueryName;
    protected System.Web.UI.WebControls.TextBox txtName;
    protected System.Web.UI.WebControls.TextBox txtSort;
    protected System.Web.UI.WebControls.GridView ViewData;

    /// <summary>
    /// AdminNotLoginBack is called on every request, postbacks included. Page 1 is bound only when
    /// the page is first requested; postbacks rebind through the handlers.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);

        if (!IsPostBack)
        {
            Pageing(1);
        }
    }

    protected void btnSaveEdit_Click(object sender, System.EventArgs e)
    {
        string name = txtName.Text.Trim();
        string sort = txtSort.Text.Trim();
        int sortNum = 1;
        // Non-integer or blank sort text is replaced by 1, so "" saves 1 and "20" saves 20.
        if (!int.TryParse(sort, out sortNum)) sortNum = 1;

        //判断是否有编辑编号

        if (hfEditID.Value == string.Empty)//不存在编号 则为添加
        {
            //判断名称是否存在
            if (service.IsExist(name))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该教师职称类型已存在',1);");
                // The early return keeps the inputs and hfEditID as they were, so the user can
                // change the name and save again without reselecting.
                return;
            }

            bool rowaffected = service.Insert(name, sortNum, true);

            if (rowaffected)
            {
                RecordDataService.StaticOper.ExeScript(this, "message('已保存');");
            }
            else
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 保存失败',1);");
            }
        }
        else //存在编号 则提交编辑
        {
            //判断名称是否存在 除了当前项
            if (service.IsExist(name, hfEditID.Value))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该教师职称类型已存在',1);");
                return;
            }

            // Since IsExist above also got the edited id, keeping a type's current name does not
            // trigger the duplicate error.
            bool rowaffected = service.Update(name, sortNum, hfEditID.Value);

            if (rowaffected)
            {
                RecordDataService.StaticOper.ExeScript(this, "message('已提交编辑')");
            }
            else
            {
                RecordDataService.StaticOper.ExeScript(this, "message('保存编辑失败！',1)");
            }

            hfEditID.Value = string.Empty;//清空编辑编号
        }

        // Rebinds the current page, then clears the name and sort inputs.
        Pageing(PagerButtom.CurrentPageIndex);


        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }

    #region 分页

    RecordDataService.Title_Service service = new RecordDataService.Title_Service();
    /// <summary>
    /// Thirty per page: 59 records give two pages.
    /// </summary>
    private int pagesize = 30;
    /// <summary>
    /// Runs the plain query when ViewState["q"] is null and the name query with ViewState["name"]
    /// otherwise. It then gives the pager the page index, the size and the out total so its
    /// navigation matches the bound rows.
    /// </summary>
    private void Pageing(int pageindex)
    {
        int recordCount = 0;

        if (ViewState["q"] == null)
        {
            ViewData.DataSource = service.Paging(pagesize, pageindex, out recordCount);
            ViewData.DataBind();
        }
        else
        {
            ViewData.DataSource = service.QueryPaging(ViewState["name"], pagesize, pageindex, out recordCount);
            ViewData.DataBind();
        }

        //导航栏

        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        PagerButtom.RecordCount = recordCount;
    }

    protected void Pager_PageChanged(object sender, System.EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    #endregion

    protected void lbDelete_Click(object sender, System.EventArgs e)
    {        
        System.Text.StringBuilder sbvalue = new System.Text.StringBuilder();
        System.Web.UI.HtmlControls.HtmlInputCheckBox cbselect;

        // Turns the checked values into a quoted, comma-separated list, doubling inner single
        // quotes and treating null as empty. Values 1 and 8 give '1','8', and the last comma is
        // trimmed below.
        foreach (System.Web.UI.WebControls.GridViewRow row in ViewData.Rows)
        {
            cbselect = (System.Web.UI.HtmlControls.HtmlInputCheckBox)row.FindControl("cbselect");
            if (cbselect.Checked)
            {
                sbvalue.Append('\'');
                sbvalue.Append((cbselect.Value ?? string.Empty).Replace("'", "''"));
                sbvalue.Append('\'');
                sbvalue.Append(',');
            }
        }

        string delIn = sbvalue.ToString() == "" ? "" : sbvalue.ToString().Remove(sbvalue.Length - 1);

        if (sbvalue.Length > 0)
        {
            // On a true result, nothing is deleted and the grid is not rebound. The message
            // reports linked teacher records.
            if (service.ExistJoin(delIn))
            {
                RecordDataService.StaticOper.ExeScript(this.Page, "message('删除职称中 存在与之关联的教师信息 删除失败！',1)");
                return;
            }

            int rowaffected = service.DeleteIn(delIn);

            Pageing(PagerButtom.CurrentPageIndex);

            RecordDataService.StaticOper.ExeScript(this.Page, "message('共删除" + rowaffected + "条信息',0)");

        }
        else
        {
            RecordDataService.StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }

    /// <summary>
    /// Edits one type at a time: the first checked row in grid order is chosen and all other boxes
    /// are unchecked, so rows 3 and 6 checked loads row 3 and clears row 6.
    /// </summary>
    protected void lbUpdate_Click(object sender, System.EventArgs e)
    {
        string target = null;
        System.Web.UI.HtmlControls.HtmlInputCheckBox checkBox;
        foreach (System.Web.UI.WebControls.GridViewRow row in ViewData.Rows)
        {
            checkBox = (System.Web.UI.HtmlControls.HtmlInputCheckBox)row.FindControl("cbselect");
            if (target == null && checkBox.Checked)
            {
                target = checkBox.Value;
            }
            else
            {
                checkBox.Checked = false;
            }
        }

        if (target == null)
        {
            RecordDataService.StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
        }
        else
        {

            // The form takes te_name and te_sort. hfEditID gets the id so the next save updates
            // it, and ShowEdit runs in the browser.
            System.Data.DataRow row = service.SelectEditItem(target);

            txtName.Text = row["te_name"].ToString();
            txtSort.Text = row["te_sort"].ToString();
            hfEditID.Value = target;

            RecordDataService.StaticOper.ExeScript(this.Page, "ShowEdit()");
        }

    }
    /// <summary>
    /// The trimmed text and the flag are kept in ViewState so paging stays filtered, and results
    /// start at page 1 because fewer pages may match.
    /// </summary>
    protected void btnQuery_Click(object sender, System.EventArgs e)
    {
        string nameq = txtQueryName.Text.Trim();
        ViewState["name"] = nameq;
        ViewState["q"] = true;
        Pageing(1);
    }

    /// <summary>
    /// Clearing the flag returns to the full list; ViewState["name"] is left but unused until the
    /// next query.
    /// </summary>
    protected void btnShowAll_Click(object sender, System.EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }

    /// <summary>
    /// The id comes from the clicked LinkButton's CommandArgument. The grid rebinds only when
    /// ToggleShow succeeds.
    /// </summary>
    protected void SetState_Click(object sender, System.EventArgs e)
    {
        string id = ((System.Web.UI.WebControls.LinkButton)sender).CommandArgument;
        bool rowaffected = service.ToggleShow(id);

        if (rowaffected)
        {
            RecordDataService.StaticOper.ExeScript(this, "message('已提交设置！')");
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else
        {
            RecordDataService.StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }
    }
    /// <summary>
    /// Reloads the current page, keeping the current filter.
    /// </summary>
    protected void btnRefresh_Click(object sender, System.EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }
    }

}
