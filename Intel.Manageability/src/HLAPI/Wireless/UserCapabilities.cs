/*
 * Declares no members. WirelessCapabilities holds it for user profiles.
 */
namespace HLAPI.Wireless
{
    public class UserCapabilities
    {
    }
}
