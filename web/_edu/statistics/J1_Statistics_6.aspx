<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_statistics_J1_Statistics_6" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>统计六</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>统计六</h3>
    </form>
</body>
</html>
