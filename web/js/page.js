// Page script shared by the pages: message(text, kind) shows a message (kind as each page passes
// it), ShowEdit() shows the page's edit form (the element with id "editForm"), ShowLook() its
// details panel (id "lookForm").
function message(text, kind) {
    var box = document.getElementById('pageMessage');
    if (!box) {
        box = document.createElement('div');
        box.id = 'pageMessage';
        document.body.insertBefore(box, document.body.firstChild);
    }
    box.className = 'message' + kind;
    box.innerHTML = text;
}
function ShowEdit() {
    var form = document.getElementById('editForm');
    if (form) form.style.display = 'block';
}
function ShowLook() {
    var form = document.getElementById('lookForm');
    if (form) form.style.display = 'block';
}
