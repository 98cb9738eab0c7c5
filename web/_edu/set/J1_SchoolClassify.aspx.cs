/// <summary>
/// Handles school categories, each a name and a sort number, in one paged grid: it shows 30 per
/// page, filters by name, adds or edits one category, deletes the checked ones and toggles a
/// category's shown state. Every handler goes through the shared service field, and those that
/// change data or the filter rebind through Pageing. Pageing picks its query from the ViewState
/// keys "q" and "name". hfEditID carries the id from lbUpdate_Click to btnSaveEdit_Click, and
/// feedback goes to the browser as message or ShowEdit script calls.
/// </summary>
public class _edu_set_J1_SchoolClassify : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Button btnDelete;
    protected System.Web.UI.WebControls.Button btnQuery;
    protected System.Web.UI.WebControls.HiddenField hfEditID;
    protected System.Web.UI.WebControls.RegularExpressionValidator revgr_sort;
    protected System.Web.UI.WebControls.RequiredFieldValidator nrfv;
    protected System.Web.UI.WebControls.Button lbUpdate;
    protected System.Web.UI.WebControls.Button lbrs;
    protected System.Web.UI.WebControls.Button btnShowAll;
    protected System.Web.UI.WebControls.Button btnSaveEdit;
    protected Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected System.Web.UI.HtmlControls.HtmlForm form2;
    protected System.Web.UI.WebControls.TextBox txtQueryName;
    protected System.Web.UI.WebControls.TextBox txtName;
    protected System.Web.UI.WebControls.TextBox txtSort;
    protected System.Web.UI.WebControls.GridView ViewData;

    /// <summary>
    /// AdminNotLoginBack is invoked on every request, postbacks included. Page 1 is bound only on
    /// the first request; postbacks rebind through the handlers.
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
        // Sort text that is empty or not an integer is stored as 1, so "a1" saves 1 and "3" saves
        // 3.
        if (!int.TryParse(sort, out sortNum)) sortNum = 1;

        //判断是否有编辑编号

        if (hfEditID.Value == string.Empty)//不存在编号 则为添加
        {
            //判断名称是否存在
            if (service.IsExist(name))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该学校分类已存在',1);");
                // Returning here skips the rebind and keeps the fields and hfEditID unchanged, so
                // the user can rename and retry in the same mode.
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
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该学校分类已存在',1);");
                return;
            }

            // Because IsExist above also got the edited id, a category keeping its own name is not
            // treated as a duplicate.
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

        // Stays on the current page after saving, then blanks the inputs.
        Pageing(PagerButtom.CurrentPageIndex);


        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }

    #region 分页

    RecordDataService.SchoolClassify_Service service = new RecordDataService.SchoolClassify_Service();
    /// <summary>
    /// Thirty per page: 90 records fill exactly three pages.
    /// </summary>
    private int pagesize = 30;
    /// <summary>
    /// Uses the unfiltered query when ViewState["q"] is null and the name query with
    /// ViewState["name"] otherwise. It then sets the pager's size, index and the total from
    /// recordCount; here the size is assigned before the index.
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

        PagerButtom.PageSize = pagesize;
        //导航栏
        PagerButtom.CurrentPageIndex = pageindex;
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

        // Collects checked values as a quoted, comma-separated list with inner single quotes
        // doubled and null read as empty. Checked 2 and 6 give '2','6', and the trailing comma is
        // cut below.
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
            // A true result stops the delete before DeleteIn runs, and the grid is left unbound.
            // The message blames linked records.
            bool exist = service.ExistJoin(delIn);
            if (exist)
            {
                RecordDataService.StaticOper.ExeScript(this.Page, "message('删除学校分类中 存在与之关联的信息 删除失败！',1)");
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
    /// Allows one edit target: the first checked row in grid order is taken and every other box is
    /// unchecked. Checking rows 4 and 7 opens row 4 and clears row 7.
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

            // sc_name and sc_sort fill the form. hfEditID then marks update mode for the next
            // save, and ShowEdit runs in the browser.
            System.Data.DataRow row = service.SelectEditItem(target);

            txtName.Text = row["sc_name"].ToString();
            txtSort.Text = row["sc_sort"].ToString();
            hfEditID.Value = target;

            RecordDataService.StaticOper.ExeScript(this.Page, "ShowEdit()");
        }
    }
    /// <summary>
    /// Search text and the flag persist in ViewState so paging keeps the filter, and the search
    /// begins at page 1 as the filtered set may be shorter.
    /// </summary>
    protected void btnQuery_Click(object sender, System.EventArgs e)
    {
        string nameq = txtQueryName.Text.Trim();
        ViewState["name"] = nameq;
        ViewState["q"] = true;
        Pageing(1);
    }
    /// <summary>
    /// Clearing the flag restores the full list; the stored name stays but is ignored until the
    /// next query.
    /// </summary>
    protected void btnShowAll_Click(object sender, System.EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }

    /// <summary>
    /// The id is read from the clicked LinkButton's CommandArgument. The grid is rebound only on a
    /// successful ToggleShow.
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
    /// Rebinds the current page under the current filter.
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
