public partial class _edu_teacher_J1_TeacherInfoRecycleBin
{
    protected global::System.Web.UI.WebControls.GridView ViewData;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
    protected global::System.Web.UI.WebControls.Label Labtb_school;
    protected global::System.Web.UI.WebControls.Label Labtb_name;
    protected global::System.Web.UI.WebControls.Label Labtb_sex;
    protected global::System.Web.UI.WebControls.Label Labtb_birth;
    protected global::System.Web.UI.WebControls.Label Labtb_nation;
    protected global::System.Web.UI.WebControls.Label Labtb_idNumber;
    protected global::System.Web.UI.WebControls.Label Labtb_entryDegree;
    protected global::System.Web.UI.WebControls.Label Labtb_eg_school;
    protected global::System.Web.UI.WebControls.Label Labtb_FinalDegree;
    protected global::System.Web.UI.WebControls.Label Labtb_fg_school;
    protected global::System.Web.UI.WebControls.Label Labtb_e_major;
    protected global::System.Web.UI.WebControls.Label Labtb_e_major2;
    protected global::System.Web.UI.WebControls.Label Labtb_f_major;
    protected global::System.Web.UI.WebControls.Label Labtb_workTime;
    protected global::System.Web.UI.WebControls.Label Labtb_title;
    protected global::System.Web.UI.WebControls.Label Labtb_state;
    protected global::System.Web.UI.WebControls.Label Labtb_note;
}
