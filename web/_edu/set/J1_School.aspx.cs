/*
 * Manages a paged grid of schools with a name filter, one form for adding and editing, multi-row
 * delete and a per-row show toggle. Each change ends in Pageing, which binds the grid and sets up
 * the pager from the total count the service returns. ViewState["q"] decides whether Pageing lists
 * every row or only the name query. The hidden field hfEditID links lbUpdate_Click to
 * btnSaveEdit_Click: when it is empty, saving inserts a row, and when it holds a key, saving
 * updates that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using RecordDataService;
using System.Text;

public partial class _edu_set_J1_School : System.Web.UI.Page
{
    /// <summary>
    /// One service instance is shared by every handler during a single page request.
    /// </summary>
    School_Service service = new School_Service();

    /// <summary>
    /// Used both as the query page size and as the pager's PageSize, so the two always agree.
    /// </summary>
    int pagesize = 30;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on every request, postbacks included, before any data is bound.
        SystemLogin.AdminNotLoginBack(Request);
        if (!IsPostBack)
        {
            Pageing(1);
            bindSchoolClass(); //绑定学校类别分类
        }
    }
    /// <summary>
    ///  绑定学校分类
    /// </summary>
    private void bindSchoolClass()
    {
        SchoolClassify_Service sc_service = new SchoolClassify_Service();
        DataTable dt = sc_service.Fill();
        StaticOper.FillDwList(dt, ddlSchoolClass, true);
    }
    /// <summary>
    ///  保存编辑
    /// </summary>
    protected void btnSaveEdit_Click(object sender, EventArgs e)
    {
        string name = txtName.Text.Trim();
        string schoolclass = ddlSchoolClass.SelectedValue;
        if (schoolclass == string.Empty)
        {
            StaticOper.ExeScript(this, "message('请选择学校类别！')");
            return;
        }
        string sort = txtSort.Text.Trim();  //排序值
        int sortint = 1;
        if (!int.TryParse(sort, out sortint)) sortint = 1;
        // An empty hidden field means no row was loaded by lbUpdate_Click, so the form adds a new
        // school.
        if (hfEditID.Value == string.Empty) //新增
        {

            if (service.IsExist(name))   //判断是否存在
            {
                StaticOper.ExeScript(this, "message('错误 该学校已存在',1);");
                return;
            }
            bool re = service.Insert(schoolclass, name, sortint, true);
            if (re) //成功
            {
                StaticOper.ExeScript(this, "message('已保存');");
            }
            else
            {
                StaticOper.ExeScript(this, "message('错误 保存失败',1);");
            }
        }
        else  //编辑
        {
            // hfEditID is passed along with the name, so the row being edited is checked alongside
            // its own current name.
            if (service.IsExist(name, hfEditID.Value))   //判断当前编辑值是否存在
            {
                StaticOper.ExeScript(this, "message('错误 该学校已存在',1);");
                return;
            }
            bool re = service.Update(schoolclass, name, sortint, hfEditID.Value);
            if (re) //成功
            {
                StaticOper.ExeScript(this, "message('已提交编辑')");
            }
            else
            {
                StaticOper.ExeScript(this, "message('保存编辑失败！')");
            }
            // Clearing the key makes the next save an insert. On the early return above it stays
            // set, so the user can correct the name and save again.
            hfEditID.Value = string.Empty;  //清除编辑值            
        }
        // The inputs are cleared only after a save attempt has run; the early returns keep what
        // was typed.
        Pageing(PagerButtom.CurrentPageIndex);  //分页刷新显示
        txtName.Text = string.Empty;    //清空输入值
        txtSort.Text = string.Empty;
    }
    /// <summary>
    /// 分页处理
    /// </summary>
    /// <param name="pageindex"></param>
    private void Pageing(int pageindex)
    {
        int totalcount;   //总数
        // The name filter lives in ViewState, so page changes made later keep the filter until
        // btnShowAll_Click clears "q".
        if (ViewState["q"] == null)
        {
            ViewData.DataSource = service.Paging(pagesize, pageindex, out totalcount);
            ViewData.DataBind();
        }
        else  //查询中
        {
            object name = ViewState["name"];
            ViewData.DataSource = service.QueryPaging(name, pagesize, pageindex, out totalcount);
            ViewData.DataBind();
        }
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.PageSize = pagesize;
        // The pager works out its page count from this, e.g. 65 records at 30 per page gives 3
        // pages.
        PagerButtom.RecordCount = totalcount;
    }

    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    /// <summary>
    /// 删除处理
    /// </summary>
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder selectid = new StringBuilder();
        foreach (GridViewRow gvr in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)gvr.FindControl("cbselect");
            if (cb.Checked)
            {
                selectid.Append('\'');
                // Doubling single quotes lets each value sit inside the quoted list, e.g. rows 3
                // and 7 build "'3','7',".
                selectid.Append((cb.Value ?? string.Empty).Replace("'", "''"));  //value 为Data主键Key值
                selectid.Append('\'');
                selectid.Append(',');
            }
        }
        // Drops the trailing comma, so "'3','7'," becomes "'3','7'".
        string ids = selectid.ToString() == "" ? "" : selectid.ToString().Remove(selectid.Length - 1);  //去除最后一位','
        if (selectid.Length > 0)
        {
            // If any selected school has linked records, nothing is deleted, not even the schools
            // that have none.
            bool existJoin = service.ExistJoin(ids);
            if (existJoin)   //存在关联信息不能删除
            {
                StaticOper.ExeScript(this.Page, "message('删除学校中 存在与之关联(用户、业绩、教师)的信息 删除失败！',1)");
                return;
            }

            int selectcount = service.DeleteIn(ids);
            Pageing(PagerButtom.CurrentPageIndex);  //分页刷新显示
            StaticOper.ExeScript(this.Page, "message('共删除" + selectcount + "条信息',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }
    /// <summary>
    /// 修改处理
    /// </summary>
    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string selectid = null;
        foreach (GridViewRow gvr in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)gvr.FindControl("cbselect");
            // Only the first checked row is kept; every later row is unchecked, so the grid shows
            // which row is being edited.
            if (selectid == null && cb.Checked)  //没有选中过，则可选中该行，否则不管
            {
                selectid = cb.Value;
            }
            else
            {
                cb.Checked = false;
            }
        }

        if (selectid == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
            return;
        }
        else
        {
            DataRow dr = service.SelectEditItem(selectid);
            // Setting Text selects the dropdown item whose value matches the stored category id.
            ddlSchoolClass.Text = dr["sl_scid"].ToString();
            txtName.Text = dr["sl_name"].ToString();
            txtSort.Text = dr["sl_sort"].ToString();
            hfEditID.Value = selectid;  //编辑隐藏域
            // Opens the edit form on the client once the fields are filled.
            StaticOper.ExeScript(this.Page, "ShowEdit()");
        }
    }
    /// <summary>
    /// 查询
    /// </summary>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string name = txtQueryName.Text.Trim();
        ViewState["name"] = name;
        ViewState["q"] = true;
        // A new query always starts again at page 1, because the old page index may not exist in
        // the filtered results.
        Pageing(1);
    }
    /// <summary>
    /// 显示所有数据
    /// </summary>
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        ViewState["q"] = null;
        Pageing(1);
    }
    /// <summary>
    /// 是否显示设置 
    /// </summary>
    protected void SetState_Click(object sender, EventArgs e)
    {
        // The row key comes from the clicked link's CommandArgument, so one handler serves every
        // row.
        string key = ((LinkButton)sender).CommandArgument;
        bool re = service.ToggleShow(key);
        if (re)
        {
            StaticOper.ExeScript(this, "message('已提交设置！')");
            Pageing(PagerButtom.CurrentPageIndex);
        }
        else
        {
            StaticOper.ExeScript(this, "message('错误 设置失败！',1)");
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
}
