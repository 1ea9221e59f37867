/*
 * Holds the endpoint address and binding for the locale-setting web service, reusing the shared
 * base HTTP binding.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;


namespace EvleviaCommon.Localization
{
    public static class LocaleWebSetterConsts
    {
        /// <summary>
        /// The address is the base HTTP address with the relative name appended.
        /// </summary>
        public const string WcfEndPoint = WcfConsts.WcfBaseHttpEndPoint + RelativeUri;
        private const string RelativeUri = "LocaleSetter";

        public static WebHttpBinding GetBinding()
        {
            return WcfConsts.GetWcfBaseHttpBinding();
        }
    }
}
