/*
 * Lets a user pick deductions from a list and load one into an edit form as a correction. A
 * repeater's Edit command takes a serial number and reads hidden fields to decide which of three
 * lookups supplies the record. The record's values then fill the form, and form type, financial
 * year and correction status decide which controls are shown or enabled. The check boxes switch
 * the existing-deductions list between excluded, normal and all-records modes and reset paging.
 * Add All writes the matching serial numbers into the comma-separated hidden field for the current
 * mode, and Create All later sends the excluded list or the whole set to CorrectionFacade. Those
 * hidden fields hold the selections across postbacks.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Data;
using System.Data.SqlClient;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using AjaxControlToolkit;
using Jalsano.WebLicense;

public partial class Correction_Deduction : BasePage
{
    /// <summary>
    /// Runs for commands from rows of the updated-deductions repeater, where CommandArgument
    /// carries the deduction serial number. An empty argument does nothing. For any other argument
    /// the row's correction-type label text is first mapped to a CorrectionStatus number in
    /// hdnCorrStatus, whatever the command name. Only the Edit command then loads the record. Any
    /// exception is logged, clears the form and shows an alert.
    /// </summary>
    protected void rptrUpdatedDeductions_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        try
        {
            // Each WriteToFile call only writes a trace line. The numbered step messages record
            // how far the load got before an exception, and the catch block logs that exception's
            // message.
            WriteToFile("*******************Inside rptrUpdatedDeductions_ItemCommand************************************");
            if (e.CommandArgument.ToString() != "")
            {
                // If the label text matches none of these five cases, hdnCorrStatus keeps the
                // value it already held, so the checks further down use that earlier status.
                switch (((Label)e.Item.FindControl("lblCorrType")).Text)
                {
                    case "Update":
                        hdnCorrStatus.Value = ((int)CorrectionStatus.Update).ToString();
                        break;
                    case "PAN Update":
                        hdnCorrStatus.Value = ((int)CorrectionStatus.PANUpdate).ToString();
                        break;
                    case "Delete":
                        hdnCorrStatus.Value = ((int)CorrectionStatus.Delete).ToString();
                        break;
                    case "Add":
                        hdnCorrStatus.Value = ((int)CorrectionStatus.Add).ToString();
                        break;
                    case "Existing":
                        hdnCorrStatus.Value = ((int)CorrectionStatus.Existing).ToString();
                        break;
                }

                if (e.CommandName == "Edit")
                {
                    // The flag is set before loading starts and is reset to 0 in the catch block
                    // if loading fails.
                    editClicked = 1;

                    WriteToFile("ButtonEdit - START");
                    WriteToFile("Step 1");
                    // Excluded and unlinked serial numbers are kept as comma-separated text in
                    // hidden fields, filled by btnViewExistingAddAll_Click, and are read here as
                    // integer lists.
                    List<int> excludedItems = GetIntList(hdnExcludedItems.Value);
                    WriteToFile("Step 2");
                    List<int> unlinkedDedItems = GetIntList(hdnUnlinkedDedItems.Value);
                    WriteToFile("Step 3");
                    // The excluded list is always checked. The unlinked list is checked only for
                    // Add corrections, and for any other status the unlinked flag is forced to
                    // "0".
                    hdnIsExcludedDed.Value = (excludedItems.Contains(Common.ConvertToInt(e.CommandArgument.ToString())) ? "1" : "0");
                    if (hdnCorrStatus.Value == ((int)CorrectionStatus.Add).ToString())
                        hdnIsUnlinkedDed.Value = (unlinkedDedItems.Contains(Common.ConvertToInt(e.CommandArgument.ToString())) ? "1" : "0");
                    else
                        hdnIsUnlinkedDed.Value = "0";
                    // Exactly one of three facade lookups fills the record, each taking branch,
                    // form type, quarter and serial number. Excluded is tested before unlinked, so
                    // it wins when both flags are "1", and the normal deduction detail is the
                    // fallback. A null result skips all of the form filling below.
                    Jalsano.TDS.BusinessObjects.EReturn.eReturnDeductee currentRecord = null;
                    WriteToFile("Step 4");
                    if (hdnIsExcludedDed.Value == "1")
                    {
                        WriteToFile("Step 5 - 1 : Before CorrectionFacade().GetExcludedDeductionDetail()");
                        currentRecord = new CorrectionFacade().GetExcludedDeductionDetail(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, Common.ConvertToInt(e.CommandArgument.ToString()));
                        WriteToFile("Step 5 - 2 : After CorrectionFacade().GetExcludedDeductionDetail()");
                    }
                    else if (hdnIsUnlinkedDed.Value == "1")
                    {
                        WriteToFile("Step 6 - 1 : Before CorrectionFacade().GetUnlinkedDeductions()");
                        currentRecord = new CorrectionFacade().GetUnlinkedDeductions(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, Common.ConvertToInt(e.CommandArgument.ToString()));
                        WriteToFile("Step 6 - 2 : After CorrectionFacade().GetUnlinkedDeductions()");
                    }
                    else
                    {
                        WriteToFile("Step 7 - 1 : Before CorrectionFacade().GetDeductionDetail()");
                        currentRecord = new CorrectionFacade().GetDeductionDetail(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, Common.ConvertToInt(e.CommandArgument.ToString()));
                        WriteToFile("Step 7 - 2 : After CorrectionFacade().GetDeductionDetail()");
                    }

                    if (currentRecord != null)
                    {
                        // Asks for a branch code using the record's return ID and challan number.
                        // A non-empty code shows the note row naming that branch, and an empty
                        // code leaves the note row as it was.
                        if (ABConcept == true)
                        {
                            WriteToFile("Step 8 - 1 : Before CorrectionFacade().GetRTBranchCodeForCorrection()");
                            WriteToFile("Branchid : " + SessionHelper.Current.SelectedBranchID.ToString());
                            WriteToFile("formid : " + ((int)this._formType).ToString());
                            WriteToFile("_quarter : " + ((int)this._quarter).ToString());
                            WriteToFile("EReturnID : " + currentRecord.EReturnID.ToString());
                            WriteToFile("EreturnChallanNo : " + currentRecord.EreturnChallanNo.ToString());

                            string rtBranchCode = new CorrectionFacade().GetRTBranchCodeForCorrection(Convert.ToInt32(SessionHelper.Current.SelectedBranchID), (int)_formType, (int)_quarter, currentRecord.EReturnID, currentRecord.EreturnChallanNo);
                            WriteToFile("Step 8 - 2  : After CorrectionFacade().GetRTBranchCodeForCorrection()");
                            WriteToFile("rtBranchCode = " + rtBranchCode);
                            if (rtBranchCode.Length > 0)
                            {
                                this.rwNote.Visible = true;
                                this.lblmsg.Text = "Deduction is under " + rtBranchCode + " branch.";
                            }
                            WriteToFile("Step 8 - 3");
                        }


                        WriteToFile("Step 9 - 1");
                        // Hidden fields keep the serial numbers and the gender and senior-citizen
                        // values across postbacks, since they have no visible control here.
                        hdnDeductionSlNo.Value = Convert.ToString(currentRecord.DeductionSerialNo);
                        hdnDeducteeSlNo.Value = Convert.ToString(currentRecord.DeducteeSerialNo);
                        hdnGender.Value = currentRecord.Gender.ToString();
                        hdnSeniorCitizen.Value = currentRecord.SeniorCitizen.ToString();
                        txtSlNo.Text = Convert.ToString(currentRecord.DeductionSerialNo);
                        txtName.Text = currentRecord.DeducteeName;
                        // If the record's section is not in the list, FindByValue gives null and
                        // IndexOf gives -1, which clears the selection. hdnSectionID then receives
                        // the empty SelectedValue.
                        ddlSection.SelectedIndex = ddlSection.Items.IndexOf(ddlSection.Items.FindByValue(currentRecord.SectionID.ToString()));
                        hdnSectionID.Value = ddlSection.SelectedValue;
                        txtPAN.Text = currentRecord.DeducteePAN;
                        WriteToFile("Step 9 - 2");

                        // This test reads the page's _formType. The later form tests read the
                        // record's own FormType instead.
                        if (this._formType != FormType.Form24)
                        {
                            WriteToFile("Step 10 - 1 : Before GetNonEmployeeDetail()");
                            GetNonEmployeeDetail();
                            WriteToFile("Step 10 - 2 :  After GetNonEmployeeDetail()");
                        }
                        // The first Correction entry in the session's auto-complete list is
                        // removed before a new one carrying the current section value is appended,
                        // so repeated edits replace that entry rather than piling up copies.
                        if (SessionHelper.Current.AutoCompleteParameterList.FindIndex(item => item.DisplayName == AutoCompleteParameterEnum.Correction) > -1)
                        {
                            WriteToFile("Step 11 - 1");
                            SessionHelper.Current.AutoCompleteParameterList.RemoveAt(SessionHelper.Current.AutoCompleteParameterList.FindIndex(item => item.DisplayName == AutoCompleteParameterEnum.Correction));
                            WriteToFile("Step 11 - 2");
                        }
                        WriteToFile("Step 12 - 1");
                        SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter() { DisplayName = AutoCompleteParameterEnum.Correction, Value = ddlSection.SelectedValue });
                        WriteToFile("Step 12 - 2");

                        // The match is on the selected section's display text. For other sections
                        // the row is hidden and the cash-drawn box is not refilled, so it keeps
                        // whatever text it had.
                        if (ddlSection.SelectedItem.Text.Contains("194N"))
                        {
                            trAmtCashDrawn.Visible = true;
                            txtAmtCashDrawn.Text = System.Convert.ToString(currentRecord.AmtCashDrawn).FormatString();
                        }
                        else
                        {
                            trAmtCashDrawn.Visible = false;
                        }


                        txtAmountOfPayment.Text = System.Convert.ToString(currentRecord.PaymentMade).FormatString();
                        // Dates are shown day first; for example, 5 March 2018 becomes 05/03/2018.
                        txtCreditedDate.Text = currentRecord.PaymentDate.ToString("dd/MM/yyyy");
                        txtITAmount.Text = System.Convert.ToString(currentRecord.IncomeTax).FormatString();
                        txtSurchargeRate.Text = System.Convert.ToString(currentRecord.SurchargeRate).FormatString();
                        txtSurchargeAmount.Text = System.Convert.ToString(currentRecord.Surcharge).FormatString();
                        txtEduCessRate.Text = System.Convert.ToString(currentRecord.EducationCessRate).FormatString();
                        txtEduCessAmount.Text = System.Convert.ToString(currentRecord.EducationCess).FormatString();
                        // This check box decides, further down, whether the tax amount boxes for
                        // the record's form type are enabled or disabled.
                        chkEdit.Checked = currentRecord.IsTaxInfoEditable;
                        WriteToFile("Step 13");
                        // Rate fields and the book-entry box are filled only for records that are
                        // not Form24, and otherwise keep their earlier contents.
                        if (currentRecord.FormType != FormType.Form24)
                        {
                            WriteToFile("Step 14 - 1");
                            txtITRate.Text = System.Convert.ToString(currentRecord.IncomeTaxRate).FormatString();
                            txtTaxRate.Text = System.Convert.ToString(currentRecord.TaxDeductedRate).FormatString();
                            chkBookEntry.Checked = currentRecord.BookEntry;
                            WriteToFile("Step 14 - 2");
                        }
                        WriteToFile("Step 15");
                        txtTaxDeducted.Text = System.Convert.ToString(currentRecord.TaxDeducted).FormatString();
                        // A tax-deducted date equal to Common.DefaultDate counts as no date and is
                        // shown blank. The comparison uses the formatted day strings, so the time
                        // of day is ignored.
                        txtTaxDedDate.Text = (currentRecord.TaxDeductedDate.ToString("dd/MM/yyyy") == Common.DefaultDate.ToString("dd/MM/yyyy") ? "" : currentRecord.TaxDeductedDate.ToString("dd/MM/yyyy"));
                        // The date box is greyed (#E5E5E5) when the tax-deducted text is non-empty
                        // and white otherwise, so its colour follows what FormatString returned
                        // for the amount.
                        txtTaxDedDate.BackColor = (txtTaxDeducted.Text != "" ? System.Drawing.Color.FromName("#E5E5E5") : System.Drawing.Color.FromName("White"));
                        WriteToFile("Step 16");
                        // With chkEdit on, the cess box is enabled for Form24, and the income tax,
                        // surcharge and cess boxes are enabled for Form26 and Form27. With it off,
                        // the same boxes are disabled. Other form types leave these boxes
                        // untouched.
                        if (this.chkEdit.Checked == true)
                        {
                            WriteToFile("Step 17 - 1");
                            if (currentRecord.FormType == FormType.Form24)
                            {
                                WriteToFile("Step 17 - 2");
                                txtEduCessAmount.Enabled = true;
                            }
                            if (currentRecord.FormType == FormType.Form26 || currentRecord.FormType == FormType.Form27)
                            {
                                WriteToFile("Step 17 - 3");
                                txtITAmount.Enabled = true;
                                txtSurchargeAmount.Enabled = true;
                                txtEduCessAmount.Enabled = true;
                                WriteToFile("Step 17 - 4");
                            }
                        }
                        else
                        {
                            WriteToFile("Step 18 - 1");
                            if (currentRecord.FormType == FormType.Form24)
                            {
                                txtEduCessAmount.Enabled = false;
                            }
                            WriteToFile("Step 18 - 2");
                            if (currentRecord.FormType == FormType.Form26 || currentRecord.FormType == FormType.Form27)
                            {
                                WriteToFile("Step 19 - 1");
                                txtITAmount.Enabled = false;
                                txtSurchargeAmount.Enabled = false;
                                txtEduCessAmount.Enabled = false;
                                WriteToFile("Step 19 - 2");
                            }
                        }
                        WriteToFile("Step 20");
                        // The challan serial number is always stored, but it is shown only when
                        // ChallanTotal is positive. For example, a total of 0 gives an empty box
                        // while hdnChallanSlNo still holds the number.
                        hdnChallanSlNo.Value = currentRecord.ChallanSerialNo.ToString();
                        txtChallanID.Text = (currentRecord.ChallanTotal > 0 ? currentRecord.ChallanSerialNo.ToString() : string.Empty);
                        txtTotalAmount.Text = System.Convert.ToString(currentRecord.ChallanTotal).FormatString();
                        hdnChallanSectionID.Value = currentRecord.ChallanSectionID.ToString();
                        WriteToFile("Step 21 - 1");
                        // The reason list is loaded first, because both the optional extra item
                        // and the record's selection below act on its items.
                        LoadNonDeductionReason();

                        WriteToFile("Step 22");
                        // Applies only for financial year 2017 or later, Form26 and section value
                        // "16". Any existing item with value "2" is removed before the insert, so
                        // the list never holds two of them.
                        if ((Common.ConvertToInt(SessionHelper.Current.FinYear) >= 2017) && currentRecord.FormType == FormType.Form26 && ddlSection.SelectedValue == "16")
                        {
                            WriteToFile("Step 22 - 1");
                            if (ddlNonDeductionReason.Items.IndexOf(ddlNonDeductionReason.Items.FindByValue("2")) != -1)  //check and remove if ND2 item is alreday present
                            {
                                WriteToFile("Step 22 - 2");
                                ddlNonDeductionReason.Items.RemoveAt(ddlNonDeductionReason.Items.IndexOf(ddlNonDeductionReason.Items.FindByValue("2")));
                                WriteToFile("Step 22 - 3");
                            }
                            // Inserting at position 2 needs at least two items already in the
                            // list. Otherwise Insert throws, and the catch block clears the form.
                            ddlNonDeductionReason.Items.Insert(2, new ListItem("LOWER/NO DEDUCTION ON ACCOUNT OF BUSINESS OF OPERATION OF CALL CENTRE", "2"));
                            WriteToFile("Step 22 - 4");
                        }
                        WriteToFile("Step 23");
                        // A reason that is not in the list leaves no selection. The dropdown can
                        // be changed only for CreateNewAccrual records.
                        ddlNonDeductionReason.SelectedIndex = ddlNonDeductionReason.Items.IndexOf(ddlNonDeductionReason.Items.FindByValue(currentRecord.NonDeductionReason.ToString()));
                        ddlNonDeductionReason.Enabled = (currentRecord.CorrectionStatus == CorrectionStatus.CreateNewAccrual);
                        WriteToFile("Step 24");


                        this.txtCertNo.Text = currentRecord.CertNo;

                        // For Form27EQ from 2017 on, the two remark values select their dropdowns.
                        // The second one is disabled only when its match is the first item. An
                        // unmatched value gives index -1, which leaves it enabled.
                        if (this._formType == FormType.Form27EQ && Convert.ToInt32(SessionHelper.Current.FinYear) >= 2017)
                        {
                            WriteToFile("Step 25 - 1");
                            ddlDedNonRes.SelectedIndex = ddlDedNonRes.Items.IndexOf(ddlDedNonRes.Items.FindByValue(currentRecord.Remarks1.ToString()));
                            ddlDedPerEstaIndia.SelectedIndex = ddlDedPerEstaIndia.Items.IndexOf(ddlDedPerEstaIndia.Items.FindByValue(currentRecord.Remarks3.ToString()));

                            if (ddlDedPerEstaIndia.SelectedIndex == 0)
                            {
                                ddlDedPerEstaIndia.Enabled = false;
                            }
                            else
                            {
                                ddlDedPerEstaIndia.Enabled = true;
                            }
                            WriteToFile("Step 25 - 2");
                        }

                        if (currentRecord.FormType == FormType.Form27)
                        {
                            WriteToFile("Step 26 - 1");
                            // Only the exact string "True" picks the first grossing-up item, and
                            // any other text picks the second. The dropdown is locked for Delete
                            // corrections.
                            ddlGrossingUpIndicator.SelectedIndex = (currentRecord.GrossingUpIndicator == "True" ? 0 : 1);
                            ddlGrossingUpIndicator.Enabled = (this.hdnCorrStatus.Value != ((int)CorrectionStatus.Delete).ToString());
                            WriteToFile("Step 26 - 2");
                            // A space in TDSRateasPer selects the first rate type. Any other
                            // character is matched by value, and no match clears the selection.
                            ddlRateType.SelectedIndex = (currentRecord.TDSRateasPer != ' ' ? ddlRateType.Items.IndexOf(ddlRateType.Items.FindByValue(currentRecord.TDSRateasPer.ToString())) : 0);
                            txtAckNo.Text = currentRecord.AckNo;
                            ddlNatureofRemittance.SelectedIndex = ddlNatureofRemittance.Items.IndexOf(ddlNatureofRemittance.Items.FindByValue(currentRecord.RemittanceID.ToString()));
                            ddlCountries.SelectedIndex = ddlCountries.Items.IndexOf(ddlCountries.Items.FindByValue(currentRecord.CountryID.ToString()));

                            WriteToFile("Step 26 - 3");
                            // Each contact field shows an empty string when the record holds
                            // DBNull and its ToString text otherwise.
                            txtEmailDed.Text = (Convert.IsDBNull(currentRecord.emailDed) ? "" : currentRecord.emailDed.ToString());
                            txtContactNoDed.Text = (Convert.IsDBNull(currentRecord.contactNoDed) ? "" : currentRecord.contactNoDed.ToString());
                            txtAddressDed.Text = (Convert.IsDBNull(currentRecord.addressDed) ? "" : currentRecord.addressDed.ToString());
                            txtIdentNumDed.Text = (Convert.IsDBNull(currentRecord.identNumDed) ? "" : currentRecord.identNumDed.ToString());
                        }
                        WriteToFile("Step 27");
                        // The nil flag depends on whether FormatString returned empty text for the
                        // challan total, not on a direct comparison of ChallanTotal with zero.
                        hdnIsNilChallan.Value = System.Convert.ToString(currentRecord.ChallanTotal).FormatString() == string.Empty ? "Y" : "N";
                        WriteToFile("Step 27 - 1");
                        // -1 and 0 both mean no linked challan, and the challan number cannot be
                        // typed. With a linked challan it can be typed only for Add (5) or
                        // Existing (7) corrections.
                        if (hdnChallanSlNo.Value != "-1" && hdnChallanSlNo.Value != "0")
                        {
                            ddlSection.Enabled = true;
                            txtChallanID.Enabled = ((hdnCorrStatus.Value == ((int)CorrectionStatus.Add).ToString() || hdnCorrStatus.Value == ((int)CorrectionStatus.Existing).ToString()) ? true : false);
                        }
                        else
                        {
                            ddlSection.Enabled = true;
                            txtChallanID.Enabled = false;
                        }
                        WriteToFile("Step 28");
                        // Delete corrections disable the editing controls. For other statuses and
                        // any year except 2009, the PAN-not-available setup is used only when the
                        // reason dropdown sits at index 3 and the tax-deducted rate is 20. Index 3
                        // counts positions in the list after the optional insertion above, so it
                        // depends on that list's order. Every other case enables the controls
                        // normally.
                        if (hdnCorrStatus.Value == ((int)CorrectionStatus.Delete).ToString())
                        {
                            WriteToFile("Step 28 - 1");
                            EnableDisableControls(false);
                            WriteToFile("Step 28 - 2");
                        }
                        else
                        {
                            if (_financialYear != 2009)
                            {
                                WriteToFile("Step 29 - 1");
                                if (ddlNonDeductionReason.SelectedIndex == 3 && currentRecord.TaxDeductedRate == 20)
                                {
                                    WriteToFile("Step 29 - 2");
                                    EnableDisableControlsForPANNotAvailable(true);
                                    WriteToFile("Step 29 - 3");
                                }
                                else
                                {
                                    WriteToFile("Step 29 - 4");
                                    EnableDisableControls(true);
                                    WriteToFile("Step 29 - 5");
                                }
                            }
                            else
                            {
                                WriteToFile("tep 29 - 6");
                                EnableDisableControls(true);
                                WriteToFile("Step 29 - 7");
                            }
                        }
                        WriteToFile(" Step 30");
                        // The client function SetNonDedReason is queued to run when the page loads
                        // after this postback. The fixed key stops it from being registered twice
                        // in one response.
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "SetNonDedReason", "SetNonDedReason();", true);
                        WriteToFile(" Step 31");
                    }
                    WriteToFile(" Step 32");
                }
                WriteToFile(" Step 33");
            }
            WriteToFile(" Step 34");
        }
        catch (Exception ex)
        {
            WriteToFile("Exception : " + ex.Message);
            // The form is cleared, so no half-loaded record is left in it, and the failure is shown.
            editClicked = 0;
            ClearAllControls();
            ShowAlertMessage(ex.Message);
        }
        WriteToFile("**************************End Repeter BtnEdit***************************************");
    }

    /// <summary>
    /// Header and data cells get the same visibility rules, so the columns stay aligned. Rate and
    /// book-entry columns are hidden for Form24, grossing-up is shown only for Form27, and the
    /// certificate column is shown only for financial years after 2012.
    /// </summary>
    protected void rptrUpdatedDeductions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        bool displayCertNo = Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012;
        if (e.Item.ItemType == ListItemType.Header)
        {
            ((HtmlTableCell)e.Item.FindControl("ITRateHeader")).Visible = (this._formType == FormType.Form24 ? false : true);
            ((HtmlTableCell)e.Item.FindControl("TaxRateHeader")).Visible = (this._formType == FormType.Form24 ? false : true);
            ((HtmlTableCell)e.Item.FindControl("BookEntryHeader")).Visible = (this._formType == FormType.Form24 ? false : true);
            ((HtmlTableCell)e.Item.FindControl("GrossingUpHeader")).Visible = this._formType == FormType.Form27;
            ((HtmlTableCell)e.Item.FindControl("thCertNo")).Visible = displayCertNo;
        }
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            ((HtmlTableCell)e.Item.FindControl("ITRateData")).Visible = (this._formType == FormType.Form24 ? false : true);
            ((HtmlTableCell)e.Item.FindControl("TaxRateData")).Visible = (this._formType == FormType.Form24 ? false : true);
            ((HtmlTableCell)e.Item.FindControl("BookEntryData")).Visible = (this._formType == FormType.Form24 ? false : true);
            ((HtmlTableCell)e.Item.FindControl("GrossingUpData")).Visible = (this._formType == FormType.Form27);
            ((HtmlTableCell)e.Item.FindControl("tdCertNo")).Visible = displayCertNo;

            // Each data row's correction-type label turns red when its serial number is in the
            // update, delete or unlinked hidden lists, and dark green otherwise. The lblCorr
            // label, when present, follows the same colour.
            foreach (Control c in e.Item.Controls)
            {
                if (c.ID == "lblCorrType")
                {
                    try
                    {
                        int slNo;
                        // A serial label that fails to parse leaves slNo at 0. Joining "3,7", ""
                        // and "12" gives "3,7,,12", which splits into 3, 7, an empty entry and 12.
                        // The empty entry never equals a number's text.
                        int.TryParse(((Label)e.Item.FindControl("lblDedSerialNo")).Text, out slNo);
                        var combo = hdnUpdateItems.Value + "," + hdnDelete.Value + "," + hdnUnlinkedDedItems.Value;
                        var arrayofitems = combo.Split(',');
                        if (arrayofitems.Contains(slNo.ToString()))
                        {
                            if (((Label)e.Item.FindControl("lblCorr")) != null)
                            {
                                ((Label)e.Item.FindControl("lblCorr")).ForeColor = System.Drawing.Color.Red;
                            }
                            ((Label)c).ForeColor = System.Drawing.Color.Red;
                        }
                        else
                        {
                            if (((Label)e.Item.FindControl("lblCorr")) != null)
                            {
                                ((Label)e.Item.FindControl("lblCorr")).ForeColor = System.Drawing.Color.DarkGreen;
                            }
                            ((Label)c).ForeColor = System.Drawing.Color.DarkGreen;
                        }
                    }
                    catch { }
                }
            }
        }
    }

    /// <summary>
    /// Both branches reset paging to page 1 with 10 rows. Turning the box on locks the unlinked box
    /// and the correction type, lists the excluded deductions and counts them with the same section
    /// and name filters, and shows Create All instead of Add All. Turning it off while show-all is
    /// off restores those controls, resets the correction type to its first item and reloads
    /// existing deductions, which also returns the count. The pager is refreshed only when show-all
    /// is off.
    /// </summary>
    protected void chkShowExcludeDedDetails_CheckedChanged(object sender, EventArgs e)
    {
        hdnViewExistingPageIndex.Value = "1";
        hdnViewExistingPageSize.Value = "10";
        int recordsCount = 0;
        if (chkShowExcludeDedDetails.Checked == true)
        {
            chkShowUnlinkDedDetails.Enabled = false;
            ddlCorrectionType.Enabled = false;
            ShowExcludedDeductionDetails(1, 10);

            // A missing section selection is passed as -1, matching the filter used by the Add All
            // lookup.
            recordsCount = new CorrectionFacade().GetExcludedDeductionDetailsCount(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, ddlViewExistingSection.SelectedItem == null ? -1 : Common.ConvertToInt(ddlViewExistingSection.SelectedItem.Value), txtViewExisitingName.Text.Trim());
            btnCreateAll.Visible = true;
            btnViewExistingAddAll.Visible = false;
        }
        else if (!chkShowAllRecords.Checked)
        {
            chkShowUnlinkDedDetails.Enabled = true;
            ddlCorrectionType.Enabled = true;
            ddlCorrectionType.SelectedIndex = 0;

            LoadExistingDeductions(1, 10, out recordsCount);

            btnCreateAll.Visible = false;
            btnViewExistingAddAll.Visible = true;
        }

        if (!chkShowAllRecords.Checked)
        {
            UpdateStatus(Common.ConvertToInt(hdnViewExistingPageIndex.Value), recordsCount, Common.ConvertToInt(hdnViewExistingPageSize.Value));
        }
    }

    /// <summary>
    /// Reloads the stored page of either all existing deductions or the normal view, then refreshes
    /// the pager from the view's row count. While show-all is on, the selection controls are hidden
    /// and the correction type is locked.
    /// </summary>
    protected void chkShowAllRecords_CheckedChanged(object sender, EventArgs e)
    {
        if (chkShowAllRecords.Checked)
        {
            LoadAllExistingDeductions(Common.ConvertToInt(hdnViewExistingPageIndex.Value), Common.ConvertToInt(hdnViewExistingPageSize.Value));
        }
        else
        {
            LoadViewExistingRecords(Common.ConvertToInt(hdnViewExistingPageIndex.Value), Common.ConvertToInt(hdnViewExistingPageSize.Value));
        }

        UpdateStatus(Common.ConvertToInt(hdnViewExistingPageIndex.Value), GetViewExistingRowCount(), Common.ConvertToInt(hdnViewExistingPageSize.Value));
        ShowSelectionControls(!chkShowAllRecords.Checked);
        ddlCorrectionType.Enabled = !chkShowAllRecords.Checked;
    }

    /// <summary>
    /// With an empty existing-deductions repeater, this only shows an alert. Otherwise it switches
    /// to the table view before creating anything. Excluded mode is checked first and wins when
    /// both boxes are ticked. In that mode a failure returns early, leaving the selections and
    /// navigation as they are, and success clears hdnExcludedItems. In show-all mode a failure is
    /// only reported, and the method carries on to clear the selections and hide the pager.
    /// </summary>
    protected void btnCreateAll_Click(object sender, EventArgs e)
    {
        if (rptrExistingDeductions.Items.Count > 0)
        {
            mvDeduction.ActiveViewIndex = (int)CorrectionDeductionSteps.ViewTable;
            if (chkShowExcludeDedDetails.Checked == true)
            {
                if (!new CorrectionFacade().CreateExcludeDeductions(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, hdnExcludedItems.Value))
                {
                    ShowAlertMessage("Creation failed");
                    return;
                }
                hdnExcludedItems.Value = string.Empty;
            }
            else if (chkShowAllRecords.Checked)
            {
                if (!new CorrectionFacade().CreateAllExistingRecords(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, Common.ConvertToInt(SessionHelper.Current.FinYear)))
                {
                    ShowAlertMessage("Creation Failed.");
                }
            }
            hdnSelectedItems.Value = string.Empty;
            navPanel.Visible = false;
            tblPagination.Visible = false;
        }
        else
        {
            ShowAlertMessage("No Records found.");
        }
    }

    protected void btnViewExistingAddAll_Click(object sender, EventArgs e)
    {
        // Collects every serial number that matches the section, name and starting-serial filters,
        // not just the rows on the current page. A blank starting serial is sent as 0.
        int recordsCount = 0;
        //Get Records only when required
        DataTable dtDeds = new CorrectionFacade().GetExistingDedSerNos(SessionHelper.Current.SelectedBranchID,
                                    (int)this._formType,
                                    (int)this._quarter,
                                    ddlViewExistingSection.SelectedItem == null ? -1 : Common.ConvertToInt(ddlViewExistingSection.SelectedItem.Value),
                                    txtViewExisitingName.Text.Trim(),
                                    txtSerialNo_From.Text.Trim() == string.Empty ? 0 : Common.ConvertToInt(txtSerialNo_From.Text.Trim()));

        String selectedItems = string.Empty;

        var current = (from ded in dtDeds.AsEnumerable()
                       select new DeductionSerialKey<int>(ded.Field<int>("DEDUCTIONSERIALNO"))).Distinct().ToList();

        //convert hdnUpdateItems to a list of DeductionSerialKey<int>
        if (this.ddlCorrectionType.SelectedItem.Value == ((int)CorrectionStatus.Update).ToString() && this.hdnUpdateItems.Value.Length > 0)
        {
            // In Update mode, numbers already in hdnUpdateItems are merged in, because the "2"
            // case below replaces that field instead of appending to it.
            var updateHddn = this.hdnUpdateItems.Value.Split(',').ToList();
            var updateList = (from i in updateHddn select new DeductionSerialKey<int>(Common.ConvertToInt(i))).Distinct().ToList();
            current = current.Union(updateList).Distinct().ToList();
        }

        dtDeds = null;
        // Sorting by serial number gives ordered text; for example, 12, 3 and 7 become "3,7,12".
        // recordsCount is taken after the merge.
        current = (from s in current orderby s.DeductionSlNo select s).ToList();

        recordsCount = current.Count();
        foreach (var item in current)
        {
            // Each number is written with a leading comma, which the next step removes.
            selectedItems += "," + item.DeductionSlNo;
        }
        current = null;

        if (selectedItems != null)
        {
            // This cuts off everything up to and including the first comma, so ",3,7" becomes
            // "3,7". With no numbers, IndexOf returns -1 and Substring(0) leaves an empty string.
            selectedItems = selectedItems.Substring(selectedItems.IndexOf(',') + 1);
        }
        hdnSelectedItems.Value = selectedItems;

        // Excluded and unlinked modes append to their own lists. Otherwise type "2" replaces
        // hdnUpdateItems, type "4" appends to hdnDelete, and any other type stores the numbers
        // only in hdnSelectedItems. Appending does not remove numbers that are already present.
        if (selectedItems.Length > 0)
        {
            if (chkShowExcludeDedDetails.Checked == true)
            {
                hdnExcludedItems.Value = hdnExcludedItems.Value.Length > 0 ? hdnExcludedItems.Value + "," + selectedItems : selectedItems;
            }
            else if (chkShowUnlinkDedDetails.Checked == true)
            {
                hdnUnlinkedDedItems.Value = hdnUnlinkedDedItems.Value.Length > 0 ? hdnUnlinkedDedItems.Value + "," + selectedItems : selectedItems;
            }
            else
            {
                switch (ddlCorrectionType.SelectedItem.Value)
                {
                    case "2":
                        hdnUpdateItems.Value = string.Empty;
                        hdnUpdateItems.Value = selectedItems;
                        break;
                    case "4":
                        hdnDelete.Value = hdnDelete.Value.Length > 0 ? hdnDelete.Value + "," + selectedItems : selectedItems;
                        break;
                }
            }
        }
        // The count is reported even when nothing was stored. The doubled backslash puts the two
        // characters \n into the message text.
        ShowAlertMessage(recordsCount + " records added successfully.\\nClick Close and proceed with correction.");
    }

    /// <summary>
    /// Passing true shows the add and select/unselect controls. Create All is shown when value is
    /// false, and also whenever the excluded view is on.
    /// </summary>
    private void ShowSelectionControls(bool value)
    {
        btnViewExistingAdd.Visible = value;
        btnViewExistingAddAll.Visible = value;
        btnCreateAll.Visible = (chkShowExcludeDedDetails.Checked == true || !value);
        lblSelect.Visible = value;
        lnkbtnSelectAll.Visible = value;
        lnkbtnUnSelectAll.Visible = value;
    }
}
