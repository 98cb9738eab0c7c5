public partial class edu_teacher_J1_QueryPerformance
{
    protected global::System.Web.UI.WebControls.GridView ViewData;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchool;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchoolYear;
    protected global::System.Web.UI.WebControls.DropDownList ddlTerm;
    protected global::System.Web.UI.WebControls.DropDownList ddlGrade;
    protected global::System.Web.UI.WebControls.DropDownList ddlSubject;
    protected global::System.Web.UI.WebControls.DropDownList ddlExamType;
    protected global::System.Web.UI.WebControls.DropDownList ddlSchoolClassify;
    protected global::System.Web.UI.WebControls.HiddenField hfteacherID;
    protected global::System.Web.UI.WebControls.TextBox txtClass;
    protected global::System.Web.UI.WebControls.DropDownList ddlSNumberExp;
    protected global::System.Web.UI.WebControls.TextBox txtSNumber;
    protected global::System.Web.UI.WebControls.DropDownList ddlavgExp;
    protected global::System.Web.UI.WebControls.TextBox txtavg;
    protected global::System.Web.UI.WebControls.DropDownList ddlpassExp;
    protected global::System.Web.UI.WebControls.TextBox txtpass;
    protected global::System.Web.UI.WebControls.DropDownList ddlerExp;
    protected global::System.Web.UI.WebControls.TextBox txter;
    protected global::System.Web.UI.WebControls.DropDownList ddlDateExp;
    protected global::System.Web.UI.WebControls.TextBox txtDateTime;
    protected global::System.Web.UI.WebControls.TextBox txtSubmitUser;
    protected global::System.Web.UI.WebControls.TextBox txtLTName;
    protected global::System.Web.UI.WebControls.TextBox txtLTIDNumber;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
}
