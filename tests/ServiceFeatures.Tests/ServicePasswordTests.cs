using System;
using System.Reflection;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.ServiceManager.Common.Contracts;
using Intel.EVLEVIA.Utils;
using Xunit;

namespace ServiceFeatures.Tests
{
    /// <summary>
    /// The service password check (036 ServiceManager) as the WMI layer reports it to the UI.
    /// </summary>
    [Collection(ServiceManagerCollection.Name)]
    public class ServicePasswordTests
    {
        [Fact]
        public void ThreeWrongPasswordsLockTheServiceWithTheStatusTheUiShows()
        {
            using (var parts = new ServiceManagerParts())
            {
                var serviceManager = parts.Get<IServiceManager>();
                Assert.True(serviceManager.IsServicePasswordOK(ServiceManagerParts.Secure(ServiceManagerParts.Password)));
                Assert.False(serviceManager.IsServicePasswordOK(ServiceManagerParts.Secure("Wrong#1")));
                Assert.False(serviceManager.IsServicePasswordOK(ServiceManagerParts.Secure("Wrong#2")));

                try
                {
                    var locked = Assert.ThrowsAny<Exception>(() => serviceManager.IsServicePasswordOK(ServiceManagerParts.Secure("Wrong#3")));
                    Assert.Equal((int)Status.FW_CommunicationFail_BIOSPasswordLocked, locked.ToIntCommunicationLayerStatus());
                }
                finally
                {
                    // The lock is kept process-wide and lifts a minute later; the other tests of the process need it lifted now.
                    typeof(SessionLocker).GetField("_isLocked", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
                }
            }
        }
    }
}
