<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Admin_J1_User" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>学校用户管理</title>
    <script type="text/javascript" src="../js/page.js"></script>
</head>
<body>
    <form id="form1" runat="server">
    <div>
        学校 <asp:DropDownList ID="ddlQuerySchool" runat="server" />
        用户名 <asp:TextBox ID="txtdyName" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:Button ID="btnShowAll" runat="server" Text="显示全部" OnClick="btnShowAll_Click" />
        <asp:Button ID="lbUpdate" runat="server" Text="编辑" OnClick="lbUpdate_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定删除选中用户？');" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false" OnRowDataBound="ViewData_RowDataBound">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("ur_id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="序号"><ItemTemplate><asp:Label ID="labIndex" runat="server" /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="sl_name" HeaderText="学校" />
            <asp:BoundField DataField="ur_username" HeaderText="用户名" />
            <asp:BoundField DataField="ur_note" HeaderText="备注" />
            <asp:TemplateField HeaderText="登录">
                <ItemTemplate><asp:LinkButton ID="lbLogin" runat="server" OnClick="SetLogin_Click" CommandArgument='<%# Eval("ur_id") %>' Text='<%# Convert.ToBoolean(Eval("ur_login")) ? "允许" : "禁止" %>' /></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ur_cdate" HeaderText="创建时间" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    <div>
        学校 <asp:DropDownList ID="ddlSchool" runat="server" />
        用户名 <asp:TextBox ID="txtur_username" runat="server" />
        密码 <asp:TextBox ID="txtur_password" runat="server" TextMode="Password" />
        确认密码 <asp:TextBox ID="txtTowPassword" runat="server" TextMode="Password" />
        备注 <asp:TextBox ID="txtur_note" runat="server" />
    </div>
    <div id="editForm" style="display:none">
        学校 <asp:DropDownList ID="ddlEditSchool" runat="server" />
        用户名 <asp:TextBox ID="txteditusername" runat="server" />
        新密码 <asp:TextBox ID="txteditpassword" runat="server" TextMode="Password" />
        确认新密码 <asp:TextBox ID="txteditTowPassword" runat="server" TextMode="Password" />
        备注 <asp:TextBox ID="txteditnote" runat="server" />
    </div>
    <asp:HiddenField ID="hfEditID" runat="server" />
    <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
    </form>
</body>
</html>
