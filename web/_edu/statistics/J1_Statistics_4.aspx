<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_statistics_J1_Statistics_4" %>
<%@ Register Assembly="Microsoft.ReportViewer.WebForms" Namespace="Microsoft.Reporting.WebForms" TagPrefix="rsweb" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>各年级及格率及优秀率统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>各年级及格率及优秀率统计</h3>
        学校 <asp:DropDownList ID="ddlSchool" runat="server" />
        <asp:Button ID="btnAdd" runat="server" Text="统计" OnClick="btnAdd_Click" />
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    </form>
</body>
</html>
