using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Remove (btnRemove_Click) of a saved correction: the deduction stands as filed again, under the challan rule.</summary>
    public class RemoveDeductionTests
    {
        /// <summary>Removes the correction shown in the form.</summary>
        private static void Remove(Correction_Deduction p, int serial, CorrectionStatus status, int challan)
        {
            p.Hidden("hdnDeductionSlNo", serial.ToString());
            p.Hidden("hdnCorrStatus", ((int)status).ToString());
            p.Hidden("hdnChallanSlNo", challan.ToString());
            p.Run("btnRemove_Click");
        }

        [Fact]
        public void RemoveOfASavedCorrectionUnderTheChallanRule()
        {
            using (var s = new Statement())
            {
                s.Deductee(1, "Delta", "ABCDE1234F").Challan(1, 1000).Filed(1, 1, 16, 1, 8000, 800).Filed(2, 1, 16, 1, 5000, 500)
                    .Corrected(1, CorrectionStatus.Update, 6000, 600).Corrected(2, CorrectionStatus.Delete, 5000, 500);
                Site.Open(s.Opening(), p =>
                {
                    // Back as filed, the 500 of serial 2 would join the 600 of serial 1 on a challan of 1000.
                    Remove(p, 2, CorrectionStatus.Delete, 1);
                    Assert.True(p.Alerted("Total Deposit amount of deductees is more than Challan amount actually deposited in bank."));
                    Assert.Equal(new[] { "1 2 600.00", "2 4 500.00" }, s.Corrections());

                    Remove(p, 1, CorrectionStatus.Update, 1);
                    Assert.True(p.Alerted("Record successfully removed."));
                    Assert.Equal(new[] { "2 4 500.00" }, s.Corrections());
                    Assert.Equal(1L, Db.Scalar("SELECT count(*) FROM data_audit WHERE branch_id = @p0 AND entity_name = 'CORRDEDREM'", s.Id));
                });
            }
        }
    }
}
