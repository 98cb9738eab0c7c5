/*
 * Tests the school user's pages under _school and DHSchool. TwoSchools uses the admin browser to
 * create two sets of dictionary data and a school user for the first set. That user's browser
 * carries encrypted cookies holding the user's id, name and school. The second school supplies
 * teachers and records that the school's pages must leave out. The data is created with helpers
 * from AccountTests, Setup and PerformanceTests, and TeacherTests builds and reads the
 * spreadsheets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class SchoolTests
    {
        /// <summary>A browser holding the cookies of a school user that the admin page created.</summary>
        private static Browser SchoolUser(Browser admin, Setup s, out string name)
        {
            // Creates the user on the admin page, then finds its id in the user list filtered to
            // the school.
            name = Setup.Unique("u");
            AccountTests.AddSchoolUser(admin, s.School, name, "pw");
            admin.Get("_Admin/J1_User.aspx");
            admin.Click("_Admin/J1_User.aspx", "btnQuery", ("ddlQuerySchool", s.School));
            // A lambda cannot capture an out parameter, so the name is copied into a local first.
            string n = name;
            string id = GridRow.Read(admin.Html).Single(r => r.Cells.Contains(n)).Id;
            Browser b = new Browser();
            // The cookies are set directly, which skips the sign-in page and its captcha;
            // SetCookie encrypts each value.
            b.SetCookie("@SchoolUser", id);
            b.SetCookie("UserName", name);
            b.SetCookie("school", s.School);
            return b;
        }

        private static (Browser, Browser, Setup, Setup, string) TwoSchools()
        {
            Browser admin = Browser.Admin();
            Setup s = Setup.Create(admin), other = Setup.Create(admin);
            Browser b = SchoolUser(admin, s, out string name);
            return (admin, b, s, other, name);
        }

        [Fact]
        public void SchoolFrameShowsTheUserAndTheSchoolPages()
        {
            (_, Browser b, _, _, string name) = TwoSchools();
            b.Get("DHSchool/index.aspx");
            Assert.Contains("src=\"leftframe.aspx\"", b.Html);
            b.Get("DHSchool/leftframe.aspx");
            // The school's menu frame shows the signed-in user's name and links to each school
            // page.
            Assert.Contains(name, b.Html);
            foreach (string page in new[] { "J1_SchoolTeacherList", "J1_AddTeacherPerformance", "J1_QuerySchoolPerformance", "J1_TeacherInfoImport", "J1_TeacherDir", "J1_TeacherExist" })
                Assert.Contains("../_school/" + page + ".aspx", b.Html);
        }

        [Fact]
        public void TeacherListHoldsOnlyTheSchoolsTeachersAndAddsEditsSearchesExports()
        {
            (Browser admin, Browser b, Setup s, Setup other, _) = TwoSchools();
            // A teacher of the other school that must never appear in this list.
            other.AddTeacher(admin, Setup.Unique("外校"), Setup.IdNumber());
            const string page = "_school/J1_SchoolTeacherList.aspx";
            string name = Setup.Unique("教师"), idNumber = Setup.IdNumber();
            b.Get(page);
            // The dictionary fields take the setup's ids; rblSex and rblState take "0".
            b.Click(page, "btnSubmit", ("txttb_name", name), ("rblSex", "0"), ("txttb_birth", "1990-5-6"), ("txttb_nation", "汉族"), ("txttb_idNumber", idNumber),
                ("txttb_entryDegree", s.Degree), ("txttb_eg_school", "学院"), ("txttb_FinalDegree", s.Degree), ("txttb_fg_school", "大学"), ("txttb_e_major", s.Major),
                ("txttb_e_major2", s.Major), ("txttb_f_major", s.Major), ("txttb_workTime", "2012"), ("txttb_title", s.Title), ("rblState", "0"));
            Assert.Contains("message('已保存'", b.Html);
            List<GridRow> rows = GridRow.Read(b.Html);
            // The second cell holds the school name, and every row shows this school.
            Assert.Equal(new[] { s.SchoolName }, rows.Select(r => r.Cells[1]).Distinct());
            GridRow row = rows.Single(r => r.Cells.Contains(name));

            // hfEditID names the row, so the save edits it; the work year changes to 2013.
            b.Click(page, "btnSubmit", ("hfEditID", row.Id), ("txttb_name", name), ("txttb_birth", "1990-5-6"), ("txttb_idNumber", idNumber), ("txttb_workTime", "2013"));
            Assert.Contains("已提交编辑", b.Html);
            Assert.Contains("2013", GridRow.Read(b.Html).Single(r => r.Id == row.Id).Cells);

            // A second teacher of this school gives the id-number search something to leave out.
            s.AddTeacher(admin, Setup.Unique("教师"), Setup.IdNumber());
            b.Get(page);
            b.Click(page, "btnQuery", ("txtQueryidNumber", idNumber));
            Assert.Equal(new[] { row.Id }, GridRow.Read(b.Html).Select(r => r.Id));
            b.Click(page, "btnExcal");
            // Row [1] of the export is its first data row and holds the searched teacher.
            Assert.Contains(idNumber, TeacherTests.ReadXls(b.Response.Content.ReadAsByteArrayAsync().Result)[1]);
            b.Get(page);
            b.Click(page, "btnClear");
            // After clearing, the list holds this school's two teachers, and the other school's
            // teacher stays out.
            Assert.Equal(2, GridRow.Read(b.Html).Count);
        }

        [Fact]
        public void BatchEntryAndSearchStayWithinTheSchool()
        {
            (Browser admin, Browser b, Setup s, Setup other, string user) = TwoSchools();
            // A name holding markup tests escaping; the outsider belongs to the other school.
            string teacher = Setup.Unique("<i>"), outsider = Setup.Unique("外校");
            s.AddTeacher(admin, teacher, Setup.IdNumber());
            other.AddTeacher(admin, outsider, Setup.IdNumber());
            string t = s.TeacherId(admin, teacher), o = other.TeacherId(admin, outsider);
            // The other school gets a record of its own, which must not reach this school's query.
            PerformanceTests.AddRecords(admin, other, o, 1);

            const string entry = "_school/J1_AddTeacherPerformance.aspx";
            b.Get(entry);
            // The entry page is headed with the school name and lists only this school's teachers,
            // with their names encoded.
            Assert.Contains(s.SchoolName + " | 教师业绩录入", b.Html);
            Assert.Contains(t, b.Html);
            Assert.Contains(">&lt;i&gt;", b.Html);
            Assert.DoesNotContain(o, b.Html);
            // Row 1 uses the other school's dictionary fields but this school's teacher, and both
            // rows are saved.
            JsonElement answer = PerformanceTests.PostBatch(b, entry, PerformanceTests.RowFields(s, t, 0, "77"), PerformanceTests.RowFields(other, t, 1, "78"));
            Assert.Equal("0,1", answer.GetProperty("value").GetString());

            const string query = "_school/J1_QuerySchoolPerformance.aspx";
            b.Get(query);
            b.Click(query, "btnQuery");
            List<GridRow> rows = GridRow.Read(b.Html);
            Assert.Equal(new[] { "77", "78" }, rows.Select(r => r.Cells[9]).OrderBy(v => v));
            // Both records are listed under this school and credited to the school user (fifteenth
            // cell).
            Assert.Equal(new[] { s.SchoolName }, rows.Select(r => r.Cells[2]).Distinct());
            Assert.Equal(new[] { user }, rows.Select(r => r.Cells[14]).Distinct());
            // avg > 77 keeps 78 and drops 77.
            b.Click(query, "btnQuery", ("ddlavgExp", ">"), ("txtavg", "77"));
            Assert.Equal(new[] { "78" }, GridRow.Read(b.Html).Select(r => r.Cells[9]));
            b.Click(query, "btnExcal");
            // The export holds the header row and the two records.
            Assert.Equal(2, TeacherTests.ReadXls(b.Response.Content.ReadAsByteArrayAsync().Result).Count);
        }

        [Fact]
        public void ImportWritesTeachersIntoTheSchool()
        {
            (_, Browser b, Setup s, Setup other, _) = TwoSchools();
            string name = Setup.Unique("导入");
            string[] headers = { "教师姓名（必填）", "性别（必填）", "出生年月（必填）", "民族（必填）", "身份证号码（必填）", "入职学历（必填）", "入职毕业学校（必填）", "最终学历（必填）", "最终毕业学校（必填）", "入职所学专业（必填）", "入职所学专业(2)", "最终所学专业（必填）", "参加工作时间（必填）", "职称（必填）", "状态（必填）" };
            // The row uses the setup's dictionary names, not ids, with the text sex and state
            // values the template expects.
            string[] row = { name, "男", "1982-7-8", "汉族", Setup.IdNumber(), s.DegreeName, "学院", s.DegreeName, "大学", s.MajorName, s.MajorName, s.MajorName, "2005", s.TitleName, "退休" };
            // Upload sends the workbook as the excalFile field, with a sheet named for the import
            // template.
            JsonElement answer = TeacherTests.Upload(b, "_school/J1_TeacherInfoImport.aspx", "excalFile", "t.xls", TeacherTests.Workbook("基本信息导入模板", headers, new[] { row }));
            Assert.Equal(1, answer.GetProperty("state").GetInt32());
            // The answer echoes each imported teacher with the school name and the state text.
            Assert.Equal(s.SchoolName, answer.GetProperty("value")[0].GetProperty("sl_name").GetString());
            Assert.Equal("退休", answer.GetProperty("value")[0].GetProperty("state").GetString());
            Assert.Contains(GridRow.Read(b.Get("_school/J1_SchoolTeacherList.aspx")), r => r.Cells.Contains(name));
            // A new id number avoids a clash with the first import. The emptied second major
            // column makes the import fail with a message naming row 1 and that column.
            row[4] = Setup.IdNumber();
            row[10] = "";
            answer = TeacherTests.Upload(b, "_school/J1_TeacherInfoImport.aspx", "excalFile", "t.xls", TeacherTests.Workbook("基本信息导入模板", headers, new[] { row }));
            Assert.Contains("第1行 入职所学专业(2) 必须填写", answer.GetProperty("value").GetString());
        }

        [Fact]
        public void TeacherDirShowsTheSchoolAndSignOutClearsTheCookie()
        {
            (_, Browser b, Setup s, _, _) = TwoSchools();
            b.Get("_school/J1_TeacherDir.aspx");
            // The directory page writes the user's school id into a span.
            Assert.Contains("<span id=\"schoolid\">" + s.School + "</span>", b.Html);
            b.Get("_school/J1_TeacherExist.aspx");
            // Sign-out sends the top frame to the school sign-in page and drops the @SchoolUser
            // cookie, whose name is sent URL-encoded as %40SchoolUser.
            Assert.Contains("top.location.href='/login/Login.aspx'", b.Html);
            Assert.DoesNotContain("%40SchoolUser", b.Cookies.GetCookieHeader(new Uri(Site.Base)));
            // Without that cookie, the list page sends the browser to sign in.
            b.Get("_school/J1_SchoolTeacherList.aspx");
            Assert.True(b.SentToSignIn("Login.aspx"));
        }

        [Fact]
        public void SchoolPagesSendABrowserWithoutTheCookiesToSignIn()
        {
            // The left frame's pages except J1_TeacherExist; the page name is passed as the
            // assertion message.
            foreach (string page in new[] { "J1_SchoolTeacherList", "J1_AddTeacherPerformance", "J1_QuerySchoolPerformance", "J1_TeacherInfoImport", "J1_TeacherDir" })
            {
                Browser b = new Browser();
                b.Get("_school/" + page + ".aspx");
                Assert.True(b.SentToSignIn("Login.aspx"), page);
            }
        }
    }
}
