/*
 * Admin page that shows a teacher performance statistics report. The first load fills the school
 * and school-year dropdowns and hides the viewer. Clicking the button sends the selected IDs to
 * the statistics query and binds the returned table to the local report.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RecordDataService;

public class _edu_statistics_J1_Statistics_1 : System.Web.UI.Page
{
    protected DropDownList ddlSchool;
    protected DropDownList ddlSchoolYear;
    protected Button btnAdd;
    protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.AdminNotLoginBack(Request);
        // Filling only on the first load keeps the user's selections across postbacks, since
        // refilling would reset them before btnAdd_Click reads them.
        if (!IsPostBack)
        {
            SchoolData();
            ReportViewer1.Visible = false;
        }
        
    }

    private void SchoolData()
    {
        DataTable dt;


        School_Service ser = new School_Service();
        dt = ser.Fill();
        RecordDataService.StaticOper.FillDwList(dt, ddlSchool, true, "全部");

        SchoolYear_Service yearser = new SchoolYear_Service();
        dt = yearser.Fill();
        RecordDataService.StaticOper.FillDwList(dt, ddlSchoolYear, true, "全部");


    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        // Whatever value the extra "全部" entry carries is passed to getStatistics_1 unchanged.
        string SchoolID = ddlSchool.SelectedValue.Trim();
        string SYearID = ddlSchoolYear.SelectedValue.Trim();

        ReportViewer1.Visible = true;


        TeacherPerformance_Service tps=new TeacherPerformance_Service();
        DataTable dt = tps.getStatistics_1(SchoolID, SYearID);

        // This name must match the dataset name in the report definition, or the report gets no
        // data.
        Microsoft.Reporting.WebForms.ReportDataSource rds = new Microsoft.Reporting.WebForms.ReportDataSource("DataSet_1_DataTable", dt);
        // Clearing first stops data sources from earlier clicks from piling up.
        ReportViewer1.LocalReport.DataSources.Clear();
        ReportViewer1.LocalReport.DataSources.Add(rds);
        ReportViewer1.LocalReport.Refresh();
    }

}
