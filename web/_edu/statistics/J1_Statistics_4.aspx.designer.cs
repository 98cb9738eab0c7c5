public partial class _edu_statistics_J1_Statistics_4
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;

    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected System.Web.UI.WebControls.DropDownList ddlSchool;

    protected System.Web.UI.WebControls.Button btnAdd;

    protected Microsoft.Reporting.WebForms.ReportViewer ReportViewer1;
}
