/*
 * Declares no members. WirelessManager implements it for wireless profile management.
 */
namespace HLAPI.Wireless
{
    public interface IWireless
    {
    }
}
