/*
 * Lists the performance records held in the recycle bin, 30 per page, and lets the user delete or
 * restore the rows ticked on the current grid page. Both actions build a quoted, comma-separated
 * list from the checkbox values and pass it to the recycle-bin service. They then reload the
 * current page and report the returned count in a client-side message. If nothing is ticked, no
 * service call is made and a prompt is shown instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Wuqi.Webdiyer;
using RecordDataService;
using System.Text;
using Jayrock.Json;
using System.Collections.Generic;

public partial class edu_teacher_J1_TeacherPerformanceRecycleBin : System.Web.UI.Page
{
    TeacherPerformanceRecycleBin_Service service = new TeacherPerformanceRecycleBin_Service();
    private int pagesize = 30;
    protected void Page_Load(object sender, EventArgs e)
    {
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);
        if (!IsPostBack)
        {
            Pageing(1);
        }
    }
    private void Pageing(int pageindex)
    {
        int irecordcount = 0;
        ViewData.DataSource = service.Paging(pagesize, pageindex, out irecordcount);
        ViewData.DataBind();

        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        PagerButtom.RecordCount = irecordcount;

    }
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        // Builds a list such as 'a','b' from the checked boxes, doubling any single quote inside a
        // value; a null value becomes ''. Example: values abc and o'k give 'abc','o''k' once the
        // trailing comma is removed.
        StringBuilder strids = new StringBuilder();
        foreach (GridViewRow row in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)row.FindControl("cbselect");
            if (cb.Checked)
            {
                strids.Append('\'');
                strids.Append((cb.Value ?? "").Replace("'", "''"));
                strids.Append('\'');
                strids.Append(',');
            }
        }

        // The last character is always the trailing comma, and it is removed only when something
        // was appended.
        string ids = strids.ToString() == "" ? "" : strids.ToString().Remove(strids.Length - 1);

        if (strids.Length > 0)
        {
            int rs = service.DeleteIn(ids);
            // Reloads the same page index so the rows just removed are gone before the count
            // message appears.
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共删除" + rs + "条信息',0)");

        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }
    protected void Pager_PageChanged(Object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }

    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    /// <summary>
    /// Collects the same quoted id list as lbDelete_Click but passes it to setRestore. The message
    /// reports how many records were restored.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        StringBuilder strids = new StringBuilder();
        foreach (GridViewRow row in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)row.FindControl("cbselect");
            if (cb.Checked)
            {
                strids.Append('\'');
                strids.Append((cb.Value ?? "").Replace("'", "''"));
                strids.Append('\'');
                strids.Append(',');
            }
        }

        string ids = strids.ToString() == "" ? "" : strids.ToString().Remove(strids.Length - 1);

        if (strids.Length > 0)
        {
            int rs = service.setRestore(ids);
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共还原" + rs + "条教师业绩信息',0)");

        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择还原项！',1)");
        }
    }
}
