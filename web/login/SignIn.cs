/*
 * Three pages share one captcha kept in session. validCode draws a random four-character code as a
 * PNG and stores it in Session["CheckCode"], and the two login pages check the typed code against
 * it before checking credentials. Each login handler clears the stored code as soon as it reads
 * it, so a code is good for one attempt only and a fresh image must be loaded after any submit. On
 * success a handler writes encrypted cookies through RecordDataService.CookieEncrypt and
 * redirects. On failure it sets labTs and stays on the page.
 */
namespace ASP {
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Caching;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    
    
    /// <summary>
    ///validCode 的摘要说明
    ///</summary>
    public class validCode : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        #region Fields
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        #endregion
        
        #region Properties

        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected global::System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        #endregion
        
        #region Methods
        
        /// <summary>
        /// Page_Load 的摘要说明
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            // Built up by concatenation, so after the loop below it always holds exactly four
            // characters.
            string checkCode = string.Empty;
            System.Drawing.Color[] colors = new System.Drawing.Color[] {
                System.Drawing.Color.Black,
                System.Drawing.Color.Red,
                System.Drawing.Color.Blue,
                System.Drawing.Color.Green,
                System.Drawing.Color.Orange,
                System.Drawing.Color.Brown,
                System.Drawing.Color.Brown,
                System.Drawing.Color.DarkBlue
            };
            string[] fonts = new string[] { "Times New Roman", "MS Mincho", "Book Antiqua", "Gungsuh", "PMingLiU", "Impact" };
            // There are 27 characters, leaving out the digits 0, 1 and 7 and the letters I, O, Q,
            // U, V and Z. Only uppercase is needed because the login pages compare the code
            // case-insensitively.
            char[] characters = new char[] { '2', '3', '4', '5', '6', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'L', 'M', 'N', 'P', 'R', 'S', 'T', 'W', 'X', 'Y' };
            // This generator only picks line ends, fonts, colours and noise pixels. The code
            // characters themselves come from NextSecureIndex.
            Random random = new Random();

            for (int index = 0; index < 4; index++)
            {
                checkCode += characters[NextSecureIndex(characters.Length)];
            }

            // The canvas is 100 by 40 pixels, sized for four glyphs at x offsets 8, 28, 48 and 68.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(100, 40);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
            graphics.Clear(System.Drawing.Color.White);

            //干扰线
            for (int index = 0; index < 10; index++)
            {
                int x1 = random.Next(bitmap.Width);
                int y1 = random.Next(bitmap.Height);
                int x2 = random.Next(bitmap.Width);
                int y2 = random.Next(bitmap.Height);
                // Brown appears twice in colors, so it is drawn with a 2-in-8 chance and every
                // other colour with 1-in-8.
                System.Drawing.Color lineColor = colors[random.Next(colors.Length)];
                using (System.Drawing.Pen pen = new System.Drawing.Pen(lineColor))
                    graphics.DrawLine(pen, x1, y1, x2, y2);
            }

