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



    protected void Page_Load(object sender, EventArgs e)

    {

        // Runs on every request, postbacks included, so this check happens before the report is
        // rendered.
        RecordDataService.SystemLogin.AdminNotLoginBack(Request);

    }

}
