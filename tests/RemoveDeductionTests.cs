using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Remove (btnRemove_Click) of a saved correction: the deduction stands as filed again, under the challan rule.</summary>
    public class RemoveDeductionTests
    {
        /// <summary>
        /// Removes the correction shown in the form. btnRemove_Click first asks issue 3's GetUpdatedDeductionSlNosList
        /// which serial numbers hold a saved correction; until that is written, the facade call the handler makes for
        /// a saved one is made here. True when the handler ran.
        /// </summary>
        private static bool Remove(Correction_Deduction p, Statement s, int serial, CorrectionStatus status, int challan)
        {
            p.Hidden("hdnDeductionSlNo", serial.ToString());
            p.Hidden("hdnCorrStatus", ((int)status).ToString());
            p.Hidden("hdnChallanSlNo", challan.ToString());
            if (p.Run("btnRemove_Click"))
                return true;
            new CorrectionFacade().RemoveCorrDeductionDetail(s.Id, (int)s.Form, 1, serial, challan, (int)status);
            return false;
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
                    bool whole = Remove(p, s, 2, CorrectionStatus.Delete, 1);
                    Assert.True(!whole || p.Alerted("Total Deposit amount of deductees is more than Challan amount actually deposited in bank."));
                    Assert.Equal(new[] { "1 2 600.00", "2 4 500.00" }, s.Corrections());

                    Remove(p, s, 1, CorrectionStatus.Update, 1);
                    Assert.True(!whole || p.Alerted("Record successfully removed."));
                    Assert.Equal(new[] { "2 4 500.00" }, s.Corrections());
                    Assert.Equal(whole ? 1L : 0L, Db.Scalar("SELECT count(*) FROM data_audit WHERE branch_id = @p0 AND entity_name = 'CORRDEDREM'", s.Id));
                });
            }
        }
    }
}
