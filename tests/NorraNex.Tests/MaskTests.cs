/*
 * Checks DateMaskValidator directly, without a session. Typed digits are accepted with the literal
 * appended, an impossible month returns the earlier text, and unmasking strips the slashes.
 */
using NorraNex.Controls.Helpers;
using Xunit;

namespace NorraNex.Tests
{
    public class MaskTests
    {
        [Fact]
        public void DateMaskAcceptsTypedDateAndAppendsItsLiterals()
        {
            var date = new DateMaskValidator();
            Assert.True(date.ValidateAndAdjustStringAgainstMask("12", "1", out var adjusted));
            Assert.Equal("12/", adjusted);
            Assert.False(date.ValidateAndAdjustStringAgainstMask("13", "1", out adjusted));
            Assert.Equal("1", adjusted);
            Assert.True(date.UnmaskString("12/25/2020", out var unmasked));
            Assert.Equal("12252020", unmasked);
        }
    }
}
