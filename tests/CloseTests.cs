/*
 * Runs the close handler on an opened correction page after setting a filed date and the updated
 * flag. It splits the redirect address into path and query and decrypts each query value with the
 * page's own decryption method. It then checks the four name/value pairs, in order, against the
 * form, the quarter and the two values set.
 */
using System.Linq;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>Close (btnClose_Click) goes to the status page with the four encrypted values.</summary>
    public class CloseTests
    {
        [Fact]
        public void CloseAddressReadsBackAsTheSameValues()
        {
            using (var s = new Statement())
            {
                Site.Open(s.Opening(), p =>
                {
                    p.Set("filedDate", "20/07/2023");
                    p.Hidden("hdnisUpdated", "1");
                    p.Run("btnClose_Click");
                    string[] address = p.Response.RedirectLocation.Split('?');
                    Assert.EndsWith("/Correction/Status.aspx", address[0]);
                    var values = address[1].Split('&').Select(pair => pair.Split('='))
                        .Select(pair => pair[0] + "=" + p.Call("Decrypt_Query_String_Others", pair[1], true));
                    Assert.Equal(new[] { "Form=Form26", "Quarter=Quarter1", "filedDate=20/07/2023", "isUpdated=1" }, values);
                });
            }
        }
    }
}
