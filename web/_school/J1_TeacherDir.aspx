<%@ Page Language="C#" AutoEventWireup="true" Inherits="_school_J1_TeacherDir" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server">
    <meta charset="utf-8" />
    <title>教师目录</title>
</head>
<body>
    <form id="form1" runat="server">
        <div>学校编号：<span id="schoolid"><%= schoolid %></span></div>
        <a href="J1_SchoolTeacherList.aspx">本校教师</a>
    </form>
</body>
</html>
