/*
 * Common entry point for the console host and the Windows service host that Main chooses between.
 */
namespace EvleviaService
{
    public interface IRunable
    {
        void Run(bool setupForTesting);
    }
}
