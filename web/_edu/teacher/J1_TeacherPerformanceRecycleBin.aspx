<%@ Page Language="C#" AutoEventWireup="true" Inherits="edu_teacher_J1_TeacherPerformanceRecycleBin" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>业绩回收站</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <div>
        <asp:Button ID="btnAdd" runat="server" Text="还原" OnClick="btnAdd_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="彻底删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定彻底删除选中业绩？');" />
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
            <asp:BoundField DataField="tp_rdate" HeaderText="删除时间" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    </form>
</body>
</html>
