/*
 * Describes one scheduled task: its name, command line, a string identifier, run frequency and the
 * signing details of the executable. Every property stores its value as given except
 * TaskFrequency, whose setter rejects undefined enum values. The constructor goes through that
 * setter, so every new instance starts as Daily.
 */
using System;
using System.Xml.Serialization;



namespace Intel.EVLEVIA.IsvSdk.Common
{        
    /// <summary>
    /// a xml serializable object defines the details of the scheduled task 
    /// </summary>
    public class IsvTaskData
    {
        private IsvTaskFrequency _taskFrequency;
        private string _name;
        private string _executionCommandPath;
        private string _executionCommandArguments;
        private string _guid;
        /// <summary>
        /// Marked XmlIgnore, so it is never written or read back: after an XML round trip it is
        /// false even if the sender set it true, while FileCertInfoObject.IsCompromised does
        /// travel.
        /// </summary>
        private bool _isCompromised;
        private ISVTaskCertificateInfo _fileCertInfoObject;
        
		#region Properties

        /// <summary>
        /// the name of the task as will appear in schduler UI
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// the full path of the executable file to run
        /// </summary>
        public string ExecutionCommandPath
        {
            get { return _executionCommandPath; }
            set { _executionCommandPath = value; }
        }

        /// <summary>
        /// the command line arguments to run the executable
        /// </summary>
        public string ExecutionCommandArguments
        {
            get { return _executionCommandArguments; }
            set { _executionCommandArguments = value; }
        }

        /// <summary>
        /// internal GUID to uniqely identify the task
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        /// <summary>
        /// True if file signed and compromised
        /// </summary>
        [XmlIgnore]
        public bool IsCompromised
        {
            get { return _isCompromised; }
            set { _isCompromised = value; }
        }
        /// <summary>
        /// certificate infomation of the software
        /// </summary>
        public ISVTaskCertificateInfo FileCertInfoObject
        {
            get { return _fileCertInfoObject; }
            set { _fileCertInfoObject = value; }
        }

        /// <summary>
        /// the frequency to run the task
        /// </summary>
        public IsvTaskFrequency TaskFrequency
        {
            get
            {
                return _taskFrequency;
            }

            set
            {
                // Enum.IsDefined accepts only declared member values, so a cast such as
                // (IsvTaskFrequency)99, or a combination of members that is not itself declared,
                // throws here and leaves the previous frequency in place.
                if (!Enum.IsDefined(typeof(IsvTaskFrequency), value))
                {
                    throw new ArgumentOutOfRangeException("IsvTaskFrequency");
                }

                this._taskFrequency = value;
            }
        }
		#endregion

        /// <summary>
        /// default constructor
        /// </summary>
        public IsvTaskData()
        {
            // Set through the property rather than the field, so the default passes the same
            // check. XML deserialization calls this constructor first, so a task whose XML has no
            // TaskFrequency element keeps Daily.
            this.TaskFrequency = IsvTaskFrequency.Daily;
        }
	}
}
