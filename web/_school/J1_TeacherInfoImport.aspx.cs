/*
 * Imports teacher records from an uploaded .xls workbook and answers with JSON instead of a
 * rendered page. Page_Load hands a posted file to btnExcalWriter. That method checks the extension
 * and size, reads the sheet into a DataTable, then validates each row and inserts it on one SQL
 * transaction. Any failed check goes through OutError, which writes a state -1 JSON message and
 * ends the response. Inside the row loop that ending unwinds through the catch, so no row of the
 * file is kept. After the commit, ShowWriterInfo reads back the inserted rows by their generated
 * ids and writes them as a state 1 JSON list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;
using RecordDataService;
using System.Data;
using Jayrock.Json;

public partial class _school_J1_TeacherInfoImport : System.Web.UI.Page
{

	/// <summary>
	/// Used to read back the imported rows and for each insert; the duplicate check uses a separate
	/// Teacher_Service created for each import.
	/// </summary>
	Teacher_Service service = new Teacher_Service();

    #region "页面加载"
    protected void Page_Load(object sender, EventArgs e)
    {
        // Runs before any upload is handled, so this check applies to every request to the page.
        SystemLogin.TeacherNotLoginBack(this.Request);

        // Without a posted file named "excalFile", nothing else happens and the page renders as
        // usual.
        if (Request.Files["excalFile"] != null)
        {
            btnExcalWriter(Request.Files["excalFile"]);
        }
    }
    #endregion

    #region "上传数据展示"
    /// <summary>
    /// Expects keys as a comma-separated list of single-quoted ids, as built in btnExcalWriter,
    /// e.g. "'id1','id2'". Each returned row becomes one JSON object, with stored codes turned into
    /// display text.
    /// </summary>
    void ShowWriterInfo(string keys)
    {

        DataTable dt = service.SelectExcalWriterInfos(keys);
        JsonArray jsonArray = new JsonArray();
        TeacherStateType teaState;
        foreach (DataRow r in dt.Rows)
        {
            // Enum.Parse accepts either a member name or its number as text and throws on anything
            // else, which would end the whole reply with an exception.
            teaState = (TeacherStateType)Enum.Parse(typeof(TeacherStateType), r["tb_state"].ToString());
            JsonObject obj = new JsonObject();
            obj.Accumulate("sl_name", r["sl_name"]);

            obj.Accumulate("tb_name", r["tb_name"]);
            // A true value is shown as 男 and false as 女, matching how isMale is stored on import.
            obj.Accumulate("tb_sex", Convert.ToBoolean(r["tb_sex"]) ? "男" : "女");
            obj.Accumulate("tb_birth", r["tb_birth"]);
            obj.Accumulate("tb_nation", r["tb_nation"]);
            obj.Accumulate("tb_idNumber", r["tb_idNumber"]);
            obj.Accumulate("de_name", r["de_name"]);
            obj.Accumulate("tb_eg_school", r["tb_eg_school"]);

            obj.Accumulate("final_deName", r["final_deName"]);
            obj.Accumulate("tb_fg_school", r["tb_fg_school"]);
            obj.Accumulate("mr_name", r["mr_name"]);
            obj.Accumulate("mr_name2", r["mr_name2"]);
            obj.Accumulate("fmr_name", r["fmr_name"]);

            obj.Accumulate("tb_workTime", r["tb_workTime"]);
            obj.Accumulate("te_name", r["te_name"]);
            // A state that parses but is none of the three members is shown as an empty string.
            obj.Accumulate("state",
                (teaState == TeacherStateType.LeaveOffice ? "离职" :
                    (
                        teaState == TeacherStateType.Retirement ? "退休" :
                            (teaState == TeacherStateType.OnTheJob ? "在职" : "")
                    )
                ));
            jsonArray.Add(obj);
        }

        JsonObject jsonResult = new JsonObject();
        jsonResult.Accumulate("state", 1);
        jsonResult.Accumulate("value", jsonArray);
        // The count equals the number of rows read back, which can be fewer than the rows in the
        // sheet when an insert returned false.
        jsonResult.Accumulate("count", jsonArray.Count);
        Response.Write(jsonResult);
        // Ends the request, so nothing after the call in btnExcalWriter runs.
        Response.End();
    }
    #endregion

    #region "输错"
    /// <summary>
    /// Every failure path uses this method. Response.End stops the request by throwing, so callers
    /// never continue past the call, even without a return.
    /// </summary>
    void OutError(string message)
    {
        JsonObject jsonResult = new JsonObject();
        jsonResult.Accumulate("state", -1);
        jsonResult.Accumulate("value", message);
        Response.Write(jsonResult);
        Response.End();
    }
    #endregion

    #region "上传并导入Excal"	  
    protected void btnExcalWriter(HttpPostedFile file)
    {
        // Path.GetExtension includes the dot, e.g. "list.xls" gives ".xls", so "list.xlsx" fails
        // the check below.
        string extension = Path.GetExtension(file.FileName);
        // The comparison ignores letter case, so ".XLS" is accepted. Only the older
        // binary format is accepted.
        if (!string.Equals(extension, ".xls", StringComparison.OrdinalIgnoreCase))
        {
            OutError("请选择正确的导入模板！");
        }

        // The limit is 2 * 1024 * 1024 = 2,097,152 bytes; a file of exactly that size still
        // passes.
        if (file.ContentLength > 2 * 1024 * 1024)
        {
            OutError("导入文件不能大于2M！");
        }

        // Each row is read below by column name, so the sheet's header cells must match those
        // strings exactly, full-width parentheses included, or the indexer throws.
        DataTable dt = ExcalHelper.RenderDataTableFromExcel(file.InputStream, "基本信息导入模板", 0);

        // A sheet with headers only gives zero rows and is rejected before any connection is
        // opened.
        if (dt.Rows.Count == 0)
        {
            OutError("请填写导入内容!");
            return;
        }

        using (SqlConnection conn = new SqlConnection(Config.getConnectionString()))
        {
            // Every lookup, duplicate check and insert below receives the one transaction begun
            // here, so either the whole file is imported or none of it is.
            conn.Open();

            //创建统一事务
            SqlTransaction tran = conn.BeginTransaction();
            School_Service school_service = new School_Service();
            Teacher_Service teacher_service = new Teacher_Service();
            Degree_Service degree_service = new Degree_Service();
            Major_Service major_service = new Major_Service();
            Title_Service title_service = new Title_Service();

            string genderMale = "男";
            string genderFemale = "女";

            // Numbers data rows from 1 for error messages. It advances only after a row passes
            // every check, so it always names the row being validated.
            int rowIndex = 1;
            string stateonJob = "在职";
            string stateRemoval = "离职";
            string stateretired = "退休";

            // Holds the ids of inserted rows already wrapped in quotes, so joining them gives the
            // list that ShowWriterInfo expects.
            List<string> insertKeys = new List<string>(); //插入成功的key

            //获取系统学校
            string school_id = SystemLogin.getKeyValue("school");
            // Validation errors call OutError inside this block. The abort it raises lands in the
            // catch, which rolls back rows inserted for earlier lines before rethrowing.
            try
            {

                foreach (DataRow r in dt.Rows)
                {


                    //判断性别
                    string genderStr = r["性别（必填）"].ToString().Trim();
                    // The value must match exactly after trimming, so only 男 or 女 pass.
                    if (genderStr != genderMale && genderStr != genderFemale)
                    {
                        OutError(string.Format(" 错误 第{0}行 性别 只允许输入‘男’与‘女’！ ", rowIndex));
                    }
                    bool isMale = genderStr == genderMale;

                    //判断出生年月
                    string birthDay = r["出生年月（必填）"].ToString().Trim();

                    DateTime birth = DateTime.MinValue;
                    // Parsed with the server's current culture settings; the result goes to Insert
                    // as the birth date.
                    if (!DateTime.TryParse(birthDay, out birth))
                    {
                        OutError(string.Format(" 错误 第{0}行 出生年月 格式无效 正确格式‘2009-1-1’！ ", rowIndex));
                    }

                    //判断民族
                    string nation = r["民族（必填）"].ToString().Trim();
                    if (nation == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 民族 必须填写！ ", rowIndex));
                    }
                    if (nation.Length > 10)
                    {
                        OutError(string.Format(" 错误 第{0}行 民族 最多可输入10个字符！！ ", rowIndex));
                    }

                    //身份证号
                    string idNumber = r["身份证号码（必填）"].ToString().Trim();
                    // Only the length is checked, 15 or 18 characters; the content of the number
                    // is not validated here.
                    if (idNumber.Length != 18 && idNumber.Length != 15)
                    {
                        OutError(string.Format(" 错误 第{0}行 身份证号码 应是 15 或 18位！！ ", rowIndex));
                    }

                    //判断姓名
                    string name = r["教师姓名（必填）"].ToString().Trim();
                    if (name == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 教师名称 必须填写！ ", rowIndex));
                    }

                    if (name.Length > 10)
                    {
                        OutError(string.Format(" 错误 第{0}行 教师名称 最多可输入10个字符！ ", rowIndex));
                    }

                    //校验身份证号是否已存在
                    bool isExistIDNumber = teacher_service.IsExistIdNumber(idNumber, school_id, tran);
                    // The message repeats the raw cell value, not the trimmed one used for the
                    // lookup.
                    if (isExistIDNumber) { OutError(string.Format(" 错误 第{0}行   已存在该 身份证‘{1}’的教师  ！ ", rowIndex, r["身份证号码（必填）"])); }
                    

                    //判断入职学历
                    string entry_deName = r["入职学历（必填）"].ToString().Trim();
                    if (entry_deName == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职学历 必须填写！ ", rowIndex));
                    }
                    // The name must match an existing degree; null means no match and stops the
                    // import. The id is kept as an object and passed straight to Insert.
                    object entry_deID = degree_service.getDegreeID(entry_deName, tran);
                    if (entry_deID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  入职学历‘{1}’学历选项中不存在  ！ ", rowIndex, entry_deName));
                    }

                    //入职毕业学校
                    string entry_Sch = r["入职毕业学校（必填）"].ToString().Trim();
                    if (entry_Sch == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职毕业学校 必须填写！ ", rowIndex));
                    }

                    if (entry_Sch.Length > 25)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职毕业学校 最多输入25个字符！！ ", rowIndex));
                    }

                    //判断最终学历
                    string final_deName = r["最终学历（必填）"].ToString().Trim();
                    if (final_deName == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终学历 必须填写！ ", rowIndex));
                    }
                    // The final degree is resolved the same way and may be the same degree as the
                    // entry one.
                    object final_deID = degree_service.getDegreeID(final_deName, tran);
                    if (final_deID == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  最终学历‘{1}’学历选项中不存在  ！ ", rowIndex, final_deName));
                    }

                    //最终毕业学校
                    string final_Sch = r["最终毕业学校（必填）"].ToString().Trim();
                    if (final_Sch == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终毕业学校 必须填写！ ", rowIndex));
                    }

                    if (final_Sch.Length > 25)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终毕业学校 最多输入25个字符！！ ", rowIndex));
                    }
                    
                    //入职所学专业
                    string entry_MrName = r["入职所学专业（必填）"].ToString().Trim();
                    if (entry_MrName == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职所学专业 必须填写！ ", rowIndex));
                    }
                    // Entry, second entry and final majors are each resolved through getMajorID on
                    // the shared transaction, and each must exist.
                    object entryMr_id = major_service.getMajorID(entry_MrName, tran);
                    if (entryMr_id == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  入职所学专业‘{1}’专业选项中不存在  ！ ", rowIndex, entry_MrName));
                    }

                    //入职所学专业(2)
                    string entry_MrName2 = r["入职所学专业(2)"].ToString().Trim();
                    // Required as in the teacher forms, although the header has no required marker.
                    // It is also looked up like the other majors.
                    if (entry_MrName2 == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 入职所学专业(2) 必须填写！ ", rowIndex));
                    }
                    object entryMr_id2 = major_service.getMajorID(entry_MrName2, tran);
                    if (entryMr_id2 == null)
                    {
                        // This reuses the first entry major's wording, so only the quoted value
                        // shows which of the two entry majors failed.
                        OutError(string.Format(" 错误 第{0}行  入职所学专业‘{1}’专业选项中不存在  ！ ", rowIndex, entry_MrName2));
                    }
                    
                    //最终所学专业
                    string final_mrName = r["最终所学专业（必填）"].ToString().Trim();
                    if (final_mrName == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 最终所学专业 必须填写！ ", rowIndex));
                    }
                    object final_mrId = major_service.getMajorID(final_mrName, tran);
                    if (final_mrId == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  最终所学专业‘{1}’专业选项中不存在  ！ ", rowIndex, final_mrName));
                    }

                    //参加工作时间
                    string workTime = r["参加工作时间（必填）"].ToString().Trim();
                    if (workTime == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 参加工作时间 必须填写！ ", rowIndex));
                    }
                    int workTimeInt = 0;

                    // Must be a whole number; e.g. "2005" gives 2005, while "2005-9" or "2005.9"
                    // fails.
                    if (!Int32.TryParse(workTime, out workTimeInt))
                    {
                        OutError(string.Format(" 错误 第{0}行  参加工作时间请输入数字  ！ ", rowIndex));
                    }

                    //职称
                    string titleStr = r["职称（必填）"].ToString().Trim();
                    if (titleStr == string.Empty)
                    {
                        OutError(string.Format(" 错误 第{0}行 职称 必须填写！ ", rowIndex));
                    }
                    // Like the degree and major ids, the title id stays an object and is passed
                    // through to Insert unchanged.
                    object teacherTitle = title_service.getTitleID(titleStr, tran);
                    if (teacherTitle == null)
                    {
                        OutError(string.Format(" 错误 第{0}行  职称 ‘{1}’职称选项中不存在！ ", rowIndex, titleStr));
                    }

                    //处理状态
                    string state = r["状态（必填）"].ToString().Trim();
                    // stateInt keeps 0 only on the else branch, which ends the request, so an
                    // inserted row always carries one of the three enum values.
                    int stateInt = 0;

                    //在职 | 退休 | 离职
                    if (state == stateonJob)
                    {
                        stateInt = (int)TeacherStateType.OnTheJob;
                    }
                    else if (state == stateRemoval)
                    {
                        stateInt = (int)TeacherStateType.LeaveOffice;
                    }
                    else if (state == stateretired)
                    {
                        stateInt = (int)TeacherStateType.Retirement;
                    }
                    else
                    {
                        OutError(string.Format(" 错误 第{0}行  状态 必须填写“在职”或“离职”或“退休”！ ", rowIndex));
                    }

                    //校验结束
                    rowIndex++;


                    //可以插入
                    string id = Guid.NewGuid().ToString();
                    //调用添加方法
                    bool result = service.Insert(id, school_id, name, isMale, birth, nation, idNumber, entry_deID, entry_Sch, final_deID, final_Sch, entryMr_id, entryMr_id2, final_mrId, workTimeInt, teacherTitle, stateInt, string.Empty, tran);

                    //如果插入成功加入队列
                    if (result)
                    {
                        // A false result skips the id but stops neither the loop nor the commit,
                        // so that row is left out of the JSON reply.
                        insertKeys.Add(string.Format("'{0}'", id)); //记录插入成功的ID
                    }


                }

                // Reached only when every row has passed its checks; this commits all the inserts
                // at once.
                tran.Commit(); //提交事务

            }
            catch (Exception)
            {
                // Undoes every insert from this file, including when a validation message was
                // already written; throw; keeps the original exception.
                tran.Rollback();
                throw;
            }

            // Two ids give "'a','b'".
            string keys = string.Join(",", insertKeys.ToArray());
            // Writes the JSON reply and ends the request inside the using block; the connection is
            // still disposed as the abort unwinds.
            ShowWriterInfo(keys);

        }


    }

    #endregion

}
