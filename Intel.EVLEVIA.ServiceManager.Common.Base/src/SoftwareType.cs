/*
 * Tells whether software is handled as a process or as a service.
 */
namespace Intel.EVLEVIA.ServiceManager.Common
{
    public enum SoftwareType
    {
        Process,
        Service
    }
}
