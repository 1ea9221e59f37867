/*
 * Turns TaskStatus values into localized display text through a static lookup table, with an
 * extension method that falls back to the enum name for any status missing from the table.
 */
using System.Collections.Generic;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.ServiceManager.Common;
using TaskStatus = Intel.EVLEVIA.ServiceManager.Common.TaskStatus;

namespace Intel.EVLEVIA.PCHealthCenter.UI.ViewModel
{
    /// <summary>
    /// Holds one shared table used by every caller of ToDisplayName.
    /// </summary>
    internal static class ConfigurationStatusNameConverter
    {
        /// <summary>
        /// The resource strings are read once, when the type is first used, so the table keeps the
        /// text of the culture that was active at that moment.
        /// </summary>
        public static Dictionary<TaskStatus, string> LastRunStatusText = new Dictionary<TaskStatus, string>
        {
            {TaskStatus.Disabled,Resources.Disabled},
            {TaskStatus.Misconfigured,Resources.Misconfigured},{TaskStatus.Configured,Resources.Configured},{ TaskStatus.Incomplete,Resources.Incomplete},
            {TaskStatus.None,Resources.None},{TaskStatus.NotScheduled,Resources.Not_Scheduled},{TaskStatus.Successful,Resources.Successful},
            {TaskStatus.Missed,Resources.Missed},{TaskStatus.PcHealthCorrupted,Resources.PcHealthCorruptedStatusString},
            {TaskStatus.Running,Resources.Running},{TaskStatus.Failed,Resources.Failed},{TaskStatus.Ignored,Resources.SoftwareMonitorTaskViewModel_StatusString_Ignored}
        };
    }

    internal static class ConfigurationStatusExtensions
    {
        /// <summary>
        /// A status with no text of its own, such as the collapsed Repairing or CriticalFail, shows
        /// its name.
        /// </summary>
        internal static string ToDisplayName(this TaskStatus value)
        {
            string text;
            // TryGetValue avoids a KeyNotFoundException for unmapped statuses and returns
            // value.ToString() instead.
            return ConfigurationStatusNameConverter.LastRunStatusText.TryGetValue(value, out text) ? text : value.ToString();
        }
    }

}
