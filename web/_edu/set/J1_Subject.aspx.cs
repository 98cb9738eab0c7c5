/*
 * Runs an admin page for subjects. It shows them in a paged grid, optionally filtered by a name
 * query that is kept in ViewState across postbacks. One form serves both insert and edit: hfEditID
 * is empty for a new subject and holds the row ID while editing. Checked rows can be deleted
 * unless linked records exist, and each row can have its show state toggled. Every handler that
 * changes data rebinds the current page through Pageing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Text;
using RecordDataService;
using Wuqi.Webdiyer;

public class _edu_set_J1_Subject : System.Web.UI.Page
{
    protected TextBox txtQueryName;
    protected Button btnQuery;
    protected Button btnDelete;
    protected Button lbUpdate;
    protected Button lbrs;
    protected Button btnShowAll;
    protected GridView ViewData;
    protected AspNetPager PagerButtom;
    protected TextBox txtName;
    protected RequiredFieldValidator nrfv;
    protected TextBox txtSort;
    protected RegularExpressionValidator revgr_sort;
    protected Button btnSaveEdit;
    protected HiddenField hfEditID;
    protected HtmlForm form2;

    Subject_Service service = new Subject_Service();
    /// <summary>
    /// Shared by the grid query and the pager so both agree on page boundaries.
    /// </summary>
    int pagesize = 30;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The admin login check runs before any handler logic.
        SystemLogin.AdminNotLoginBack(Request);
        // Only the first load binds page 1 here; postbacks rebind from their own handlers.
        if (!IsPostBack)
        {
            Pageing(1);
        }
    }

    /// <summary>
    /// An unparsable sort value such as "abc" or an empty box falls back to 1.
    /// </summary>
    protected void btnSaveEdit_Click(object sender, EventArgs e)
    {

        string stName = txtName.Text.Trim();
        string sort = txtSort.Text.Trim();
        int I_sort = 1;
        if (!int.TryParse(sort, out I_sort)) I_sort = 1;
        if (hfEditID.Value==string.Empty)
        {
            // The insert path rejects a name that already exists and shows an error.
            if (service.IsExist(stName))
            {
                StaticOper.ExeScript(this, "message('错误 该科目已存在',1);");
                return;
            }
            bool r=service.Insert(stName,I_sort,true);
            if (r)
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
            // The update path passes the edited ID along with the name to the duplicate check.
            if (service.IsExist(stName,hfEditID.Value))
            {
                StaticOper.ExeScript(this, "message('错误 该科目已存在',1);");
                return;
            }
            bool r = service.Update(stName, I_sort, hfEditID.Value);
            if (r)
            {
                StaticOper.ExeScript(this, "message('已提交编辑')");
            }
            else
            {
                StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
            // Clearing the ID makes the next save an insert unless another edit is started.
            hfEditID.Value = string.Empty;
            
        }
        // The current page is rebound before the form boxes are emptied.
        Pageing(PagerButtom.CurrentPageIndex);
        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }   

    /// <summary>
    /// ViewState["q"] chooses between the full list and the name query in ViewState["name"]. The
    /// out recordCount then sizes the pager.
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

        this.PagerButtom.PageSize = pagesize;
        this.PagerButtom.CurrentPageIndex = pageindex;
        this.PagerButtom.RecordCount = recordCount;
    }

    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(this.PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// Builds a quoted, comma-separated ID list from the checked rows, doubling any single quote.
    /// For example, checked values 3 and 7 give '3','7', after the trailing comma is cut.
    /// </summary>
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();
        foreach (GridViewRow row in ViewData.Rows)
        {
            HtmlInputCheckBox cbi = (HtmlInputCheckBox)row.FindControl("cbselect");
            if (cbi.Checked)
            {
                sb.Append('\'');
                sb.Append(cbi.Value.Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
            }
        }
        string ids = sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1);
        if (sb.Length > 0)
        {
            
            //是否存在关联数据
            bool isExist = service.ExistJoin(ids);
            // If any selected subject has linked data, the whole delete is abandoned and no rows
            // are removed.
            if (isExist)
            {
                StaticOper.ExeScript(this.Page, "message('删除科目中 存在与之关联的教师业绩信息 删除失败！',1)");
                return;
            }

            int count = service.DeleteIn(ids);
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共删除" + count + "条信息',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }

    /// <summary>
    /// Only the first checked row is kept and every other box is unchecked. Its values fill the
    /// form and its ID goes into hfEditID so the next save updates it.
    /// </summary>
    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string id = null;
        foreach (GridViewRow row in ViewData.Rows)
        {
            HtmlInputCheckBox cbi = (HtmlInputCheckBox)row.FindControl("cbselect");
            if (id == null && cbi.Checked)
            {
                id = cbi.Value;
            }
            else
            {
                cbi.Checked = false;
            }
        }
        if (id == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
        }
        else
        {
            DataRow r = service.SelectEditItem(id);
            txtName.Text = r["st_name"].ToString();
            txtSort.Text = r["st_sort"].ToString();
            hfEditID.Value = id;
            // Runs the client-side ShowEdit function to display the edit form.
            StaticOper.ExeScript(this.Page, "ShowEdit()");
        }
    }

    /// <summary>
    /// Storing the trimmed name in ViewState keeps the filter when the pager or other postbacks
    /// rebind.
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string name = txtQueryName.Text.Trim();
        ViewState["name"] = name;
        ViewState["q"] = true;
        Pageing(1);
    }

    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        // ViewState["name"] is left as is, but Pageing ignores it while q is null.
        ViewState["q"] = null;
        Pageing(1);
    }

    protected void SetState_Click(object sender, EventArgs e)
    {
        // The row ID comes from the CommandArgument of the clicked LinkButton.
        string id = ((LinkButton)sender).CommandArgument;
        bool r = service.ToggleShow(id);
        if (r)
        {
            StaticOper.ExeScript(this, "message('已提交设置！')");
            // The grid is rebound only when the toggle succeeds.
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else
        {
            StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        // Rebinds with whichever filter is currently active.
        Pageing(PagerButtom.CurrentPageIndex);
    }
}
