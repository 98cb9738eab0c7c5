<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_admin_SystemAdmin" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>教委用户管理</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <div>
        <asp:Button ID="lbUpdate" runat="server" Text="编辑" OnClick="lbUpdate_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定删除选中用户？');" />
        <asp:Button ID="btnrush" runat="server" Text="刷新" OnClick="btnrush_Click" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false" OnRowDataBound="ViewData_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("username") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="序号"><ItemTemplate><asp:Label ID="labIndex" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="username" HeaderText="用户名" />
            <asp:BoundField DataField="adminName" HeaderText="类型" />
            <asp:BoundField DataField="note" HeaderText="备注" />
            <asp:TemplateField HeaderText="登录">
                <ItemTemplate><asp:LinkButton ID="lbLogin" runat="server" OnClick="SetLogin_Click" CommandArgument='<%# Eval("username") %>' Text='<%# Convert.ToBoolean(Eval("islogin")) ? "允许" : "禁止" %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="cdate" HeaderText="创建时间" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    <div>
        用户名 <asp:TextBox ID="txtur_username" runat="server" />
        密码 <asp:TextBox ID="txtur_password" runat="server" TextMode="Password" />
        确认密码 <asp:TextBox ID="txtTowPassword" runat="server" TextMode="Password" />
        备注 <asp:TextBox ID="txtur_note" runat="server" />
    </div>
    <div id="editForm" style="display:none">
        新密码 <asp:TextBox ID="txteditpassword" runat="server" TextMode="Password" />
        确认新密码 <asp:TextBox ID="txteditTowPassword" runat="server" TextMode="Password" />
        备注 <asp:TextBox ID="txteditnote" runat="server" />
    </div>
    <asp:HiddenField ID="hfEditID" runat="server" />
    <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
