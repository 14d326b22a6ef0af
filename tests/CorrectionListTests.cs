/*
 * Seeds three deductees, one challan, four filed deductions and one saved correction, then queues
 * two more corrections through the page's hidden fields. It searches the corrections list by name,
 * then by amount range, then clears the search and shows all. After each step it checks the rows
 * listed, their colours, the pager text or the count.
 */
using System.Drawing;
using System.Linq;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The corrections list: saved corrections and the pending lists, searched from the search panel.</summary>
    public class CorrectionListTests
    {
        [Fact]
        public void SearchByNameAndByAmountRange()
        {
            using (var s = new Statement())
            {
                s.Deductee(1, "Alpha Traders", "ABCDE1234F").Deductee(2, "Beta Works", "PANNOTAVBL").Deductee(3, "ALPHA SONS", "ABCDE1234G")
                    .Challan(1, 10000)
                    .Filed(1, 1, 16, 1, 5000, 500).Filed(2, 2, 16, 1, 20000, 2000).Filed(3, 3, 9, 1, 800, 80).Filed(4, 1, 16, 1, 700, 70)
                    .Corrected(1, CorrectionStatus.Update, 5500, 550);
                Site.Open(s.Opening(), p =>
                {
                    // Serial 2 is queued for deletion and serial 3 for update only in the page's
                    // hidden fields; serial 1 is the one correction saved in the database.
                    p.Hidden("hdnDelete", "2");
                    p.Hidden("hdnUpdateItems", "3");
                    p.Text("txtSearchName", "alpha");
                    p.Run("btnSearch_Click");
                    // Only serials 1 and 3 come back: their deductees' names contain "alpha" in
                    // another letter case, and serial 4 shares deductee 1 but is neither saved nor
                    // queued.
                    Assert.Equal(new[] { "1 Update", "3 Update" }, p.Listed());
                    // Queued on the page: red; saved: dark green.
                    var colours = p.Get<Repeater>("rptrUpdatedDeductions").Items.Cast<RepeaterItem>().Select(i => ((Label)i.FindControl("lblCorrType")).ForeColor);
                    Assert.Equal(new[] { Color.DarkGreen, Color.Red }, colours);
                    Assert.Equal("Showing 1-2 of 2 [Page 1 of 1]", p.Get<Label>("lblUpdatedDedsGridStatus").Text);

                    p.Text("txtSearchName", "");
                    p.Text("txtSearchAmountFrom", "1000");
                    p.Text("txtSearchAmountTo", "10000");
                    p.Run("btnSearch_Click");
                    // Serial 1, filed at 5000 and saved at 5500, lies inside 1000 to 10000; serial
                    // 3 at 800 and serial 2 at 20000 fall outside, and the count method agrees
                    // with the one row.
                    Assert.Equal(new[] { "1 Update" }, p.Listed());
                    Assert.Equal(1, p.Call("GetDeductionsCount"));

                    p.Run("btnClose1_Click");
                    Assert.Equal("", p.Text("txtSearchAmountFrom") + p.Text("txtSearchAmountTo"));
                    p.Run("btnShowAll_Click");
                    Assert.Equal(new[] { "1 Update", "2 Delete", "3 Update" }, p.Listed());
                });
            }
        }
    }
}
