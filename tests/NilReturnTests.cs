/*
 * A 26Q quarter-1 statement with three regular deductions and none filed is opened on the page.
 * The test shows all records, checks each row's non-deduction reason text, creates every row in
 * the correction, and then checks the stored correction_deduction rows.
 */
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>A statement filed with no deductions: all the regular ones are shown and created in the correction.</summary>
    public class NilReturnTests
    {
        [Fact]
        public void RowsAreShownWithTheirReasonAndCreated()
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                b.Deductee(1, "Ravi Traders");
                b.Regular(1, 1);
                b.Regular(2, 1, 16, reason: 1);
                b.Regular(3, 1, reason: 2);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    Assert.True(p.Get<CheckBox>("chkShowAllRecords").Visible);
                    // Viewing existing records on a nil return lists nothing until Show All is
                    // checked.
                    Assert.Equal("Showing 0-0 of 0 [Page 0 of 0]", p.Pager());

                    p.Get<CheckBox>("chkShowAllRecords").Checked = true;
                    p.Run("chkShowAllRecords_CheckedChanged");
                    Assert.Equal(new[] { 1, 2, 3 }, p.Shown());
                    Assert.Equal("Showing 1-3 of 3 [Page 1 of 1]", p.Pager());
                    // Row 0 has no reason, so no deduction text appears.
                    Assert.DoesNotContain("DEDUCTION", p.RowText(0));
                    Assert.Contains("LOWER DEDUCTION/NO DEDUCTION U/S 197", p.RowText(1));
                    Assert.Contains("NO DEDUCTION U/S 197A", p.RowText(2));

                    p.Run("btnCreateAll_Click");
                    // After Create All, the MultiView returns to view 0.
                    Assert.Equal(0, p.Get<MultiView>("mvDeduction").ActiveViewIndex);
                    var created = Db.Query("SELECT deduction_serial_no, correction_status, non_ded_reason, financial_year FROM correction_deduction WHERE branch_id = @p0 ORDER BY 1", b.Id);
                    Assert.Equal(3, created.Rows.Count);
                    // Row 2 is created with status Add, non-deduction reason 1 and financial year
                    // 2023.
                    Assert.Equal(new object[] { 2, (short)CorrectionStatus.Add, (short)1, 2023 }, created.Rows[1].ItemArray);
                });
            }
        }
    }
}
