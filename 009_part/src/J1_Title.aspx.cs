using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class _edu_set_J1_Title : System.Web.UI.Page
{
    private RecordDataService.Title_Service service = new RecordDataService.Title_Service();
    private int pagesize = 30;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, before any handler works on the data.
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);
        if (!IsPostBack)
        {
            // The grid loads only on the first request; on postback it comes back from its saved
            // state, and handlers rebind it themselves.
            Pageing(1);
        }
    }
    /// <summary>
    /// 保存添加和保存编辑
    /// </summary>
    protected void btnSaveEdit_Click(object sender, EventArgs e)
    {
        string ad_title = txtName.Text.Trim();
        string ad_sort = txtSort.Text.Trim();
        int sort = 1;
        // On empty or non-numeric input TryParse sets sort to 0, not the 1 it was given above.
        int.TryParse(ad_sort, out sort);
        if (hfEditID.Value == string.Empty)//添加
        {
            if (service.IsExist(ad_title))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该教师职称类型已存在',1);");
                return;
            }
            bool flag = service.Insert(ad_title, sort, true);
            if (flag)
            {
                RecordDataService.StaticOper.ExeScript(this, "message('已保存');");
            }
            else
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 保存失败',1);");
            }
        }
        else//编辑
        {
            // The duplicate check passes the edited id so the title being edited does not count as
            // its own duplicate.
            if (service.IsExist(ad_title, hfEditID.Value))
            {
                RecordDataService.StaticOper.ExeScript(this, "message('错误 该教师职称类型已存在',1);");
                return;
            }
            bool flag = service.Update(ad_title, sort, hfEditID.Value);
            if (flag)
            {
                RecordDataService.StaticOper.ExeScript(this, "message('已提交编辑')");
            }
            else
            {
                RecordDataService.StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
            // The hidden id is cleared only after an edit attempt, success or failure, so the next
            // save is treated as an add unless a row is chosen again.
            hfEditID.Value = string.Empty;
        }
        Pageing(PagerButtom.CurrentPageIndex);
        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }

    /// <summary>
    /// 分页功能
    /// </summary>
    private void Pageing(int pageindex)
    {
        int count;
        // The "q" flag picks the filtered query; "name" holds the search text from the last query
        // and stays in ViewState after "show all" clears the flag.
        if (ViewState["q"] == null)
        {
            ViewData.DataSource = service.Paging(pagesize, pageindex, out count);
            ViewData.DataBind();
        }
        else
        {
            ViewData.DataSource = service.QueryPaging(ViewState["name"], pagesize, pageindex, out count);
            ViewData.DataBind();
        }
        // The pager's index, size and record count are set after binding, from the count the
        // service returns.
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        PagerButtom.RecordCount = count;
    }
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    /// <summary>
    /// 删除
    /// </summary>
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        System.Text.StringBuilder buid = new System.Text.StringBuilder();
        foreach (GridViewRow row in ViewData.Rows)
        {
            HtmlInputCheckBox checkbox = ((HtmlInputCheckBox)row.FindControl("cbselect"));
            if (checkbox.Checked)
            {
                buid.Append('\'');
                // Single quotes in each checked value are doubled and the value is quoted, so the
                // list reads as a comma-separated set of quoted ids, e.g. 3 and 7 give '3','7'.
                buid.Append((checkbox.Value ?? string.Empty).Replace("'", "''"));
                buid.Append('\'');
                buid.Append(',');
            }
        }
        // Drops the trailing comma from the last append; an empty builder stays empty, and the
        // length check below then shows the "nothing selected" message.
        string delid = buid.ToString() == "" ? "" : buid.ToString().Remove(buid.Length - 1);
        if (buid.Length > 0)
        {
            // Deletion stops as a whole if any checked title is still used by a teacher, so no
            // partial delete happens.
            if (service.ExistJoin(delid))
            {
                RecordDataService.StaticOper.ExeScript(Page, "message('删除职称中 存在与之关联的教师信息 删除失败！',1)");
                return;
            }
            int count = service.DeleteIn(delid);
            // Rebinds the current page after deleting so the grid drops the removed rows.
            Pageing(PagerButtom.CurrentPageIndex);
            RecordDataService.StaticOper.ExeScript(Page, "message('共删除" + count + "条信息',0)");
        }
        else
        {
            RecordDataService.StaticOper.ExeScript(Page, "message('请选择删除项！',1)");
        }
    }
    /// <summary>
    /// 编辑
    /// </summary>
    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string updateid = null;
        foreach (GridViewRow row in ViewData.Rows)
        {
            HtmlInputCheckBox checkbox = ((HtmlInputCheckBox)row.FindControl("cbselect"));
            // Only the first checked row is taken for editing; every other box is cleared so the
            // grid shows which one is being edited.
            if (updateid == null && checkbox.Checked)
            {
                updateid = checkbox.Value;
            }
            else
            {
                checkbox.Checked = false;
            }
        }
        if (updateid == null)
        {
            RecordDataService.StaticOper.ExeScript(Page, "message('请选择修改项！',1)");
            return;
        }
        else
        {
            System.Data.DataRow row = service.SelectEditItem(updateid);
            txtName.Text = row["te_name"].ToString();
            txtSort.Text = row["te_sort"].ToString();
            hfEditID.Value = updateid;
            RecordDataService.StaticOper.ExeScript(Page, "ShowEdit()");
        }
    }
    /// <summary>
    /// 按名称查找
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string name = txtQueryName.Text.Trim();
        ViewState["name"] = name;
        ViewState["q"] = true;
        Pageing(1);
    }
    /// <summary>
    /// 显示全部
    /// </summary>
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }
    protected void SetState_Click(object sender, EventArgs e)
    {
        string id = ((LinkButton)sender).CommandArgument;
        bool flag = service.ToggleShow(id);
        if (flag)
        {
            RecordDataService.StaticOper.ExeScript(this, "message('已提交设置！')");
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else
        {
            RecordDataService.StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
}
