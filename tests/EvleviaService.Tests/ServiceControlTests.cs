/*
 * Runs the whole service and talks to it with JSON POSTs on localhost:8089, once in-process
 * through ServiceControl and once as a console process. PostWhenUp retries until the listener
 * answers; Post makes a single call. The tests check that the service answers, changes locale with
 * a fallback to en-US, stops listening after Stop, and survives a call with a wrongly typed value.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Globalization;
using System.Net;
using System.Threading;
using EvleviaCommon.Localization;
using EvleviaServiceCore.PlatformDetection;
using Xunit;

namespace EvleviaService.Tests
{
    public class ServiceControlTests
    {
        private const string BaseUri = "http://localhost:8089/Evlevia/";

        [Fact]
        public void ServiceStartsAnswersAndStops()
        {
            // Saved so the finally block can restore them, since the locale calls below may change
            // these process-wide defaults.
            var uiCulture = CultureInfo.DefaultThreadCurrentUICulture;
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            using (var serviceControl = new ServiceControl())
            {
                try
                {
                    serviceControl.Start(true);

                    // The expected value is computed locally from the same machine's processor;
                    // the service returns it as a JSON string, hence the quotes.
                    var expected = new PlatformDetection(new WmiCpuInfo(), new LegacyEvleviaDetector()).GetEvleviaType();
                    Assert.Equal("\"" + expected + "\"", PostWhenUp("PlatformDetection/GetEvleviaType", "{}"));

                    Post("LocaleSetter/SetServiceLocale", "{\"uiCulture\":\"fr-FR\",\"culture\":\"fr-FR\"}");
                    // The service runs in this process, so its culture can be read here directly.
                    Assert.Equal("fr-FR", LocalizedUtils.UiCulture.Name);

                    // A locale the product does not ship falls back to en-US.
                    Post("LocaleSetter/SetServiceLocale", "{\"uiCulture\":\"nl-NL\",\"culture\":\"nl-NL\"}");
                    Assert.Equal("en-US", LocalizedUtils.UiCulture.Name);

                    // So does a missing one, instead of faulting the call.
                    Post("LocaleSetter/SetServiceLocale", "{\"culture\":\"fr-FR\"}");
                    Assert.Equal("en-US", LocalizedUtils.UiCulture.Name);
                }
                finally
                {
                    serviceControl.Stop();
                    CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                }
            }

            // After Stop nothing listens, so the POST fails.
            Assert.Throws<WebException>(() => Post("PlatformDetection/GetEvleviaType", "{}"));
        }

        [Fact]
        public void ConsoleServiceRefusesWronglyTypedValueAndLivesOn()
        {
            // Started as the README starts it, in a terminal (script gives it one, as Console.ReadKey needs),
            // where an exception that reaches the thread pool ends the program.
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EvleviaService.exe");
            // script runs the command in a pseudo-terminal: -c gives the command, -e returns the
            // child's exit code, -f flushes, -q stays quiet, and the typescript goes to /dev/null.
            var info = new ProcessStartInfo("script", "-qfec \"mono '" + exe + "' -console\" /dev/null")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(info))
            {
                // Reading the output asynchronously keeps the redirected pipe drained, so the
                // child does not block on a full buffer.
                process.BeginOutputReadLine();
                try
                {
                    var expected = PostWhenUp("PlatformDetection/GetEvleviaType", "{}");
                    // "twelve" where a line number belongs gets an empty answer, and the next call
                    // still gets the same platform type.
                    Assert.Equal(string.Empty, Post("EventLogging/LogEvent",
                        "{\"messageType\":\"error\",\"message\":\"bad line\",\"functionName\":\"f\",\"file\":\"x.js\",\"line\":\"twelve\"}"));
                    Assert.Equal(expected, Post("PlatformDetection/GetEvleviaType", "{}"));
                }
                finally
                {
                    // The key press ends the console service; an exit code of 0 after up to 60 s
                    // shows it ended normally.
                    process.StandardInput.Write('q');
                    process.StandardInput.Flush();
                    process.WaitForExit(60000);
                }

                Assert.Equal(0, process.ExitCode);
            }
        }

        private static string PostWhenUp(string path, string json)
        {
            for (var i = 0; ; i++)
            {
                try
                {
                    return Post(path, json);
                }
                catch (WebException) when (i < 100)
                {
                    Thread.Sleep(200);
                }
            }
        }

        private static string Post(string path, string json)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString sends a POST and returns the response body.
                return client.UploadString(BaseUri + path, json);
            }
        }
    }
}
