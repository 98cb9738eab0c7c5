/// <summary>
/// Manages grade entries, each a name and a sort number, on one grid page: it lists them 30 to a
/// page, filters by name, adds or edits one entry, deletes the checked ones and toggles an entry's
/// shown state. Every handler works through the shared service field, and those that change data or
/// the filter rebind through Pageing, which reads the filter from the ViewState keys "q" and
/// "name". hfEditID carries the id picked in lbUpdate_Click over to btnSaveEdit_Click. Outcomes
/// reach the browser as message or ShowEdit script calls.
/// </summary>
public class _edu_set_J1_Grade : System.Web.UI.Page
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
    /// AdminNotLoginBack is called on every request, postbacks included. Only the first request
    /// binds page 1; later requests rebind through the handlers.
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
        // Blank or non-numeric sort text falls back to 1, so "abc" saves 1 and "12" saves 12.
        if (!int.TryParse(sort, out sortNum)) sortNum = 1;

        //判断是否有编辑编号

        if (hfEditID.Value == string.Empty)//不存在编号 则为添加
        {
            //判断名称是否存在
            if (service.IsExist(name))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该年级已存在',1);");
                // Returning early skips the rebind and keeps txtName, txtSort and hfEditID as
                // typed, so the user can fix the name and save again in the same mode.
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
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该年级已存在',1);");
                return;
            }

            // Passing the edited id to IsExist above lets an entry keep its own name without
            // counting as a duplicate.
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

        // Rebinds the page the user is on, then empties the form so the next add starts blank.
        Pageing(PagerButtom.CurrentPageIndex);


        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }

    #region 分页

    RecordDataService.Grade_Service service = new RecordDataService.Grade_Service();
    /// <summary>
    /// Rows per page: 65 records at 30 a page span three pages in the pager.
    /// </summary>
    private int pagesize = 30;
    /// <summary>
    /// Binds the unfiltered query when ViewState["q"] is null and the name query with
    /// ViewState["name"] otherwise. It then gives the pager the index, the page size and the total
    /// that the service returned through recordCount.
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

        // Builds a quoted, comma-separated list from the checked boxes, doubling any single quote
        // inside a value and reading null as empty. Checked values 3 and 7 give '3','7', and the
        // line after it cuts the trailing comma, leaving '3','7'.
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
            // When ExistJoin is true, nothing is deleted and the grid keeps its current binding.
            // The message says this means linked teacher performance records exist.
            if (service.ExistJoin(delIn))
            {
                RecordDataService.StaticOper.ExeScript(this.Page, "message('删除年级中 存在与之关联的教师业绩信息 删除失败！',1)");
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
    /// Loads a single entry: the first checked row in grid order wins and every other box is
    /// unchecked. With rows 2 and 5 checked, only row 2 opens and row 5 comes back cleared.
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

            // The form is filled from ge_name and ge_sort. Setting hfEditID switches the next save
            // to update mode before ShowEdit runs in the browser.
            System.Data.DataRow row = service.SelectEditItem(target);

            txtName.Text = row["ge_name"].ToString();
            txtSort.Text = row["ge_sort"].ToString();
            hfEditID.Value = target;

            RecordDataService.StaticOper.ExeScript(this.Page, "ShowEdit()");
        }
    }
    /// <summary>
    /// The flag and the trimmed text stay in ViewState, so paging and refresh keep the filter. The
    /// query starts at page 1 because the filtered set may have fewer pages.
    /// </summary>
    protected void btnQuery_Click(object sender, System.EventArgs e)
    {
        string nameq = txtQueryName.Text.Trim();
        ViewState["name"] = nameq;
        ViewState["q"] = true;
        Pageing(1);
    }

    /// <summary>
    /// Clearing the flag is enough. ViewState["name"] remains, but Pageing ignores it until the
    /// next query.
    /// </summary>
    protected void btnShowAll_Click(object sender, System.EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }

    /// <summary>
    /// The entry id comes from the clicked LinkButton's CommandArgument. The grid is rebound only
    /// when ToggleShow reports success.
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
    /// Rebinds the current page under the current filter without changing either.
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
