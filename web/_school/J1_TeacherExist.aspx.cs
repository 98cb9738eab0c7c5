/*
 * Page whose only work is one static call made from its load handler, leaving all logic to that
 * call.
 */
using System;
using System.Data.SqlClient;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
public partial class _school_J1_TeacherExist : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {

        // Runs on every request, postbacks included, because no IsPostBack check guards it.
        RecordDataService.SystemLogin.TeacherExist();
    }
}
