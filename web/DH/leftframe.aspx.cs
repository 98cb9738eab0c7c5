/*
 * Reads login values through SystemLogin on load and, for system administrators, supplies a script
 * line that adds a user-management entry to the outlookbar menu.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using RecordDataService;

public partial class DH_leftframe : System.Web.UI.Page
{
    public string adminName;
    protected void Page_Load(object sender, EventArgs e)
    {
        adminName = SystemLogin.getKeyValue("@admin");
    }
    //管理员类的控件显示功能
    public string showSystemAdminOperItem()
    {
        // Convert.ToBoolean yields false for null, so a missing flag hides the entry.
        if (Convert.ToBoolean(SystemLogin.getKeyValue("isSystemAdmin")))
        {
            return "outlookbar.additem('教委用户管理',t,'../_edu/admin/SystemAdmin.aspx');";
        }
        return "";
    }
}
