using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RecordDataService;

public partial class _Admin_N2_Resource_Management : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // This page only checks the login.
        SystemLogin.AdminNotLoginBack(Request);
        
    }
}
