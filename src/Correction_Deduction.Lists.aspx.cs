/*
 * Fills the controls of a deduction correction page: a repeater of existing deductions, a repeater
 * of deductions changed by the correction, and dropdowns for tax sections and non-deduction
 * reasons. Each loader gets its data from CorrectionFacade, or converts a reason enum to a table,
 * using the selected branch, form type and quarter. It then projects the rows into anonymous
 * objects of display strings and numbers and binds them to a control. The form type, quarter and
 * session financial year decide which sections and reasons are offered. LoadDefaultSetting writes
 * hdnAllow92A92B, which LoadSections reads, so it has to run first for the 24Q section labels to
 * change.
 */
using System;
using System.Data;
using System.Linq;
using Jalsano.Framework;
using Jalsano.Framework.CustomExtensions;
using Jalsano.Framework.Utils;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using System.Web.UI;
using System.Web.UI.WebControls;
using Excel = Microsoft.Office.Interop.Excel;

public partial class Correction_Deduction : BasePage
{
    /// <summary>
    /// Gets one page of all existing deductions as a DataTable, filtered only by branch, form and
    /// quarter, and binds it to the same repeater that LoadExistingDeductions uses. Both
    /// projections therefore have to keep the same property names that the repeater template binds
    /// to.
    /// </summary>
    private void LoadAllExistingDeductions(int pageIndex, int pageSize)
    {
        var existingDed = new CorrectionFacade()
            .GetAllExistingDeductionsinCorr(pageIndex, pageSize, SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);

        // Nullable decimal columns go through ConvertToDouble and nullable date columns through
        // ConvertToDateTime before formatting. The non-nullable Field<int>, Field<byte> and
        // Field<bool> reads throw if their column holds DBNull.
        var dedList = (from ded in existingDed.AsEnumerable()
                       select new
                                  {
                                      SerialNo = ded.Field<int>("DEDUCTIONSERIALNO"),
                                      DeducteeName = ded.Field<string>("NAME"),
                                      PAN = ded.Field<string>("PAN"),
                                      SectionName = ded.Field<string>("SECTIONNAME"),
                                      PaymentMade = ded.Field<decimal?>("PAYMENTMADE").ConvertToDouble(),
                                      PaymentDate = ded.Field<DateTime?>("PAYMENTDATE").ConvertToDateTime().ToString("dd/MM/yyyy"),
                                      IncomeTaxRate = ded.Field<decimal?>("INCOMETAXRATE").ConvertToDouble(),
                                      IncomeTax = ded.Field<decimal?>("INCOMETAX").ConvertToDouble(),
                                      SurchargeRate = ded.Field<decimal?>("SURCHARGERATE").ConvertToDouble(),
                                      Surcharge = ded.Field<decimal?>("SURCHARGE").ConvertToDouble(),
                                      EducationCessRate = ded.Field<decimal?>("EDUCATIONCESSRATE").ConvertToDouble(),
                                      EducationCess = ded.Field<decimal?>("EDUCATIONCESS").ConvertToDouble(),
                                      TaxDeductedRate = ded.Field<decimal?>("TAXRATE").ConvertToDouble(),
                                      TaxDeducted = ded.Field<decimal?>("TOTALDEDUCTED").ConvertToDouble(),
                                      TaxDeductedDate = ded.Field<DateTime?>("DEDUCTEDDATE").ConvertToDateTime() == Common.DefaultDate ? string.Empty : ded.Field<DateTime?>("DEDUCTEDDATE").ConvertToDateTime().ToString("dd/MM/yyyy"),
                                      ChallanNo = ded.Field<int?>("SERIALNO").ConvertToInt() > 0 ? ded.Field<int?>("SERIALNO").ToString() : string.Empty,
                                      NonDeductionReason = ded.Field<byte>("NONDEDREASON"),
                                      NonDedReasonText = ded.Field<byte>("NONDEDREASON") > 0 ? GetNonDeductionReason(ded.Field<byte>("NONDEDREASON")) : string.Empty,
                                      BookEntry = ded.Field<bool>("ISBOOKENTRY") ? "Yes" : "No",
                                      GrossUp = ded.Field<bool>("ISGROSSINGUP") ? "Yes" : "No"
                                  }).ToList();

        rptrExistingDeductions.DataSource = dedList;
        rptrExistingDeductions.DataBind();
    }

