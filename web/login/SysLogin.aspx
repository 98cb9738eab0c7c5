<%@ Page Language="C#" AutoEventWireup="true" Inherits="login_SysLogin" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta charset="utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:TextBox ID="txtUsername" runat="server"></asp:TextBox>
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password"></asp:TextBox>
            <asp:TextBox ID="txtValidCode" runat="server"></asp:TextBox>
            <img src="../validCode.aspx" alt="" onclick="this.src='../validCode.aspx?'+Math.random()" />
            <asp:ImageButton ID="btnLogin" runat="server" OnClick="btn_sumbit_Click" AlternateText="登录" />
            <asp:Label ID="labTs" runat="server"></asp:Label>
        </div>
    </form>
</body>
</html>
