/*
 * Tracks one application's status by querying the service manager for each application's severity
 * and by applying alerts pushed through a message watcher. The constructor starts the watcher on
 * the application's Guid. Each matching alert writes a converted status straight into the shared
 * application model. The query methods read the service manager's state list and convert severity
 * the same way, defaulting to non-critical. Dispose releases the watcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using AppStatus = Intel.EVLEVIA.Common.Contracts.ApplicationStatus;
using SlevelEnum = Intel.EVLEVIA.ServiceManager.Common.SeverityLevel;
namespace Intel.EVLEVIA.Common.UI
{
   public class ModelHelper : IDisposable
   {
       private readonly MessageEventWatcherImpl _watcher;
       private ServiceManager.Common.ServiceManager _serviceManager;
       private ApplicationModelBase _applicationModel;
       public ModelHelper(ApplicationModelBase application)
       {
           _serviceManager = new ServiceManager.Common.ServiceManager();
           _applicationModel = application;

           // The watcher is started inside the constructor, so HandleAlert can run as soon as the
           // constructor returns.
           _watcher = new MessageEventWatcherImpl( application.Guid.ToString());
           _watcher.EventArrived += HandleAlert;
           _watcher.Start();
       }
       
       private void HandleAlert(EvleviaMessage alert)
       {
           // Alerts for other applications are ignored, and the model's status stays unchanged.
           if (alert.ApplicationId == _applicationModel.Guid)
           {
               _applicationModel.Status = SeverityToStatusConverter(alert.ApplicationSeverityLevel);

           }
       }

       public AppStatus GetApplicationSeverity()
       {
           AppStatus status = AppStatus.NonCritial;
           IEnumerable<ServiceManager.Common.ServiceManager.ApplicationState> state = _serviceManager.ApplicationsState();
           // Only the first state entry with this Guid is used; if none exists, the non-critical
           // default is returned.
           ServiceManager.Common.ServiceManager.ApplicationState application = state.FirstOrDefault(app => app.ApplicationId == _applicationModel.Guid);
           if (application != null)
           {
               status = SeverityToStatusConverter(application.ApplicationSeverityLevel);
           }
           return status;
       }

       /// <summary>
       /// Notification maps to Critical, Warning maps to Warning, and every other level falls to
       /// NonCritial. For example, a Warning severity gives Warning.
       /// </summary>
       public static AppStatus SeverityToStatusConverter(SlevelEnum severityLevel)
       {
           AppStatus status=AppStatus.NonCritial;
           switch (severityLevel)
           {
               case SlevelEnum.Notification:
               {
                   status = AppStatus.Critical;
                   break;
               }
                case SlevelEnum.Warning:
               {
                   status = AppStatus.Warning;
                   break;
               }
               default:
               {
                   status = AppStatus.NonCritial;
                   break;
               }
           }
           return status;
       }

       public AppStatus GetApplicationStatus(Guid guid)
       {
            AppStatus status = AppStatus.NonCritial;
            IEnumerable<ServiceManager.Common.ServiceManager.ApplicationState> state = _serviceManager.ApplicationsState();
            // The loop scans every entry without stopping, so if several entries share the Guid,
            // the last one decides the status.
            foreach (ServiceManager.Common.ServiceManager.ApplicationState appState in state)
            { 
            if (appState.ApplicationId == guid)
            {
               status = SeverityToStatusConverter(appState.ApplicationSeverityLevel);

            }
            }
            return status;
       }
       #region IDisposable Members

       protected virtual void Dispose(bool disposing)
       {
           // The flag makes repeated calls do nothing, and the finally block sets it even if
           // disposing the watcher throws.
           if (!_isDisposed)
           {
               try
               {
                   if (disposing)
                   {
                       // The watcher is disposed only on an explicit Dispose call, never from the
                       // finalizer.
                       _watcher.Dispose();
                   }
               }
               finally
               {
                   _isDisposed = true;
               }
           }
       }
       private bool _isDisposed;

       /// <summary>
       /// Destructor in case user did not call Dispose.
       /// </summary>
       ~ModelHelper()
       {
           this.Dispose(false);
       }

       #region IDisposable Members

       /// <summary>
       /// Disposes the alert watcher.
       /// </summary>
       public void Dispose()
       {
           this.Dispose(true);
           GC.SuppressFinalize(this);
       }

       #endregion
       #endregion

   }
}
