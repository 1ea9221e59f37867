using System;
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
            var uiCulture = CultureInfo.DefaultThreadCurrentUICulture;
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            using (var serviceControl = new ServiceControl())
            {
                try
                {
                    serviceControl.Start(true);

                    var expected = new PlatformDetection(new WmiCpuInfo(), new LegacyEvleviaDetector()).GetEvleviaType();
                    Assert.Equal("\"" + expected + "\"", PostWhenUp("PlatformDetection/GetEvleviaType", "{}"));

                    Post("LocaleSetter/SetServiceLocale", "{\"uiCulture\":\"fr-FR\",\"culture\":\"fr-FR\"}");
                    Assert.Equal("fr-FR", LocalizedUtils.UiCulture.Name);

                    // A locale the product does not ship falls back to en-US.
                    Post("LocaleSetter/SetServiceLocale", "{\"uiCulture\":\"nl-NL\",\"culture\":\"nl-NL\"}");
                    Assert.Equal("en-US", LocalizedUtils.UiCulture.Name);
                }
                finally
                {
                    serviceControl.Stop();
                    CultureInfo.DefaultThreadCurrentUICulture = uiCulture;
                    CultureInfo.DefaultThreadCurrentCulture = culture;
                }
            }

            Assert.Throws<WebException>(() => Post("PlatformDetection/GetEvleviaType", "{}"));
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
                return client.UploadString(BaseUri + path, json);
            }
        }
    }
}
