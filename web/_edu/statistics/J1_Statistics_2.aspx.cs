/*
 * Page code-behind whose only logic passes each incoming request to SystemLogin.AdminNotLoginBack
 * as the page loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RecordDataService;
public partial class _edu_statistics_J1_Statistics_2 : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs on postbacks as well as first loads, since no IsPostBack check guards it.
        SystemLogin.AdminNotLoginBack(Request);
    }
}
