/*
 * Exercises the admin-account and school-user pages with an admin Browser, covering add, duplicate
 * and mismatched-password rejection, edit, status toggle, search and delete. It also checks that a
 * Browser without a session is sent to SysLogin.aspx for both pages and for resource management.
 * Names get random suffixes, so the tests do not depend on data left by earlier runs.
 */
using System;
using System.Linq;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class AccountTests
    {
        private const string Admins = "_edu/admin/SystemAdmin.aspx";
        private const string Users = "_Admin/J1_User.aspx";

        /// <summary>
        /// Appends the first six hex digits of a new GUID, e.g. "boss" becomes something like
        /// "boss3f9a1c", so repeated runs never meet an existing name.
        /// </summary>
        private static string Unique(string name) => name + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// Single throws unless exactly one grid row has a cell containing the name, so each lookup
        /// also asserts the name is listed once.
        /// </summary>
        private static GridRow Row(Browser b, string name) => GridRow.Read(b.Html).Single(r => r.Cells.Contains(name));

        internal static string AddSchool(Browser b)
        {
            // A school needs a school class, so one is created first and chosen in ddlSchoolClass.
            // The new school's id is then looked up by its unique name.
            string classify = DictionaryTests.AddClassify(b);
            string name = Unique("学校");
            DictionaryTests.Add(b, "_edu/set/J1_School.aspx", name, ("ddlSchoolClass", classify));
            return DictionaryTests.IdOf(b, "_edu/set/J1_School.aspx", name);
        }

        internal static string AddSchoolUser(Browser b, string school, string name, string password)
        {
            b.Get(Users);
            // The returned page text is what callers search for the success or duplicate message.
            return b.Click(Users, "btnSubmit", ("ddlSchool", school), ("txtur_username", name), ("txtur_password", password), ("txtTowPassword", password), ("txtur_note", "备注"));
        }

        [Fact]
        public void AdminAccountsAreAddedEditedToggledAndDeleted()
        {
            Browser b = Browser.Admin();
            string name = Unique("boss");
            b.Get(Admins);
            // Mismatched passwords p1 and p2 must be refused before the valid add that follows.
            b.Click(Admins, "btnSubmit", ("txtur_username", name), ("txtur_password", "p1"), ("txtTowPassword", "p2"));
            Assert.Contains("两次密码输入不一致！", b.Html);
            b.Click(Admins, "btnSubmit", ("txtur_username", name), ("txtur_password", "p1"), ("txtTowPassword", "p1"), ("txtur_note", "初始"));
            Assert.Contains("已设置该用户！", b.Html);
            Assert.Equal("教委管理员", Row(b, name).Cells[3]);
            Assert.Equal("1", GridRow.Read(b.Html)[0].Cells[1]);
            // Reusing the just-added name must be refused.
            b.Click(Admins, "btnSubmit", ("txtur_username", name), ("txtur_password", "p1"), ("txtTowPassword", "p1"));
            Assert.Contains("该用户名已存在！", b.Html);

            // Editing the note alone keeps the password.
            b.Get(Admins);
            // The row's checkbox field is posted with the user name as its value. The school-user
            // test posts the row Id instead.
            b.Click(Admins, "lbUpdate", (Row(b, name).Box, name));
            Assert.Contains("ShowEdit()", b.Html);
            b.Click(Admins, "btnSubmit", ("txteditnote", "新备注"));
            Assert.Contains("已保存编辑", b.Html);
            Assert.Equal("新备注", Row(b, name).Cells[4]);
            b.Get("_edu/admin/J1_UpdatePassword.aspx");
            b.Click("_edu/admin/J1_UpdatePassword.aspx", "btnSubmit", ("txtUsername", name), ("txtPassword", "p1"), ("txtNewPassword", "a"), ("txtNewPasswordTow", "b"));
            Assert.Contains("两次密码输入不一致", b.Html);

            b.Get(Admins);
            // The row's single postback link acts as the status toggle, after which cell 5 reads
            // 禁止.
            b.PostBack(Admins, Row(b, name).PostBacks.Single());
            Assert.Equal("禁止", Row(b, name).Cells[5]);
            b.Click(Admins, "btnDelete", (Row(b, name).Box, name));
            Assert.Contains("共删除1个用户", b.Html);
            Assert.DoesNotContain(GridRow.Read(b.Html), r => r.Cells.Contains(name));
        }

        [Fact]
        public void SchoolUsersAreAddedSearchedToggledEditedAndDeleted()
        {
            Browser b = Browser.Admin();
            string school = AddSchool(b), other = AddSchool(b);
            string name = Unique("u"), second = Unique("u");
            Assert.Contains("已保存记录", AddSchoolUser(b, school, name, "pw"));
            AddSchoolUser(b, other, second, "pw");
            // The name already exists under another school, so user names must be unique across
            // schools, not per school.
            Assert.Contains("该用户名已存在！", AddSchoolUser(b, other, name, "pw"));

            b.Get(Users);
            b.Click(Users, "btnQuery", ("ddlQuerySchool", school));
            // Filtering by the first school must list exactly the one user added there.
            Assert.Equal(new[] { name }, GridRow.Read(b.Html).Select(r => r.Cells[3]));
            b.Click(Users, "btnShowAll");
            Assert.Contains(GridRow.Read(b.Html), r => r.Cells.Contains(second));

            b.PostBack(Users, Row(b, name).PostBacks.Single());
            Assert.Equal("禁止", Row(b, name).Cells[5]);

            string renamed = Unique("u");
            b.Click(Users, "lbUpdate", (Row(b, name).Box, Row(b, name).Id));
            Assert.Equal(name, b.Fields()["txteditusername"]);
            // Renaming to the second user's name must be rejected.
            b.Click(Users, "btnSubmit", ("txteditusername", second));
            Assert.Contains("错误 该用户名已存在！", b.Html);
            b.Click(Users, "lbUpdate", (Row(b, name).Box, Row(b, name).Id));
            b.Click(Users, "btnSubmit", ("txteditusername", renamed), ("txteditpassword", "a"), ("txteditTowPassword", "b"));
            Assert.Contains("两次密码输入不一致！", b.Html);
            // With the password left blank, the rename alone is accepted.
            b.Click(Users, "btnSubmit", ("txteditusername", renamed), ("txteditpassword", ""));
            Assert.Contains("已保存编辑", b.Html);

            b.Click(Users, "btnDelete", (Row(b, renamed).Box, Row(b, renamed).Id));
            Assert.Contains("共删除1个用户", b.Html);
        }

        [Fact]
        public void ResourceManagementOpensForAnAdminOnly()
        {
            Browser b = Browser.Admin();
            b.Get("_Admin/N2_Resource_Management.aspx");
            Assert.Contains("资源管理", b.Html);
            Assert.False(b.SentToSignIn("SysLogin.aspx"));
            // A new Browser, unlike Browser.Admin(), carries no session.
            Browser anonymous = new Browser();
            anonymous.Get("_Admin/N2_Resource_Management.aspx");
            Assert.True(anonymous.SentToSignIn("SysLogin.aspx"));
            anonymous.Get(Admins);
            Assert.True(anonymous.SentToSignIn("SysLogin.aspx"));
            anonymous.Get(Users);
            Assert.True(anonymous.SentToSignIn("SysLogin.aspx"));
        }
    }
}
