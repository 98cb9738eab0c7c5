using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RecordDataService;

public partial class _Admin_N2_Resource_Management : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request, postbacks included, so the admin check is never skipped.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Must stay first so later page code never runs for visitors sent back.
        // This page only checks the login.
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);
    }
}
