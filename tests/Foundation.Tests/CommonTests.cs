/*
 * Covers the shared foundation helpers. XmlFile settings are loaded and saved in plain,
 * DPAPI-protected, corrupted and culture-specific form. Signed XML files and signed messages are
 * signed and verified. The WMI base class turns access checks and thrown exceptions into status
 * codes, and the service controller repeats a call that finds the service not ready. File tests
 * each use a fresh temp folder removed in Dispose. The WMI tests share one static access checker,
 * composed into MEF once.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace Foundation.Tests
{
    /// <summary>
    /// A settings file as the parts derive theirs from XmlFile.
    /// </summary>
    [XmlRoot("TestSettingsData")]
    public class TestSettingsData : XmlFile<TestSettingsData>
    {
        /// <summary>
        /// Public read-write properties like this one are written as child elements of
        /// TestSettingsData.
        /// </summary>
        public string ProductName { get; set; }

        public int Count { get; set; }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder name and never
    /// sees another test's files.
    /// </summary>
    public class XmlFileTests : IDisposable
    {
        /// <summary>
        /// Only a name here; the folder comes into being through the load and save calls or an
        /// explicit CreateDirectory.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "XmlFileTests_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Recursive delete. Directory.Delete throws if the folder is absent, so every test
            // must leave the folder on disk.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SettingsFileIsSavedAndLoadedBack()
        {
            var fileName = Path.Combine(_folder, "TestSettingsData.xml");
            // Loading a path that does not exist yet returns a usable object with status
            // NewFileCreated, not an error.
            var settings = TestSettingsData.Load(fileName, XmlFileSecurity.None);
            Assert.Equal(ConfigurationFileLoadStatus.NewFileCreated, settings.FileLoadStatus);

            settings.ProductName = "Product";
            settings.Count = 3;
            // Save writes to the file name the object was loaded from.
            settings.Save();
            var loaded = TestSettingsData.Load(fileName, XmlFileSecurity.None);

            // The second load finds the saved file, so its status is OK rather than
            // NewFileCreated.
            Assert.Equal(ConfigurationFileLoadStatus.OK, loaded.FileLoadStatus);
            Assert.Equal("Product", loaded.ProductName);
            Assert.Equal(3, loaded.Count);
        }

        [Fact]
        public void ProtectedFileIsUnreadableOnDiskAndFallsBackToItsBackup()
        {
            var fileName = Path.Combine(_folder, "ServiceData.xml");
            var settings = TestSettingsData.LoadOrClear(fileName, XmlFileSecurity.DPAPI_Local);
            settings.ProductName = "Protected";
            // The backup is made from the main file name alone; the fallback later in this test
            // finds it from that name.
            settings.SaveDpApiBackup(fileName);
            settings.Save();

            // The saved bytes must not contain the plain value, so the file is protected on disk.
            Assert.DoesNotContain("Protected", Encoding.UTF8.GetString(File.ReadAllBytes(fileName)));
            Assert.Equal("Protected", TestSettingsData.LoadOrClear(fileName, XmlFileSecurity.DPAPI_Local).ProductName);

            var content = File.ReadAllBytes(fileName);
            // Inverts every bit of the middle byte; for a 1000-byte file that is byte 500.
            content[content.Length / 2] ^= 0xFF;
            File.WriteAllBytes(fileName, content);
            // A plain Load reports the damage as FailedValidation and does not use the backup.
            Assert.Equal(ConfigurationFileLoadStatus.FailedValidation, TestSettingsData.Load(fileName, XmlFileSecurity.DPAPI_Local).FileLoadStatus);
            // LoadOrClear on the same damaged file is expected to restore from the backup.
            var restored = TestSettingsData.LoadOrClear(fileName, XmlFileSecurity.DPAPI_Local);

            Assert.Equal(ConfigurationFileLoadStatus.OK, restored.FileLoadStatus);
            Assert.Equal("Protected", restored.ProductName);
            // The restored object keeps the main file name, not a backup path, so a later Save
            // targets the main file.
            Assert.Equal(fileName, restored.FileName);
        }

        [Fact]
        public void BrokenFileLoadsEmptyAndCorrupted()
        {
            var fileName = Path.Combine(_folder, "TestSettingsData.xml");
            // Created here because this test writes the file itself instead of going through Load
            // or Save.
            Directory.CreateDirectory(_folder);
            // Cut off inside a closing tag, so the text is not well-formed XML.
            File.WriteAllText(fileName, "<TestSettingsData><ProductName>Product</Prod");

            var settings = TestSettingsData.Load(fileName, XmlFileSecurity.None);

            Assert.Equal(ConfigurationFileLoadStatus.Corrupted, settings.FileLoadStatus);
            // A corrupted load returns empty defaults, not the value that appears before the
            // break.
            Assert.Null(settings.ProductName);
        }

        [Fact]
        public void CultureFileIsReadFromItsSubfolderWithTheDefaultFileAsFallback()
        {
            var fileName = Path.Combine(_folder, "TestSettingsData.xml");
            new TestSettingsData { FileName = fileName, ProductName = "Default" }.Save();
            // A culture copy has the same file name inside a subfolder named after the culture;
            // Save must create that subfolder.
            new TestSettingsData { FileName = Path.Combine(_folder, "de-DE", "TestSettingsData.xml"), ProductName = "Deutsch" }.Save();

            Assert.Equal("Deutsch", TestSettingsData.LoadSpecificLocal(fileName, XmlFileSecurity.None, "de-DE").ProductName);
            // With no fr-FR subfolder, the default file is read.
            Assert.Equal("Default", TestSettingsData.LoadSpecificLocal(fileName, XmlFileSecurity.None, "fr-FR").ProductName);
        }
    }

    /// <summary>
    /// Each test gets a fresh folder and a certificate loaded with its key from the embedded PFX.
    /// Only tests that need a trusted signer add it to the current user's Root store, and Dispose
    /// removes it again.
    /// </summary>
    public class SignedXmlTests : IDisposable
    {
        // A self-signed code-signing certificate of the tests (valid 2000-2099), with its key; password "test".
        private const string SignerPfx =
            "MIIF+QIBAzCCBb8GCSqGSIb3DQEHAaCCBbAEggWsMIIFqDCCAqcGCSqGSIb3DQEHBqCCApgwggKUAgEAMIICjQYJKoZIhvcN" +
            "AQcBMBwGCiqGSIb3DQEMAQMwDgQI1nomtERee9wCAggAgIICYEKSlvhU/PV4QLnUWNlbgri2Eh/Gq6Lx5tXR1L4k3J0iVUvp" +
            "xebwLv6kZoADv8IN7r18cmTIRxJdEb3v6Ho43j7ZBBcy8CyKve0/OJGiAn5pu7ECtBjoUpILJ5homhvU/6P5BpyrWs8YlhOp" +
            "sFzSnPMUAuzKdp+8yooGNl4XUmwtlV35uX0hcLcxeHjYmSUWXwj5gADlAX7iDHRxEVHHKDTz9jtctq3igQH8TDB459NVBVjV" +
            "csR8GBAuYFf0E+elfBUkEXDVDSskHthnE197/MIjm8Zp/evPzomonqWvXchivxxpZfdnJ5NMbPHXMp6I/7oj3/emrmB0h3QS" +
            "PRD8fbiP0U0QQDk5peleos2GeD2HcCwUmsNvYXCnYiceWOpfXGgt12y9M4F2v/X8G7+EkW00ndlWxkW6COUU/v3nBhyTyI4y" +
            "U43hP0LAd4Sk3Gt7hLUGDGa2VPsI3o/1T72+q6H2dqOEBo7f53XcfuAvzr4pHi1M3BMwERijXyuQn1LWB3T1PPmNc6ubYYhR" +
            "M5TZSTj9ifXRU0+IHK97L1bfQgaXToD6Lujx0LPRMP8s82WvLVibK96uih3XrHd1OWxnRA4SUkINBiyEqE+Q/tnDuibOfpJn" +
            "JsrptMYSIQrKlMgQmsK+fUBh3rHzM/RJQgZp8wbct2c3T09e3nzlmmej959uDjKfTg2lbJYX1FLVSQUIbbWZ1hh/EgX7pdS6" +
            "qaDCqufUZg+nUXfEWukcjt3LoQBDFPIMrMZnRQ9SDvE+VtQ3vmt3cdkLhh09M+8WxPwzToN2P2QlAB4DKCiRqKoi0W/PMIIC" +
            "+QYJKoZIhvcNAQcBoIIC6gSCAuYwggLiMIIC3gYLKoZIhvcNAQwKAQKgggKmMIICojAcBgoqhkiG9w0BDAEDMA4ECOQlWMFl" +
            "C6W7AgIIAASCAoAqgCTSmykL2dC3An4R1r8vrNAXBcqbQJwPXzQTyZgUZ2oKxfVp5cWy7uo3jQlj+xQT4fbNGOepp6db8kdg" +
            "UKOXYW4C7gxcNX3jglyUvTbIIX4yRWWpMspjPW7/o8HaM/tuHEMrBMTdFPQa1BX4eInW3dmsFvlNGmRONvznj5C5uqwUrcu+" +
            "EWwtV5634ZkHhDVbZItKFRrMJvq2aiCOBrk0Fha3Pw/qYWirdLnsj+M1quLpQVNxuKILudfWbls3Vr2dQ5V2zyrxq42iJlKZ" +
            "gr0PAtn9mrumox4hM5OZyD/33cfp0QyJiyvPWRg65Nafly/ECR8lTDCydHaG7XqWzw6AnhLGiT9cpWTpiY+K/ntphjd+QPMt" +
            "8+02jdVJhoCGEJW8Ye3dPs70aASJ0emjdfR8hr333rnsWUaCJnIsf7vwTZA7NSvc/yl/JLdO5rDtW0p/5XZHokwvGb/a465z" +
            "BFoEJrFnCSoQPCpPvA4/dm1Z2CvCSt+5woqU7eu6i4eLhDNmrC7wn/46ivc+tlwqOWsKGe8xhFwliaAw7vNlwwudhLRqNFad" +
            "POGRTDUlPewqTykLa62iOp2UVutH+lHN9f1HJKUIRxbO3Yp+Zxvkjweyf+dEPTwm8CAngAtgIbUDV3oOG/JZFaxEjLy3BDhD" +
            "sKZrGKo+sIsgE+TJTrXRVa5jSYtkQRLxVdmleMOAzVhetx9RPLC0MkLogUcYXQkdwP/TR5EciWEjAix3usWvHF8kY+tjpb99" +
            "y7P7EppqokYgMGAbuXrIPUeRXceduCKkPBpJLSjzd3uDcO0tYo8e5syN0hzpD2QQtkEtriuApArNC0t3NfGHFJTTvIo3TMHu" +
            "WvskMSUwIwYJKoZIhvcNAQkVMRYEFNp5B2lI4Urr1+OQh7RAFIydA9vnMDEwITAJBgUrDgMCGgUABBSSqw2q8U0U1HrWGWpr" +
            "V//DD/B2zAQIy5h1uSHZDYECAggA";

        /// <summary>
        /// The private key loaded with the certificate is what CertifiedXml.Sign signs with.
        /// </summary>
        private readonly X509Certificate2 _signer = new X509Certificate2(Convert.FromBase64String(SignerPfx), "test", X509KeyStorageFlags.Exportable);
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "SignedXmlTests_" + Guid.NewGuid().ToString("N"));

        public SignedXmlTests()
        {
            // A static flag, so it stays off for every later test in the process.
            CertifiedXml._showUiDialogs = false;
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // Runs after every test, trusted or not, so no test leaves the signer in the Root
            // store.
            TrustSigner(false);
            Directory.Delete(_folder, true);
        }

        private void TrustSigner(bool trust)
        {
            var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            if (trust)
            {
                // A copy built from RawData holds only the public certificate, so the private key
                // is never put in the store.
                store.Add(new X509Certificate2(_signer.RawData));
            }
            else
            {
                store.Remove(new X509Certificate2(_signer.RawData));
            }
            store.Close();
        }

        private string SignedFile()
        {
            var fileName = Path.Combine(_folder, "TestSettingsData.xml");
            var document = new XmlDocument { PreserveWhitespace = true };
            // With PreserveWhitespace the newline and indentation text nodes stay in the document
            // that gets signed.
            document.LoadXml("<TestSettingsData>\n  <ProductName>Signed</ProductName>\n</TestSettingsData>");
            CertifiedXml.Sign(fileName, _signer, document);
            return fileName;
        }

        [Fact]
        public void SignedFileVerifiesAndOneChangedByteIsRefused()
        {
            TrustSigner(true);
            var fileName = SignedFile();

            // With a trusted signer and an intact signature, the wrapper returns the loaded
            // settings unchanged.
            var settings = CertifiedXml.LoadOrConfirmUnsigned(() => TestSettingsData.Load(fileName, XmlFileSecurity.Signed));
            Assert.Equal("Signed", settings.ProductName);
            Assert.Equal(ConfigurationFileLoadStatus.OK, CertifiedXml.Load(fileName).ConfigurationFileLoadStatus);

            // A one-letter change that keeps the XML well-formed, so only the signature check can
            // catch it.
            File.WriteAllText(fileName, File.ReadAllText(fileName).Replace(">Signed<", ">Signee<"));

            Assert.Equal(ConfigurationFileLoadStatus.BadSignature, TestSettingsData.Load(fileName, XmlFileSecurity.Signed).FileLoadStatus);
            // Through the wrapper, the same bad signature becomes a SecurityException rather than
            // a status.
            Assert.Throws<SecurityException>(() => CertifiedXml.LoadOrConfirmUnsigned(() => TestSettingsData.Load(fileName, XmlFileSecurity.Signed)));
        }

        [Fact]
        public void SignatureOfAnUntrustedSignerHoldsOnlyWithoutTheCertificateCheck()
        {
            var fileName = SignedFile();

            // Without the signer in the Root store, the certificate check alone already fails with
            // ChainBroken.
            Assert.Equal(ConfigurationFileLoadStatus.ChainBroken, CertifiedXml.ValidateCertificate(_signer));
            Assert.Equal(ConfigurationFileLoadStatus.ChainBroken, TestSettingsData.Load(fileName, XmlFileSecurity.Signed).FileLoadStatus);
            // NoCheck skips the certificate check, so the same file loads with Success. That
            // status is distinct from the OK returned in the trusted test.
            Assert.Equal(ConfigurationFileLoadStatus.Success, TestSettingsData.Load(fileName, XmlFileSecurity.NoCheck).FileLoadStatus);
        }

        [Fact]
        public void UnsignedFileIsNotSigned()
        {
            var fileName = Path.Combine(_folder, "TestSettingsData.xml");
            File.WriteAllText(fileName, "<TestSettingsData><ProductName>Plain</ProductName></TestSettingsData>");

            var settings = TestSettingsData.Load(fileName, XmlFileSecurity.NoCheck);

            // An unsigned file is flagged InvalidSignature under NoCheck, yet its content is still
            // loaded.
            Assert.Equal(ConfigurationFileLoadStatus.InvalidSignature, settings.FileLoadStatus);
            Assert.Equal("Plain", settings.ProductName);
        }

        [Fact]
        public void MessageSignedWithAKeyVerifiesAndNamesTheKey()
        {
            // A fresh 1024-bit key; no certificate or store is involved in these message tests.
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                // Sign returns an XmlDocument, and its InnerXml is the message together with its
                // signature.
                var signed = IntelSignedXml.Sign("<Message><Text>Hello</Text></Message>", rsa).InnerXml;

                var message = IntelSignedXml.LoadXml(signed);
                // The same one-letter change as in the file test, applied to the signed string
                // before it is loaded.
                var tampered = IntelSignedXml.LoadXml(signed.Replace("Hello", "Hellp"));

                Assert.Equal(ConfigurationFileLoadStatus.Success, message.ConfigurationFileLoadStatus);
                // The loaded document equals the original message, so the signature element is not
                // part of it.
                Assert.Equal("<Message><Text>Hello</Text></Message>", message.XmlDocument.InnerXml);
                // The key carried in the signature must equal the public half of the signing key.
                Assert.True(message.PublicKey.IsKeyEqual(rsa.ExportParameters(false)));
                Assert.Equal(ConfigurationFileLoadStatus.BadSignature, tampered.ConfigurationFileLoadStatus);
            }
        }

        [Fact]
        public void MalformedMessageIsAnInvalidConfigurationFile()
        {
            // Truncated XML gives InvalidConfigurationFile as a status rather than an exception.
            Assert.Equal(ConfigurationFileLoadStatus.InvalidConfigurationFile, IntelSignedXml.LoadXml("<Message><Text>").ConfigurationFileLoadStatus);
        }
    }

    /// <summary>
    /// The export lets the TypeCatalog in EVLEVIA_Test's static constructor create this type as the
    /// class's Imports object.
    /// </summary>
    [Export]
    public class TestWmiImports
    {
        public bool Ran { get; set; }
    }

    /// <summary>
    /// The service manager's access checks as the WMI classes reach them.
    /// </summary>
    public class TestServiceAccess : IServiceAccess
    {
        /// <summary>
        /// Tests clear this to make ValidateServiceReady throw.
        /// </summary>
        public bool Ready { get; set; }

        /// <summary>
        /// Tests clear this to make a ValidateAccess call that requires admin throw.
        /// </summary>
        public bool Admin { get; set; }

        /// <summary>
        /// Holds the arguments of the latest ValidateAccess call, so a test can see which checks a
        /// WMI call asked for.
        /// </summary>
        public Tuple<SecureString, bool, bool, bool> LastCheck { get; private set; }

        /// <summary>
        /// Only the admin requirement is enforced; the password and the other flags are just
        /// recorded.
        /// </summary>
        public void ValidateAccess(SecureString servicePassword, bool passwordRequired = true, bool adminRequired = true, bool serviceConfiguredRequired = true)
        {
            LastCheck = Tuple.Create(servicePassword, passwordRequired, adminRequired, serviceConfiguredRequired);
            if (adminRequired && !Admin)
            {
                throw new UnauthorizedAccessException();
            }
        }

        public void ValidateServiceReady()
        {
            if (!Ready)
            {
                throw new ServiceNotReadyException();
            }
        }

        /// <summary>
        /// Left empty because no test depends on it.
        /// </summary>
        public void ZeroLastUpdateDate()
        {
        }

        /// <summary>
        /// Left empty, so ISV calls pass this check and only readiness and the task decide their
        /// status.
        /// </summary>
        public void ValidateIsvAccess(string applicationId, SecureString secureString)
        {
        }
    }

    /// <summary>
    /// A WMI class of a service piece.
    /// </summary>
    public class EVLEVIA_Test : WmiImportedBase<TestWmiImports>
    {
        /// <summary>
        /// One static checker shared by every test; WmiImportedBaseTests resets it before each
        /// test.
        /// </summary>
        public static readonly TestServiceAccess Access = new TestServiceAccess();

        /// <summary>
        /// Runs once, on first use of the class. It composes the export type, the test checker and
        /// the logger into one container and hands that container to MefWmiAdapter, so Imports and
        /// the access checks used by SafeRunWmiTask come from here.
        /// </summary>
        static EVLEVIA_Test()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(TestWmiImports)));
            container.ComposeExportedValue<IServiceAccess>(Access);
            container.ComposeExportedValue<ILogger>(EvleviaLogger.Instance);
            MefWmiAdapter.Initialize(container);
        }

        public static int Configure(SecureString password, bool isAdmin)
        {
            // CallWithoutTheRequiredAccessIsRefused shows the recorded check: password required,
            // admin as isAdmin, service configured not required.
            return SafeRunWmiTask(() => { Imports.Ran = true; }, password, passwordProtected: true, isAdmin: isAdmin);
        }

        public static int GetCount(Func<int> count, out int result)
        {
            // ThrownErrorBecomesItsStatusCode shows these positional flags arriving as no
            // password, not required, no admin, service configured required; the task's value
            // comes back through result.
            return SafeRunWmiTask(count, out result, null, false, true, false);
        }

        public static int Register(Action task)
        {
            // The ISV variant reports failures as IsvStatus codes, and a service that is not ready
            // as Status.ServiceNotReady.
            return IsvSafeRunWmiTask(task);
        }

        /// <summary>
        /// Forwards to the composed Imports object, so tests can read and reset the flag the
        /// Configure task sets.
        /// </summary>
        public static bool Ran
        {
            get { return Imports.Ran; }
            set { Imports.Ran = value; }
        }
    }

    public class WmiImportedBaseTests
    {
        /// <summary>
        /// xUnit runs this before every test, so a test that denies access or readiness leaves no
        /// trace in the next one.
        /// </summary>
        public WmiImportedBaseTests()
        {
            EVLEVIA_Test.Access.Ready = true;
            EVLEVIA_Test.Access.Admin = true;
            EVLEVIA_Test.Ran = false;
        }

        [Fact]
        public void ThrownErrorBecomesItsStatusCode()
        {
            int result;
            var status = EVLEVIA_Test.GetCount(() => { throw new ServiceNotConfiguredException(); }, out result);

            Assert.Equal((int)Status.FW_CommunicationFail_ServiceNotConfigured, status);
            // When the task throws, the out value stays at its default of 0.
            Assert.Equal(0, result);
            Assert.Equal(0, EVLEVIA_Test.GetCount(() => 7, out result));
            Assert.Equal(7, result);
            Assert.Equal(Tuple.Create((SecureString)null, false, false, true), EVLEVIA_Test.Access.LastCheck);
        }

        [Fact]
        public void CallWithoutTheRequiredAccessIsRefused()
        {
            var password = "secret".ConvertToSecureString();
            EVLEVIA_Test.Access.Admin = false;

            // Admin is required and denied, so the call returns AccessDenied without running the
            // task.
            Assert.Equal((int)Status.FW_CommunicationFail_AccessDenied, EVLEVIA_Test.Configure(password, true));
            Assert.False(EVLEVIA_Test.Ran);
            Assert.Equal(Tuple.Create(password, true, true, false), EVLEVIA_Test.Access.LastCheck);

            // The same call without the admin requirement passes and runs the task.
            Assert.Equal(0, EVLEVIA_Test.Configure(password, false));
            Assert.True(EVLEVIA_Test.Ran);
        }

        [Fact]
        public void CallBeforeTheServiceIsReadyIsRefused()
        {
            EVLEVIA_Test.Access.Ready = false;

            // Readiness refuses both the plain and the ISV call, each with its own status code,
            // and neither task runs.
            Assert.Equal((int)Status.FW_CommunicationFail_ServiceNotReady, EVLEVIA_Test.Configure(null, false));
            Assert.Equal((int)Status.ServiceNotReady, EVLEVIA_Test.Register(() => EVLEVIA_Test.Ran = true));
            Assert.False(EVLEVIA_Test.Ran);
        }

        [Fact]
        public void IsvCallErrorsBecomeTheStatusesTheSdkKnows()
        {
            Assert.Equal((int)IsvStatus.AppDoesntExistException, EVLEVIA_Test.Register(() => { throw new AppDoesntExistException(); }));
            Assert.Equal((int)IsvStatus.AppAlreadyExistException, EVLEVIA_Test.Register(() => { throw new ApplicationAlreadyExistException(); }));
            Assert.Equal((int)IsvStatus.UnauthorizedAccess, EVLEVIA_Test.Register(() => { throw new UnauthorizedAccessException(); }));
            // Known ISV exceptions map to their own codes; any other exception, such as
            // IOException, becomes Fail.
            Assert.Equal((int)IsvStatus.Fail, EVLEVIA_Test.Register(() => { throw new IOException(); }));
        }
    }

    public class EvleviaServiceControllerTests
    {
        [Fact]
        public void CallThatFindsTheServiceNotReadyIsMadeAgain()
        {
            var calls = 0;

            // The first call throws ServiceNotReadyException and the second returns 2. A result of
            // 2 shows the call was made again exactly once and its value passed through.
            var result = EvleviaServiceController.ServiceRestarter(() =>
            {
                if (++calls == 1)
                {
                    throw new ServiceNotReadyException();
                }
                return calls;
            });

            Assert.Equal(2, result);
        }
    }
}
