public partial class _Admin_J1_User
{
    protected global::System.Web.UI.WebControls.DropDownList ddlQuerySchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlEditSchool;
    protected global::System.Web.UI.WebControls.HiddenField hfEditID;
    protected global::System.Web.UI.WebControls.TextBox txtur_username;
    protected global::System.Web.UI.WebControls.TextBox txtur_password;
    protected global::System.Web.UI.WebControls.TextBox txtTowPassword;
    protected global::System.Web.UI.WebControls.TextBox txtur_note;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected global::System.Web.UI.WebControls.TextBox txteditusername;
    protected global::System.Web.UI.WebControls.TextBox txteditpassword;
    protected global::System.Web.UI.WebControls.TextBox txteditTowPassword;
    protected global::System.Web.UI.WebControls.TextBox txteditnote;
    protected global::System.Web.UI.WebControls.GridView ViewData;
    protected global::System.Web.UI.WebControls.TextBox txtdyName;
}
