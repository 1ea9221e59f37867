/*
 * Two enrolment checks. The firmware manager must refuse an enrolment whose admin password is weak
 * and leave the device unprovisioned. Creating a digest user must succeed when the device reports
 * a firmware version with a two-digit major number.
 */
using System.Collections.Generic;
using Intel.EVLEVIA.Utils;
using Intel.Manageability.ACL;
using SynoLor;
using Xunit;

namespace Firmware.Tests
{
    public class EnrollTests
    {
        [Fact]
        public void EnrolmentIsRefusedForAWeakPassword()
        {
            // The platform setting (App.config) is DEV_SBT, so the manager is the firmware one.
            var manager = EvleviaFwManagerFactory.Instance;
            // This admin password is the weak one; the second credential is strong, so only the
            // admin password can cause the refusal.
            var admin = new Credentials("admin", SecurityUtils.ConvertToSecureString("password"));
            var evlevia = new Credentials("evlevia", SecurityUtils.ConvertToSecureString("Str0ng#Passw0rd"));

            // The refusal comes back as a status, WsManInvalidInput, not as an exception.
            Assert.Equal(Status.WsManInvalidInput, manager.Enroll(admin, evlevia));
            Assert.False(Device.At("127.0.0.1").Provisioned);
        }

        [Fact]
        public void EvleviaDigestUserIsCreatedOnFirmwareWithATwoDigitMajorVersion()
        {
            // Firmware 11.8 is newer than 3.2, although "11.8" sorts before "3.2" as text.
            const string host = "acl-two-digit-firmware";
            var version = new AmtDevice.ObjRef("CIM_SoftwareIdentity");
            version.Selectors.Add(new KeyValuePair<string, object>("InstanceID", "AMT FW Core Version"));
            // Reads the device's core version object, rewrites its version string and stores it
            // back before any connection is made, so the ACL code sees the changed version.
            var identity = Device.At(host).Get(version);
            identity["VersionString"] = "11.8.50";
            Device.At(host).Put(version, identity);

            var amt = Device.Connect(host);
            // The user gets only the alarm clock realm and the EVLEVIA permission; the test checks
            // only that the device now lists it.
            amt.Config.ACL.CreateOrUpdateDigestUser(new DigestEntry("evlevia", SecurityUtils.ConvertToSecureString("Str0ng#Passw0rd"),
                new List<Intel.Manageability.ACL.Realm> { Intel.Manageability.ACL.Realm.RestrictedPrimitivesAlarmClock }, AccessPermission.EVLEVIA));

            Assert.Contains(Device.At(host).Acl, user => user.UserName == "evlevia");
        }
    }
}
