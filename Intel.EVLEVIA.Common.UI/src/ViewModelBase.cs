/*
 * Base of the view models: raises property changes for the bindings and answers the views' field
 * validation through IDataErrorInfo. Derived classes give the error of a bound property in the
 * indexer; no error shows until InvalidateFields switches validation on, and setting
 * NeedToValidateFields back to false hides the errors again. It also holds what every screen
 * shares: the product name, the UI scale, the messages shown for failed service calls and an
 * application's status as the service reports it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Intel.EVLEVIA.Common.Configuration;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using AppStatus = Intel.EVLEVIA.Common.Contracts.ApplicationStatus;

namespace Intel.EVLEVIA.Common.UI
{
    public class ViewModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Static Members

        private static double _uiScale = 1;

        /// <summary>
        /// Scale of the windows' content; ScalingWindow applies it when a window loads.
        /// </summary>
        public static double UIScale
        {
            get { return _uiScale; }
            set { _uiScale = value; }
        }

        /// <summary>
        /// Message shown for a service status, formatted with the product name.
        /// </summary>
        public static readonly IDictionary<Status, MessagesId> MapStatusToMessage = new Dictionary<Status, MessagesId>
        {
            { Status.PasswordLock, MessagesId.MessagePasswordLock },
            { Status.PasswordLockReboot, MessagesId.MessagePasswordLockReboot },
            { Status.PasswordLastTry, MessagesId.PasswordLastTry },
            { Status.SecurityAnswerLock, MessagesId.MessageSecurityAnswerLock },
            { Status.SecurityAnswerReboot, MessagesId.MessageSecurityAnswerReboot },
            { Status.FwInIntegration, MessagesId.FwInIntegrationError },
            { Status.FwIntegrationIncompatible, MessagesId.FwIntegrationIncompatibleError },
            { Status.ServiceNotConfigured, MessagesId.ServiceNotConfiguredError },
            { Status.AdminControlMode, MessagesId.OperationNotAllowedInProvMode },
            { Status.NoFreeDiskSpace, MessagesId.NoFreeDiskSpaceForConfigurationMenu },
            { Status.Unauthorized, MessagesId.PermissionDenied }
        };

        #endregion

        #region Properties

        public string ProductName
        {
            get { return GlobalApplicationInfo.ProductName; }
        }

        /// <summary>
        /// While false the indexer reports no errors, so a page shows none until it is validated.
        /// </summary>
        public bool NeedToValidateFields { get; set; }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells the bindings that every property changed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IDataErrorInfo

        /// <summary>
        /// The error of a bound property, or null when it is valid.
        /// </summary>
        public virtual string this[string columnName]
        {
            get { return null; }
        }

        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// Switches validation on and makes the views read every property's error again.
        /// </summary>
        public void InvalidateFields()
        {
            NeedToValidateFields = true;
            NotifyPropertyChanged(string.Empty);
        }

        #endregion

        #region Application Status

        /// <summary>
        /// The status the service reports for the application; non-critical when it has none.
        /// </summary>
        protected AppStatus GetApplicationSeverity(Guid applicationId)
        {
            var state = new ServiceManager.Common.ServiceManager().ApplicationsState().FirstOrDefault(app => app.ApplicationId == applicationId);
            return state == null ? AppStatus.NonCritial : SeverityToStatusConverter(state.ApplicationSeverityLevel);
        }

        protected static AppStatus SeverityToStatusConverter(SeverityLevel severityLevel)
        {
            return ModelHelper.SeverityToStatusConverter(severityLevel);
        }

        #endregion
    }
}
