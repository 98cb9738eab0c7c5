<%@ Page Language="C#" AutoEventWireup="true" Inherits="_Admin_N2_Resource_Management" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>资源管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>资源管理</div>
    </form>
</body>
</html>
