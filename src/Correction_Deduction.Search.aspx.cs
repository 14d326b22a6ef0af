/*
 * Drives the search side of a deduction-correction page. A search click resets the edit flag and
 * loads the first page of ten rows using the pending edits held in hidden fields. It then counts
 * the matching deductions through the facade, passes that count on with the same page settings,
 * and clears the controls. Two counters live in view state so they survive postbacks, while the
 * other fields start over on each request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Jalsano.TDS.BusinessObjects.EReturn;
using System.Collections.Generic;

public partial class Correction_Deduction : BasePage
{

    #region variables
       /// <summary>
       /// These start as NA and are cast to int for the count query, so a search sends NA unless
       /// they are set earlier in the same request.
       /// </summary>
       Jalsano.Framework.FormType _formType = Jalsano.Framework.FormType.NA;
       Jalsano.Framework.Quarter _quarter = Jalsano.Framework.Quarter.NA;
       string _IsCorrEreturn = "";

        /// <summary>
        /// Kept in the page's view state across postbacks.
        /// </summary>
        int totalDedRowCount
        {
            // A missing key casts to a null int?, so the first read on a fresh page returns 0
            // rather than throwing.
            get { return (int?)ViewState["totalDedRowCount"] ?? 0; }
            set { ViewState["totalDedRowCount"] = value; }
        }
        string filedDate = string.Empty;
        /// <summary>
        /// A plain field, so it is empty again on every request, unlike the view-state counters.
        /// </summary>
        List<int> UpdatedItems=new List<int>();
        /// <summary>
        /// Kept in the page's view state across postbacks.
        /// </summary>
        int editClicked
        {
            get { return (int?)ViewState["editClicked"] ?? 0; }
            set { ViewState["editClicked"] = value; }
        }
       
    #endregion

    #region page events

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            editClicked = 0;

            // The first page is 1 and the page size is 10, and these match the arguments given to
            // UpdateStatusOfUpdatedDeds below.
            LoadUpdatedDeductions(1, 10, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);

            // This runs before ClearAllControls because it reads the search boxes and dropdowns as
            // the user left them.
            int intTotalRecordsCount = GetDeductionsCount();

            UpdateStatusOfUpdatedDeds(1, intTotalRecordsCount, 10);
            ClearAllControls();

            navPanel.Visible = true;
            tblPagination.Visible = true;
        }

        protected void btnClose1_Click(object sender, EventArgs e)
        {
            editClicked = 0;
            ClearSearch();
        }

        private void ClearSearch()
        {
            txtSearchName.Text = string.Empty;
            txtSearchPaidDateFrom.Text = string.Empty;
            txtSearchPaidDateTo.Text = string.Empty;
            txtSearchAmountFrom.Text = string.Empty;
            txtSearchAmountTo.Text = string.Empty;
            txtSrchTaxDeductedFrom.Text = string.Empty;
            txtSrchTaxDeductedTo.Text = string.Empty;
            txtSrchTaxDateFrom.Text = string.Empty;
            txtSrchTaxDateTo.Text = string.Empty;
            txtSearchDedSerialNo.Text = string.Empty;
            txtSection.Text = string.Empty;
            ddlSearchPAN.SelectedIndex = 0;
        }

        protected void updatePanelDeduction_Load(object sender, EventArgs e)
        {
            // The first load runs SetStatus, and every later postback runs
            // SetSearchPanelVisibility instead, both registered under an empty key.
            if (!IsPostBack)
                ScriptManager.RegisterStartupScript(this, typeof(Page), "", "SetStatus();", true);
            else
                ScriptManager.RegisterStartupScript(this, typeof(Page), "", "SetSearchPanelVisibility();", true);
        }
        
        /// <summary>
        /// Sends the same four hidden-field lists that the search passed to LoadUpdatedDeductions,
        /// so the count reflects the pending edits. The PAN dropdown goes through Convert.ToInt32,
        /// which throws on a non-numeric value, unlike the Common helpers.
        /// </summary>
        private int GetDeductionsCount()
        {
            // Each search textbox is converted before it is sent to the facade, the date boxes as
            // typed and the others trimmed. The branch comes from the session, and the form type
            // and quarter come from the fields.
            return (new CorrectionFacade()).GetUpdatedDedsCount(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter,
                                hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value,
                                Common.ConvertToInt(txtSearchDedSerialNo.Text.Trim()), txtSearchName.Text.Trim(), Convert.ToInt32(ddlSearchPAN.SelectedItem.Value), txtSection.Text.Trim(), Common.ConvertToDouble(txtSearchAmountFrom.Text.Trim()), Common.ConvertToDouble(txtSearchAmountTo.Text.Trim()),
                                Common.ConvertToDateTime(txtSearchPaidDateFrom.Text), Common.ConvertToDateTime(txtSearchPaidDateTo.Text), Common.ConvertToDouble(txtSrchTaxDeductedFrom.Text.Trim()), Common.ConvertToDouble(txtSrchTaxDeductedTo.Text.Trim()),
                                Common.ConvertToDateTime(txtSrchTaxDateFrom.Text), Common.ConvertToDateTime(txtSrchTaxDateTo.Text), Common.ConvertToInt(ddlSearchNonDedReason.SelectedItem.Value));

        }

        protected void ddlDedNonRes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compares the list position with the enum value, so the dropdown items must follow
            // the enum's numbering. Any other status resets the establishment choice to its first
            // item and locks it.
            if (ddlDedNonRes.SelectedIndex == (int)DeducteeStatus.NonResident)
            {
                ddlDedPerEstaIndia.Enabled = true;
            }
            else
            {
                ddlDedPerEstaIndia.SelectedIndex = 0;
                ddlDedPerEstaIndia.Enabled = false;
            }
        }


        protected void btnOpenSearch_Click(object sender, EventArgs e)
        {
            editClicked = 0;
        }
    #endregion
}
