/*
 * Shows deleted teacher records a page at a time and lets an administrator view one record, delete
 * checked records, or restore checked records. The grid's checkbox values are the record keys.
 * Delete and restore both turn the checked values into a comma-separated list of single-quoted
 * keys, with embedded quotes doubled, pass it to the service and redraw the current page. A
 * restore is refused as a whole when isRestoreExistIDNumber reports that an ID number is already
 * in use.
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
public partial class _edu_teacher_J1_TeacherInfoRecycleBin : Page
{
    TeacherBaiscRecycleBin_Service service = new TeacherBaiscRecycleBin_Service();

    int pagesize = 30;

    protected void Page_Load(object sender, EventArgs e)
    {

        SystemLogin.AdminNotLoginBack(Request);

        if (!IsPostBack)
        {
            // The first load shows page 1; later pages come from the pager event.
            Pageing(1);
        }
    }

    private void Pageing(int pageindex)
    {

        int count = 0;
        // service.Paging returns one page and sets count to the total number of records, which
        // feeds the pager's RecordCount.
        ViewData.DataSource = service.Paging(pagesize, pageindex, out  count);
        ViewData.DataBind();
        // The pager is given the same page size used for the query, so its page count matches the
        // data.
        PagerButtom.PageSize = pagesize;
        PagerButtom.CurrentPageIndex = pageindex;
        PagerButtom.RecordCount = count;
    }
    protected void Pager_PageChanged(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }

    /// <summary>
    /// 删除
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void lbDelete_Click(object sender, EventArgs e)
    {

        StringBuilder strb = new StringBuilder();
        foreach (GridViewRow gr in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)gr.FindControl("cbselect");
            if (cb.Checked)
            {
                strb.Append('\'');
                // An embedded quote is doubled, e.g. b'c becomes 'b''c'.
                strb.Append((cb.Value ?? string.Empty).Replace("'", "''"));
                strb.Append('\'');
                strb.Append(',');
            }
        }
        // Drops the trailing comma, e.g. 'a','b', becomes 'a','b'.
        string keys = strb.ToString() == "" ? "" : strb.ToString().Remove(strb.Length - 1);

        if (strb.Length > 0)
        {
            int count = service.DeleteIn(keys);
            // Redraws the same page after the delete; the count from DeleteIn is then reported to
            // the user.
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共删除" + count + "条教师基本信息',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择删除项！',1)");
        }
    }

    protected void btnLook_Click(object sender, EventArgs e)
    {
        string key = null;

        foreach (GridViewRow gr in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)gr.FindControl("cbselect");
            // Only the first checked row is kept. Every other row, checked or not, is unchecked,
            // so the grid shows just the one being viewed.
            if (key == null && cb.Checked)
            {
                key = cb.Value;
            }
            else
            {
                cb.Checked = false;
            }
        }

        if (key == null)
        {
            StaticOper.ExeScript(this.Page, "message('请选择查看教师！',1)");
        }
        else
        {
            // A null row means the record has gone since the grid was drawn.
            System.Data.DataRow dr = service.SelectLookItem(key);
            if (dr == null)
            {
                StaticOper.ExeScript(this.Page, "message('该教师信息已不存在！',1)");
                return;
            }
            this.Labtb_school.Text = dr["sl_name"].ToString();
            this.Labtb_name.Text = HttpUtility.HtmlEncode(dr["tb_name"].ToString());
            this.Labtb_sex.Text = Convert.ToBoolean(dr["tb_sex"]) ? "男" : "女";
            // Keeps the text before the first space, e.g. 1980-5-1 0:00:00 becomes 1980-5-1.
            Labtb_birth.Text = dr["tb_birth"].ToString().Split(' ')[0];
            this.Labtb_nation.Text = dr["tb_nation"].ToString();
            this.Labtb_idNumber.Text = dr["tb_idNumber"].ToString();
            this.Labtb_entryDegree.Text = dr["de_name"].ToString();
            this.Labtb_eg_school.Text = dr["tb_eg_school"].ToString();
            this.Labtb_FinalDegree.Text = dr["final_deName"].ToString();
            this.Labtb_fg_school.Text = dr["tb_fg_school"].ToString();
            this.Labtb_e_major.Text = dr["mr_name"].ToString();
            this.Labtb_e_major2.Text = dr["mr_name2"].ToString();
            this.Labtb_f_major.Text = dr["fmr_name"].ToString();
            this.Labtb_workTime.Text = dr["tb_workTime"].ToString();
            this.Labtb_title.Text = dr["te_name"].ToString();
            // Parses tb_state up to three times; a value matching none of the three states shows
            // 未设置.
            this.Labtb_state.Text = (TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString()) == TeacherStateType.OnTheJob ? "在职" : (TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString()) == TeacherStateType.LeaveOffice ? "离职" : ((TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString()) == TeacherStateType.Retirement ? "退休" : "未设置");
            this.Labtb_note.Text = dr["tb_note"].ToString();
            // Calls the client function ShowLook once the labels hold the record.
            StaticOper.ExeScript(this.Page, "ShowLook()");
        }
    }
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        Pageing(PagerButtom.CurrentPageIndex);
    }

    protected void btnBack_Click(object sender, EventArgs e)
    {
        StringBuilder strb = new StringBuilder();
        foreach (GridViewRow gr in ViewData.Rows)
        {
            HtmlInputCheckBox cb = (HtmlInputCheckBox)gr.FindControl("cbselect");
            if (cb.Checked)
            {
                strb.Append('\'');
                strb.Append((cb.Value ?? string.Empty).Replace("'", "''"));
                strb.Append('\'');
                strb.Append(',');
            }
        }
        string keys = strb.ToString() == "" ? "" : strb.ToString().Remove(strb.Length - 1);

        if (strb.Length > 0)
        {
            Teacher_Service tService = new Teacher_Service();
            // Checks the whole key list first; if any clash is found, nothing is restored.
            bool isExistIdNumber = tService.isRestoreExistIDNumber(keys);
            if (isExistIdNumber)
            {
                StaticOper.ExeScript(this.Page, "message('错误 现有教师信息与还原教师信息身份证号码重复！',1)");
                return;
            }
            // setRestore receives the same quoted list, and the count it returns is shown to the
            // user.
            int count = service.setRestore(keys);
            Pageing(PagerButtom.CurrentPageIndex);
            StaticOper.ExeScript(this.Page, "message('共还原" + count + "条教师基本信息',0)");
        }
        else
        {
            StaticOper.ExeScript(this.Page, "message('请选择还原项！',1)");
        }
    }

}
