<%@ Page Language="C#" AutoEventWireup="true" Inherits="DH_leftframe" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>菜单</title>
    <script type="text/javascript">
        // The menu: additem(text, group, url) adds a link that opens in the main frame.
        var outlookbar = {
            additem: function (text, group, url) {
                var link = document.createElement('a');
                link.href = url;
                link.target = 'main';
                link.innerHTML = text;
                group.appendChild(link);
                group.appendChild(document.createElement('br'));
            }
        };
    </script>
</head>
<body>
    <div>管理员：<%= adminName %></div>
    <div id="menu">
        <b>基础设置</b><br />
        <a href="../_edu/set/J1_SchoolClassify.aspx" target="main">学校分类</a><br />
        <a href="../_edu/set/J1_School.aspx" target="main">学校</a><br />
        <a href="../_edu/set/J1_ShoolYear.aspx" target="main">学年</a><br />
        <a href="../_edu/set/J1_Term.aspx" target="main">学期</a><br />
        <a href="../_edu/set/J1_Grade.aspx" target="main">年级</a><br />
        <a href="../_edu/set/J1_Subject.aspx" target="main">科目</a><br />
        <a href="../_edu/set/J1_ExamType.aspx" target="main">考试类型</a><br />
        <a href="../_edu/set/J1_Degree.aspx" target="main">学历</a><br />
        <a href="../_edu/set/J1_Major.aspx" target="main">专业</a><br />
        <a href="../_edu/set/J1_Title.aspx" target="main">职称</a><br />
        <b>教师</b><br />
        <a href="../_edu/teacher/J1_QueryTeacherInfo.aspx" target="main">教师查询</a><br />
        <a href="../_edu/teacher/J1_TeacherInfoExcalImport.aspx" target="main">教师导入</a><br />
        <a href="../_edu/teacher/J1_TeacherInfoRecycleBin.aspx" target="main">教师回收站</a><br />
        <b>业绩</b><br />
        <a href="../_edu/teacher/J1_AddPerformance.aspx" target="main">业绩录入</a><br />
        <a href="../_edu/teacher/_ListAdd.aspx" target="main">业绩批量录入</a><br />
        <a href="../_edu/teacher/J1_QueryPerformance.aspx" target="main">业绩查询</a><br />
        <a href="../_edu/teacher/J1_TeacherPerformanceRecycleBin.aspx" target="main">业绩回收站</a><br />
        <b>统计</b><br />
        <a href="../_edu/statistics/J1_Statistics_1.aspx" target="main">教师及格率及优秀率</a><br />
        <a href="../_edu/statistics/J1_Statistics_2.aspx" target="main">学校各年份比对</a><br />
        <a href="../_edu/statistics/J1_Statistics_4.aspx" target="main">年级及格率及优秀率</a><br />
        <a href="../_edu/statistics/J1_Statistics_5.aspx" target="main">统计五</a><br />
        <a href="../_edu/statistics/J1_Statistics_6.aspx" target="main">统计六</a><br />
        <a href="../_edu/statistics/J1_Statistics_7.aspx" target="main">统计七</a><br />
        <b>系统</b><br />
        <a href="../_Admin/J1_User.aspx" target="main">学校用户管理</a><br />
        <a href="../_Admin/N2_Resource_Management.aspx" target="main">资源管理</a><br />
        <a href="../_edu/admin/J1_UpdatePassword.aspx" target="main">修改密码</a><br />
    </div>
    <script type="text/javascript">
        var t = document.getElementById('menu');
        <%= showSystemAdminOperItem() %>
    </script>
</body>
</html>
