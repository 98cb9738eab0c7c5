<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_admin_J1_UpdatePassword" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>修改密码</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr><td>用户名</td><td><asp:TextBox ID="txtUsername" runat="server"></asp:TextBox></td></tr>
            <tr><td>原密码</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password"></asp:TextBox></td></tr>
            <tr><td>新密码</td><td><asp:TextBox ID="txtNewPassword" runat="server" TextMode="Password"></asp:TextBox></td></tr>
            <tr><td>确认新密码</td><td><asp:TextBox ID="txtNewPasswordTow" runat="server" TextMode="Password"></asp:TextBox></td></tr>
        </table>
        <asp:Button ID="btnSubmit" runat="server" Text="修改" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
