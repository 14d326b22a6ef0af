/*
 * Sets up a deduction-correction entry screen from encrypted query-string values. Page_Load
 * decrypts the form, quarter, correction number, filed date and validity flag and maps them onto
 * the page's form-type and quarter fields, sending the user to the home page if any of four is
 * missing. On the first load it reads the deductor status from the correction batches and checks
 * the license for the form. It then loads default settings, configures controls and session
 * autocomplete parameters per form type, fills lookup lists and clears the inputs. Postbacks only
 * restore a colour from a hidden field, and btnNew_Click resets the inputs for a fresh record.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using System.Data;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessObjects.EReturn;
using System.Collections.Generic;
using System.Linq;
using AjaxControlToolkit;
using System.Drawing;
using Jalsano.WebLicense;
using ADODB;
using Excel = Microsoft.Office.Interop.Excel;

public partial class Correction_Deduction : BasePage
{
    #region Methods

    #region Events

    protected void Page_Load(object sender, EventArgs e)
    {
        // The stylesheet path comes from the session theme, and ToString throws if
        // Session["SelectTheme"] is absent.
        Literal link = new Literal { Text = "<link href=\"" + Page.ResolveUrl("~/App_Themes/Standard/" + Session["SelectTheme"].ToString()) + "\"  \r\n            type=\"text/css\" rel=\"stylesheet\" />" };

        Page.Header.Controls.Add(link); 
        ScriptManager scr = ScriptManager.GetCurrent(Page);
        // The export button triggers a full postback instead of an asynchronous partial one, so
        // its response replaces the whole page.
        scr.RegisterPostBackControl(btnExport);
        string Form = Decrypt_Query_String_Others(Request.QueryString["Form"], false);
        string quarter = Decrypt_Query_String_Others(Request.QueryString["Quarter"], false);
        string CorrectionNumber = Decrypt_Query_String_Others(Request.QueryString["Cn"], false);
        filedDate = Decrypt_Query_String_Others(Request.QueryString["filedDate"], false);

        // The hidden field is filled from the query string only while empty, so a value set on the
        // client or on an earlier request survives later postbacks.
        if (hdnisUpdated.Value == "")
        {
            hdnisUpdated.Value = Decrypt_Query_String_Others(Request.QueryString["isUpdated"], false);
        }
        _IsCorrEreturn = Decrypt_Query_String_Others(Request.QueryString["isValid"], false);

        // All four values are required, or the user is redirected home. Unrecognised text falls
        // back to the defaults, so a form of "Form26Q" becomes Form24 and "Quarter5" becomes
        // Quarter1.
        if (Form != null && quarter != null && CorrectionNumber != null && _IsCorrEreturn!=null)
        {
            switch (Form)
            {
                case "Form24":
                    _formType = FormType.Form24;
                    break;
                case "Form26":
                    _formType = FormType.Form26;
                    break;
                case "Form27":
                    _formType = FormType.Form27;
                    break;
                default:
                    _formType = FormType.Form24;
                    break;
            }
            switch (quarter)
            {
                case "Quarter1":
                    _quarter = Quarter.Quarter1;
                    break;
                case "Quarter2":
                    _quarter = Quarter.Quarter2;
                    break;
                case "Quarter3":
                    _quarter = Quarter.Quarter3;
                    break;
                case "Quarter4":
                    _quarter = Quarter.Quarter4;
                    break;
                default:
                    _quarter = Quarter.Quarter1;
                    break;
            }
            _correctionNumber = Common.ConvertToInt(CorrectionNumber);
        }
        else
            Response.Redirect("~/Shared/Home.aspx");

        // For Form27E from financial year 2017 on, the resident details panel is shown and the
        // establishment-in-India dropdown is locked.
        if (_formType == FormType.Form27E && Convert.ToInt32(SessionHelper.Current.FinYear)>=2017 )
        {
            PnlResidentDetails.Visible = true;
            ddlDedPerEstaIndia.Enabled = false;
        }

        rwNote.Visible = false;
        // The ABConcept access flag is re-read on every request from the license features for the
        // session's financial year.
        ABConcept= Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.ABConcept]; 
        if (!IsPostBack)
        {
            editClicked = 0;
            // The show-all checkbox appears only when the facade reports a nil return for this
            // branch, form and quarter.
            chkShowAllRecords.Visible = new CorrectionFacade().IsNilReturn(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);

            List<eReturnBatchHeader> lstBatches = new CorrectionFacade().GetCorrDeductorDetails(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);

            if (lstBatches.Count > 0)
            {
                eReturnBatchHeader ocorrDeductor;
                // With one batch, the Normal one is used; with several, the first non-Normal one
                // is used. First() throws InvalidOperationException if no batch matches the
                // condition.
                if (lstBatches.Count == 1)
                    ocorrDeductor = lstBatches.Where(corrDet => corrDet.CorrectionStatus == CorrectionStatus.Normal).First();
                else
                    ocorrDeductor = lstBatches.Where(corrDet => corrDet.CorrectionStatus != CorrectionStatus.Normal).First();

                hdnDeductorStatus.Value = Convert.ToString(ocorrDeductor.StatusID);
            }

            /*Check whether do have right to make corrections for form*/
            if (!CheckLicenseForForm(_formType))
            {
                // Response.Redirect(url) ends the response, so none of the setup below runs
                // without a license for the form.
                Response.Redirect("~/Shared/Home.aspx");
            }

            /*Load Default correction Settings for selected branch*/
            LoadDefaultSetting(); 
            
            hdnIsCorrEReturnValid.Value = _IsCorrEreturn;
            chkEdit.Attributes.Add("OnClick", "EnableDisableControls()");
            Master.PanelHeader = Form + " -> " + _quarter + " -> Deduction Correction";
            hdnFormType.Value = Convert.ToString(_formType);
            hdnQuarter.Value = Convert.ToString(_quarter);
            hdnFinYear.Value = SessionHelper.Current.FinYear;
            lngCorrFY = Common.ConvertToInt(SessionHelper.Current.FinYear);
            // The assessment year is the financial year plus one, for example FY 2016 gives AY
            // 2017.
            lngCorrAY = lngCorrFY + 1;
            // Form24 hides the rate boxes, widens the amount boxes and uses employee autocomplete.
            // Form26 and Form27 show the rates and use non-employee autocomplete. Any other form
            // type keeps the markup defaults.
            switch (_formType)
            {
                case FormType.Form24:
                    txtITRate.Visible = false;
                    txtTaxRate.Visible = false;
                    txtSurchargeRate.Enabled = false;
                    txtSurchargeAmount.Enabled = false;
                    txtITAmount.Width = Unit.Pixel(192);
                    txtTaxDeducted.Width = Unit.Pixel(192);
                    lblIncomeTaxPercAndAmnt.Text = "Income Tax";
                    chkBookEntry.Visible = false;
                    autoCompleteExtender.ServiceMethod = "GetCorrEmployees";
                    btnSectionHelp.Visible = false;
                    ddlSection.Width = Unit.Pixel(200);
                    break;

                case FormType.Form26:
                case FormType.Form27:                    
                    txtITRate.Visible = true;
                    txtTaxRate.Visible = true;
                    txtITAmount.Enabled = false;
                    txtSurchargeRate.Enabled = true;
                    txtSurchargeAmount.Enabled = false;                    
                    autoCompleteExtender.ServiceMethod = "GetCorrNonEmployees";
                    break;
            }

            // The list is cleared before adding, so parameters from another page or load do not
            // pile up. The form type is sent as "1", "2" or "3" for Form24, Form26 or Form27, and
            // the quarter as its enum number.
            SessionHelper.Current.AutoCompleteParameterList.Clear();

            if ((_formType == FormType.Form24))
            {
                lblGrossingUpIndicator.Visible = false;
                ddlGrossingUpIndicator.Visible = false;
                SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.FormType, Value = "1" });
                SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.Quarter, Value = ((int)_quarter).ToString() });
            }
            else if ((_formType == FormType.Form26))
            {
                lblGrossingUpIndicator.Visible = false;
                ddlGrossingUpIndicator.Visible = false;
                SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.FormType, Value = "2" });
                SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.Quarter, Value = ((int)_quarter).ToString() });
            }
            else if ((_formType == FormType.Form27))
            {
                lblGrossingUpIndicator.Visible = true;
                ddlGrossingUpIndicator.Visible = true;
                SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.FormType, Value = "3" });
                SessionHelper.Current.AutoCompleteParameterList.Add(new AutoCompleteParameter { DisplayName = AutoCompleteParameterEnum.Quarter, Value = ((int)_quarter).ToString() });
            }

            LoadSections();

            // Challans load only when LoadSections left a selection. SelectedIndex is -1 when the
            // section list is empty.
            if (ddlSection.SelectedIndex >= 0)
            {
                LoadChallans(Common.ConvertToInt(ddlSection.SelectedItem.Value));
            }

            // Country and remittance lists are loaded only for financial years after 2012.
            if (Common.ConvertToInt(SessionHelper.Current.FinYear) > 2012)
            {
                LoadCountries();
                LoadRemittances();
            }
            LoadNonDeductionReason();

            // Paging of the updated-deductions list starts at page 1 with 10 rows per page.
            hdnUpdatedDedsPageIndex.Value = "1";
            hdnUpdatedDedsPageSize.Value = "10";

            
            ClearAllControls();

            DefaultSettings dsettings = new DefaultSettingsFacade().GetDefaultSettings();
            // The round-off value is copied only when default settings exist; otherwise the hidden
            // field keeps its current value.
            if (dsettings != null)
            {
                hdnRoundOff.Value = Convert.ToString(dsettings.RoundOff);
            }


            LoadSection();
            LoadChallanSerialNos();
        }
        else
            txtTaxDedDate.BackColor = System.Drawing.Color.FromName(hdnSetColor.Value);

        // This is assigned on every request, postbacks included, so later event handlers can read
        // the financial year.
        _financialYear = Common.ConvertToInt(SessionHelper.Current.FinYear);

        // DisplayControls runs on every request after the first-load setup, and the
        // unlinked-deductions checkbox is always hidden here.
        DisplayControls();
        
        chkShowUnlinkDedDetails.Visible = false;
        
    }

    #endregion Events
    
    #region Button Events

    /// <summary>
    /// Clears and re-enables the inputs and reopens the challan ID for typing. It sets editClicked
    /// back to 0, the same value a first load sets, and hides the cash-drawn row.
    /// </summary>
    protected void btnNew_Click(object sender, EventArgs e)
    {
        ClearAllControls();
        EnableDisableControls(true);
        txtChallanID.Enabled = true;
        txtChallanID.Text = string.Empty;
        txtTotalAmount.Text = string.Empty;
        
        editClicked = 0;
        trAmtCashDrawn.Visible = false;
    }
    
    #endregion Button Events

    #endregion Methods
}
