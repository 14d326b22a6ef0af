/*
 * Opens the page for a 26Q quarter-1 batch in several years and checks the dropdowns that opening
 * fills. The expected sections come from tax_section minus the rows Dropped rejects, and the
 * expected reasons come from the enum filtered by Allowed. Challan serials must list only quarter
 * 1's filed challans. Countries and remittances are filled from their tables only after 2012.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.UI.WebControls;
using Jalsano.Framework;
using Jalsano.Framework.Utils;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The page opened for 26Q, Quarter1 of a year, behind the licence: the lists that opening fills.</summary>
    public class OpenPageTests
    {
        /// <summary>The 26Q sections that LoadSections drops for quarter 1 of the year, by id or by return code.</summary>
        private static bool Dropped(int year, int id, string code)
        {
            // For example, in 2013 section 15 is dropped, and return code 4IC stays dropped
            // through 2016.
            return (year <= 2012 && (id == 25 || id == 23 || id == 24))
                || (year > 2012 && id == 15)
                || (year <= 2014 && (code == "4DA" || code == "4BA" || code == "92D" || code == "LBB"))
                || (year < 2017 && code == "4IC");
        }

        /// <summary>Whether the 26Q non-deduction reason is offered in the year (LoadNonDeductionReason).</summary>
        private static bool Allowed(int year, int reason)
        {
            // Before 2013, reasons 7 and 8 are excluded; from 2013 to 2017 only 8 is excluded;
            // from 2018 every reason is offered.
            return year < 2013 ? reason != 7 && reason != 8 : year < 2018 ? reason != 8 : true;
        }

        /// <summary>
        /// The first item must be "Select" with the given value. The remaining items are compared
        /// as value|text pairs, sorted ordinally, so their order on the page does not matter.
        /// </summary>
        private static void AssertItems(ListControl list, string firstValue, DataTable rows, string text, string value)
        {
            Assert.Equal("Select", list.Items[0].Text);
            Assert.Equal(firstValue, list.Items[0].Value);
            var expected = rows.AsEnumerable().Select(r => Convert.ToString(r[value]) + "|" + Convert.ToString(r[text])).OrderBy(x => x, StringComparer.Ordinal);
            var actual = list.Items.Cast<ListItem>().Skip(1).Select(i => i.Value + "|" + i.Text).OrderBy(x => x, StringComparer.Ordinal);
            Assert.Equal(expected, actual);
        }

        [Theory]
        [InlineData(2011)]
        [InlineData(2013)]
        [InlineData(2015)]
        [InlineData(2023)]
        public void ListsOf26QQuarter1(int year)
        {
            using (var b = new TestBranch())
            {
                b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                // Inserted out of order to show that only the set of serials is checked; the
                // assertion sorts them.
                foreach (int serial in new[] { 3, 1, 2 })
                    Db.Exec("INSERT INTO filed_challan (branch_id, form_id, quarter, challan_serial_no, challan_total) VALUES (@p0, 2, 1, @p1, 1000)", b.Id, serial);
                // Another quarter's challan is not listed.
                Db.Exec("INSERT INTO filed_challan (branch_id, form_id, quarter, challan_serial_no) VALUES (@p0, 2, 2, 9)", b.Id);
                var sections = Db.Query("SELECT section_id, tax_name, section_name || ' - ' || CASE WHEN short_desc = '' THEN description ELSE short_desc END AS text FROM tax_section WHERE form_id = 2");
                foreach (var row in sections.Select().Where(r => Dropped(year, (int)r["section_id"], (string)r["tax_name"])))
                    row.Delete();
                // AcceptChanges removes the deleted rows from Rows, so AssertItems and the count
                // see only the kept sections.
                sections.AcceptChanges();
                // Guards against a filter that leaves too few sections for the comparison to mean
                // anything.
                Assert.True(sections.Rows.Count > 5);

                Site.Open(new Opening { Branch = b.Id, Year = year }, p =>
                {
                    AssertItems(p.Get<DropDownList>("ddlSection"), "-1", sections, "text", "section_id");
                    // Mapping "Select" to "" keeps it first when sorting. Serial 9 belongs to
                    // quarter 2 and must be absent.
                    Assert.Equal(new[] { "Select", "1", "2", "3" }, p.Get<DropDownList>("ddlChaSlNo").Texts().OrderBy(x => x == "Select" ? "" : x));
                    Assert.Equal("-1", p.Get<DropDownList>("ddlChaSlNo").Items[0].Value);

                    // The expected reasons are the enum's public static fields, kept where Allowed
                    // is true, and shown with EnumToHumanReadable text after a "0|Select" item.
                    var reasons = typeof(NonDeductionReasonForForm26).GetFields(BindingFlags.Public | BindingFlags.Static)
                        .Select(f => (NonDeductionReasonForForm26)f.GetValue(null)).Where(r => Allowed(year, (int)r));
                    Assert.Equal(new[] { "0|Select" }.Concat(reasons.Select(r => (int)r + "|" + EnumToHumanReadable.StringFor(r))),
                        p.Get<DropDownList>("ddlNonDeductionReason").Items.Cast<ListItem>().Select(i => i.Value + "|" + i.Text));

                    var countries = p.Get<DropDownList>("ddlCountries");
                    var remittances = p.Get<DropDownList>("ddlNatureofRemittance");
                    if (year > 2012)
                    {
                        AssertItems(countries, "-1", Db.Query("SELECT country_code, country_name FROM country"), "country_name", "country_code");
                        AssertItems(remittances, "-1", Db.Query("SELECT remittance_id, particulars FROM remittance"), "particulars", "remittance_id");
                    }
                    else
                    {
                        // Up to 2012, both lists are empty or hold only a placeholder.
                        Assert.True(countries.Items.Count <= 1 && remittances.Items.Count <= 1);
                    }
                });
            }
        }
    }
}
