// STAND-IN for the AjaxControlToolkit extenders that the page declares (the toolkit isn't served here).
// ModalPopupExtender shows or hides its popup panel: Show()/Hide() on the server decide how the panel renders,
// and in the browser a click on the target control shows it, a click on the cancel control hides it.
// AutoCompleteExtender asks its ServiceMethod for the items of what is typed in its target box and lists them there.
// The other extenders only hold their properties and render nothing.
using System.Web.Script.Serialization;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class ModalPopupExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string CancelControlID { get; set; }
        public string BackgroundCssClass { get; set; }

        private bool Shown
        {
            get { return ViewState["Shown"] != null && (bool)ViewState["Shown"]; }
            set { ViewState["Shown"] = value; }
        }

        public void Show()
        {
            Shown = true;
        }

        public void Hide()
        {
            Shown = false;
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            WebControl popup = NamingContainer.FindControl(PopupControlID) as WebControl;
            if (popup == null)
                return;
            popup.Style["display"] = Shown ? "block" : "none";
            string script = ClickScript(TargetControlID, popup, "block") + ClickScript(CancelControlID, popup, "none");
            if (script.Length > 0)
                ScriptManager.RegisterStartupScript(this, typeof(ModalPopupExtender), ClientID, script, true);
        }

        /// <summary>Script that makes a click on the control show or hide the popup without a postback.</summary>
        private string ClickScript(string controlID, Control popup, string display)
        {
            Control control = string.IsNullOrEmpty(controlID) ? null : NamingContainer.FindControl(controlID);
            if (control == null)
                return string.Empty;
            return "document.getElementById('" + control.ClientID + "').onclick = function () { document.getElementById('" + popup.ClientID + "').style.display = '" + display + "'; return false; };";
        }
    }

    public class CollapsiblePanelExtender : Control
    {
        public string TargetControlID { get; set; }
        public string ExpandControlID { get; set; }
        public string CollapseControlID { get; set; }
        public bool Collapsed { get; set; }
        public string ImageControlID { get; set; }
    }

    public class AutoCompleteExtender : Control
    {
        public string TargetControlID { get; set; }
        /// <summary>Kept in the view state, as the toolkit keeps it: Page_Load sets it on the first request only.</summary>
        public string ServiceMethod
        {
            get { return (string)ViewState["ServiceMethod"]; }
            set { ViewState["ServiceMethod"] = value; }
        }
        public string ServicePath { get; set; }
        public int MinimumPrefixLength { get; set; }
        public int CompletionSetCount { get; set; } = 10;
        public string OnClientItemSelected { get; set; }

        /// <summary>An item with a value as well as a text, as the toolkit makes it: the JSON of {First: text, Second: value}.</summary>
        public static string CreateAutoCompleteItem(string text, string value)
        {
            return new JavaScriptSerializer().Serialize(new Pair(text, value));
        }

        /// <summary>
        /// Script that, once MinimumPrefixLength characters are typed in the target box, posts {prefixText, count} as JSON
        /// to ServicePath (or the page) + "/" + ServiceMethod, lists the answers under the box, and on a click puts the
        /// item's text in the box and calls OnClientItemSelected(box, args) with args.get_text() and args.get_value().
        /// </summary>
        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            Control box = NamingContainer.FindControl(TargetControlID);
            if (box == null || string.IsNullOrEmpty(ServiceMethod))
                return;
            string url = (string.IsNullOrEmpty(ServicePath) ? Page.Request.FilePath : ResolveUrl(ServicePath)) + "/" + ServiceMethod;
            string script = "(function () { var box = document.getElementById('" + box.ClientID + "'), list = document.createElement('div');"
                + " list.style.cssText = 'position:absolute;background:#fff;border:1px solid #999;cursor:pointer';"
                + " box.parentNode.insertBefore(list, box.nextSibling); box.setAttribute('autocomplete', 'off');"
                + " box.onkeyup = function () { list.innerHTML = ''; if (box.value.length < " + MinimumPrefixLength + ") return;"
                + " var x = new XMLHttpRequest(); x.open('POST', '" + url + "'); x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');"
                + " x.onload = function () { var r = JSON.parse(x.responseText); list.innerHTML = ''; (r.d || r).forEach(function (s) {"
                + " var p = s.charAt(0) == '{' ? JSON.parse(s) : { First: s, Second: s }, item = list.appendChild(document.createElement('div'));"
                + " item.textContent = p.First; item.onclick = function () { box.value = p.First; list.innerHTML = '';"
                + " if (window['" + OnClientItemSelected + "']) window['" + OnClientItemSelected + "'](box, { get_text: function () { return p.First; }, get_value: function () { return p.Second; } }); }; }); };"
                + " x.send(JSON.stringify({ prefixText: box.value, count: " + CompletionSetCount + " })); }; })();";
            ScriptManager.RegisterStartupScript(this, typeof(AutoCompleteExtender), ClientID, script, true);
        }
    }

    public class PopupControlExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
    }

    public class MutuallyExclusiveCheckBoxExtender : Control
    {
        public string TargetControlID { get; set; }
        public string Key { get; set; }
    }
}
