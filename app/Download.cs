using System;
using System.IO;

/// <summary>
/// Download/Download.aspx: sends the file whose path the address's URL value holds (written by
/// BasePage.Encrypt_Query_String_Local) to the browser as an attachment under its own name.
/// </summary>
public class Download_Download : BasePage
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string filePath = Decrypt_Query_String_Others(Request.QueryString["URL"], false);
        // The page builds its paths with backslashes, which are no separators off Windows.
        string fileName = Path.GetFileName(filePath.Replace('\\', '/'));
        Response.Clear();
        Response.ContentType = "application/octet-stream";
        Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
        Response.TransmitFile(filePath);
        Response.End();
    }
}
