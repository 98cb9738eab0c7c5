/*
 * Checks the admin password change page: it sends anonymous visitors to sign-in, and a change
 * needs the right old password and two matching new ones.
 */
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class UpdatePasswordTests
    {
        private const string Page = "_edu/admin/J1_UpdatePassword.aspx";

        /// <summary>
        /// Loads the page, then posts the user, the old password and the new password twice, and
        /// answers the resulting page.
        /// </summary>
        private static string Change(Browser b, string user, string old, string next, string again)
        {
            b.Get(Page);
            return b.Click(Page, "btnSubmit", ("txtUsername", user), ("txtPassword", old), ("txtNewPassword", next), ("txtNewPasswordTow", again));
        }

        [Fact]
        public void WithoutTheCookieThePageSendsBackToSignIn()
        {
            Browser b = new Browser();
            b.Get(Page);
            Assert.True(b.SentToSignIn("SysLogin.aspx"));
        }

        [Fact]
        public void PasswordChangeChecksTheOldPasswordAndTheRepeat()
        {
            Browser b = Browser.Admin();
            Assert.Contains("用户名或密码错误", Change(b, "admin", "wrong", "n1", "n1"));
            Assert.Contains("两次密码输入不一致", Change(b, "admin", "admin", "n1", "n2"));
            Assert.Contains("已修改登录密码", Change(b, "admin", "admin", "n1", "n1"));
            // Once n1 is set, admin no longer works as the old password. The last step changes it
            // back, so the account ends as it began.
            Assert.Contains("用户名或密码错误", Change(b, "admin", "admin", "n1", "n1"));
            Assert.Contains("已修改登录密码", Change(b, "admin", "n1", "admin", "admin"));
        }
    }
}
