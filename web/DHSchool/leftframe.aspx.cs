/*
 * Code-behind for the left frame page. It implements IRequiresSessionState to get session access,
 * and on each load it copies the SystemLogin.getKeyValue result for "UserName" into adminName.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;


public partial class DHSchool_leftframe : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Null until Page_Load assigns it. Being public, the page markup can read it.
    /// </summary>
    public string adminName;
    protected void Page_Load(object sender, EventArgs e)
    {
        adminName = SystemLogin.getKeyValue("UserName");
    }
}
