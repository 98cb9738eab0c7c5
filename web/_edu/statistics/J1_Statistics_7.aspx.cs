using System;





using System.Web;

using System.Web.Security;

using System.Web.UI;

using System.Web.UI.HtmlControls;

using System.Web.UI.WebControls;




using System.Data.SqlClient;

using System.Security.Cryptography;



using Microsoft.Reporting.WebForms;



public partial class _edu_statistics_J1_Statistics_7 : System.Web.UI.Page

{



    /// <summary>
    /// Runs on every request, including postbacks, so the admin check is repeated each time.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)

    {

        // Runs on every request, postbacks included, so this check happens before the report is
        // rendered.
        // Must run before any page content is built so non-admins never see statistics.
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);

    }

}
