/*
 * Sends a real GET for Correction/Deduction.aspx with an encrypted query and expects a 302 to
 * ~/Shared/Home.aspx. Query encrypts every value under one key per call. The test data is made for
 * the branch named in the SignIn.BranchID app setting, so the rows belong to the signed-in
 * session.
 */
using System.Web.Configuration;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start, as a browser's GET through the whole ASP.NET pipeline (the sign-in stand-in fills the session from
    /// Web.config): the licence stand-in refuses, and the page redirects to ~/Shared/Home.aspx.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Arguments alternate name, value. For example, ("Form", "Form26", "isValid", "1") becomes
        /// "Form=&lt;token&gt;&amp;isValid=&lt;token&gt;". An odd count throws at namesAndValues[i
        /// + 1].
        /// </summary>
        private static string Query(params string[] namesAndValues)
        {
            string key = new SecureRandom().GetRandomKey(), query = "";
            for (int i = 0; i < namesAndValues.Length; i += 2)
                query += (i == 0 ? "" : "&") + namesAndValues[i] + "=" + BasePage.Encrypt_Query_String_Others(namesAndValues[i + 1], key, true);
            return query;
        }

        private static void AssertRedirectHome(string query)
        {
            var reply = Site.Get("Correction/Deduction.aspx", query);
            // On failure the message gives the status and the body, with tags and runs of
            // whitespace collapsed to spaces.
            Assert.True(reply.Status == 302, reply.Status + " " + System.Text.RegularExpressions.Regex.Replace(reply.Body ?? "", "<[^>]*>|\\s+", " "));
            // EndsWith accepts an absolute or relative Location; a missing header becomes "" and
            // fails the check.
            Assert.EndsWith("/Shared/Home.aspx", reply.Location ?? "");
        }

        [Theory]
        [InlineData(CorrectionStatus.Normal)]
        [InlineData(CorrectionStatus.Update)]
        public void LicenceRefusesAndPageGoesHome(CorrectionStatus status)
        {
            int branch = int.Parse(WebConfigurationManager.AppSettings["SignIn.BranchID"]);
            using (var b = new TestBranch(branch))
            {
                int header = b.AddBatchHeader(FormType.Form26, Quarter.Quarter1);
                // For Update a second header with that status is added for the same form and
                // quarter. For Normal the id is 0, which the delete below matches to no row.
                int second = status == CorrectionStatus.Normal ? 0 : b.AddBatchHeader(FormType.Form26, Quarter.Quarter1, status);
                try
                {
                    AssertRedirectHome(Query("Form", FormType.Form26.ToString(), "Quarter", Quarter.Quarter1.ToString(), "Cn", "1", "isValid", "1"));
                }
                finally
                {
                    // The finally block removes the headers even when the assertion fails.
                    Db.Exec("DELETE FROM batch_header WHERE batch_header_id IN (@p0, @p1)", header, second);
                }
            }
        }

        [Fact]
        public void OneValueMissingGoesHome()
        {
            // Only Cn is left out of the query that the other test sends, and the page still goes
            // home.
            AssertRedirectHome(Query("Form", "Form26", "Quarter", "Quarter1", "isValid", "1"));
        }
    }
}
