<%@ Page Language="C#" AutoEventWireup="true" Inherits="DHSchool_leftframe" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>菜单</title>
</head>
<body>
    <div>用户：<%= adminName %></div>
    <div id="menu">
        <a href="../_school/J1_SchoolTeacherList.aspx" target="main">本校教师</a><br />
        <a href="../_school/J1_TeacherInfoImport.aspx" target="main">教师导入</a><br />
        <a href="../_school/J1_AddTeacherPerformance.aspx" target="main">业绩录入</a><br />
        <a href="../_school/J1_QuerySchoolPerformance.aspx" target="main">业绩查询</a><br />
        <a href="../_school/J1_TeacherDir.aspx" target="main">教师目录</a><br />
        <a href="../_school/J1_TeacherExist.aspx" target="_top">退出</a><br />
    </div>
</body>
</html>
