/*
 * Opens a correction page with filed deductions queued for update or delete through hidden fields,
 * and lists them. It then raises the repeater's Edit command on a chosen row and checks what the
 * form shows, which hidden fields it sets and whether the fields can be edited. The second test
 * saves an edited deduction after another page instance has run its search handler and after a
 * section change, then reads the stored dates back.
 */
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Edit on a row of the corrections list fills the form (rptrUpdatedDeductions_ItemCommand).</summary>
    public class EditDeductionTests
    {
        private static void Edit(Correction_Deduction p, string serial)
        {
            // Finds the row by its serial label; Single fails the test if that serial is listed
            // zero or several times.
            var item = p.Get<Repeater>("rptrUpdatedDeductions").Items.Cast<RepeaterItem>()
                .Single(i => ((Label)i.FindControl("lblDedSerialNo")).Text == serial);
            var link = item.FindControl("lnkEdit");
            // Builds the command event the lnkEdit link would raise, with command name Edit and
            // the serial as argument.
            p.Call("rptrUpdatedDeductions_ItemCommand", p.Get<Repeater>("rptrUpdatedDeductions"),
                new RepeaterCommandEventArgs(item, link, new CommandEventArgs("Edit", serial)));
        }

        [Fact]
        public void EditFillsTheFormAndADeleteOpensReadOnly()
        {
            using (var s = new Statement())
            {
                s.Deductee(1, "Gamma Transport", "ABCDE1234F", transporter: true).Deductee(2, "Delta", "PANNOTAVBL")
                    .Challan(4, 900, "RT9").Filed(5, 1, 16, 4, 9000, 900).Filed(6, 2, 9, 4, 100, 10);
                Site.Open(s.Opening(), p =>
                {
                    p.Hidden("hdnUpdateItems", "5");
                    p.Hidden("hdnDelete", "6");
                    p.Run("btnSearch_Click");
                    // The note shows only where the licence grants ABConcept; the stand-in never does.
                    p.ABConcept = true;
                    Edit(p, "5");
                    // Filed serial 5 comes back with amounts to two decimals, the challan serial 4
                    // in txtChallanID and the challan total 900 in txtTotalAmount.
                    Assert.Equal(new[] { "5", "Gamma Transport", "ABCDE1234F", "9000.00", "10/05/2023", "10.00", "900.00", "4", "900.00", "10/05/2023" },
                        new[] { "txtSlNo", "txtName", "txtPAN", "txtAmountOfPayment", "txtCreditedDate", "txtITRate", "txtTaxDeducted", "txtChallanID", "txtTotalAmount", "txtTaxDedDate" }
                            .Select(id => p.Text(id)));
                    Assert.Equal("16", p.Get<DropDownList>("ddlSection").SelectedValue);
                    // Serial 5 was queued for update and shows status 2; deductee 1 is a
                    // transporter, so hdnIsTran is True, and the PAN is copied into hdnIsValidPAN.
                    Assert.Equal(new[] { "2", "1", "4", "True", "ABCDE1234F" },
                        new[] { "hdnCorrStatus", "hdnDeducteeSlNo", "hdnChallanSlNo", "hdnIsTran", "hdnIsValidPAN" }.Select(id => p.Get<HiddenField>(id).Value));
                    // Challan 4 carries rt_branch_code RT9, which the form reports in lblmsg.
                    Assert.Equal("Deduction is under RT9 branch.", p.Get<Label>("lblmsg").Text);
                    Assert.True(p.Get<Control>("rwNote").Visible);
                    Assert.True(p.Get<TextBox>("txtAmountOfPayment").Enabled);

                    // Serial 6 was queued for delete; it shows status 4 and opens with amount and
                    // name disabled.
                    Edit(p, "6");
                    Assert.Equal("4", p.Get<HiddenField>("hdnCorrStatus").Value);
                    Assert.Equal("Delta", p.Text("txtName"));
                    Assert.False(p.Get<TextBox>("txtAmountOfPayment").Enabled || p.Get<TextBox>("txtName").Enabled);
                });
            }
        }

        /// <summary>
        /// An edited deduction saved keeps its dates; another user's page opening its search meanwhile leaves this
        /// page's edit in place (a section change keeps the challan).
        /// </summary>
        [Fact]
        public void EditedAndSavedDeductionKeepsItsDates()
        {
            using (var s = new Statement())
            {
                s.Deductee(1, "Gamma", "ABCDE1234F").Challan(4, 900).Filed(5, 1, 9, 4, 9000, 900);
                Site.Open(s.Opening(), p =>
                {
                    p.Hidden("hdnUpdateItems", "5");
                    p.Run("btnSearch_Click");
                    Edit(p, "5");
                    Assert.Equal("10/05/2023", p.Text("txtCreditedDate"));
                    // A second page instance runs its search handler with a null sender; the
                    // asserts that follow show that p's edit is kept.
                    new Correction_Deduction().Call("btnOpenSearch_Click", null, System.EventArgs.Empty);
                    p.Run("ddlSection_SelectedIndexChanged");
                    Assert.Equal("4", p.Text("txtChallanID"));
                    p.Run("btnUpdate_Click");
                });
                // Both dates are read back as text and must match the filed deduction's dates.
                Assert.Equal("2023-05-10 2023-05-10", Db.Scalar("SELECT payment_date || ' ' || deducted_date FROM correction_deduction WHERE branch_id = @p0", s.Id));
            }
        }
    }
}
