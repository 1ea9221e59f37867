/*
 * Declares the public boot control contract, which has no members.
 */
namespace Intel.Manageability.BootControl
{
    public interface IBootControl
    {
    }
}
