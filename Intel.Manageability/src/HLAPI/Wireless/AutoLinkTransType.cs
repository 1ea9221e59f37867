/*
 * Declares no members. GetAutoLinkTransitionState casts the raw platform value to it.
 */
namespace HLAPI.Wireless
{
    public enum AutoLinkTransType
    {
    }
}
