/*
 * Client of the service's EVLEVIA_IsvSdkManager WMI class (root\SynoLor): registration of the
 * third-party (ISV) applications.
 */
using System.Management;

namespace Intel.EVLEVIA.ServiceManager.Common.WMI
{
    /// <summary>
    /// Static wrappers for the EVLEVIA_IsvSdkManager class methods; each returns the method's
    /// ReturnValue and hands its named out-parameter back through an out argument.
    /// </summary>
    public class IsvSdkManager : WmiClassBase
    {
        private const string CreatedClassName = "EVLEVIA_IsvSdkManager";

        public IsvSdkManager(ManagementBaseObject lateBoundObject) : base(lateBoundObject)
        {
        }

        /// <summary>
        /// Every call here uses this scope; while it is null, WmiClassBase connects to the default
        /// root\SynoLor namespace instead.
        /// </summary>
        public static ManagementScope StaticScope { get; set; }

        public static int GenerateIsvToken(string guid, char[] servicePassword, out char[] isvToken)
        {
            var outParams = InvokeStaticMethod(StaticScope, CreatedClassName, "GenerateIsvToken", "guid", guid, "servicePassword", servicePassword);
            // The token is read by its out-parameter name as a char array, and the status code is
            // then taken from the same result object.
            isvToken = (char[])outParams["isvToken"];
            return ReturnValue(outParams);
        }

        public static int RegisterIsvApplication(string applicationRequest, char[] servicePassword, out string registrationInfo)
        {
            var outParams = InvokeStaticMethod(StaticScope, CreatedClassName, "RegisterIsvApplication", "applicationRequest", applicationRequest,
                "servicePassword", servicePassword);
            registrationInfo = (string)outParams["registrationInfo"];
            return ReturnValue(outParams);
        }
    }
}
