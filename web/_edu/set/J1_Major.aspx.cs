/// <summary>
/// Maintains teacher major types, each a name and a sort number, in one paged grid: it lists 30 per
/// page, filters by name, adds or edits one item, deletes the checked items and toggles an item's
/// shown state. All handlers share the service field, and those that alter data or the filter
/// rebind through Pageing. Pageing takes its filter from the ViewState keys "q" and "name".
/// hfEditID hands the id picked in lbUpdate_Click to btnSaveEdit_Click, and results are shown
/// through message or ShowEdit script calls.
/// </summary>
public class _edu_set_J1_Major : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Button btnQuery;
    protected System.Web.UI.WebControls.Button btnDelete;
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
    /// AdminNotLoginBack runs on every request, postbacks included. Page 1 is bound only on the
    /// first request; postbacks rebind through the handlers.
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
        // A sort value that does not parse as an integer, including an empty one, becomes 1: "x"
        // saves 1, while "5" saves 5.
        if (!int.TryParse(sort, out sortNum)) sortNum = 1;

        //判断是否有编辑编号

        if (hfEditID.Value == string.Empty)//不存在编号 则为添加
        {
            //判断名称是否存在
            if (service.IsExist(name))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该教师专业类型已存在',1);");
                // The early return leaves the typed values and hfEditID in place, so a corrected
                // name is saved in the same add or edit mode.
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
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该教师专业类型已存在',1);");
                return;
            }

            // IsExist above also received the edited id, so saving an item under its unchanged
            // name is not rejected as a duplicate.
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

        // Rebinds the current page, then clears the two text boxes for the next entry.
        Pageing(PagerButtom.CurrentPageIndex);


        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }

    #region 分页

    RecordDataService.Major_Service service = new RecordDataService.Major_Service();
    /// <summary>
    /// Thirty rows per page: 31 records make two pages.
    /// </summary>
    private int pagesize = 30;
    /// <summary>
    /// Chooses the plain query when ViewState["q"] is null and the name query with
    /// ViewState["name"] otherwise. After binding, it passes the index, the page size and the out
    /// total to the pager so its links match the rows.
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

        // Joins the checked box values into a quoted list, doubling inner single quotes and using
        // empty for null. Values 4 and 9 give '4','9', and the trailing comma is removed just
        // below.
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
            // If ExistJoin returns true, the delete is abandoned and the grid is not rebound. The
            // message names linked teacher records as the reason.
            if (service.ExistJoin(delIn))
            {
                RecordDataService.StaticOper.ExeScript(this.Page, "message('删除专业中 存在与之关联的教师信息 删除失败！',1)");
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
    /// Only one item can be edited. The first checked row in grid order becomes the target and all
    /// other boxes are unchecked, so checking rows 1 and 3 loads row 1 and clears row 3.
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

            // The form is filled from mr_name and mr_sort. The id goes into hfEditID so the next
            // save updates it, and ShowEdit is run in the browser.
            System.Data.DataRow row = service.SelectEditItem(target);

            txtName.Text = row["mr_name"].ToString();
            txtSort.Text = row["mr_sort"].ToString();
            hfEditID.Value = target;

            RecordDataService.StaticOper.ExeScript(this.Page, "ShowEdit()");
        }
    }
    /// <summary>
    /// Keeps the trimmed text and the filter flag in ViewState so later paging stays filtered, and
    /// restarts at page 1 since fewer pages may match.
    /// </summary>
    protected void btnQuery_Click(object sender, System.EventArgs e)
    {
        string nameq = txtQueryName.Text.Trim();
        ViewState["name"] = nameq;
        ViewState["q"] = true;
        Pageing(1);
    }

    /// <summary>
    /// Only the flag is cleared; the stored name is ignored by Pageing until another query sets the
    /// flag.
    /// </summary>
    protected void btnShowAll_Click(object sender, System.EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }

    /// <summary>
    /// The clicked LinkButton's CommandArgument supplies the id. The grid rebinds only if
    /// ToggleShow succeeded.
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
    /// Reloads the same page with the same filter.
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