            // Each glyph is placed at index * 20 + 8 across and 8 down. For example, index 2 lands
            // at x = 48.
            for (int index = 0; index < checkCode.Length; index++)
            {
                string fontName = fonts[random.Next(fonts.Length)];
                // A new 18-point font is created for each character and disposed once that glyph
                // is drawn.
                System.Drawing.Font font = new System.Drawing.Font(fontName, 18f);
                System.Drawing.Color textColor = colors[random.Next(colors.Length)];
                using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(textColor))
                    graphics.DrawString(checkCode[index].ToString(), font, brush, index * 20f + 8f, 8f);
                font.Dispose();
            }

            //噪点
            for (int index = 0; index < 100; index++)
            {
                // These 100 random pixels are set after the text is drawn, so the noise also
                // covers the glyphs.
                int x = random.Next(bitmap.Width);
                int y = random.Next(bitmap.Height);
                System.Drawing.Color pixelColor = colors[random.Next(colors.Length)];
                bitmap.SetPixel(x, y, pixelColor);
            }

            Response.Buffer = true;
            Response.ExpiresAbsolute = DateTime.Now.AddMilliseconds(0);
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            Response.AppendHeader("Pragma", "No-Cache");

            // The PNG is encoded into memory first. ClearContent then drops anything already
            // buffered, so the response body holds only the image bytes.
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            try
            {
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                Response.ClearContent();
                Response.ContentType = "image/Png";
                Response.BinaryWrite(stream.ToArray());
            }
            finally
            {
                // Runs whether or not encoding succeeds.
                bitmap.Dispose();
                graphics.Dispose();
            }
            // This is only reached when the image was written without an exception. A failed
            // render therefore leaves the previous session value in place.
            Session["CheckCode"] = checkCode;
        }

        /// <summary>
        /// Fills four bytes from the cryptographic generator, reads them as an unsigned 32-bit
        /// number and takes the remainder by count. For example, a value of 100 with count 27 gives
        /// 19, which is 'N' in the characters array. A count of 0 makes the modulo throw.
        /// </summary>
        private static int NextSecureIndex(int count) {
            byte[] buffer = new byte[4];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(buffer);
            }
            return (int)(BitConverter.ToUInt32(buffer, 0) % (uint)count);
        }
        
        #endregion
    }
    
    /// <summary>
    ///Login_AdminLogin 的摘要说明
    ///</summary>
    public class Login_AdminLogin : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        #region Fields
        
        protected System.Web.UI.WebControls.TextBox txtUsername;
        
        protected System.Web.UI.WebControls.TextBox txtPassword;
        
        protected System.Web.UI.WebControls.TextBox txtValidCode;
        
        protected System.Web.UI.WebControls.Label labTs;
        
        protected System.Web.UI.WebControls.ImageButton btnLogin;
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        #endregion
        
        #region Properties

        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected global::System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        #endregion
        
        #region Methods
        
        /// <summary>
        /// Page_Load 的摘要说明
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {

        }
        
        /// <summary>
        /// btn_sumbit_Click 的摘要说明
        /// </summary>
        protected void btn_sumbit_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
            // Text is compared as typed, with no trimming.
            string inputCode = txtValidCode.Text;
            object checkcode = Session["CheckCode"];
            // The code is cleared before the comparison, so a wrong guess cannot be retried
            // against the same code. A missing value, from an expired session or an image that was
            // never loaded, also fails the check.
            Session["CheckCode"] = null;
            // The comparison ignores case, so "ab3k" matches a stored "AB3K".
            if (checkcode == null || inputCode.ToLower() != checkcode.ToString().ToLower())
            {
                labTs.Text = "验证码输入不正确";
                return;
            }
            // Unlike login_SysLogin, these values are passed to Login without trimming.
            string username = txtUsername.Text;
            string password = txtPassword.Text;
            RecordDataService.SchoolUser_Service user_service = new RecordDataService.SchoolUser_Service();
            // A null row means no matching user was found.
            System.Data.DataRow dr = user_service.Login(username, password);
            if (dr == null)
            {
                labTs.Text = "用户名或密码错误！";
                return;
            }
            // ur_login must be true for the user to get in. When it is false, the else branch
            // reports that the account is disabled.
            if (Convert.ToBoolean(dr["ur_login"]))
            {
                //学校注销提示
                RecordDataService.School_Service school_service = new RecordDataService.School_Service();
                // The school is looked up by the ur_school value on the user's row. A cancelled
                // school blocks login even for an enabled user.
                bool isCancel = school_service.isCancel(dr["ur_school"].ToString());
                if (isCancel)
                {
                    labTs.Text = "抱歉 该用户所在学校已被注销 登录失败！";
                    return;
                }
                // The user id, username and school are each stored in their own encrypted cookie.
                RecordDataService.CookieEncrypt.SetEncryptedCookie("@SchoolUser", dr["ur_id"].ToString());
                RecordDataService.CookieEncrypt.SetEncryptedCookie("UserName", dr["ur_username"].ToString());
                RecordDataService.CookieEncrypt.SetEncryptedCookie("school", dr["ur_school"].ToString());
                // Passing true ends the response, so no code after the redirect runs.
                Response.Redirect("../DHSchool/index.aspx", true);
            }
            else
            {
                labTs.Text = "抱歉 该用户已被管理员停用！";
                return;
            }
        }
        
        #endregion
    }
    
    /// <summary>
    ///login_SysLogin 的摘要说明
    ///</summary>
    public class login_SysLogin : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        #region Fields
        
        protected System.Web.UI.WebControls.TextBox txtUsername;
        
        protected System.Web.UI.WebControls.TextBox txtPassword;
        
        protected System.Web.UI.WebControls.TextBox txtValidCode;
        
        protected System.Web.UI.WebControls.ImageButton btnLogin;
        
        protected System.Web.UI.WebControls.Label labTs;
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        #endregion
        
        #region Properties

        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }
        protected global::System.Web.HttpApplication ApplicationInstance {
            get {
                return this.Context.ApplicationInstance;
            }
        }
        #endregion
        
        #region Methods
        
        /// <summary>
        /// Page_Load 的摘要说明
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
        }
        
        /// <summary>
        /// btn_sumbit_Click 的摘要说明
        /// </summary>
        protected void btn_sumbit_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
            // Uses the same single-use captcha check as Login_AdminLogin: the session value is
            // cleared first, and the comparison ignores case.
            string inputCode = txtValidCode.Text;
            object checkcode = Session["CheckCode"];
            Session["CheckCode"] = null;
            if (checkcode == null || inputCode.ToLower() != checkcode.ToString().ToLower())
            {
                labTs.Text = "验证码输入不正确";
                return;
            }

            // Both fields are trimmed before lookup, so surrounding spaces in the username or
            // password are ignored.
            string password = txtPassword.Text.Trim();
            string username = txtUsername.Text.Trim();

            RecordDataService.Admin_Service service = new RecordDataService.Admin_Service();
            // Admin_Service.Login returns a row for a match and null otherwise. The null case is
            // the final else branch.
            System.Data.DataRow dr = service.Login(username, password);

            if (dr != null)
            {
                //判断是否禁止登录
                if (Convert.ToBoolean(dr["islogin"]))
                {
                    // The cookies are written from the row's isSystemAdmin, adminName and username
                    // columns.
                    RecordDataService.CookieEncrypt.SetEncryptedCookie("isSystemAdmin", dr["isSystemAdmin"].ToString());
                    RecordDataService.CookieEncrypt.SetEncryptedCookie("adminName", dr["adminName"].ToString());
                    RecordDataService.CookieEncrypt.SetEncryptedCookie("@admin", dr["username"].ToString());
                    // Passing true ends the response once the cookies have been added.
                    Response.Redirect("../LORDELIX/index.aspx", true);
                }
                else
                {
                    labTs.Text = " 抱歉该用户已被禁止登录！";
                }
            }
            else
            {
                labTs.Text = " 用户名或密码错误 登录失败！";
            }
        }
        
        #endregion
    }
}
