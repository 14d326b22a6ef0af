/*
 * Each test seeds a Statement with deductees, a challan and filed deductions, then opens the page
 * on it. It calls Fill before every btnUpdate_Click run, since the handler reads the hidden keys
 * and typed fields left by the previous step. Outcomes are checked three ways: by the alert
 * registered under its exact text, by s.Corrections() and by direct queries on
 * correction_deduction, data_audit and correction_statement.
 */
using System.Linq;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Save (btnUpdate_Click): each status stored, the challan rule, 194LC, the audit and the statement's validity.</summary>
    public class SaveDeductionTests
    {
        /// <summary>
        /// Alerted looks up a startup script registered under the message itself, so these texts
        /// must match the page's message character for character.
        /// </summary>
        private const string Saved = "Record saved successfully.";
        private const string OverChallan = "Total Deposit amount of deductees is more than Challan amount actually deposited in bank.";

        /// <summary>The form as the user leaves it: the hidden keys that Edit (or New) set, and the values typed.</summary>
        internal static void Fill(Correction_Deduction p, int serial, int deductee, CorrectionStatus status, string name, string pan, string section, string payment, string tax, int challan)
        {
            // A new record is filled with serial and deductee -1; an edited one is filled with the
            // filed serial and deductee it came from.
            p.Hidden("hdnDeductionSlNo", serial.ToString());
            p.Hidden("hdnDeducteeSlNo", deductee.ToString());
            p.Hidden("hdnCorrStatus", ((int)status).ToString());
            p.Hidden("hdnChallanSlNo", challan.ToString());
            // A new record leaves the serial box empty, because only a positive serial is written
            // into it.
            p.Text("txtSlNo", serial > 0 ? serial.ToString() : "");
            p.Text("txtName", name);
            p.Text("txtPAN", pan);
            p.Select("ddlSection", section);
            p.Text("txtAmountOfPayment", payment);
            // Both dates get one fixed value, so between calls only status, party, section,
            // amounts and challan change.
            p.Text("txtCreditedDate", "15/05/2023");
            p.Text("txtTaxDeducted", tax);
            p.Text("txtTaxDedDate", "15/05/2023");
        }

        [Fact]
        public void NewUpdateDeleteAndPanUpdateSavedWithTheirStatusAuditedOnlyWhereListed()
        {
            using (var s = new Statement())
            {
                // Challan 1 holds 5000 and the filed tax is 1000 + 500 + 300 = 1800, so none of
                // the four saves below goes past the challan.
                s.Deductee(1, "Delta", "ABCDE1234F").Deductee(2, "Epsilon", "PANNOTAVBL").Challan(1, 5000)
                    .Filed(1, 1, 16, 1, 10000, 1000).Filed(2, 2, 16, 1, 5000, 500).Filed(3, 1, 16, 1, 3000, 300);
                Site.Open(s.Opening(), p =>
                {
                    Fill(p, -1, -1, CorrectionStatus.Add, "New Party", "ABCDE1234H", "16", "2000", "200", 1);
                    p.Run("btnUpdate_Click");
                    Assert.True(p.Alerted(Saved));
                    Fill(p, 1, 1, CorrectionStatus.Update, "Delta", "ABCDE1234F", "16", "11000", "1100", 1);
                    p.Run("btnUpdate_Click");
                    Fill(p, 2, 2, CorrectionStatus.Delete, "Epsilon", "PANNOTAVBL", "16", "5000", "500", 1);
                    p.Run("btnUpdate_Click");
                    // PANUpdate keeps the amounts and changes only the PAN; row 3 is read back
                    // below to show the new PAN was stored.
                    Fill(p, 3, 1, CorrectionStatus.PANUpdate, "Delta", "ZZZZZ9999Z", "16", "3000", "300", 1);
                    p.Run("btnUpdate_Click");
                    // After these saves the page marks the correction statement as not valid;
                    // is_valid is read back from the database below.
                    Assert.Equal("0", p.Get<System.Web.UI.WebControls.HiddenField>("hdnIsCorrEReturnValid").Value);
                });
                // Each entry reads serial, status code and tax. The added record gets serial 4,
                // one past the highest filed serial of 3.
                Assert.Equal(new[] { "1 2 1100.00", "2 4 500.00", "3 3 300.00", "4 5 200.00" }, s.Corrections());
                // The four key columns join each correction to its filed deduction. "filed" is
                // true where the correction kept that deduction's id, and null where no filed row
                // matches.
                var rows = Db.Query(@"SELECT cd.deductee_name, cd.deductee_pan, cd.challan_serial_no, cd.filed_deduction_id = fd.filed_deduction_id AS filed
                                        FROM correction_deduction cd LEFT JOIN filed_deduction fd USING (branch_id, form_id, quarter, deduction_serial_no)
                                       WHERE cd.branch_id = @p0 ORDER BY cd.deduction_serial_no", s.Id).Rows;
                Assert.Equal("ZZZZZ9999Z", rows[2]["deductee_pan"]);
                // The added record has no filed deduction, so "filed" is DBNull, and it is linked
                // to the challan chosen in the form.
                Assert.Equal(new object[] { "New Party", 1, System.DBNull.Value }, new[] { rows[3]["deductee_name"], rows[3]["challan_serial_no"], rows[3]["filed"] });
                Assert.Equal(true, rows[0]["filed"]);
                // AuditedEntities lists the update, delete and remove only.
                Assert.Equal(new object[] { "CORRDEDUPD", "CORRDEDDEL" },
                    Db.Query("SELECT entity_name FROM data_audit WHERE branch_id = @p0 ORDER BY data_audit_id", s.Id).Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
                // Form 2, quarter 1, revise 1 identifies the statement these rows belong to.
                Assert.Equal(false, Db.Scalar("SELECT is_valid FROM correction_statement WHERE branch_id = @p0 AND form_id = 2 AND quarter = 1 AND revise_number = 1", s.Id));
            }
        }

        [Fact]
        public void ChallanRuleAnswersMinus2AndSavesNothingButAnUpdateDoesNotCountItsFiledTaxTwice()
        {
            using (var s = new Statement())
            {
                // The challan holds 1000 and the one filed deduction carries 800, leaving 200.
                s.Deductee(1, "Delta", "ABCDE1234F").Challan(1, 1000).Filed(1, 1, 16, 1, 8000, 800);
                Site.Open(s.Opening(), p =>
                {
                    // A new 300 would bring the total to 800 + 300 = 1100, over 1000, so the page
                    // refuses and stores no correction.
                    Fill(p, -1, -1, CorrectionStatus.Add, "New Party", "ABCDE1234H", "16", "3000", "300", 1);
                    p.Run("btnUpdate_Click");
                    Assert.True(p.Alerted(OverChallan) && !p.Alerted(Saved));
                    Assert.Empty(s.Corrections());

                    // An update to 1000 replaces the filed 800 rather than adding to it: 1000 is
                    // not over 1000, where 800 + 1000 = 1800 would be.
                    Fill(p, 1, 1, CorrectionStatus.Update, "Delta", "ABCDE1234F", "16", "10000", "1000", 1);
                    p.Run("btnUpdate_Click");
                    Assert.True(p.Alerted(Saved));
                });
                Assert.Equal(new[] { "1 2 1000.00" }, s.Corrections());
            }
        }

        [Fact]
        public void Section194LCRefusedForADeductorOtherThanACompany()
        {
            using (var s = new Statement(FormType.Form27))
            {
                s.Branch.AddBatchHeader(FormType.Form27, Quarter.Quarter1);
                // The header's category is changed after AddBatchHeader, so the deductor that Save
                // reads is not in either category the 194LC alert names.
                Db.Exec("UPDATE batch_header SET category_code = 'C' WHERE branch_id = @p0", s.Id);
                s.Deductee(1, "Zeta", "ABCDE1234F").Challan(1, 5000);
                Site.Open(s.Opening(), p =>
                {
                    Fill(p, -1, -1, CorrectionStatus.Add, "Zeta", "ABCDE1234F", "25", "1000", "50", 1);
                    p.Run("btnUpdate_Click");
                    Assert.True(p.Alerted("Section code 194LC is allowed only for deductor category \"Company\" and  \"Branch/Division of company\"."));
                });
                Assert.Empty(s.Corrections());
            }
        }
    }
}
