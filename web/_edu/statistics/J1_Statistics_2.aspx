<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_statistics_J1_Statistics_2" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>各学校各年份及格率及优秀率比对统计</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>各学校各年份及格率及优秀率比对统计</h3>
        学校 <asp:DropDownList ID="ddlSchool" runat="server" DataSourceID="SchoolSource" DataValueField="sl_id" DataTextField="sl_name" AppendDataBoundItems="true">
            <asp:ListItem Value="" Text="全部" />
        </asp:DropDownList>
        <asp:Button ID="btnQuery" runat="server" Text="统计" />
        <asp:ObjectDataSource ID="SchoolSource" runat="server" TypeName="RecordDataService.School_Service" SelectMethod="Fill" />
        <asp:ObjectDataSource ID="StatisticsSource" runat="server" TypeName="RecordDataService.TeacherPerformance_Service" SelectMethod="getStatistics_2">
            <SelectParameters>
                <asp:ControlParameter Name="school" ControlID="ddlSchool" PropertyName="SelectedValue" Type="String" ConvertEmptyStringToNull="false" />
            </SelectParameters>
        </asp:ObjectDataSource>
        <asp:GridView ID="ViewData" runat="server" DataSourceID="StatisticsSource" AutoGenerateColumns="false">
            <Columns>
                <asp:BoundField DataField="sl_name" HeaderText="学校" />
                <asp:BoundField DataField="sy_name" HeaderText="学年" />
                <asp:BoundField DataField="tm_name" HeaderText="学期" />
                <asp:BoundField DataField="tp_pass" HeaderText="及格率" />
                <asp:BoundField DataField="tp_er" HeaderText="优秀率" />
            </Columns>
        </asp:GridView>
    </form>
</body>
</html>
