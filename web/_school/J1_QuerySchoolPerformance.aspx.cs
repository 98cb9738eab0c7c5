/*
 * Teacher performance query page scoped to one school. On the first load it looks up the school
 * from the login key value, shows the school name and fills the filter drop-downs. The query
 * button copies every filter into ViewState and binds the first page of the grid. Later paging and
 * the Excel export reuse those stored filters, not the live control values. A request carrying
 * cascadeSchool is answered with a JSON object of teacher option markup and then ended.
 * ViewState["schoolid"] must be set on the first load, because the list filling and both query
 * paths read it on every postback.
 */
namespace ASP {
    
    
    /// <summary>
    ///_school_J1_QuerySchoolPerformance 页面类。
    ///</summary>
    public class _school_J1_QuerySchoolPerformance : global::System.Web.UI.Page, global::System.Web.SessionState.IRequiresSessionState {
        
        /// <summary>
        ///Profile 属性。
        ///</summary>
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        
        /// <summary>
        ///ApplicationInstance 属性。
        ///</summary>
        protected global::System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        
        /// <summary>
        ///labSchool 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.Label labSchool;
        
        /// <summary>
        ///ddlTeacher 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTeacher;
        
        /// <summary>
        ///ddlTerm 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlTerm;
        
        /// <summary>
        ///ddlSchoolYear 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlSchoolYear;
        
        /// <summary>
        ///ddlSchoolClassify 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlSchoolClassify;
        
        /// <summary>
        ///ddlGrade 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlGrade;
        
        /// <summary>
        ///ddlExamType 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlExamType;
        
        /// <summary>
        ///txtClass 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtClass;
        
        /// <summary>
        ///ddlSNumberExp 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlSNumberExp;
        
        /// <summary>
        ///txtSNumber 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtSNumber;
        
        /// <summary>
        ///ddlSubject 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlSubject;
        
        /// <summary>
        ///ddlavgExp 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlavgExp;
        
        /// <summary>
        ///txtavg 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtavg;
        
        /// <summary>
        ///ddlpassExp 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlpassExp;
        
        /// <summary>
        ///txtpass 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtpass;
        
        /// <summary>
        ///ddlerExp 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlerExp;
        
        /// <summary>
        ///txter 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txter;
        
        /// <summary>
        ///ddlDateExp 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.DropDownList ddlDateExp;
        
        /// <summary>
        ///txtDateTime 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtDateTime;
        
        /// <summary>
        ///txtSubmitUser 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtSubmitUser;
        
        /// <summary>
        ///txtLTName 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtLTName;
        
        /// <summary>
        ///txtLTIDNumber 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.TextBox txtLTIDNumber;
        
        /// <summary>
        ///btnShowAll 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.Button btnShowAll;
        
        /// <summary>
        ///btnExcal 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.Button btnExcal;
        
        /// <summary>
        ///btnQuery 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.Button btnQuery;
        
        /// <summary>
        ///ViewData 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.WebControls.GridView ViewData;
        
        /// <summary>
        ///PagerButtom 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::Wuqi.Webdiyer.AspNetPager PagerButtom;
        
        /// <summary>
        ///form2 控件。
        ///</summary>
        /// <remarks>
        ///自动生成的字段。
        ///若要进行修改，请将字段声明从设计器文件移到代码隐藏文件。
        ///</remarks>
        protected global::System.Web.UI.HtmlControls.HtmlForm form2;
        
        /// <summary>
        /// Page objects are created per request, so every request gets its own service instance; no
        /// state is shared between requests through this field.
        /// </summary>
        private global::RecordDataService.TeacherPerformance_Service service = new global::RecordDataService.TeacherPerformance_Service();
        
        /// <summary>
        /// Rows per grid page. The same value goes to QueryPaging and to the pager, so changing it
        /// here keeps the data and the page count consistent.
        /// </summary>
        private int pagesize = 30;
        
        /// <summary>
        /// Every filter key that btnQuery_Click writes into ViewState, which btnClear_Click clears
        /// in one loop. "q" and "schoolid" are deliberately absent, so a clear keeps the school. A
        /// new filter must be added here as well as in the query handler, or a clear leaves it
        /// behind.
        /// </summary>
        private static readonly string[] queryKeys = new string[] {
            "teacherID", "term", "schoolYear", "sclassify", "grade", "examtype", "cls",
            "snumberExp", "snumber", "subject", "avgExp", "avg", "passExp", "pass",
            "erExp", "er", "dateExp", "cdate", "user", "ltname", "ltIDNumber"
        };
        
