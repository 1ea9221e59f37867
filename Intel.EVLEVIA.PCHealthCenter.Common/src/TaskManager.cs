/*
 * Delegate for handlers that receive a single string naming the updated task.
 */
using System.Security;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    public delegate void TaskUpdateEvent(string name);  
}
