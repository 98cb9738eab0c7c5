/*
 * Drives the teacher pages end to end through a Browser. Setup creates a school with its own
 * classify, degree, major, title, year, term, grade, subject and exam type entries, each under a
 * unique name so tests are unlikely to meet earlier data, and keeps their ids and some names.
 * Tests then add teachers on that school's page and check listing, viewing, editing, searching,
 * export, the recycle bin, Excel import and refusals. Workbook, Upload and ReadXls are the file
 * side: they build an .xls in memory with NPOI, post it as multipart form data and parse the JSON
 * answer, and read an exported workbook back into strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Dictionaries and a school that teacher records use, entered through the dictionary pages.</summary>
    public class Setup
    {
        /// <summary>
        /// Ids feed the form posts; names are kept where pages show them or where the import reads
        /// them, as ImportRow does.
        /// </summary>
        public string School, SchoolName, Classify, Degree, DegreeName, Major, MajorName, Title, TitleName;
        public string Year, YearName, Term, Grade, Subject, ExamType;

        /// <summary>
        /// Appends the first six hex digits of a new GUID ("N" format has no hyphens), so names are
        /// unlikely to repeat between runs.
        /// </summary>
        public static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Adds an entry with a fresh name on one of the _edu/set dictionary pages and answers its
        /// id, found by that name, together with the name.
        /// </summary>
        private static (string, string) Add(Browser b, string page)
        {
            string name = Unique("项");
            DictionaryTests.Add(b, "_edu/set/" + page + ".aspx", name);
            return (DictionaryTests.IdOf(b, "_edu/set/" + page + ".aspx", name), name);
        }

        public static Setup Create(Browser b)
        {
            Setup s = new Setup();
            // A school is saved with a classify entry chosen in ddlSchoolClass, so that entry is
            // created first.
            s.Classify = DictionaryTests.AddClassify(b);
            s.SchoolName = Unique("学校");
            DictionaryTests.Add(b, "_edu/set/J1_School.aspx", s.SchoolName, ("ddlSchoolClass", s.Classify));
            s.School = DictionaryTests.IdOf(b, "_edu/set/J1_School.aspx", s.SchoolName);
            (s.Degree, s.DegreeName) = Add(b, "J1_Degree");
            (s.Major, s.MajorName) = Add(b, "J1_Major");
            (s.Title, s.TitleName) = Add(b, "J1_Title");
            (s.Year, s.YearName) = Add(b, "J1_ShoolYear");
            // Only ids are kept for these four; no test here uses their names.
            s.Term = Add(b, "J1_Term").Item1;
            s.Grade = Add(b, "J1_Grade").Item1;
            s.Subject = Add(b, "J1_Subject").Item1;
            s.ExamType = Add(b, "J1_ExamType").Item1;
            return s;
        }

        /// <summary>
        /// The school id in the query string picks which school's teachers the page lists and adds
        /// to.
        /// </summary>
        public string TeacherPage => "_edu/teacher/J1_ShoolTeacher.aspx?id=" + School;

        /// <summary>Adds a teacher on the school's teacher page; answers the page.</summary>
        public string AddTeacher(Browser b, string name, string idNumber)
        {
            b.Get(TeacherPage);
            // Posts the whole form: entry and final degree both take the Degree id, all three
            // major fields take the Major id, and the birth date is fixed at 1980-01-02. The id
            // number comes from the caller, which is what the duplicate tests vary.
            return b.Click(TeacherPage, "btnSubmit", ("txtSchool", School), ("txttb_name", name), ("rblSex", "1"), ("txttb_birth", "1980-01-02"),
                ("txttb_nation", "汉族"), ("txttb_idNumber", idNumber), ("txttb_entryDegree", Degree), ("txttb_eg_school", "师范学院"),
                ("txttb_FinalDegree", Degree), ("txttb_fg_school", "师范大学"), ("txttb_e_major", Major), ("txttb_e_major2", Major),
                ("txttb_f_major", Major), ("txttb_workTime", "2001"), ("txttb_title", Title), ("rblState", "0"), ("txttb_Note", "备注"));
        }

        public string TeacherId(Browser b, string name)
        {
            b.Get(TeacherPage);
            // Single throws unless exactly one row contains the name, which unique names make the
            // normal case.
            return GridRow.Read(b.Html).Single(r => r.Cells.Contains(name)).Id;
        }

        /// <summary>
        /// Ten fixed digits plus a random number from 10000000 to 99999998 (the upper bound of Next
        /// is exclusive), giving 18 characters.
        /// </summary>
        public static string IdNumber() => "1101011980" + new Random().Next(10000000, 99999999);
    }

    [Collection("site")]
    public class TeacherTests
    {
        private const string Query = "_edu/teacher/J1_QueryTeacherInfo.aspx";
        private const string Bin = "_edu/teacher/J1_TeacherInfoRecycleBin.aspx";
        private const string Import = "_edu/teacher/J1_TeacherInfoExcalImport.aspx";

        /// <summary>
        /// Sixteen headers in the same order as the cells ImportRow builds; index 4 is the nation
        /// column and index 11 the second entry major, which the failure cases blank out.
        /// </summary>
        private static readonly string[] Headers = { "所在学校（必填）", "教师姓名（必填）", "性别（必填）", "出生年月（必填）", "民族（必填）", "身份证号码（必填）", "入职学历（必填）", "入职毕业学校（必填）", "最终学历（必填）", "最终毕业学校（必填）", "入职所学专业（必填）", "入职所学专业(2)", "最终所学专业（必填）", "参加工作时间（必填）", "职称（必填）", "状态（必填）" };

        /// <summary>
        /// Uses names rather than ids for school, degree, major and title, because the import page
        /// reads the displayed text.
        /// </summary>
        private static string[] ImportRow(Setup s, string name, string idNumber) =>
            new[] { s.SchoolName, name, "女", "1985-3-4", "回族", idNumber, s.DegreeName, "学院", s.DegreeName, "大学", s.MajorName, s.MajorName, s.MajorName, "2008", s.TitleName, "在职" };

        /// <summary>
        /// Writes the header row at row 0 and each data row below it in the binary .xls format
        /// (HSSF). A null cell is not created and stays blank, which Spaced uses for gaps.
        /// </summary>
        internal static byte[] Workbook(string sheet, string[] headers, IEnumerable<string[]> rows)
        {
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet data = book.CreateSheet(sheet);
            int r = 0;
            foreach (string[] row in new[] { headers }.Concat(rows))
            {
                IRow line = data.CreateRow(r++);
                for (int c = 0; c < row.Length; c++)
                    if (row[c] != null) line.CreateCell(c).SetCellValue(row[c]);
            }
            // The whole workbook is written to memory and returned as bytes.
            MemoryStream stream = new MemoryStream();
            book.Write(stream);
            return stream.ToArray();
        }

        /// <summary>
        /// Sends the bytes as the only file part, under the given form field and file name, and
        /// parses the page's answer as JSON.
        /// </summary>
        internal static JsonElement Upload(Browser b, string page, string field, string fileName, byte[] file)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(file), field, fileName);
            b.PostMultipart(page, content);
            return JsonDocument.Parse(b.Html).RootElement;
        }

        /// <summary>
        /// Reads the first sheet row by row, from row 0 through LastRowNum, turning each cell into
        /// its string.
        /// </summary>
        internal static List<List<string>> ReadXls(byte[] file)
        {
            ISheet sheet = new HSSFWorkbook(new MemoryStream(file)).GetSheetAt(0);
            List<List<string>> rows = new List<List<string>>();
            for (int i = 0; i <= sheet.LastRowNum; i++)
                rows.Add(sheet.GetRow(i).Cells.Select(c => c.ToString()).ToList());
            return rows;
        }

        [Fact]
        public void TeacherIsAddedListedLookedAtAndEdited()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            string name = Setup.Unique("教师"), idNumber = Setup.IdNumber();
            Assert.Contains("message('已保存'", s.AddTeacher(b, name, idNumber));
            b.Get(s.TeacherPage);
            Assert.Contains(s.SchoolName + " | 教师列表", b.Html);
            // The new school lists only this teacher, found by name. The grid shows the degree by
            // name and links to the performance page by teacher id.
            GridRow row = GridRow.Read(b.Html).Single(r => r.Cells.Contains(name));
            Assert.Contains(idNumber, row.Cells);
            Assert.Contains(s.DegreeName, row.Cells);
            Assert.Contains("J1_Performance.aspx?id=" + row.Id, row.Html);

            // Setting the row's checkbox field to its id selects that row for the Look and Update
            // buttons.
            b.Click(s.TeacherPage, "btnLook", (row.Box, row.Id));
            Assert.Contains("ShowLook()", b.Html);
            Assert.Contains(s.TitleName, b.Html);

            b.Click(s.TeacherPage, "lbUpdate", (row.Box, row.Id));
            Assert.Equal(idNumber, b.Fields()["txttb_idNumber"]);
            // The birth date posted as 1980-01-02 comes back in the 1980/1/2 form.
            Assert.Equal("1980/1/2", b.Fields()["txttb_birth"]);
            // Submits the edit form with the work time set to 1999; the grid row with the same id
            // must then show it.
            b.Click(s.TeacherPage, "btnSubmit", ("txttb_workTime", "1999"));
            Assert.Contains("已提交编辑", b.Html);
            Assert.Contains("1999", GridRow.Read(b.Html).Single(r => r.Id == row.Id).Cells);
        }

        [Fact]
        public void TeacherPageNeedsAKnownSchool()
        {
            Browser b = Browser.Admin();
            // Without an id the page answers with the invalid-parameter message; an id with no
            // school, 999999 here, gets the school-gone message.
            Assert.Contains("无效参数", b.Get("_edu/teacher/J1_ShoolTeacher.aspx"));
            Assert.Contains("该学校已不存在！", b.Get("_edu/teacher/J1_ShoolTeacher.aspx?id=999999"));
        }

        [Fact]
        public void RepeatedIdNumberInTheSameSchoolIsRefused()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            string idNumber = Setup.IdNumber();
            s.AddTeacher(b, Setup.Unique("教师"), idNumber);
            // A second add in the same school with the same id number answers the page with the
            // duplicate error.
            Assert.Contains("错误 该身份证号码已存在", s.AddTeacher(b, Setup.Unique("教师"), idNumber));
        }

        [Fact]
        public void SearchFindsTheTeacherAndExportsTheSearch()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            string name = Setup.Unique("教师"), idNumber = Setup.IdNumber();
            s.AddTeacher(b, name, idNumber);
            s.AddTeacher(b, Setup.Unique("教师"), Setup.IdNumber());

            b.Get(s.TeacherPage);
            b.Click(s.TeacherPage, "btnQuery", ("txtQueryidNumber", idNumber));
            // Cells[2] is the name column; searching by id number on the school page leaves only
            // the first teacher.
            Assert.Equal(new[] { name }, GridRow.Read(b.Html).Select(r => r.Cells[2]));
            b.Click(s.TeacherPage, "btnClear");
            // Clearing the search lists both teachers, the only two in this new school.
            Assert.Equal(2, GridRow.Read(b.Html).Count);

            b.Get(Query);
            b.Click(Query, "btnQuery", ("ddlSchool", s.School), ("txtidNumber", idNumber));
            Assert.Equal(new[] { name }, GridRow.Read(b.Html).Select(r => r.Cells[2]));
            b.Click(Query, "btnExcal");
            // The export must arrive as an attachment. When Content-Disposition is not parsed, the
            // check falls back to all response headers as text.
            Assert.Contains("attachment", b.Response.Content.Headers.ContentDisposition?.ToString() ?? b.Response.Headers.ToString() + b.Response.Content.Headers);
            List<List<string>> sheet = ReadXls(b.Response.Content.ReadAsByteArrayAsync().Result);
            // The header row plus the single teacher the query matched.
            Assert.Equal(2, sheet.Count);
            Assert.Contains(name, sheet[1]);
            Assert.Contains(idNumber, sheet[1]);
        }

        [Fact]
        public void DeletedTeacherGoesToTheRecycleBinAndComesBack()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            string name = Setup.Unique("教师"), idNumber = Setup.IdNumber();
            s.AddTeacher(b, name, idNumber);
            // AddTeacher answers with the teacher list, so the new row is read straight from it.
            GridRow row = GridRow.Read(b.Html).Single(r => r.Cells.Contains(name));
            b.Click(s.TeacherPage, "btnDelete", (row.Box, row.Id));
            Assert.Contains("共删除1条教师基本信息", b.Html);

            b.Get(Bin);
            GridRow binned = GridRow.Read(b.Html).Single(r => r.Id == row.Id);
            b.Click(Bin, "btnLook", (binned.Box, binned.Id));
            Assert.Contains(s.SchoolName, b.Html);

            // Restoring is refused while another teacher holds the id number.
            s.AddTeacher(b, Setup.Unique("教师"), idNumber);
            b.Get(Bin);
            b.Click(Bin, "btnBack", (binned.Box, binned.Id));
            Assert.Contains("身份证号码重复", b.Html);
            // Finds the second teacher by the shared id number and deletes it from the school
            // page, which moves it to the bin as well.
            string other = GridRow.Read(b.Get(s.TeacherPage)).Single(r => r.Cells.Contains(idNumber)).Id;
            b.Click(s.TeacherPage, "btnDelete", (GridRow.Read(b.Html).Single(r => r.Id == other).Box, other));

            // With the id number free again, the first teacher is restored and is listed on the
            // school page.
            binned = GridRow.Read(b.Get(Bin)).Single(r => r.Id == row.Id);
            b.Click(Bin, "btnBack", (binned.Box, binned.Id));
            Assert.Contains("共还原1条教师基本信息", b.Html);
            Assert.Contains(GridRow.Read(b.Get(s.TeacherPage)), r => r.Id == row.Id);

            b.Get(Bin);
            // Deleting from the bin removes the second teacher from the bin's list too.
            b.Click(Bin, "btnDelete", (GridRow.Read(b.Html).Single(r => r.Id == other).Box, other));
            Assert.Contains("共删除1条教师基本信息", b.Html);
            Assert.DoesNotContain(GridRow.Read(b.Html), r => r.Id == other);
        }

        [Fact]
        public void ExcelImportWritesEveryRowOrNone()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            string first = Setup.Unique("导入"), second = Setup.Unique("导入");
            // Two complete rows. The answer has state 1, count 2 and the saved records in value,
            // with the sex kept as the text 女.
            byte[] good = Workbook("基本信息导入模板", Headers, new[] { ImportRow(s, first, Setup.IdNumber()), ImportRow(s, second, Setup.IdNumber()) });
            JsonElement answer = Upload(b, Import, "excalFile", "teachers.xls", good);
            Assert.Equal(1, answer.GetProperty("state").GetInt32());
            Assert.Equal(2, answer.GetProperty("count").GetInt32());
            Assert.Equal("女", answer.GetProperty("value")[0].GetProperty("tb_sex").GetString());
            List<GridRow> listed = GridRow.Read(b.Get(s.TeacherPage));
            Assert.Contains(listed, r => r.Cells.Contains(first));
            Assert.Contains(listed, r => r.Cells.Contains(second));

            // A good row followed by one with an empty nation gives state -1, and the error names
            // data row 2 and the column. The good row is not saved either.
            string kept = Setup.Unique("导入");
            string[] missing = ImportRow(s, Setup.Unique("导入"), Setup.IdNumber());
            missing[4] = "";
            answer = Upload(b, Import, "excalFile", "teachers.xls", Workbook("基本信息导入模板", Headers, new[] { ImportRow(s, kept, Setup.IdNumber()), missing }));
            Assert.Equal(-1, answer.GetProperty("state").GetInt32());
            Assert.Contains("第2行 民族 必须填写", answer.GetProperty("value").GetString());
            Assert.DoesNotContain(GridRow.Read(b.Get(s.TeacherPage)), r => r.Cells.Contains(kept));

            // A single row with an empty second entry major is refused too, reported as row 1.
            missing = ImportRow(s, Setup.Unique("导入"), Setup.IdNumber());
            missing[11] = "";
            answer = Upload(b, Import, "excalFile", "teachers.xls", Workbook("基本信息导入模板", Headers, new[] { missing }));
            Assert.Contains("第1行 入职所学专业(2) 必须填写", answer.GetProperty("value").GetString());

            // The table starts in column B and has a blank column between its headers.
            string shifted = Setup.Unique("导入");
            // Spaced inserts a null before the row and after its fifth cell, so 16 cells become
            // 18: headers in B to F, an empty G, and the rest from H. The import must find the
            // columns by header text.
            string[] Spaced(string[] row) => new string[] { null }.Concat(row.Take(5)).Append(null).Concat(row.Skip(5)).ToArray();
            answer = Upload(b, Import, "excalFile", "teachers.xls", Workbook("基本信息导入模板", Spaced(Headers), new[] { Spaced(ImportRow(s, shifted, Setup.IdNumber())) }));
            Assert.Equal(1, answer.GetProperty("state").GetInt32());
            Assert.Equal("回族", answer.GetProperty("value")[0].GetProperty("tb_nation").GetString());

            // The same .xls bytes under an .xlsx file name are refused with the template message,
            // so only the file name differs.
            answer = Upload(b, Import, "excalFile", "teachers.xlsx", good);
            Assert.Equal("请选择正确的导入模板！", answer.GetProperty("value").GetString());
        }

        [Fact]
        public void DeleteIsRefusedWhileTheTeacherHasPerformanceRecords()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            string name = Setup.Unique("教师");
            s.AddTeacher(b, name, Setup.IdNumber());
            string id = s.TeacherId(b, name);
            // One performance record for the teacher is enough to block the delete.
            PerformanceTests.AddRecords(b, s, id, 1);
            b.Get(s.TeacherPage);
            b.Click(s.TeacherPage, "btnDelete", (GridRow.Read(b.Html).Single(r => r.Id == id).Box, id));
            Assert.Contains("删除失败 删除教师中存在与之关联的业绩信息 无法删除", b.Html);
        }
    }
}
