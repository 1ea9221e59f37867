/*
 * Trace output for the programs' start: a value, or a label with its value, goes to the log at
 * verbose level.
 */
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.Extensions
{
    public static class ObjectExtensions
    {
        public static void Out<T>(this T value, string label = null)
        {
            EvleviaLogger.Instance.Verbose(label == null ? string.Format("{0}", value) : string.Format("{0}: {1}", label, value));
        }
    }
}
