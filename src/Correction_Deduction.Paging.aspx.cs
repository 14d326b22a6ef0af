using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using Jalsano.Framework;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Reflection;
using System.Collections.Generic;


public partial class Correction_Deduction : BasePage
{
    /// <summary>
    /// To get the column name based on index value in grid.
    /// </summary>
    /// <param name="intColIndex">Index of column in grid.</param>
    /// <returns>Returns the name of the column.</returns>
    private string fnGrdBulkDedGetColName(int intColIndex)
    {
        // The form type decides whether columns 21 to 29 carry data fields (Form27 only).
        int intFormType = Convert.ToInt16(_formType);
        string strColName = string.Empty;

        // Index 0 and any index above 29 fall to the default and give an empty name. Callers must
        // treat an empty string as "no data field for this column".
        switch (intColIndex)
        {
            case 1:
                strColName = "Select";
                break;
            case 2:
                strColName = "DEDUCTIONSLNO";
                break;
            case 3:
                strColName = "NAME";
                break;
            case 4:
                strColName = "PAN";
                break;
            case 5:
                strColName = "SECTIONNAME";
                break;
            case 6:
                strColName = "PAYMENTMADE";
                break;
            case 7:
                strColName = "PAYMENTDATE";
                break;
            case 8:
                strColName = "TAXRATE";
                break;
            case 9:
                strColName = "TOTALDEDUCTED";
                break;
            case 10:
                strColName = "DEDUCTEDDATE";
                break;
            case 11:
                strColName = "INCOMETAXRATE";
                break;
            case 12:
                strColName = "INCOMETAX";
                break;
            case 13:
                strColName = "SURCHARGERATE";
                break;
            case 14:
                strColName = "SURCHARGE";
                break;
            case 15:
                strColName = "EDUCATIONCESSRATE";
                break;
            case 16:
                strColName = "EDUCATIONCESS";
                break;
            case 17:
                strColName = "NONDEDREASON";
                break;
            case 18:
                strColName = "ISBOOKENTRY";
                break;
            case 19:
                strColName = "CERTNO";
                break;
            case 20:
                strColName = "CHASLNO";
                break;
            case 21:
                // Columns 21 to 29 carry data fields only when the form type is Form27. For any other
                // form type the same indexes give an empty name, so the column positions up to 20
                // are shared by all form types.
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "TDSRATEASPER";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 22:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "ACKNO";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 23:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "REMITTANCE";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 24:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "COUNTRY";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 25:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "ISGROSSINGUP";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 26:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "EMAILDED";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 27:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "CONTACTNODED";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 28:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "ADDRESSDED";
                }
                else
                {
                    strColName = "";
                }
                break;
            case 29:
                if (intFormType == (int)FormType.Form27)
                {
                    strColName = "IDENTNUMDED";
                }
                else
                {
                    strColName = "";
                }
                break;
            default:
                strColName = "";
                break;
        }
        return strColName;
    }

    /// <summary>
    /// Get the deductor type ID from form type and quarter name
    /// </summary>
    public int GetDeductorTypeID()
    {
        // The deductor type is looked up for the branch selected in the session, together with the
        // page's form type and quarter.
        int branchId = SessionHelper.Current.SelectedBranchID;
        int formType = Convert.ToInt16(_formType);
        int quarter = Convert.ToInt16(_quarter);        
        List<eReturnBatchHeader> details = new CorrectionFacade().GetCorrDeductorDetails(branchId, formType, quarter);
        // Only the first batch header is read. An empty list from the facade makes this indexer
        // throw, so at least one header must exist for the branch, form type and quarter.
        return details[0].DeductorTypeID;
    }

    /// <summary>
    /// To generate a Error Record
    /// </summary>
    /// <param name="rowID">Row number</param>
    /// <param name="branchCode">Branch Code</param>
    /// <param name="description">Error Description </param>
    /// <returns>Return the an object of ErrorList containg error record</returns>
    private ErrorList CreateError(int rowID, string branchCode, string description)
    {
        // Every record built here is marked critical and always points at column "1", whatever the
        // description says.
        return new ErrorList
        {
            RowNo = rowID,
            BranchCode = branchCode,
            Description = description,
            ColumnNo = "1",
            HasCriticalError = true
        };
    }

    /// <summary>
    /// To Generate Error File 
    /// </summary>
    /// <param name="dataSet">DataSet containing Error Records</param>
    /// <param name="filePath">Path of the Error file</param>
    private void GenerateErrorFile_Excel(DataSet dataSet, string filePath)
    {
        // The files are written next to filePath, in its parent directory, and never to filePath
        // itself. For example, a path ending in "\Out\Errors.xls" writes Traces_Errors.xml and
        // Error_List.html into "\Out".
        string strXslPath = "";

        DirectoryInfo objDir = Directory.GetParent(filePath);
        string errorFolderPath = objDir.FullName;

        // This name becomes the root element of the XML that WriteXml produces, and the stylesheet
        // reads that XML.
        dataSet.DataSetName = "DocumentElement";

        //To make existing Traces_Errors.xml and Error_List.html file visible in wwwroot folder
        FileInfo fileInfo = new FileInfo(errorFolderPath + "\\" + "Traces_Errors.xml");
        // A read-only file left by an earlier run would make the write below fail, so the flag is
        // cleared first.
        if (fileInfo.Exists && fileInfo.IsReadOnly)
        {
            fileInfo.IsReadOnly = false;
        }
        // The same applies to the HTML output, which XmlWriter.Create overwrites further down.
        fileInfo = new FileInfo(errorFolderPath + "\\" + "Error_List.html");
        if (fileInfo.Exists && fileInfo.IsReadOnly)
        {
            fileInfo.IsReadOnly = false;
        }

        // The XML is written before the stylesheet check, so Traces_Errors.xml is refreshed even
        // when no HTML is produced.
        dataSet.WriteXml(errorFolderPath + "\\Traces_Errors.xml");
        strXslPath = Server.MapPath("~") + "\\Customization\\Traces_Errors_List.xsl";

        // The HTML is produced only when both the stylesheet under the site root and the freshly
        // written XML exist. Otherwise the method returns silently, and any older Error_List.html
        // is left as it was.
        if (File.Exists(strXslPath) && File.Exists(errorFolderPath + "\\Traces_Errors.xml"))
        {
            // XmlWriter.Create creates the file at once, so the existence check on the next line
            // sees the new, still empty file.
            using (XmlWriter writer = XmlWriter.Create(errorFolderPath + "\\Error_List.html"))
            {
                if (File.Exists(errorFolderPath + "//Error_List.html"))
                {
                    XslCompiledTransform myXslTrans = new XslCompiledTransform();
                    XsltSettings xsltSettings = new XsltSettings();
                    // Scripting is turned on so that script blocks in the stylesheet can run.
                    // Without it, loading a stylesheet that contains such blocks fails.
                    xsltSettings.EnableScript = true;
                    myXslTrans.Load(strXslPath, xsltSettings, null);
                    XPathDocument myXPathDoc = new XPathDocument(errorFolderPath + "\\Traces_Errors.xml");
                    myXslTrans.Transform(myXPathDoc, writer);
                }
            }
        }
    }

    /// <summary>
    /// Convert lista to {DataTable}
    /// </summary>
    /// <typeparam name="T">type of object</typeparam>
    /// <param name="items">List containing values</param>
    public static DataTable ToDataTable<T>(List<T> items)
    {
        // Builds one column per public instance property of T, named after the property, and one
        // row per item.
        DataTable dataTable = new DataTable(typeof(T).Name);

        //Get all the properties
        PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (PropertyInfo prop in Props)
        {
            //Defining type of data column gives proper data table 
            var type = (prop.PropertyType.IsGenericType && prop.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>) ? Nullable.GetUnderlyingType(prop.PropertyType) : prop.PropertyType);
            //Setting column names as Property names
            dataTable.Columns.Add(prop.Name, type);
        }
        foreach (T item in items)
        {
            // The values are filled in the same order as Props, so each value lands in the column
            // added for that property.
            var values = new object[Props.Length];
            for (int i = 0; i < Props.Length; i++)
            {
                values[i] = Props[i].GetValue(item, null);
            }

            dataTable.Rows.Add(values);
        }
        return dataTable;
    }


    /// <summary>
    /// This does the same work as ToDataTable, but unwraps nullable types through NullableConverter
    /// and accepts any IEnumerable&lt;T&gt;.
    /// </summary>
    private static DataTable ToNullDataTable<T>(IEnumerable<T> items)
    {
        var tb = new DataTable(typeof(T).Name);
        PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
        foreach (var prop in props)
        {
            Type t = prop.PropertyType;
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                t = new NullableConverter(t).UnderlyingType;
            }
            tb.Columns.Add(prop.Name, t);
        }
        foreach (var item in items)
        {
            var values = new object[props.Length];
            for (var i = 0; i < props.Length; i++)
            {
                values[i] = props[i].GetValue(item, null);
            }
            tb.Rows.Add(values);
        }
        return tb;
    }
    #region Pagination of Existing Deductions

    /// <summary>
    /// To update the pagination status in pagination control in Existing Deduction tab
    /// </summary>
    /// <param name="currentPageIndex">Page no. of the deduction records</param>
    /// <param name="totalRowCount">Total no. of deduction records</param>
    /// <param name="pageSize">No. of deductions to be shown per page</param>
    private void UpdateStatus(int currentPageIndex, int totalRowCount, int pageSize)
    {
        int start, end, totalPages;
        totalDedRowCount = totalRowCount;

        // Pages are 1-based. For example, with page 3, page size 10 and 25 rows, start is 21 and
        // end is limited to 25.
        start = (currentPageIndex - 1) * pageSize + 1;
        end = (start + pageSize - 1) > totalRowCount ? totalRowCount : (start + pageSize - 1);
        // This is a ceiling division. With 25 rows and page size 10 it gives (25 - 5) / 10 = 2,
        // plus 1 for the remainder, so 3 pages. With 0 rows it gives 0. A page size of 0 throws a
        // divide-by-zero error.
        totalPages = ((totalRowCount - (totalRowCount % pageSize)) / pageSize) + ((totalRowCount % pageSize) > 0 ? 1 : 0);

        if (totalRowCount > 0)
        {
            cmbViewExistingGoTo.Enabled = true;
            txtViewExistingGoToPage.Enabled = true;

            // update the record status
            lblViewExistingGridStatus.Text = string.Format("Showing {0}-{1} of {2} [Page {3} of {4}]", start, end, totalRowCount, currentPageIndex, totalPages);
        }
        else
        {
            // With no rows, every navigation control is disabled, and the method returns before
            // the pager fields at the end are filled in.
            lblViewExistingGridStatus.Text = "Showing 0-0 of 0 [Page 0 of 0]";
            btnViewExistingFirst.Enabled = false;
            btnViewExistingPrevious.Enabled = false;
            btnViewExistingNext.Enabled = false;
            btnViewExistingLast.Enabled = false;
            cmbViewExistingGoTo.Enabled = false;
            txtViewExistingGoToPage.Enabled = false;
            txtViewExistingGoToPage.Text = "0";
            return;
        }

        // enable or disable the control as appropriate
        if (currentPageIndex == 1)
        {
            btnViewExistingFirst.Enabled = false;
            btnViewExistingPrevious.Enabled = false;
            if (currentPageIndex == totalPages)
            {
                btnViewExistingNext.Enabled = false;
                btnViewExistingLast.Enabled = false;
            }
            else
            {
                btnViewExistingNext.Enabled = true;
                btnViewExistingLast.Enabled = true;
            }
        }
        else
        {
            btnViewExistingFirst.Enabled = true;
            btnViewExistingPrevious.Enabled = true;
            if (currentPageIndex == totalPages)
            {
                btnViewExistingNext.Enabled = false;
                btnViewExistingLast.Enabled = false;
            }
            else
            {
                btnViewExistingNext.Enabled = true;
                btnViewExistingLast.Enabled = true;
            }
        }

        // populate pager fields
        cmbViewExistingGoTo.Text = pageSize.ToString();
        txtViewExistingGoToPage.Text = currentPageIndex.ToString();
    }

    #region View Existing Deduction pagination functions

    #region Existing Deduction

    /// <summary>
    /// To reload the current page of Existing Deductions, when No of rows combo box Index is Changed
    /// </summary>
    protected void cmbViewExistingGoTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int currentPageIndex;
        // If the page box does not hold a number, nothing is reloaded, and the new page size is
        // not even stored.
        if (!int.TryParse(txtViewExistingGoToPage.Text, out currentPageIndex))
            return;

        // The page size is kept in the hidden field so that the other navigation handlers read the
        // same size on later postbacks.
        hdnViewExistingPageSize.Value = cmbViewExistingGoTo.Text;
        int pageSize = Convert.ToInt32(hdnViewExistingPageSize.Value);
        int row_count = totalDedRowCount;
        // This is the ceiling page count under the new size. For example, 25 rows at size 20 give
        // 2 pages, so a current page of 3 is pulled back to 2.
        int pageCount = ((row_count - (row_count % pageSize)) / (pageSize)) + ((row_count % pageSize) > 0 ? 1 : 0);
        // With 0 rows the page count is 0, so the index becomes 0 and page 0 is requested.
        if (currentPageIndex > pageCount)
            currentPageIndex = pageCount;

        hdnViewExistingPageIndex.Value = currentPageIndex.ToString();
        // The "show all" check box chooses which loader fills the grid. The paging arithmetic is
        // the same for both.
        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(currentPageIndex, pageSize);
        }
        else
        {
            LoadViewExistingRecords(currentPageIndex, pageSize);
        }
        txtViewExistingGoToPage.Text = currentPageIndex.ToString();

        //To update the DB with previously selected records
        UpdateSelectUnselect();

        UpdateStatus(currentPageIndex, row_count, pageSize);

        //Show the selection controls only when not showing all records
        ShowSelectionControls(!chkShowAllRecords.Checked);
    }

    /// <summary>
    /// To load the first page of the deductions in 'View Existing Deductions' tab, when clicked on 'First' button.
    /// </summary>
    protected void btnViewExistingFirst_Click(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int pageSize = Convert.ToInt32(hdnViewExistingPageSize.Value);
        int row_count = totalDedRowCount;
        // The hidden index is set before loading, so it always matches the page being shown.
        hdnViewExistingPageIndex.Value = "1";

        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(1, pageSize);
        }
        else
        {
            LoadViewExistingRecords(1, pageSize);
        }

        //To update the DB with previously selected records
        UpdateSelectUnselect();

        //To update the page status controls at the bottom.
        UpdateStatus(1, row_count, pageSize);

        //Show the selection controls only when not showing all records
        ShowSelectionControls(!chkShowAllRecords.Checked);
    }

    /// <summary>
    /// To load the previous page of the deductions in 'View Existing Deductions' tab, when clicked on 'Previous' button
    /// </summary>
    protected void btnViewExistingPrevious_Click(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int pageSize = Convert.ToInt32(hdnViewExistingPageSize.Value);
        int totalRecordsCount = totalDedRowCount;
        // determine the number of pages
        int count = ((totalRecordsCount - (totalRecordsCount % pageSize)) / pageSize) + ((totalRecordsCount % pageSize) > 0 ? 1 : 0);

        int previousPageIndex;

        // The current page is taken from the hidden field and not from the text box, so a typed
        // but unapplied page number is ignored here.
        previousPageIndex = Convert.ToInt32(hdnViewExistingPageIndex.Value) - 1;
        // On page 1 there is no previous page, so nothing is reloaded.
        if (previousPageIndex <= 0)
            return;

        hdnViewExistingPageIndex.Value = previousPageIndex.ToString();
        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(previousPageIndex, pageSize);
        }
        else
        {
            LoadViewExistingRecords(previousPageIndex, pageSize);
        }

        //To update the DB with previously selected records
        UpdateSelectUnselect();

        //To update the page status controls at the bottom.
        UpdateStatus(previousPageIndex, totalRecordsCount, pageSize);

        //Show the selection controls only when not showing all records
        ShowSelectionControls(!chkShowAllRecords.Checked);
    }

    /// <summary>
    /// To load the the page no entered page of deductions in 'View Existing Deductions' tab
    /// </summary>
    protected void txtViewExistingGoToPage_TextChanged(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int pageSize = Convert.ToInt32(hdnViewExistingPageSize.Value);
        int newPageIndex;
        // Text that is not a number, or a page below 1, is replaced with the page currently shown,
        // and nothing is reloaded.
        if (!int.TryParse(txtViewExistingGoToPage.Text, out newPageIndex))
        {
            txtViewExistingGoToPage.Text = hdnViewExistingPageIndex.Value;
            return;
        }
        if (newPageIndex < 1)
        {
            txtViewExistingGoToPage.Text = hdnViewExistingPageIndex.Value;
            return;
        }

        int row_count = totalDedRowCount;
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        // A page beyond the end is clamped to the last page rather than rejected.
        if (newPageIndex > pageCount)
        {
            newPageIndex = pageCount;
        }

        hdnViewExistingPageIndex.Value = newPageIndex.ToString();
        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(newPageIndex, pageSize);
        }
        else
        {
            LoadViewExistingRecords(newPageIndex, pageSize);
        }

        //To update the DB with records previously selected
        UpdateSelectUnselect();

        //To update the page status controls at the bottom.
        UpdateStatus(newPageIndex, row_count, pageSize);

        //Show the selection controls only when not showing all records
        ShowSelectionControls(!chkShowAllRecords.Checked);
    }

    /// <summary>
    /// To load the next page of the deductions in 'View Existing Deductions' tab, when clicked on 'Next' button.
    /// </summary>
    protected void btnViewExistingNext_Click(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int pageSize = Convert.ToInt32(hdnViewExistingPageSize.Value);
        int totalRecordsCount = totalDedRowCount;
        int pageCount = ((totalRecordsCount - (totalRecordsCount % pageSize)) / pageSize) +
                                          ((totalRecordsCount % pageSize) > 0 ? 1 : 0);
        int currentPageIndex = Convert.ToInt32(hdnViewExistingPageIndex.Value) + 1;

        //if next page is greater tham paeg count, return
        if (pageCount < currentPageIndex)
            return;
        hdnViewExistingPageIndex.Value = currentPageIndex.ToString();
        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(currentPageIndex, pageSize);
        }
        else
        {
            LoadViewExistingRecords(currentPageIndex, pageSize);
        }

        //To update the DB with records previously selected
        UpdateSelectUnselect();

        //To update the page status controls at the bottom.
        UpdateStatus(currentPageIndex, totalRecordsCount, pageSize);
        //Show the selection controls only when not showing all records
        ShowSelectionControls(!chkShowAllRecords.Checked);
    }

    /// <summary>
    /// To load the last page of the deductions ing 'View Existing Deductions' tab, when cleinked on 'Last' button
    /// </summary>
    protected void btnViewExistingLast_Click(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int pageSize = Convert.ToInt32(hdnViewExistingPageSize.Value);
        int row_count = totalDedRowCount;
        // determine the number of pages
        int count = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);

        hdnViewExistingPageIndex.Value = count.ToString();
        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(count, pageSize);
        }
        else
        {
            LoadViewExistingRecords(count, pageSize);
        }

        //To update the DB with records previously selected
        UpdateSelectUnselect();

        //To update the page status controls at the bottom. 
        UpdateStatus(count, row_count, pageSize);

        //Show the selection controls only when not showing all records
        ShowSelectionControls(!chkShowAllRecords.Checked);
    }

    #endregion
    #endregion

    #endregion

    #region Updated Deductions

    /// <summary>
    /// To update the pagination status in pagination control.
    /// </summary>
    /// <param name="currentPageIndex">Page no. of the deduction records</param>
    /// <param name="totalRowCount">Total no. of deduction records</param>
    /// <param name="pageSize">No. of deductions to be shown per page</param>
    private void UpdateStatusOfUpdatedDeds(int currentPageIndex, int totalRowCount, int pageSize)
    {
        int start, end, totalPages;

        // This follows the same 1-based arithmetic as UpdateStatus. Page 2, size 10 and 15 rows
        // show records 11 to 15.
        start = (currentPageIndex - 1) * pageSize + 1;
        end = (start + pageSize - 1) > totalRowCount ? totalRowCount : (start + pageSize - 1);
        // This is a ceiling division, so 15 rows at size 10 give 2 pages.
        totalPages = ((totalRowCount - (totalRowCount % pageSize)) / pageSize) + ((totalRowCount % pageSize) > 0 ? 1 : 0);

        if (totalRowCount > 0)
        {
            ddlUpdatedDedsGoTo.Enabled = true;
            txtUpdatedDedsGoToPage.Enabled = true;
            // update the record status
            lblUpdatedDedsGridStatus.Text = string.Format("Showing {0}-{1} of {2} [Page {3} of {4}]", start, end, totalRowCount, currentPageIndex, totalPages);
        }
        else
        {
            // With no rows, every control is disabled and the method returns before the pager
            // fields are filled in.
            lblUpdatedDedsGridStatus.Text = "Showing 0-0 of 0 [Page 0 of 0]";
            btnUpdatedDedsFirst.Enabled = false;
            btnUpdatedDedsPrevious.Enabled = false;
            btnUpdatedDedsNext.Enabled = false;
            btnUpdatedDedsLast.Enabled = false;
            ddlUpdatedDedsGoTo.Enabled = false;
            txtUpdatedDedsGoToPage.Enabled = false;
            txtUpdatedDedsGoToPage.Text = "0";
            return;
        }

        // enable or disable the control as appropriate
        if (currentPageIndex == 1)
        {
            btnUpdatedDedsFirst.Enabled = false;
            btnUpdatedDedsPrevious.Enabled = false;
            if (currentPageIndex == totalPages)
            {
                btnUpdatedDedsNext.Enabled = false;
                btnUpdatedDedsLast.Enabled = false;
            }
            else
            {
                btnUpdatedDedsNext.Enabled = true;
                btnUpdatedDedsLast.Enabled = true;
            }
        }
        else
        {
            btnUpdatedDedsFirst.Enabled = true;
            btnUpdatedDedsPrevious.Enabled = true;
            if (currentPageIndex == totalPages)
            {
                btnUpdatedDedsNext.Enabled = false;
                btnUpdatedDedsLast.Enabled = false;
            }
            else
            {
                btnUpdatedDedsNext.Enabled = true;
                btnUpdatedDedsLast.Enabled = true;
            }
        }

        // populate pager fields
        ddlUpdatedDedsGoTo.Text = pageSize.ToString();
        txtUpdatedDedsGoToPage.Text = currentPageIndex.ToString();
    }

    #region Updated Deduction pagination functions

    #region Updated Deduction

    /// <summary>
    /// To reload the current page of the Updated Deductions, when 'No. of rows' drop down list is changed
    /// </summary>
    protected void ddlUpdatedDedsGoTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        int currentPageIndex;
        if (!int.TryParse(txtUpdatedDedsGoToPage.Text, out currentPageIndex))
            return;

        hdnUpdatedDedsPageSize.Value = ddlUpdatedDedsGoTo.Text;
        int pageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
        // The count for this tab comes from GetDeductionsCount and not from totalDedRowCount.
        int row_count = GetDeductionsCount();
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        if (currentPageIndex > pageCount)
            currentPageIndex = pageCount;
        hdnUpdatedDedsPageIndex.Value = currentPageIndex.ToString();
        // The hidden item lists are passed on every reload, so each page reflects the same pending
        // updates, deletions, exclusions and unlinked items.
        LoadUpdatedDeductions(currentPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

        txtUpdatedDedsGoToPage.Text = currentPageIndex.ToString();

        UpdateStatusOfUpdatedDeds(currentPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To Load the first page, when clicked on 'First button'.
    /// </summary>
    protected void btnUpdatedDedsFirst_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
        int row_count = GetDeductionsCount();
        hdnUpdatedDedsPageIndex.Value = "1";
        LoadUpdatedDeductions(1, pageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

        UpdateStatusOfUpdatedDeds(1, row_count, pageSize);
    }

    /// <summary>
    /// To Load the previous page, when clicked on 'previous button'.
    /// </summary>
    protected void btnUpdatedDedsPrevious_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
        int row_count = GetDeductionsCount();
        // determine the number of pages
        int count = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        int newPageIndex;

        // The previous page comes from the hidden index. Page 1 returns without reloading.
        newPageIndex = Convert.ToInt32(hdnUpdatedDedsPageIndex.Value) - 1;
        if (newPageIndex <= 0)
            return;
        hdnUpdatedDedsPageIndex.Value = newPageIndex.ToString();
        LoadUpdatedDeductions(newPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

        UpdateStatusOfUpdatedDeds(newPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To Load the new index page, when entered no is changed.
    /// </summary>
    protected void txtUpdatedDedsGoToPage_TextChanged(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
        int newPageIndex;
        if (!int.TryParse(txtUpdatedDedsGoToPage.Text, out newPageIndex))
        {
            txtUpdatedDedsGoToPage.Text = hdnUpdatedDedsPageIndex.Value;
            return;
        }
        if (newPageIndex < 1)
        {
            txtUpdatedDedsGoToPage.Text = hdnUpdatedDedsPageIndex.Value;
            return;
        }

        int row_count = GetDeductionsCount();
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        // A page beyond the end is clamped to the last page.
        if (newPageIndex > pageCount)
        {
            newPageIndex = pageCount;
        }

        hdnUpdatedDedsPageIndex.Value = newPageIndex.ToString();
        LoadUpdatedDeductions(newPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

        UpdateStatusOfUpdatedDeds(newPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To Load the next page, when clicked on 'next' link button.
    /// </summary>
    protected void btnUpdatedDedsNext_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
        int row_count = GetDeductionsCount();
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) +
                                          ((row_count % pageSize) > 0 ? 1 : 0);
        int currentPageIndex = Convert.ToInt32(hdnUpdatedDedsPageIndex.Value) + 1;

        //if next page is greater tham paeg count, return
        if (pageCount < currentPageIndex)
            return;
        hdnUpdatedDedsPageIndex.Value = currentPageIndex.ToString();
        LoadUpdatedDeductions(currentPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

        UpdateStatusOfUpdatedDeds(currentPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To Load the last page, when clicked on 'Last' button.
    /// </summary>
    protected void btnUpdatedDedsLast_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
        int row_count = GetDeductionsCount();
        // determine the number of pages
        int count = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);

        hdnUpdatedDedsPageIndex.Value = count.ToString();
        LoadUpdatedDeductions(count, pageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

        UpdateStatusOfUpdatedDeds(count, row_count, pageSize);
    }
    #endregion
    #endregion

    #endregion

    #region Bulk Update Deductions

    /// <summary>
    /// To update the pagination status in pagination control in bulk update deductions tab
    /// </summary>
    /// <param name="currentPageIndex">Page no. of the deduction records</param>
    /// <param name="totalRowCount">Total no. of deduction records</param>
    /// <param name="pageSize">No. of deductions to be shown per page</param>
    private void UpdateStatusOfBulkUpdateDeductions(int currentPageIndex, int totalRowCount, int pageSize)
    {
        int start, end, totalPages;

        // For example, page 1, size 10 and 4 rows give "Showing 1-4 of 4 [Page 1 of 1]".
        start = (currentPageIndex - 1) * pageSize + 1;
        end = (start + pageSize - 1) > totalRowCount ? totalRowCount : (start + pageSize - 1);
        totalPages = ((totalRowCount - (totalRowCount % pageSize)) / pageSize) + ((totalRowCount % pageSize) > 0 ? 1 : 0);

        if (totalRowCount > 0)
        {
            cmbBulkUpdateGoTo.Enabled = true;
            txtBulkUpdateGoToPage.Enabled = true;
            // update the record status
            lblBulkUpdateRecordStatus.Text = string.Format("Showing {0}-{1} of {2} [Page {3} of {4}]", start, end, totalRowCount, currentPageIndex, totalPages);
        }
        else
        {
            // With no rows, every control is disabled and the method returns before the pager
            // fields are filled in.
            lblBulkUpdateRecordStatus.Text = "Showing 0-0 of 0 [Page 0 of 0]";
            btnBulkUpdateFirst.Enabled = false;
            btnBulkUpdatePrevious.Enabled = false;
            btnBulkUpdateNext.Enabled = false;
            btnBulkUpdateLast.Enabled = false;
            cmbBulkUpdateGoTo.Enabled = false;
            txtBulkUpdateGoToPage.Enabled = false;
            txtBulkUpdateGoToPage.Text = "0";
            return;
        }

        // enable or disable the control as appropriate
        if (currentPageIndex == 1)
        {
            btnBulkUpdateFirst.Enabled = false;
            btnBulkUpdatePrevious.Enabled = false;
            if (currentPageIndex == totalPages)
            {
                btnBulkUpdateNext.Enabled = false;
                btnBulkUpdateLast.Enabled = false;
            }
            else
            {
                btnBulkUpdateNext.Enabled = true;
                btnBulkUpdateLast.Enabled = true;
            }
        }
        else
        {
            btnBulkUpdateFirst.Enabled = true;
            btnBulkUpdatePrevious.Enabled = true;
            if (currentPageIndex == totalPages)
            {
                btnBulkUpdateNext.Enabled = false;
                btnBulkUpdateLast.Enabled = false;
            }
            else
            {
                btnBulkUpdateNext.Enabled = true;
                btnBulkUpdateLast.Enabled = true;
            }
        }

        // populate pager fields
        cmbBulkUpdateGoTo.Text = pageSize.ToString();
        txtBulkUpdateGoToPage.Text = currentPageIndex.ToString();
    }

    #region Bulk Update Deduction pagination functions

    #region Bulk Update Deduction

    /// <summary>
    /// To reload the current page, when No Of Rows Combo Box Index is Changed
    /// </summary>
    protected void cmbBulkUpdateGoTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        int currentPageIndex;
        if (!int.TryParse(txtBulkUpdateGoToPage.Text, out currentPageIndex))
            return;

        hdnBulkUpdatePageSize.Value = cmbBulkUpdateGoTo.Text;
        int pageSize = Convert.ToInt32(hdnBulkUpdatePageSize.Value);
        // The row count depends on the same hidden update and delete lists that are passed to the
        // loader, so the count and the grid stay consistent.
        int row_count = GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value);
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        // This clamps to the last page under the new size. With 0 rows the index becomes 0.
        if (currentPageIndex > pageCount)
            currentPageIndex = pageCount;
        hdnBulkUpdatePageIndex.Value = currentPageIndex.ToString();
        LoadUpdatedBulkUpdateDeductions(currentPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value);

        txtBulkUpdateGoToPage.Text = currentPageIndex.ToString();

        UpdateStatusOfBulkUpdateDeductions(currentPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To load the first page, when clicked on 'First button'.
    /// </summary>
    protected void btnBulkUpdateFirst_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnBulkUpdatePageSize.Value);
        int row_count = GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value);
        hdnBulkUpdatePageIndex.Value = "1";
        LoadUpdatedBulkUpdateDeductions(1, pageSize, hdnUpdateItems.Value, hdnDelete.Value);

        UpdateStatusOfBulkUpdateDeductions(1, row_count, pageSize);
    }

    /// <summary>
    /// To load the previous page, when clicked on 'previous button'.
    /// </summary>
    protected void btnBulkUpdatePrevious_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnBulkUpdatePageSize.Value);
        int row_count = GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value);
        // determine the number of pages
        int count = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        int newPageIndex;

        // Page 1 returns without reloading.
        newPageIndex = Convert.ToInt32(hdnBulkUpdatePageIndex.Value) - 1;
        if (newPageIndex <= 0)
            return;
        hdnBulkUpdatePageIndex.Value = newPageIndex.ToString();
        LoadUpdatedBulkUpdateDeductions(newPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value);

        UpdateStatusOfBulkUpdateDeductions(newPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To load the new index page, when entered no is changed.
    /// </summary>
    protected void txtBulkUpdateGoToPage_TextChanged(object sender, EventArgs e)
    {
        //get viewed details
        GetSelectedRecords();

        int pageSize = Convert.ToInt32(hdnBulkUpdatePageSize.Value);
        int newPageIndex;
        if (!int.TryParse(txtBulkUpdateGoToPage.Text, out newPageIndex))
        {
            txtBulkUpdateGoToPage.Text = hdnBulkUpdatePageIndex.Value;
            return;
        }
        if (newPageIndex < 1)
        {
            txtBulkUpdateGoToPage.Text = hdnBulkUpdatePageIndex.Value;
            return;
        }

        int row_count = GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value);
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        // A page beyond the end is clamped to the last page.
        if (newPageIndex > pageCount)
        {
            newPageIndex = pageCount;
        }

        hdnBulkUpdatePageIndex.Value = newPageIndex.ToString();
        LoadUpdatedBulkUpdateDeductions(newPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value);

        UpdateStatusOfBulkUpdateDeductions(newPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To Load the next page, when clicked on 'next' link button.
    /// </summary>
    protected void btnBulkUpdateNext_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnBulkUpdatePageSize.Value);
        int row_count = GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value);
        int pageCount = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);
        int currentPageIndex = Convert.ToInt32(hdnBulkUpdatePageIndex.Value) + 1;

        //if next page is greater tham paeg count, return
        if (pageCount < currentPageIndex)
            return;
        hdnBulkUpdatePageIndex.Value = currentPageIndex.ToString();
        LoadUpdatedBulkUpdateDeductions(currentPageIndex, pageSize, hdnUpdateItems.Value, hdnDelete.Value);

        UpdateStatusOfBulkUpdateDeductions(currentPageIndex, row_count, pageSize);
    }

    /// <summary>
    /// To Load the last page, when clicked on 'Last' button.
    /// </summary>
    protected void btnBulkUpdateLast_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(hdnBulkUpdatePageSize.Value);
        int row_count = GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value);
        // determine the number of pages
        int count = ((row_count - (row_count % pageSize)) / pageSize) + ((row_count % pageSize) > 0 ? 1 : 0);

        hdnBulkUpdatePageIndex.Value = count.ToString();
        LoadUpdatedBulkUpdateDeductions(count, pageSize, hdnUpdateItems.Value, hdnDelete.Value);

        UpdateStatusOfBulkUpdateDeductions(count, row_count, pageSize);
    }
    #endregion
    #endregion

    #endregion

    /// <summary>
    /// To Handle the 'Ok' button click in Confirm message pop up, to perform bulk update or delete.
    /// </summary>
    protected void btnOk_Click(object sender, EventArgs e)
    {
        editClicked = 0;//To denote that Edit option is not clicked

        // The third view is shown whatever the bulk type. A value other than "2" or "3" only
        // switches the view and clears the edit flag.
        mvDeduction.ActiveViewIndex = 2;

        // Type "3" is a bulk update. It opens on page 1 with a fixed size of 10, and it enables
        // export and import while disabling the bulk update button.
        if (hdnBulkUpdateType.Value == "3")
        {
            LoadUpdatedBulkUpdateDeductions(1, 10, hdnUpdateItems.Value, hdnDelete.Value);

            // The status uses the same size of 10 as the loader, so the pager matches the grid.
            // The hidden page-size field is not changed here.
            UpdateStatusOfBulkUpdateDeductions(1, GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value), 10);
            btnExport.Enabled = true;
            btnImport.Enabled = true;
            btnBulkUpdate.Enabled = false;
            hdnisUpdate.Value = "Y";
        }

        else if (hdnBulkUpdateType.Value == "2")
        {
            LoadUpdatedBulkDeleteDeductions(1, 10, hdnUpdateItems.Value, hdnDelete.Value);

            UpdateStatusOfBulkUpdateDeductions(1, GetUpdatedBulkUpdatedDeductionsCount(hdnUpdateItems.Value, hdnDelete.Value), 10);
            btnBulkUpdate.Enabled = true;
            btnExport.Enabled = false;
            btnImport.Enabled = false;
            hdnisDelete.Value = "Y";
        }
    }
}
