/*
 * Declares the firmware type enum, which defines no values here.
 */
namespace Intel.Manageability.SystemDefense
{
    public enum FirmwareType
    {
    }
}
