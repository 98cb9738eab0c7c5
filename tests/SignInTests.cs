/*
 * Checks the sign-in pages with browsers that hold no cookies. The admin form renders, and the
 * captcha comes back as a PNG. A wrong captcha is refused at school sign-in, while admin sign-in
 * fails earlier and sets no cookie. SignIn gives the fields that a click on the image button would
 * post.
 */
using System;
using Xunit;

namespace BackEnd.Tests
{
    [Collection("site")]
    public class SignInTests
    {
        /// <summary>
        /// An image button posts as name.x and name.y click coordinates, so these two fields stand
        /// for a click on btnLogin.
        /// </summary>
        private static (string, string)[] SignIn(string user, string password, string code) =>
            new[] { ("txtUsername", user), ("txtPassword", password), ("txtValidCode", code), ("btnLogin.x", "5"), ("btnLogin.y", "5") };

        [Fact]
        public void AdminSignInPageServesItsForm()
        {
            Browser b = new Browser();
            b.Get("login/SysLogin.aspx");
            Assert.Contains("name=\"txtUsername\"", b.Html);
            Assert.Contains("name=\"txtPassword\"", b.Html);
            Assert.Contains("name=\"txtValidCode\"", b.Html);
            Assert.Contains("validCode.aspx", b.Html);
        }

        [Fact]
        public void CaptchaIsAPngImage()
        {
            byte[] png = new Browser().Bytes("validCode.aspx");
            // 0x89 followed by "PNG" opens every PNG file's signature.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[..4]);
        }

        [Fact]
        public void SchoolSignInRefusesAWrongCaptcha()
        {
            Browser b = new Browser();
            // The captcha is fetched first, as a browser loading the page would, and "????" is
            // then posted as the code.
            b.Bytes("validCode.aspx");
            b.Get("login/Login.aspx");
            b.Post("login/Login.aspx", SignIn("nobody", "x", "????"));
            Assert.Contains("验证码输入不正确", b.Html);
        }

        [Fact]
        public void AdminSignInStopsAtTheLicenceCheckBeforeTheCaptcha()
        {
            // On Mono WMI is not implemented, so the licence check throws and the page refuses
            // the sign-in with its own message before it reads the captcha.
            Browser b = new Browser();
            b.Bytes("validCode.aspx");
            b.Get("login/SysLogin.aspx");
            b.Post("login/SysLogin.aspx", SignIn("admin", "admin", "????"));
            Assert.Contains("授权验证失败", b.Html);
            // The refused sign-in sets no @admin cookie, which would be sent URL-encoded as
            // %40admin.
            Assert.DoesNotContain("%40admin", b.Cookies.GetCookieHeader(new Uri(Site.Base)));
        }
    }
}
