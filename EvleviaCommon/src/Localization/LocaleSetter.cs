using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Web;

using EvleviaCommon;

namespace EvleviaCommon.Localization
{
    /// <summary>
    /// Local service to programatically set Locale on service runtime
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class LocaleSetter : ILocaleSetter
    { 
        /// <summary>
        /// Creates the ServiceHost.
        /// </summary>
        /// <returns>A ServiceHost instance.</returns>
        static public ServiceHost CreateWebServiceHost()
        {
           
            // Set up Endoint
            WebHttpBinding binding = LocaleWebSetterConsts.GetBinding();
            Uri address = new Uri("http://localhost:8089/Evlevia/LocaleSetter");

            ServiceHost host = new ServiceHost(typeof(LocaleSetter));
            ServiceEndpoint ep = host.AddServiceEndpoint(typeof(ILocaleSetter), binding, address);
            // Add new Behavior
            ep.Behaviors.Add(new WebHttpBehavior());
            ep.Behaviors.Add(new EnableCrossOriginResourceSharingBehavior());

            return host;
        }

        /// <summary>
        /// OPTION verb support for CORS
        /// </summary>
        public void GetOptions()
        {
        }

        /// <summary>
        /// Set the service language
        /// </summary>
        /// <param name="uiCulture"></param>
        /// <param name="culture"></param>
        public void SetServiceLocale(
            string uiCulture,
            string culture
            )
        {
            LocalizedUtils.UiCulture = CreateCultureOrDefault(uiCulture);
            LocalizedUtils.Culture = CreateCultureOrDefault(culture);
            Logger.WriteDebug("SetServiceLocale: " + "uiCulture: " + uiCulture + ", culture: " + culture);
        }

        private static CultureInfo CreateCultureOrDefault(string name)
        {
            try
            {
                return new CultureInfo(name);
            }
            catch (ArgumentException)
            {
                return new CultureInfo("en-US");
            }
        }
    }

}
