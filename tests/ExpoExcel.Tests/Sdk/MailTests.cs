/*
 * Checks the mail address validator on one accepted address with spaces around it and five
 * rejected forms: an empty string, a space inside, two '@' signs, a leading dot and a host without
 * a dot.
 */
using Obretor.Net.Tools.SDK.Core.MailServices;
using Xunit;

namespace ExpoExcel.Tests.Sdk
{
    public class MailTests
    {
        [Theory]
        [InlineData(" mario.rossi@ditta.it ", true)]
        [InlineData("", false)]
        [InlineData("mario rossi@ditta.it", false)]
        [InlineData("mario@rossi@ditta.it", false)]
        [InlineData(".mario@ditta.it", false)]
        [InlineData("mario@localhost", false)]
        public void ValidateEmailAddress(string address, bool valid)
        {
            Assert.Equal(valid, MailUtils.ValidateEmailAddress(address));
        }
    }
}
