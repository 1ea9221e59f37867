/*
 * Callback signature reporting that a thread, identified by its integer id, has finished.
 */
namespace Intel.EVLEVIA.Common.Contracts
{
    public delegate void ThreadFinishHandler(int threadId);
}
