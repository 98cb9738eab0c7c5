/*
 * Exercises the admin dictionary pages under _edu/set with a browser that carries admin cookies:
 * adding, refusing repeated names, editing, deleting, toggling visibility, searching and paging.
 * All the tests drive the pages through the same helpers. Add loads a page and clicks save. IdOf
 * loads the page and runs its search, so the grid holds the wanted item. Row then reads that item
 * from whatever HTML the browser last holds. Because Row does not fetch anything, tests call IdOf
 * or Search before it. Names get a random suffix so repeated runs never clash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Classes in the "site" collection share one Site fixture, so they talk to the same running
    /// program and database, and xUnit runs them one after another rather than in parallel.
    /// </summary>
    [Collection("site")]
    public class DictionaryTests
    {
        /// <summary>
        /// Adds the first six hex digits of a new GUID, so "分类" becomes something like "分类3f9a1c";
        /// this matters because the pages refuse a name that already exists.
        /// </summary>
        private static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Returns the HTML after saving, which callers check for the saved or refused message.
        /// </summary>
        internal static string Add(Browser b, string page, string name, params (string, string)[] more)
        {
            // The page is loaded first so Post reads a fresh form with its hidden state.
            b.Get(page);
            // The extra fields come first in the change list, so a txtName or txtSort among them
            // is overwritten by the given name and the sort value "1".
            return b.Click(page, "btnSaveEdit", more.Concat(new[] { ("txtName", name), ("txtSort", "1") }).ToArray());
        }

        internal static string AddClassify(Browser b)
        {
            // Creates a new school category and returns its id, which the school form needs as its
            // ddlSchoolClass value.
            string name = Unique("分类");
            Add(b, "_edu/set/J1_SchoolClassify.aspx", name);
            return IdOf(b, "_edu/set/J1_SchoolClassify.aspx", name);
        }

        /// <summary>
        /// Reads the HTML the browser already holds and fetches nothing; Single throws when no row,
        /// or more than one row, has a cell equal to the name.
        /// </summary>
        internal static GridRow Row(Browser b, string name) => GridRow.Read(b.Html).Single(r => r.Cells.Contains(name));

        /// <summary>The id of the named item, found with the page's search.</summary>
        internal static string IdOf(Browser b, string page, string name)
        {
            b.Get(page);
            // The search returns every row whose name holds the text; Single then demands exactly
            // one row with a cell equal to the whole name.
            return Search(b, page, name).Single(r => r.Cells.Contains(name)).Id;
        }

        /// <summary>Lists only the rows whose name holds the text (the page's search).</summary>
        private static List<GridRow> Search(Browser b, string page, string text)
        {
            // Posts the form of the page last loaded, so the caller must have loaded that page
            // already.
            b.Click(page, "btnQuery", ("txtQueryName", text));
            return GridRow.Read(b.Html);
        }

        [Fact]
        public void AdminFrameHoldsTheMenuAndTheMainFrame()
        {
            Browser b = Browser.Admin();
            b.Get("DH/index.aspx");
            Assert.Contains("src=\"leftframe.aspx\"", b.Html);
            Assert.Contains("name=\"main\"", b.Html);
            b.Get("DH/leftframe.aspx");
            Assert.Contains("admin", b.Html);
            Assert.Contains("../_edu/set/J1_Title.aspx", b.Html);
            Assert.Contains("outlookbar.additem('教委用户管理',t,'../_edu/admin/SystemAdmin.aspx');", b.Html);
            // The same admin name with isSystemAdmin set to False gets a menu frame that has no
            // outlookbar items at all.
            Browser other = Browser.Admin("admin", false);
            other.Get("DH/leftframe.aspx");
            Assert.DoesNotContain("outlookbar.additem(", other.Html);
        }

        [Theory]
        [InlineData("J1_SchoolClassify")]
        [InlineData("J1_School")]
        [InlineData("J1_ShoolYear")]
        [InlineData("J1_Term")]
        [InlineData("J1_Grade")]
        [InlineData("J1_Subject")]
        [InlineData("J1_ExamType")]
        [InlineData("J1_Degree")]
        [InlineData("J1_Major")]
        [InlineData("J1_Title")]
        public void DictionaryPageAddsAndListsAnItem(string page)
        {
            Browser b = Browser.Admin();
            // Only J1_School posts an extra field: the id of a new category, passed as
            // ddlSchoolClass. Every other page posts no extras.
            string url = "_edu/set/" + page + ".aspx";
            (string, string)[] more = page == "J1_School" ? new[] { ("ddlSchoolClass", AddClassify(b)) } : new (string, string)[0];
            string name = Unique("项");
            Assert.Contains("message('已保存'", Add(b, url, name, more));
            string id = IdOf(b, url, name);
            // A new item shows the visible state in its last cell, the state that
            // ShowToggleFlipsTheRow later flips.
            Assert.Equal("显示", Row(b, name).Cells.Last());
            // A school row links to its teacher list by the school's own id.
            if (page == "J1_School")
                Assert.Contains("../teacher/J1_ShoolTeacher.aspx?id=" + id, Row(b, name).Html);
        }

        [Fact]
        public void RepeatedNameIsRefusedAndANameUnderItsOwnIdIsAcceptedOnEdit()
        {
            Browser b = Browser.Admin();
            const string page = "_edu/set/J1_Term.aspx";
            string name = Unique("学期");
            Add(b, page, name);
            // A second save under the same name returns the page's refusal text instead of the
            // saved message.
            Assert.Contains("错误 该学期类型已存在", Add(b, page, name));

            IdOf(b, page, name);
            // Posting lbUpdate with the row's checkbox selects that row for editing; the answer
            // opens the edit panel with hfEditID and txtName filled in.
            b.Click(page, "lbUpdate", (Row(b, name).Box, Row(b, name).Id));
            Assert.Contains("ShowEdit()", b.Html);
            Assert.Equal(Row(b, name).Id, b.Fields()["hfEditID"]);
            Assert.Equal(name, b.Fields()["txtName"]);
            // Only the sort value changes. hfEditID still holds the row's id, so the save edits
            // the row, and its own unchanged name is accepted.
            b.Click(page, "btnSaveEdit", ("txtSort", "5"));
            Assert.Contains("message('已提交编辑'", b.Html);
            // Searches again so that Row finds the edited item; its sort value is in the third
            // cell.
            IdOf(b, page, name);
            Assert.Equal("5", Row(b, name).Cells[2]);
        }

        [Fact]
        public void DeleteIsRefusedWhileInUseAndWorksWhenNot()
        {
            Browser b = Browser.Admin();
            const string page = "_edu/set/J1_SchoolClassify.aspx";
            string usedName = Unique("分类");
            Add(b, page, usedName);
            string used = IdOf(b, page, usedName);
            // A school that uses the category keeps the category from being deleted.
            Add(b, "_edu/set/J1_School.aspx", Unique("学校"), ("ddlSchoolClass", used));
            IdOf(b, page, usedName);
            // The row is picked by id from the search result rather than by name.
            GridRow row = GridRow.Read(b.Html).Single(r => r.Id == used);
            b.Click(page, "btnDelete", (row.Box, row.Id));
            Assert.Contains("删除学校分类中 存在与之关联的信息 删除失败！", b.Html);

            string name = Unique("分类");
            Add(b, page, name);
            IdOf(b, page, name);
            // A category that no school uses deletes, and the page reports a count of one.
            b.Click(page, "btnDelete", (Row(b, name).Box, Row(b, name).Id));
            Assert.Contains("共删除1条信息", b.Html);
            Assert.DoesNotContain(GridRow.Read(b.Html), r => r.Cells.Contains(name));
        }

        [Fact]
        public void ShowToggleFlipsTheRow()
        {
            Browser b = Browser.Admin();
            const string page = "_edu/set/J1_Subject.aspx";
            string name = Unique("科目");
            Add(b, page, name);
            IdOf(b, page, name);
            // Each row has exactly one postback link, the visibility toggle; raising it flips the
            // row, and raising it again flips it back.
            b.PostBack(page, Row(b, name).PostBacks.Single());
            Assert.Contains("已提交设置！", b.Html);
            Assert.Equal("隐藏", Row(b, name).Cells.Last());
            b.PostBack(page, Row(b, name).PostBacks.Single());
            Assert.Equal("显示", Row(b, name).Cells.Last());
        }

        [Fact]
        public void SearchNarrowsAndShowAllRestores()
        {
            Browser b = Browser.Admin();
            const string page = "_edu/set/J1_Grade.aspx";
            string first = Unique("年级"), second = Unique("年级");
            Add(b, page, first);
            Add(b, page, second);
            b.Get(page);
            // The second cell holds the name; searching the first full name leaves only that item,
            // because the second item's name does not contain it.
            Assert.Equal(new[] { first }, Search(b, page, first).Select(r => r.Cells[1]));
            b.Click(page, "btnShowAll");
            // Show all drops the filter, so both added items and any others come back.
            Assert.True(GridRow.Read(b.Html).Count > 1);
        }

        [Fact]
        public void PagingMovesPastTheFirstThirtyRows()
        {
            Browser b = Browser.Admin();
            const string page = "_edu/set/J1_Major.aspx";
            string prefix = Unique("专业");
            // Adds 31 items named prefix-00 to prefix-30; the "00" format keeps every number two
            // digits long.
            for (int i = 0; i < 31; i++) Add(b, page, prefix + "-" + i.ToString("00"));
            b.Get(page);
            // The first page holds 30 rows, so the 31st item is pushed past it.
            Assert.Equal(30, GridRow.Read(b.Html).Count);
            // Raises the pager's postback with argument "2" to ask for the second page.
            b.PostBack(page, "PagerButtom", "2");
            List<GridRow> second = GridRow.Read(b.Html);
            Assert.NotEmpty(second);
            b.Get(page);
            // A fresh load shows the first page again, and no id is on both pages.
            Assert.Empty(GridRow.Read(b.Html).Select(r => r.Id).Intersect(second.Select(r => r.Id)));
        }

        [Fact]
        public void WithoutTheCookieADictionaryPageSendsBackToSignIn()
        {
            // A new Browser has no cookies, so it has no admin identity.
            Browser b = new Browser();
            b.Get("_edu/set/J1_Degree.aspx");
            Assert.True(b.SentToSignIn("SysLogin.aspx"));
        }
    }
}
