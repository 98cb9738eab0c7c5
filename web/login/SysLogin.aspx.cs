/*
 * Handles the admin login button: an online license check runs first, and only when it returns
 * exactly "true" does the code check the captcha, verify credentials through Admin_Service, store
 * the user's details in encrypted cookies and redirect. Each failed step shows a message or sets
 * the label text and stops there.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using _lorroTia;

using RecordDataService;




public partial class login_SysLogin : System.Web.UI.Page
{
    /// <summary>
    /// Does nothing; all the work happens in the image-button click handler.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void btn_sumbit_Click(object sender, ImageClickEventArgs e)
    {
        // Starts true, but every switch branch and the catch set it again, so only the exact
        // result "true" lets the login continue.
        bool check_power_initialization = true;
        RegisterClient _system_check = new RegisterClient();

        try
        {
            // The string match is case-sensitive, so a result such as "True" goes to the default
            // branch and blocks the login.
            string _check_result = _system_check.CheckKeyOnline("A07", Config.getConnectionString());
            switch (_check_result)
            {
                case "Err0":
                    check_power_initialization = false;
                    StaticOper.MessagePop(this, " 连接服务器异常！");
                    break;
                case "Err1":
                    check_power_initialization = false;
                    StaticOper.MessagePop(this, " 提交验证的资料不完整！");
                    break;
                case "Err2":
                    check_power_initialization = false;
                    // Writes a script that shows an alert and sends the browser to the
                    // registration page, then Response.End stops the rest of the page.
                    Response.Write("<script> alert('本软件未授权！'); location.href='regsiter/Register.aspx' </script>");
                    Response.End();
                    break;
                case "Err3":
                    check_power_initialization = false;
                    StaticOper.MessagePop(this, " 授权检查失败！");
                    break;
                case "Err4":
                    check_power_initialization = false;
                    StaticOper.MessagePop(this, " 授权已到期！");
                    break;
                case "Err5":
                    check_power_initialization = false;
                    StaticOper.MessagePop(this, " 授权已到期！");
                    break;
                case "Err6":
                    check_power_initialization = false;
                    Response.Write("<script> alert('本软件未授权！'); location.href='regsiter/Register.aspx' </script>");
                    Response.End();
                    break;
                case "true":
                    check_power_initialization = true;
                    break;
                default:
                    check_power_initialization = false;
                    StaticOper.MessagePop(this, " 验证出现未知错误！");
                    break;
            }
        }
        catch (Exception)
        {
            // Any exception during the check blocks the login and shows a message about the
            // database connection.
            check_power_initialization = false;
            StaticOper.MessagePop(this, " 授权验证失败！请检查数据库连接是否正常");
        }
       
        if (check_power_initialization == true)
        {
            string checkCode = txtValidCode.Text;
            object objCheckCode = Session["CheckCode"];
            // The stored code is cleared before the comparison, so each captcha works for one
            // attempt only; a missing code, as after session expiry, also fails.
            Session["CheckCode"] = null;
            // The comparison ignores case, so "ab3X" matches a stored "AB3x".
            if (objCheckCode == null || checkCode.ToLower() != objCheckCode.ToString().ToLower())
            {
                labTs.Text = "验证码输入不正确";
                return;
            }

            string pwd = txtPassword.Text.Trim();
            string uname = txtUsername.Text.Trim();

            Admin_Service adservice = new Admin_Service();

            // A null row is treated as a wrong user name or password.
            DataRow userrow = adservice.Login(uname, pwd);
            if (userrow != null)
            {
                // A matching account whose islogin flag is false is refused.
                if (Convert.ToBoolean(userrow["islogin"]) == true)
                {

                    
                    CookieEncrypt.SetEncryptedCookie("isSystemAdmin", userrow["isSystemAdmin"].ToString());
                    CookieEncrypt.SetEncryptedCookie("adminName", userrow["adminName"].ToString());
                    CookieEncrypt.SetEncryptedCookie("@admin", userrow["username"].ToString());

                    // Passing true ends the response, so no code after the redirect runs.
                    Response.Redirect("../DH/index.aspx", true);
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
    }
}
