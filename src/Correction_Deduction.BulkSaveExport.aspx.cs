/*
 * Saves bulk corrections to deductions, closes the bulk screen, and exports selected deductions to
 * a downloadable workbook. On save, each checked repeater row is turned into a correction record
 * and saved through the correction facade, and the outcome decides between a success refresh and
 * an error alert. On export, a per-year, branch, form and quarter folder is built under UserFiles
 * and a template is copied into it. WriteExcel fills the data sheet, then NPOI reopens the file to
 * fill and protect the lookup sheets. A masters list text file is written alongside, and
 * Export_Excel_File zips it and links both files for download.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.Framework;
using System.Data;
using System.Text;
using Jalsano.TDS.BusinessObjects.EReturn;
using ADODB;
using Jalsano.Framework.Utils;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;



public partial class Correction_Deduction : BasePage
{
    /// <summary>
    /// Saves every checked row of rptrUpdatedBulkDeductions as a correction. Each row's label texts
    /// are parsed into one shared eReturnDeductee and the row's serial number is appended to
    /// hdnBulkDedSlNo. After the loop, full success shows an alert, clears the bulk selection,
    /// returns to the table view and rebuilds the updated-deductions page. If any row failed, the
    /// challan amount alert is shown instead.
    /// </summary>
    protected void btnBulkUpdate_Click(object sender, EventArgs e)
    {
        // The same object is refilled for each checked row. The form type does not change inside
        // the loop, so for Form24 the rate and book-entry fields skipped below keep their initial
        // values on every row.
        eReturnDeductee objDeduction = new eReturnDeductee();

        // saveStatus holds the result of the last checked row and saveFailed whether any row failed,
        // so success is reported only when every checked row was saved. If no row is checked
        // saveStatus stays 0, and neither an alert nor the refresh happens.
        int saveStatus = 0;
        bool saveFailed = false;
        for (int i = 0; i < rptrUpdatedBulkDeductions.Items.Count; i++)
        {
            CheckBox chk = (CheckBox)rptrUpdatedBulkDeductions.Items[i].FindControl("chkDedsSelect");
            if (chk.Checked)
            {
                Label lblDedSlNo = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblDedSlNo");
                // hdnBulkDedSlNo collects a comma-separated list and is not reset here, so any
                // earlier value stays at the front. For example, checking rows 12 and 15 with an
                // empty field gives "12,15".
                if (hdnBulkDedSlNo.Value == "")
                {
                    hdnBulkDedSlNo.Value = lblDedSlNo.Text;
                }
                else
                {
                    hdnBulkDedSlNo.Value = hdnBulkDedSlNo.Value + "," + lblDedSlNo.Text;
                }
                Label lblDeducteeSlno = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblDeducteeSlNo");
                Label lblPAN = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblPan");
                Label lblName = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblName");
                Label lblPayment = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblAmtPayment");
                Label lblDate = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblPaymentdate");
                Label lblIncomeTaxRate = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblIncometaxRate");
                Label lblIncomeTax = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblIncomeTax");
                Label lblSurRate = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblSurRate");
                Label lblSur = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblSur");
                Label lblCessRate = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblCessRate");
                Label lblCess = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblCess");
                Label lblTaxRate = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblTaxRate");
                Label lblTax = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblTaxDed");
                Label lblTaxDate = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblTaxDedDate");
                Label lblChallanSlno = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblChalanNo");
                Label lblNonDedResn = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblNonDedRes");
                Label lblBookEntry = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblBookEntry");
                Label lblGross = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblGrossingUp");
                Label lblSectionId = (Label)rptrUpdatedBulkDeductions.Items[i].FindControl("lblSecID");

                objDeduction.DeductionSerialNo = Common.ConvertToInt(lblDedSlNo.Text);
                objDeduction.DeducteeSerialNo = Common.ConvertToInt(lblDeducteeSlno.Text);
                objDeduction.DeducteePAN = lblPAN.Text;
                // Only the text before the first '(' is stored as the name. For example, "ABC
                // Traders(104)" becomes "ABC Traders", and a name without '(' is kept whole.
                if (lblName.Text.Contains('('))
                {
                    objDeduction.DeducteeName = lblName.Text.Substring(0, lblName.Text.IndexOf('('));
                }
                else
                {
                    objDeduction.DeducteeName = lblName.Text;
                }
                // Branch, form type and quarter come from the session and page state rather than
                // from the row, so every saved row shares them.
                objDeduction.BranchId = SessionHelper.Current.SelectedBranchID;
                objDeduction.FormType = _formType;
                objDeduction.EReturnID = -1;
                objDeduction.Mode = "";
                objDeduction.Quarter = _quarter;
                objDeduction.SectionID = Common.ConvertToInt(lblSectionId.Text);
                objDeduction.PaymentMade = Common.ConvertToDouble(lblPayment.Text);
                objDeduction.PaymentDate = Common.ConvertToDateTime(lblDate.Text);
                objDeduction.IncomeTax = Common.ConvertToDouble(lblIncomeTax.Text);
                objDeduction.Surcharge = Common.ConvertToDouble(lblSur.Text);
                objDeduction.SurchargeRate = Common.ConvertToDouble(lblSurRate.Text);
                objDeduction.EducationCessRate = Common.ConvertToDouble(lblCessRate.Text);
                objDeduction.EducationCess = Common.ConvertToDouble(lblCess.Text);
                objDeduction.TaxDeducted = Common.ConvertToDouble(lblTax.Text);
                objDeduction.DeductedDate = Common.ConvertToDateTime(lblTaxDate.Text);
                // chkEdit is a page-level checkbox, so one editable flag applies to every row
                // saved in this click.
                objDeduction.IsTaxInfoEditable = chkEdit.Checked;
                objDeduction.NonDeductionReason = Common.ConvertToInt(lblNonDedResn.Text);

                // Income tax rate, tax rate and book entry are copied only for forms other than
                // Form24. TaxDeducted and TaxDeductedRate are assigned again here from the same
                // labels, which leaves their values unchanged.
                if (_formType != Jalsano.Framework.FormType.Form24)
                {
                    objDeduction.IncomeTaxRate = Common.ConvertToDouble(lblIncomeTaxRate.Text);
                    objDeduction.TaxDeductedRate = Common.ConvertToDouble(lblTaxRate.Text);
                    objDeduction.BookEntry = Common.ConvertToBoolean(lblBookEntry.Text);
                    objDeduction.TaxDeducted = Common.ConvertToDouble(lblTax.Text);
                    objDeduction.TaxDeductedRate = Common.ConvertToDouble(lblTaxRate.Text);

                }
                // Grossing-up is read from the row only for Form27; every other form stores false.
                objDeduction.GrossingUp = _formType == Jalsano.Framework.FormType.Form27 ? Common.ConvertToBoolean(lblGross.Text) : false;
                objDeduction.UTN = "";
                objDeduction.IsPANValidatedByITD = false;
                objDeduction.ChallanSerialNo = Common.ConvertToInt(lblChallanSlno.Text);


                // The bulk update type chooses which amount the correction is flagged as changing.
                // A value outside "1" to "4" leaves CorrectionStatus as it was on the previous
                // row, or at its initial value for the first row.
                switch (ddlBlkUpdateType.SelectedValue)
                {
                    case "1":
                        objDeduction.CorrectionStatus = CorrectionStatus.BulkUpdateIncomeTax;
                        break;
                    case "2":
                        objDeduction.CorrectionStatus = CorrectionStatus.BulkUpdateSurcharge;
                        break;
                    case "3":
                        objDeduction.CorrectionStatus = CorrectionStatus.BulkUpdateEduCess;
                        break;
                    case "4":
                        objDeduction.CorrectionStatus = CorrectionStatus.BulkUpdateTaxDeducted;
                        break;
                }

                objDeduction.FinancialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
                // A facade result of 1 means the row was saved. Any other value sets saveFailed
                // for the rest of the loop, even if later rows save.
                saveStatus = new CorrectionFacade().SaveCorrDeductionDetail(objDeduction);
                saveFailed = saveFailed || saveStatus != 1;

                // Correction details are refreshed after each saved row, but only while
                // hdnIsCorrEReturnValid holds "1".
                if ((saveStatus == 1) && (hdnIsCorrEReturnValid.Value == "1"))
                {
                    UpdateCorrectionDetails();
                }
            }
        }
        // Both checks are needed because saveStatus reflects only the last row. With results 0
        // then 1, saveStatus is 1 but saveFailed is true, so success is not reported.
        if (saveStatus == 1 && !saveFailed)
        {
            BasePage.ShowAlertMessage("Record saved successfully.");
            RemoveSelectedItemsForBulk();
            mvDeduction.ActiveViewIndex = (int)CorrectionDeductionSteps.ViewTable;

            // The grid is rebuilt from a fresh deduction count and from the page index and size
            // kept in hidden fields, so the user stays on the same page.
            int count = GetDeductionsCount();
            UpdateStatusOfUpdatedDeds(Common.ConvertToInt(hdnUpdatedDedsPageIndex.Value), count, Common.ConvertToInt(hdnUpdatedDedsPageSize.Value));
            ClearAllControls();


        }
        else if (saveFailed)
        {
            BasePage.ShowAlertMessage("Total Deposit amount of deductees is more than Challan amount actually deposited in bank.");
        }
    }

    /// <summary>
    /// Leaves the bulk screen by redirecting to the deduction correction page. Quarter, form,
    /// correction number and validity flag are each encrypted with one freshly generated random
    /// key.
    /// </summary>
    protected void btnBulkClose_Click(object sender, EventArgs e)
    {
        hlnkOpenErrors.Visible = false;
        hlnkMastersList.Visible = false;
        SecureRandom objSecureRandom = new SecureRandom();
        string sEncryptKey = objSecureRandom.GetRandomKey();

       // Response.Redirect with a single argument ends the request, so these view and visibility
       // changes are not rendered.
       mvDeduction.ActiveViewIndex = (int)CorrectionDeductionSteps.ViewTable;
        navPanel.Visible = false;
        tblPagination.Visible = false;
        Response.Redirect("../Correction/Deduction.aspx?Quarter=" + BasePage.Encrypt_Query_String_Others(_quarter.ToString(), sEncryptKey, false) + "&Form=" + BasePage.Encrypt_Query_String_Others(_formType.ToString(), sEncryptKey, false) + "&Cn=" + BasePage.Encrypt_Query_String_Others(_correctionNumber.ToString(), sEncryptKey, false) + "&isValid=" + BasePage.Encrypt_Query_String_Others(_IsCorrEreturn, sEncryptKey, false));
    }

    /// <summary>
    /// Only collects the selected records; no saving or export happens on this click.
    /// </summary>
    protected void btnBlkUpdate_Click(object sender, EventArgs e)
    {
        GetSelectedRecords();
    }

    /// <summary>
    /// Exports the deductions listed in hdnUpdateItems for the chosen correction type. It builds
    /// the target folder, copies the matching template, writes the data sheet, and fills the lookup
    /// sheets and the masters list. It then publishes download links. Any exception ends in the
    /// catch, which shows the message and stops the Excel processes that started during the export.
    /// </summary>
    protected void btnExport_Click(object sender, EventArgs e)
    {
        // The Excel processes already running belong to others; a failed export leaves them alone.
        List<int> runningExcel = Process.GetProcessesByName("Excel").Select(p => p.Id).ToList();
        try
        {
            hlnkOpenErrors.Visible = false;
            hlnkMastersList.Visible = false;
            // Index 0 of the dropdown counts as no selection; in that case the user is alerted and
            // the bulk update popup is shown again.
            if (ddlBlkUpdateType.SelectedIndex > 0)
            {
                System.Data.DataTable dtExport = null;

                string exportFilename = string.Empty,
                    sourceFolder = Server.MapPath("..") + @"\Templates",
                    siteRoot = Server.MapPath(@"~"),
                    strFolder = string.Empty;
                int branchId = SessionHelper.Current.SelectedBranchID, FinancialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
                // Builds the year label from the year plus the last two digits of the next year.
                // For example, 2000 gives "2000-" + "2001".Substring(2), which is "2000-01".
                string forYear = Common.ConvertToString(FinancialYear) + "-" + Common.ConvertToString(FinancialYear + 1).Substring(2);
                string initStr = string.Empty;

                DataSet dSetExcelData = new DataSet();

                // Each level is created in turn, giving <site
                // root>\UserFiles\<forYear>\<branchId>\Correction\<form>\Q<quarter>\ExcelExport.
                // Any form type other than Form24 or Form26 goes into the Form27 folder.
                strFolder = siteRoot;
                strFolder = strFolder + @"\UserFiles";
                CreateFolder(strFolder);
                strFolder = strFolder + @"\" + forYear;
                CreateFolder(strFolder);
                strFolder = strFolder + @"\" + branchId;
                CreateFolder(strFolder);
                strFolder = strFolder + @"\Correction";
                CreateFolder(strFolder);
                if (_formType == FormType.Form24)
                {
                    strFolder = strFolder + @"\Form24";
                    CreateFolder(strFolder);
                }
                else if (_formType == FormType.Form26)
                {
                    strFolder = strFolder + @"\Form26";
                    CreateFolder(strFolder);
                }
                else
                {
                    strFolder = strFolder + @"\Form27";
                    CreateFolder(strFolder);
                }
                strFolder = strFolder + @"\Q" + (int)_quarter;
                CreateFolder(strFolder);
                strFolder = strFolder + @"\ExcelExport";
                CreateFolder(strFolder);

                string exportedFilepath = string.Empty, templateFilename = string.Empty, fileName = string.Empty, mastersFilepath = string.Empty;

                int Counter = 0, counter2 = 0;
                List<Employee> lstEmployees = null;
                DataTable dtEmployee = null, dtRemittance = null, dtCountry = null;
                // hdnUpdateItems holds the selected deduction codes, and each export query
                // receives them as its filter.
                string dedcodeList = hdnUpdateItems.Value;

                // Dropdown index 1 maps to Add, index 2 maps to Update, and every other index maps to
                // Delete. This value is passed to the export queries as the correction status.
                int correctionStatus = ddlBlkUpdateType.SelectedIndex == 1 ? (int)CorrectionStatus.Add : ddlBlkUpdateType.SelectedIndex == 2 ? (int)CorrectionStatus.Update : (int)CorrectionStatus.Delete;

                // Each case queries its export rows and turns the typed list into a DataTable
                // using the list's generic element type, then drops form-specific columns. The
                // template name is the form prefix plus the selected dropdown text, so the
                // Templates folder needs one file per form and dropdown text. If no case matches,
                // dtExport stays null.
                switch (_formType)
                {
                    case Jalsano.Framework.FormType.Form24:
                        ImportExportForm24 objImportExportForm24 = new CorrectionFacade().ExportForm24_Correction(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, dedcodeList, correctionStatus);
                        dtExport = RemoveDeductionColumns(GetTableFromList(objImportExportForm24.DeductionsForm24.GetType().GetGenericArguments()[0], objImportExportForm24.DeductionsForm24), (int)Jalsano.Framework.FormType.Form24);
                        fileName = "Corr_Deduction_Form24_" + forYear + "_" + branchId + "_Q" + (int)_quarter + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                        exportFilename = "Corr_Deduction_Form24";
                        templateFilename = exportFilename + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                        break;
                    case Jalsano.Framework.FormType.Form26:
                        ImportExportForm26 objImportExportForm26 = new CorrectionFacade().ExportForm26(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, dedcodeList, correctionStatus);
                        dtExport = RemoveDeductionColumns(GetTableFromList(objImportExportForm26.DeductionsForm26.GetType().GetGenericArguments()[0], objImportExportForm26.DeductionsForm26), (int)Jalsano.Framework.FormType.Form26);
                        fileName = "Corr_Deduction_Form26_" + forYear + "_" + branchId + "_Q" + (int)_quarter + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                        exportFilename = "Corr_Deduction_Form26";
                        templateFilename = exportFilename + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                        break;
                    case Jalsano.Framework.FormType.Form27:
                        ImportExportForm27 objImportExportForm27 = new CorrectionFacade().ExportForm27_Correction(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, dedcodeList, correctionStatus);
                        dtExport = RemoveDeductionColumns(GetTableFromList(objImportExportForm27.DeductionsForm27.GetType().GetGenericArguments()[0], objImportExportForm27.DeductionsForm27), (int)Jalsano.Framework.FormType.Form27);
                        fileName = "Corr_Deduction_Form27_" + forYear + "_" + branchId + "_Q" + (int)_quarter + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                        exportFilename = "Corr_Deduction_Form27";
                        templateFilename = exportFilename + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                        break;
                }
                _hasRecords = true;
                if (_hasRecords)
                {
                    const string detailsSheetName = "Details";
                    const string sectionSheetName = "Section";
                    const string deductionreason_SheetName = "Remarks_For_Deduction";
                    const string challanSheetName = "Challan_Serial_No";
                    const string sheet_Remittance = "Remittance";
                    const string sheet_Country = "Country";

                    // The file on disk reuses the template name inside the per-form, per-quarter
                    // folder, so each export replaces the previous one of the same correction
                    // type.
                    exportedFilepath = strFolder + @"\" + exportFilename + "_" + ddlBlkUpdateType.SelectedItem.Text + ".xls";
                    mastersFilepath = strFolder + @"\Masters_List.txt";
                    initStr = exportFilename + ",2,0;";

                    dSetExcelData.Tables.Add(dtExport);

                    try
                    {
                        // An existing export is made writable and deleted before the template is
                        // copied over it. If that fails, Kill_This_File retries the delete and the
                        // copy runs again; a second copy failure goes to the outer catch.
                        FileInfo exportedFileInfo = new FileInfo(exportedFilepath);

                        if (exportedFileInfo.Exists)
                        {
                            if (exportedFileInfo.IsReadOnly)
                            {
                                exportedFileInfo.IsReadOnly = false;
                            }
                            exportedFileInfo.Delete();
                        }
                        System.IO.File.Copy(sourceFolder + @"\" + templateFilename, exportedFilepath, true);

                    }
                    catch
                    {
                        Kill_This_File(exportedFilepath, true);
                        System.IO.File.Copy(sourceFolder + @"\" + templateFilename, exportedFilepath, true);
                    }

                    // File.Copy carries the template's attributes to the copy, so a read-only flag
                    // is cleared before the workbook is written.
                    FileInfo objWbFileInfo = new FileInfo(exportedFilepath);
                    if (objWbFileInfo.Exists)
                    {
                        if (objWbFileInfo.IsReadOnly)
                        {
                            objWbFileInfo.IsReadOnly = false;
                        }
                    }

                    // The masters list is deleted first because the StreamWriter below opens it in
                    // append mode; otherwise the new list would follow the old one in the same
                    // file.
                    try
                    {
                        FileInfo mastersFileInfo = new FileInfo(mastersFilepath);
                        if (mastersFileInfo.Exists)
                        {
                            if (mastersFileInfo.IsReadOnly)
                            {
                                mastersFileInfo.IsReadOnly = false;
                            }
                            mastersFileInfo.Delete();
                        }
                    }
                    catch
                    {
                        Kill_This_File(mastersFilepath, true);
                    }

                    objWbFileInfo = new FileInfo(mastersFilepath);
                    if (objWbFileInfo.Exists && objWbFileInfo.IsReadOnly)
                    {
                        objWbFileInfo.IsReadOnly = false;
                    }

                    objWbFileInfo = null;
                    //Add sheet1 content
                    base.WriteExcel(dSetExcelData, exportedFilepath, initStr, false, string.Empty, false, 1, null);

                    List<TaxSections> taxSectionList = new List<TaxSections>();
                    DataTable dtNondedn = null;
                    // totalrowcount ends as the length of the longest lookup list, so one loop
                    // below can fill every lookup sheet row by row. rowcountemp only sizes the
                    // masters list.
                    double totalrowcount = 0;
                    double rowcountemp = 0;

                    // The file is reopened with NPOI after WriteExcel has produced the data sheet.
                    // Each sheet name must exist in the template, because GetSheet returns null
                    // for a missing sheet and the later CreateRow or ProtectSheet call would then
                    // throw.
                    System.IO.FileStream fs = new FileStream(exportedFilepath, FileMode.Open, FileAccess.Read);
                    NPOI.HSSF.UserModel.HSSFWorkbook templateWorkbook = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                    ISheet sheetDetails = templateWorkbook.GetSheet(detailsSheetName);
                    ISheet sheetSection = templateWorkbook.GetSheet(sectionSheetName);
                    ISheet sheetdeductionreason = templateWorkbook.GetSheet(deductionreason_SheetName);
                    ISheet sheetChallan = templateWorkbook.GetSheet(challanSheetName);
                    ISheet sheetRemittance = templateWorkbook.GetSheet(sheet_Remittance);
                    ISheet sheetCountry = templateWorkbook.GetSheet(sheet_Country);


                    if (_formType == FormType.Form26 || _formType == FormType.Form27)
                    {
                        // For Form26 and Form27, masters list rows come from the non-employee
                        // query as a DataTable. Form24 uses the employee list instead.
                        dtEmployee = new CorrectionFacade().GetCorrNonEmployees_Simple(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, "", 1000000);
                        rowcountemp = dtEmployee.Rows.Count;
                        if (_formType == FormType.Form27)
                        {
                            dtRemittance = new DeductionFacade().GetRemittances();
                            // Form27 also loads remittance and country lists, and both can raise
                            // totalrowcount.
                            totalrowcount = (dtRemittance.Rows.Count > totalrowcount ? dtRemittance.Rows.Count : totalrowcount);
                            dtCountry = new DeductionFacade().GetCountries();
                            totalrowcount = (dtCountry.Rows.Count > totalrowcount ? dtCountry.Rows.Count : totalrowcount);
                        }

                    }
                    else if (_formType == FormType.Form24)
                    {
                        lstEmployees = new DeducteeFacade().GetEmployees(1, 100000, SessionHelper.Current.SelectedBranchID, string.Empty, string.Empty, false, string.Empty);
                        rowcountemp = lstEmployees.Count;
                    }
                    taxSectionList = new DeductionFacade().GetTaxSections(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
                    // Section 194I is removed before counting, so it appears neither in the
                    // Section sheet nor in totalrowcount. FindIndex finds only the first match, so
                    // only one entry is removed.
                    int section194IIndex = taxSectionList.FindIndex(tax => tax.SectionName == "194I");
                    if (section194IIndex != -1)
                        taxSectionList.RemoveAt(section194IIndex);

                    totalrowcount = (taxSectionList.Count > totalrowcount ? taxSectionList.Count : totalrowcount);

                    if (_formType == FormType.Form24)
                    {
                        // The reasons come from the current form's non-deduction enum, with
                        // display text taken from HumanReadableAttribute. For any other form type
                        // dtNondedn stays null, and the count below would throw.
                        dtNondedn = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm24), typeof(HumanReadableAttribute));
                    }
                    else if (_formType == FormType.Form26)
                    {
                        dtNondedn = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm26), typeof(HumanReadableAttribute));
                    }
                    else if (_formType == FormType.Form27)
                    {
                        dtNondedn = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm27), typeof(HumanReadableAttribute));
                    }
                    totalrowcount = (dtNondedn.Rows.Count > totalrowcount ? dtNondedn.Rows.Count : totalrowcount);

                    List<eReturnChallan> lstChallanSerialnos = new CorrectionFacade().GetCorrChallanSlNos(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
                    totalrowcount = (lstChallanSerialnos.Count > totalrowcount ? lstChallanSerialnos.Count : totalrowcount);
                    // Writes a fixed-width text table in which each name is padded to 100
                    // characters and followed by the PAN between pipes. Form24 names carry the
                    // deductee serial number in parentheses.
                    using (StreamWriter outfile = new StreamWriter(mastersFilepath, true))
                    {
                        outfile.WriteLine("===================================================================================================================");
                        outfile.WriteLine(("NAME").PadRight(100, ' ') + " | PAN        |");
                        outfile.WriteLine("===================================================================================================================");
                        if (_formType == FormType.Form24)
                        {
                            for (counter2 = 0; counter2 < rowcountemp; counter2++)
                            {
                                outfile.WriteLine((lstEmployees[counter2].DeducteeName + "(" + lstEmployees[counter2].DEDUCTEESERIALNO + ")" + " - ").PadRight(100, ' ') + " | " + lstEmployees[counter2].PAN.ToString() + " | ");
                            }
                        }
                        else
                        {
                            for (counter2 = 0; counter2 < rowcountemp; counter2++)
                            {
                                outfile.WriteLine((dtEmployee.Rows[counter2]["NAME1"].ToString()).PadRight(100, ' ') + " | " + dtEmployee.Rows[counter2]["PAN"].ToString() + " | ");
                            }
                        }
                        outfile.WriteLine("===================================================================================================================");
                    }


                    // Each pass writes row Counter of every lookup sheet whose list is long
                    // enough, each list into its own column: Section 1, reasons 2, challans 3,
                    // remittance 4, country 5. For example, with 12 sections and 3 challans, rows
                    // 0 to 11 get section cells and rows 0 to 2 get challan cells.
                    for (Counter = 0; Counter < totalrowcount; Counter++)
                    {
                        if (_formType == FormType.Form26 || _formType == FormType.Form27)
                        {
                            if (_formType == FormType.Form27)
                            {
                                if (dtRemittance.Rows.Count > Counter)
                                {
                                    IRow objRow = sheetRemittance.CreateRow(Counter);
                                    objRow.CreateCell(4).SetCellValue(dtRemittance.Rows[Counter]["PARTICULARS"].ToString());
                                }
                                if (dtCountry.Rows.Count > Counter)
                                {
                                    IRow objRow = sheetCountry.CreateRow(Counter);
                                    objRow.CreateCell(5).SetCellValue(dtCountry.Rows[Counter]["COUNTRYNAME"].ToString());
                                }
                            }
                        }

                        if (taxSectionList.Count > Counter)
                        {
                            if (taxSectionList[Counter].SectionName != "194I")
                            {
                                IRow objRow = sheetSection.CreateRow(Counter);
                                objRow.CreateCell(1).SetCellValue(taxSectionList[Counter].SectionName + "(" + taxSectionList[Counter].TaxName + ")");
                            }
                        }
                        if (dtNondedn.Rows.Count > Counter)
                        {
                            IRow objRow = sheetdeductionreason.CreateRow(Counter);
                            objRow.CreateCell(2).SetCellValue(dtNondedn.Rows[Counter]["Name"].ToString());
                        }

                        if (lstChallanSerialnos.Count > Counter)
                        {
                            IRow objRow = sheetChallan.CreateRow(Counter);
                            objRow.CreateCell(3).SetCellValue(lstChallanSerialnos[Counter].ChallanSerialNo.ToString());
                        }
                    }
                    // All six sheets are protected for every form, so each template must contain
                    // all of them, including Remittance and Country for Form24 and Form26.
                    sheetDetails.ProtectSheet("<sheet-password>");
                    sheetSection.ProtectSheet("<sheet-password>");
                    sheetdeductionreason.ProtectSheet("<sheet-password>");
                    sheetChallan.ProtectSheet("<sheet-password>");
                    sheetRemittance.ProtectSheet("<sheet-password>");
                    sheetCountry.ProtectSheet("<sheet-password>");
                    // Create truncates the file, so no bytes of the earlier workbook remain after it.
                    fs = new FileStream(exportedFilepath, FileMode.Create);
                    // The workbook with its lookup rows and protection replaces the file that
                    // WriteExcel produced.
                    templateWorkbook.Write(fs);
                    fs.Close();
                    fs.Dispose();
                    templateWorkbook = null;
                    // Publishes the download links for the workbook and the zipped masters list.
                    Export_Excel_File(exportedFilepath, fileName, mastersFilepath);

                    // Resets the correction type and closes the export popup so the next export
                    // starts from no selection.
                    ddlBlkUpdateType.SelectedIndex = 0;
                    popUpBulkExport.Hide();

                }
            }
            else
            {
                BasePage.ShowAlertMessage("Please select Correction Type");
                popUpBlkUpdate.Show();
            }
        }
        catch (Exception appEx)
        {
            // The error message becomes the text of the errors link, and the link has no target.
            popUpBulkExport.Hide();
            hlnkOpenErrors.Visible = true;
            hlnkOpenErrors.Text = appEx.Message;
            hlnkOpenErrors.NavigateUrl = "";
            // On any export failure, the processes named "Excel" that started during this export are
            // killed. Errors from individual kills are ignored.
            Process[] processes = Process.GetProcessesByName("Excel").Where(p => !runningExcel.Contains(p.Id)).ToArray();

            // Only processes absent from runningExcel are stopped, so Excel processes that were
            // already running before the export keep running.
            foreach (Process p in processes)
            {
                if (!string.IsNullOrEmpty(p.ProcessName))
                {
                    try
                    {
                        p.Kill();
                        hlnkOpenErrors.Visible = true;
                        hlnkOpenErrors.Text = appEx.Message;
                        hlnkOpenErrors.NavigateUrl = "";
                    }
                    catch { }
                }

            }
            // After the cleanup, the same message is also shown as an alert.
            BasePage.ShowAlertMessage(appEx.Message);
        }

    }

    /// <summary>
    /// Sets up two download links through Download.aspx, both paths encrypted with one fresh random
    /// key. One points to the workbook and the other to a zip of the masters list, saved next to it
    /// with ".txt" replaced by ".zip". If anything fails, both links are hidden and the error is
    /// shown as an alert.
    /// </summary>
    protected void Export_Excel_File(string exportedFilepath, string fileName, string mastersFilepath)
    {
        try
        {
            SecureRandom objSecureRandom = new SecureRandom();
            string sEncryptKey = objSecureRandom.GetRandomKey();

            hlnkOpenErrors.Visible = true;
            hlnkOpenErrors.Text = "Save Exported File";
            hlnkOpenErrors.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Local(exportedFilepath, sEncryptKey);

            // An existing zip is deleted first so Save writes an archive holding only the current
            // list.
            if (System.IO.File.Exists(mastersFilepath.Replace(".txt", ".zip")))
            {
                System.IO.File.Delete(mastersFilepath.Replace(".txt", ".zip"));
            }
            using (ZipFile zip = new ZipFile())
            {
                // The empty directory name places the text file at the root of the archive.
                zip.AddFile(mastersFilepath, "");
                zip.Save(mastersFilepath.Replace(".txt", ".zip"));
            }

            hlnkMastersList.Visible = true;
            hlnkMastersList.Text = "Save Masters List File";
            hlnkMastersList.NavigateUrl = "..\\Download\\Download.aspx?URL=" + BasePage.Encrypt_Query_String_Local(mastersFilepath.Replace(".txt", ".zip"), sEncryptKey);

        }
        catch (Exception ex)
        {
            // Hiding both links on failure means no link is left pointing to a missing or partial
            // zip.
            hlnkOpenErrors.Visible = false;
            hlnkMastersList.Visible = false;
            BasePage.ShowAlertMessage(ex.Message);
        }
    }

    /// <summary>
    /// Clears the read-only flag and deletes the file, but only when Del_File is true. Errors turn
    /// into an alert rather than an exception, so the caller continues. In btnExport_Click, the
    /// File.Copy that follows then raises any lock that remains.
    /// </summary>
    protected void Kill_This_File(string filepath, bool Del_File)
    {
        try
        {
            if (Del_File)
            {
                FileInfo objFileInfo = new FileInfo(filepath);
                if (objFileInfo.Exists)
                {
                    if (objFileInfo.IsReadOnly)
                    {
                        objFileInfo.IsReadOnly = false;
                    }
                    System.IO.File.Delete(filepath);
                }
            }
        }
        catch (Exception e)
        {
            BasePage.ShowAlertMessage(e.Message);
        }
    }

}
