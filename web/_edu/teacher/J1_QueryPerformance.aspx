<%@ Page Language="C#" AutoEventWireup="true" Inherits="edu_teacher_J1_QueryPerformance" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>业绩查询</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <div>
        学校 <asp:DropDownList ID="ddlSchool" runat="server" onchange="loadTeachers(this.value)" />
        教师 <select id="teacher" onchange="document.getElementById('hfteacherID').value = this.value"></select>
        <asp:HiddenField ID="hfteacherID" runat="server" />
        学年 <asp:DropDownList ID="ddlSchoolYear" runat="server" />
        学期 <asp:DropDownList ID="ddlTerm" runat="server" />
        学校分类 <asp:DropDownList ID="ddlSchoolClassify" runat="server" />
        年级 <asp:DropDownList ID="ddlGrade" runat="server" />
        班级 <asp:TextBox ID="txtClass" runat="server" />
        学生数 <asp:DropDownList ID="ddlSNumberExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtSNumber" runat="server" />
        科目 <asp:DropDownList ID="ddlSubject" runat="server" />
        平均分 <asp:DropDownList ID="ddlavgExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtavg" runat="server" />
        及格率 <asp:DropDownList ID="ddlpassExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtpass" runat="server" />
        优秀率 <asp:DropDownList ID="ddlerExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txter" runat="server" />
        考试类型 <asp:DropDownList ID="ddlExamType" runat="server" />
        提交日期 <asp:DropDownList ID="ddlDateExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtDateTime" runat="server" />
        提交用户 <asp:TextBox ID="txtSubmitUser" runat="server" />
        教师姓名 <asp:TextBox ID="txtLTName" runat="server" />
        身份证号码 <asp:TextBox ID="txtLTIDNumber" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:Button ID="btnClear" runat="server" Text="清除" OnClick="btnClear_Click" />
        <asp:Button ID="btnExcal" runat="server" Text="导出EXCEL" OnClick="btnExcal_Click" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("tp_id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:TemplateField HeaderText="教师"><ItemTemplate><a href='J1_EditPerformance.aspx?id=<%# Eval("tp_id") %>'><%# HttpUtility.HtmlEncode(Eval("tb_name")) %></a></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="sl_name" HeaderText="学校" />
            <asp:BoundField DataField="sy_name" HeaderText="学年" />
            <asp:BoundField DataField="tm_name" HeaderText="学期" />
            <asp:BoundField DataField="ge_name" HeaderText="年级" />
            <asp:BoundField DataField="tp_class" HeaderText="班级" />
            <asp:BoundField DataField="tp_studNumber" HeaderText="学生数" />
            <asp:BoundField DataField="st_name" HeaderText="科目" />
            <asp:BoundField DataField="tp_avg" HeaderText="平均分" />
            <asp:BoundField DataField="tp_pass" HeaderText="及格率" />
            <asp:BoundField DataField="tp_er" HeaderText="优秀率" />
            <asp:BoundField DataField="et_name" HeaderText="考试类型" />
            <asp:BoundField DataField="tp_idate" HeaderText="提交日期" />
            <asp:BoundField DataField="tp_user" HeaderText="提交用户" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    <script type="text/javascript">
        // The teacher list follows the chosen school.
        function loadTeachers(school) {
            document.getElementById('hfteacherID').value = '';
            var request = new XMLHttpRequest();
            request.open('GET', 'J1_QueryPerformance.aspx?cascadeSchool=' + encodeURIComponent(school));
            request.onload = function () { document.getElementById('teacher').innerHTML = JSON.parse(request.responseText).value; };
            request.send();
        }
    </script>
    </form>
</body>
</html>
