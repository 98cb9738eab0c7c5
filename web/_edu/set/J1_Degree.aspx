<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_set_J1_Degree" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>学历</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <div>
        名称 <asp:TextBox ID="txtQueryName" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:Button ID="btnShowAll" runat="server" Text="显示全部" OnClick="btnShowAll_Click" />
        <input type="button" value="添加" onclick="ShowEdit()" />
        <asp:Button ID="lbUpdate" runat="server" Text="编辑" OnClick="lbUpdate_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定删除选中项？');" />
        <asp:Button ID="lbrs" runat="server" Text="刷新" OnClick="btnRefreshAll_Click" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("de_id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="de_name" HeaderText="名称" />
            <asp:BoundField DataField="de_sort" HeaderText="排序" />
            <asp:TemplateField HeaderText="显示">
                <ItemTemplate><asp:LinkButton ID="lbState" runat="server" OnClick="SetState_Click" CommandArgument='<%# Eval("de_id") %>' Text='<%# Convert.ToBoolean(Eval("de_show")) ? "显示" : "隐藏" %>' /></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    <div id="editForm" style="display:none">
        名称 <asp:TextBox ID="txtName" runat="server" />
        <asp:RequiredFieldValidator ID="nrfv" runat="server" ControlToValidate="txtName" ErrorMessage="请输入名称" ValidationGroup="edit" />
        排序 <asp:TextBox ID="txtSort" runat="server" />
        <asp:RegularExpressionValidator ID="revgr_sort" runat="server" ControlToValidate="txtSort" ValidationExpression="\d*" ErrorMessage="排序须为数字" ValidationGroup="edit" />
        <asp:HiddenField ID="hfEditID" runat="server" />
        <asp:Button ID="btnSaveEdit" runat="server" Text="保存" OnClick="btnSaveEdit_Click" ValidationGroup="edit" />
    </div>
    </form>
</body>
</html>
