/*
 * Helper routines for the deduction correction page. They turn stored non-deduction reason codes
 * into display text and keep selection and pending-change state in comma-separated hidden fields.
 * They also reset and enable the entry form and load existing, excluded, unlinked and bulk-updated
 * deductions through CorrectionFacade. Sets of serial numbers such as selected, updated, deleted,
 * excluded and unlinked rows are held as strings like "3,7,12". GetIntList parses these strings
 * and GetString writes them back, so the sets survive postbacks. Data calls are scoped by the
 * session's selected branch and the page's _formType and _quarter fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalsano.Framework.Utils;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Jalsano;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects.EReturn;
using Jalsano.WebLicense;
using Framework = Jalsano.Framework;

public partial class Correction_Deduction : BasePage
{
    #region "Methods"

    /// <summary>
    /// Maps a stored reason code to its display text for the page's form type. Codes are matched
    /// per form: Form24 knows 1 to 3, Form26 knows 1 to 8, and Form27 knows 1, 2, 3 and 6. Any
    /// other code, or any other form type, falls through and returns an empty string; for example
    /// Form27 with code 4 gives "". The code numbers are chosen case by case, so they need not
    /// equal the enum values they name (Form27 code 3 maps to TaxDedLowTaxDedReg).
    /// </summary>
    private string GetNonDeductionReason(int nonDedReason, int sectionID)
    {
        string Reason = string.Empty;
        switch (this._formType)
        {
            case Framework.FormType.Form24:
                switch (nonDedReason)
                {
                    case 1:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm24.FormNotAvailableFromPayee);
                            break;
                        }
                    case 2:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm24.ValidFormNotAvailableFromPayee);
                            break;
                        }
                    case 3:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm24.ValidFormNotRecived);
                            break;
                        }
                }
                break;
            case Framework.FormType.Form26:
                switch (nonDedReason)
                {
                    case 1:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.FormNotAvailableFromPayee);
                            break;
                        }

                    case 2:
                        {
                            // From FY 2017-18, reason 2 under section 16 means lower/no deduction on account of call centre operation
                            if (Convert.ToInt32(SessionHelper.Current.FinYear) >= 2017 && sectionID == 16 && nonDedReason == 2)
                            {
                                Reason = "LOWER/NO DEDUCTION ON ACCOUNT OF BUSINESS OF OPERATION OF CALL CENTRE";  
                                
                            }
                            else
                            {
                                Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.ValidFormNotAvailableFromPayee);
                            }
                            
                            break;
                        }
                    case 3:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.ValidFormNotRecived);
                            break;
                        }

                    case 4:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.AmtDueNotInceEduSec);
                            break;
                        }
                    case 5:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.TaxDeductedAtLwRate);
                            break;
                        }

                    case 6:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.DeductionLwDednOnAccountofOperOfCallCentre);
                            break;
                        }
                    case 7:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.EstDednNotRqdTaxEvasion);
                            break;
                        }
                    case 8:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm26.NoNonDedn);
                            break;
                        }
                }
                break;
            case Framework.FormType.Form27:
                switch (nonDedReason)
                {
                    case 1:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm27.FormNotAvailableFromPayee);
                            break;
                        }
                    case 2:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm27.ValidFormNotRecived);
                            break;
                        }
                    case 3:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm27.TaxDedLowTaxDedReg);
                            break;
                        }
                    case 6:
                        {
                            Reason = Framework.Utils.EnumToHumanReadable.StringFor(Framework.NonDeductionReasonForForm27.NoNonDed);
                            break;
                        }
                }
                break;
        }
        return Reason;
    }
    /// <summary>
    /// Overload that casts the boxed value straight to the form's reason enum instead of switching
    /// on numbers. The first cast unboxes to byte, so the argument must be a boxed byte; any other
    /// boxed type throws InvalidCastException. A zero code, or a form type other than 24, 26 or 27,
    /// yields an empty string.
    /// </summary>
    private string GetNonDeductionReason(object nonDedReason)
    {
        if ((byte)nonDedReason == 0)
            return "";

        var Reason = string.Empty;

        if (this._formType == Framework.FormType.Form24)
        {
            Framework.NonDeductionReasonForForm24 nonDedReasonEnum = (Framework.NonDeductionReasonForForm24)nonDedReason;
            Reason = Framework.Utils.EnumToHumanReadable.StringFor(nonDedReasonEnum);
        }
        else if (this._formType == Framework.FormType.Form26)
        {
            Framework.NonDeductionReasonForForm26 nonDedReasonEnum = (Framework.NonDeductionReasonForForm26)nonDedReason;
            Reason = Framework.Utils.EnumToHumanReadable.StringFor(nonDedReasonEnum);
        }
        else if (this._formType == Framework.FormType.Form27)
        {
            Framework.NonDeductionReasonForForm27 nonDedReasonEnum = (Framework.NonDeductionReasonForForm27)nonDedReason;
            Reason = Framework.Utils.EnumToHumanReadable.StringFor(nonDedReasonEnum);
        }
        return Reason;
    }

    /// <summary>
    /// Parses a comma-separated string of integers, for example "3,7,12" into [3, 7, 12]. An empty
    /// string gives an empty list, but a null string throws on Length. Any item that is not an
    /// integer makes int.Parse throw, including the empty item in "3,,5".
    /// </summary>
    private List<int> GetIntList(string selectedItems)
    {
        List<int> intList = new List<int>();
        if (selectedItems.Length > 0)
        {
            string[] items = selectedItems.Split(',');
            foreach (string item in items)
            {
                intList.Add(int.Parse(item));
            }
        }
        return intList;
    }

    /// <summary>
    /// Inverse of GetIntList. [3, 7, 12] first builds "3,7,12," and then the trailing comma is cut
    /// off, giving "3,7,12". An empty list returns an empty string, which GetIntList reads back as
    /// an empty list. Duplicates and order are kept as given.
    /// </summary>
    private string GetString(List<int> intList)
    {
        string selectedItems = string.Empty;

        for (int i = 0; i < intList.Count; i++)
        {
            selectedItems += intList[i] + ",";
        }

        if (selectedItems.Length > 0)
        {
            return selectedItems.Substring(0, selectedItems.Length - 1);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Re-ticks repeater rows whose serial number appears in hdnSelectedItems, which is needed
    /// after each rebind because fresh rows come up unticked. When the list is not empty, only
    /// matching rows are ticked and no row is unticked. When it is empty, every row is unticked.
    /// Convert.ToInt32 throws if a row's serial label is not numeric.
    /// </summary>
    private void UpdateSelectUnselect()
    {
        List<int> selectedItemsList = GetIntList(hdnSelectedItems.Value);
        if (selectedItemsList.Count > 0)
        {
            if (rptrExistingDeductions.Items.Count > 0)
            {
                for (int i = 0; i < rptrExistingDeductions.Items.Count; i++)
                {
                    CheckBox chkBx = (CheckBox)rptrExistingDeductions.Items[i].FindControl("chkExistingDedsSelect");
                    Label lblSlNo = (Label)rptrExistingDeductions.Items[i].FindControl("lblDedSlNo");

                    // lblDedSlNo carries the deduction serial number that identifies the row in
                    // the hidden list.
                    if (selectedItemsList.Contains(Convert.ToInt32(lblSlNo.Text)))
                    {
                        chkBx.Checked = true;
                    }
                }
            }
        }
        else
        {
            if (rptrExistingDeductions.Items.Count > 0)
            {
                for (int i = 0; i < rptrExistingDeductions.Items.Count; i++)
                {
                    CheckBox chkBx = (CheckBox)rptrExistingDeductions.Items[i].FindControl("chkExistingDedsSelect");
                    chkBx.Checked = false;
                }
            }
        }
    }

    /// <summary>
    /// Folds the ticks on the rows currently bound into hdnSelectedItems, and leaves entries for
    /// rows on other pages untouched. Trace: the hidden value is "4,9"; row 9 is unticked and row
    /// 11 is ticked. The list goes from [4, 9] to [4] to [4, 11], and "4,11" is written back.
    /// Calling this before rebinding and UpdateSelectUnselect after it keeps selections across
    /// pages.
    /// </summary>
    private void GetSelectedRecords()
    {
        if (rptrExistingDeductions.Items.Count > 0)
        {
            List<int> selectedItemsList = GetIntList(hdnSelectedItems.Value);

            for (int i = 0; i < rptrExistingDeductions.Items.Count; i++)
            {
                CheckBox chkBx = (CheckBox)rptrExistingDeductions.Items[i].FindControl("chkExistingDedsSelect");
                Label lblSlNo = (Label)rptrExistingDeductions.Items[i].FindControl("lblDedSlNo");
                Label lblNonDedReason = (Label)rptrExistingDeductions.Items[i].FindControl("lblNonDedReasonValue");

                if (chkBx.Checked)
                {
                    // The Contains check keeps a serial number from being added twice when the
                    // same row is ticked on later postbacks.
                    if (!selectedItemsList.Contains(Common.ConvertToInt(lblSlNo.Text)))
                    {
                        selectedItemsList.Add(Common.ConvertToInt(lblSlNo.Text));
                    }
                }
                else
                {
                    // Remove deletes only the first occurrence and does nothing if the number is
                    // absent.
                    selectedItemsList.Remove(Common.ConvertToInt(lblSlNo.Text));
                }
            }

            hdnSelectedItems.Value = GetString(selectedItemsList);
        }
    }

    /// <summary>
    /// Takes the serial number in hdnDeductionSlNo out of the first pending list that holds it. The
    /// lists are checked in this order: update, delete, excluded, unlinked. Only that one list is
    /// rewritten, even if the number also appears in a later list. The success alert is shown
    /// whether or not the number was found.
    /// </summary>
    private void RemoveSelectedItems()
    {
        // Remove from Selected Items List
        List<int> hdnUpdateItemsList = GetIntList(hdnUpdateItems.Value);
        List<int> hdnDeleteItemsList = GetIntList(hdnDelete.Value);
        List<int> hdnExcludedItemsList = GetIntList(hdnExcludedItems.Value);
        List<int> hdnUnlinkedDedItemsList = GetIntList(hdnUnlinkedDedItems.Value);

        if (hdnUpdateItemsList.Contains(Common.ConvertToInt(hdnDeductionSlNo.Value)))
        {
            hdnUpdateItemsList.Remove(Common.ConvertToInt(hdnDeductionSlNo.Value));
            hdnUpdateItems.Value = GetString(hdnUpdateItemsList);
        }
        else if (hdnDeleteItemsList.Contains(Common.ConvertToInt(hdnDeductionSlNo.Value)))
        {
            hdnDeleteItemsList.Remove(Common.ConvertToInt(hdnDeductionSlNo.Value));
            hdnDelete.Value = GetString(hdnDeleteItemsList);
        }
        else if (hdnExcludedItemsList.Contains(Common.ConvertToInt(hdnDeductionSlNo.Value)))
        {
            hdnExcludedItemsList.Remove(Common.ConvertToInt(hdnDeductionSlNo.Value));
            hdnExcludedItems.Value = GetString(hdnExcludedItemsList);
        }
        else if (hdnUnlinkedDedItemsList.Contains(Common.ConvertToInt(hdnDeductionSlNo.Value)))
        {
            hdnUnlinkedDedItemsList.Remove(Common.ConvertToInt(hdnDeductionSlNo.Value));
            hdnUnlinkedDedItems.Value = GetString(hdnUnlinkedDedItemsList);
        }
        BasePage.ShowAlertMessage("Record successfully removed.");
    }

    /// <summary>
    /// Bulk counterpart of RemoveSelectedItems. The hdnisUpdate and hdnisDelete flags decide which
    /// lists to prune. Each flagged list drops every serial number found in hdnBulkDedSlNo. For
    /// example, with updates "2,5,8" and bulk "5,8", the updates become "2".
    /// </summary>
    private void RemoveSelectedItemsForBulk()
    {
        // Remove from Selected Items List
        List<int> hdnUpdateItemsList = GetIntList(hdnUpdateItems.Value);
        List<int> hdnDeleteItemsList = GetIntList(hdnDelete.Value);

        // hdnBulkDedSlNo holds the comma-separated serial numbers of every saved row.
        if (hdnisUpdate.Value == "Y")
        {
            // Passing Contains as a method group makes RemoveAll test each pending serial number
            // against the freshly parsed bulk list.
            hdnUpdateItemsList.RemoveAll(GetIntList(hdnBulkDedSlNo.Value).Contains);
            hdnUpdateItems.Value = GetString(hdnUpdateItemsList);
        }
        if (hdnisDelete.Value == "Y")
        {
            hdnDeleteItemsList.RemoveAll(GetIntList(hdnBulkDedSlNo.Value).Contains);
            hdnDelete.Value = GetString(hdnDeleteItemsList);
        }
    }

    /// <summary>
    /// Resets the entry form to a blank new record. The serial number fields are set to the -1
    /// sentinel and hdnCorrStatus is set to the Add status. For Form24, the IT rate, tax rate and
    /// book-entry fields keep their values.
    /// </summary>
    private void ClearAllControls()
    {
        hdnChallanSectionID.Value = "";
        hdnDeductionSlNo.Value = "-1";
        hdnDeducteeSlNo.Value = "-1";
        // Stored as the enum's integer text because EnableDisableControls compares hdnCorrStatus
        // against the integer strings of Update and Delete.
        hdnCorrStatus.Value = ((int)Jalsano.Framework.CorrectionStatus.Add).ToString();
        hdnChallanSlNo.Value = "-1";
        hdnIsNilChallan.Value = "N";

        txtSlNo.Text = string.Empty;
        txtName.Text = string.Empty;
        txtPAN.Text = string.Empty;
        ddlSection.Enabled = true;
        ddlSection.SelectedIndex = -1;
        txtAmtCashDrawn.Text = string.Empty;
        txtAmountOfPayment.Text = string.Empty;
        txtCreditedDate.Text = string.Empty;
        if (_formType != Jalsano.Framework.FormType.Form24)
        {
            txtITRate.Text = string.Empty;
            txtTaxRate.Text = string.Empty;
            chkBookEntry.Checked = false;
        }
        txtITAmount.Text = string.Empty;
        txtSurchargeRate.Text = string.Empty;
        txtSurchargeAmount.Text = string.Empty;
        txtEduCessRate.Text = string.Empty;
        txtEduCessAmount.Text = string.Empty;
        txtTaxDeducted.Text = string.Empty;
        txtChallanID.Text = string.Empty;
        txtChallanID.Enabled = false;
        txtTotalAmount.Text = string.Empty;
        chkEdit.Checked = true;
        txtTaxDedDate.Text = string.Empty;
        // Resets the background colour of the tax-deducted date to white.
        txtTaxDedDate.BackColor = System.Drawing.Color.FromName("White");
        ddlNonDeductionReason.SelectedIndex = -1;

        ddlDedNonRes.SelectedIndex = 0;
        ddlDedPerEstaIndia.SelectedIndex = 0;
        txtCertNo.Text = string.Empty;
        ddlRateType.SelectedIndex = 0;
        txtAckNo.Text = string.Empty;

        // The countries and remittance lists are filled from the database by LoadCountries and
        // LoadRemittances, so they are reset only when they hold items.
        if (ddlCountries.Items.Count > 0)
        {
            ddlCountries.SelectedIndex = 0;
        }
        if (ddlNatureofRemittance.Items.Count > 0)
        {
            ddlNatureofRemittance.SelectedIndex = 0;
        }
        txtEmailDed.Text = string.Empty;
        txtContactNoDed.Text = string.Empty;
        txtAddressDed.Text = string.Empty;
        txtIdentNumDed.Text = string.Empty;
    }

    private void LoadChallanDetail()
    {
    }


    /// <summary>
    /// Turns editing of the deduction detail fields on or off together. PAN, tax deducted and
    /// challan ID are not changed here. Surcharge fields are changed only for forms other than
    /// Form24.
    /// </summary>
    private void EnableDisableControls(bool value)
    {
        txtName.Enabled = value;
        txtAmtCashDrawn.Enabled = value;
        txtAmountOfPayment.Enabled = value;
        txtCreditedDate.Enabled = value;
        txtITRate.Enabled = value;
        txtITAmount.Enabled = value;
        if (_formType != Jalsano.Framework.FormType.Form24)
        {
            txtSurchargeRate.Enabled = value;
            txtSurchargeAmount.Enabled = value;
        }
        txtEduCessRate.Enabled = value;
        txtEduCessAmount.Enabled = value;
        
        
        chkEdit.Enabled = value;
        txtTaxDedDate.Enabled = value;
        chkBookEntry.Enabled = value;

        // The reason dropdown does not follow the value argument. It ends up enabled in every case
        // except when hdnCorrStatus holds the Delete status.
        ddlNonDeductionReason.Enabled = true;
        if (hdnCorrStatus.Value == ((int)Framework.CorrectionStatus.Update).ToString())
        {
            ddlNonDeductionReason.Enabled = true;
        }
        else if (hdnCorrStatus.Value == ((int)Framework.CorrectionStatus.Delete).ToString())
        {
            ddlNonDeductionReason.Enabled = false;
        }

        txtCertNo.Enabled = value;
        ddlRateType.Enabled = value;
        txtAckNo.Enabled = value;
        ddlCountries.Enabled = value;
        ddlNatureofRemittance.Enabled = value;

        // When the selected reason value is "3", the section dropdown is enabled whatever value is
        // passed. This method never disables the section dropdown.
        if (ddlNonDeductionReason.SelectedValue == "3")
        {
            ddlSection.Enabled = true;
        }
    }

    /// <summary>
    /// Variant used when the deductee PAN is not available. PAN and the non-deduction reason get
    /// the opposite of value, while challan ID, section and all amount fields follow it. Surcharge
    /// fields are changed for every form type here, unlike EnableDisableControls.
    /// </summary>
    private void EnableDisableControlsForPANNotAvailable(bool value)
    {
        txtName.Enabled = value;
        txtPAN.Enabled = !value;
        txtAmtCashDrawn.Enabled = value;
        txtAmountOfPayment.Enabled = value;
        txtCreditedDate.Enabled = value;
        
        txtITRate.Enabled = value;
        txtITAmount.Enabled = value;
        txtSurchargeRate.Enabled = value;
        txtSurchargeAmount.Enabled = value;
        txtEduCessRate.Enabled = value;
        txtEduCessAmount.Enabled = value;
        
        chkEdit.Enabled = value;
        txtTaxDedDate.Enabled = value;
        chkBookEntry.Enabled = value;

                ddlNonDeductionReason.Enabled = !value;
                txtChallanID.Enabled = value;
                ddlSection.Enabled = value;

    }

    /// <summary>
    /// Records the current correction return (branch, form, quarter, revision) as not valid and not
    /// final. Only on a true result is hdnIsCorrEReturnValid set to "0"; otherwise the hidden field
    /// keeps its previous value.
    /// </summary>
    private void UpdateCorrectionDetails()
    {
        Jalsano.TDS.BusinessObjects.CorrectionDetails obj = new Jalsano.TDS.BusinessObjects.CorrectionDetails();
        obj.BranchID = SessionHelper.Current.SelectedBranchID;
        obj.FormID = (short)this._formType;
        obj.Quarter = (short)this._quarter;
        obj.ReviseNumber = this._correctionNumber;
        obj.IsValidCorrEReturn = false;
        obj.IsFinalUpdate = false;

        bool isupdated = new CorrectionFacade().UpdateCorrectionDetails(obj);

        if (isupdated)
        {
            hdnIsCorrEReturnValid.Value = "0";
        }
    }
    /// <summary>
    /// Loads the deductee named by hdnDeducteeSlNo. It reads from the excluded-deductee source when
    /// hdnIsExcludedDed is "1", and from the correction data for the current form and quarter
    /// otherwise.
    /// </summary>
    private void GetNonEmployeeDetail()
    {
        Jalsano.TDS.BusinessObjects.NonEmployee objNonEmp = null;
       
            if (hdnIsExcludedDed.Value == "1")
            {
                objNonEmp = new CorrectionFacade().GetExcludedNonEmployeeDetail(SessionHelper.Current.SelectedBranchID, Common.ConvertToInt(hdnDeducteeSlNo.Value));
            }
            else
            {
                objNonEmp = new CorrectionFacade().GetCorrNonEmployeeDetail(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter, Common.ConvertToInt(hdnDeducteeSlNo.Value));
            }
        

            // The transporter flag is written as "True" or "False" and stored with the PAN
            // reference in hidden fields. A startup script then queues the client-side
            // ValidatePANforTransporter call after the page loads.
            if (objNonEmp != null)
            {
                hdnIsTran.Value = Convert.ToString(objNonEmp.IsTransporter);
                hdnIsValidPAN.Value = objNonEmp.PANReference;
                ScriptManager.RegisterStartupScript(this, GetType(), "", " ValidatePANforTransporter();", true);
            }
    }

    #region "ViewExisting"


    /// <summary>
    /// Fetches one page of excluded deductions, filtered by the view-existing section and name
    /// fields, and binds them to the existing-deductions repeater. When no section item is
    /// selected, -1 is passed as the section.
    /// </summary>
    private void ShowExcludedDeductionDetails(int pageIndex, int pageSize)
    {
        List<Deduction> dedsList = new CorrectionFacade().ShowExcludedDeductionDetails(pageIndex, pageSize, SessionHelper.Current.SelectedBranchID
        , Convert.ToInt32(this._formType), Convert.ToInt32(this._quarter),
        ddlViewExistingSection.SelectedItem == null ? -1 : Common.ConvertToInt(ddlViewExistingSection.SelectedItem.Value),
        txtViewExisitingName.Text.Trim());

        var datasource = (from ded in dedsList
                          select new
                          {
                              SLNO = ded.DeductionSerialNo,
                              NAME = ded.DeducteeName,
                              PAN = ded.DeducteePAN,
                              SECTION = ded.SectionName,
                              AMOUNT_PAY = ded.PaymentMade,
                              CREDITEDDATE = ded.PaymentDate.ToString("dd/MM/yyyy"),
                              ITRATE = ded.IncomeTaxRate,
                              ITAMT = ded.IncomeTax,
                              SURCHARGERATE = ded.SurchargeRate,
                              SURCHARGEAMT = ded.Surcharge,
                              ECRATE = ded.EducationCessRate,
                              ECAMT = ded.EducationCess,
                              TAXDEDUCTEDRATE = ded.TaxDeductedRate,
                              TAXDEDAMT = ded.TaxDeducted,
                              DEDUP = ded.DeductedDate == Common.DefaultDate ? "" : ded.DeductedDate.ToString("dd/MM/yyyy"),
                              BSR = ded.ChallanSerialNo > 0 ? ded.ChallanSerialNo.ToString() : string.Empty,
                              NONDEDREASON = ded.NonDeductionReason,
                              NONDEDREASON_VALUE = GetNonDeductionReason(ded.NonDeductionReason, ded.SectionID),
                              BOOKENTRY = ded.BookEntry ? "Yes" : "No",
                              GROSSING = ded.GrossingUp ? "Yes" : "No"
                          }).ToList();
        rptrExistingDeductions.DataSource = datasource;
        rptrExistingDeductions.DataBind();
        // With fewer than 5 rows, the scroll panel is fixed at 250 pixels.
        if (datasource.Count < 5)
        {
            viewExistingNavPanel.Height = Unit.Pixel(250);
        }
    }

    /// <summary>
    /// Binds unlinked deductions into the same existing-deductions repeater, so the select
    /// checkboxes and serial labels work the same way. This list has no paging or filters, the BSR
    /// column is always blank, and the panel height is left as it is.
    /// </summary>
    private void ShowUnlinkedDedDetails()
    {
        List<Deduction> dedsList = new CorrectionFacade().ShowUnlinkedDeductionDetails(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(this._formType), Convert.ToInt32(this._quarter));
        var datasource = (from ded in dedsList
                          select new
                          {
                              SLNO = ded.DeductionSerialNo,
                              NAME = ded.DeducteeName,
                              PAN = ded.DeducteePAN,
                              SECTION = ded.SectionName,
                              AMOUNT_PAY = ded.PaymentMade,
                              CREDITEDDATE = ded.PaymentDate.ToString("dd/MM/yyyy"),
                              ITRATE = ded.IncomeTaxRate,
                              ITAMT = ded.IncomeTax,
                              SURCHARGERATE = ded.SurchargeRate,
                              SURCHARGEAMT = ded.Surcharge,
                              ECRATE = ded.EducationCessRate,
                              ECAMT = ded.EducationCess,
                              TAXDEDUCTEDRATE = ded.TaxDeductedRate,
                              TAXDEDAMT = ded.TaxDeducted,
                              DEDUP = ded.DeductedDate == Common.DefaultDate ? "" : ded.DeductedDate.ToString("dd/MM/yyyy"),
                              BSR = "",
                              NONDEDREASON = ded.NonDeductionReason,
                              NONDEDREASON_VALUE = GetNonDeductionReason(ded.NonDeductionReason, ded.SectionID),
                              BOOKENTRY = ded.BookEntry ? "Yes" : "No",
                              GROSSING = ded.GrossingUp ? "Yes" : "No"
                          }).ToList();
        rptrExistingDeductions.DataSource = datasource;
        rptrExistingDeductions.DataBind();
    }

    /// <summary>
    /// The exclude checkbox chooses the source for the shared repeater: excluded deductions, or the
    /// regular existing list.
    /// </summary>
    private void LoadViewExistingRecords(int index, int size)
    {
        if (chkShowExcludeDedDetails.Checked)
        {
            ShowExcludedDeductionDetails(index, size);
        }
        else
        {
            int recordCount;
            // The record count returned here is not used.
            LoadExistingDeductions(index, size, out recordCount);
        }
    }


    /// <summary>
    /// Returns the total row count for the list that LoadViewExistingRecords would show. The same
    /// checkbox choice and filters are used, so the count matches the rows paged through. The
    /// regular list also filters by the show-all checkbox and the selected challan serial number,
    /// which is -1 when none is selected.
    /// </summary>
    private int GetViewExistingRowCount()
    {
        int rowsCount = 0;
        if (chkShowExcludeDedDetails.Checked)
        {
            rowsCount = new CorrectionFacade().GetExcludedDeductionDetailsCount(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(this._formType),
                Convert.ToInt32(this._quarter), ddlViewExistingSection.SelectedItem == null ? -1 : Common.ConvertToInt(ddlViewExistingSection.SelectedItem.Value),
                txtViewExisitingName.Text.Trim());

        }
        else
        {
            rowsCount = new CorrectionFacade().GetExistingDedsCount(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(this._formType),
                Convert.ToInt32(this._quarter), ddlViewExistingSection.SelectedItem == null ? -1 : Common.ConvertToInt(ddlViewExistingSection.SelectedItem.Value),
                txtViewExisitingName.Text.Trim(),
            chkShowAllRecords.Checked, ddlChaSlNo.SelectedItem == null ? -1 : Common.ConvertToInt(ddlChaSlNo.SelectedItem.Value));
        }
        return rowsCount;
    }
    #endregion


    #region Bulk Update
    /// <summary>
    /// Checks the license feature of the current financial year for the correction entitlement of
    /// the given form. Any form type other than 24, 26 or 27 returns false.
    /// </summary>
    private bool CheckLicenseForForm(FormType formType)
    {
        switch (formType)
        {
            case FormType.Form24:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Correction24];
            case FormType.Form26:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Correction26];
            case FormType.Form27:
                return ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Correction27];
        }
        return false;
    }

    /// <summary>
    /// Fills the countries dropdown with names as text and codes as values. A "Select" entry with
    /// value -1 is then added at index 0, ahead of the bound rows, and selected.
    /// </summary>
    private void LoadCountries()
    {
        System.Data.DataTable dtCountries = new DeductionFacade().GetCountries();
        ddlCountries.DataSource = dtCountries;
        ddlCountries.DataTextField = "COUNTRYNAME";
        ddlCountries.DataValueField = "COUNTRYCODE";
        ddlCountries.DataBind();
        ddlCountries.Items.Insert(0, new ListItem { Text = "Select", Value = "-1" });
        ddlCountries.SelectedIndex = 0;
    }

    /// <summary>
    /// Same pattern as LoadCountries, for the nature-of-remittance list, keyed by ID.
    /// </summary>
    private void LoadRemittances()
    {
        System.Data.DataTable dtRemittance = new DeductionFacade().GetRemittances();
        ddlNatureofRemittance.DataSource = dtRemittance;
        ddlNatureofRemittance.DataTextField = "PARTICULARS";
        ddlNatureofRemittance.DataValueField = "ID";
        ddlNatureofRemittance.DataBind();
        ddlNatureofRemittance.Items.Insert(0, new ListItem { Text = "Select", Value = "-1" });
        ddlNatureofRemittance.SelectedIndex = 0;
    }


    /// <summary>
    /// Fetches one page of deductions affected by the given comma-separated update and delete
    /// serial lists. Only rows whose correction status is Update are kept before they are projected
    /// for rptrUpdatedBulkDeductions.
    /// </summary>
    private void LoadUpdatedBulkUpdateDeductions(int pageIndex, int pageSize, string updateItems, string deleteItems)
    {
        var datasource = new CorrectionFacade().GetUpdatedDeductionDetailsBulkUpdate(pageIndex, pageSize,
            SessionHelper.Current.SelectedBranchID, Convert.ToInt32(this._formType), Convert.ToInt32(this._quarter), updateItems, deleteItems).
            Where(ded => ded.CorrectionStatus == Jalsano.Framework.CorrectionStatus.Update).
            Select(ded => new
            {
                ACTIONDESC = ded.CorrectionStatus == Jalsano.Framework.CorrectionStatus.Update ? "Update" : ded.CorrectionStatus == Jalsano.Framework.CorrectionStatus.Delete ? "Delete" : ded.CorrectionStatus == Jalsano.Framework.CorrectionStatus.Add ? "Add" : "",
                DedSerialNo = ded.DeductionSerialNo,
                DeducteeSerialNo = ded.DeducteeSerialNo,
                Name = ded.DeducteeName,
                PAN = ded.DeducteePAN,
                SectionName = ded.SectionName,
                SectionId = ded.SectionID,
                PymtAmt = ded.PaymentMade,
                PymtDate = ded.PaymentDate.ToString("dd/MM/yyyy"),
                ITRate = ded.IncomeTaxRate,
                ITAmt = ded.IncomeTax,
                SCRate = ded.SurchargeRate,
                SCAmt = ded.Surcharge,
                ECRate = ded.EducationCessRate,
                ECAmt = ded.EducationCess,
                TaxRate = ded.TaxDeductedRate,
                TaxAmt = ded.TaxDeducted,
                TaxDedDt = ded.TaxDeductedDate == Common.DefaultDate ? "" : ded.TaxDeductedDate.ToString("dd/MM/yyyy"),
                BSRCode = ded.ChallanSerialNo.ToString() == "0" ? "" : ded.ChallanSerialNo.ToString(),
                NonDedReasonName = GetNonDeductionReason(ded.NonDeductionReason, ded.SectionID),
                bookEntry = ded.BookEntry == true ? "Yes" : "No",
                grossingup = ded.GrossingUpIndicator == "True" ? "Yes" : "No"
            }).ToList();

        rptrUpdatedBulkDeductions.DataSource = datasource;
        rptrUpdatedBulkDeductions.DataBind();
        // Same 250-pixel shrink as the existing list when fewer than 5 rows are bound.
        if (datasource.Count() < 5)
        {
            navPanel.Height = Unit.Pixel(250);
        }

        // UpdatedItems is reloaded from a separate call covering all updated serial numbers for
        // the branch, form and quarter, not just the page shown.
        UpdatedItems = new CorrectionFacade().GetUpdatedDeductionSlNosList(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(this._formType), Convert.ToInt32(this._quarter));
    }

    /// <summary>
    /// Should be given the same update and delete strings as LoadUpdatedBulkUpdateDeductions so the
    /// pager total matches the rows shown.
    /// </summary>
    private int GetUpdatedBulkUpdatedDeductionsCount(string updatedItems, string deleteItems)
    {
        return new CorrectionFacade().GetUpdatedDeductionDetailsBulkUpdateCount(SessionHelper.Current.SelectedBranchID, Convert.ToInt32(this._formType), Convert.ToInt32(this._quarter), updatedItems, deleteItems);
    }

    #endregion

    #endregion
}
