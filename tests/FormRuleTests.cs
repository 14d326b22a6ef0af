using System.Linq;
using System.Web.UI.WebControls;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The form's rules on a change of section (ddlSection_SelectedIndexChanged).</summary>
    public class FormRuleTests
    {
        private const string CallCentre = "LOWER/NO DEDUCTION ON ACCOUNT OF BUSINESS OF OPERATION OF CALL CENTRE";

        /// <summary>
        /// 26Q section 16: before 2013 reasons 7 and 8 are not offered, from 2013 to 2017 only 8 is not; from 2017
        /// reason 2 reads as the call-centre reason (in place).
        /// </summary>
        [Theory]
        [InlineData(2011, "0 1 2 3 4 5 6", "NO DEDUCTION U/S 197A (FORM 15G/15H)")]
        [InlineData(2013, "0 1 2 3 4 5 6 7", "NO DEDUCTION U/S 197A (FORM 15G/15H)")]
        [InlineData(2017, "0 1 2 3 4 5 6 7", CallCentre)]
        public void NonDeductionReasonsOfSection16(int year, string values, string reason2)
        {
            using (var s = new Statement())
            {
                Site.Open(s.Opening(year), p =>
                {
                    p.Select("ddlSection", "16");
                    p.Call("ddlSection_SelectedIndexChanged", p, System.EventArgs.Empty);
                    var reasons = p.Get<DropDownList>("ddlNonDeductionReason");
                    Assert.Equal(values, string.Join(" ", reasons.Items.Cast<ListItem>().Select(i => i.Value)));
                    Assert.Equal(reason2, reasons.Items[2].Text);
                });
            }
        }
    }
}