    private void DisplayControls()
    {
        // Asks the browser to run the client function DisplayControls() when the page loads.
        // Because the key is fixed, registering it twice in one response still emits the call
        // once.
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "DisplayControls", "DisplayControls();", true);
    }

    /// <summary>
    /// Binds the entry dropdown and the search dropdown to the reason enum for the current form
    /// type. Each item's text comes from HumanReadableAttribute through EnumConvertor. If _formType
    /// is not 24Q, 26Q or 27Q, no DataSource is assigned here and the binding below uses whatever
    /// source the controls already have.
    /// </summary>
    private void LoadNonDeductionReason()
    {
        WriteToFile(" Step 21 - 2");
        if (_formType == FormType.Form24Q)
        {
            WriteToFile(" Step 21 - 3");
            ddlNonDeductionReason.DataSource = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm24), typeof(HumanReadableAttribute));
            WriteToFile(" Step 21 - 4");
            ddlSearchNonDedReason.DataSource = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm24), typeof(HumanReadableAttribute));
            WriteToFile(" Step 21 - 5");
        }
        else if (_formType == FormType.Form26Q)
        {
            WriteToFile(" Step 21 - 6");
            // For 26Q the table is first projected to Name/Value pairs so that single reason
            // values can be dropped according to the financial year.
            var nonDedTable = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm26), typeof(HumanReadableAttribute));
            WriteToFile(" Step 21 - 7");
                       var nonDedList = (from tbl in nonDedTable.AsEnumerable()
                                         select new
                                                    {
                                                        Name = tbl.Field<string>("Name"),
                                                        Value = tbl.Field<int>("Value")
                                                    }).ToList();
            WriteToFile(" Step 21 - 8");
           
            // FinYear is converted to an int for each comparison. For example, FinYear "2015"
            // fails the first test and takes the second branch.
            if (SessionHelper.Current.FinYear.ConvertToInt() < 2013)
            {
                WriteToFile(" Step 21 - 9");
                // Before 2013, reason values 7 and 8 are excluded from both lists. From 2013 to
                // 2017 only 8 is excluded, and from 2018 on nothing is.
                ddlNonDeductionReason.DataSource = nonDedList.Where(item => item.Value != 7 && item.Value != 8);
                ddlSearchNonDedReason.DataSource = nonDedList.Where(item => item.Value != 7 && item.Value != 8);

                WriteToFile(" Step 21 - 10");
            }
            else if (SessionHelper.Current.FinYear.ConvertToInt() < 2018 && SessionHelper.Current.FinYear.ConvertToInt() >= 2013)
            {
                WriteToFile(" Step 21 - 11");
                ddlNonDeductionReason.DataSource = nonDedList.Where(item => item.Value != 8);
                ddlSearchNonDedReason.DataSource = nonDedList.Where(item => item.Value != 8);
                WriteToFile(" Step 21 - 12");
            }
            else
            {
               WriteToFile(" Step 21 - 13");
                ddlNonDeductionReason.DataSource = nonDedList;
               ddlSearchNonDedReason.DataSource = nonDedList;
               WriteToFile(" Step 21 - 14");
            }
        }
        else if (_formType == FormType.Form27Q)
        {
            WriteToFile(" Step 21 - 15");
            ddlNonDeductionReason.DataSource = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm27), typeof(HumanReadableAttribute));
            WriteToFile(" Step 21 - 16");
            ddlSearchNonDedReason.DataSource = EnumConvertor.ToDataTable(typeof(NonDeductionReasonForForm27), typeof(HumanReadableAttribute));
            WriteToFile(" Step 21 - 17");
        }
        // The "Name" and "Value" field names work for both kinds of source: the DataTables for 24Q
        // and 27Q, and the projected list for 26Q.
        WriteToFile(" Step 21 - 18");
        ddlNonDeductionReason.DataTextField = "Name";
        ddlNonDeductionReason.DataValueField = "Value";
        WriteToFile(" Step 21 - 19");
        ddlNonDeductionReason.DataBind();
        WriteToFile(" Step 21 - 20");
        // The entry placeholder has value "0", the same value the grids treat as no reason.
        ddlNonDeductionReason.Items.Insert(0, new ListItem("Select", "0"));
        WriteToFile(" Step 21 - 21");
        ddlSearchNonDedReason.DataTextField = "Name";
        ddlSearchNonDedReason.DataValueField = "Value";
        WriteToFile(" Step 21 - 22");
        ddlSearchNonDedReason.DataBind();
        WriteToFile(" Step 21 - 23");
        // The search placeholder uses "-1", which keeps it separate from reason 0.
        // LoadUpdatedDeductions passes the selected value as the reason filter.
        ddlSearchNonDedReason.Items.Insert(0, new ListItem("Select", "-1"));
        WriteToFile(" Step 21 - 24");
        // When hdnFinYear holds "2009", items are removed from the end of the entry dropdown only:
        // one for 24Q and 27Q, two for 26Q. RemoveAt(Count - 1) takes whatever items were bound
        // last, and the search dropdown keeps them. This check reads the hidden field, while the
        // 26Q filtering above reads the session FinYear.
        if (hdnFinYear.Value == "2009")
        {
            WriteToFile(" Step 21 - 25");
            switch (_formType)
            {
                case FormType.Form24Q:
                    WriteToFile(" Step 21 - 26");
                    ddlNonDeductionReason.Items.RemoveAt(ddlNonDeductionReason.Items.Count - 1);
                    WriteToFile(" Step 21 - 27");
                    break;
                case FormType.Form26Q:
                    WriteToFile(" Step 21 - 28");
                    ddlNonDeductionReason.Items.RemoveAt(ddlNonDeductionReason.Items.Count - 1);
                    ddlNonDeductionReason.Items.RemoveAt(ddlNonDeductionReason.Items.Count - 1);
                    WriteToFile(" Step 21 - 29");
                    break;
                case FormType.Form27Q:
                    WriteToFile(" Step 21 - 30");
                    ddlNonDeductionReason.Items.RemoveAt(ddlNonDeductionReason.Items.Count - 1);
                    WriteToFile(" Step 21 - 31");
                    break;
            }
        }
        WriteToFile(" Step 21 - 32");
    }

    /// <summary>
    /// For 24Q only, copies the Allow92A92B default into hdnAllow92A92B as "1" or "0". For other
    /// forms, or when GetDefaultSettings returns null, the hidden field keeps its current value.
    /// GetDefaultSettings is called once for the null check and again to read the flag.
    /// </summary>
    private void LoadDefaultSetting()
    {
        if (_formType == FormType.Form24Q)
        {
            var f = new DefaultSettingsFacade();
            if (f.GetDefaultSettings() != null)
            {
                hdnAllow92A92B.Value = f.GetDefaultSettings().Allow92A92B ? "1" : "0";
            }
        }
    }

    /// <summary>
    /// Gets the correction sections for the branch, form and quarter, removes those that do not
    /// apply to the financial year, quarter and form, and binds the rest to both ddlSection and
    /// ddlViewExistingSection. Each of the filters below removes at most the first matching entry,
    /// because the index is found again and RemoveAt is called once.
    /// </summary>
    private void LoadSections()
    {
        var sectionsList = new CorrectionFacade().GetCorrTaxSections(SessionHelper.Current.SelectedBranchID, (short)_formType, (short)_quarter);
        #region Removing Sections As per FinYear #433
        /*Remove T-deduction section code 25 for before 2012-13 */
        if (SessionHelper.Current.FinYear.ConvertToInt() <= 2012)
        {
            // FindIndex returns -1 when the section is absent. The guard stops RemoveAt from being
            // called with -1, which would throw.
            if (sectionsList.FindIndex(item => item.SectionId == 25) > -1)
            {
                sectionsList.RemoveAt(sectionsList.FindIndex(item => item.SectionId == 25));
            }
            /* As per (Issue #433) Hide 23 and 24 for before 2012 FinYear */
            if (sectionsList.FindIndex(item => item.SectionId == 23) > -1)
            {
                sectionsList.RemoveAt(sectionsList.FindIndex(item => item.SectionId == 23));
            }
            if (sectionsList.FindIndex(item => item.SectionId == 24) > -1)
            {
                sectionsList.RemoveAt(sectionsList.FindIndex(item => item.SectionId == 24));
            }
        }
            /* Remove Section 15PA for FinYear later than 2012 */
        else
        {
            if (sectionsList.FindIndex(item => item.SectionId == 15) > -1)
            {
                sectionsList.RemoveAt(sectionsList.FindIndex(item => item.SectionId == 15));
            }
        }
        // The quarter enum is converted to its int value. For example, quarter 2 with FinYear 2014
        // on 26Q drops 4DA and 4BA, while quarter 3 in the same year keeps them.
        if (Convert.ToInt32(_quarter) <= 2 && Convert.ToInt32(SessionHelper.Current.FinYear) <= 2014)
        {
            /* Remove Section 4DA and Section 4BA for quarter wise */
            if (_formType == FormType.Form26Q)
            {
                if (sectionsList.FindIndex(item => item.TaxName == "4DA") > -1)
                {
                    sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "4DA"));
                }
                if (sectionsList.FindIndex(item => item.TaxName == "4BA") > -1)
                {
                    sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "4BA"));
                }
            }
            else if (_formType == FormType.Form27Q)
            {
                if (sectionsList.FindIndex(item => item.TaxName == "4BA") > -1)
                {
                    sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "4BA"));
                }
            }
        }

        /* Remove section 9IA for FinYear less than 2013-14 and formtype not equal to 26Q*/
        if (SessionHelper.Current.FinYear.ConvertToInt() < 2013 && _formType != FormType.Form26Q)
        {
            // Up to 2012, 9IA is removed for every form except 26Q, so 26Q keeps it in all years.
            if (sectionsList.FindIndex(item => item.TaxName == "9IA") > -1)
            {
                sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "9IA"));
            }
        }

        // Up to FinYear 2014, 26Q loses both 92D and LBB and 27Q loses only LBB. 24Q is not
        // changed by this block.
        if (Convert.ToInt32(SessionHelper.Current.FinYear) <= 2014)
        {
            if (_formType == FormType.Form26Q)
            {
                /* Remove section 92D and LBB for FinYear up to 2014-15 only for 26Q*/
                if (sectionsList.FindIndex(item => item.TaxName == "92D") > -1)
                {
                    sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "92D"));
                }
                if (sectionsList.FindIndex(item => item.TaxName == "LBB") > -1)
                {
                    sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "LBB"));
                }
            }
            else if (_formType == FormType.Form27Q)
            {
                /* Remove section LBB for FinYear up to 2014-15 only for 27Q*/
                if (sectionsList.FindIndex(item => item.TaxName == "LBB") > -1)
                {
                    sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "LBB"));
                }
            }
        }

        /* Remove section 4IC for FinYear less than 2017-18 only for 26Q*/
        if (SessionHelper.Current.FinYear.ConvertToInt() < 2017 && _formType == FormType.Form26Q)
        {
            // 4IC stays in 26Q from FinYear 2017 on.
            if (sectionsList.FindIndex(item => item.TaxName == "4IC") > -1)
            {
                sectionsList.RemoveAt(sectionsList.FindIndex(item => item.TaxName == "4IC"));
            }
        }
        #endregion

        // When 92A/92B is allowed on 24Q, a section with an empty short description is labelled
        // with TaxName instead of SectionName. For example, TaxName "92A" and Description "Salary"
        // give "92A - Salary". Entries that have a short description get the same label in both
        // branches.
        if (hdnAllow92A92B.Value == "1" && _formType == FormType.Form24Q)
        {

            var sectionList = from ts in sectionsList
                              select new
                                         {
                                             ts.SectionId,
                                             SectionName = ts.ShortDesc == string.Empty ? ts.TaxName + " - " + ts.Description : ts.SectionName + " - " + ts.ShortDesc
                                         };
            // Both dropdowns share one deferred query, so the projection runs again for each
            // DataBind.
            ddlSection.DataSource = sectionList;
            ddlViewExistingSection.DataSource = sectionList;
        }
        else
        {
            var sectionList = from ts in sectionsList
                              select new
                                         {
                                             ts.SectionId,
                                             SectionName = ts.ShortDesc == string.Empty ? ts.SectionName + " - " + ts.Description : ts.SectionName + " - " + ts.ShortDesc
                                         };
            ddlSection.DataSource = sectionList;
            ddlViewExistingSection.DataSource = sectionList;
        }
        // Values are SectionId. The "-1" placeholder matches the value LoadExistingDeductions
        // sends when no section item is selected.
        ddlSection.DataTextField = "SectionName";
        ddlSection.DataValueField = "SectionId";
        ddlSection.DataBind();
        ddlSection.Items.Insert(0, new ListItem("Select", "-1"));

        ddlViewExistingSection.DataTextField = "SectionName";
        ddlViewExistingSection.DataValueField = "SectionId";
        ddlViewExistingSection.DataBind();
        ddlViewExistingSection.Items.Insert(0, new ListItem("Select", "-1"));
    }

    private void LoadChallans(int sectionID)
    {
        // Resets challan entry by enabling the challan id box and clearing it and the total
        // amount. The challan list itself is not fetched here.
        txtChallanID.Enabled = true;
        txtChallanID.Text = string.Empty;
        txtTotalAmount.Text = string.Empty;
    }

    /// <summary>
    /// Gets one page of existing deductions filtered by the view section, the trimmed name, the
    /// show-all checkbox and the challan serial. Each dropdown falls back to -1 when nothing is
    /// selected. recordCount starts at 0, so an empty result reports zero records.
    /// </summary>
    private void LoadExistingDeductions(int pageIndex, int pageSize, out int recordCount)
    {
        recordCount = 0;
        var existingDed = new CorrectionFacade()
            .GetExistingDeductions(pageIndex, pageSize, SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter,
            ddlViewExistingSection.SelectedItem == null ? -1 : ddlViewExistingSection.SelectedItem.Value.ConvertToInt(), txtViewExisitingName.Text.Trim(),
            chkShowAllRecords.Checked, 
            ddlChaSlNo.SelectedItem == null ? -1 : Convert.ToInt32(ddlChaSlNo.SelectedItem.Value));

        // Here the rows are typed objects, not DataRows. Gross-up is read by comparing
        // GrossingUpIndicator with the string "True", so any other text shows "No".
        var dedList = (from ded in existingDed
                       select new
                       {
                           SerialNo = ded.DeductionSerialNo,
                           DeducteeName = ded.DeducteeName,
                           PAN = ded.DeducteePAN,
                           SectionName = ded.SectionName,
                           PaymentMade = ded.PaymentMade,
                           PaymentDate = ded.PaymentDate.ToString("dd/MM/yyyy"),
                           IncomeTaxRate = ded.IncomeTaxRate,
                           IncomeTax = ded.IncomeTax,
                           SurchargeRate = ded.SurchargeRate,
                           Surcharge = ded.Surcharge,
                           EducationCessRate = ded.EducationCessRate,
                           EducationCess = ded.EducationCess,
                           TaxDeductedRate = ded.TaxDeductedRate,
                           TaxDeducted = ded.TaxDeducted,
                           TaxDeductedDate = ded.TaxDeductedDate == Common.DefaultDate ? "" : ded.TaxDeductedDate.ToString("dd/MM/yyyy"),
                           ChallanNo = ded.EreturnChallanNo,
                           NonDeductionReason = ded.NonDeductionReason,
                           NonDedReasonText = GetNonDeductionReason(ded.NonDeductionReason, ded.SectionID),
                           BookEntry = ded.BookEntry ? "Yes": "No",
                           GrossUp = ded.GrossingUpIndicator == "True" ? "Yes" : "No"
                       }).ToList();

        rptrExistingDeductions.DataSource = dedList;
        rptrExistingDeductions.DataBind();
        // The total record count for paging is taken from the first row's RecordCount and stored
        // in totalDedRowCount as well as the out parameter. With no rows, totalDedRowCount is left
        // unchanged.
        if (existingDed.Count > 0)
        {
            recordCount = Convert.ToInt32(existingDed[0].RecordCount);
            totalDedRowCount = recordCount;
        }
        // With fewer than 5 rows on the page, the scroll panel shrinks to 250 px. Otherwise it
        // keeps its markup height.
        if (dedList.Count < 5)
        {
            viewExistingNavPanel.Height = Unit.Pixel(250);
        }
    }

    /// <summary>
    /// Gets one page of deductions touched by the correction. The four item strings and every
    /// search filter are passed to GetUpdatedDeductionDetails. Empty numeric boxes go through
    /// ConvertToInt or ConvertToDouble and date boxes through ConvertToDateTime. SelectedItem.Value
    /// is read directly on ddlSearchPAN and ddlSearchNonDedReason, so both need a selected item
    /// before this runs.
    /// </summary>
    private void LoadUpdatedDeductions(int pageIndex, int pageSize, string updateItems, string deleteItems,
        string excludedItems, string unlinkedDedItems)
    {
        var updatedDeductions = new CorrectionFacade().GetUpdatedDeductionDetails(pageIndex,
            pageSize, SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, updateItems, deleteItems, excludedItems, unlinkedDedItems,
                                                       txtSearchDedSerialNo.Text.Trim().ConvertToInt(), txtSearchName.Text.Trim(),
                                                       Convert.ToInt32(ddlSearchPAN.SelectedItem.Value), txtSection.Text.Trim(),
                                                       txtSearchAmountFrom.Text.Trim().ConvertToDouble(), txtSearchAmountTo.Text.Trim().ConvertToDouble(),
                                                       txtSearchPaidDateFrom.Text.ConvertToDateTime(),
                                                       txtSearchPaidDateTo.Text.ConvertToDateTime(), txtSrchTaxDeductedFrom.Text.Trim().ConvertToDouble(),
                                                       txtSrchTaxDeductedTo.Text.Trim().ConvertToDouble(),
                                                       txtSrchTaxDateFrom.Text.ConvertToDateTime(), txtSrchTaxDateTo.Text.ConvertToDateTime(),
                                                       ddlSearchNonDedReason.SelectedItem.Value.ConvertToInt());

        var dedList = (from ded in updatedDeductions
                       select new
                                  {
                                      // Status and Type map CorrectionStatus the same way, except
                                      // that Existing shows "Existing" as Status and "Add" as
                                      // Type. An unmatched status gives empty text in both.
                                      Status = ded.CorrectionStatus == CorrectionStatus.Update ? "Update" : ded.CorrectionStatus == CorrectionStatus.PANUpdate ? "PAN Update" : ded.CorrectionStatus == CorrectionStatus.Delete ? "Delete" : ded.CorrectionStatus == CorrectionStatus.Add ? "Add" : ded.CorrectionStatus == CorrectionStatus.Existing ? "Existing" : "",
                                      Type = ded.CorrectionStatus == CorrectionStatus.Update ? "Update" : ded.CorrectionStatus == CorrectionStatus.PANUpdate ? "PAN Update" : ded.CorrectionStatus == CorrectionStatus.Delete ? "Delete" : ded.CorrectionStatus == CorrectionStatus.Add ? "Add" : ded.CorrectionStatus == CorrectionStatus.Existing ? "Add" : "",
                                      SerialNo = ded.DeductionSerialNo,
                                      DeducteeName = ded.DeducteeName,
                                      PAN = ded.DeducteePAN,
                                      PaymentMade = ded.PaymentMade,
                                      PaymentDate = ded.PaymentDate.ToString("dd/MM/yyyy"),
                                      IncomeTaxRate = ded.IncomeTaxRate,
                                      IncomeTax = ded.IncomeTax,
                                      SurchargeRate = ded.SurchargeRate,
                                      Surcharge = ded.Surcharge,
                                      EducationCessRate = ded.EducationCessRate,
                                      EducationCess = ded.EducationCess,
                                      TaxDeductedRate = ded.TaxDeductedRate,
                                      TaxDeducted = ded.TaxDeducted,
                                      TaxDeductedDate = ded.TaxDeductedDate == Common.DefaultDate ? "" : ded.TaxDeductedDate.ToString("dd/MM/yyyy"),
                                      ChallanNo = ded.ChallanTotal > 0 ? ded.ChallanSerialNo.ToString() == "0" ? "" : ded.ChallanSerialNo.ToString() : "",
                                      NonDedReasonText = GetNonDeductionReason(ded.NonDeductionReason, ded.SectionID),
                                      CerNo = ded.CertNo.ToString().ToUpper(),
                                      BookEntry = ded.BookEntry ? "Yes" : "No",
                                      GrossUp = ded.GrossingUpIndicator == "True" ? "Yes" : "No"
                                  }).ToList();

        rptrUpdatedDeductions.DataSource = dedList;
        rptrUpdatedDeductions.DataBind();
        // As with the existing-deductions grid, fewer than 5 rows shrinks navPanel to 250 px.
        if (dedList.Count < 5)
        {
            navPanel.Height = Unit.Pixel(250);
        }

        // After binding, UpdatedItems is refreshed with a second facade call for the updated
        // deduction serial numbers. That call depends only on branch, form and quarter, not on the
        // page or the search filters.
        UpdatedItems = new CorrectionFacade().GetUpdatedDeductionSlNosList(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
    }
}
