<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_teacher_J1_TeacherInfoRecycleBin" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>教师回收站</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <div>
        <asp:Button ID="btnLook" runat="server" Text="查看" OnClick="btnLook_Click" />
        <asp:Button ID="btnBack" runat="server" Text="还原" OnClick="btnBack_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="彻底删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定彻底删除选中教师？');" />
        <asp:Button ID="lbrs" runat="server" Text="刷新" OnClick="btnRefresh_Click" />
    </div>
    <asp:GridView ID="ViewData" runat="server" AutoGenerateColumns="false">
        <Columns>
            <asp:TemplateField HeaderText="选择"><ItemTemplate><input type="checkbox" id="cbselect" runat="server" value='<%# Eval("tb_id") %>' /></ItemTemplate></asp:TemplateField>
            <asp:BoundField DataField="sl_name" HeaderText="学校" />
            <asp:BoundField DataField="tb_name" HeaderText="姓名" />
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
            <asp:BoundField DataField="tb_rdate" HeaderText="删除时间" />
        </Columns>
    </asp:GridView>
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    <div id="lookForm" style="display:none">
        所在学校：<asp:Label ID="Labtb_school" runat="server" /><br />
        姓名：<asp:Label ID="Labtb_name" runat="server" /><br />
        性别：<asp:Label ID="Labtb_sex" runat="server" /><br />
        出生年月：<asp:Label ID="Labtb_birth" runat="server" /><br />
        民族：<asp:Label ID="Labtb_nation" runat="server" /><br />
        身份证号码：<asp:Label ID="Labtb_idNumber" runat="server" /><br />
        入职学历：<asp:Label ID="Labtb_entryDegree" runat="server" /><br />
        入职毕业学校：<asp:Label ID="Labtb_eg_school" runat="server" /><br />
        最终学历：<asp:Label ID="Labtb_FinalDegree" runat="server" /><br />
        最终毕业学校：<asp:Label ID="Labtb_fg_school" runat="server" /><br />
        入职所学专业：<asp:Label ID="Labtb_e_major" runat="server" /><br />
        入职所学专业(2)：<asp:Label ID="Labtb_e_major2" runat="server" /><br />
        最终所学专业：<asp:Label ID="Labtb_f_major" runat="server" /><br />
        参加工作时间：<asp:Label ID="Labtb_workTime" runat="server" /><br />
        职称：<asp:Label ID="Labtb_title" runat="server" /><br />
        状态：<asp:Label ID="Labtb_state" runat="server" /><br />
        备注：<asp:Label ID="Labtb_note" runat="server" /><br />
    </div>
    </form>
</body>
</html>
