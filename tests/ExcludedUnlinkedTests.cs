/*
 * Builds a branch with a batch header for quarter 1 of Form26, regular deductions, and filed
 * deductions linked back to some of them. It opens the page's view of existing deductions and
 * lists either the regular deductions the filed statement left out or the filed ones with no
 * challan. Ticking rows and adding them records their serials in hidden fields. Closing or Create
 * All then saves the queued excluded deductions as Add corrections, after which they no longer
 * count as excluded.
 */
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The regular deductions that the filed statement left out, and the filed ones that no challan holds.</summary>
    public class ExcludedUnlinkedTests
    {
        [Fact]
        public void ExcludedDeductionsAreSavedOnClose()
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                b.Deductee(1, "Ravi Traders");
                b.Deductee(2, "Kumar and Sons");
                b.Challan(1);
                // Regular 1-4; 1 and 3 were filed (as 1 and 2), 2 and 4 were left out.
                int first = b.Regular(1, 1), third = b.Regular(3, 2);
                int second = b.Regular(2, 1, 16, reason: 1), fourth = b.Regular(4, 2);
                b.Filed(1, 1, challan: 1, regular: first);
                b.Filed(2, 2, challan: 1, regular: third);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    p.Get<CheckBox>("chkShowExcludeDedDetails").Checked = true;
                    p.Run("chkShowExcludeDedDetails_CheckedChanged");
                    // Regular serials 2 and 4 are listed because no filed deduction links to them.
                    Assert.Equal(new[] { 2, 4 }, p.Shown());
                    Assert.Equal("Showing 1-2 of 2 [Page 1 of 1]", p.Pager());
                    Assert.Contains("194J", p.RowText(0));

                    p.Tick(4);
                    p.Run("btnViewExistingAdd_Click");
                    Assert.Equal("4", p.Get<HiddenField>("hdnExcludedItems").Value);
                    // Closing saves the queued excluded deduction, returns to view 0 and clears
                    // the hidden list.
                    p.Run("btnViewExistingClose_Click");
                    Assert.Equal(0, p.Get<MultiView>("mvDeduction").ActiveViewIndex);
                    Assert.Equal("", p.Get<HiddenField>("hdnExcludedItems").Value);

                    // Added after the filed serial numbers; no longer excluded, so a second save of it fails.
                    var added = Db.Query("SELECT deduction_serial_no, correction_status, deductee_name FROM correction_deduction WHERE branch_id = @p0 AND deduction_id = @p1", b.Id, fourth);
                    Assert.Equal(new object[] { 3, (short)CorrectionStatus.Add, "Kumar and Sons" }, added.Rows[0].ItemArray);
                    // The facade's excluded count drops to 1, for serial 2.
                    Assert.Equal(1, new Jalsano.TDS.BusinessLayer.Facade.CorrectionFacade().GetExcludedDeductionDetailsCount(b.Id, (int)FormType.Form26, (int)Quarter.Quarter1, -1, ""));

                    p.Get<MultiView>("mvDeduction").ActiveViewIndex = 1;
                    // Queues 2 and 4 again with the view back on the existing list; 4 is already
                    // saved, so creation fails, the view stays at 1 and the count shows serial 2
                    // was not saved either.
                    p.Hidden("hdnExcludedItems", "2,4");
                    p.Run("btnViewExistingClose_Click");
                    Assert.True(p.Alerted("Creation failed"));
                    Assert.Equal(1, p.Get<MultiView>("mvDeduction").ActiveViewIndex);
                    Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM correction_deduction WHERE branch_id = @p0", b.Id));
                });
            }
        }

        [Fact]
        public void AfterCreateAllTheNextExcludedOneIsAddedAndCreated()
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                b.Deductee(1, "Ravi Traders");
                b.Challan(1);
                // Index 0 is padding, so regular[n] is the id of regular serial n; serials 1 and 2
                // are filed, leaving 3, 4 and 5 excluded.
                int[] regular = { 0, b.Regular(1, 1), b.Regular(2, 1), b.Regular(3, 1), b.Regular(4, 1), b.Regular(5, 1) };
                b.Filed(1, 1, challan: 1, regular: regular[1]);
                b.Filed(2, 1, challan: 1, regular: regular[2]);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    // The first round ticks 3 and 4 and saves them with Create All; the second
                    // ticks 5 and saves it on close, with each round reopening the view and
                    // reloading the excluded list.
                    foreach (var ticks in new[] { new[] { 3, 4 }, new[] { 5 } })
                    {
                        p.Run("btnViewExisting_Click");
                        p.Get<CheckBox>("chkShowExcludeDedDetails").Checked = true;
                        p.Run("chkShowExcludeDedDetails_CheckedChanged");
                        p.Tick(ticks);
                        p.Run("btnViewExistingAdd_Click");
                        // The alert naming serials 3 and 4 as already added must not appear.
                        Assert.False(p.Alerted("Deduction(s) having Serial No(s)3,4,3,4 have been already added."));
                        p.Run(ticks.Length > 1 ? "btnCreateAll_Click" : "btnViewExistingClose_Click");
                        Assert.False(p.Alerted("Creation failed"));
                    }
                    // All three excluded regular ids end up as Add corrections; ANY(@p2) matches
                    // against the int array.
                    Assert.Equal(3L, Db.Scalar("SELECT count(*) FROM correction_deduction WHERE branch_id = @p0 AND correction_status = @p1 AND deduction_id = ANY(@p2)",
                        b.Id, (short)CorrectionStatus.Add, new[] { regular[3], regular[4], regular[5] }));
                });
            }
        }

        [Fact]
        public void UnlinkedDeductionsAreListedAndMarked()
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                b.Deductee(1, "Ravi Traders");
                b.Challan(1);
                // Filed 1 and 3 get no challan; only 2 is linked to challan 1.
                b.Filed(1, 1);
                b.Filed(2, 1, challan: 1);
                b.Filed(3, 1);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    p.Get<CheckBox>("chkShowUnlinkDedDetails").Checked = true;
                    p.Run("chkShowUnlinkDedDetails_CheckedChanged");
                    Assert.Equal(new[] { 1, 3 }, p.Shown());
                    p.Tick(3);
                    p.Run("btnViewExistingAdd_Click");
                    // Adding an unlinked row records it in hdnUnlinkedDedItems and leaves the
                    // update list empty.
                    Assert.Equal("3", p.Get<HiddenField>("hdnUnlinkedDedItems").Value);
                    Assert.Equal("", p.Get<HiddenField>("hdnUpdateItems").Value);
                });
            }
        }
    }
}
