<%@ Page Language="C#" AutoEventWireup="true" Inherits="_edu_teacher_J1_TeacherInfoExcalImport" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>教师基本信息导入</title>
</head>
<body>
    <form id="form1" method="post" enctype="multipart/form-data" action="J1_TeacherInfoExcalImport.aspx">
        <p>导入文件（.xls，工作表“基本信息导入模板”，首行为列名：所在学校（必填）、教师姓名（必填）、性别（必填）、出生年月（必填）、民族（必填）、身份证号码（必填）、入职学历（必填）、入职毕业学校（必填）、最终学历（必填）、最终毕业学校（必填）、入职所学专业（必填）、入职所学专业(2)、最终所学专业（必填）、参加工作时间（必填）、职称（必填）、状态（必填））</p>
        <input type="file" name="excalFile" />
        <input type="submit" value="导入" />
    </form>
</body>
</html>
