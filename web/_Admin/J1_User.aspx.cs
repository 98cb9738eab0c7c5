/*
 * Serves an admin page for school user accounts: it lists them in a paged grid, adds, edits and
 * bulk-deletes them, and toggles a login setting through SchoolUser_Service. After a change, each
 * handler calls Pageing, which rebinds the grid either to all users or to the filter that
 * btnQuery_Click stored in ViewState. The hidden field hfEditID links lbUpdate_Click, which loads
 * one checked row into the edit controls, to btnSubmit_Click, which inserts when the field is
 * empty and updates when it is set. Page_Load checks the admin login and creates the service on
 * every request, before any event handler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data;
using Wuqi.Webdiyer;
using RecordDataService;
using System.Text;

public partial class _Admin_J1_User : System.Web.UI.Page
{
    /// <summary>
    /// Used for the query size, the pager's page size and the row numbers in ViewData_RowDataBound,
    /// so all three stay in step.
    /// </summary>
    private int DefaultPageSize = 20;//每页数量
    private SchoolUser_Service service;

    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.AdminNotLoginBack(Request);
        // Created on postbacks too, because the click and paging handlers run after Page_Load and
        // all use this field.
        service = new SchoolUser_Service();
        if (!IsPostBack)
        {
            //绑定学校             
            bindShool();

            //首次加载，显示数据
            Pageing(1);
        }

    }

    /// <summary>
    /// 绑定学校
    /// </summary>
    private void bindShool()
    {
        School_Service tservice = new School_Service();
        DataTable dt = tservice.Fill();

        //查询学校
        StaticOper.FillDwList(dt, ddlQuerySchool,true);

        //添加学校
        StaticOper.FillDwList(dt, ddlSchool,true);

        //编辑学校
        StaticOper.FillDwList(dt,ddlEditSchool,true);
    }

    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        //添加用户
        if (hfEditID.Value==string.Empty)
        {
            string school = this.ddlSchool.Text.Trim();
            string pname = txtur_username.Text.Trim();
            string ppassword = txtur_password.Text.Trim();
            string ptopassword = txtTowPassword.Text.Trim();
            string pnote = this.txtur_note.Text.Trim();


            // The passwords are compared before the name is checked in the database, so a mismatch
            // returns without a database call.
            if (ppassword!=ptopassword)
            {
                StaticOper.ExeScript(this.Page, "message('两次密码输入不一致！',1)");
                return;
            }

            if (service.isExistUserName(pname))
            {
                StaticOper.ExeScript(this.Page, "message('该用户名已存在！',1)");
                return;
            }

            string id = Guid.NewGuid().ToString();

            DateTime maketime = DateTime.Now.ToLocalTime();

            bool result = service.Insert(id, school, pname, ppassword, maketime, pnote);
            if (result)
                StaticOper.ExeScript(this.Page, "message('已保存记录',0)");

            // The grid is refreshed before the inputs are cleared, and it stays on the pager's
            // current page.
            Pageing(this.PagerButtom.CurrentPageIndex);

            //清除所有输入
            this.ddlSchool.Text = string.Empty;
            this.txtur_username.Text = string.Empty;
            this.txtur_password.Text = string.Empty;
            this.txtTowPassword.Text = string.Empty;
            this.txtur_note.Text = string.Empty;

            

        }
        else//编辑用户
        {
            string school = this.ddlEditSchool.Text.Trim();
            string pname = txteditusername.Text.Trim();
            string ppassword = txteditpassword.Text.Trim();
            string ptopassword = txteditTowPassword.Text.Trim();
            string pnote = this.txteditnote.Text.Trim();
            string id = hfEditID.Value;

            bool result = false;
            //存在同名用户
            if (service.isExistUserName(pname,id))
            {
                StaticOper.ExeScript(this.Page, "message('错误 该用户名已存在！',1)");
                return;
            }
            // A blank new password selects the Update overload that takes no password, so an edit
            // can leave the password fields empty.
            if (ppassword == string.Empty)
            {
                result = service.Update(school, pname, pnote, id);
            }
            else
            {
                if (ppassword != ptopassword)
                {
                    StaticOper.ExeScript(this.Page, "message('两次密码输入不一致！',1)");
                    return;
                }
                result = service.Update(school, pname, ppassword, pnote, id);
            }
            if (result)
                StaticOper.ExeScript(this.Page, "message('已保存编辑',0)");

            Pageing(this.PagerButtom.CurrentPageIndex);


            //清楚临时保存的id
            hfEditID.Value = string.Empty;
            //清除所有输入
            this.ddlEditSchool.Text = string.Empty;
            this.txteditusername.Text = string.Empty;
            this.txteditpassword.Text = string.Empty;
            this.txteditTowPassword.Text = string.Empty;
            this.txteditnote.Text = string.Empty;

        }
    }

    /// <summary>
    /// 加载指定页的数据
    /// </summary>
    /// <param name="pageindex"></param>
    private void Pageing(int pageindex)
    {
        int records = 0;
        System.Data.DataTable dt = null;
        if (ViewState["q"] != null)
        {
            // While ViewState["q"] is set, the stored name and school filter every page, so the
            // filter survives pager clicks until btnShowAll_Click clears it.
            dt = service.Query(this.ViewState["school"].ToString(), this.ViewState["name"].ToString(), pageindex, DefaultPageSize, out records);

        }
        else
        {
            dt = service.Pageing(pageindex, DefaultPageSize, out records);
        }
            ViewData.DataSource = dt;
            // DataBind raises ViewData_RowDataBound for each row, and that handler numbers the
            // rows from the pager's current index.
            ViewData.DataBind();

            //记录总数，和每页数量
            PagerButtom.RecordCount = records;
            PagerButtom.PageSize = DefaultPageSize;
    }

    //分页按钮事件
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(this.PagerButtom.CurrentPageIndex);
    }

    //绑定序号
    protected void ViewData_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label lb = (Label)e.Row.FindControl("labIndex");
            // Numbers rows across pages. For example, page 3, row index 4 gives (3-1)*20+(4+1) =
            // 45.
            lb.Text = ((this.PagerButtom.CurrentPageIndex - 1) * DefaultPageSize + (e.Row.RowIndex + 1)).ToString();
        }
    }

    //批量删除用户
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();
        HtmlInputCheckBox chk;
        foreach (GridViewRow r in ViewData.Rows)
        {
            chk = (HtmlInputCheckBox)r.FindControl("cbselect");
            if(chk.Checked)
            {
                sb.Append('\'');
                // Each single quote is doubled so that every id stays inside its own quoted
                // literal in the list.
                sb.Append((chk.Value ?? string.Empty).Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
                
            }

        }
        // Drops the trailing comma. For example, checked ids a and b give 'a','b'.
        string ids = sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1);
        if (sb.Length > 0)
        {
            int result = service.DeleteIn(ids);
            //重新显示数据
            Pageing(this.PagerButtom.CurrentPageIndex);

            // The count returned by DeleteIn is shown to the user after the grid has been
            // reloaded.
            StaticOper.ExeScript(this.Page, "message('共删除" + result + "个用户',0)");
        }
        else
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
    }

    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        /*1.判断存在ID值,及是否只有一项被选中*/
        string editID = null;
        HtmlInputCheckBox chk;
        //遍历行
        foreach (GridViewRow r in ViewData.Rows)
        {
            chk = (HtmlInputCheckBox)r.FindControl("cbselect");
            //遍历到匹配行，则赋值，否则将所有checkbox设置为false
            if (editID == null && chk.Checked)
            {
                editID = chk.Value;
            }
            else
            {
                chk.Checked = false;
            }
        }
        if (editID == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
            return;
        }

        /*2.从数据库中获取选中项值*/
        DataRow drEdit = service.SelectEditItem(editID);


        /*3.判断修改项是否已经被删除，并赋值*/
        if (drEdit == null)
        {
            // Covers a row that was deleted between the grid being rendered and this click.
            StaticOper.ExeScript(this.Page, "message('该用户已不存在！',0)");
            return;
        }


        // The password boxes are not filled, so leaving them blank on submit takes the no-password
        // update path.
        this.ddlEditSchool.Text = drEdit["ur_school"].ToString();
        this.txteditusername.Text = drEdit["ur_username"].ToString();
        this.txteditnote.Text = drEdit["ur_note"].ToString();


        //存储编辑的id
        this.hfEditID.Value = editID;
        //页面添加脚本，显示编辑div
        StaticOper.ExeScript(this.Page, "ShowEdit()");

    }

    /// <summary>
    /// 查询
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnQuery_Click(object sender, EventArgs e)
    {
        string bname = this.txtdyName.Text.Trim();
        string school = this.ddlQuerySchool.Text.Trim();

        //增加查询条件
        this.ViewState["name"] = bname;
        this.ViewState["school"] = school;
        this.ViewState["q"] = true;

        // A new search always starts at page 1.
        Pageing(1);

    }

    /// <summary>
    /// 显示全部项目
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        this.ViewState["q"] = null;
        Pageing(1);
    }


    protected void SetLogin_Click(object sender, EventArgs e)
    {
        LinkButton lb = (LinkButton)sender;
        // The row's key comes from the clicked button's CommandArgument, and the grid is reloaded
        // whether or not the toggle succeeds.
        bool result = service.ToggleLogin(lb.CommandArgument);
        if (result)
            StaticOper.ExeScript(this.Page, "message('已设置！',0)");
        else
            StaticOper.ExeScript(this.Page, "message('设置失败！',1)");
        Pageing(this.PagerButtom.CurrentPageIndex);
    }
}
