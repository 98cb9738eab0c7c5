/*
 * Runs an admin page that lists, searches, adds, edits, deletes and toggles exam types in a paged
 * grid. Every handler ends by calling Pageing, which binds either the full list or a name search
 * to the grid and syncs the pager. The search mode and term persist across postbacks in ViewState.
 * The hidden field hfEditID holds the row being edited: empty means a save inserts, and a value
 * means a save updates that row.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using RecordDataService;

public class _edu_set_J1_ExamType : System.Web.UI.Page
{
    protected TextBox txtQueryName;
    protected Button btnQuery;
    protected Button btnDelete;
    protected Button lbUpdate;
    protected Button lbrs;
    protected Button btnShowAll;
    protected GridView ViewData;
    protected Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected TextBox txtName;
    protected RequiredFieldValidator nrfv;
    protected TextBox txtSort;
    protected RegularExpressionValidator revgr_sort;
    protected Button btnSaveEdit;
    protected HiddenField hfEditID;
    protected HtmlForm form2;

    ExamType_Service service = new ExamType_Service();
    /// <summary>
    /// Fixed rows per page, used for both the data query and the pager's PageSize.
    /// </summary>
    int pagesize = 30;


    protected void Page_Load(object sender, EventArgs e)
    {
        // Checked on every request, postbacks included, before any handler runs.
        SystemLogin.AdminNotLoginBack(Request);
        if (!IsPostBack)
        {
            Pageing(1);
        }
    }

    protected void btnSaveEdit_Click(object sender, System.EventArgs e)
    {
        string name = txtName.Text.Trim();
        string sort = txtSort.Text.Trim();
        int intsort = 1;
        // A blank or non-numeric sort value falls back to 1.
        if (!int.TryParse(sort, out intsort)) intsort = 1;
        if (hfEditID.Value == string.Empty)
        {
            // Duplicate check by name; on a hit the early return keeps the entered text so the
            // user can correct it.
            if (service.IsExist(name))
            {
                StaticOper.ExeScript(this, "message('错误 该考试类型已存在',1);");
                return;
            }
            //保存
            bool result = service.Insert(name, intsort, true);
            if (result)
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
            //编辑
            if (service.IsExist(name, hfEditID.Value))
            {
                StaticOper.ExeScript(this, "message('错误 该考试类型已存在',1);");
                return;
            }
            bool result = service.Update(name, intsort, hfEditID.Value);
            if (result)
            {
                StaticOper.ExeScript(this, "message('已提交编辑')");
            }
            else
            {
                StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
            // Cleared after the update whether or not it succeeded, so the next save inserts; a
            // duplicate-name return above skips this and keeps edit mode.
            hfEditID.Value = string.Empty;
        }
        // Reloads the page the pager is on, so the grid shows the change without leaving that
        // page.
        Pageing(PagerButtom.CurrentPageIndex);
        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }
    #region custom function

    private void Pageing(int pageindex)
    {
        int totalcount;	//记录总数
        // A null "q" means no search is active; btnQuery sets it and btnShowAll clears it.
        if (ViewState["q"] == null)
        {
            ViewData.DataSource = service.Paging(pagesize, pageindex, out totalcount);
            ViewData.DataBind();
        }
        else
        {
            //模糊查询
            ViewData.DataSource = service.QueryPaging(ViewState["name"],pagesize, pageindex, out totalcount);
            ViewData.DataBind();
       }

        // Pager settings are set after binding because totalcount comes out of the query.
        this.PagerButtom.CurrentPageIndex = pageindex;
        this.PagerButtom.PageSize = pagesize;
        this.PagerButtom.RecordCount = totalcount;


    }

    #endregion



    #region 按钮区



    protected void Pager_PageChanged(object sender, System.EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();
        foreach (GridViewRow dgItem in ViewData.Rows)
        {
            HtmlInputCheckBox chk = (HtmlInputCheckBox)(dgItem.FindControl("cbselect"));
            if (chk.Checked)
            {
                sb.Append('\'');
                // Quotes each id and doubles any embedded quote, e.g. ids 3 and O'K build
                // "'3','O''K',".
                sb.Append((chk.Value ?? string.Empty).Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
            }
        }
        // Drops the trailing comma, giving "'3','O''K'"; with nothing checked keys stays empty.
        string keys = sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1);
        #region 删除
        {
            if (sb.Length > 0)
            {
                // If the service reports linked records for any selected id, the whole deletion is
                // refused.
                bool exist = service.ExistJoin(keys);
                if (exist)
                {
                    StaticOper.ExeScript(this.Page, "message('删除考试类型中 存在与之关联的教师业绩信息 删除失败！',1)");
                    return;
                }

                int result = service.DeleteIn(keys);
                Pageing(PagerButtom.CurrentPageIndex);
               
                StaticOper.ExeScript(this.Page, "message('共删除" + result + "条信息',0)");
            }
            else
            {
                StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
            }
        }
        #endregion
    }


    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string keyvalue = null;
        //找选则的第一行
        foreach (GridViewRow dgItem in ViewData.Rows)
        {
            HtmlInputCheckBox chk = (HtmlInputCheckBox)dgItem.FindControl("cbselect");
            // Keeps only the first checked row and unchecks every other row, so the grid matches
            // the single row being edited.
            if (keyvalue == null && chk.Checked)
            {
                keyvalue = chk.Value;
            }
            else
            {
                chk.Checked = false;
            }           
        }
        if (keyvalue == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
            return;
        }
        // Loads the stored name and sort so the edit form opens prefilled.
        DataRow row = service.SelectEditItem(keyvalue);
        txtName.Text = row["et_name"].ToString();
        txtSort.Text = row["et_sort"].ToString();
        // Setting hfEditID switches the next btnSaveEdit_Click to the update branch.
        hfEditID.Value = (keyvalue);
        StaticOper.ExeScript(this.Page, "ShowEdit()");
    }
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string name = txtQueryName.Text.Trim();
        this.ViewState["name"] = name;
        this.ViewState["q"] = true;
        // A new search starts at page 1, because the old page index may exceed the new result
        // count.
        Pageing(1);
    }
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        // Only the flag is cleared; the old term stays in ViewState but Pageing ignores it.
        ViewState["q"] = null;
        Pageing(1);
    }
    protected void SetState_Click(object sender, EventArgs e)
    {
        // The row id travels in the link's CommandArgument.
        string id=((LinkButton)sender).CommandArgument;
        bool f= service.ToggleShow(id);
        if (f)
        {
            StaticOper.ExeScript(this, "message('已提交设置！')");
            // The grid is rebound only on success; on failure it keeps showing the old state.
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else {
            StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }
    }
    #endregion
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
}