        protected void Page_Load(object sender, global::System.EventArgs e) {
            // Runs before anything else on every request, including the cascadeSchool branch
            // below.
            global::RecordDataService.SystemLogin.TeacherNotLoginBack(Request);
            // Request[...] searches the query string, form, cookies and server variables, so the
            // school id can arrive through any of them. This branch answers with JSON instead of a
            // page.
            if (Request["cascadeSchool"] != null) {
                global::RecordDataService.Teacher_Service teacherService = new global::RecordDataService.Teacher_Service();
                global::System.Data.DataTable teachers = teacherService.Fill(Request["cascadeSchool"].ToString());
                global::System.Text.StringBuilder options = new global::System.Text.StringBuilder();
                // A leading empty-value option is preselected, so the first entry in the rebuilt
                // list means no teacher chosen.
                options.Append("<option value='' selected='selected'>选择</option>");
                foreach (global::System.Data.DataRow row in teachers.Rows) {
                    // Column 0 becomes the option value and column 1 the shown text. Both are
                    // HTML-encoded because they are spliced straight into markup, and
                    // Convert.ToString turns a DBNull cell into an empty string.
                    options.Append(string.Format("<option value='{0}'>{1}</option>", global::System.Web.HttpUtility.HtmlEncode(global::System.Convert.ToString(row[0])), global::System.Web.HttpUtility.HtmlEncode(global::System.Convert.ToString(row[1]))));
                }
                global::Jayrock.Json.JsonObject json = new global::Jayrock.Json.JsonObject();
                // The reply carries state 1 and the option markup as value; for example, a school
                // with two teachers yields three options including the placeholder.
                json.Accumulate("state", 1);
                json.Accumulate("value", options.ToString());
                Response.Write(json);
                // Response.End stops the request here, so the first-load setup and normal page
                // rendering never run for a cascade request.
                Response.End();
            }
            if (!IsPostBack) {
                // The school id is stored in ViewState so postbacks still have it; bindList,
                // Pageing and the export all read ViewState["schoolid"].
                string schoolId = global::RecordDataService.SystemLogin.getKeyValue("school");
                ViewState["schoolid"] = schoolId;
                global::RecordDataService.School_Service schoolService = new global::RecordDataService.School_Service();
                string schoolName = schoolService.SelectName(schoolId);
                // A null name ends the response with a message, so the label and lists below are
                // only filled for a school that was found.
                if (schoolName == null) {
                    Response.Write("该学校已不存在！");
                    Response.End();
                }
                labSchool.Text = schoolName;
                // Must come after ViewState["schoolid"] is set, since bindList fills the teacher
                // list from it.
                bindList();
                // Binding a null source leaves the grid empty until the first query.
                ViewData.DataSource = null;
                ViewData.DataBind();
            }
        }
        
