/*
 * Declares no members. WirelessLocalManager implements it, and WirelessManager.Local returns it.
 */
namespace HLAPI.Wireless
{
    public interface IWirelessLocal
    {
    }
}
