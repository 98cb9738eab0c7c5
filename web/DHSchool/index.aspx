<%@ Page Language="C#" AutoEventWireup="true" Inherits="DHSchool_index" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Frameset//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd">
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>学校教师业绩管理</title>
</head>
<frameset cols="200,*">
    <frame name="left" src="leftframe.aspx" />
    <frame name="main" src="../_school/J1_SchoolTeacherList.aspx" />
</frameset>
</html>
