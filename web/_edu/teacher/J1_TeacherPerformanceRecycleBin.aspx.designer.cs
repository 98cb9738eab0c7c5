public partial class edu_teacher_J1_TeacherPerformanceRecycleBin
{
    protected global::System.Web.UI.WebControls.GridView ViewData;
    protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
}
