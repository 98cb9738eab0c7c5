public partial class _edu_teacher_J1_QueryTeacherInfo
{
    protected global::System.Web.UI.WebControls.GridView ViewData;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.HiddenField hfteacherID;
    protected global::System.Web.UI.WebControls.DropDownList ddlSex;
    protected global::System.Web.UI.WebControls.TextBox txtbirth;
    protected global::System.Web.UI.WebControls.TextBox txtidNumber;
    protected global::System.Web.UI.WebControls.DropDownList ddlStartDegree;
    protected global::System.Web.UI.WebControls.TextBox txtStartDegreeSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlEndDegree;
    protected global::System.Web.UI.WebControls.TextBox txtEndGSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlStartMajor1;
    protected global::System.Web.UI.WebControls.DropDownList ddlStartMajor2;
    protected global::System.Web.UI.WebControls.DropDownList ddlEndMajor;
    protected global::System.Web.UI.WebControls.DropDownList ddlWorkTimeExp;
    protected global::System.Web.UI.WebControls.TextBox txtWorkTime;
    protected global::System.Web.UI.WebControls.TextBox txtIDate;
    protected global::System.Web.UI.WebControls.RadioButtonList rblState;
    protected global::System.Web.UI.WebControls.DropDownList ddlTitle;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
}
