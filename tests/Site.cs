/*
 * Runs the program for the test collection and drives it over HTTP. Site runs start.sh with fixed
 * ports and a new data folder, waits until the sign-in page answers, and kills the process tree on
 * dispose. SiteCollection makes Site one fixture shared by every "site" class. Browser keeps
 * cookies and sets encrypted ones with the Web.config key. Each Get or Post replaces Html and
 * Response, so Fields, Click and PostBack always work on the page loaded last.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Starts the program the way the README does (start.sh) on a fresh database.</summary>
    public sealed class Site : IDisposable
    {
        public const string Base = "http://127.0.0.1:18080/";
        private readonly Process process;

        public Site()
        {
            string root = Root();
            // A new folder name each run gives the program an empty database.
            string data = Path.Combine(Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));
            ProcessStartInfo info = new ProcessStartInfo("/bin/sh", Path.Combine(root, "start.sh")) { UseShellExecute = false };
            info.Environment["PORT"] = "18080";
            info.Environment["FASTCGI_PORT"] = "19000";
            info.Environment["DATA_DIR"] = data;
            // The environment sets the HTTP port that Base names, a FastCGI port, and the data
            // folder.
            process = Process.Start(info);
            using HttpClient client = new HttpClient();
            // Tries up to 120 times, one second apart (about two minutes). Connection errors while
            // the program starts are swallowed.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    if (client.GetAsync(Base + "login/SysLogin.aspx").Result.StatusCode == HttpStatusCode.OK) return;
                }
                catch (Exception) { }
                Thread.Sleep(1000);
            }
            throw new Exception("the program did not start");
        }

        public static string Root()
        {
            // Walks up one folder at a time from the test output folder until one holds start.sh;
            // if none does, GetDirectoryName reaches null and Path.Combine throws.
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "start.sh"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, including whatever start.sh launched.
            process.Kill(true);
            process.WaitForExit();
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<Site> { }

    /// <summary>A browser: keeps cookies, reads pages as UTF-8 and posts forms back with their hidden fields.</summary>
    public class Browser
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly HttpClient client;
        public string Html = "";
        public HttpResponseMessage Response;

        public Browser()
        {
            // The handler follows HTTP redirects itself; the long timeout covers slow pages.
            client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = true }) { Timeout = TimeSpan.FromMinutes(3) };
        }

        /// <summary>A browser holding the cookies of a signed-in admin.</summary>
        public static Browser Admin(string name = "admin", bool system = true)
        {
            Browser b = new Browser();
            // The cookie names are kept as given; SetCookie encrypts each value.
            b.SetCookie("@admin", name);
            b.SetCookie("adminName", name);
            b.SetCookie("isSystemAdmin", system ? "True" : "False");
            return b;
        }

        /// <summary>The program's cookie key, the "encryptKey" setting of web/Web.config.</summary>
        public static readonly byte[] Key = Convert.FromBase64String(System.Xml.Linq.XDocument.Load(Path.Combine(Site.Root(), "web", "Web.config"))
            .Descendants("add").Single(e => (string)e.Attribute("key") == "encryptKey").Attribute("value").Value);

        public void SetCookie(string key, string value)
        {
            // Both name and value are URL-encoded, so "@admin" travels as %40admin; the value is
            // encrypted with Key before encoding.
            Cookies.Add(new Cookie(WebUtility.UrlEncode(key), WebUtility.UrlEncode(RecordDataService.EncryptString.Encrypt(value, Key)), "/", "127.0.0.1"));
        }

        public string Get(string url)
        {
            Response = client.GetAsync(Site.Base + url).Result;
            // The body is decoded as UTF-8 whatever the response headers say.
            return Html = Encoding.UTF8.GetString(Response.Content.ReadAsByteArrayAsync().Result);
        }

        public byte[] Bytes(string url)
        {
            Response = client.GetAsync(Site.Base + url).Result;
            return Response.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>The form's fields as the page holds them: hidden, text, checked boxes, selected options.</summary>
        public Dictionary<string, string> Fields()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
            {
                string tag = m.Value;
                string name = Attr(tag, "name"), type = Attr(tag, "type") ?? "text";
                // Buttons are left out, so a post carries only the button that Click adds; file
                // inputs are left out too.
                if (name == null || type == "submit" || type == "image" || type == "button" || type == "file") continue;
                // Unchecked boxes and radios are left out; a checked box without a value sends
                // "on".
                if ((type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
                fields[name] = WebUtility.HtmlDecode(Attr(tag, "value") ?? (type == "checkbox" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                // This pattern finds a selected option only when its selected attribute comes
                // before value; otherwise the first option's value is used, or "" when there is
                // none.
                Match selected = Regex.Match(m.Groups[2].Value, "<option selected=\"selected\" value=\"([^\"]*)\"");
                Match first = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"");
                fields[m.Groups[1].Value] = WebUtility.HtmlDecode(selected.Success ? selected.Groups[1].Value : first.Success ? first.Groups[1].Value : "");
            }
            foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline))
                fields[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
            return fields;
        }

        private static string Attr(string tag, string name)
        {
            // The \s before the name keeps, for example, "name" from matching inside a longer
            // attribute name.
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>Posts the current page's form back with the given changes (null removes a field).</summary>
        public string Post(string url, params (string, string)[] changes)
        {
            Dictionary<string, string> fields = Fields();
            foreach ((string key, string value) in changes)
            {
                // Changes apply in order, so a later change to the same key wins.
                if (value == null) fields.Remove(key);
                else fields[key] = value;
            }
            return PostFields(url, fields);
        }

        public string PostFields(string url, Dictionary<string, string> fields)
        {
            Response = client.PostAsync(Site.Base + url, new FormUrlEncodedContent(fields)).Result;
            return Html = Encoding.UTF8.GetString(Response.Content.ReadAsByteArrayAsync().Result);
        }

        public string PostMultipart(string url, MultipartFormDataContent content)
        {
            Response = client.PostAsync(Site.Base + url, content).Result;
            return Html = Encoding.UTF8.GetString(Response.Content.ReadAsByteArrayAsync().Result);
        }

        /// <summary>Clicks a server button: posts the form with the button's name.</summary>
        public string Click(string url, string button, params (string, string)[] changes)
        {
            // The button is posted by name with the value "x", which is how a clicked submit
            // button reaches the server.
            return Post(url, changes.Append((button, "x")).ToArray());
        }

        /// <summary>Raises a postback event (link buttons, pager): __EVENTTARGET and __EVENTARGUMENT.</summary>
        public string PostBack(string url, string target, string argument = "", params (string, string)[] changes)
        {
            // ASP.NET WebForms reads __EVENTTARGET and __EVENTARGUMENT to raise the named
            // control's postback event.
            return Post(url, changes.Append(("__EVENTTARGET", target)).Append(("__EVENTARGUMENT", argument)).ToArray());
        }

        /// <summary>
        /// The pages send a browser to sign in with a script that moves the top frame, not with an
        /// HTTP redirect, so the script text is checked.
        /// </summary>
        public bool SentToSignIn(string page) => Html.Contains("top.location.href='/login/" + page + "'");
    }
}
