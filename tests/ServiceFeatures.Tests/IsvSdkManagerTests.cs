/*
 * Walks a vendor application through the service side. It registers with an RSA public key, which
 * returns an id and an RSA-encrypted token. It then sends its UI and health-task request, uses the
 * hash-based lock, and posts messages through the WMI class with a wrong token and then the right
 * one. Each test instance gets its own temp folder, created in the constructor and deleted with
 * its contents in Dispose. The WMI class reaches the service only after MefWmiAdapter is
 * initialized with the parts' container and the service is marked ready, so both steps come before
 * the AddIsvMessage calls.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.Common.Unsafe;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Service.WMI;
using Xunit;
using ServiceManagerPiece = Intel.EVLEVIA.ServiceManager.Service.ServiceManager;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// A vendor application registered through the ISV SDK's service side (036 IsvSdkManager and
    /// its WMI class), as the SDK's proxy calls it. The WMI classes take the service's parts from
    /// MefWmiAdapter, which a process initializes once: this is the test that does it.
    /// </summary>
    [Collection(ServiceManagerCollection.Name)]
    public class IsvSdkManagerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "IsvSdkManagerTests_" + Guid.NewGuid().ToString("N"));

        public IsvSdkManagerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private ApplicationRegistrationRequest Request()
        {
            // Writes an empty launcher file and an 8-by-8 PNG into the test's folder, because the
            // request points its command and images at these paths. It also adds one weekly health
            // task run by the launcher.
            string launcher = Path.Combine(_folder, "scanner.exe");
            string image = Path.Combine(_folder, "scanner.png");
            File.WriteAllText(launcher, "");
            using (var bitmap = new Bitmap(8, 8))
            {
                bitmap.Save(image, ImageFormat.Png);
            }
            var request = new ApplicationRegistrationRequest();
            request.UIApp = new IsvUIApplication
            {
                ApplicationName = "Scanner",
                Description = "Scans the disks",
                DescriptionLinkText = "More",
                DescriptionLinkUri = "http://localhost/scanner",
                LaunchCommand = launcher,
                LargeImage = image,
                DescriptionImage = image
            };
            request.IsvHealthCenterData.TasksData.Add(new IsvTaskData
            {
                Name = "Nightly scan",
                ExecutionCommandPath = launcher,
                TaskFrequency = IsvTaskFrequency.Weekly
            });
            return request;
        }

        [Fact]
        public void ARegisteredApplicationIsLockedByItsHashAndItsMessagesAreRateLimited()
        {
            using (var parts = new ServiceManagerParts())
            {
                var isvManager = parts.Get<IIsvManager>();
                // A fresh 2048-bit key pair. Only the public half is serialized and sent; the
                // private half decrypts the returned token.
                var rsa = new RSACryptoServiceProvider(2048);
                var registration = (EncryptedApplicationRegistrationInfo)Serializer.DeserializeObject(
                    isvManager.RegisterIsvApplication(Serializer.SerializeObject(rsa.ExportParameters(false))),
                    typeof(EncryptedApplicationRegistrationInfo));
                string application = registration.Guid;
                // The token is kept as a char array, the form AddIsvMessage takes.
                char[] token = IsvCommomnUtils.SecureStringToCharArray(SecurityUtilsUnsafe.DecryptSymmetricKeyWithRsa(registration.EncryptedPassword, rsa));

                isvManager.SetIsvApplicationAndUpdate(application, Serializer.SerializeObject(Request()));
                Assert.Equal("Scanner", isvManager.GetIsvApplicationName(application));
                Assert.Equal("Nightly scan", isvManager.EnumerateIsvHealthTasks().Single(task => task.Guid == application).Name);

                // The first check of an unknown hash reports unlocked and the second reports
                // locked, so the first check itself records the hash.
                Assert.False(isvManager.IsIsvAppLocked("scanner-hash"));
                Assert.True(isvManager.IsIsvAppLocked("scanner-hash"));
                // Binding the hash to the application stores it in the locker with the hash as
                // Key2 and the application id as Key1.
                isvManager.UpdateIsvLockData("scanner-hash", application);
                Assert.Equal(application, parts.Locker.DataItems.Single(item => item.Key2 == "scanner-hash").Key1);

                MefWmiAdapter.Initialize(parts.Container);
                ((ServiceManagerPiece)parts.Get<IServiceAccess>()).SetServiceReady(true);
                // A token that does not match the registration is rejected with
                // UnauthorizedAccess.
                Assert.Equal((int)IsvStatus.UnauthorizedAccess, EVLEVIA_IsvSdkManager.AddIsvMessage("Wrong#1".ToCharArray(), application, 7, "Scan", "Done", (int)SeverityLevel.Warning));

                // Four messages go through, then the application is held back for five hours.
                for (int i = 0; i < 4; i++)
                {
                    // A result of zero means the message was accepted.
                    Assert.Equal(0, EVLEVIA_IsvSdkManager.AddIsvMessage(token, application, 7, "Scan", "Found " + i, (int)SeverityLevel.Warning));
                }
                // The fifth message within the window is refused as locked.
                Assert.Equal((int)Status.OperationLocked, EVLEVIA_IsvSdkManager.AddIsvMessage(token, application, 7, "Scan", "Found 4", (int)SeverityLevel.Warning));
                // Only the four accepted messages with event id 7 are stored for the application;
                // the refused ones add nothing.
                Assert.Equal(4, parts.Get<IMessages>().EnumerateMessages().Count(m => m.ApplicationId == new Guid(application) && m.EventId == 7));
                // The carousel entry for the application takes on the warning severity of its
                // posted messages.
                Assert.Equal((int)SeverityLevel.Warning, isvManager.EnumerateIsvCarouselApplications().Single(app => app.Guid == application).SeverityLevel);
            }
        }
    }
}
