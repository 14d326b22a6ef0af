/*
 * Drives the bulk correction view of the deduction-correction page through the test harness and
 * checks what it renders, alerts and stores. Each test seeds a TestBranch, opens the page on it
 * and sets hidden fields as the browser would before running a handler. hdnUpdateItems and
 * hdnDelete carry comma-separated deduction serial numbers, and hdnBulkUpdateType picks which of
 * them the view lists. The save tests then read correction_deduction back, and the last test reads
 * the query string of the redirect Close makes.
 */
using System;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The bulk correction view: Ok of the popup, its pager, Save and Close.</summary>
    public class BulkTests
    {
        /// <summary>26Q, Quarter1: deductees 1 and 2, challan 1, filed deductions 1..count (deductee 1 for odd ones).</summary>
        private static void Statement(TestBranch b, int count)
        {
            b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
            Filed.Deductee(b, 1, "Asha Rao", "ABCPR1234K");
            Filed.Deductee(b, 2, "Bala Iyer", "ABCPI5678L");
            Filed.Challan(b, FormType.Form26, Quarter.Quarter1, 1);
            // The deductee is 2 - serial % 2, so odd serials give deductee 1 and even ones
            // deductee 2 (serial 1 gives 1, serial 2 gives 2). Only serial 1 has challan 1, reason
            // 1 and a book entry, and it has no deducted date. Payment dates use the serial as the
            // day of May, so count must stay at or below 31.
            for (int serial = 1; serial <= count; serial++)
                Filed.Deduction(b, FormType.Form26, Quarter.Quarter1, serial, 2 - serial % 2, 9,
                    "payment_made", 1000m * serial, "payment_date", new DateTime(2023, 5, serial), "income_tax_rate", 10m, "income_tax", 100m * serial,
                    "tax_rate", 10m, "total_deducted", 100m * serial, "deducted_date", serial == 1 ? (object)null : new DateTime(2023, 6, serial),
                    "challan_serial_no", serial == 1 ? (object)1 : null, "non_ded_reason", (short)(serial == 1 ? 1 : 0), "is_book_entry", serial == 1);
        }

        /// <summary>
        /// A missing control makes the cast give null and then a NullReferenceException; a control
        /// that isn't a Label throws InvalidCastException.
        /// </summary>
        private static string Text(RepeaterItem item, string id)
        {
            return ((Label)item.FindControl(id)).Text;
        }

        private static void Ok(Correction_Deduction p, string type)
        {
            p.Hidden("hdnBulkUpdateType", type);
            p.Run("btnOk_Click");
            // Every bulk type tested here opens the third view of mvDeduction.
            Assert.Equal(2, p.Get<MultiView>("mvDeduction").ActiveViewIndex);
        }

        [Fact]
        public void BulkUpdateViewPagesThroughTheUpdates()
        {
            using (var b = new TestBranch())
            {
                Statement(b, 12);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    // The update list starts with 11 out of order, so the pages below show that
                    // the view sorts it numerically.
                    p.Hidden("hdnUpdateItems", "11,1,2,3,4,5,6,7,8,9,10");
                    p.Hidden("hdnDelete", "12");
                    Ok(p, "3");

                    var items = p.Get<Repeater>("rptrUpdatedBulkDeductions").Items.Cast<RepeaterItem>().ToList();
                    // Page one holds ten rows, 1 to 10 in ascending order, and every one is
                    // labelled Update.
                    Assert.Equal(Enumerable.Range(1, 10).Select(x => x.ToString()), items.Select(i => Text(i, "lblDedSlNo")));
                    Assert.All(items, i => Assert.Equal("Update", Text(i, "lblCorrType")));
                    // Deduction 1 as shown: dates as dd/MM/yyyy, amounts without trailing zeros,
                    // an empty deducted date, challan 1, reason 1 as its text, book entry as Yes,
                    // and lblSecID showing the 9 each deduction was filed with.
                    Assert.Equal(new[] { "1", "Asha Rao", "ABCPR1234K", "1000", "01/05/2023", "10", "100", "10", "100", "", "1", "LOWER DEDUCTION/NO DEDUCTION U/S 197", "Yes", "9" },
                        new[] { "lblDeducteeSlNo", "lblName", "lblPan", "lblAmtPayment", "lblPaymentdate", "lblIncometaxRate", "lblIncomeTax", "lblTaxRate", "lblTaxDed", "lblTaxDedDate", "lblChalanNo", "lblNonDedRes", "lblBookEntry", "lblSecID" }
                            .Select(id => Text(items[0], id)));
                    // Deduction 2 has deductee 2, a deducted date, no challan, an empty reason for
                    // 0 and No for a book entry that is false.
                    Assert.Equal(new[] { "2", "Bala Iyer", "02/06/2023", "", "", "No" },
                        new[] { "lblDeducteeSlNo", "lblName", "lblTaxDedDate", "lblChalanNo", "lblNonDedRes", "lblBookEntry" }.Select(id => Text(items[1], id)));
                    // The total of 12 counts the one delete as well as the 11 updates, so two
                    // pages are reported although only 11 rows are listed.
                    Assert.Equal("Showing 1-10 of 12 [Page 1 of 2]", p.Get<Label>("lblBulkUpdateRecordStatus").Text);
                    // In the update view Export is enabled and the bulk update button is not; the
                    // delete view below expects the reverse.
                    Assert.True(p.Get<Button>("btnExport").Enabled);
                    Assert.False(p.Get<Button>("btnBulkUpdate").Enabled);
                    Assert.Equal("Y", p.Get<HiddenField>("hdnisUpdate").Value);

                    // Page 2 holds the 11th update and the delete, which this view leaves out.
                    p.Run("btnBulkUpdateNext_Click");
                    // Page two lists only update 11, while its status counts items 11 and 12.
                    Assert.Equal(new[] { "11" }, p.Get<Repeater>("rptrUpdatedBulkDeductions").Items.Cast<RepeaterItem>().Select(i => Text(i, "lblDedSlNo")));
                    Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", p.Get<Label>("lblBulkUpdateRecordStatus").Text);
                });
            }
        }

        [Fact]
        public void BulkDeleteViewShowsTheDeletes()
        {
            using (var b = new TestBranch())
            {
                Statement(b, 4);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Hidden("hdnUpdateItems", "1");
                    p.Hidden("hdnDelete", "4,2");
                    Ok(p, "2");

                    var items = p.Get<Repeater>("rptrUpdatedBulkDeductions").Items.Cast<RepeaterItem>().ToList();
                    // Deletes "4,2" are listed ascending as 2 then 4; both are even, so both have
                    // deductee 2, and the payments are 1000 times the serial.
                    Assert.Equal(new[] { "2|Delete|Bala Iyer|2000", "4|Delete|Bala Iyer|4000" },
                        items.Select(i => Text(i, "lblDedSlNo") + "|" + Text(i, "lblCorrType") + "|" + Text(i, "lblName") + "|" + Text(i, "lblAmtPayment")));
                    // The total of 3 includes the update 1, although only the two deletes are
                    // listed.
                    Assert.Equal("Showing 1-3 of 3 [Page 1 of 1]", p.Get<Label>("lblBulkUpdateRecordStatus").Text);
                    Assert.True(p.Get<Button>("btnBulkUpdate").Enabled);
                    Assert.False(p.Get<Button>("btnExport").Enabled);
                    Assert.Equal("Y", p.Get<HiddenField>("hdnisDelete").Value);
                });
            }
        }

        [Fact]
        public void BulkSaveStoresTheTickedRowsAsUpdates()
        {
            using (var b = new TestBranch())
            {
                Statement(b, 4);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    // The rows come out as 2, 3, 4, so ticking the first and third picks
                    // deductions 2 and 4.
                    p.Hidden("hdnDelete", "2,3,4");
                    Ok(p, "2");
                    var items = p.Get<Repeater>("rptrUpdatedBulkDeductions").Items.Cast<RepeaterItem>().ToList();
                    ((CheckBox)items[0].FindControl("chkDedsSelect")).Checked = true;
                    ((CheckBox)items[2].FindControl("chkDedsSelect")).Checked = true;
                    p.Get<DropDownList>("ddlBlkUpdateType").SelectedValue = "1";
                    p.Run("btnBulkUpdate_Click");

                    Assert.True(p.Alerted("Record saved successfully."));
                    // Only the unticked deduction 3 stays pending, and the page returns to view 0.
                    Assert.Equal("3", p.Get<HiddenField>("hdnDelete").Value);
                    Assert.Equal(0, p.Get<MultiView>("mvDeduction").ActiveViewIndex);
                });
                var saved = Db.Query("SELECT deduction_serial_no, correction_status, deductee_serial_no, payment_made, income_tax FROM correction_deduction WHERE branch_id = @p0 ORDER BY 1", b.Id);
                // Both saved rows keep deductee 2 and the filed payment and tax (serial 2 gives
                // 2000.00 and 200.00), with correction_status 2.
                Assert.Equal(new[] { "2|2|2|2000.00|200.00", "4|2|2|4000.00|400.00" },
                    saved.Rows.Cast<System.Data.DataRow>().Select(r => string.Join("|", r.ItemArray)));
            }
        }

        /// <summary>A row over its challan's deposit (1) fails before a row that saves (2): the failure is shown, the selection kept.</summary>
        [Fact]
        public void BulkSaveWithAFailedRowReportsTheFailure()
        {
            using (var b = new TestBranch())
            {
                // Deduction 1 is the only one linked to challan 1, and the expected alert names
                // the challan deposit.
                Statement(b, 2);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Hidden("hdnDelete", "1,2");
                    Ok(p, "2");
                    foreach (RepeaterItem item in p.Get<Repeater>("rptrUpdatedBulkDeductions").Items)
                        ((CheckBox)item.FindControl("chkDedsSelect")).Checked = true;
                    p.Get<DropDownList>("ddlBlkUpdateType").SelectedValue = "1";
                    p.Run("btnBulkUpdate_Click");

                    Assert.False(p.Alerted("Record saved successfully."));
                    Assert.True(p.Alerted("Total Deposit amount of deductees is more than Challan amount actually deposited in bank."));
                    // Deduction 2 alone would save, yet no success alert appears and both serials
                    // stay pending in the delete view.
                    Assert.Equal("1,2", p.Get<HiddenField>("hdnDelete").Value);
                    Assert.Equal(2, p.Get<MultiView>("mvDeduction").ActiveViewIndex);
                });
            }
        }

        /// <summary>The save keeps every saved serial number, comma-separated: all of them leave the pending list.</summary>
        [Fact]
        public void SavedRowsLeaveThePendingList()
        {
            using (var b = new TestBranch())
            {
                // No statement is seeded, since RemoveSelectedItemsForBulk is called directly and
                // works on the hidden fields alone.
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Hidden("hdnUpdateItems", "1,3,5");
                    p.Hidden("hdnDelete", "7,5");
                    p.Hidden("hdnisUpdate", "Y");
                    p.Hidden("hdnBulkDedSlNo", "1,5");
                    p.Call("RemoveSelectedItemsForBulk");
                    // With hdnisUpdate set to Y the saved serials 1 and 5 leave hdnUpdateItems
                    // ("1,3,5" becomes "3"), while hdnDelete keeps its 5.
                    Assert.Equal("3", p.Get<HiddenField>("hdnUpdateItems").Value);
                    Assert.Equal("7,5", p.Get<HiddenField>("hdnDelete").Value);
                });
            }
        }

        [Fact]
        public void CloseReopensTheSameFormAndQuarter()
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form27, Quarter.Quarter3);
                Site.Open(new Opening { Branch = b.Id, Form = FormType.Form27, Quarter = Quarter.Quarter3, CorrectionNumber = 4, IsValid = "0" }, p =>
                {
                    try
                    {
                        // A redirect that ends the response throws ThreadAbortException;
                        // Thread.ResetAbort cancels the abort so the assertions below still run.
                        p.Run("btnBulkClose_Click");
                    }
                    catch (ThreadAbortException)
                    {
                        Thread.ResetAbort();
                    }
                    string location = p.Response.RedirectLocation;
                    Assert.StartsWith("/Correction/Deduction.aspx?", location);
                    // ParseQueryString drops the leading '?' that the substring keeps.
                    var query = HttpUtility.ParseQueryString(location.Substring(location.IndexOf('?')));
                    // Each query value is decrypted through the page's own
                    // Decrypt_Query_String_Others and must match the form, quarter, correction
                    // number and validity the page was opened with.
                    Assert.Equal(new[] { "Form27", "Quarter3", "4", "0" },
                        new[] { "Form", "Quarter", "Cn", "isValid" }.Select(k => (string)p.Call("Decrypt_Query_String_Others", query[k], false)));
                });
            }
        }
    }
}
