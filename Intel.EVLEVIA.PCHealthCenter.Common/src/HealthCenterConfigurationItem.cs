/*
 * Describes one maintenance task so it can be serialized to XML and passed between layers. Members
 * marked XmlIgnore, which cover run state, schedule, selection and sort order, are left out of the
 * XML. Name, GUID, recommended interval, command path and arguments, task type, help, reseller
 * flag and certificate info are written. Ignore is written only when it is true, through the
 * ShouldSerializeIgnore convention of XmlSerializer.
 */
using System;
using System.Xml.Serialization;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    public class HealthCenterConfigurationItem
    {
        /// <summary>
        /// Copies the source item member by member, so a null argument throws
        /// NullReferenceException. IsResellerTask and FileCertInfoObject are not copied, so the
        /// copy keeps their defaults of false and null.
        /// </summary>
        public HealthCenterConfigurationItem(HealthCenterConfigurationItem task)
        {
            Ignore = task.Ignore;
            IsSelected = task.IsSelected;
            Name = task.Name;
            IsTaskRecommended = task.IsTaskRecommended;
            LastTimeTaskRun = task.LastTimeTaskRun;
            NextTimeScheduled = task.NextTimeScheduled;
            RecommendedRunInterval = task.RecommendedRunInterval;
            RunInterval = task.RunInterval;
            SortOrder = task.SortOrder;
            Status = task.Status;
            TaskType = task.TaskType;
            TimeOfDay = task.TimeOfDay;
            DayOfWeek = task.DayOfWeek;
            ExecutionCommandArguments = task.ExecutionCommandArguments;
            ExecutionCommandPath = task.ExecutionCommandPath;
            Guid = task.Guid;
            Help = task.Help;
        }

        public HealthCenterConfigurationItem()
        {
            Ignore = false;
        }

        [XmlIgnore]
        public int SortOrder { get; set; }

        public String Name { get; set; }

        /// <summary>
        /// Written under the element name GUID instead of the property name.
        /// </summary>
        [XmlElement("GUID")]
        public Guid Guid { get; set; }

        [XmlIgnore]
        public DateTime? LastTimeTaskRun { get; set; }

        [XmlIgnore]
        public DateTime? NextTimeScheduled { get; set; }

        [XmlIgnore]
        public bool? IsSelected { get; set; }

        [XmlIgnore]
        public bool IsTaskRecommended { get; set; }

        public TaskFrequency RecommendedRunInterval { get; set; }

        [XmlIgnore]
        public TaskFrequency RunInterval { get; set; }

        [XmlIgnore]
        public TaskStatus Status { get; set; }

        public String ExecutionCommandPath { get; set; }

        public String ExecutionCommandArguments { get; set; }

        public TaskType TaskType { get; set; }

        public String Help { get; set; }

        [XmlIgnore]
        public DayOfWeek DayOfWeek { get; set; }

        [XmlIgnore]
        public TimeSpan TimeOfDay { get; set; }

        public Boolean Ignore { get; set; }

        /// <summary>
        /// XmlSerializer finds this method by its name. Returning false leaves the Ignore element
        /// out, so a false value is never written and reads back as the default false.
        /// </summary>
        public Boolean ShouldSerializeIgnore()
        {
            return Ignore;
        }

        public Boolean IsResellerTask { get; set; }

        public FileCertInfo FileCertInfoObject { get; set; }
    }
}
