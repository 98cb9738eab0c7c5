/*
 * Page code-behind whose only logic runs on each load, passing the incoming request to
 * SystemLogin.AdminNotLoginBack before the page renders.
 */
using System;
using System.Net.Mail;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;
using System.Data.SqlClient;
using Microsoft.Reporting.WebForms;



public partial class _edu_statistics_J1_Statistics_5 : System.Web.UI.Page
{
    protected HtmlHead Head1;
    protected ObjectDataSource ObjectDataSource1;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // This runs on postbacks too, since no IsPostBack check guards it.
        SystemLogin.AdminNotLoginBack(Request);
    }
}
