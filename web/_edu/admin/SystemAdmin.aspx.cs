/*
 * Admin page that lists administrator accounts in a paged grid and lets a logged-in admin add,
 * edit, delete and toggle login for them through the service object. Each request first checks the
 * login, then creates a fresh service that every handler uses. One submit button serves both
 * adding and editing: the hidden field hfEditID is empty for an add and holds an id once the edit
 * button picks a row. Every handler ends by rebinding the pager's current page, so the grid and
 * its row numbers always reflect the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using RecordDataService;

public partial class _edu_admin_SystemAdmin : System.Web.UI.Page
{
    #region 事件
    /// <summary>
    /// Used both as the query page size and in the row-number formula, so both stay in step.
    /// </summary>
    private int DefaultPageSize = 20;

    private Admin_Service service;
    protected void Page_Load(object sender, EventArgs e)
    {
        //查看是否已登录
        SystemLogin.AdminNotLoginBack(Request);

        // Page_Load runs before the click handlers, so every handler can rely on this field being
        // set.
        service = new Admin_Service();
        if (!IsPostBack)
        {
            // On postbacks the grid is rebuilt from view state, and handlers rebind it only after
            // they change data.
            Pageing(1);
        }
    }
    
    #region 添加
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
      
        // An empty hidden field means add mode. lbUpdate_Click puts a row id here to switch to
        // edit mode.
        if (this.hfEditID.Value == string.Empty)
        {
            string username = this.txtur_username.Text.Trim();
            string password = this.txtur_password.Text.Trim();
            string towpassword = this.txtTowPassword.Text.Trim();
            string note = this.txtur_note.Text.Trim();
            if (password != towpassword)
            {
                StaticOper.ExeScript(this.Page, "message('两次密码输入不一致！',0)");
                return;
            }
            if (service.isExistUserName(username))
            {
                StaticOper.ExeScript(this.Page, "message('该用户名已存在！',0)");
                return;
            }

            // The new account gets a fixed role label and the current local time as a string.
            bool flag = service.Insert(username, password, "教委管理员", note, true, false,DateTime.Now.ToLocalTime().ToString());
            if (flag)
            {
                StaticOper.ExeScript(this.Page, "message('已设置该用户！',1)");
            }
            // The username box is left filled, but the password and note boxes are cleared.
            this.Pageing(PagerButtom.CurrentPageIndex);
            this.txtur_password.Text = string.Empty;
            this.txtTowPassword.Text = string.Empty;
            this.txtur_note.Text = string.Empty;
        }
        else
        {
            string password = this.txteditpassword.Text.Trim();
            string towpassword = this.txteditTowPassword.Text.Trim();
            string note = this.txteditnote.Text.Trim();
            string id = this.hfEditID.Value;

            bool flag = false;
            // A blank password keeps the stored one, and the one-argument overload changes only
            // the note.
            if (password == string.Empty)
            {
                flag = service.Update(note, id);
            }
            else
            {
                if (password != towpassword)
                {
                    StaticOper.ExeScript(this.Page, "message('两次密码输入不一致！',1)");
                    // Returning here keeps hfEditID, so the next submit still edits the same row.
                    return;
                }
                flag = service.Update(password, note, id);
            }
            if (flag)
            {
                StaticOper.ExeScript(this.Page, "message('已保存编辑',0)");
            }
            this.Pageing(PagerButtom.CurrentPageIndex);
            // Clearing the id sends the next submit back to add mode.
            this.hfEditID.Value = string.Empty;
            this.txteditpassword.Text = string.Empty;
            this.txteditTowPassword.Text = string.Empty;
            this.txteditnote.Text = string.Empty;
        }

    }
    #endregion

    #region 分页
    private void Pageing(int pageindex)
    {
        int count = 0;
        DataTable dt = null;
       
        // The count is the total number of records, which the pager needs in order to size its
        // page list.
        dt = service.Pageing(pageindex, DefaultPageSize, out count);
      
        ViewData.DataSource = dt;
        ViewData.DataBind();
        PagerButtom.RecordCount = count;
        PagerButtom.PageSize = DefaultPageSize;
    }

    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }
    #endregion

    #region 索引
    protected void ViewData_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            Label labIndex = (Label)e.Row.FindControl("labIndex");
            // This numbers rows across pages. For example, on page 3 with size 20 the fifth row
            // (index 4) shows (2*20)+4+1 = 45.
            labIndex.Text = ((PagerButtom.CurrentPageIndex - 1) * DefaultPageSize + e.Row.RowIndex + 1).ToString();
        }
     
    }
    #endregion

    #region 删除
    protected void lbDelete_Click(object sender, EventArgs e)
    {
        StringBuilder sb = new StringBuilder();
        foreach (GridViewRow row in this.ViewData.Rows)
        {
            HtmlInputCheckBox check = (HtmlInputCheckBox)row.FindControl("cbselect");
            if (check.Checked)
            {
                // Each checked id is wrapped in quotes with inner quotes doubled. For example, ids
                // a and b' become 'a','b''',
                sb.Append('\'');
                sb.Append((check.Value ?? string.Empty).Replace("'", "''"));
                sb.Append('\'');
                sb.Append(',');
            }
        }
        // The trailing comma is dropped, giving 'a','b'''.
        string return_id = sb.ToString() == "" ? "" : sb.ToString().Remove(sb.Length - 1);//去除最后一个逗号，非法查询语句

        if (sb.Length > 0)
        {
            int count = service.DeleteIn(return_id);
            
            this.Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共删除" + count.ToString() + "个用户',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
        
    }
    #endregion

    #region 编辑
    protected void lbUpdate_Click(object sender, EventArgs e)
    {
        string id = null;
        foreach (GridViewRow row in this.ViewData.Rows)
        {
            HtmlInputCheckBox check = (HtmlInputCheckBox)row.FindControl("cbselect");
            // Only the first checked row is kept, and every other box is unchecked so the grid
            // shows just the row being edited.
            if (id == null && check.Checked)
            {
                id = check.Value;
            }
            else
            {
                check.Checked = false;
            }
        }
        if (id == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择修改项！',1)");
            return;
        }
        DataRow dr = service.SelectEditItem(id);

        // A null row means the record was removed after the grid was drawn.
        if (dr == null)
        {
            StaticOper.ExeScript(this.Page, "message('该用户已不存在！',0)");
            return;
        }

        // Only the note is filled in, and the password boxes stay blank, so saving without typing
        // keeps the password.
        this.txteditnote.Text = dr["note"].ToString();

        this.hfEditID.Value = id;
        StaticOper.ExeScript(this.Page, "ShowEdit()");
    }
    #endregion

    protected void SetLogin_Click(object sender, EventArgs e)
    {
        LinkButton link = (LinkButton)sender;
        
        // CommandArgument carries the row's key. The grid is refreshed whether the toggle succeeds
        // or fails.
        bool flag = service.ToggleLogin(link.CommandArgument);
        if (flag)
        {
            StaticOper.ExeScript(this.Page, "message('已设置！',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('设置失败！',1)");
        }
        Pageing(this.PagerButtom.CurrentPageIndex);
    }
    /// <summary>
    /// 刷新
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void btnrush_Click(object sender, EventArgs e)
    {
        // This rereads the current page so that changes made elsewhere appear.
        Pageing(this.PagerButtom.CurrentPageIndex);
    }

    #endregion        
}
