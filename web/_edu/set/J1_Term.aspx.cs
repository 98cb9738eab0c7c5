/*
 * Manages a paged grid of term-type records for administrators through one Term_Service instance:
 * adding, editing, deleting, filtering by name and toggling a show flag. Every data-changing
 * handler ends by calling Pageing, which binds ViewData and updates PagerButtom from the record
 * count. ViewState keys q and name hold the active filter across postbacks. The hidden field
 * hfEditID links lbUpdate_Click, which loads a record into the form, with btnSaveEdit_Click, which
 * writes it back. Messages and the edit dialog are shown by script calls through
 * StaticOper.ExeScript.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;
using DataAccessHelper;
public partial class _edu_set_J1_Term :System.Web.UI.Page
{
  
    RecordDataService.Term_Service service = new RecordDataService.Term_Service();
    /// <summary>
    /// Rows per grid page, shared by the service call and PagerButtom.PageSize so that the page
    /// links match the rows shown.
    /// </summary>
    private int pagesize = 30;
    protected void Page_Load(object sender, EventArgs e)
     {
         // Checked on every request before any handler runs.
         SystemLogin.AdminNotLoginBack(Request);
         if (!IsPostBack)
         {
             // Postbacks do not bind here; each handler that changes data calls Pageing itself.
             Pageing(1);
         }
     }
    #region 操作
    protected void btnSaveEdit_Click(object sender, EventArgs e)
    {
        string name = this.txtName.Text.Trim();
        string sort =this.txtSort.Text.Trim();
        int sortNum=1;
        // Input that does not parse as an integer, such as an empty box, gives sort order 1.
        if (!int.TryParse(sort, out sortNum)) sortNum = 1;
        // An empty hfEditID means an insert; a value set by lbUpdate_Click means an update of that
        // record.
        if (this.hfEditID.Value == string.Empty)
        {
            if (service.IsExist(name))
            {
                StaticOper.ExeScript(this, "message('错误 该学期类型已存在',1);");
                return;
            }
            bool flag = service.Insert(name,sortNum, true);
            if (flag)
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
            // The duplicate check on update also receives the edited record's ID.
            if (service.IsExist(name,hfEditID.Value   ))
            {
                StaticOper.ExeScript(this, "message('错误 该学期类型已存在',1);");
                // The early return leaves hfEditID and the inputs intact, so the edit can be
                // corrected and resubmitted.
                return;
            }
            bool flag = service.Update(name, sortNum,hfEditID.Value);
            if (flag)
            {
                StaticOper.ExeScript(this, "message('已提交编辑')");
            }
            else
            {
                StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
            // Reset after the update attempt, whatever its result, so the next save inserts.
            this.hfEditID.Value = string.Empty;

        }
        // Refreshes the page that is showing, then empties the form.
        Pageing(PagerButtom.CurrentPageIndex);
        this.txtName.Text = string.Empty;
        this.txtSort.Text = string.Empty;
    }

    private void Pageing(int pageindex)
    {

        int recordcount = 0;

        // A null q shows all records; otherwise the name saved by btnQuery_Click filters the
        // results.
        if (this.ViewState["q"]==null)
        {
            this.ViewData.DataSource = service.Paging(pagesize    , pageindex, out recordcount);
            this.ViewData.DataBind();

        }
        else
        {

            this.ViewData.DataSource = service.QueryPaging(ViewState["name"], pagesize , pageindex, out recordcount);
            this.ViewData.DataBind();
        }
        // Set after binding, using the count that the paging call returned through its out
        // parameter.
        PagerButtom.PageSize = pagesize;
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.RecordCount = recordcount;
    }

    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();
        HtmlInputCheckBox cb;

        foreach (GridViewRow grv in ViewData.Rows)
        {
            cb = (HtmlInputCheckBox)grv.FindControl("cbselect");
            if (cb.Checked)
            {
                sb.Append('\'');
                // Quotes each checked value and doubles any quote inside it, appending a comma
                // after each.
                sb.Append(cb.Value.Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
                   

            }
        }

        // Two checked rows with values 3 and 5 give '3','5' once the last comma is removed; no
        // selection leaves the string empty.
        string strIDs = (sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1));


        if (sb.Length > 0)
        {


            // A true result from ExistJoin stops the delete before anything is removed.
            bool eflag = service.ExistJoin(strIDs);
            if (eflag)
            {
                StaticOper.ExeScript(Page, "message('删除学期中 存在与之关联的教师业绩信息 删除失败！',1)");
                return;
            }



            int count = service.DeleteIn(strIDs);
            Pageing(PagerButtom.CurrentPageIndex);
            // Shows the count returned by DeleteIn after the grid has been rebound.
            StaticOper.ExeScript(Page, "message('共删除" + count.ToString() + "条信息',0)");
            

        }
        else
        {
            StaticOper.ExeScript(Page, "message('请选择删除项！',1)");
        }

    }

    protected void lbUpdate_Click(object sender, EventArgs e)
    {




        string keyvalue = null;
        HtmlInputCheckBox cb;
        // Only the first checked row is used and all other boxes are cleared: with rows 1 and 3
        // checked, row 1 is edited and row 3 loses its check.
        foreach (GridViewRow grv in ViewData.Rows)
        {
            cb = (HtmlInputCheckBox)grv.FindControl("cbselect");
            if (keyvalue == null && cb.Checked)
            {
                keyvalue = cb.Value;
            }
            else
            {
                cb.Checked = false;
            }

        }

        if (keyvalue == null)
        {
            StaticOper.ExeScript(Page, "message('请选择修改项！',1)");
            return;
        }
        else
        {
            // Copies tm_name and tm_sort into the form and keeps the key in hfEditID for
            // btnSaveEdit_Click.
            DataRow dr = service.SelectEditItem(keyvalue);
            this.txtName.Text = dr["tm_name"].ToString();
            this.txtSort.Text = dr["tm_sort"].ToString();
            this.hfEditID.Value = keyvalue;
            StaticOper.ExeScript(this.Page, "ShowEdit()");
        }








    }
    #endregion
    #region 查询
    protected void btnQuery_Click(object sender, EventArgs e)
    {

        string name = txtQueryName.Text.Trim();

        // Stores the trimmed name, which may be empty, and turns on filtering starting from page
        // 1.
        this.ViewState["name"] = name;
        this.ViewState["q"] = true;
        Pageing(1);


    }
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        // Clears only the flag; the old name stays but goes unused while q is null.
        this.ViewState["q"] = null;
        Pageing(1);
    }
    #endregion
 


    protected void SetState_Click(object sender, EventArgs e)
    {
        // The record key comes from CommandArgument on the clicked LinkButton.
        string keyid = (sender as LinkButton).CommandArgument;
        bool flag = service.ToggleShow(keyid);
        if (flag)
        {
            StaticOper.ExeScript(this, "message('已提交设置！')");
            // Rebinding happens only after a successful toggle.
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else
        {
            StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }

    }    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Rebinds the current page with the filter still applied.
        Pageing(PagerButtom.CurrentPageIndex);

    }
}
