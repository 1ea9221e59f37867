/*
 * Declares an EventLogEntry class that has no members or behavior.
 */
namespace SynoLor
{
    public class EventLogEntry
    {
    }
}
