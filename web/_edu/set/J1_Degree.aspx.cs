/*
 * Lists, searches, adds, edits, deletes and toggles teacher degree types through Degree_Service,
 * showing them in a grid 30 rows per page. Every handler that changes data calls Pageing
 * afterwards to rebind the grid. Pageing reads ViewState "q" to choose between the full list and
 * the name filter set by the query button. The hidden field hfEditID carries the id picked by the
 * update link into the save handler: empty means insert, filled means update. Rows are selected
 * through the "cbselect" checkbox in each grid row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using RecordDataService;
using System.Text;
/// <summary>
///教职工学历类型
///
///时间2013-5-25
///修改日志
///2013-10-15
///当删除学历中 存在与之关联的教师信息 删除失败！
/// </summary>
public partial class _edu_set_J1_Degree : System.Web.UI.Page
{

    Degree_Service service = new Degree_Service();
    /// <summary>
    /// One value sets both the service page size and the pager's page size, so the two stay in
    /// step.
    /// </summary>
    private int pagesize = 30;

    protected void Page_Load(object sender, EventArgs e)
    {
          SystemLogin.AdminNotLoginBack(Request);

        if (!IsPostBack)
        {
            // Only the first request binds page 1; on postbacks each handler rebinds the grid
            // itself.
            Pageing(1);
        }
    }
    protected void btnSaveEdit_Click(object sender, EventArgs e)
    {
        string name = txtName.Text.Trim();
        string sortstr = txtSort.Text.Trim();
        int sort = 1;
        // Empty or non-numeric input falls back to 1, so "abc" gives a sort of 1.
        if (!int.TryParse(sortstr, out sort)) sort = 1;
        if (hfEditID.Value == string.Empty)//如果是添加
        {
            if (service.IsExist(name))
            {
                StaticOper.ExeScript(this, "message('错误 该教师学历类型已存在',1);");
                return;
            }

            //业务层判断，并添加
            bool res = service.Insert(name, sort, true);
            if (res)
            {
                StaticOper.ExeScript(this, "message('已保存');");
            }
            else
            {
                StaticOper.ExeScript(this, "message('错误 保存失败',1);");
            }

        }
        else//编辑
        {
            // Unlike the insert path, the duplicate check here also receives the id of the row
            // being edited.
            if (service.IsExist(name, hfEditID.Value))
            {
                StaticOper.ExeScript(this, "message('错误 该教师学历类型已存在',1);");
                return;
            }
            //执行编辑业务
            bool res = service.Update(name, sort, hfEditID.Value);
            if (res)
            { StaticOper.ExeScript(this, "message('已提交编辑')"); }
            else
            { StaticOper.ExeScript(this, "message('保存编辑失败！')"); }
            // Clearing the id puts the form back into add mode, whether or not the update
            // succeeded.
            hfEditID.Value = string.Empty;//也要清空

        }
        Pageing(PagerButtom.CurrentPageIndex);//刷新当前页
        txtName.Text = string.Empty;
        txtSort.Text = string.Empty;
    }
    //分页
    private void Pageing(int pageindex)
    {
        int recordCount = 0;//总数量
        // "q" is set by btnQuery_Click and cleared by btnShowAll_Click, so the filter survives
        // paging postbacks.
        if (ViewState["q"] == null)
        {
            ViewData.DataSource = service.Paging(pagesize, pageindex, out recordCount);
            ViewData.DataBind();//绑定数据
        }
        else
        {
            ViewData.DataSource = service.QueryPaging(ViewState["name"], pagesize, pageindex, out recordCount);
            ViewData.DataBind();//绑定数据
        }
        // The pager is set after binding because recordCount is only known once the service call
        // returns.
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        PagerButtom.RecordCount = recordCount;
    }

    /// <summary>
    /// 换页后绑定数据
    /// </summary>
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    /// <summary>删除
    /// </summary>
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();
        //拼接sql语句
        foreach (GridViewRow gvrow in ViewData.Rows)
        {
            HtmlInputCheckBox box = (HtmlInputCheckBox)gvrow.FindControl("cbselect");
            if (box.Checked)
            {
                // Each checked value is quoted, with single quotes doubled, so ids 3 and 7 build
                // '3','7', including a trailing comma.
                sb.Append('\'');
                sb.Append(box.Value == null ? "" : box.Value.Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
            }
        }
        // Drops the trailing comma, so '3','7', becomes '3','7'; an empty selection stays empty.
        string strID = sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1);

        if (sb.Length > 0)//要删除的条数大于0条
        {
            // If any selected degree is still linked to teachers, the whole batch is refused and
            // nothing is deleted.
            if (service.ExistJoin(strID))
            {
                StaticOper.ExeScript(this.Page, "message('删除学历中 存在与之关联的教师信息 删除失败！',1)");
                return;
            }
            int qty = service.DeleteIn(strID);
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共删除" + qty + "条信息',0)");
          
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }
    #region 编辑
    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string idstr = null;
        foreach (GridViewRow gvrow in ViewData.Rows)
        {
            HtmlInputCheckBox box = (HtmlInputCheckBox)gvrow.FindControl("cbselect");
            // Keeps the first checked row and unchecks the rest, so if rows 2 and 5 are checked,
            // row 2 is edited and row 5 is cleared.
            if (idstr == null && box.Checked)
            {//第一个
                idstr = box.Value;
            }
            else { box.Checked = false; }//去掉后面的选择项
        }
        if (idstr == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
            return;
        }

        //单笔
        System.Data.DataRow dr = service.SelectEditItem(idstr);
        txtName.Text = dr["de_name"].ToString();
        txtSort.Text = dr["de_sort"].ToString();
        // Storing the id is what makes the next save run as an update instead of an insert.
        hfEditID.Value = idstr;


        StaticOper.ExeScript(this.Page, "ShowEdit()");
    }

    #endregion

    #region 查询
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string name = txtQueryName.Text.Trim();
        ViewState["name"] = name;
        ViewState["q"] = true;
        // Starts at page 1 because the filtered result may have fewer pages than the current
        // index.
        Pageing(1);
    }
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }
    #endregion

    //启用禁用
    protected void SetState_Click(object sender, EventArgs e)
    {
        // The degree id comes from the clicked link's CommandArgument, not from the checkboxes.
        string strid = ((System.Web.UI.WebControls.LinkButton)sender).CommandArgument;
        bool res = service.ToggleShow(strid);
        if (res)
        {
            StaticOper.ExeScript(this, "message('已提交设置！')");
            // The grid is rebound only on success; on failure the displayed state is left as it
            // was.
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else
        {
            StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }
    }
    protected void btnRefreshAll_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex); 
    }
}
