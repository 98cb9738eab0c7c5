using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using RecordDataService;

public class DH_leftframe : System.Web.UI.Page
{
    public string adminName;
    protected void Page_Load(object sender, EventArgs e)
    {
        adminName = SystemLogin.getKeyValue("@admin");
    }
    //管理员类的控件显示功能
    public string showSystemAdminOperItem()
    {
        // Convert.ToBoolean accepts only "True"/"False" text, ignoring case; any other non-null
        // value throws FormatException, while null yields false and hides the entry.
        if (Convert.ToBoolean(SystemLogin.getKeyValue("isSystemAdmin")) == true) {
            // The returned text is emitted into the page's outlookbar script, so it must stay a
            // complete JavaScript statement.
            return "outlookbar.additem('教委用户管理',t,'../_edu/admin/SystemAdmin.aspx');";
        }
        return "";
    }

}
