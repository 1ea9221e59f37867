/*
 * Classifies the machine as EVLEVIA, SBB or SBC from its CPU id and from whether a legacy
 * application is present, and exposes this and related platform details as a WCF service. CPU
 * information is fetched once in the constructor and reused, while the legacy-application check
 * runs on every call. The static Is* helpers test a CPU id against family regular expressions
 * through TestCpuIdForPlatform. GetEvleviaType uses three of them to choose SBC or go on to the
 * other two modes.
 */
using System;
using System.Globalization;
using System.Management;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text.RegularExpressions;
using EvleviaCommon;

namespace EvleviaServiceCore.PlatformDetection
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class PlatformDetection : IPlatformDetection
    {
        /// <summary>
        /// Snapshot taken at construction and never refreshed afterwards.
        /// </summary>
        private CpuInfo _cpuInfo;
        private readonly ILegacyEvleviaDetector _legacyEvleviaDetector;
        private const string ModeRegKey = "Mode";
        private const int ModeNone = 0;
        private const int ModeEvlevia = 1;
        private const int ModeSbb = 2;
        private const int ModeSbc = 3;

        /// <summary>
        /// String results of GetEvleviaType; IumProcessor compares against these when it decides
        /// whether to send.
        /// </summary>
        public const string EVLEVIA = "EVLEVIA";
        public const string SBB = "SBB";
        public const string SBC = "SBC";

        /// <summary>
        /// Creates a separate PlatformDetection instance for the HTTP host, so it queries CPU
        /// information independently of the instance built inside IumEvent.
        /// </summary>
        public static ServiceHost CreateWebServiceHost()
        {
            var binding = PlatformDetectionWebConsts.GetBinding();
            var address = new Uri("http://localhost:8089/Evlevia/PlatformDetection");
            var service = new ServiceHost(new PlatformDetection(new WmiCpuInfo(), new LegacyEvleviaDetector()), new Uri[] { });
            var endpoint = service.AddServiceEndpoint(typeof(IPlatformDetection), binding, address);

            endpoint.Behaviors.Add(new WebHttpBehavior());
            endpoint.Behaviors.Add(new EnableCrossOriginResourceSharingBehavior()); 
            Logger.WriteDebug("PlatformDetection service running at: " + address.AbsoluteUri);
            return service;
        }

        public PlatformDetection(ICpuInfo cpuInfoImpl, ILegacyEvleviaDetector legacyEvleviaDetectorImpl)
        {
            if (cpuInfoImpl == null)
            {
                throw new ArgumentNullException("cpuInfoImpl");
            }
            if (legacyEvleviaDetectorImpl == null)
            {
                throw new ArgumentNullException("legacyEvleviaDetectorImpl");
            }
            // Both arguments are checked before use, and the CPU lookup runs immediately, so the
            // object holds its result for its whole lifetime.
            _cpuInfo = cpuInfoImpl.GetCpuInfo();
            _legacyEvleviaDetector = legacyEvleviaDetectorImpl;
        }

        public void GetOptions()
        {
        }
	  
	    public string GetEvleviaType()
        {
            /*hardware check: SBC if not KBL, SKL or BRDW*/
            var evleviaType = String.Empty;
            // When WMI failed, CpuId is empty, no pattern matches, and the machine is reported as
            // SBC.
            if (!IsKbl(_cpuInfo.CpuId) && !IsSkl(_cpuInfo.CpuId) && !IsBrdw(_cpuInfo.CpuId))
            {
                evleviaType = SBC;
                Logger.WriteDebug("PlatformDetection.GetEvleviaType, returning: " + evleviaType);
                return evleviaType;
            }
            var evleviaDetect = _legacyEvleviaDetector.GetLegacyEvleviaAppInfo();
            // On a matching CPU the mode depends only on whether the legacy application is
            // installed.
            evleviaType = evleviaDetect.IsAppInstalled ? EVLEVIA : SBB;

            Logger.WriteDebug("PlatformDetection.GetEvleviaType, returning: " + evleviaType);
            return evleviaType;
        }

        public string GetLegacyEvleviaPath()
        {
            return _legacyEvleviaDetector.GetLegacyEvleviaAppInfo().AppPath;
        }

        public string GetChassisType()
        {
            try
            {
                // Reads only the first enclosure and the first entry of its ChassisTypes array,
                // formatted with the invariant culture. Only ManagementException maps to
                // "Unknown"; other exception types propagate to the caller.
                using (var oSearcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_SystemEnclosure"))
                {
                    var enclosures = oSearcher.Get().GetEnumerator();
                    enclosures.MoveNext();
                    return ((ushort[])enclosures.Current["ChassisTypes"])[0].ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (ManagementException)
            {
                return "Unknown";
            }
        }

        /// <summary>
        /// Each Is* helper ORs two patterns, and a CPU id that matches either one counts as that
        /// family.
        /// </summary>
        public static bool IsKbl(string cpuId)
        {
            bool normalSku = TestCpuIdForPlatform(cpuId, "[45]06E8");
            bool uPilotSku = TestCpuIdForPlatform(cpuId, "[89]06E[\\dA-Fa-f]");
            return (normalSku || uPilotSku);
        }

        public static bool IsSkl(string platformId)
        {
            bool uPilotSku = TestCpuIdForPlatform(platformId, "5065[\\dA-F]");
            bool normalSku = TestCpuIdForPlatform(platformId, "[4-5]06E[(0-7)(9)(A-F)]");
            return (uPilotSku || normalSku);
        }

        public static bool IsBrdw(string cpuId)
        {
            bool normalSku = TestCpuIdForPlatform(cpuId, "406[F7][\\dA-F]");
            bool uPilotSku = TestCpuIdForPlatform(cpuId, "306D[\\dA-F]");
            return (normalSku || uPilotSku);
        }

        public static bool IsHswl(string cpuId)
        {
            bool normalSku = TestCpuIdForPlatform(cpuId, "406[56][\\dA-F]");
            bool uPilotSku = TestCpuIdForPlatform(cpuId, "306[CF][\\dA-F]");
            return (normalSku || uPilotSku);
        }

        /// <summary>
        /// Uppercases the id so that patterns written with uppercase hex letters match either case.
        /// Match is unanchored, so the pattern may appear anywhere in the id. A null id throws on
        /// ToUpper, and a new Regex is built on every call.
        /// </summary>
        private static bool TestCpuIdForPlatform(string cpuId, string platformRegEx)
        {
            cpuId = cpuId.ToUpper();
            var re = new Regex(platformRegEx);
            return re.Match(cpuId).Success;
        }
    }
}
