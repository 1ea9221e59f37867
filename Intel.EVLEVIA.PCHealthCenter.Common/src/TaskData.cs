/*
 * Adds mutable per-task state to BaseTaskData: a file certificate info object, several ignore
 * flags, a set of timestamps and a flag recording whether a failure message was already sent.
 * Every member is a plain auto-property with no checks.
 */
using System;
using System.Xml.Serialization;
using Intel.EVLEVIA.Security.Authenticode;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    /// <summary>
    /// Class that encapsulate a Health Center task data
    /// </summary>
    public class TaskData : BaseTaskData
    {
        public FileCertInfo FileCertInfoObject { get; set; }
        public bool Ignore { get; set; }

        public bool IgnoreMisconfiguration { get; set; }


        public bool IgnoreFailure { get; set; }


        public bool IgnoreIncomplete { get; set; }


        /// <summary>
        /// An unset DateTime here holds DateTime.MinValue.
        /// </summary>
        public DateTime IgnoreDate { get; set; }


        public DateTime LastKnownSuccesfullRun { get; set; }

        public DateTime LastUnsucesfullWarning { get; set; }


        public DateTime TaskSchedulingSettingDate { get; set; }


        public DateTime IgnoreNextTimeScheduled { get; set; }

        public bool TaskFailedErrorMessageWasSent { get; set; }


    }
}
