<%@ Page Language="C#" AutoEventWireup="true" Inherits="edu_teacher_J1_EditPerformance" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= labTitle %></title>
</head>
<body>
    <h3><%= labTitle %></h3>
    <form id="record" method="post" action="" onsubmit="return save();">
        学校 <select name="school" onchange="loadTeachers(this.value)"></select>
        学校分类 <select name="schoolclassify"></select>
        教师 <select name="teacher"></select><br />
        学年 <select name="schoolyear"></select>
        学期 <select name="term"></select>
        年级 <select name="grade"></select>
        班级 <input type="text" name="class" />
        学生数 <input type="text" name="snumber" /><br />
        科目 <select name="subject"></select>
        平均分 <input type="text" name="avg" />
        及格率 <input type="text" name="pass" />
        优秀率 <input type="text" name="er" />
        考试类型 <select name="examtype"></select><br />
        <input type="submit" value="保存" />
        <div id="result"></div>
    </form>
    <script type="text/javascript">
        // param holds each list's options and, for the record (ReturnRecord), its chosen option.
        var param = <%= param %>;
        var form = document.getElementById('record');
        function field(name) { return form.elements[name]; }
        function choose(name, list, chosen) {
            var options = list instanceof Array ? list[0] : list;
            chosen = chosen || (list instanceof Array ? list[1] : null);
            field(name).innerHTML = options;
            if (chosen) {
                var holder = document.createElement('select');
                holder.innerHTML = chosen;
                if (holder.options.length) {
                    field(name).value = holder.options[0].value;
                    if (field(name).value != holder.options[0].value) field(name).innerHTML += chosen;
                    field(name).value = holder.options[0].value;
                }
            }
        }
        function loadTeachers(school) {
            var request = new XMLHttpRequest();
            request.open('GET', 'J1_QueryPerformance.aspx?cascadeSchool=' + encodeURIComponent(school));
            request.onload = function () { field('teacher').innerHTML = JSON.parse(request.responseText).value; };
            request.send();
        }
        ['school', 'schoolyear', 'term', 'grade', 'subject', 'examtype'].forEach(function (name) { choose(name, param[name]); });
        choose('schoolclassify', param.schoolclass, param.schoolclassify);
        choose('teacher', param.teacher || '', param.teacher);
        ['class', 'snumber', 'avg', 'pass', 'er'].forEach(function (name) { if (param[name] != null) field(name).value = param[name]; });
        function save() {
            var request = new XMLHttpRequest();
            request.open('POST', location.href);
            request.onload = function () {
                document.getElementById('result').innerHTML = JSON.parse(request.responseText).state == 1 ? '已保存' : '未修改';
            };
            request.send(new URLSearchParams(new FormData(form)));
            return false;
        }
    </script>
</body>
</html>
