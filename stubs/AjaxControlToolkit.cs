// STAND-IN for the AjaxControlToolkit extenders that the page declares (the toolkit isn't served here).
// ModalPopupExtender shows or hides its popup panel: Show()/Hide() on the server decide how the panel renders,
// and in the browser a click on the target control shows it, a click on the cancel control hides it.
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
        public string OkControlID { get; set; }
        public string BackgroundCssClass { get; set; }
        public bool DropShadow { get; set; }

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
        public string TextLabelID { get; set; }
        public string CollapsedText { get; set; }
        public string ExpandedText { get; set; }
        public string ImageControlID { get; set; }
        public string ExpandedImage { get; set; }
        public string CollapsedImage { get; set; }
        public bool SuppressPostBack { get; set; }
    }

    public class AutoCompleteExtender : Control
    {
        public string TargetControlID { get; set; }
        public string ServiceMethod { get; set; }
        public string ServicePath { get; set; }
        public int MinimumPrefixLength { get; set; }
        public int CompletionInterval { get; set; }
        public int CompletionSetCount { get; set; }
        public bool EnableCaching { get; set; }
        public bool FirstRowSelected { get; set; }
        public string OnClientItemSelected { get; set; }
        public string CompletionListCssClass { get; set; }

        /// <summary>An item with a value as well as a text, as the toolkit makes it: the JSON of {First: text, Second: value}.</summary>
        public static string CreateAutoCompleteItem(string text, string value)
        {
            return new JavaScriptSerializer().Serialize(new Pair(text, value));
        }
    }

    public class PopupControlExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupControlID { get; set; }
        public string Position { get; set; }
        public int OffsetX { get; set; }
        public int OffsetY { get; set; }
    }

    public class MutuallyExclusiveCheckBoxExtender : Control
    {
        public string TargetControlID { get; set; }
        public string Key { get; set; }
    }
}
