public partial class _edu_set_J1_Degree
{
    protected global::System.Web.UI.WebControls.TextBox txtName;
    protected global::System.Web.UI.WebControls.TextBox txtSort;
    protected global::System.Web.UI.WebControls.HiddenField hfEditID;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected global::System.Web.UI.WebControls.GridView ViewData;
    protected global::System.Web.UI.WebControls.TextBox txtQueryName;
}
