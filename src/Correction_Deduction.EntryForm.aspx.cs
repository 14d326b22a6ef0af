/*
 * Code-behind handlers for a correction form that edits the deduction records of a return.
 * btnUpdate_Click reads the form controls into one eReturnDeductee and saves it through
 * CorrectionFacade. It then writes a data audit entry, refreshes the updated-deductions grid and
 * clears the form. btnRemove_Click takes a deduction back out and moves the grid to a page that
 * still exists. ddlSection_SelectedIndexChanged rebuilds the non-deduction reasons, the challan
 * list and the cash-drawn row for the chosen section. The handlers share state through hidden
 * fields (deduction serial, correction status, paging) and through editClicked, which every button
 * handler resets to 0 so that a later section change reloads challans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;

public partial class Correction_Deduction : BasePage
{
    # region BUTTON CONTROLS

    #region btnUpdate_Click
    /// <summary>
    /// Add New or Update Deduction
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event argument</param>
    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            WriteToFile("********************btnUpdate_Click***************************");
            WriteToFile("Step 1");
            // Resetting editClicked here means the next section change calls LoadChallans again
            // instead of keeping the challans loaded for an edit.
            editClicked = 0;
            // The match is on the section's display text, not its value. Any section whose text
            // contains 194LC is checked against the deductor category before anything is saved.
            if (this.ddlSection.SelectedItem.Text.Contains("194LC"))
            {
                WriteToFile("Step 2 : Before CorrectionFacade().GetCorrDeductorDetails(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter)");
                List<eReturnBatchHeader> batchHeader = new CorrectionFacade().GetCorrDeductorDetails(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
                WriteToFile("Step 3 : After CorrectionFacade().GetCorrDeductorDetails(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter)");
                // The category comes from the header row with the highest CorrectionStatus. If the
                // list is empty, First throws InvalidOperationException, which the catch below shows
                // as an alert.
                string category = batchHeader.Where(item => item.CorrectionStatus == batchHeader.Max(item1 => item1.CorrectionStatus)).First().CategoryCode;
                WriteToFile("Step 4");
                // Only categories "M" and "K" pass. Any other category stops the save with an
                // alert and builds no deductee.
                if (!category.Equals("M") && !category.Equals("K"))
                {
                    WriteToFile("Step 5");
                    ShowAlertMessage("Section code 194LC is allowed only for deductor category \"Company\" and  \"Branch/Division of company\".");
                    return;
                }
            }
            WriteToFile("Step 6");

            // Tax-rate basis, country, remittance and the deductee contact fields further down are
            // filled only when the session financial year is after 2012.
            bool Check_TDSRateAsPer = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012 ? true : false;
            eReturnDeductee deductee = new eReturnDeductee();
            bool Is_PanSame = false;
            WriteToFile("Step 7");
            if (!Is_PanSame)
            {
                WriteToFile("Step 8");
                deductee.DeductionSerialNo = Common.ConvertToInt(this.hdnDeductionSlNo.Value);
                deductee.DeducteeSerialNo = Common.ConvertToInt(this.hdnDeducteeSlNo.Value);
                deductee.DeducteePAN = this.txtPAN.Text;
                // When no serial number is typed, the name text may carry a bracketed suffix,
                // which is cut off at the last '('. For example, "ABC (X)" has its last '(' at
                // index 4, so "ABC " is stored, keeping the trailing space.
                if (this.txtSlNo.Text == string.Empty && txtName.Text.Contains('('))
                {
                    deductee.DeducteeName = txtName.Text.Substring(0, txtName.Text.LastIndexOf('('));
                }
                else
                {
                    deductee.DeducteeName = this.txtName.Text;
                }
                deductee.BranchId = SessionHelper.Current.SelectedBranchID;
                deductee.FormType = this._formType;
                deductee.Quarter = this._quarter;
                // -1 and an empty Mode are fixed values for every save from this form. They are
                // also written to the log below.
                deductee.EReturnID = -1;
                deductee.Mode = "";
                deductee.SectionID = Common.ConvertToInt(this.ddlSection.SelectedItem.Value);
                deductee.AmtCashDrawn = Common.ConvertToDouble(this.txtAmtCashDrawn.Text);
                deductee.PaymentMade = Common.ConvertToDouble(this.txtAmountOfPayment.Text);
                deductee.PaymentDate = Common.ConvertToDateTime(this.txtCreditedDate.Text);
                deductee.IncomeTax = Common.ConvertToDouble(this.txtITAmount.Text);
                deductee.Surcharge = Common.ConvertToDouble(this.txtSurchargeAmount.Text);
                deductee.SurchargeRate = Common.ConvertToDouble(this.txtSurchargeRate.Text);
                deductee.EducationCessRate = Common.ConvertToDouble(this.txtEduCessRate.Text);
                deductee.EducationCess = Common.ConvertToDouble(this.txtEduCessAmount.Text);
                deductee.TaxDeducted = Common.ConvertToDouble(this.txtTaxDeducted.Text);
                deductee.DeductedDate = Common.ConvertToDateTime(txtTaxDedDate.Text);
                deductee.IsTaxInfoEditable = chkEdit.Checked;
                deductee.NonDeductionReason = Common.ConvertToInt(this.ddlNonDeductionReason.SelectedItem.Value);
                // The income-tax rate, tax-deducted rate and book-entry flag are read only for
                // forms other than Form24Q. For Form24Q they keep whatever the new eReturnDeductee
                // holds.
                if (this._formType != FormType.Form24Q)
                {
                    deductee.IncomeTaxRate = Common.ConvertToDouble(this.txtITRate.Text);
                    deductee.TaxDeductedRate = Common.ConvertToDouble(this.txtTaxRate.Text);
                    deductee.BookEntry = this.chkBookEntry.Checked;
                }
                // Convert.ToInt32 throws on an empty or non-numeric hidden value. The catch at the
                // end then shows the exception message as an alert and nothing is saved.
                deductee.SeniorCitizen = Convert.ToInt32(hdnSeniorCitizen.Value);
                deductee.Gender = Convert.ToInt32(hdnGender.Value);
                deductee.CertNo = txtCertNo.Text.Trim().ToUpper();
                if (Check_TDSRateAsPer && this._formType == FormType.Form27Q)
                {
                    // Index 0 of the rate-type list means nothing is chosen and is stored as a
                    // space. Convert.ToChar needs a one-character value, so any other item must
                    // hold exactly one character.
                    deductee.TDSRateasPer = this.ddlRateType.SelectedIndex > 0 ? Convert.ToChar(this.ddlRateType.SelectedItem.Value) : ' ';
                    deductee.CountryID = Common.ConvertToInt(this.ddlCountries.SelectedItem.Value);
                    deductee.RemittanceID = Common.ConvertToInt(this.ddlNatureofRemittance.SelectedItem.Value);
                    deductee.AckNo = txtAckNo.Text.Trim().ToUpper();
                    deductee.emailDed = txtEmailDed.Text.Trim();
                    deductee.contactNoDed = txtContactNoDed.Text.Trim();
                    deductee.addressDed = txtAddressDed.Text.Trim();
                    deductee.identNumDed = txtIdentNumDed.Text.Trim();
                }
                // Both remark fields come from their dropdowns only for Form15CC from financial
                // year 2017 on. Convert.ToInt32 on the year throws if it is not numeric, which the
                // catch turns into an alert.
                if (this._formType == FormType.Form15CC)
                {
                    if (Convert.ToInt32(SessionHelper.Current.FinYear) >= 2017)
                    {
                        deductee.Remarks1 = this.ddlDedNonRes.SelectedValue;
                        deductee.Remarks3 = this.ddlDedPerEstaIndia.SelectedValue;
                    }
                }

                // The grossing-up flag is read from its dropdown only for Form27Q. Every other
                // form saves false.
                deductee.GrossingUp = this._formType == FormType.Form27Q ? Common.ConvertToBoolean(this.ddlGrossingUpIndicator.SelectedItem.Value) : false;
                deductee.UTN = "";

                deductee.IsPANValidatedByITD = false;
                deductee.ChallanSerialNo = Common.ConvertToInt(this.hdnChallanSlNo.Value);
                //===================CORRECTION STATUS============
                WriteToFile("Step 9");
                // The hidden status code picks the correction status. A code outside 2, 3, 4, 5
                // and 7 matches no case, so CorrectionStatus stays at the value the new object
                // starts with.
                switch (hdnCorrStatus.Value)
                {
                    case "2":
                        deductee.CorrectionStatus = CorrectionStatus.Update;
                        break;
                    case "3":
                        deductee.CorrectionStatus = CorrectionStatus.PANUpdate;
                        break;
                    case "4":
                        deductee.CorrectionStatus = CorrectionStatus.Delete;
                        break;
                    case "5":
                        deductee.CorrectionStatus = CorrectionStatus.Added;
                        break;
                    case "7":
                        deductee.CorrectionStatus = CorrectionStatus.PostedToITD;//Added For Posted To ITD correction
                        break;

                }
                WriteToFile("Step 10");
                deductee.FinancialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
                // The log lines that follow record each value under the parameter name it is
                // written to, in the order the two save procedures take them. This lets a failed
                // save be matched to its input.
                WriteToFile("Step 11 : Before CorrectionFacade().SaveCorrDeductionDetail(deductionDetail)");

                WriteToFile("1ST PROCEDURE");
                WriteToFile("@BRANCHID = " + deductee.BranchId);
                WriteToFile("@FORMID = " + deductee.FormType);
                WriteToFile("@QUARTER = " + deductee.Quarter);
                WriteToFile("@DEDUCTEESERIALNO = " + deductee.DeducteeSerialNo);
                WriteToFile("@DEDUCTEEID = " + deductee.DeducteeID);
                WriteToFile("@NAME = " + deductee.DeducteeName);
                WriteToFile("@ISAPPLICABLE26 = " + (deductee.FormType == FormType.Form26Q ? true : false));
                WriteToFile("@ISAPPLICABLE27 = " + (deductee.FormType == FormType.Form27Q ? true : false));
                WriteToFile("@PAN = " + deductee.DeducteePAN);
                WriteToFile("@LASTPAN = " + deductee.DeducteePAN);
                WriteToFile("@CODE = 1");

                WriteToFile("====================");

                WriteToFile("2ND PROCEDURE");
                WriteToFile("@DEDUCTIONSLNO = " + deductee.DeductionSerialNo);
                WriteToFile("@DEDUCTIONID = " + deductee.DeductionID);
                WriteToFile("@SECTIONID = " + deductee.SectionID);
                WriteToFile("@DEDUCTIONERETURNID = " + deductee.EReturnID);
                WriteToFile("@MODE= " + deductee.Mode);
                WriteToFile("@PAYMENTMADE = " + deductee.PaymentMade);
                WriteToFile("@PAYMENTDATE =" + deductee.PaymentDate);

                WriteToFile("@INCOMETAX = " + deductee.IncomeTax);
                WriteToFile("@INCOMETAXRATE = " + deductee.IncomeTaxRate);
                WriteToFile("@SURCHARGE = " + deductee.Surcharge);
                WriteToFile("@SURCHARGERATE = " + deductee.SurchargeRate);
                WriteToFile("@EDUCATIONCESS = " + deductee.EducationCess);
                WriteToFile("@EDUCATIONCESSRATE = " + deductee.EducationCessRate);
                WriteToFile("@ISTAXINFOEDITABLE = " + deductee.IsTaxInfoEditable);
                WriteToFile("@TAXRATE = " + deductee.TaxDeductedRate);
                WriteToFile("@TOTALDEDUCTED = " + deductee.TaxDeducted);
                // The deducted date is logged only when it differs from Common.DefaultDate, the
                // value that stands for an empty or unparsed date box.
                if (deductee.DeductedDate != Common.DefaultDate)
                {
                    WriteToFile("@DEDUCTEDDATE = " + deductee.DeductedDate);
                }
                WriteToFile("@ISBOOKENTRY = " + deductee.BookEntry);
                WriteToFile("@CHALLANSERIALNO = " + deductee.ChallanSerialNo);
                WriteToFile("@NONDEDREASON = " + deductee.NonDeductionReason);
                WriteToFile("@REMARKS = " + deductee.Remarks1);
                WriteToFile("@REMARKS3 = " + deductee.Remarks3);
                WriteToFile("@ISGROSSINGUP = " + deductee.GrossingUp);
                WriteToFile("@UTN = " + deductee.UTN);
                WriteToFile("@ISPANVALIDBYITD = " + deductee.IsPANValidatedByITD);
                WriteToFile("@CORRECTIONSTATUS = " + deductee.CorrectionStatus);
                WriteToFile("@FINYEAR = " + deductee.FinancialYear);
                WriteToFile("@CERTNO = " + deductee.CertNo);
                WriteToFile("@ACKNO = " + deductee.AckNo);
                WriteToFile("@TDSRATEASPER = " + deductee.TDSRateasPer);
                WriteToFile("@REMITTANCEID = " + deductee.RemittanceID);
                WriteToFile("@COUNTRYID = " + deductee.CountryID);

                WriteToFile("@EMAILDED = " + deductee.emailDed);
                WriteToFile("@CONTACTNODED = " + deductee.contactNoDed);
                WriteToFile("@ADDRESSDED = " + deductee.addressDed);
                WriteToFile("@IDENTNUMDED = " + deductee.identNumDed);
                WriteToFile("====================");


                // Calling the function from facade
                int result = new CorrectionFacade().SaveCorrDeductionDetail(deductee);
                // SaveCorrDeductionDetail returns 1 on success and -2 when the deductees' total
                // would exceed the challan's deposited amount. Any other value shows no message
                // and goes straight to the closing log lines.
                WriteToFile("Step 12 : : Before CorrectionFacade().SaveCorrDeductionDetail(deductionDetail)");
                WriteToFile("Result = " + result);
                if (result == 1)
                {
                    WriteToFile("Step 13");
                    #region Modifying Correction Details Status to .EditStatus for Display
                    // Correction details are moved to their edit status only when the hidden
                    // validity flag is exactly "1".
                    if(hdnIsCorrEReturnValid.Value=="1")
                    {
                    WriteToFile("Step 14 : Before UpdateCorrectionDetails();");
                        UpdateCorrectionDetails();
                    WriteToFile("Step 15 : After UpdateCorrectionDetails();");
                    }
                    #endregion

                    #region Data Audit

                    string strEntityName = string.Empty, strEntityChanges = string.Empty;
                    // The audit entity and text depend on the correction status. PostedToITD and
                    // any unmatched status leave both strings empty, and FindString then decides
                    // whether anything is written.
                    if (deductee.CorrectionStatus == CorrectionStatus.Update)
                    {
                        strEntityName = "CORRDEDUPD";
                        strEntityChanges = "Updated deduction detail for serial no " + deductee.DeductionSerialNo + ", Form Id:" + ((int)_formType) + ",Quarter:" + ((int)_quarter);
                    }
                    else if (deductee.CorrectionStatus == CorrectionStatus.Added)
                    {

                        strEntityName = "CORRDEDADD";
                        strEntityChanges = "Added deduction detail for Form Id:" + ((int)_formType) + ",Quarter:" + ((int)_quarter);
                    }
                    else if (deductee.CorrectionStatus == CorrectionStatus.Delete)
                    {

                        strEntityName = "CORRDEDDEL";
                        strEntityChanges = ("Deleted deduction detail for serial no " + deductee.DeductionSerialNo + ", Form Id:" + ((int)_formType) + ",Quarter:" + ((int)_quarter));
                    }
                    else if (deductee.CorrectionStatus == CorrectionStatus.PANUpdate)
                    {

                        strEntityName = "CORRDEDPANUPD";
                        strEntityChanges = "PAN updated deduction detail for serial no " + deductee.DeductionSerialNo + ", Form Id:" + ((int)_formType) + ",Quarter:" + ((int)_quarter);
                    }
                    // The entity name is wrapped in µ markers before the lookup. SaveDataAudit
                    // runs only when FindString returns true, so an audit entry depends on that
                    // lookup as well as on the save result.
                    if (FindString("µ" + strEntityName + "µ"))
                    {
                        new DeductorFacade().SaveDataAudit(strEntityName, SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, strEntityChanges, SessionHelper.Current.SelectedBranchID);
                    }
                    #endregion

                    ShowAlertMessage("Record saved successfully.");

                    WriteToFile("Step 16");
                    hdnisUpdated.Value = "1"; // Marking EReturnCorr dataset flag as updated to refresh page..
                    // The refresh order matters. Selections are cleared first, the grid is
                    // reloaded, the count is read, and only then is the pager status updated, so
                    // it reflects the saved row.
                    RemoveSelectedItems();
                    WriteToFile("Step 17");
                    // A page index of "0" becomes "1", so the reload below never asks for page
                    // zero.
                    hdnUpdatedDedsPageIndex.Value = (hdnUpdatedDedsPageIndex.Value == "0" ? "1" : hdnUpdatedDedsPageIndex.Value); // * Cheakin for Page Reloads..
                    WriteToFile("Step 18 : Before LoadUpdatedDeductions()");
                    LoadUpdatedDeductions(Common.ConvertToInt(hdnUpdatedDedsPageIndex.Value), Common.ConvertToInt(hdnUpdatedDedsPageSize.Value), hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);
                    WriteToFile("Step 19 : After LoadUpdatedDeductions() && Before GetDeductionsCount()");
                    int dedCount = GetDeductionsCount();
                    WriteToFile("Step 20 : After GetDeductionsCount() &&  Before UpdateStatusOfUpdatedDeds()");
                    UpdateStatusOfUpdatedDeds(Common.ConvertToInt(hdnUpdatedDedsPageIndex.Value), dedCount, Common.ConvertToInt(hdnUpdatedDedsPageSize.Value));
                    WriteToFile("Step 21: After UpdateStatusOfUpdatedDeds()");
                    // Controls are cleared only after a successful save. After a -2 result or an
                    // exception the entered values stay on the form for correction.
                    ClearAllControls();
                    WriteToFile("Step 22");
                }
                else if (result == -2)
                {
                    WriteToFile("Step 23");
                    ShowAlertMessage("Total Deposit amount of deductees is more than Challan amount actually deposited in bank.");
                }
                WriteToFile("Step 24");
            }
            else
            {
                WriteToFile("Step 25");
                ShowAlertMessage("Cannot Save the record which is already added for Pan Update Correction");
            }
            WriteToFile("Step 26");
            WriteToFile("********************btnUpdate_Click END***************************");
        }

        catch (Exception ex)
        {
            // The exception path also resets editClicked. Any failure in the steps above, such as
            // a parse error, an empty header list or a facade error, ends as an alert showing the
            // exception message.
            editClicked = 0;
            ShowAlertMessage(ex.Message);
        }
    }
    #endregion

    #region btnRemove_Click
    /// <summary>
    /// Remove Record
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event argument</param>
    protected void btnRemove_Click(object sender, EventArgs e)
    {
        // If no deduction serial is held in the hidden field, nothing else happens. Nothing is
        // removed, reloaded or cleared.
        editClicked = 0;
        if (this.hdnDeductionSlNo.Value != string.Empty)
        {
            // Only serial numbers already stored as updated corrections are removed through the
            // facade. A row that is only selected on the page is dropped from the page selection
            // and the success message is shown without a facade call.
            List<int> updatedItems = new CorrectionFacade().GetUpdatedDeductionSlNosList(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
            if (updatedItems.Exists(item => item == Common.ConvertToInt(hdnDeductionSlNo.Value)))
            {
                // The correction status is passed as a number parsed from the hidden field.
                // Common.ConvertToInt handles an empty value, unlike Convert.ToInt32.
                int result = new CorrectionFacade().RemoveCorrDeductionDetail(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, Common.ConvertToInt(hdnDeductionSlNo.Value), Common.ConvertToInt(hdnChallanSlNo.Value), Common.ConvertToInt(hdnCorrStatus.Value));
                if (result == 1)
                {
                    #region Data Audit
                    if (FindString("µCORRDEDREMµ"))
                    {
                        new DeductorFacade().SaveDataAudit
                                 ("CORRDEDREM", SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID,
                                     "Removed deduction details for, Serial No. " + hdnDeductionSlNo.Value + ", Form Id:" + ((int)_formType) + ",Quarter:" + ((int)_quarter)
                                     , SessionHelper.Current.SelectedBranchID);
                    }
                    #endregion

                    ShowAlertMessage("Record successfully removed.");
                    // The updated flag is set only after a removal the facade confirms.
                    // btnClose_Click passes it on so the status page knows to refresh.
                    hdnisUpdated.Value = "1";

                    #region Modifying Correction Details Status to .EditStatus for Display
                    if (hdnIsCorrEReturnValid.Value == "1")
                    {
                        UpdateCorrectionDetails();
                    }
                    #endregion
                }
                else if (result == -2)
                {
                    ShowAlertMessage("Total Deposit amount of deductees is more than Challan amount actually deposited in bank.");
                }
                else
                {
                    ShowAlertMessage("Removal failed.");
                }
            }
            else
            {
                ShowAlertMessage("Record successfully removed.");
                RemoveSelectedItems();
            }

            #region Move to Previous page if Paging Issue occurs after Delete
            // These conversions sit outside any try block. A non-numeric hidden page value throws
            // out of the handler instead of showing an alert.
            int updateDedsCurrentPage = Convert.ToInt32(hdnUpdatedDedsPageIndex.Value);
            int dedsPageSize = Convert.ToInt32(hdnUpdatedDedsPageSize.Value);
            int UpdateDedsCount = GetDeductionsCount();
            // Gives the number of the last page, rounding up. With 23 rows and a page size of 10:
            // 23 % 10 = 3, (23 - 3) / 10 = 2, and 1 is added for the remainder, giving page 3.
            // With 20 rows the result is 2. With 0 rows it is 0. A page size of 0 throws
            // DivideByZeroException.
            int dedsLastPageIndex = (UpdateDedsCount - (UpdateDedsCount % dedsPageSize)) / dedsPageSize + (UpdateDedsCount % dedsPageSize > 0 ? 1 : 0);
            // After a delete empties the last page, the current page moves back to the new last
            // page. For example, with 20 rows left and page 3 showing, the grid moves to page 2.
            if (updateDedsCurrentPage > dedsLastPageIndex)
            {
                updateDedsCurrentPage = dedsLastPageIndex;
                hdnUpdatedDedsPageIndex.Value = updateDedsCurrentPage.ToString();
            }
            LoadUpdatedDeductions(updateDedsCurrentPage, dedsPageSize, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);
            // The pager status uses the count taken before the reload, together with the page
            // actually loaded.
            UpdateStatusOfUpdatedDeds(updateDedsCurrentPage, UpdateDedsCount, dedsPageSize);
            #endregion

            ClearAllControls();
        }
    }
    #endregion

    #region btnClose_Click
    /// <summary>
    /// Close Button
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event argument</param>
    protected void btnClose_Click(object sender, EventArgs e)
    {
        editClicked = 0;
        // A new key is generated on each close. Every query-string value is encrypted with that
        // same key before the redirect to the status page.
        SecureRandom disp = new SecureRandom();
        string keyDisp = disp.GetRandomKey();
        Response.Redirect("~/Correction/Status.aspx?Form=" + Encrypt_Query_String_Others(_formType.ToString(), keyDisp, true) + "&Quarter=" + Encrypt_Query_String_Others(_quarter.ToString(), keyDisp, true) + "&filedDate=" + Encrypt_Query_String_Others(this.filedDate, keyDisp, true) + "&isUpdated=" + Encrypt_Query_String_Others(hdnisUpdated.Value, keyDisp, true));
    }
    #endregion

    #endregion

    #region DROPDOWN CONTROLS

    #region ddlChallanID_SelectedIndexChanged
    /// <summary>
    /// Selected index changed of Challan
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event argument</param>
    protected void ddlChallanID_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Changing the challan only reloads the challan details and does not touch the deduction
        // fields.
        LoadChallanDetail();
    }
    #endregion


    #region ddlSection_SelectedIndexChanged
    /// <summary>
    /// Selected index changed of Section
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event argument</param>
    protected void ddlSection_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Runs for any selected section, including the first item, because the only check is that
        // some index is selected.
        if (this.ddlSection.SelectedIndex >= 0)
        {

            // The hidden field keeps the chosen section's value for use after this event.
            hdnSectionID.Value = this.ddlSection.SelectedValue;
            // Section values for which non-deduction reason "1" is kept from financial year 2013
            // on. For all other sections that reason is removed below.
            string[] exceptionPanSections = new string[] { "1", "2", "3", "4", "5", "8", "9", "13", "14", "15", "16", "17", "22", "23", "24" };

            #region To Be Removed

            // Removes the first existing SectionID entry before adding the current one. Repeated
            // section changes therefore leave a single up-to-date SectionID parameter for the
            // autocomplete lookups.
            if (SessionHelper.Current.AutoCompleteParameterList.FindIndex(item => item.DisplayName == AutoCompleteParameterEnum.SectionID) > -1)
            {
                SessionHelper.Current.AutoCompleteParameterList.RemoveAt(SessionHelper.Current.AutoCompleteParameterList.FindIndex(item => item.DisplayName == AutoCompleteParameterEnum.SectionID));
            }
            SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter
            {
                DisplayName = AutoCompleteParameterEnum.SectionID,
                Value = this.ddlSection.SelectedValue
            });
            #endregion

            // The reason list is reloaded in full first. The blocks below then remove or re-add
            // single reasons by value, depending on the section and the financial year.
            LoadNonDeductionReason();

            //=================NON DED REASON==================================
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2011)
            {
                // From financial year 2012 on, section value "27" loses reason "3". Any other
                // section gets the full list again if "3" is missing.
                if (this.ddlSection.SelectedValue == "27")
                {
                    if (this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("3")) != -1)
                    {
                        this.ddlNonDeductionReason.Items.RemoveAt(this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("3")));
                    }
                }
                else
                {
                    if (this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("3")) == -1)
                    {
                        LoadNonDeductionReason();
                    }
                }
            }

            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                // Sections outside the list above lose reason "1". Sections in the list get it
                // back at position 1 if it is missing, so it shows right after the first item.
                if (!exceptionPanSections.Contains(this.ddlSection.SelectedValue))
                {
                    if (this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("1")) != -1)
                    {
                        this.ddlNonDeductionReason.Items.RemoveAt(this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("1")));
                    }
                }
                else
                {
                    if (this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("1")) == -1)
                    {
                        this.ddlNonDeductionReason.Items.Insert(1, new ListItem(@"LOWER DEDUCTION/NO DEDUCTION U/S 197", "1"));
                    }
                }
            }

            // For section value "16" from financial year 2017 on, reason "2" is replaced with a
            // new item at position 2. Insert needs at least two items already in the list, or it
            // throws ArgumentOutOfRangeException.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2017 && this.ddlSection.SelectedValue == "16")
            {
                if (this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("2")) != -1)
                {
                    this.ddlNonDeductionReason.Items.RemoveAt(this.ddlNonDeductionReason.Items.IndexOf(this.ddlNonDeductionReason.Items.FindByValue("2")));
                }
                ddlNonDeductionReason.Items.Insert(2, new ListItem(@"LOWER/NO DEDUCTION ON ACCOUNT OF BUSINESS OF OPERATION OF CALL CENTRE", "2"));
            }



            #region Trying for Challan Issue
            // Challans are reloaded for the new section only when no edit is in progress. While
            // editing, the challan loaded with the record stays selectable.
            if (editClicked == 0)
            {
                LoadChallans(Common.ConvertToInt(ddlSection.SelectedItem.Value));
            }

            // && binds tighter than ||, so the cash-drawn row appears for a 194N section in
            // financial year 2019 from Q2 on, or in any later year. For example, 2019 Q1 hides it
            // and 2020 Q1 shows it.
            if (ddlSection.SelectedItem.Text.Contains("194N") && (Common.ConvertToInt(SessionHelper.Current.FinYear) == 2019 && _quarter >= Quarter.Q2 || Common.ConvertToInt(SessionHelper.Current.FinYear) > 2019))
            {
                trAmtCashDrawn.Visible = true;
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "CalculateValues", "CalculateValues();", true);
            }
            else
            {
                // Hiding the row also clears its amount, so a value typed for a 194N section is
                // not saved under another section.
                txtAmtCashDrawn.Text = string.Empty;
                trAmtCashDrawn.Visible = false;
                // Both branches register the same CalculateValues startup script under one key, so
                // the totals are recalculated on the client whether the row is shown or hidden.
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "CalculateValues", "CalculateValues();", true);
            }

            #endregion

        }
    }
    #endregion

    #endregion

    #region btnViewExisting_Click
    /// <summary>
    /// View existing entries
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">event argument</param>
    protected void btnViewExisting_Click(object sender, EventArgs e)
    {
        editClicked = 0;
        // View index 1 is the existing-deductions list. The entry form stays in the view set but
        // is not shown.
        mvDeduction.ActiveViewIndex = 1;
        // The exclude-details checkbox is shown only when the show-all checkbox is hidden.
        chkShowExcludeDedDetails.Visible = !chkShowAllRecords.Visible;

            // Every filter and both pagers are reset, so the list always opens unfiltered on page
            // 1 with 10 rows.
            ddlViewExistingSection.SelectedIndex = 0;
            ddlChaSlNo.SelectedIndex = 0;
            txtViewExisitingName.Text = string.Empty;
            chkShowAllRecords.Checked = false;
            chkShowExcludeDedDetails.Checked = false;
            chkShowUnlinkDedDetails.Checked = false;
            ddlCorrectionType.SelectedIndex = 0;
            hdnViewExistingPageIndex.Value = "1";
            hdnViewExistingPageSize.Value = "10";
            hdnUpdatedDedsPageIndex.Value = "1";
        
        int recordCount = 0;
        // The hard-coded 1 and 10 match the hidden paging values set just above. The record count
        // comes back through the out parameter and is passed to UpdateStatus.
        LoadExistingDeductions(1, 10, out recordCount);
        UpdateStatus(Common.ConvertToInt(hdnViewExistingPageIndex.Value), recordCount, Common.ConvertToInt(hdnViewExistingPageSize.Value));
        ShowSelectionControls(true);
        ddlCorrectionType.Enabled = true;
    }
    #endregion

}
