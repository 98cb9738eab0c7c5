/*
 * Accepts an uploaded .xls teacher sheet, checks each row, inserts the rows inside one SQL
 * transaction and answers with JSON instead of the page. Page_Load hands the posted "excalFile" to
 * btnExcalWriter, which checks the extension and size and reads the named sheet into a DataTable.
 * For each row it checks required fields, lengths and formats, and turns school, degree, major and
 * title names into IDs. The first failing check sends {state:-1, value:message} through OutError,
 * whose Response.End stops the request; inside the loop this also rolls the transaction back, so
 * no row of a failing file is kept. After a clean pass the transaction commits and ShowWriterInfo
 * returns the inserted teachers as {state:1, value:[...], count:n}.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RecordDataService;
using System.IO;
using System.Data;

using System.Data.SqlClient;
using Jayrock.Json;
public partial class _edu_teacher_J1_TeacherInfoExcalImport : Page
{
    /// <summary>
    /// Used both for the inserts, with the import's transaction, and afterwards for reading back
    /// the imported rows.
    /// </summary>
    Teacher_Service service = new Teacher_Service();

    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.AdminNotLoginBack(Request);

        // Only a request carrying a file field named excalFile starts the import; any other
        // request renders the page normally.
        if (Request.Files["excalFile"] != null)
        {
            btnExcalWriter(Request.Files["excalFile"]);
        }
    }



    /// <summary>
    /// 显示回写信息
    /// </summary>
    /// <param name="keys"></param>
    private void ShowWriterInfo(string keys)
    {
        // keys is the comma-separated list of single-quoted GUIDs built by btnExcalWriter, e.g.
        // 'id1','id2'.
        DataTable dt = service.SelectExcalWriterInfos(keys);
        JsonArray args = new JsonArray();

        foreach (DataRow dr in dt.Rows)
        {
            // tb_state is parsed into the enum; a value matching none of the three named states
            // gives an empty state text below.
            TeacherStateType ts = (TeacherStateType)Enum.Parse(typeof(TeacherStateType), dr["tb_state"].ToString());
            // Each row becomes a JSON object of display text: sex is shown as 男 or 女 from the
            // boolean column, and state as 在职, 离职 or 退休.
            args.Add(new JsonObject() { 
            {"sl_name",dr["sl_name"]},{"tb_name",dr["tb_name"]},
            {"tb_sex",Convert.ToBoolean(dr["tb_sex"])?"男":"女"},
            {"tb_birth",dr["tb_birth"]},
            {"tb_nation",dr["tb_nation"]},
            {"tb_idNumber",dr["tb_idNumber"]},
            {"de_name",dr["de_name"]},
            {"tb_eg_school",dr["tb_eg_school"]},
            {"final_deName",dr["final_deName"]},
            {"tb_fg_school",dr["tb_fg_school"]},
            {"mr_name",dr["mr_name"]},
            {"mr_name2",dr["mr_name2"]},
            {"fmr_name",dr["fmr_name"]},
            {"tb_workTime",dr["tb_workTime"]},
            {"te_name",dr["te_name"]},
            {"state",ts==TeacherStateType.LeaveOffice?"离职":ts==TeacherStateType.Retirement?"退休":ts==TeacherStateType.OnTheJob ?"在职":""}
            });
        }

        // count is the number of rows read back, not the number of keys sent.
        JsonObject result = new JsonObject() { 
        {"state",1},
        {"value",args},
        {"count",args.Count}
        };
        // Response.End stops the rest of the page from rendering, so the client receives only this
        // JSON.
        Response.Write(result);
        Response.End();
    }
    /// <summary>
    /// 错误输出
    /// </summary>
    /// <param name="message"></param>
    private void OutError(string message)
    {
        // state -1 marks an error for the client. Response.End ends the request here, so no
        // statement after an OutError call runs.
        JsonObject result = new JsonObject() { { "state", -1 }, { "value", message } };
        Response.Write(result);
        Response.End();
    }

    /// <summary>
    /// btnExcalWriter_Click
    /// </summary>
    /// <param name="file"></param>
    protected void btnExcalWriter(HttpPostedFile file)
    {
        // 检查文件扩展名
        string fileExtension = System.IO.Path.GetExtension(file.FileName);
        // Only the ".xls" extension is accepted, in any letter case, so ".xlsx" is rejected.
        if (!string.Equals(fileExtension, ".xls", StringComparison.OrdinalIgnoreCase))
        {
            // OutError ends the request, so a file with the wrong extension never reaches the size
            // check.
            OutError("请选择正确的导入模板！");
        }

        // 检查文件大小
        if (file.ContentLength > 2 * 1024 * 1024)
        {
            // The limit is 2 × 1024 × 1024 = 2,097,152 bytes; a file of exactly that size passes.
            OutError("导入文件不能大于2M！");
        }
        // Reads the sheet named by the import template. The column names used below must match its
        // header cells exactly, including the full-width brackets.
        DataTable dt = ExcalHelper.RenderDataTableFromExcel(file.InputStream, "基本信息导入模板", 0);

        // An empty sheet is rejected before any connection is opened.
        if (dt.Rows.Count == 0)
        {
            OutError("请填写导入内容!");
            return;
        }


        System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();

        // One connection and one transaction cover every lookup and insert for the file, so the
        // import keeps all rows or none.
        using (SqlConnection conn = new SqlConnection(Config.getConnectionString()))
        {
            conn.Open();
            SqlTransaction sqlTran = conn.BeginTransaction();

            School_Service school_Service = new School_Service();
            Teacher_Service teacher_Service = new Teacher_Service();
            Degree_Service degree_Service = new Degree_Service();
            Major_Service major_Service = new Major_Service();
            Title_Service title_Service = new Title_Service();

            string teacher_Male = "男";
            string teacher_Female = "女";
            // A 1-based count of data rows used in error messages. It is raised only after a row
            // passes every check, so it names the row that failed.
            int RowNumberIndex = 1;

            //教师状态-在职-离职-退休
            string state_OnService = "在职";
            string state_Dimission = "离职";
            string state_Retired = "退休";

            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    string schoolname = dr["所在学校（必填）"].ToString().Trim();
                    if (schoolname == string.Empty)
                    {
                        OutError(string.Format("错误 第{0}行 所在学校 必须填写！",RowNumberIndex));
                    }
                    // The length is checked on the name from the sheet, before the variable is
                    // reused for the ID.
                    if (schoolname.Length > 25)
                    {
                        OutError(string.Format("错误 第{0}行 所在学校 最多可输入25个字符！", RowNumberIndex));
                    }


                    // From here on schoolname holds the school ID, and an empty result means no
                    // school has that name. This is why the duplicate ID number message later
                    // quotes the sheet cell, not this variable.
                    schoolname = school_Service.getSchoolID(schoolname, sqlTran);
                    if (schoolname == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 该学校名称不存在！ ", RowNumberIndex));
                    }

                    string gender = dr["性别（必填）"].ToString().Trim();
                    if (gender != teacher_Male && gender != teacher_Female)
                    {
                        OutError(string.Format(" 错误 第{0}行 性别 只允许输入‘男’与‘女’！ ", RowNumberIndex));
                    }
                    // Only 男 or 女 reach this point, so isMale is true exactly for 男.
                    bool isMale = gender == teacher_Male;

                    string birth = dr["出生年月（必填）"].ToString().Trim();
                    DateTime birthDate = DateTime.MinValue;
                    // TryParse uses the current culture, so the accepted formats depend on the
                    // server; 2009-1-1 parses.
                    if (!DateTime.TryParse(birth, out birthDate))
                    {
                        OutError(string.Format(" 错误 第{0}行 出生年月 格式无效 正确格式‘2009-1-1’！ ", RowNumberIndex));
                    }

                    string nation = dr["民族（必填）"].ToString().Trim();
                    if (nation == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 民族 必须填写！ ", RowNumberIndex));
                    }

                    if (nation.Length > 10)
                    {
                        OutError(string.Format(" 错误 第{0}行 民族 最多可输入10个字符！！ ", RowNumberIndex));
                    }

                    string idnumber = dr["身份证号码（必填）"].ToString().Trim();
                    // Only the length is checked, not the characters; 15 and 18 are the only
                    // accepted lengths.
                    if (idnumber.Length != 18 && idnumber.Length != 15)
                    {
                        OutError(string.Format(" 错误 第{0}行 身份证号码 应是 15 或 18位！！ ", RowNumberIndex));
                    }

                    string teacherName = dr["教师姓名（必填）"].ToString().Trim();
                    if (teacherName == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 教师名称 必须填写！ ", RowNumberIndex));
                    }

                    if (teacherName.Length > 10)
                    {
                        OutError(string.Format(" 错误 第{0}行 教师名称 最多可输入10个字符！ ", RowNumberIndex));
                    }

                    // The check is made against the school ID, so the same ID number may exist at
                    // another school. The lookup is given the import's transaction.
                    bool isExistIdNumBer = teacher_Service.IsExistIdNumber(idnumber, schoolname, sqlTran);

                    if (isExistIdNumBer)
                    {
                        OutError(string.Format(" 错误 第{0}行  学校‘{1}’已存在该 身份证‘{2}’的教师  ！ ", RowNumberIndex, dr["所在学校（必填）"], dr["身份证号码（必填）"]));
                    }

                    string entryDegree = dr["入职学历（必填）"].ToString().Trim();
                    if (entryDegree == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职学历 必须填写！ ", RowNumberIndex));
                    }

                    // Unlike getSchoolID, which signals a miss with an empty string, the degree,
                    // major and title lookups signal a missing name with null.
                    object entryDegreeID = degree_Service.getDegreeID(entryDegree, sqlTran);

                    if (entryDegreeID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  入职学历‘{1}’学历选项中不存在  ！ ", RowNumberIndex, entryDegree));
                    }

                    string entryschool = dr["入职毕业学校（必填）"].ToString().Trim();
                    if (entryschool == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职毕业学校 必须填写！ ", RowNumberIndex));
                    }

                    if (entryschool.Length > 25)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职毕业学校 最多输入25个字符！！ ", RowNumberIndex));
                    }

                    string finalDegree = dr["最终学历（必填）"].ToString().Trim();
                    if (finalDegree == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终学历 必须填写！ ", RowNumberIndex));
                    }

                    // Both degrees use the same lookup, so the final degree may be any listed
                    // degree.
                    object finalDegreeID = degree_Service.getDegreeID(finalDegree, sqlTran);

                    if (finalDegreeID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  最终学历‘{1}’学历选项中不存在  ！ ", RowNumberIndex, finalDegree));
                    }

                    string finalschool = dr["最终毕业学校（必填）"].ToString().Trim();
                    if (finalschool == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终毕业学校 必须填写！ ", RowNumberIndex));
                    }

                    if (finalschool.Length > 25)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终毕业学校 最多输入25个字符！！ ", RowNumberIndex));
                    }

                    string entryMajor = dr["入职所学专业（必填）"].ToString().Trim();
                    if (entryMajor == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职所学专业 必须填写！ ", RowNumberIndex));
                    }
                    object entryMajorID = major_Service.getMajorID(entryMajor, sqlTran);
                    if (entryMajorID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  入职所学专业‘{1}’专业选项中不存在  ！ ", RowNumberIndex, entryMajor));
                    }

                    // The second entry major is required as well, as the teacher forms require it.
                    string entryMajor2 = dr["入职所学专业(2)"].ToString().Trim();
                    if (entryMajor2 == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职所学专业(2) 必须填写！ ", RowNumberIndex));
                    }
                    // The second entry major is resolved against the same major list as the first.
                    object entryMajorID2 = major_Service.getMajorID(entryMajor2, sqlTran);
                    if (entryMajorID2 == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  入职所学专业‘{1}’专业选项中不存在  ！ ", RowNumberIndex, entryMajor2));
                    }

                    string finalMajor = dr["最终所学专业（必填）"].ToString().Trim();
                    if (finalMajor == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终所学专业 必须填写！ ", RowNumberIndex));
                    }

                    object finalMajorID = major_Service.getMajorID(finalMajor, sqlTran);
                    if (finalMajorID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  最终所学专业‘{1}’专业选项中不存在  ！ ", RowNumberIndex, finalMajor));
                    }

                    string WorkTime = dr["参加工作时间（必填）"].ToString().Trim();
                    if (WorkTime == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 参加工作时间 必须填写！ ", RowNumberIndex));
                    }
                    int workTimeInt = 0;
                    // The work time must be a whole number: for example 2005 passes, while 2005-9
                    // or 2005.5 fails.
                    if (!int.TryParse(WorkTime, out workTimeInt))
                    {
                        OutError(string.Format(" 错误 第{0}行  参加工作时间请输入数字  ！ ", RowNumberIndex));
                    }


                    string title = dr["职称（必填）"].ToString().Trim();
                    if (title == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 职称 必须填写！ ", RowNumberIndex));
                    }

                    object titleID = title_Service.getTitleID(title, sqlTran);

                    if (titleID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  职称 ‘{1}’职称选项中不存在！ ", RowNumberIndex, title));
                    }

                    string stateName = dr["状态（必填）"].ToString().Trim();

                    // The three state words map to TeacherStateType members; any other text,
                    // including an empty cell, is an error.
                    int state = 0;
                    if (stateName == state_OnService)
                    {
                        state = (int)TeacherStateType.OnTheJob;
                    }
                    else if (stateName == state_Dimission)
                    {
                        state = (int)TeacherStateType.LeaveOffice;
                    }
                    else if (stateName == state_Retired)
                    {
                        state = (int)TeacherStateType.Retirement;
                    }
                    else
                    {
                        OutError(string.Format(" 错误 第{0}行  状态 必须填写“在职”或“离职”或“退休”！ ", RowNumberIndex));
                    }

                    RowNumberIndex++;
                    // Each teacher gets a new GUID key, which is also how the imported rows are
                    // found again after the commit.
                    string tID = Guid.NewGuid().ToString();
                    // Insert takes the import's transaction, so the row stays uncommitted until
                    // the loop ends.
                    bool res = service.Insert (tID,
                        schoolname,
                        teacherName,
                        isMale, birthDate,
                        nation, idnumber,
                        entryDegreeID, entryschool,
                        finalDegreeID, finalschool,
                        entryMajorID, entryMajorID2, finalMajorID,
                        workTimeInt,
                        titleID, state, string.Empty,
                        sqlTran);

                    if (res)
                    {
                        // Only rows whose Insert returned true are reported back; each GUID is
                        // wrapped in single quotes for the key list.
                        ids.Add(string.Format("'{0}'", tID));
                    }
                }
            }
            catch (Exception)
            {

                // Any exception, including the one Response.End raises inside OutError, undoes
                // every row inserted so far and is then rethrown.
                sqlTran.Rollback();
                throw;
            }
            // The commit comes before ShowWriterInfo, which reads through the page's service
            // without this transaction.
            sqlTran.Commit();
            // For example, two imported rows give 'a1','b2'; if no row was inserted the string is
            // empty.
            string keys = string.Join(",", ids.ToArray());
            ShowWriterInfo(keys);

        }
    }
}
