/*
 * Lets a logged-in admin change a password. The page load turns away visitors who are not logged
 * in as admin. On submit, the handler checks the current username and password, requires both
 * new-password fields to match, then updates the password and reports each outcome through a
 * script message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RecordDataService;
using System.Data;

public partial class _edu_admin_J1_UpdatePassword : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        SystemLogin.AdminNotLoginBack(Request);
    }
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string Username = txtUsername.Text.Trim();
        string Password = txtPassword.Text.Trim();
        Admin_Service _admin = new Admin_Service();
        // A null row means the credentials were rejected, so nothing is updated.
        DataRow rsLogin=_admin.Login(Username, Password);
        if (rsLogin == null)
        {
            StaticOper.ExeScript(this, "message('用户名或密码错误',1)");
            return;
        }
        string Newpass = txtNewPassword.Text.Trim();
        if (Newpass != txtNewPasswordTow.Text.Trim())
        {
            StaticOper.ExeScript(this, "message('两次密码输入不一致',1)");
            return;
        }
        
        // The new password is passed trimmed, so leading or trailing spaces are dropped.
        bool ok=_admin.UpdatePassword(Newpass, Username);
        if (ok)
        {
            StaticOper.ExeScript(this, "message('已修改登录密码',0)");
        }
        else
        {
            StaticOper.ExeScript(this, "message('错误 口令修改失败',1)");
        }
    }
}
