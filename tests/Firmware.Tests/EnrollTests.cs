using Intel.EVLEVIA.Utils;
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
            var admin = new Credentials("admin", SecurityUtils.ConvertToSecureString("password"));
            var evlevia = new Credentials("evlevia", SecurityUtils.ConvertToSecureString("Str0ng#Passw0rd"));

            Assert.Equal(Status.WsManInvalidInput, manager.Enroll(admin, evlevia));
            Assert.False(Device.At("127.0.0.1").Provisioned);
        }
    }
}
