/*
 * Declares no members. Carries the user profile sync state to and from the platform.
 */
namespace HLAPI.Wireless
{
    public enum ProfileSynchronization
    {
    }
}
