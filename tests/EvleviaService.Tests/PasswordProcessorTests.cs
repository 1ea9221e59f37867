using System.Security;
using Intel.Services.Security.Helpers;
using Xunit;

namespace EvleviaService.Tests
{
    public class PasswordProcessorTests
    {
        private static SecureString Secure(string text)
        {
            var s = new SecureString();
            foreach (char c in text) s.AppendChar(c);
            return s;
        }

        [Fact]
        public void HashValidatesTheRightPasswordOnly()
        {
            PasswordProcessor.Initialize();
            PasswordProcessor.ConfigurePasswordProcessor(8, 8000, HashAlgorithmType.Sha256);
            string encoded = PasswordProcessor.SaltHashAndEncodePassword(Secure("Secret#1"));

            Assert.True(PasswordProcessor.ValidatePassword(Secure("Secret#1"), encoded));
            Assert.False(PasswordProcessor.ValidatePassword(Secure("Secret#2"), encoded));
            Assert.NotEqual(encoded, PasswordProcessor.SaltHashAndEncodePassword(Secure("Secret#1")));
        }

        [Fact]
        public void InconsistentPolicyIsRefused()
        {
            Assert.Throws<PasswordPolicyEnforcerException>(() => new PasswordPolicySet(passwordPolicyMinLength: 20, passwordPolicyMaxLength: 10));
            Assert.Throws<PasswordPolicyEnforcerException>(() => new PasswordPolicySet(passwordPolicyMaxLength: 2));
        }
    }
}
