using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.UI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

/// <summary>
/// Base of the site's pages: the encrypted query strings, client alerts, the audit switch and the Excel writer.
/// </summary>
public class BasePage : Page
{
    /// <summary>
    /// Encrypts a query-string value with AES under a key made from the site's secret and the per-call random
    /// key, which travels in front of the cipher text so that Decrypt_Query_String_Others can read it back.
    /// With urlEncode the result is URL-encoded as well.
    /// </summary>
    public static string Encrypt_Query_String_Others(string value, string key, bool urlEncode)
    {
        using (Aes aes = CreateAes(key))
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            byte[] plain = Encoding.UTF8.GetBytes(value ?? string.Empty);
            byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            string token = key + "." + ToBase64Url(aes.IV) + "." + ToBase64Url(cipher);
            return urlEncode ? HttpUtility.UrlEncode(token) : token;
        }
    }

    /// <summary>Encrypts a value for an address of this site, such as the path that Download.aspx sends.</summary>
    public static string Encrypt_Query_String_Local(string value, string key)
    {
        return Encrypt_Query_String_Others(value, key, false);
    }

    /// <summary>Reads back what Encrypt_Query_String_Others wrote; null when the value is missing or not such a token.</summary>
    public string Decrypt_Query_String_Others(string value, bool urlEncoded)
    {
        if (value == null)
            return null;
        string[] parts = (urlEncoded ? HttpUtility.UrlDecode(value) : value).Split('.');
        if (parts.Length != 3)
            return null;
        try
        {
            using (Aes aes = CreateAes(parts[0]))
            {
                aes.IV = FromBase64Url(parts[1]);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] cipher = FromBase64Url(parts[2]);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
        }
        catch (FormatException)
        {
            return null;
        }
        catch (CryptographicException)
        {
            return null;
        }
    }

    private static Aes CreateAes(string key)
    {
        Aes aes = Aes.Create();
        using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(ConfigurationManager.AppSettings["QueryStringSecret"], Encoding.UTF8.GetBytes(key), 1000))
        {
            aes.Key = derived.GetBytes(32);
        }
        return aes;
    }

    private static string ToBase64Url(byte[] bytes)
    {
        return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    private static byte[] FromBase64Url(string text)
    {
        string base64 = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(base64 + new string('=', (4 - base64.Length % 4) % 4));
    }

    /// <summary>Shows the message in a browser alert when the current page has rendered, after a partial postback too.</summary>
    public static void ShowAlertMessage(string message)
    {
        Page page = HttpContext.Current.Handler as Page;
        if (page != null)
            ScriptManager.RegisterStartupScript(page, typeof(BasePage), message, "alert('" + HttpUtility.JavaScriptStringEncode(message) + "');", true);
    }

    /// <summary>Whether the µ-delimited entity code is among the audited entities (setting "AuditedEntities").</summary>
    public bool FindString(string value)
    {
        return (ConfigurationManager.AppSettings["AuditedEntities"] ?? string.Empty).Contains(value);
    }

    /// <summary>
    /// Writes the rows of the DataSet's tables into the existing .xls workbook at filePath, on sheet sheetNumber
    /// (from 1). The init string holds one "name,row,column;" entry per table, in table order: the table's first
    /// row goes to that row and column, both 0-based indexes ("name,2,0;" starts on the sheet's third row). With
    /// includeColumnNames the column names are written on the row above; with protectSheet the sheet is protected
    /// with sheetPassword; a cellStyle given is set on every written cell.
    /// </summary>
    public void WriteExcel(DataSet data, string filePath, string initString, bool includeColumnNames, string sheetPassword, bool protectSheet, int sheetNumber, object cellStyle)
    {
        HSSFWorkbook workbook;
        using (FileStream input = new FileStream(filePath, FileMode.Open, FileAccess.Read))
        {
            workbook = new HSSFWorkbook(input);
        }
        ISheet sheet = workbook.GetSheetAt(sheetNumber - 1);
        string[] entries = initString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
        for (int tableIndex = 0; tableIndex < entries.Length && tableIndex < data.Tables.Count; tableIndex++)
        {
            string[] place = entries[tableIndex].Split(',');
            int firstRow = Convert.ToInt32(place[1]), firstColumn = Convert.ToInt32(place[2]);
            DataTable table = data.Tables[tableIndex];
            if (includeColumnNames)
            {
                IRow header = sheet.GetRow(firstRow - 1) ?? sheet.CreateRow(firstRow - 1);
                for (int c = 0; c < table.Columns.Count; c++)
                    (header.GetCell(firstColumn + c) ?? header.CreateCell(firstColumn + c)).SetCellValue(table.Columns[c].ColumnName);
            }
            for (int r = 0; r < table.Rows.Count; r++)
            {
                IRow row = sheet.GetRow(firstRow + r) ?? sheet.CreateRow(firstRow + r);
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    ICell cell = row.GetCell(firstColumn + c) ?? row.CreateCell(firstColumn + c);
                    object value = table.Rows[r][c];
                    if (value == DBNull.Value)
                        cell.SetCellValue(string.Empty);
                    else if (value is string || value is DateTime || value is bool || value is char)
                        cell.SetCellValue(Convert.ToString(value));
                    else
                        cell.SetCellValue(Convert.ToDouble(value));
                    if (cellStyle is ICellStyle)
                        cell.CellStyle = (ICellStyle)cellStyle;
                }
            }
        }
        if (protectSheet)
            sheet.ProtectSheet(sheetPassword);
        using (FileStream output = new FileStream(filePath, FileMode.Create, FileAccess.Write))
        {
            workbook.Write(output);
        }
    }
}
