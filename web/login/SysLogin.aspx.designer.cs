public partial class login_SysLogin
{
    protected global::System.Web.UI.WebControls.TextBox txtUsername;
    protected global::System.Web.UI.WebControls.TextBox txtPassword;
    protected global::System.Web.UI.WebControls.TextBox txtValidCode;
    protected global::System.Web.UI.WebControls.ImageButton btnLogin;
    protected global::System.Web.UI.WebControls.Label labTs;
}
