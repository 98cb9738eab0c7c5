<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_teacher_J1_Performance" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>教师业绩</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <h3><asp:Label ID="labTitle" runat="server" /></h3>
    学校 <asp:Label ID="labQuerySchool" runat="server" /> 教师 <asp:Label ID="labQueryTeacher" runat="server" />
    <div>
        学年 <asp:DropDownList ID="ddlQuerySchoolYear" runat="server" />
        学期 <asp:DropDownList ID="ddlQueryTerm" runat="server" />
        学校分类 <asp:DropDownList ID="ddlQuerySchoolClassify" runat="server" />
        年级 <asp:DropDownList ID="ddlQueryGrade" runat="server" />
        班级 <asp:TextBox ID="txtQueryClass" runat="server" />
        学生数 <asp:DropDownList ID="ddlQuerySNumberExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtQuerySNumber" runat="server" />
        科目 <asp:DropDownList ID="ddlQuerySubject" runat="server" />
        平均分 <asp:DropDownList ID="ddlQueryavgExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtQueryavg" runat="server" />
        及格率 <asp:DropDownList ID="ddlQuerypassExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtQuerypass" runat="server" />
        优秀率 <asp:DropDownList ID="ddlQueryerExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtQueryer" runat="server" />
        考试类型 <asp:DropDownList ID="ddlQueryExamType" runat="server" />
        提交日期 <asp:DropDownList ID="ddlQueryDateExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList> <asp:TextBox ID="txtQueryDateTime" runat="server" />
        提交用户 <asp:TextBox ID="txtQuerySubmitUser" runat="server" />
        教师姓名 <asp:TextBox ID="txtQueryLTName" runat="server" />
        身份证号码 <asp:TextBox ID="txtQueryLTIDNumber" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:Button ID="btnClear" runat="server" Text="清除" OnClick="btnClear_Click" />
        <asp:Button ID="btnExcal" runat="server" Text="导出EXCEL" OnClick="btnExcal_Click" />
    </div>
    <div>
        <input type="button" value="添加" onclick="ShowEdit()" />
        <asp:Button ID="lbUpdate" runat="server" Text="编辑" OnClick="lbUpdate_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定删除选中业绩？');" />
        <asp:Button ID="lbrs" runat="server" Text="刷新" OnClick="btnRefresh_Click" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("tp_id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="tb_name" HeaderText="教师" />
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
    <div id="editForm" style="display:none">
        学校 <asp:Label ID="labSchool" runat="server" /> 学校分类 <asp:Label ID="labClass" runat="server" /><br />
        学年 <asp:DropDownList ID="txttp_syid" runat="server" />
        学期 <asp:DropDownList ID="txttp_term" runat="server" />
        年级 <asp:DropDownList ID="txttp_geid" runat="server" />
        班级 <asp:TextBox ID="txttp_class" runat="server" />
        学生数 <asp:TextBox ID="txttp_studNumber" runat="server" />
        科目 <asp:DropDownList ID="txttp_stid" runat="server" />
        平均分 <asp:TextBox ID="txttp_avg" runat="server" />
        及格率 <asp:TextBox ID="txttp_pass" runat="server" />
        优秀率 <asp:TextBox ID="txttp_er" runat="server" />
        考试类型 <asp:DropDownList ID="txttp_etid" runat="server" />
        <asp:HiddenField ID="hfEditID" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" />
    </div>
    </form>
</body>
</html>
