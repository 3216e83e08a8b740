// The script that the pages share.
function SignOff() {
    window.top.location = '/signin.axd?ReturnUrl=' + encodeURIComponent(location.pathname + location.search);
}

function height() {
}

function PageLoad() {
}

// Lists under the box the items of the list that detail names which begin with the typed text;
// picking one puts its text in the box and its id in the box's _hidden twin.
function CallAjax(box, page, e, detail) {
    var list = document.getElementById(box.id + '_list');
    if (!list) {
        list = document.createElement('div');
        list.id = box.id + '_list';
        box.parentNode.insertBefore(list, box.nextSibling);
    }
    var x = new XMLHttpRequest();
    x.open('GET', page + '.aspx?detail=' + encodeURIComponent(detail) + '&text=' + encodeURIComponent(box.value));
    x.onload = function () {
        list.innerHTML = '';
        x.responseText.split('\n').forEach(function (line) {
            if (!line) return;
            var item = line.split('\t'), div = document.createElement('div');
            div.textContent = item[1];
            div.onclick = function () {
                box.value = item[1];
                document.getElementById(box.id + '_hidden').value = item[0];
                list.innerHTML = '';
            };
            list.appendChild(div);
        });
    };
    x.send();
}
