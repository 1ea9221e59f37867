/*
 * Bit flags describing a task's state, where several can be set at once and alias names share
 * their bits, plus helpers to test them. InErrorState walks the shared ErrorStates list and
 * returns true once the status has any one of those bits, using the mask test in HasFlag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.EVLEVIA.ServiceManager.Common
{
    [Flags]
    public enum TaskStatus
    {
        None = 0,
        NotConfigured = 1 << 0,
        MisConfigured = 1 << 1,
        Incomplete = 1 << 2,
        Successful = 1 << 3,
        Disabled = 1 << 4,
        Configured = 1 << 5,
        Missed = 1 << 6,
        Corrupted = 1 << 7,
        Running = 1 << 8,
        Failed = 1 << 9,
        Ignored = 1 << 10,
        IgnoreMisconfiguration = 1 << 11,
        IgnoreIncomplete = 1 << 12,
        IgnoreFailure = 1 << 13,
        NotScheduled = 1 << 14,
        NotExecuted = 1 << 15,
        AdminRequired = 1 << 16,
        Optional = 1 << 17,
        Repairing = 1 << 18,
        Skipped = 1 << 19,
        AlreadyRepaired = 1 << 20,
        CriticalFail = 1 << 21,
        Cancelled = 1 << 22,
        NonCriticalFail = 1 << 23,
        HangDection = 1 << 24,
        ForceOn = 1 << 25,
        TaskNotExist = 1 << 26,
        Compromised = 1 << 27,
        TaskWasNeverSucceeded = 1 << 28,

        // Names that callers of other versions use for the flags above
        Misconfigured = MisConfigured,
        /// <summary>
        /// An alias shares its target's bit, so Uninitialized and MisConfigured cannot be told
        /// apart once stored.
        /// </summary>
        Uninitialized = MisConfigured,
        Success = Successful,
        Ok = Successful,
        IgnoreMisconfigured = IgnoreMisconfiguration,
        IgnoreFailed = IgnoreFailure,
        TaskIgnored = Ignored,
        PcHealthCorrupted = Corrupted,
        Broken = Corrupted,
        TaskRanWithError = Failed,
        TaskReady = Configured,
        NoCorrelatedTask = TaskNotExist
    }

    public static class TaskStatusExtensions
    {
        /// <summary>
        /// Every InErrorState call reads this shared list, so adding or removing an entry changes
        /// the result for all callers; each entry is a single bit.
        /// </summary>
        public static List<TaskStatus> ErrorStates = new List<TaskStatus>()
                                                     {
                                                         TaskStatus.Failed, TaskStatus.Corrupted,
                                                         TaskStatus.Missed, TaskStatus.MisConfigured,
                                                         TaskStatus.Incomplete, TaskStatus.Disabled
                                                     };

        public static bool HasFlag(this TaskStatus targetVal, TaskStatus checkVal)
        {
            // Every bit of checkVal must be set, so checking None (0) always returns true and a
            // multi-bit check needs all of its bits.
            return (targetVal & checkVal) == checkVal;
        }

        public static bool InErrorState(this TaskStatus targetVal)
        {
            // Successful | Missed (8 | 64) has the Missed bit, so the result is true; Successful |
            // Running has none of the six bits, so the result is false.
            return ErrorStates.Any(errorState => targetVal.HasFlag(errorState));
        }
    }
}
