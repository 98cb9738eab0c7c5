/*
 * Lets a user pick a school and shows a statistics report for it. The first load fills the school
 * list, which has an extra "全部" entry, and hides the report viewer. The button fetches the
 * statistics table for the chosen school and binds it to the local report.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;

public partial class _edu_statistics_J1_Statistics_4 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.AdminNotLoginBack(Request);
        if (!IsPostBack)
        {
            SchoolData();
            ReportViewer1.Visible = false;
        }
    }

    private void SchoolData()
    {
        DataTable dt = new RecordDataService.School_Service().Fill();
        StaticOper.FillDwList(dt, ddlSchool, true, "全部");

    }
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        string  schoolid = ddlSchool.SelectedValue.Trim();


        ReportViewer1.Visible = true;
        DataTable dt = new TeacherPerformance_Service().getStatistics_4(schoolid);
        // The name must match the dataset name in the report definition, or the report finds no
        // data.
        Microsoft.Reporting.WebForms.ReportDataSource ReportDataSource = new Microsoft.Reporting.WebForms.ReportDataSource("DataSet_4_DataTable", dt);
        //清空数据源

        this.ReportViewer1.LocalReport.DataSources.Clear();
        // Clearing first means each click shows only the latest table.
        this.ReportViewer1.LocalReport.DataSources.Add(ReportDataSource);
        this.ReportViewer1.LocalReport.Refresh();
    }
}
