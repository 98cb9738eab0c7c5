<%@ Page Language="C#" AutoEventWireup="true" Inherits="ASP._edu_teacher_J1_ShoolTeacher" %>
<%@ Register Assembly="AspNetPager" Namespace="Wuqi.Webdiyer" TagPrefix="webdiyer" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>学校教师</title>
    <script type="text/javascript" src="../../js/page.js"></script>
</head>
<body>
    <form id="form2" runat="server">
    <h3><asp:Label ID="labTitle" runat="server" /></h3>
    <asp:Label ID="labShoolName" runat="server" />
    <asp:HiddenField ID="hfSchool" runat="server" />
    <div>
        教师 <asp:DropDownList ID="ddlQueryTeacher" runat="server" />
        性别 <asp:DropDownList ID="ddlQuerySex" runat="server"><asp:ListItem Value="" Text="" /><asp:ListItem Value="1" Text="男" /><asp:ListItem Value="0" Text="女" /></asp:DropDownList>
        出生年月 <asp:TextBox ID="txtQuerybirth" runat="server" />
        身份证号码 <asp:TextBox ID="txtQueryidNumber" runat="server" />
        入职学历 <asp:DropDownList ID="ddlQueryStartDegree" runat="server" />
        入职毕业学校 <asp:TextBox ID="txtQueryStartDegreeSchool" runat="server" />
        最终学历 <asp:DropDownList ID="ddlQueryEndDegree" runat="server" />
        最终毕业学校 <asp:TextBox ID="txtQueryEndGSchool" runat="server" />
        入职所学专业 <asp:DropDownList ID="ddlQueryStartMajor1" runat="server" />
        入职所学专业(2) <asp:DropDownList ID="ddlQueryStartMajor2" runat="server" />
        最终所学专业 <asp:DropDownList ID="ddlQueryEndMajor" runat="server" />
        参加工作时间 <asp:DropDownList ID="ddlQueryWorkTimeExp" runat="server"><asp:ListItem Value="=" Text="=" /><asp:ListItem Value=">" Text=">" /><asp:ListItem Value=">=" Text=">=" /><asp:ListItem Value="<" Text="<" /><asp:ListItem Value="<=" Text="<=" /><asp:ListItem Value="<>" Text="<>" /></asp:DropDownList>
        <asp:TextBox ID="txtQueryWorkTime" runat="server" />
        录入时间 <asp:TextBox ID="txtQueryIDate" runat="server" />
        状态 <asp:RadioButtonList ID="rblQueryState" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0" Text="在职" /><asp:ListItem Value="1" Text="离职" /><asp:ListItem Value="2" Text="退休" /></asp:RadioButtonList>
        职称 <asp:DropDownList ID="ddlQueryTitle" runat="server" />
        <asp:Button ID="btnQuery" runat="server" Text="查询" OnClick="btnQuery_Click" />
        <asp:Button ID="btnClear" runat="server" Text="清除" OnClick="btnClear_Click" />
        <asp:Button ID="btnExcal" runat="server" Text="导出EXCEL" OnClick="btnExcal_Click" />
    </div>
    <div>
        <input type="button" value="添加" onclick="ShowEdit()" />
        <asp:Button ID="lbUpdate" runat="server" Text="编辑" OnClick="lbUpdate_Click" />
        <asp:Button ID="btnLook" runat="server" Text="查看" OnClick="btnLook_Click" />
        <asp:Button ID="btnDelete" runat="server" Text="删除" OnClick="lbDelete_Click" OnClientClick="return confirm('确定删除选中教师？');" />
        <asp:Button ID="lbrs" runat="server" Text="刷新" OnClick="btnRefresh_Click" />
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
    <webdiyer:AspNetPager ID="PagerButtom" runat="server" OnPageChanged="Pager_PageChanged" />
    <div id="editForm" style="display:none">
        所在学校 <asp:DropDownList ID="txtSchool" runat="server" /> <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="txtSchool" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        姓名 <asp:TextBox ID="txttb_name" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_name" runat="server" ControlToValidate="txttb_name" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        性别 <asp:RadioButtonList ID="rblSex" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="1" Text="男" Selected="True" /><asp:ListItem Value="0" Text="女" /></asp:RadioButtonList><br />
        出生年月 <asp:TextBox ID="txttb_birth" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_birth" runat="server" ControlToValidate="txttb_birth" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        民族 <asp:DropDownList ID="txttb_nation" runat="server"><asp:ListItem>汉族</asp:ListItem><asp:ListItem>回族</asp:ListItem><asp:ListItem>满族</asp:ListItem><asp:ListItem>蒙古族</asp:ListItem><asp:ListItem>壮族</asp:ListItem><asp:ListItem>藏族</asp:ListItem><asp:ListItem>维吾尔族</asp:ListItem><asp:ListItem>朝鲜族</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:DropDownList> <asp:RequiredFieldValidator ID="rfvtb_nation" runat="server" ControlToValidate="txttb_nation" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        身份证号码 <asp:TextBox ID="txttb_idNumber" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_idNumber" runat="server" ControlToValidate="txttb_idNumber" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        入职学历 <asp:DropDownList ID="txttb_entryDegree" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_entryDegree" runat="server" ControlToValidate="txttb_entryDegree" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        入职毕业学校 <asp:TextBox ID="txttb_eg_school" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_eg_school" runat="server" ControlToValidate="txttb_eg_school" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        最终学历 <asp:DropDownList ID="txttb_FinalDegree" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_FinalDegree" runat="server" ControlToValidate="txttb_FinalDegree" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        最终毕业学校 <asp:TextBox ID="txttb_fg_school" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_fg_school" runat="server" ControlToValidate="txttb_fg_school" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        入职所学专业 <asp:DropDownList ID="txttb_e_major" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_e_major" runat="server" ControlToValidate="txttb_e_major" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        入职所学专业(2) <asp:DropDownList ID="txttb_e_major2" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_e_major2" runat="server" ControlToValidate="txttb_e_major2" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        最终所学专业 <asp:DropDownList ID="txttb_f_major" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_f_major" runat="server" ControlToValidate="txttb_f_major" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        参加工作时间 <asp:TextBox ID="txttb_workTime" runat="server" /> <asp:RegularExpressionValidator ID="revtb_workTime" runat="server" ControlToValidate="txttb_workTime" ValidationExpression="\d+" ErrorMessage="请输入数字" ValidationGroup="edit" /> <asp:RequiredFieldValidator ID="rfvtb_workTime" runat="server" ControlToValidate="txttb_workTime" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        职称 <asp:DropDownList ID="txttb_title" runat="server" /> <asp:RequiredFieldValidator ID="rfvtb_title" runat="server" ControlToValidate="txttb_title" ErrorMessage="必须填写" ValidationGroup="edit" /><br />
        状态 <asp:RadioButtonList ID="rblState" runat="server" RepeatLayout="Flow" RepeatDirection="Horizontal"><asp:ListItem Value="0" Text="在职" Selected="True" /><asp:ListItem Value="1" Text="离职" /><asp:ListItem Value="2" Text="退休" /></asp:RadioButtonList><br />
        备注 <asp:TextBox ID="txttb_Note" runat="server" TextMode="MultiLine" /><br />
        <asp:HiddenField ID="hfEditID" runat="server" />
        <asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" ValidationGroup="edit" />
    </div>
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
