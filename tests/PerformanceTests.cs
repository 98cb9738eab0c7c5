/*
 * Tests the admin's teacher-performance pages: batch entry, the list for one teacher, the edit
 * page, the query page with its school cascade, and the recycle bin. Each test starts from
 * Teacher, which creates fresh dictionary items and one teacher whose name holds markup, so the
 * pages must escape it. Batch posts are built from RowFields dictionaries whose keys end in the
 * row index. PostBatch joins them and adds a rowindex list, and the page's JSON answer is read for
 * its state and value. SchoolTests reuses AddRecords, PostBatch and RowFields.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class PerformanceTests
    {
        private const string Batch = "_edu/teacher/J1_AddPerformance.aspx";
        private const string Query = "_edu/teacher/J1_QueryPerformance.aspx";
        private const string Bin = "_edu/teacher/J1_TeacherPerformanceRecycleBin.aspx";

        /// <summary>The fields of one batch-entry row, as the page's script names them.</summary>
        internal static Dictionary<string, string> RowFields(Setup s, string teacher, int index, string avg, string pass = "80", string er = "20", string year = null)
        {
            // Defaults: class "3班", 40 students, pass 80 and er 20. The school year is the setup's
            // unless another is given.
            Dictionary<string, string> f = new Dictionary<string, string>
            {
                ["teacher"] = teacher, ["schoolyear"] = year ?? s.Year, ["term"] = s.Term, ["grade"] = s.Grade, ["class"] = "3班",
                ["snumber"] = "40", ["subject"] = s.Subject, ["avg"] = avg, ["pass"] = pass, ["er"] = er, ["examtype"] = s.ExamType,
                ["school"] = s.School, ["schoolclassify"] = s.Classify
            };
            // Each key gets "_" and the index, so for row 1 avg becomes avg_1.
            return f.ToDictionary(p => p.Key + "_" + index, p => p.Value);
        }

        internal static JsonElement PostBatch(Browser b, string page, params Dictionary<string, string>[] rows)
        {
            // ToDictionary throws on a repeated key, so every row must have been built with a
            // different index.
            Dictionary<string, string> fields = rows.SelectMany(r => r).ToDictionary(p => p.Key, p => p.Value);
            // Lists 0 to n-1, for example "0,1" for two rows, which matches the suffixes only when
            // the rows were built with exactly those indices.
            fields["rowindex"] = string.Join(",", Enumerable.Range(0, rows.Length));
            // Sends only these fields, with no hidden form state; the answer is JSON rather than a
            // page.
            b.PostFields(page, fields);
            return JsonDocument.Parse(b.Html).RootElement;
        }

        internal static void AddRecords(Browser b, Setup s, string teacher, int count, string year = null)
        {
            // Row i gets avg 70+i, so three records carry 70, 71 and 72, which the operator search
            // below relies on.
            JsonElement answer = PostBatch(b, Batch, Enumerable.Range(0, count).Select(i => RowFields(s, teacher, i, (70 + i).ToString(), year: year)).ToArray());
            Assert.Equal(1, answer.GetProperty("state").GetInt32());
        }

        private static (Setup, string, Browser) Teacher()
        {
            Browser b = Browser.Admin();
            Setup s = Setup.Create(b);
            // A name starting with "<i>" shows whether pages encode it; the tests later look for
            // &lt;i&gt;.
            string name = Setup.Unique("<i>");
            s.AddTeacher(b, name, Setup.IdNumber());
            return (s, s.TeacherId(b, name), b);
        }

        [Fact]
        public void BatchEntryWritesRowsShownOnTheTeacherPage()
        {
            (Setup s, string teacher, Browser b) = Teacher();
            b.Get(Batch);
            // The batch page embeds its choices as a JSON object in a script variable named param.
            Assert.Contains("var param = {\"teacher\":", b.Html);
            JsonElement answer = PostBatch(b, Batch, RowFields(s, teacher, 0, "71.5"), RowFields(s, teacher, 1, "88"));
            // value lists the indices of the saved rows.
            Assert.Equal("0,1", answer.GetProperty("value").GetString());
            // _ListAdd.aspx accepts the same field format and adds a third record.
            Assert.Equal(1, PostBatch(b, "_edu/teacher/_ListAdd.aspx", RowFields(s, teacher, 0, "93")).GetProperty("state").GetInt32());
            b.Get("_edu/teacher/J1_Performance.aspx?id=" + teacher);
            // The tenth cell holds the average; the string sort happens to give the order "71.5",
            // "88", "93".
            Assert.Equal(new[] { "71.5", "88", "93" }, GridRow.Read(b.Html).Select(r => r.Cells[9]).OrderBy(v => v));
            // The fifteenth cell names the user who entered the record.
            Assert.Equal("admin", GridRow.Read(b.Html)[0].Cells[14]);
        }

        [Fact]
        public void AFailingRowRollsBackTheWholeBatch()
        {
            (Setup s, string teacher, Browser b) = Teacher();
            // The second row's average is not a number, so the answer is -1 and not even the valid
            // first row stays.
            JsonElement answer = PostBatch(b, Batch, RowFields(s, teacher, 0, "70"), RowFields(s, teacher, 1, "不是数字"));
            Assert.Equal(-1, answer.GetProperty("state").GetInt32());
            b.Get("_edu/teacher/J1_Performance.aspx?id=" + teacher);
            Assert.Empty(GridRow.Read(b.Html));
        }

        [Fact]
        public void TeacherPerformancePageAddsEditsSearchesAndExports()
        {
            (Setup s, string teacher, Browser b) = Teacher();
            string page = "_edu/teacher/J1_Performance.aspx?id=" + teacher;
            b.Get(page);
            // The single-record form uses txttp_ fields that take the setup's dictionary ids.
            b.Click(page, "btnSubmit", ("txttp_syid", s.Year), ("txttp_term", s.Term), ("txttp_geid", s.Grade), ("txttp_class", "1班"), ("txttp_studNumber", "45"),
                ("txttp_stid", s.Subject), ("txttp_avg", "66"), ("txttp_pass", "70"), ("txttp_er", "10"), ("txttp_etid", s.ExamType));
            Assert.Contains("message('已保存'", b.Html);
            // A batch record with avg 70 and er 20 joins the form's record, so the list holds two
            // rows.
            AddRecords(b, s, teacher, 1);
            b.Get(page);
            GridRow row = GridRow.Read(b.Html).Single(r => r.Cells[9] == "66");
            b.Click(page, "lbUpdate", (row.Box, row.Id));
            Assert.Equal("1班", b.Fields()["txttp_class"]);
            // Only the average changes; the form still holds the edit state that lbUpdate set.
            b.Click(page, "btnSubmit", ("txttp_avg", "67"));
            Assert.Contains("已提交编辑", b.Html);

            // avg > 66.5 and er < 15 keeps the edited record (67, er 10) and drops the batch
            // record, which has avg 70 but er 20.
            b.Click(page, "btnQuery", ("ddlQueryavgExp", ">"), ("txtQueryavg", "66.5"), ("ddlQueryerExp", "<"), ("txtQueryer", "15"));
            Assert.Equal(new[] { "67" }, GridRow.Read(b.Html).Select(r => r.Cells[9]));
            b.Click(page, "btnExcal");
            // The export answers with an Excel file; sheet[0] is its header row, and its eleventh
            // column holds the average.
            List<List<string>> sheet = TeacherTests.ReadXls(b.Response.Content.ReadAsByteArrayAsync().Result);
            Assert.Equal("平均分", sheet[0][10]);
            Assert.Equal("67", sheet.Single(r => r != sheet[0])[10]);
            b.Get(page);
            // Clear drops the filter, so both records return.
            b.Click(page, "btnClear");
            Assert.Equal(2, GridRow.Read(b.Html).Count);
        }

        [Fact]
        public void EditPageShowsTheRecordAndUpdatesIt()
        {
            (Setup s, string teacher, Browser b) = Teacher();
            AddRecords(b, s, teacher, 1);
            // Get returns the HTML, so the grid is read straight from it; the teacher has exactly
            // one record.
            string id = GridRow.Read(b.Get("_edu/teacher/J1_Performance.aspx?id=" + teacher)).Single().Id;
            string page = "_edu/teacher/J1_EditPerformance.aspx?id=" + id;
            b.Get(page);
            // The edit page writes the record as JSON inside a script string, so quotes inside the
            // markup appear as \" and the teacher name appears encoded.
            Assert.Contains("\"class\":\"3班\"", b.Html);
            Assert.Contains("<option value=\\\"" + teacher + "\\\">", b.Html);
            Assert.Contains("\\\">&lt;i&gt;", b.Html);
            // Removes the "_0" suffix to give the plain field names the edit page takes.
            Dictionary<string, string> fields = RowFields(s, teacher, 0, "91").ToDictionary(p => p.Key.Replace("_0", ""), p => p.Value);
            b.PostFields(page, fields);
            // Here state is the string "1", not a number as in the batch answer.
            Assert.Equal("1", JsonDocument.Parse(b.Html).RootElement.GetProperty("state").GetString());
            Assert.Contains("91", GridRow.Read(b.Get("_edu/teacher/J1_Performance.aspx?id=" + teacher)).Single().Cells);
            // An id that matches no record answers state "0".
            b.PostFields("_edu/teacher/J1_EditPerformance.aspx?id=nothing", fields);
            Assert.Equal("0", JsonDocument.Parse(b.Html).RootElement.GetProperty("state").GetString());
        }

        [Fact]
        public void SearchUsesOperatorsAndTheCascadeAnswersOnlyThatSchoolsTeachers()
        {
            (Setup s, string teacher, Browser b) = Teacher();
            (Setup other, string otherTeacher, _) = Teacher();
            // Records with averages 70, 71 and 72 for the first school's teacher.
            AddRecords(b, s, teacher, 3);
            // The cascade request answers JSON whose value is option markup for the given school's
            // teachers.
            b.Get(Query + "?cascadeSchool=" + s.School);
            string options = JsonDocument.Parse(b.Html).RootElement.GetProperty("value").GetString();
            Assert.Contains("value='" + teacher + "'", options);
            Assert.DoesNotContain(otherTeacher, options);
            Assert.Contains(">&lt;i&gt;", options);

            b.Get(Query);
            // Filters to this teacher with avg >= 71, which keeps 71 and 72 and drops 70.
            b.Click(Query, "btnQuery", ("ddlSchool", s.School), ("hfteacherID", teacher), ("ddlavgExp", ">="), ("txtavg", "71"));
            List<GridRow> rows = GridRow.Read(b.Html);
            Assert.Equal(new[] { "71", "72" }, rows.Select(r => r.Cells[9]).OrderBy(v => v));
            // Each result row links to the edit page by the record's id.
            Assert.Contains("J1_EditPerformance.aspx?id=" + rows[0].Id, rows[0].Html);
            b.Click(Query, "btnExcal");
            // The export holds the header row and the two filtered records.
            Assert.Equal(3, TeacherTests.ReadXls(b.Response.Content.ReadAsByteArrayAsync().Result).Count);
        }

        [Fact]
        public void DeletedRecordsGoToTheRecycleBinAndComeBack()
        {
            (Setup s, string teacher, Browser b) = Teacher();
            AddRecords(b, s, teacher, 2);
            string page = "_edu/teacher/J1_Performance.aspx?id=" + teacher;
            List<GridRow> rows = GridRow.Read(b.Get(page));
            // Both checkboxes are posted in one click, so both records are deleted together.
            b.Click(page, "btnDelete", (rows[0].Box, rows[0].Id), (rows[1].Box, rows[1].Id));
            Assert.Contains("共删除2条信息", b.Html);
            Assert.Empty(GridRow.Read(b.Html));

            b.Get(Bin);
            // btnAdd restores the first deleted record from the bin.
            b.Click(Bin, "btnAdd", (GridRow.Read(b.Html).Single(r => r.Id == rows[0].Id).Box, rows[0].Id));
            Assert.Contains("共还原1条教师业绩信息", b.Html);
            // Deleting inside the bin removes the second record, so only the restored one returns
            // to the teacher's list.
            b.Click(Bin, "btnDelete", (GridRow.Read(b.Html).Single(r => r.Id == rows[1].Id).Box, rows[1].Id));
            Assert.Contains("共删除1条信息", b.Html);
            Assert.Equal(new[] { rows[0].Id }, GridRow.Read(b.Get(page)).Select(r => r.Id));
        }
    }
}
