<%@ Page Language="C#" AutoEventWireup="true" Inherits="_school_J1_AddTeacherPerformance" %>
<!DOCTYPE html>
<html>
<head>
    <meta charset="utf-8" />
    <title><%= labTitle %></title>
</head>
<body>
    <h3><%= labTitle %></h3>
    <div>学校：<span id="school"></span> 学校分类：<span id="classify"></span></div>
    <form id="rows" method="post" action="" onsubmit="return save();">
        <table id="grid" border="1">
            <tr><th>教师</th><th>学年</th><th>学期</th><th>年级</th><th>班级</th><th>学生数</th><th>科目</th><th>平均分</th><th>及格率</th><th>优秀率</th><th>考试类型</th><th></th></tr>
        </table>
        <input type="button" value="添加一行" onclick="addRow()" />
        <input type="submit" value="保存" />
        <div id="result"></div>
    </form>
    <script type="text/javascript">
        // Rows of fields named teacher_N, schoolyear_N, ... are built from the option lists in param
        // and posted with rowindex, the numbers of the rows.
        var param = <%= param %>;
        var next = 0;
        function choose(name, options) { return '<select name="' + name + '">' + options + '</select>'; }
        function text(name) { return '<input type="text" size="6" name="' + name + '" />'; }
        function addRow() {
            var i = next++;
            var row = document.getElementById('grid').insertRow(-1);
            row.id = 'row_' + i;
            row.innerHTML = '' + ''
                + '<td>' + choose('teacher_' + i, param.teacher) + '</td><td>' + choose('schoolyear_' + i, param.schoolyear) + '</td>'
                + '<td>' + choose('term_' + i, param.term) + '</td><td>' + choose('grade_' + i, param.grade) + '</td>'
                + '<td>' + text('class_' + i) + '</td><td>' + text('snumber_' + i) + '</td><td>' + choose('subject_' + i, param.subject) + '</td>'
                + '<td>' + text('avg_' + i) + '</td><td>' + text('pass_' + i) + '</td><td>' + text('er_' + i) + '</td>'
                + '<td>' + choose('examtype_' + i, param.examtype) + '</td>'
                + '<td><input type="button" value="删除" onclick="this.parentNode.parentNode.remove()" /></td>';
        }
        function save() {
            var indexes = [];
            var rows = document.getElementById('grid').rows;
            for (var r = 1; r < rows.length; r++) indexes.push(rows[r].id.substring(4));
            var data = new URLSearchParams(new FormData(document.getElementById('rows')));
            data.append('rowindex', indexes.join(','));
            var request = new XMLHttpRequest();
            request.open('POST', location.href);
            request.onload = function () {
                var answer = JSON.parse(request.responseText);
                if (answer.state == 1) {
                    answer.value.split(',').forEach(function (i) { var row = document.getElementById('row_' + i); if (row) row.remove(); });
                    document.getElementById('result').innerHTML = '已保存 ' + answer.value.split(',').length + ' 条';
                } else {
                    document.getElementById('result').innerHTML = '保存失败：' + answer.value;
                }
            };
            request.send(data);
            return false;
        }
        document.getElementById('school').innerHTML = param.sl_name;
        document.getElementById('classify').innerHTML = param.sc_name;
        addRow();
    </script>
</body>
</html>
