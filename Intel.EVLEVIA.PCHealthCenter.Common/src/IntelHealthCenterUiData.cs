/*
 * Loads the default task list from a signed XML file under the application data path and caches it
 * in a static field. Double-checked locking on SynchRoot lets concurrent first callers share a
 * single load. When loading throws, the error is logged, null is returned, and since the field
 * stays null the next call tries again.
 */
using System;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    public class IntelHealthCenterUiData : HealthCenterUiData
    {
        private static readonly object SynchRoot = new object();
        protected static string FileName = GlobalApplicationInfo.ApplicationDataPath + LocalizedMessages.GetMessage(NonLocalizedMessagesId.IDS_Common_HealthCenterMetaDataXmlFileName);
        private static HealthCenterUiData _healthCenterData;

        public static HealthCenterUiData Load()
        {
            if (_healthCenterData == null)
            {
                lock (SynchRoot)
                {
                    if (_healthCenterData == null)
                    {
                        try
                        {
                            _healthCenterData = CertifiedXml.LoadOrConfirmUnsigned(() => Load(FileName, XmlFileSecurity.Signed, !LoadDefault));
                        }
                        catch (Exception ex)
                        {
                            EvleviaLogger.Instance.Error(ex);
                        }
                    }
                }
            }

            return _healthCenterData;
        }
    }
}
