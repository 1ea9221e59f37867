/*
 * Declares no members. WirelessCapabilities carries it for admin profiles.
 */
namespace HLAPI.Wireless
{
    public class AdminCapabilities
    {
    }
}
