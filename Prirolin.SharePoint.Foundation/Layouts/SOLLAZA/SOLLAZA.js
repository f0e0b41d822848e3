// SOLLAZA.js: the client of the foundation's services on the current web (_vti_bin/SOLLAZA/JavaScriptSupport.svc).
var SOLLAZA = SOLLAZA || {};

// the current web's url: ScriptLoader loads this script from the web's _layouts folder
SOLLAZA.webUrl = (function () {
    var scripts = document.getElementsByTagName("script");
    var source = scripts[scripts.length - 1].src;
    return source.substring(0, source.indexOf("/_layouts/"));
})();

// asks for an e-mail body that links each of the selected items of the list, then opens a mail with it
SOLLAZA.mailLinks = function (listId, itemIds) {
    var request = new XMLHttpRequest();
    request.open("GET", SOLLAZA.webUrl + "/_vti_bin/SOLLAZA/JavaScriptSupport.svc/CreateLinkEmailBody?l=" +
        encodeURIComponent(listId) + "&ids=" + encodeURIComponent(itemIds.join(",")), true);
    request.onreadystatechange = function () {
        if (request.readyState === 4) {
            if (request.status === 200) {
                window.location.href = "mailto:?body=" + encodeURIComponent(JSON.parse(request.responseText).CreateLinkEmailBodyResult);
            } else {
                alert(request.responseText);
            }
        }
    };
    request.send();
};
