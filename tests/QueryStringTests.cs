/*
 * Round-trips values through BasePage.Encrypt_Query_String_Others and the page's
 * Decrypt_Query_String_Others, which Decrypt reaches by name through the harness's Call on a new
 * BasePage. Each test makes a fresh SecureRandom key and encrypts with it. It then decrypts with
 * only the token and the same urlEncoded flag, so no key reaches the decrypting side.
 */
using System;
using Jalsano.Framework;
using Tests.Harness;
using Xunit;

namespace Tests
{
    /// <summary>The encrypted address values, and the enum names that travel in them to Page_Load's parsing.</summary>
    public class QueryStringTests
    {
        private static string Decrypt(string value, bool urlEncoded)
        {
            return (string)new BasePage().Call("Decrypt_Query_String_Others", value, urlEncoded);
        }

        [Fact]
        public void ValueComesBack()
        {
            // The value holds a space, &, =, /, + and a non-ASCII letter, all characters that URL
            // encoding rewrites, so the true flag must undo that encoding exactly.
            string key = new SecureRandom().GetRandomKey(), value = "a b&c=d/é+";
            string token = BasePage.Encrypt_Query_String_Others(value, key, true);
            Assert.NotEqual(value, token);
            Assert.Equal(value, Decrypt(token, true));
        }

        [Fact]
        public void MissingOrForeignValueIsNull()
        {
            // A null and a name that was never encrypted both decrypt to null, so plain text typed
            // into the address is not taken as a value.
            Assert.Null(Decrypt(null, false));
            Assert.Null(Decrypt("Form26", false));
        }

        /// <summary>Page_Load matches the decrypted text against "Form24", "Form26", "Form27" and "Quarter1".."Quarter4".</summary>
        [Theory]
        [InlineData(FormType.Form24, "Form24")]
        [InlineData(FormType.Form26, "Form26")]
        [InlineData(FormType.Form27, "Form27")]
        public void FormNameSurvivesTheAddress(FormType form, string parsed)
        {
            string key = new SecureRandom().GetRandomKey();
            Assert.Equal(parsed, Decrypt(BasePage.Encrypt_Query_String_Others(form.ToString(), key, false), false));
            Assert.Equal(parsed, Decrypt(BasePage.Encrypt_Query_String_Others(form.ToString(), key, true), true));
        }

        /// <summary>Quarter2 is the one quarter with a second name (Q2).</summary>
        [Fact]
        public void QuarterNameSurvivesTheAddress()
        {
            string key = new SecureRandom().GetRandomKey();
            // If two enum names share one value, ToString may give either; the assertion pins that
            // the text encrypted is "Quarter2", one of the names Page_Load matches.
            Assert.Equal("Quarter2", Decrypt(BasePage.Encrypt_Query_String_Others(Quarter.Quarter2.ToString(), key, false), false));
        }
    }
}
