/*
 * Code-behind for the index page. Its load handler is empty, so this class adds no server-side
 * work when the page loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;


public partial class DHSchool_index : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
