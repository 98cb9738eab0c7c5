/*
 * Code-behind for a statistics page whose only server logic passes each incoming request to the
 * admin login check when the page loads.
 */
using Microsoft.Reporting.WebForms;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;

public partial class _edu_statistics_J1_Statistics_6 : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request, postbacks included, because IsPostBack is not tested before the
    /// check.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        //檢查登入與權限
        SystemLogin.AdminNotLoginBack(Request);
    }
}
