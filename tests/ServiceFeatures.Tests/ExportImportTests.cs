/*
 * Round-trips the service's settings profile. SMTP settings are set, exported under a password,
 * checked, cleared and then imported back. Two imports must then be refused: a re-encrypted copy
 * with one host name changed, and the original profile under a wrong first password. After both
 * refusals the stored settings must still hold the imported values. The export, check and import
 * all go through the export-import manager from ServiceManagerParts, and the mail settings are
 * read directly from that helper's Smtp object.
 */
using System;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// A settings profile (036 ExportImportManager): signed with the service's key, encrypted with
    /// a password, checked and imported back.
    /// </summary>
    [Collection(ServiceManagerCollection.Name)]
    public class ExportImportTests
    {
        [Fact]
        public void AnExportedProfileIsImportedBackAndAChangedOneIsRefused()
        {
            using (var parts = new ServiceManagerParts())
            {
                // The same secured password encrypts the export and later fills both password
                // arguments of ImportProfile.
                var password = ServiceManagerParts.Secure(ServiceManagerParts.Password);
                parts.Smtp.Hostname = "smtp.example.com";
                parts.Smtp.Port = 25;
                parts.Smtp.Login = "alerts@example.com";
                parts.Smtp.MailPassword = (SerializedSecString)ServiceManagerParts.Secure("Mail#1");
                var manager = parts.Get<IExportImportManager>();

                byte[] profile;
                manager.ExportProfile(password, out profile);

                int status;
                string hostName;
                bool isManagerProfile;
                // The check reports the status flags, the host name and whether the profile holds
                // manager settings.
                manager.CheckProfile(password, profile, out status, out hostName, out isManagerProfile);
                Assert.True(((ExpImpProfileStatus)status).HasFlag(ExpImpProfileStatus.Verified));
                Assert.Equal("PC-1", hostName);
                Assert.True(isManagerProfile);

                // Clearing the SMTP settings first proves that the later values come from the
                // import.
                parts.Get<IMailSetting>().SetSmtpConfiguration(new SmtpData(), null);
                Assert.Null(parts.Smtp.Hostname);
                // The two false flags are passed the same way in every import of this test.
                manager.ImportProfile(password, password, profile, false, false);
                Assert.Equal("smtp.example.com", parts.Smtp.Hostname);
                Assert.Equal("alerts@example.com", parts.Smtp.Login);

                // The profile now comes from a known signer: a check finds the same signature.
                manager.CheckProfile(password, profile, out status, out hostName, out isManagerProfile);
                Assert.True(((ExpImpProfileStatus)status).HasFlag(ExpImpProfileStatus.SameSignature));

                // Decrypts the profile with the right password to get its XML text.
                string xml = Encryption.GetDecryptedData(profile, password);
                // Re-encrypts the edited XML with the same password, so only the signature check
                // can reveal the change. The import must throw and keep the stored host.
                byte[] changed = Encryption.Encrypt(password, SecurityUtils.StrToByteArray(xml.Replace("smtp.example.com", "smtp.example.org")));
                Assert.Throws<UnauthorizedAccessException>(() => manager.ImportProfile(password, password, changed, false, false));
                Assert.Equal("smtp.example.com", parts.Smtp.Hostname);

                // A wrong first password is refused even for the unaltered profile.
                Assert.Throws<UnauthorizedAccessException>(() => manager.ImportProfile(ServiceManagerParts.Secure("Wrong#1"), password, profile, false, false));
            }
        }
    }
}
