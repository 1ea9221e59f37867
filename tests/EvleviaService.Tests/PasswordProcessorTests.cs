/*
 * Tests that PasswordProcessor's salted hash validates only the password it was made from, and
 * that PasswordPolicySet throws on inconsistent limits.
 */
using EvleviaCommon.Extensions;
using Intel.Services.Security.Helpers;
using Xunit;

namespace EvleviaService.Tests
{
    public class PasswordProcessorTests
    {

        [Fact]
        public void HashValidatesTheRightPasswordOnly()
        {
            PasswordProcessor.Initialize();
            // The configuration is set before any hashing.
            PasswordProcessor.ConfigurePasswordProcessor(8, 8000, HashAlgorithmType.Sha256);
            string encoded = PasswordProcessor.SaltHashAndEncodePassword("Secret#1".ToSecureString(false));

            Assert.True(PasswordProcessor.ValidatePassword("Secret#1".ToSecureString(false), encoded));
            Assert.False(PasswordProcessor.ValidatePassword("Secret#2".ToSecureString(false), encoded));
            // Hashing the same password twice gives different strings, so each encoding carries
            // its own salt, which validation must read back from the encoded string.
            Assert.NotEqual(encoded, PasswordProcessor.SaltHashAndEncodePassword("Secret#1".ToSecureString(false)));
        }

        [Fact]
        public void InconsistentPolicyIsRefused()
        {
            // A minimum above the maximum throws, and so does a maximum of 2 on its own.
            Assert.Throws<PasswordPolicyEnforcerException>(() => new PasswordPolicySet(passwordPolicyMinLength: 20, passwordPolicyMaxLength: 10));
            Assert.Throws<PasswordPolicyEnforcerException>(() => new PasswordPolicySet(passwordPolicyMaxLength: 2));
        }
    }
}