        private void bindList() {
            // Each list is filled from its own service's Fill result; only the teacher list
            // depends on page state, being limited to the stored school id.
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.SchoolYear_Service().Fill(), ddlSchoolYear, true);
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.Term_Service().Fill(), ddlTerm, true);
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.Grade_Service().Fill(), ddlGrade, true);
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.Subject_Service().Fill(), ddlSubject, true);
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.ExamType_Service().Fill(), ddlExamType, true);
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.Teacher_Service().Fill(ViewState["schoolid"].ToString()), ddlTeacher, true);
            global::RecordDataService.StaticOper.FillDwList(new global::RecordDataService.SchoolClassify_Service().Fill(), ddlSchoolClassify, true);
        }
        
        protected void btnQuery_Click(object sender, global::System.EventArgs e) {
            // Snapshot of all filters at the moment of the query, so later page changes and
            // exports use these values even if the user edits the controls afterwards. On a
            // DropDownList, Text returns the selected value, so the .Text reads below store the
            // same thing as SelectedValue.
            ViewState["teacherID"] = ddlTeacher.SelectedValue;
            ViewState["term"] = ddlTerm.Text;
            ViewState["schoolYear"] = ddlSchoolYear.SelectedValue;
            ViewState["sclassify"] = ddlSchoolClassify.SelectedValue;
            ViewState["grade"] = ddlGrade.SelectedValue;
            ViewState["examtype"] = ddlExamType.SelectedValue;
            // Text boxes are trimmed; a blank box is stored as an empty string, not null.
            ViewState["cls"] = txtClass.Text.Trim();
            ViewState["snumberExp"] = ddlSNumberExp.SelectedValue;
            ViewState["snumber"] = txtSNumber.Text.Trim();
            ViewState["subject"] = ddlSubject.SelectedValue;
            ViewState["avgExp"] = ddlavgExp.Text.Trim();
            ViewState["avg"] = txtavg.Text.Trim();
            ViewState["passExp"] = ddlpassExp.SelectedValue;
            ViewState["pass"] = txtpass.Text.Trim();
            ViewState["erExp"] = ddlerExp.Text.Trim();
            ViewState["er"] = txter.Text.Trim();
            ViewState["dateExp"] = ddlDateExp.SelectedValue;
            ViewState["cdate"] = txtDateTime.Text.Trim();
            ViewState["user"] = txtSubmitUser.Text.Trim();
            ViewState["ltname"] = txtLTName.Text.Trim();
            ViewState["ltIDNumber"] = txtLTIDNumber.Text.Trim();
            // The flag is set only after all filters are stored, and the first page is then
            // loaded.
            ViewState["q"] = true;
            Pageing(1);
        }
        
        /// <summary>
        /// Loads one page of results for the stored filters and syncs the pager. Without the "q"
        /// flag the grid is left alone and recordCount stays 0, so the pager shows no pages. With
        /// 95 matching records and pagesize 30, the pager gets RecordCount 95 and PageSize 30,
        /// giving 4 pages.
        /// </summary>
        private void Pageing(int pageindex) {
            int recordCount = 0;
            if (ViewState["q"] != null) {
                // Arguments are positional and must stay in the service method's order. Filters
                // never set in ViewState are passed as null, and the total match count comes back
                // through recordCount.
                ViewData.DataSource = service.QueryPaging(ViewState["schoolid"], ViewState["teacherID"], ViewState["term"], ViewState["schoolYear"], ViewState["sclassify"], ViewState["grade"], ViewState["examtype"], ViewState["cls"], ViewState["snumberExp"], ViewState["snumber"], ViewState["subject"], ViewState["avgExp"], ViewState["avg"], ViewState["passExp"], ViewState["pass"], ViewState["erExp"], ViewState["er"], ViewState["dateExp"], ViewState["cdate"], ViewState["user"], ViewState["ltname"], ViewState["ltIDNumber"], pagesize, pageindex, out recordCount);
                ViewData.DataBind();
            }
            // The pager is updated in both branches so its index, size and count always match what
            // was just bound.
            PagerButtom.CurrentPageIndex = pageindex;
            PagerButtom.PageSize = pagesize;
            PagerButtom.RecordCount = recordCount;
        }
        
        protected void Pager_PageChanged(object sender, global::System.EventArgs e) {
            // Requeries with the filters saved at query time, using the page the pager now
            // reports.
            Pageing(PagerButtom.CurrentPageIndex);
        }
        
        protected void btnClear_Click(object sender, global::System.EventArgs e) {
            // Clearing the flag makes Pageing skip the query and makes the export refuse to run.
            // The filter controls themselves keep whatever the user typed or selected.
            ViewState["q"] = null;
            ViewData.DataSource = null;
            ViewData.DataBind();
            // Only the filter keys are cleared; "schoolid" stays, so the teacher list and a later
            // query still work.
            foreach (string key in queryKeys) {
                ViewState[key] = null;
            }
        }
        
        protected void btnExcal_Click(object sender, global::System.EventArgs e) {
            // Export needs a prior query; otherwise a client-side message is emitted and nothing
            // is fetched.
            if (ViewState["q"] == null) {
                global::RecordDataService.StaticOper.ExeScript(this, "message('未指定查询！')");
                return;
            }
            // Same filter list as Pageing but without page size and index, so the export covers
            // the whole result set, not just the visible page.
            global::System.Data.DataTable data = service.QueryData(ViewState["schoolid"], ViewState["teacherID"], ViewState["term"], ViewState["schoolYear"], ViewState["sclassify"], ViewState["grade"], ViewState["examtype"], ViewState["cls"], ViewState["snumberExp"], ViewState["snumber"], ViewState["subject"], ViewState["avgExp"], ViewState["avg"], ViewState["passExp"], ViewState["pass"], ViewState["erExp"], ViewState["er"], ViewState["dateExp"], ViewState["cdate"], ViewState["user"], ViewState["ltname"], ViewState["ltIDNumber"]);
            // DateTime.Now is already local, so ToLocalTime leaves it unchanged; the time stamp in
            // the file name follows the current culture's date format.
            global::RecordDataService.ExcalHelper.ExportDataTableToExcel(data, "教师业绩EXCAL" + global::System.DateTime.Now.ToLocalTime().ToString(), "教师业绩查询信息");
        }
    }
}
