<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_teacher_J1_QueryTeacherInfo" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>教师查询</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <div>
        学校 <asp:DropDownList ID="ddlSchool" runat="server" />
        教师 <asp:HiddenField ID="hfteacherID" runat="server" />
        性别 <asp:DropDownList ID="ddlSex" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="男" /><asp:ListItem Value="0" Text="女" /></asp:DropDownList>
        出生年月 <asp:TextBox ID="txtbirth" runat="server" />
        身份证号码 <asp:TextBox ID="txtidNumber" runat="server" />
        入职学历 <asp:DropDownList ID="ddlStartDegree" runat="server" />
        入职毕业学校 <asp:TextBox ID="txtStartDegreeSchool" runat="server" />
        最终学历 <asp:DropDownList ID="ddlEndDegree" runat="server" />
        最终毕业学校 <asp:TextBox ID="txtEndGSchool" runat="server" />
        入职所学专业 <asp:DropDownList ID="ddlStartMajor1" runat="server" />
        入职所学专业(2) <asp:DropDownList ID="ddlStartMajor2" runat="server" />
        最终所学专业 <asp:DropDownList ID="ddlEndMajor" runat="server" />
        参加工作时间 <asp:DropDownList ID="ddlWorkTimeExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList>
        <asp:TextBox ID="txtWorkTime" runat="server" />
        录入时间 <asp:TextBox ID="txtIDate" runat="server" />
        状态 <asp:RadioButtonList ID="rblState" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0" Text="在职" /><asp:ListItem Value="1" Text="离职" /><asp:ListItem Value="2" Text="退休" /></asp:RadioButtonList>
        职称 <asp:DropDownList ID="ddlTitle" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:Button ID="btnClear" runat="server" Text="清除" OnClick="btnClear_Click" />
        <asp:Button ID="btnExcal" runat="server" Text="导出EXCEL" OnClick="btnExcal_Click" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("tb_id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="sl_name" HeaderText="学校" />
            <asp:TemplateField HeaderText="姓名"><ItemTemplate><a href='J1_Performance.aspx?id=<%# Eval("tb_id") %>'><%# HttpUtility.HtmlEncode(Eval("tb_name")) %></a></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="性别"><ItemTemplate><%# Convert.ToBoolean(Eval("tb_sex")) ? "男" : "女" %></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="tb_birth" HeaderText="出生年月" DataFormatString="{0:yyyy-MM-dd}" />
            <asp:BoundField DataField="tb_nation" HeaderText="民族" />
            <asp:BoundField DataField="tb_idNumber" HeaderText="身份证号码" />
            <asp:BoundField DataField="de_name" HeaderText="入职学历" />
            <asp:BoundField DataField="final_deName" HeaderText="最终学历" />
            <asp:BoundField DataField="mr_name" HeaderText="入职所学专业" />
            <asp:BoundField DataField="tb_workTime" HeaderText="参加工作时间" />
            <asp:BoundField DataField="te_name" HeaderText="职称" />
            <asp:TemplateField HeaderText="状态"><ItemTemplate><%# new string[] { "在职", "离职", "退休" }[Convert.ToInt32(Eval("tb_state"))] %></ItemTemplate></asp:TemplateField>
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" PageSize="30" />
    </form>
</body>
</html>
