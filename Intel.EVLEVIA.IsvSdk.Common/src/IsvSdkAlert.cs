/*
 * Carries one alert as a plain bag of values: each public property reads and writes its own
 * private field with no checks, conversions or links between them, so a receiver sees exactly what
 * the sender set. Nothing here keeps NeedRepair, RepairAction and the two severity levels
 * consistent, so whoever fills one must set the related ones too. A new instance has a
 * DateTime.MinValue timestamp, an empty Guid, null strings, a zero event ID and false flags, so
 * Ignore starts false and the alert would be shown.
 */
using System;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    /// <summary>
    /// IsvSdkAlert is the object that IsvSdk and ISV addin use to communicate to ISV application. It should be mapped
    /// 1:1 with MessageContainer that ISV application sends to SDK. 
    /// </summary>
	public class IsvSdkAlert
	{
		#region Fields

		/// <summary>
		/// Stays DateTime.MinValue until set, and the DateTime Kind is stored as given, so a local
		/// time and a UTC time are not told apart here.
		/// </summary>
		private DateTime _timestamp;
        private Guid _applicationId;
		private string _applicationName;
	    /// <summary>
	    /// Numeric event code, kept separate from the free-text sub ID in _eventSubId; the two are
	    /// never combined or checked against each other.
	    /// </summary>
	    private int _eventId;
		private string _eventSubId;
	    private bool _ignore;
		private string _eventTitle;
	    private string _message;
	    /// <summary>
	    /// The event severity and the application severity are stored independently: setting one
	    /// never changes the other, and both start at the enum value zero until a caller sets them.
	    /// </summary>
	    private MessageSeverityLevel _eventSeverityLevel;
	    private MessageSeverityLevel _applicationSeverityLevel;
		/// <summary>
		/// Stored whatever the severity is; this class never checks it against either severity
		/// level.
		/// </summary>
		private bool _needRepair;
	    /// <summary>
	    /// Free-form identifier; null or empty strings are accepted unchanged.
	    /// </summary>
	    private string _repairAction;

        #endregion

        #region Properties

        /// <summary>
        /// Time stamp of an event.
        /// </summary>
        public DateTime Timestamp
        {
            get { return _timestamp; }
            set { _timestamp = value; }
        }

        /// <summary>
        /// Unique ID associated with the application.
        /// </summary>
        public Guid ApplicationId
        {
            get { return _applicationId; }
            set { _applicationId = value; }
        }

        /// <summary>
        /// Application name. Will be displayed as the origin of the alert.
        /// </summary>
        public string ApplicationName
        {
            get { return _applicationName; }
            set { _applicationName = value; }
        }

        /// <summary>
        /// Event ID. The value of this property is copied from the object received from the ISV service.
        /// That means that when IsvSdk alert arrives from the service, eventID need to be set to the same 
        /// number as the one received from service that it is a reply to.
        /// For example if IsvSdk Addin is sending a message to service that application settings were
        /// changed it would send eventID SW_SETTINGS_CHANGED. When the service replies with a request to 
        /// apply these changes it will send EventID SW_APPLY_SETTINGS_CHANGED.
        /// </summary>
        public int EventId
        {
            get { return _eventId; }
            set { _eventId = value; }
        }

        /// <summary>
        /// Event sub ID.
        /// </summary>
        public string EventSubId
        {
            get { return _eventSubId; }
            set { _eventSubId = value; }
        }

        /// <summary>
        /// True if alert should be ignored by the Isv application. False if
        /// it should be displayed.
        /// </summary>
        public bool Ignore
        {
            get { return _ignore; }
            set { _ignore = value; }
        }

        /// <summary>        
        /// Title of an event.
        /// </summary>
        public string EventTitle
        {
            get { return _eventTitle; }
            set { _eventTitle = value; }
        }

        /// <summary>        
        /// Message of the event.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// How critical is a particular event
        /// </summary>
        public MessageSeverityLevel EventSeverityLevel
        {
            get{ return _eventSeverityLevel; }
            set { _eventSeverityLevel = value; }
        }

        /// <summary>
        /// How critical is the event associated with the this alert 
        /// Note that this is the property that needs to be set to NeedFix or Critical
        /// if any event processor wansts ALERT_BAR or CRITICAL_AlERT to appear
        /// the for the ISV addin
        /// </summary>
        public MessageSeverityLevel ApplicationSeverityLevel
        {
            get { return _applicationSeverityLevel; }
            set { _applicationSeverityLevel = value; }
        }

        /// <summary>
        /// True if advised alert needs to be repaired, false if not.  IsvSdk will read
        /// this value only when SeverityLevel is Critical
        /// </summary>
        public bool NeedRepair
        {
            get { return _needRepair; }
            set { _needRepair = value; }
        }

        /// <summary>
        /// Value should contain string ID that "corresponds" to repair action that needs to be taken.
        /// </summary>
        public string RepairAction
        {
            get { return _repairAction; }
            set { _repairAction = value; }
        }
		#endregion
	}
}
