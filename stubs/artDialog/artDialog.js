/*
 * Stand-in for the artDialog 4 script that the pages call (the registry serves only later
 * versions, with another API). It covers the two calls the pages make:
 *   art.dialog({ title, content, lock, ok, close })  and  art.dialog.alert(content, callback)
 * It shows the message with the browser's alert box, then runs ok and, unless ok returns false,
 * close (or the alert's callback), so the redirects in those scripts still happen.
 */
var art = (function () {
    function dialog(options) {
        options = options || {};
        window.alert((options.title ? options.title + '\n' : '') + (options.content || ''));
        if (typeof options.ok !== 'function' || options.ok() !== false) {
            if (typeof options.close === 'function') {
                options.close();
            }
        }
    }
    dialog.alert = function (content, callback) {
        dialog({ content: content, close: callback });
    };
    return { dialog: dialog };
})();
