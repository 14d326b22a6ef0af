/*
 * Declares the server controls and working fields of an ASP.NET page derived from BasePage, with
 * typed access to the current profile, application object and master page. The controls cover an
 * entry form, a search panel, three repeaters with their own paging controls, modal popups for
 * bulk update and import, and a MultiView with three View fields. State that must survive a
 * postback sits in HiddenField controls, whose values go to the browser and come back with the
 * form. The plain instance fields start again with each new page object. The three properties only
 * cast objects that ASP.NET already holds for the request.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;
using AjaxControlToolkit;

using Jalsano.TDS.BusinessObjects;
using Jalsano.Framework;
using Jalsano;
using System.Web.Services;
using System.Web.Security;
using ADODB;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Jalsano.TDS.BusinessObjects.EReturn;
using System.Security.Cryptography;


public partial class Correction_Deduction : BasePage
{
    #region Controls

    /// <summary>
    /// Labels and panels for the bulk export and bulk import popups; popUpBulkExport and
    /// popUpBulkImport further down are the extenders declared for these dialogs.
    /// </summary>
    protected System.Web.UI.WebControls.Label lblBulkExport;
    protected System.Web.UI.WebControls.Panel pnlBulkExport;
    protected System.Web.UI.WebControls.Label lblBulkImport;
    protected System.Web.UI.WebControls.Panel pnlBulkImport;
    protected System.Web.UI.WebControls.Label lblExport_Heading;
    /// <summary>
    /// Choice list and buttons inside the bulk-update popup panel pnlUpBlkUpdate.
    /// </summary>
    protected System.Web.UI.WebControls.DropDownList ddlBlkUpdateType;
    protected System.Web.UI.WebControls.Button btnOk;
    protected System.Web.UI.WebControls.Button btnClosePopUp;
    protected System.Web.UI.WebControls.Panel pnlUpBlkUpdate;
    protected System.Web.UI.WebControls.Label lblImport_Heading;
    /// <summary>
    /// FileUpload only exposes a file on a full postback, not on a partial UpdatePanel postback,
    /// unless the page registers a postback trigger for it.
    /// </summary>
    protected System.Web.UI.WebControls.FileUpload fileUpload;
    protected System.Web.UI.WebControls.Button btnImportPopUp;
    protected System.Web.UI.WebControls.Button btnCloseImportPopUp;
    protected System.Web.UI.WebControls.Panel pnlImport;
    /// <summary>
    /// Hidden fields keep their values in the posted form, not on the server, so the client can
    /// read or change them between requests.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnChallanAmount;
    /// <summary>
    /// Each repeater has its own pair of page size and page index fields, so paging one list leaves
    /// the page position of the others unchanged.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnViewExistingPageSize;
    protected System.Web.UI.WebControls.HiddenField hdnViewExistingPageIndex;
    protected System.Web.UI.WebControls.HiddenField hdnUpdatedDedsPageSize;
    protected System.Web.UI.WebControls.HiddenField hdnUpdatedDedsPageIndex;
    protected System.Web.UI.WebControls.HiddenField hdnBulkUpdatePageIndex;
    protected System.Web.UI.WebControls.HiddenField hdnBulkUpdatePageSize;
    /// <summary>
    /// These hold the selected, added, updated, PAN-updated, excluded, unlinked and deleted items
    /// as strings posted back with the form.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnSelectedItems;
    protected System.Web.UI.WebControls.HiddenField hdnAddedItems;
    protected System.Web.UI.WebControls.HiddenField hdnUpdateItems;
    protected System.Web.UI.WebControls.HiddenField hdnPANUpdateItems;
    protected System.Web.UI.WebControls.HiddenField hdnExcludedItems;
    protected System.Web.UI.WebControls.HiddenField hdnUnlinkedDedItems;
    protected System.Web.UI.WebControls.HiddenField hdnDelete;
    /// <summary>
    /// Form type, financial year, quarter and serial numbers are kept here, because the page object
    /// holding the instance fields below is rebuilt for each request.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField hdnFormType;
    protected System.Web.UI.WebControls.HiddenField hdnFinYear;
    protected System.Web.UI.WebControls.HiddenField hdnDeducteeSlNo;
    protected System.Web.UI.WebControls.HiddenField hdnPanDeducteeSlNo;
    protected System.Web.UI.WebControls.HiddenField hdnQuarter;
    protected System.Web.UI.WebControls.HiddenField hdnDeductionSlNo;
    protected System.Web.UI.WebControls.HiddenField hdnChallanSlNo;
    protected System.Web.UI.WebControls.HiddenField hdnCorrStatus;
    protected System.Web.UI.WebControls.HiddenField hdnIsNilChallan;
    protected System.Web.UI.WebControls.HiddenField hdnSetColor;
    protected System.Web.UI.WebControls.HiddenField hdnIsCorrEReturnValid;
    protected System.Web.UI.WebControls.HiddenField hdnIsTran;
    protected System.Web.UI.WebControls.HiddenField hdnIsValidPAN;
    protected System.Web.UI.WebControls.HiddenField hdnIsExcludedDed;
    protected System.Web.UI.WebControls.HiddenField hdnIsUnlinkedDed;
    protected System.Web.UI.WebControls.HiddenField hdnBulkUpdateType;
    protected System.Web.UI.WebControls.HiddenField hdnRoundOff;
    protected System.Web.UI.WebControls.HiddenField hdnSectionID;
    protected System.Web.UI.WebControls.HiddenField hdnDeductorStatus;
    protected System.Web.UI.WebControls.HiddenField hdnAllow92A92B;
    protected System.Web.UI.WebControls.HiddenField hdnisDelete;
    protected System.Web.UI.WebControls.HiddenField hdnisUpdate;
    protected System.Web.UI.WebControls.HiddenField hdnBulkDedSlNo;
    protected System.Web.UI.WebControls.HiddenField hdnGender;
    protected System.Web.UI.WebControls.HiddenField hdnSeniorCitizen;
    protected System.Web.UI.WebControls.HiddenField hdnChallanSectionID;
    protected System.Web.UI.WebControls.HiddenField hdnisUpdated;
    protected System.Web.UI.WebControls.HiddenField hdnIsSearchParameterChanged;
    protected System.Web.UI.WebControls.HiddenField hdnSearch;
    /// <summary>
    /// ModalPopupExtender shows its target panel over a mask that blocks the rest of the page until
    /// it is closed.
    /// </summary>
    protected AjaxControlToolkit.ModalPopupExtender popUpBlkUpdate;
    protected AjaxControlToolkit.ModalPopupExtender popUpImport;
    protected AjaxControlToolkit.ModalPopupExtender popUpBulkExport;
    protected AjaxControlToolkit.ModalPopupExtender popUpBulkImport;
    /// <summary>
    /// CollapsiblePanelExtender opens and closes a panel on the client, without a postback.
    /// </summary>
    protected AjaxControlToolkit.CollapsiblePanelExtender pnlChallanCollapsible;
    protected AjaxControlToolkit.CollapsiblePanelExtender pnlDetailsCollapsible;
    /// <summary>
    /// Fields of the single-deduction entry form: name, PAN, section, amounts, dates and tax broken
    /// into rate and amount parts.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtSlNo;
    protected System.Web.UI.WebControls.TextBox txtName;
    /// <summary>
    /// AutoCompleteExtender asks a page method or web service for suggestions as the user types
    /// into its target text box.
    /// </summary>
    protected AjaxControlToolkit.AutoCompleteExtender autoCompleteExtender;
    protected System.Web.UI.WebControls.TextBox txtPAN;
    protected System.Web.UI.WebControls.DropDownList ddlSection;
    protected System.Web.UI.WebControls.Button btnSectionHelp;
    protected System.Web.UI.WebControls.TextBox txtAmtCashDrawn;
    protected System.Web.UI.HtmlControls.HtmlTableRow trAmtCashDrawn;
    protected System.Web.UI.WebControls.TextBox txtAmountOfPayment;
    protected System.Web.UI.WebControls.TextBox txtCreditedDate;
    protected System.Web.UI.WebControls.Label lblIncomeTaxPercAndAmnt;
    protected System.Web.UI.WebControls.TextBox txtITRate;
    protected System.Web.UI.WebControls.TextBox txtITAmount;
    protected System.Web.UI.WebControls.TextBox txtSurchargeRate;
    protected System.Web.UI.WebControls.TextBox txtSurchargeAmount;
    protected System.Web.UI.WebControls.TextBox txtEduCessRate;
    protected System.Web.UI.WebControls.TextBox txtEduCessAmount;
    /// <summary>
    /// Check box placed beside the total tax rate and tax deducted boxes that follow it.
    /// </summary>
    protected System.Web.UI.WebControls.CheckBox chkEdit;
    protected System.Web.UI.WebControls.TextBox txtTaxRate;
    protected System.Web.UI.WebControls.TextBox txtTaxDeducted;
    protected System.Web.UI.WebControls.TextBox txtTaxDedDate;
    protected System.Web.UI.WebControls.CheckBox chkBookEntry;
    protected System.Web.UI.WebControls.DropDownList ddlNonDeductionReason;
    protected System.Web.UI.WebControls.TextBox txtCertNo;
    /// <summary>
    /// Row and table cell fields are HTML server controls, so the server can show, hide or restyle
    /// table parts directly.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlTableRow rowCertNo;
    protected System.Web.UI.WebControls.Label lblGrossingUpIndicator;
    protected System.Web.UI.WebControls.DropDownList ddlGrossingUpIndicator;
    protected System.Web.UI.WebControls.DropDownList ddlDedNonRes;
    protected System.Web.UI.WebControls.DropDownList ddlDedPerEstaIndia;
    protected System.Web.UI.HtmlControls.HtmlGenericControl Div1;
    protected System.Web.UI.WebControls.Panel PnlResidentDetails;
    protected System.Web.UI.WebControls.Image imgToggle;
    protected System.Web.UI.WebControls.Panel pnlChallanHeader;
    protected System.Web.UI.WebControls.TextBox txtChallanID;
    protected AjaxControlToolkit.AutoCompleteExtender autoCompleteExtender1;
    protected System.Web.UI.WebControls.TextBox txtTotalAmount;
    protected System.Web.UI.HtmlControls.HtmlGenericControl challanDiv;
    protected System.Web.UI.WebControls.Panel pnlChallan;
    protected System.Web.UI.WebControls.Image ImgToggleDetails;
    protected System.Web.UI.WebControls.Panel pnlDetailsHead;
    protected System.Web.UI.WebControls.DropDownList ddlRateType;
    protected System.Web.UI.WebControls.TextBox txtAckNo;
    protected System.Web.UI.WebControls.DropDownList ddlNatureofRemittance;
    protected System.Web.UI.WebControls.DropDownList ddlCountries;
    protected System.Web.UI.WebControls.TextBox txtEmailDed;
    protected System.Web.UI.WebControls.TextBox txtContactNoDed;
    protected System.Web.UI.WebControls.TextBox txtAddressDed;
    protected System.Web.UI.WebControls.TextBox txtIdentNumDed;
    protected System.Web.UI.HtmlControls.HtmlGenericControl Div2;
    protected System.Web.UI.WebControls.Panel pnlMoreDetails;
    protected System.Web.UI.HtmlControls.HtmlTableCell Td2;
    protected System.Web.UI.HtmlControls.HtmlTableRow rowMoreDetails;
    protected System.Web.UI.WebControls.Label lblmsg;
    protected System.Web.UI.HtmlControls.HtmlTableCell rwNote;
    /// <summary>
    /// Action buttons for the entry view: view existing, new, update, bulk update, remove, close
    /// and open search.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnViewExisting;
    protected System.Web.UI.WebControls.Button btnNew;
    protected System.Web.UI.WebControls.Button btnUpdate;
    protected System.Web.UI.WebControls.Button btnBlkUpdate;
    protected System.Web.UI.WebControls.Button btnRemove;
    protected System.Web.UI.WebControls.Button btnClose;
    protected System.Web.UI.WebControls.Button btnOpenSearch;
    /// <summary>
    /// Search criteria come mostly in from and to pairs for amount, paid date, tax deducted and tax
    /// date.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtSearchDedSerialNo;
    protected System.Web.UI.WebControls.Label lblSearchSection;
    protected System.Web.UI.WebControls.CheckBoxList chkSections;
    protected System.Web.UI.WebControls.Panel Panel2;
    /// <summary>
    /// PopupControlExtender opens Panel2, which holds the chkSections list, beside this text box.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtSection;
    protected AjaxControlToolkit.PopupControlExtender PopEx;
    protected System.Web.UI.WebControls.TextBox txtSearchName;
    protected System.Web.UI.WebControls.DropDownList ddlSearchPAN;
    protected System.Web.UI.WebControls.TextBox txtSearchAmountFrom;
    protected System.Web.UI.WebControls.TextBox txtSearchAmountTo;
    protected System.Web.UI.WebControls.Label lblSearchPaidDate;
    protected System.Web.UI.WebControls.TextBox txtSearchPaidDateFrom;
    protected System.Web.UI.WebControls.TextBox txtSearchPaidDateTo;
    protected System.Web.UI.WebControls.Label lblSearchDeducted;
    protected System.Web.UI.WebControls.TextBox txtSrchTaxDeductedFrom;
    protected System.Web.UI.WebControls.TextBox txtSrchTaxDeductedTo;
    protected System.Web.UI.WebControls.Label lblSearchDeductedDate;
    protected System.Web.UI.WebControls.TextBox txtSrchTaxDateFrom;
    protected System.Web.UI.WebControls.TextBox txtSrchTaxDateTo;
    protected System.Web.UI.WebControls.DropDownList ddlSearchNonDedReason;
    protected System.Web.UI.HtmlControls.HtmlTableCell tdReferenceNo;
    protected System.Web.UI.WebControls.Button btnSearch;
    protected System.Web.UI.WebControls.Button btnShowAll;
    protected System.Web.UI.WebControls.Button btnClose1;
    protected System.Web.UI.WebControls.Panel pnlSearch;
    /// <summary>
    /// Repeater for updated deductions, followed by its navigation controls: a go-to list, status
    /// labels, first, previous, next and last buttons and a page box.
    /// </summary>
    protected System.Web.UI.WebControls.Repeater rptrUpdatedDeductions;
    protected System.Web.UI.WebControls.Panel navPanel;
    protected System.Web.UI.WebControls.Label lblUpdatedDedsRecPerPage;
    protected System.Web.UI.WebControls.DropDownList ddlUpdatedDedsGoTo;
    protected System.Web.UI.WebControls.Label lblUpdatedDedsGridStatus;
    protected System.Web.UI.WebControls.Button btnUpdatedDedsFirst;
    protected System.Web.UI.WebControls.Button btnUpdatedDedsPrevious;
    protected System.Web.UI.WebControls.TextBox txtUpdatedDedsGoToPage;
    protected System.Web.UI.WebControls.Button btnUpdatedDedsNext;
    protected System.Web.UI.WebControls.Button btnUpdatedDedsLast;
    protected System.Web.UI.HtmlControls.HtmlTable tblPagination;
    /// <summary>
    /// View holding the deduction entry form; only one View of the MultiView is rendered at a time.
    /// </summary>
    protected System.Web.UI.WebControls.View vwDeduction;
    /// <summary>
    /// Filters for loading existing deductions: section, name and challan serial number.
    /// </summary>
    protected System.Web.UI.WebControls.DropDownList ddlViewExistingSection;
    protected System.Web.UI.WebControls.TextBox txtViewExisitingName;
    protected System.Web.UI.WebControls.DropDownList ddlChaSlNo;
    protected System.Web.UI.WebControls.Button btnViewExistingLoad;
    /// <summary>
    /// Check boxes that share a Key in MutuallyExclusiveCheckBoxExtender can't be ticked at the
    /// same time, since ticking one clears the others on the client.
    /// </summary>
    protected AjaxControlToolkit.MutuallyExclusiveCheckBoxExtender MutuallyExclusiveCheckBoxExtender2;
    protected System.Web.UI.WebControls.CheckBox chkShowExcludeDedDetails;
    protected AjaxControlToolkit.MutuallyExclusiveCheckBoxExtender MutuallyExclusiveCheckBoxExtender1;
    protected System.Web.UI.WebControls.CheckBox chkShowAllRecords;
    protected System.Web.UI.WebControls.CheckBox chkShowUnlinkDedDetails;
    /// <summary>
    /// Repeater of existing deductions with its own paging controls and select or unselect all
    /// links.
    /// </summary>
    protected System.Web.UI.WebControls.Repeater rptrExistingDeductions;
    protected System.Web.UI.WebControls.Panel viewExistingNavPanel;
    protected System.Web.UI.WebControls.Label lblViewExistingRecords;
    protected System.Web.UI.WebControls.DropDownList cmbViewExistingGoTo;
    protected System.Web.UI.WebControls.Label lblViewExistingGridStatus;
    protected System.Web.UI.WebControls.Button btnViewExistingFirst;
    protected System.Web.UI.WebControls.Button btnViewExistingPrevious;
    protected System.Web.UI.WebControls.TextBox txtViewExistingGoToPage;
    protected System.Web.UI.WebControls.Button btnViewExistingNext;
    protected System.Web.UI.WebControls.Button btnViewExistingLast;
    protected System.Web.UI.HtmlControls.HtmlTableCell rptrTD;
    protected System.Web.UI.WebControls.Label lblSelect;
    protected System.Web.UI.WebControls.LinkButton lnkbtnSelectAll;
    protected System.Web.UI.WebControls.LinkButton lnkbtnUnSelectAll;
    protected System.Web.UI.WebControls.DropDownList ddlCorrectionType;
    protected System.Web.UI.WebControls.Button btnViewExistingAddAll;
    /// <summary>
    /// txtSerialNo_From sits between the add-all and add buttons among the add actions of this
    /// view.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtSerialNo_From;
    protected System.Web.UI.WebControls.Button btnViewExistingAdd;
    protected System.Web.UI.WebControls.Button btnCreateAll;
    protected System.Web.UI.WebControls.Button btnViewExistingClose;
    protected System.Web.UI.WebControls.View vwViewExisting;
    /// <summary>
    /// Repeater for the bulk-update list, paged through its own controls and the hdnBulkUpdate page
    /// fields.
    /// </summary>
    protected System.Web.UI.WebControls.Repeater rptrUpdatedBulkDeductions;
    protected System.Web.UI.WebControls.Panel Panel1;
    protected System.Web.UI.WebControls.Label lblBulkUpdateRecordStatus0;
    protected System.Web.UI.WebControls.DropDownList cmbBulkUpdateGoTo;
    protected System.Web.UI.WebControls.Label lblBulkUpdateRecordStatus;
    protected System.Web.UI.WebControls.Button btnBulkUpdateFirst;
    protected System.Web.UI.WebControls.Button btnBulkUpdatePrevious;
    protected System.Web.UI.WebControls.TextBox txtBulkUpdateGoToPage;
    protected System.Web.UI.WebControls.Button btnBulkUpdateNext;
    protected System.Web.UI.WebControls.Button btnBulkUpdateLast;
    protected System.Web.UI.HtmlControls.HtmlTableCell Td1;
    protected System.Web.UI.WebControls.LinkButton LinkButton1;
    protected System.Web.UI.WebControls.LinkButton LinkButton2;
    /// <summary>
    /// Export, import and bulk update buttons, plus links to an errors list and a masters list.
    /// </summary>
    protected System.Web.UI.WebControls.Button btnExport;
    protected System.Web.UI.WebControls.Button btnImport;
    protected System.Web.UI.WebControls.Button btnBulkUpdate;
    protected System.Web.UI.WebControls.HyperLink hlnkOpenErrors;
    protected System.Web.UI.WebControls.HyperLink hlnkMastersList;
    protected System.Web.UI.WebControls.Button btnBulkClose;
    protected System.Web.UI.WebControls.View vwBulkUpdate;
    /// <summary>
    /// MultiView switches between vwDeduction, vwViewExisting and vwBulkUpdate by its active view
    /// index.
    /// </summary>
    protected System.Web.UI.WebControls.MultiView mvDeduction;
    /// <summary>
    /// UpdatePanel controls that are not registered as triggers refresh only the panel content
    /// through a partial postback.
    /// </summary>
    protected System.Web.UI.UpdatePanel updatePanel;

    #endregion Controls

    #region Properties

    /// <summary>
    /// Start and end dates of a quarter; as instance fields they begin as DateTime.MinValue on each
    /// request until assigned.
    /// </summary>
    private DateTime startDateOfQuarter;
    private DateTime EndDateOfQuarter;
    /// <summary>
    /// Starts at -1 for every new page object, so nothing kept here lasts from one postback to the
    /// next.
    /// </summary>
    int _financialYear = -1;

    int _correctionNumber = -1;
    /// <summary>
    /// Flags begin false on each request; hdnisDelete and hdnisUpdate are the posted counterparts
    /// kept in the form.
    /// </summary>
    bool _isDelete = false;
    bool _isUpdate = false;
    /// <summary>
    /// Longs begin at zero until assigned.
    /// </summary>
    long lngCorrFY;
    long lngCorrAY;
    /// <summary>
    /// A static field is shared by every page instance and every request in the application domain,
    /// so a value set in one user's request is seen by all others until it is changed.
    /// </summary>
    static bool _hasRecords = false;
    /// <summary>
    /// Public field, so other classes holding a reference to the page can read or set it; begins
    /// false.
    /// </summary>
    public bool ABConcept = false;


    #endregion Properties

    /// <summary>
    /// P/Invoke declaration for the Win32 GetWindowThreadProcessId call, which returns the thread
    /// id that created a window and writes the owning process id to the out parameter.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
    private static extern int GetWindowThreadProcessId(int hWnd, out int lpdwProcessId);

    #region Page Events
    /// <summary>
    /// Profile data bound to the current request.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // The cast throws InvalidCastException if the current profile is not a DefaultProfile.
            return ((System.Web.Profile.DefaultProfile)(HttpContext.Current.Profile));
        }
    }
    /// <summary>
    /// Typed access to the HttpApplication object serving the current request.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            // ASP.global_asax is the class ASP.NET builds from Global.asax, so this cast gives
            // access to members declared there.
            return ((ASP.global_asax)(HttpContext.Current.ApplicationInstance));
        }
    }
    /// <summary>
    /// Hides the base Master property with one typed as SaralTDS, so callers reach its members
    /// without casting.
    /// </summary>
    public SaralTDS Master
    {
        get
        {
            // Page.Master is null when the page has no master page, and a null reference passes
            // the cast as null; a master of another type throws InvalidCastException.
            return ((SaralTDS)Page.Master);
        }
    }



    #endregion Events
}
