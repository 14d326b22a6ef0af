/*
 * Every test opens the page on a 26Q quarter 1 statement, runs btnViewExisting_Click first and
 * then drives the list's handlers within one Site.Open. Filters, the page, ticks and pending marks
 * carry from one handler to the next. The page keeps ticks in hdnSelectedItems and marks for
 * update in hdnUpdateItems. Results are read through the ViewRows helpers: Shown for the serials
 * of the visible rows, Pager for the status label and Alerted for messages.
 */
using System.Linq;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The filed deductions listed, paged and marked for update or delete (26Q, quarter 1).</summary>
    public class ViewExistingTests
    {
        /// <summary>25 filed deductions: serial 1-25; sections 194C (odd) and 194J (even); two deductees; challans 1 and 2.</summary>
        private static TestBranch Statement()
        {
            // Deductee 2 gets each multiple of 3; section 9 goes to odd serials and 16 to even;
            // challan 1 covers serials up to 20 and challan 2 the rest.
            var b = new TestBranch();
            b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
            b.Deductee(1, "Ravi Traders");
            b.Deductee(2, "Kumar and Sons");
            b.Challan(1);
            b.Challan(2);
            for (int serial = 1; serial <= 25; serial++)
                b.Filed(serial, serial % 3 == 0 ? 2 : 1, serial % 2 == 1 ? 9 : 16, serial <= 20 ? 1 : 2);
            return b;
        }

        [Fact]
        public void FilteredPagedListKeepsTicksAcrossPages()
        {
            using (var b = Statement())
            {
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    // With no filter the first page shows 10 rows, so 25 rows make 3 pages.
                    Assert.Equal(Enumerable.Range(1, 10), p.Shown());
                    Assert.Equal("Showing 1-10 of 25 [Page 1 of 3]", p.Pager());

                    // 194C, a name holding "TRAD" in another case, challan 1: serials 1, 5, 7, 11, 13, 17, 19.
                    p.Get<DropDownList>("ddlViewExistingSection").SelectedValue = "9";
                    // The padded lowercase text still matches "Ravi Traders", so the name filter
                    // trims it and ignores case.
                    p.Get<TextBox>("txtViewExisitingName").Text = " trad ";
                    p.Get<DropDownList>("ddlChaSlNo").SelectedValue = "1";
                    p.Run("btnViewExistingLoad_Click");
                    Assert.Equal(new[] { 1, 5, 7, 11, 13, 17, 19 }, p.Shown());
                    Assert.Equal("Showing 1-7 of 7 [Page 1 of 1]", p.Pager());

                    // -1 drops the challan filter. Only section 9 is left, so the odd serials 1 to
                    // 25 remain, 13 rows on 2 pages.
                    p.Get<DropDownList>("ddlChaSlNo").SelectedValue = "-1";
                    p.Get<TextBox>("txtViewExisitingName").Text = "";
                    p.Run("btnViewExistingLoad_Click");
                    Assert.Equal("Showing 1-10 of 13 [Page 1 of 2]", p.Pager());
                    // Serial 3 is ticked on page 1 before leaving it.
                    p.Tick(3);
                    p.Run("btnViewExistingNext_Click");
                    Assert.Equal(new[] { 21, 23, 25 }, p.Shown());
                    Assert.Equal("Showing 11-13 of 13 [Page 2 of 2]", p.Pager());
                    // Next is disabled on the last page.
                    Assert.False(p.Get<Button>("btnViewExistingNext").Enabled);
                    p.Tick(23);
                    p.Run("btnViewExistingPrevious_Click");
                    // The ticks from both pages are kept in order, and serial 3, at index 1 of
                    // page 1, is shown ticked again.
                    Assert.Equal("3,23", p.Get<HiddenField>("hdnSelectedItems").Value);
                    Assert.True(((CheckBox)p.Get<Repeater>("rptrExistingDeductions").Items[1].FindControl("chkExistingDedsSelect")).Checked);
                });
            }
        }

        [Fact]
        public void MarkForUpdateRefusesARepeat()
        {
            using (var b = Statement())
            {
                // Serial 4 already has a saved update correction.
                b.Corrected(4);
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    // With correction type 2 the marked serials go to hdnUpdateItems.
                    p.Get<DropDownList>("ddlCorrectionType").SelectedValue = "2";
                    p.Tick(1, 2);
                    p.Run("btnViewExistingAdd_Click");
                    Assert.Equal("1,2", p.Get<HiddenField>("hdnUpdateItems").Value);

                    // 1 and 2 (still ticked) are pending, 4 holds a saved correction: nothing of the selection is added.
                    p.Tick(4, 5);
                    p.Run("btnViewExistingAdd_Click");
                    // The refused serials list the saved correction first and then the pending 1
                    // and 2. Serial 5 is not added either, because one repeat refuses the whole
                    // selection.
                    Assert.True(p.Alerted("Deduction(s) having Serial No(s)4,1,2 have been already added."));
                    Assert.Equal("1,2", p.Get<HiddenField>("hdnUpdateItems").Value);
                    Assert.Equal("", p.Get<HiddenField>("hdnDelete").Value);
                });
            }
        }

        [Fact]
        public void AddAllFromASerialNo()
        {
            using (var b = Statement())
            {
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    p.Get<DropDownList>("ddlViewExistingSection").SelectedValue = "16";
                    p.Get<TextBox>("txtViewExisitingName").Text = "KUMAR";
                    p.Get<TextBox>("txtSerialNo_From").Text = "7";
                    p.Get<DropDownList>("ddlCorrectionType").SelectedValue = "2";
                    // 18 is pending already and matches the filter, and 1 is pending but outside
                    // it.
                    p.Hidden("hdnUpdateItems", "18,1");
                    // Section 16 (even), deductee 2 (multiples of 3) and serial 7 or higher leave
                    // 12, 18 and 24.
                    p.Run("btnViewExistingAddAll_Click");
                    // 194J and Kumar from 7 on: 12, 18, 24; with the pending 1 and 18.
                    Assert.Equal("1,12,18,24", p.Get<HiddenField>("hdnUpdateItems").Value);
                    // The count is 4, the size of the merged list, though only 12 and 24 are new.
                    // The \n stays escaped because the message goes into a client script.
                    Assert.True(p.Alerted("4 records added successfully.\\nClick Close and proceed with correction."));
                });
            }
        }

        /// <summary>The pager at the last page, a go-to page beyond the end, fewer pages by a larger page size, and 0 rows.</summary>
        [Fact]
        public void PagerStaysWithinTheRows()
        {
            using (var b = Statement())
            {
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    // Last is disabled on page 3 and First is enabled.
                    p.Run("btnViewExistingLast_Click");
                    Assert.Equal(new[] { 21, 22, 23, 24, 25 }, p.Shown());
                    Assert.Equal("Showing 21-25 of 25 [Page 3 of 3]", p.Pager());
                    Assert.False(p.Get<Button>("btnViewExistingLast").Enabled);
                    Assert.True(p.Get<Button>("btnViewExistingFirst").Enabled);

                    // Page 9 is past the last page, so the page stays at 3 and the box is
                    // rewritten to "3".
                    p.Get<TextBox>("txtViewExistingGoToPage").Text = "9";
                    p.Run("txtViewExistingGoToPage_TextChanged");
                    Assert.Equal("Showing 21-25 of 25 [Page 3 of 3]", p.Pager());
                    Assert.Equal("3", p.Get<TextBox>("txtViewExistingGoToPage").Text);

                    // At 20 rows a page, 25 rows make 2 pages, and page 2 holds rows 21 to 25.
                    p.Get<DropDownList>("cmbViewExistingGoTo").SelectedValue = "20";
                    p.Run("cmbViewExistingGoTo_SelectedIndexChanged");
                    Assert.Equal(new[] { 21, 22, 23, 24, 25 }, p.Shown());
                    Assert.Equal("Showing 21-25 of 25 [Page 2 of 2]", p.Pager());

                    // No row matches: the pager shows none, and Last or a go-to page finds none either.
                    p.Get<TextBox>("txtViewExisitingName").Text = "nobody";
                    p.Run("btnViewExistingLoad_Click");
                    // With 0 rows the label shows 0 for the first row, last row, total, page and
                    // page count.
                    Assert.Equal("Showing 0-0 of 0 [Page 0 of 0]", p.Pager());
                    p.Run("btnViewExistingLast_Click");
                    Assert.Empty(p.Shown());
                    Assert.Equal("Showing 0-0 of 0 [Page 0 of 0]", p.Pager());
                    p.Get<TextBox>("txtViewExistingGoToPage").Text = "2";
                    p.Run("txtViewExistingGoToPage_TextChanged");
                    Assert.Equal("Showing 0-0 of 0 [Page 0 of 0]", p.Pager());
                });
            }
        }

        /// <summary>Next on the excluded list and on a nil return's list of all records pages that list, not the filed one.</summary>
        [Theory]
        [InlineData("chkShowExcludeDedDetails")]
        [InlineData("chkShowAllRecords")]
        public void NextPagesTheListShown(string list)
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                b.Deductee(1, "Ravi Traders");
                for (int serial = 1; serial <= 12; serial++)
                    b.Regular(serial, 1);
                // The excluded list needs a filed statement (one deduction, filed from none of these); "all records" a nil return.
                if (list == "chkShowExcludeDedDetails")
                    b.Filed(1, 1);
                // The checkbox and its CheckedChanged handler are both set and run, so the list is
                // switched as the browser would switch it.
                Site.Open(new Opening { Branch = b.Id }, p =>
                {
                    p.Run("btnViewExisting_Click");
                    p.Get<CheckBox>(list).Checked = true;
                    p.Run(list + "_CheckedChanged");
                    Assert.Equal("Showing 1-10 of 12 [Page 1 of 2]", p.Pager());
                    // With 10 rows a page, Next shows rows 11 and 12 of the 12 regular deductions.
                    p.Run("btnViewExistingNext_Click");
                    Assert.Equal(new[] { 11, 12 }, p.Shown());
                    Assert.Equal("Showing 11-12 of 12 [Page 2 of 2]", p.Pager());
                });
            }
        }
    }
}
