// STAND-IN for the AjaxControlToolkit extenders that the page declares (the toolkit isn't served here).
// ModalPopupExtender shows or hides its popup panel: Show()/Hide() on the server decide how the panel renders,
// and a click on the target control shows it in the browser, a click on the cancel control hides it.
// The other extenders only hold their properties and render nothing.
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
            if (popup != null)
                popup.Style["display"] = Shown ? "block" : "none";
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Control popup = NamingContainer.FindControl(PopupControlID);
            if (popup == null)
                return;
            string script = string.Empty;
            Control target = string.IsNullOrEmpty(TargetControlID) ? null : NamingContainer.FindControl(TargetControlID);
            if (target != null)
                script += "document.getElementById('" + target.ClientID + "').onclick = function () { document.getElementById('" + popup.ClientID + "').style.display = 'block'; return false; };";
            Control cancel = string.IsNullOrEmpty(CancelControlID) ? null : NamingContainer.FindControl(CancelControlID);
            if (cancel != null)
                script += "document.getElementById('" + cancel.ClientID + "').onclick = function () { document.getElementById('" + popup.ClientID + "').style.display = 'none'; return false; };";
            if (script.Length > 0)
                writer.Write("<script type=\"text/javascript\">" + script + "</script>");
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
