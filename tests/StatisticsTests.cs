/*
 * Checks the statistics pages against records whose averages can be worked out by hand. Enter
 * seeds two fresh schools and a second school year through the admin pages, adds one teacher per
 * school and posts four performance records in one batch. Each test then loads a statistics page
 * with Get, posts its filter with Click and reads the result table through Table. The Collection
 * attribute puts these tests in the "site" collection, so xUnit does not run them in parallel with
 * the other classes in it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class StatisticsTests
    {
        /// <summary>The data rows of the table with the given id, as cell texts.</summary>
        private static List<string[]> Table(string html, string id)
        {
            // Non-greedy match from the table tag carrying this id to the first closing table tag
            // after it; Singleline lets the dot cross line breaks. No match gives an empty string
            // and so no rows.
            string table = Regex.Match(html, "<table[^>]*id=\"" + id + "\".*?</table>", RegexOptions.Singleline).Value;
            // Skip(1) drops the first row, the header. Cells are HTML-decoded, then non-breaking
            // spaces (what &nbsp; decodes to) are removed and the text is trimmed, so a cell
            // holding only &nbsp; reads as an empty string.
            return Regex.Matches(table, "<tr>(.*?)</tr>", RegexOptions.Singleline).Skip(1)
                .Select(tr => Regex.Matches(tr.Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline)
                    .Select(td => WebUtility.HtmlDecode(td.Groups[1].Value).Replace("\u00a0", "").Trim()).ToArray())
                .ToList();
        }

        private sealed class Data
        {
            public Browser B = Browser.Admin();
            public Setup A, Other;
            public string SecondYear, SecondYearName;
        }

        /// <summary>School A: a teacher with two records in the first year and one in a second; another school with one record.</summary>
        private static Data Enter()
        {
            Data d = new Data();
            Browser b = d.B;
            d.A = Setup.Create(b);
            d.Other = Setup.Create(b);
            // The second year is a new year dictionary entry, and its id is looked up by its
            // unique name.
            d.SecondYearName = Setup.Unique("学年");
            DictionaryTests.Add(b, "_edu/set/J1_ShoolYear.aspx", d.SecondYearName);
            d.SecondYear = DictionaryTests.IdOf(b, "_edu/set/J1_ShoolYear.aspx", d.SecondYearName);
            string teacher = Setup.Unique("教师"), other = Setup.Unique("教师");
            d.A.AddTeacher(b, teacher, Setup.IdNumber());
            d.Other.AddTeacher(b, other, Setup.IdNumber());
            string t = d.A.TeacherId(b, teacher), o = d.Other.TeacherId(b, other);
            // Worked values: school A's two records in its own year give 80 and 91, averaging
            // 85.50, and 20 and 25, averaging 22.50. Its record in the second year gives 60 and
            // 10, and across all three (80+91+60)/3 = 77.00 and (20+25+10)/3 = 18.33. The other
            // school has 50 and 5.
            PerformanceTests.PostBatch(b, "_edu/teacher/J1_AddPerformance.aspx",
                PerformanceTests.RowFields(d.A, t, 0, "70", "80", "20"),
                PerformanceTests.RowFields(d.A, t, 1, "70", "91", "25"),
                PerformanceTests.RowFields(d.A, t, 2, "70", "60", "10", d.SecondYear),
                PerformanceTests.RowFields(d.Other, o, 3, "70", "50", "5"));
            return d;
        }

        [Fact]
        public void TeacherStatisticsAverageTheRecordsOfTheChosenSchoolAndYear()
        {
            Data d = Enter();
            const string page = "_edu/statistics/J1_Statistics_1.aspx";
            Browser b = d.B;
            b.Get(page);
            // School A and its first year leave one row: school and year names first, then the two
            // averages from column index 5 on.
            b.Click(page, "btnAdd", ("ddlSchool", d.A.School), ("ddlSchoolYear", d.A.Year));
            List<string[]> rows = Table(b.Html, "DataSet_1_DataTable");
            Assert.Equal(new[] { d.A.SchoolName, d.A.YearName }, rows.Single().Take(2));
            Assert.Equal(new[] { "85.50%", "22.50%" }, rows.Single().Skip(5));

            // An empty year value means all years, so there is one row per year; sorting as
            // strings puts 60.00% before 85.50%.
            b.Click(page, "btnAdd", ("ddlSchool", d.A.School), ("ddlSchoolYear", ""));
            Assert.Equal(new[] { "60.00%", "85.50%" }, Table(b.Html, "DataSet_1_DataTable").Select(r => r[5]).OrderBy(v => v));
        }

        [Fact]
        public void GradeStatisticsAverageTheChosenSchoolsRecords()
        {
            Data d = Enter();
            const string page = "_edu/statistics/J1_Statistics_4.aspx";
            Browser b = d.B;
            b.Get(page);
            b.Click(page, "btnAdd", ("ddlSchool", d.A.School));
            // All three of school A's records fall in one row: 77.00% and 18.33% from column index
            // 2.
            Assert.Equal(new[] { "77.00%", "18.33%" }, Table(b.Html, "DataSet_4_DataTable").Single().Skip(2));
            // With no school chosen, other tests' schools can appear, so only the other school's
            // row is looked for.
            b.Click(page, "btnAdd", ("ddlSchool", ""));
            Assert.Contains(Table(b.Html, "DataSet_4_DataTable"), r => r[0] == d.Other.SchoolName && r[2] == "50.00%");
        }

        [Fact]
        public void SchoolStatisticsCompareTheYears()
        {
            Data d = Enter();
            const string page = "_edu/statistics/J1_Statistics_2.aspx";
            Browser b = d.B;
            b.Get(page);
            b.Click(page, "btnQuery", ("ddlSchool", d.A.School));
            List<string[]> rows = Table(b.Html, "ViewData");
            // One row per year in which school A has records; this page shows the averages without
            // a percent sign.
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, r => r[1] == d.A.YearName && r[3] == "85.50" && r[4] == "22.50");
            Assert.Contains(rows, r => r[1] == d.SecondYearName && r[3] == "60.00");
        }

        [Fact]
        public void StatisticsPagesOpenForAnAdminAndSendOthersBack()
        {
            // Each listed page is opened with fresh browsers. Without signing in, it must send the
            // browser to sign-in. As admin, it must stay and render a form. The page path is
            // passed as the assertion message.
            foreach (string n in new[] { "1", "2", "4", "5", "6", "7" })
            {
                string page = "_edu/statistics/J1_Statistics_" + n + ".aspx";
                Browser anonymous = new Browser();
                anonymous.Get(page);
                Assert.True(anonymous.SentToSignIn("SysLogin.aspx"), page);
                Browser admin = Browser.Admin();
                admin.Get(page);
                Assert.False(admin.SentToSignIn("SysLogin.aspx"), page);
                Assert.Contains("<form", admin.Html);
            }
        }
    }
}
