using System;

/// <summary>
/// Code of the site's master page (SaralTDS.master): the panel header text that a page sets.
/// </summary>
public class SaralTDS : System.Web.UI.MasterPage
{
    protected System.Web.UI.WebControls.Label lblPanelHeader;

    public string PanelHeader
    {
        get { return lblPanelHeader.Text; }
        set { lblPanelHeader.Text = value; }
    }
}

namespace ASP
{
    /// <summary>The application class that ASP.NET generates from a Global.asax; this site has none.</summary>
    public class global_asax : System.Web.HttpApplication { }
}
