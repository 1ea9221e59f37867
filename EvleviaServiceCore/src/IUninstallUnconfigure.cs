using System.ServiceModel;

namespace EvleviaServiceCore
{
    [ServiceContract(Namespace = "Evlevia")]
    public interface IUninstallUnconfigure
    {
        /// <summary>
        /// This is called in a very specific scenario in order to just leave EVLEVIA in a state where it is operational, but not locked down.  Called from uninstall to leave
        /// EVLEVIA in a state that is usable in legacy mode
        /// </summary>
        /// <param name="loginToken">Token that must be logged in to perform the operation</param>
        /// <returns>0 meaning successful, all non-zero values mean something went wrong.</returns>
        [OperationContract]
        int Uninstall(string loginToken);
    }
}
