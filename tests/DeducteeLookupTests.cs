/*
 * Checks the deductee name lookup two ways: by posting JSON to the page's lookup methods through
 * the site, as a browser would, and by calling the static method directly. The picked item is then
 * fed into a new deduction and saved. Lookup answers are JSON strings of First/Second pairs, which
 * Items turns into "text = value" for comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The name box's deductee lookup (autoCompleteExtender's page methods) and the save of a deductee picked in it.</summary>
    public class DeducteeLookupTests
    {
        /// <summary>Each item of a lookup's answer as "text = value".</summary>
        private static string[] Items(IEnumerable<string> items)
        {
            var json = new JavaScriptSerializer();
            // Each item is itself a JSON object: First holds the shown text and Second the value,
            // e.g. "Zqx Jai A(990001)" and "990001|ABCDE1234F".
            return items.Select(i => json.Deserialize<Dictionary<string, string>>(i)).Select(p => p["First"] + " = " + p["Second"]).ToArray();
        }

        private static string[] Lookup(string method, string json)
        {
            var reply = Site.Post("Correction/Deduction.aspx", method, json);
            // The failure message carries status and body, so a failed post shows why.
            Assert.True(reply.Status == 200, reply.Status + " " + reply.Body);
            // The answer wraps the array of item strings in a "d" property.
            return Items(new JavaScriptSerializer().Deserialize<Dictionary<string, string[]>>(reply.Body)["d"]);
        }

        [Fact]
        public void LookupPostedAsTheBrowserPostsItAnswersTheSignedInBranchsDeducteesOfItsFormByNamePrefix()
        {
            // The lookup answers for the branch named by the SignIn.BranchID app setting, so the
            // deductees go into that branch; other is a second branch whose deductee must not
            // appear.
            using (var b = new TestBranch(int.Parse(WebConfigurationManager.AppSettings["SignIn.BranchID"])))
            using (var other = new TestBranch())
            {
                try
                {
                    // Serials from 990001 keep these rows apart from the signed-in branch's own
                    // deductees; the finally block removes 990001 to 990005, and 990006 belongs to
                    // other.
                    foreach (var d in new[] { new object[] { b.Id, 990001, "Zqx Jai A", false }, new object[] { b.Id, 990002, "Zqx Jai B", false },
                        new object[] { b.Id, 990003, "Zqx Jai C", false }, new object[] { b.Id, 990004, "Zqx Jai Emp", true },
                        new object[] { b.Id, 990005, "Ram Zqx Jai", false }, new object[] { other.Id, 990006, "Zqx Jai Other", false } })
                        Db.Exec("INSERT INTO deductee (branch_id, deductee_serial_no, name, pan, is_employee) VALUES (@p0, @p1, @p2, 'ABCDE1234F', @p3)", d);
                    // With prefix "zqx j" and count 2, only A and B come back: C is past the
                    // count, Emp is an employee, "Ram Zqx Jai" does not start with the prefix, and
                    // other's row is of another branch; the lower-case prefix shows case is
                    // ignored.
                    Assert.Equal(new[] { "Zqx Jai A(990001) = 990001|ABCDE1234F", "Zqx Jai B(990002) = 990002|ABCDE1234F" },
                        Lookup("GetCorrNonEmployees", "{\"prefixText\":\"zqx j\",\"count\":2}"));
                    Assert.Equal(new[] { "Zqx Jai Emp(990004) = 990004|ABCDE1234F" }, Lookup("GetCorrEmployees", "{\"prefixText\":\"ZQX\",\"count\":10}"));
                }
                finally
                {
                    Db.Exec("DELETE FROM deductee WHERE branch_id = @p0 AND deductee_serial_no BETWEEN 990001 AND 990005", b.Id);
                }
            }
        }

        [Fact]
        public void NewDeductionSavedWithTheDeducteePickedInTheLookup()
        {
            using (var s = new Statement())
            {
                s.Deductee(7, "Jai Kumar", "ABCDE1234F").Deductee(8, "Jaya", "ABCDE1234G").Challan(1, 5000);
                Site.Open(s.Opening(), p =>
                {
                    // As DeducteeSelected: the item's value "serial no|PAN" into hdnDeducteeSlNo and txtPAN; its text in txtName.
                    string item = Items(Correction_Deduction.GetCorrNonEmployees("jai ", 10)).Single();
                    string[] value = item.Split(new[] { " = " }, StringSplitOptions.None)[1].Split('|');
                    SaveDeductionTests.Fill(p, -1, int.Parse(value[0]), CorrectionStatus.Add, item.Split(new[] { " = " }, StringSplitOptions.None)[0], value[1], "9", "2000", "200", 1);
                    p.Run("btnUpdate_Click");
                    Assert.True(p.Alerted("Record saved successfully."));
                });
                Assert.Equal(new object[] { 7, "Jai Kumar", "ABCDE1234F" },
                    Db.Query("SELECT deductee_serial_no, deductee_name, deductee_pan FROM correction_deduction WHERE branch_id = @p0", s.Id).Rows[0].ItemArray);
            }
        }
    }
}
