public partial class _edu_admin_SystemAdmin
{
    protected global::System.Web.UI.WebControls.HiddenField hfEditID;
    protected global::System.Web.UI.WebControls.TextBox txtur_username;
    protected global::System.Web.UI.WebControls.TextBox txtur_password;
    protected global::System.Web.UI.WebControls.TextBox txtTowPassword;
    protected global::System.Web.UI.WebControls.TextBox txtur_note;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected global::System.Web.UI.WebControls.TextBox txteditpassword;
    protected global::System.Web.UI.WebControls.TextBox txteditTowPassword;
    protected global::System.Web.UI.WebControls.TextBox txteditnote;
    protected global::System.Web.UI.WebControls.GridView ViewData;
}
