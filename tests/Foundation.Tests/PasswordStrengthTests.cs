using System.Security;
using Intel.EVLEVIA.Common.Unsafe;
using Xunit;

namespace Foundation.Tests
{
    public class PasswordStrengthTests
    {
        private static SecureString Secure(string text)
        {
            var s = new SecureString();
            foreach (char c in text) s.AppendChar(c);
            return s;
        }

        [Fact]
        public void StrengthGrowsWithLengthAndDiversity()
        {
            var weak = PasswordProtection.CalculatePasswordStrength(Secure("abc"));
            var strong = PasswordProtection.CalculatePasswordStrength(Secure("Xq7#pL2!vR9@wZ4$"));

            Assert.Equal(PasswordStrengths.Weak, weak);
            Assert.Equal(PasswordStrengths.Strong, strong);
        }

        [Fact]
        public void SecurePasswordCheckNeedsAllClassesAndLength()
        {
            Assert.True(SecurityUtilsUnsafe.SecurePasswordCheck(Secure("Abcdef1!")));
            Assert.False(SecurityUtilsUnsafe.SecurePasswordCheck(Secure("Abcdef12")));
            Assert.False(SecurityUtilsUnsafe.SecurePasswordCheck(Secure("Ab1!")));
        }
    }
}
