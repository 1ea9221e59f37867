/*
 * Checks the password rules: the strength rating goes from Weak to Strong as length and variety of
 * characters grow, and the secure-password check needs upper and lower case, a digit, a symbol and
 * enough length.
 */
using Intel.EVLEVIA.Common.Unsafe;
using Xunit;

namespace Foundation.Tests
{
    public class PasswordStrengthTests
    {

        [Fact]
        public void StrengthGrowsWithLengthAndDiversity()
        {
            var weak = PasswordProtection.CalculatePasswordStrength("abc".ToCharArray().ConvertToSecureString());
            var strong = PasswordProtection.CalculatePasswordStrength("Xq7#pL2!vR9@wZ4$".ToCharArray().ConvertToSecureString());

            Assert.Equal(PasswordStrengths.Weak, weak);
            Assert.Equal(PasswordStrengths.Strong, strong);
        }

        [Fact]
        public void SecurePasswordCheckNeedsAllClassesAndLength()
        {
            Assert.True(SecurityUtilsUnsafe.SecurePasswordCheck("Abcdef1!".ToCharArray().ConvertToSecureString()));
            // Each refused password misses one rule: "Abcdef12" has no symbol, and "Ab1!" has
            // every class but only four characters.
            Assert.False(SecurityUtilsUnsafe.SecurePasswordCheck("Abcdef12".ToCharArray().ConvertToSecureString()));
            Assert.False(SecurityUtilsUnsafe.SecurePasswordCheck("Ab1!".ToCharArray().ConvertToSecureString()));
        }
    }
}
