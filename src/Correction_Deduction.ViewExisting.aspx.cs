/*
 * Handles the "view existing" panel of the deduction correction page, where deductions already
 * saved are listed and picked for correction. The load button resets paging to page 1 of 10 and
 * fills one of three listings, chosen by the exclude and unlink checkboxes. The add button appends
 * the selected serial numbers to one of four comma-separated hidden fields (update, delete,
 * excluded, unlinked). Before that it rejects the whole selection if any number is already in
 * those fields or in the facade's list of updated deductions. The close button saves the pending
 * excluded list through the facade and returns to the table view. The two ItemDataBound handlers
 * show or hide rate columns by form type, and the updated repeater colours each row's correction
 * type by whether its serial number is still pending in the hidden fields.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Jalsano.Framework;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;

using Jalsano.TDS.BusinessObjects.EReturn;


public partial class Correction_Deduction : BasePage
{
    #region Other Events Handler

    /// <summary>
    /// To show existing deductions from database which is not modified
    /// while validation.
    /// </summary>
    protected void btnViewExistingLoad_Click(object sender, EventArgs e)
    {
        //Set the Page Index and Page Size to 1 and 10 always when button is clicked.
        hdnViewExistingPageIndex.Value = "1";
        // These hidden fields are read back by UpdateStatus below, so they must be set before it
        // runs; they match the literal 1 and 10 passed to the listing calls.
        hdnViewExistingPageSize.Value = "10";

        // The unlinked branch returns no count, so in that case UpdateStatus receives a total of
        // 0.
        int totalRecords = 0;

        // If both checkboxes are checked, the excluded listing wins because it is tested first.
        if (chkShowExcludeDedDetails.Checked)
        {
            ShowExcludedDeductionDetails(1, 10);

            // The count uses the same filters as the listing: section ID -1 when no section item
            // is selected, and the name with surrounding spaces trimmed.
            totalRecords = (new CorrectionFacade()).GetExcludedDeductionDetailsCount(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, ddlViewExistingSection.SelectedItem == null ? -1 : Common.ConvertToInt(ddlViewExistingSection.SelectedItem.Value), txtViewExisitingName.Text.Trim());
        }
        else if (chkShowUnlinkDedDetails.Checked)
        {
            ShowUnlinkedDedDetails();
        }
        else
        {
            LoadExistingDeductions(1, 10, out totalRecords);
        }

        // Reads back the values just stored, so this always reports page 1 with a page size of 10.
        UpdateStatus(Common.ConvertToInt(hdnViewExistingPageIndex.Value), totalRecords, Common.ConvertToInt(hdnViewExistingPageSize.Value));
    }

    /// <summary>
    /// To close the existing deduction details which are view only.
    /// </summary>
    protected void btnViewExistingClose_Click(object sender, EventArgs e)
    {
        // The save happens only when there are pending excluded serial numbers and the excluded
        // view is active; otherwise hdnExcludedItems keeps its value.
        if (hdnExcludedItems.Value.Length > 0 && chkShowExcludeDedDetails.Checked)
        {
            bool isExcluded = (new CorrectionFacade()).CreateExcludeDeductions(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, hdnExcludedItems.Value);
            // On failure the method returns before any reset, so the panel stays open and the
            // pending list is kept for another try.
            if (!isExcluded)
            { 
                ShowAlertMessage("Creation failed");
                return;
            }
            // Cleared only after a successful save, so the same serial numbers are not sent again
            // on the next close.
            hdnExcludedItems.Value = string.Empty;
        }

        // Moving back to the table view also resets its paging to page 1 of 10 and drops the
        // current selection and navigation controls.
        mvDeduction.ActiveViewIndex = (int)CorrectionDeductionSteps.ViewTable;  //switch ActiveView of mvDeduction to ViewTable (initial view)
        hdnUpdatedDedsPageIndex.Value = "1";
        hdnUpdatedDedsPageSize.Value = "10";
        hdnSelectedItems.Value = string.Empty;
        navPanel.Visible = false;
        tblPagination.Visible = false;
    }

    /// <summary>
    /// To add the deductions to list of updates, insert or delete of updated records.
    /// </summary>
    protected void btnViewExistingAdd_Click(object sender, EventArgs e)
    {
        // GetSelectedRecords runs before hdnSelectedItems is read on the next line.
        GetSelectedRecords();

        // When this is empty, both the duplicate check and the merge below are skipped and nothing
        // changes.
        string selectedItems = hdnSelectedItems.Value;  // contains list of Serial Nos

        // Handle items which are already added in the list.
        UpdatedItems = (new CorrectionFacade()).GetUpdatedDeductionSlNosList(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter);
        // Stays null when nothing is selected, which the alert check below relies on.
        List<int> intersection = null;
        int index = -1;

        if (selectedItems.Length > 0)
        {
            intersection = new List<int>();
            index = -1;
            List<int> selectedItemsList = GetIntList(selectedItems);

            // UpdatedItems holds serial numbers the facade already lists as updated; the hidden
            // fields checked next hold ones added on this page but not yet saved.
            if (UpdatedItems.Count > 0)
            {
                foreach (int toBeAddedItem in selectedItemsList)  // for each Serial No of newly selected serial Nos
                {
                    index = UpdatedItems.FindIndex(delegate(int item) { return item == toBeAddedItem; });

                    // Any index other than NotFound counts as a match.
                    if (index != (int)CorrectionDeductionFinderResult.NotFound)
                    {
                        intersection.Add(toBeAddedItem);
                    }
                }
            }

            // Each list is checked separately, so a number present in several lists is added once
            // per list. For example, with selection "5,7", UpdatedItems [5] and hdnDelete "5",
            // intersection becomes [5,5].
            if (hdnUpdateItems.Value.Length > 0)
            {
                List<int> updatedItemsList = GetIntList(hdnUpdateItems.Value); // updated item serial Nos
                foreach (int toBeAddedItem in selectedItemsList)
                {
                    index = updatedItemsList.FindIndex(delegate(int item) { return item == toBeAddedItem; });

                    if (index != (int)CorrectionDeductionFinderResult.NotFound)
                    {
                        intersection.Add(toBeAddedItem);
                    }
                }
            }

            // Same check against serial numbers pending deletion.
            if (hdnDelete.Value.Length > 0)
            {
                List<int> deletedItemsList = GetIntList(hdnDelete.Value);
                foreach (int toBeAddedItem in selectedItemsList)
                {
                    index = deletedItemsList.FindIndex(delegate(int item) { return item == toBeAddedItem; });

                    if (index != (int)CorrectionDeductionFinderResult.NotFound)
                    {
                        intersection.Add(toBeAddedItem);
                    }
                }
            }

            // Same check against serial numbers pending exclusion.
            if (hdnExcludedItems.Value.Length > 0)
            {
                List<int> excludedItemsList = GetIntList(hdnExcludedItems.Value);
                foreach (int toBeAddedItem in selectedItemsList)
                {
                    index = excludedItemsList.FindIndex(delegate(int item) { return item == toBeAddedItem; });

                    if (index != (int)CorrectionDeductionFinderResult.NotFound)
                    {
                        intersection.Add(toBeAddedItem);
                    }
                }
            }

            // Same check against serial numbers pending unlinking.
            if (hdnUnlinkedDedItems.Value.Length > 0)
            {
                List<int> unlinkedItemsList = GetIntList(hdnUnlinkedDedItems.Value);
                foreach (int toBeAddedItem in selectedItemsList)
                {
                    index = unlinkedItemsList.FindIndex(delegate(int item) { return item == toBeAddedItem; });

                    if (index != (int)CorrectionDeductionFinderResult.NotFound)
                    {
                        intersection.Add(toBeAddedItem);
                    }
                }
            }
        }

        //If interseciton ids exist then show alert message.
        if (intersection != null && intersection.Count > 0)
        {
            // Builds "5,5," from [5,5]; the Substring below drops the trailing comma.
            string s = "";
            foreach (int item in intersection)
            {
                s = s + item.ToString() + ",";
            }
            // The whole selection is discarded, including numbers that were not duplicates. With
            // "5,7" and 5 already added, 7 is not added either.
            hdnSelectedItems.Value = "";
            ShowAlertMessage("Deduction(s) having Serial No(s)" + s.Substring(0, (s.Length - 1)) + " have been already added.");
            // UpdateSelectUnselect is called before returning early.
            UpdateSelectUnselect();
            return;
        }

        // Appends with a separating comma only when the target field already has content, e.g. "3"
        // plus "5,7" gives "3,5,7".
        if (selectedItems.Length > 0)
        {
            if (chkShowExcludeDedDetails.Checked)
            {
                //To add in list of e-Return Grid as excluded deductions.
                hdnExcludedItems.Value = hdnExcludedItems.Value.Length > 0 ? hdnExcludedItems.Value + "," + selectedItems : selectedItems;
            }
            else if (chkShowUnlinkDedDetails.Checked)
            {
                hdnUnlinkedDedItems.Value = hdnUnlinkedDedItems.Value.Length > 0 ? hdnUnlinkedDedItems.Value + "," + selectedItems : selectedItems;
            }
            else
            {
                // Correction type "2" goes to the update list and "4" to the delete list; any
                // other value adds nothing and the selection is dropped without a message.
                switch (ddlCorrectionType.SelectedItem.Value)
                {
                    case "2":   // update record
                        // To add in view of Updated Grid.
                        hdnUpdateItems.Value = hdnUpdateItems.Value.Length > 0 ? hdnUpdateItems.Value + "," + selectedItems : selectedItems;
                        break;
                    case "4":   // delete record
                        // To add in view of Updated Grid.
                        hdnDelete.Value = hdnDelete.Value.Length > 0 ? hdnDelete.Value + "," + selectedItems : selectedItems;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Eliminate those columns that are not shown in deducton grid view.
    /// </summary>
    protected void rptrExistingDeductions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // IT rate, tax rate and book entry columns are hidden for TDS_Payments, and grossing up is
        // shown only for TDS_Salary. The select column is hidden only when the show-all checkbox
        // is both visible and checked.
        if (e.Item.ItemType == ListItemType.Header)
        {
            //Added for rate view
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("ITRateHeader"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("TaxRateHeader"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("BookEntryHeader"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("GrossingUpHeader"))).Visible = _formType == FormType.TDS_Salary ? true : false;
            //till here

            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("thSelect"))).Visible = (!chkShowAllRecords.Visible || !chkShowAllRecords.Checked);
        }

        // Data cells follow the same rules as the header so the column counts stay aligned.
        if (e.Item.ItemType == ListItemType.Item ||
            e.Item.ItemType == ListItemType.AlternatingItem)
        {
            //Added for rate view
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("ITRateData"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("TaxRateData"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("BookEntryData"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("GrossingUpData"))).Visible = _formType == FormType.TDS_Salary ? true : false;
            //till here

            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("tdSelect"))).Visible = (!chkShowAllRecords.Visible || !chkShowAllRecords.Checked);
        }
    }

    protected void rptrUpdatedBulkDeductions_ItemCommand(Object source, RepeaterCommandEventArgs e)
    {
        // An empty command argument is ignored, and hidden fields keep their previous values.
        if (e.CommandArgument.ToString() != "")
        {
            // Maps the row's label text to a CorrectionStatus number; text matching no case leaves
            // hdnCorrStatus unchanged from the last command.
            switch (((Label)(e.Item.FindControl("lblCorrType"))).Text)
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
            }

            // The command argument is converted with Common.ConvertToInt and used as the serial
            // number looked up for the selected branch, form type and quarter.
            eReturnDeductee eReturnDeductee = (new CorrectionFacade()).GetDeductionDetail(SessionHelper.Current.SelectedBranchID, (int)_formType, (int)_quarter, Common.ConvertToInt(e.CommandArgument.ToString()));

            // When no detail is found, no fields are set and no client script is registered.
            if (eReturnDeductee != null)
            {
                hdnDeductionSlNo.Value = Convert.ToString(eReturnDeductee.DeductionSerialNo);
                hdnDeducteeSlNo.Value = Convert.ToString(eReturnDeductee.DeducteeSerialNo);
                // LoadChallans is called with the deduction's section ID before the challan serial
                // number is stored.
                LoadChallans(eReturnDeductee.SectionID);
                hdnChallanSlNo.Value = Convert.ToString(eReturnDeductee.EreturnChallanNo);
                // "Y" when the formatted challan total is an empty string, otherwise "N".
                hdnIsNilChallan.Value = (ExtMetClass.FormatString(Convert.ToString(eReturnDeductee.ChallanTotal)) == string.Empty ? "Y" : "N");

                // Queues the client function SetNonDedReason to run when the page loads; the key
                // "SetNonDedReason" stops a second registration in the same response.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), "SetNonDedReason", "SetNonDedReason();", true);
            }
        }
    }

    /// <summary>
    /// Updated list of deduction record to inform user about the status of each record.
    /// </summary>
    protected void rptrUpdatedBulkDeductions_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Header columns follow the same form-type rules as the existing deductions repeater; this
        // grid has no select column.
        if (e.Item.ItemType == ListItemType.Header)
        {
            //Added for rate view
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("ITRateHeader"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("TaxRateHeader"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("BookEntryHeader"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("GrossingUpHeader"))).Visible = _formType == FormType.TDS_Salary ? true : false;
            //till here
        }

        // Data cells use the same visibility rules as the header above.
        if (e.Item.ItemType == ListItemType.Item ||
            e.Item.ItemType == ListItemType.AlternatingItem)
        {
            //Added for rate view
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("ITRateData"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("TaxRateData"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("BookEntryData"))).Visible = _formType == FormType.TDS_Payments ? false : true;
            ((System.Web.UI.HtmlControls.HtmlTableCell)(e.Item.FindControl("GrossingUpData"))).Visible = _formType == FormType.TDS_Salary ? true : false;
            //till here

            foreach (System.Web.UI.Control c in e.Item.Controls)
            {
                // Only direct child controls of the item are scanned, so lblCorrType is found only
                // if it is a direct child.
                if (c.ID == "lblCorrType")
                {
                    // Any exception inside this block is swallowed, leaving the label's colour as
                    // it was.
                    try
                    {
                        // If the serial number label does not parse, serialNo stays 0 and is checked
                        // as "0".
                        int serialNo = 0; int.TryParse(((Label)(e.Item.FindControl("lblDedSlNo"))).Text, out serialNo);
                        // When either field is empty, the split yields an empty entry, e.g. "3,5"
                        // + "," + "" gives ["3","5",""]. That entry never matches, because
                        // serialNo.ToString() is never empty.
                        string[] combinedItems = (hdnUpdateItems.Value + "," + hdnDelete.Value).Split(',');

                        // Red marks a serial number still pending in the update or delete list;
                        // dark green marks every other row. Matching is exact string comparison.
                        if (combinedItems.Contains(serialNo.ToString()))
                        {
                            ((Label)(c)).ForeColor = System.Drawing.Color.Red;
                        }
                        else
                        {
                            ((Label)(c)).ForeColor = System.Drawing.Color.DarkGreen;
                        }
                    }
                    catch { }
                }
            }
        }
    }

    #endregion
}
