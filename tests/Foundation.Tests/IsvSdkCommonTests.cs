/*
 * Tests the shared ISV SDK pieces. These are validation of registration requests, serialization of
 * a request nested inside an XmlHolder, and line exchange over a named pipe through
 * StreamReaderAndWriter. The last test checks the error the SDK raises when its proxy DLL is
 * missing. Two helpers build a request with one task and one monitored service and a complete
 * launcher entry, and the validation tests spoil one field at a time.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;
using Intel.EVLEVIA.IsvSdk.Common;
using Xunit;

namespace Foundation.Tests
{
    public class IsvSdkCommonTests
    {
        /// <summary>
        /// The executable path comes from the caller, so the validation tests can point it at a
        /// temp file that exists.
        /// </summary>
        private static ApplicationRegistrationRequest RequestWithTaskAndSoftware(string executable)
        {
            var request = new ApplicationRegistrationRequest();
            request.IsvHealthCenterData.TasksData.Add(new IsvTaskData
            {
                Name = "Nightly scan",
                ExecutionCommandPath = executable,
                ExecutionCommandArguments = "/quiet",
                TaskFrequency = IsvTaskFrequency.Weekly
            });
            request.IsvSwMonitorData.IsvSoftwareData.Add(new IsvSoftwareData
            {
                ApplicationName = "Scanner",
                ExecutableName = "scanner.exe",
                ExcecutableType = ExcecutableType.Service
            });
            return request;
        }

        /// <summary>
        /// Every field is filled in with an acceptable value, so each test can spoil exactly one
        /// field and expect a refusal.
        /// </summary>
        private static IsvUIApplication LauncherEntry(string executable)
        {
            return new IsvUIApplication
            {
                ApplicationName = "Scanner",
                Description = "Scans the disks",
                DescriptionLinkText = "More",
                DescriptionLinkUri = "http://localhost/scanner",
                LaunchCommand = executable
            };
        }

        [Fact]
        public void ValidationAcceptsTasksAndSoftwareWithoutLauncherEntry()
        {
            // GetTempFileName creates an empty file, so the path exists; finally deletes it even
            // if validation throws.
            string executable = Path.GetTempFileName();
            try
            {
                // Passes when no exception is thrown; UIApp stays at a new request's empty entry.
                ValidateIsvInputData.ValidateRegistrationInformation(RequestWithTaskAndSoftware(executable), true);
            }
            finally
            {
                File.Delete(executable);
            }
        }

        [Fact]
        public void ValidationRefusesEmptyNameLongDescriptionAndNonHttpLink()
        {
            string executable = Path.GetTempFileName();
            try
            {
                var request = new ApplicationRegistrationRequest();
                // A request with no launcher entry, task or software is refused.
                Assert.Throws<ArgumentException>(() => ValidateIsvInputData.ValidateRegistrationInformation(request, true));

                request.UIApp = LauncherEntry(executable);
                request.UIApp.ApplicationName = "";
                Assert.Throws<ArgumentException>(() => ValidateIsvInputData.ValidateRegistrationInformation(request, true));

                request.UIApp = LauncherEntry(executable);
                // A 1501-character description must be refused as too long.
                request.UIApp.Description = new string('d', 1501);
                Assert.Throws<ArgumentException>(() => ValidateIsvInputData.ValidateRegistrationInformation(request, true));

                request.UIApp = LauncherEntry(executable);
                // Only the scheme differs from the accepted link, so the ftp scheme alone causes
                // the refusal.
                request.UIApp.DescriptionLinkUri = "ftp://localhost/scanner";
                Assert.Throws<ArgumentException>(() => ValidateIsvInputData.ValidateRegistrationInformation(request, true));

                var task = RequestWithTaskAndSoftware(executable);
                // Tasks are validated too, so an empty task name is refused even without a
                // launcher entry.
                task.IsvHealthCenterData.TasksData[0].Name = "";
                Assert.Throws<ArgumentException>(() => ValidateIsvInputData.ValidateRegistrationInformation(task, true));
            }
            finally
            {
                File.Delete(executable);
            }
        }

        [Fact]
        public void RequestSurvivesTheHolderRoundTrip()
        {
            var request = RequestWithTaskAndSoftware(@"C:\Scanner\scan.exe");
            request.UIApp = LauncherEntry(@"C:\Scanner\ui.exe");
            // The request is serialized to a string and stored as InnerXml, then the holder is
            // serialized around it. Reading reverses the two steps in order.
            var holder = new XmlHolder { Version = "2.1.0.4", InnerXml = Serializer.SerializeObject(request) };

            var readHolder = (XmlHolder)Serializer.DeserializeObject(Serializer.SerializeObject(holder), typeof(XmlHolder));
            var read = (ApplicationRegistrationRequest)Serializer.DeserializeObject(readHolder.InnerXml, typeof(ApplicationRegistrationRequest));

            Assert.Equal("2.1.0.4", readHolder.Version);
            var task = Assert.Single(read.IsvHealthCenterData.TasksData);
            Assert.Equal("Nightly scan", task.Name);
            Assert.Equal(@"C:\Scanner\scan.exe", task.ExecutionCommandPath);
            Assert.Equal(IsvTaskFrequency.Weekly, task.TaskFrequency);
            var software = Assert.Single(read.IsvSwMonitorData.IsvSoftwareData);
            Assert.Equal(ExcecutableType.Service, software.ExcecutableType);
            Assert.False(read.UIApp.Empty);
            Assert.Equal("http://localhost/scanner", read.UIApp.DescriptionLinkUri);
            // A new request's UIApp is an object that reports Empty, and the round trip must not
            // turn a filled entry into an empty one.
            Assert.True(new ApplicationRegistrationRequest().UIApp.Empty);
        }

        [Fact]
        public void LinesCrossAPipeAndAShortReplyEndsTheRead()
        {
            string pipeName = "IsvSdkCommonTests" + Guid.NewGuid().ToString("N");
            using (var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut))
            using (var client = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
            {
                // The server waits asynchronously so this thread can connect the client without
                // blocking itself.
                Task connected = server.WaitForConnectionAsync();
                client.Connect(5000);
                connected.Wait(5000);

                // Not in a using, because the test disposes it by hand mid-test to close the
                // server end.
                var serverSide = new StreamReaderAndWriter(server);
                using (var clientSide = new StreamReaderAndWriter(client))
                {
                    clientSide.Write(new[] { "Scanner", "Example Corp", "<RSAParameters />" });
                    Assert.Equal(new[] { "Scanner", "Example Corp", "<RSAParameters />" }, serverSide.Read(3));

                    // A null line arrives on the other side as an empty string.
                    serverSide.Write(new[] { "Succeed", null });
                    Assert.Equal(new[] { "Succeed", "" }, clientSide.Read(2));

                    serverSide.Write(new[] { "Failed" });
                    serverSide.Dispose();
                    // Two lines are requested after the server closed, and only the one sent comes
                    // back. A short reply therefore ends the read instead of blocking or failing.
                    Assert.Equal(new[] { "Failed" }, clientSide.Read(2));
                }
            }
        }

        [Fact]
        public void SdkCallReportsMissingProxyDll()
        {
            // The failure surfaces as FileNotFoundException from the first SDK call.
            var ex = Assert.Throws<FileNotFoundException>(() => new IsvSdk().GetApplicationsStatus());

            Assert.Equal(IsvResources.Dll_not_found_exception, ex.Message);
            // The exception message is the resource text, and that text names the proxy DLL.
            Assert.Contains("Intel.EVLEVIA.IsvSdk.Proxy.dll", ex.Message);
        }
    }
}
