<%@ Page Language="C#" AutoEventWireup="true" CodeFile="SysLogin.aspx.cs" Inherits="login_SysLogin" %>

<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">

<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <title></title>
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <asp:TextBox ID="txtUsername" runat="server"></asp:TextBox>
            <asp:TextBox ID="txtPassword" runat="server" TextMode="Password"></asp:TextBox>
            <asp:TextBox ID="txtValidCode" runat="server"></asp:TextBox>
            <asp:ImageButton ID="btnLogin" runat="server" OnClick="btn_sumbit_Click" />
            <asp:Label ID="labTs" runat="server"></asp:Label>
        </div>
    </form>
</body>
</html>
