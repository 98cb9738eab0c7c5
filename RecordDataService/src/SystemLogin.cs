/*
 * Keeps login state in browser cookies and turns it into page guards for administrators and school
 * users. CookieEncrypt URL-encodes cookie names and values when writing and reading, and its
 * encrypted variants encrypt before encoding and decrypt after decoding, so the two sides mirror
 * each other. SystemLogin reads the decrypted user id from the Admin or Teacher cookie, confirms
 * it against the database through the matching service's isLogin, and otherwise writes a redirect
 * script and ends the response. Logout clears and expires the cookie, then redirects to the
 * matching login page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace RecordDataService
{
    public class CookieEncrypt
    {
        /// <summary>
        /// 添加Cookie
        /// </summary>
        /// <param name="cookie">Cookie对象</param>
        public static void SetCookie(HttpCookie cookie)
        {
            // Set replaces any cookie already in the response with the same name, so repeated
            // writes in one request keep the last value.
            HttpContext.Current.Response.Cookies.Set(cookie);
        }

        /// <summary>
        /// 添加Cookie
        /// </summary>
        /// <param name="key">表项</param>
        /// <param name="valueString">值</param>
        public static void SetCookie(string key, string valueString)
        {
            // The name is encoded here and in GetCookie alike, so "@admin" is stored and looked up
            // as "%40admin".
            key = HttpContext.Current.Server.UrlEncode(key);
            valueString = HttpContext.Current.Server.UrlEncode(valueString);
            HttpCookie cookie = new HttpCookie(key, valueString);
            SetCookie(cookie);
        }

        /// <summary>
        /// 添加Cookie
        /// </summary>
        /// <param name="key">表项</param>
        /// <param name="valueString">值</param>
        /// <param name="expires">过期时间</param>
        public static void SetCookie(string key, string valueString, DateTime expires)
        {
            key = HttpContext.Current.Server.UrlEncode(key);
            valueString = HttpContext.Current.Server.UrlEncode(valueString);
            HttpCookie cookie = new HttpCookie(key, valueString);
            cookie.Expires = expires;
            SetCookie(cookie);
        }

        /// <summary>
        /// 修改Cookie的内容为加密的内容
        /// </summary>
        /// <param name="key">表项</param>
        /// <param name="valueString">值</param>
        public static void SetEncryptedCookie(string key, string valueString)
        {
            // Uses the EncryptString overload without a key argument, not the keyed one
            // SchoolUser_Service uses for passwords, and encrypts before SetCookie URL-encodes the
            // result.
            valueString = EncryptString.Encrypt(valueString);
            SetCookie(key, valueString);
        }

        /// <summary>
        /// 添加Cookie
        /// </summary>
        /// <param name="key">表项</param>
        /// <param name="valueString">值</param>
        /// <param name="expires">过期时间</param>
        public static void SetEncryptedCookie(string key, string valueString, DateTime expires)
        {
            valueString = EncryptString.Encrypt(valueString);
            SetCookie(key, valueString, expires);
        }

        /// <summary>
        /// 根据表项取得Cookie中加密内容的解密后的值
        /// </summary>
        /// <param name="key">表项</param>
        /// <returns>表项的值</returns>
        public static string GetEncryptedCookieValue(string key)
        {
            // Reverses SetEncryptedCookie: GetCookieValue URL-decodes first, then the value is
            // decrypted; when the cookie is absent str is null when it reaches Decrypt.
            string str = GetCookieValue(key);
            str = EncryptString.Decrypt(str);
            return str;
        }

        /// <summary>
        /// 根据表项取得Cookie对象
        /// </summary>
        /// <param name="key">表项</param>
        /// <returns></returns>
        public static HttpCookie GetCookie(string key)
        {
            key = HttpContext.Current.Server.UrlEncode(key);
            return HttpContext.Current.Request.Cookies.Get(key);
        }

        /// <summary>
        /// 根据表项取得Cookie的值
        /// </summary>
        /// <param name="key">表项</param>
        /// <returns></returns>
        public static string GetCookieValue(string key)
        {
            HttpCookie cookie = GetCookie(key);
            // A missing cookie yields null rather than an empty string, and decoding only runs on
            // a real value.
            string ret = cookie == null ? null : cookie.Value;
            if (ret != null) ret = HttpContext.Current.Server.UrlDecode(ret);
            return ret;
        }
    }
    /// <summary>
    /// 系统登录类
    /// </summary>
    public class SystemLogin
    {
        //管理员key
        public const string Admin = "@admin";
        public const string Teacher = "@SchoolUser";
        public const string School = "school";
        /// <summary>
        /// 管理员是否已经登录
        /// </summary>
        /// <param name="page">HttpRequest  Page.Request</param>
        /// <returns></returns>
        public static bool isAdminLogin(HttpRequest request)
        {
            // The decrypted cookie value is the user id; both a null and an empty value count as
            // not logged in without a database call.
            string str = CookieEncrypt.GetEncryptedCookieValue(Admin);
            if (str != null && str!="")
            {
                bool result = new Admin_Service().isLogin(str);
                return result;
            }
            return false;
        }

        public static bool isUserLogin(HttpRequest request)
        {
            string str = CookieEncrypt.GetEncryptedCookieValue(Teacher);
            if (str != null && str != "")
            {
                // Beyond the cookie, the school user's row must exist with ur_login set to 1.
                bool result = new SchoolUser_Service().isLogin(str);
                return result;
            }
            return false;
        }
        /// <summary>
        /// 没有登录则退回
        /// </summary>
        /// <param name="request">HttpRequest  Page.Request</param>
        public static void AdminNotLoginBack(HttpRequest request)
        {
            if (!isAdminLogin(request))
            {
                // Writes a redirect script to the admin login page and ends the response, so
                // nothing after this call runs when the check fails.
                back(StaticOper.ResolveUrl("~/login/SysLogin.aspx"), true);
            }
        }

        public static void TeacherNotLoginBack(HttpRequest request)
        {
            if (!isUserLogin(request))
            {
                back(StaticOper.ResolveUrl("~/login/Login.aspx"), true);
            }
        }
        /// <summary>
        /// 退回
        /// </summary>
        /// <param name="url">退回的页面URL地址</param>
        /// <param name="confirm">true=confirm; false=未登录</param>
        public static void back(string url, bool confirm)
        {
            string str = null;
            if (confirm)
            {
                // Both dialog buttons lead to the same URL, so the confirm only shows the timeout
                // message; top.location makes the whole window navigate even when the page sits
                // inside a frame.
                str = "<Script Language='JavaScript'>if ( window.confirm('你还没有登录或登录超时！')) { top.location.href='" + url + "' }else{ top.location.href='" + url + "' } </script>";
            }
            else
            {
                str = "<Script Language='JavaScript'>top.location.href='" + url + "'</script>";
            }

            HttpContext.Current.Response.Write(str);
            // Response.End stops the current request, so the script is the last output the browser
            // receives.
            HttpContext.Current.Response.End();
        }

        /// <summary>
        /// 获取系统用户登录ID
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string getKeyValue(string key)
        {
            // Returns the decrypted id stored under key, or whatever Decrypt gives for a missing
            // cookie.
            return CookieEncrypt.GetEncryptedCookieValue(key);
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public static void Exist()
        {
            // The name is URL-encoded to match what SetCookie wrote; an empty value with an expiry
            // a day in the past makes the browser delete the cookie.
            HttpContext.Current.Response.Cookies[HttpContext.Current.Server.UrlEncode(Admin)].Value = "";
            HttpContext.Current.Response.Cookies[HttpContext.Current.Server.UrlEncode(Admin)].Expires = DateTime.Now.AddDays(-1);
            // The redirect runs without the confirm dialog because the user chose to log out.
            back(StaticOper.ResolveUrl("~/login/SysLogin.aspx"), false);
        }

        public static void TeacherExist()
        {
            // Clears the school user cookie the same way as Exist, then sends the user to the
            // school user login page.
            HttpContext.Current.Response.Cookies[HttpContext.Current.Server.UrlEncode(Teacher)].Value = "";
            HttpContext.Current.Response.Cookies[HttpContext.Current.Server.UrlEncode(Teacher)].Expires = DateTime.Now.AddDays(-1);
            back(StaticOper.ResolveUrl("~/login/Login.aspx"), false);
        }
    }
}
