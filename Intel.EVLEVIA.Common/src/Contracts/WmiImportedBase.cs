using System;
using System.ComponentModel.Composition;
using System.Security;
using Intel.EVLEVIA.IsvSdk.Common;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.Common.Contracts
{
    /// <summary>
    /// Base of the WMI classes of the service pieces. WMI creates these classes itself, so their
    /// dependencies can't be handed in: the first use of Imports, Logger or ServiceManager has
    /// MefWmiAdapter fill one instance of this class from the host's container, and every WMI class
    /// with the same imports type shares it.
    /// The SafeRun methods are the way into the service for every WMI method: they check the
    /// caller's access, run the task and turn an exception into the status the WMI method returns.
    /// </summary>
    /// <typeparam name="T">The class that gathers the imports of the WMI class.</typeparam>
    public class WmiImportedBase<T> where T : class
    {
        private static readonly object SyncRoot = new object();
        private static WmiImportedBase<T> _imported;

        [Import]
        private T _imports;

        [Import]
        private ILogger _logger;

        [Import]
        private IServiceAccess _serviceManager;

        #region Imports

        protected static T Imports
        {
            get { return Imported._imports; }
        }

        protected static ILogger Logger
        {
            get { return Imported._logger; }
        }

        protected static IServiceAccess ServiceManager
        {
            get { return Imported._serviceManager; }
        }

        private static WmiImportedBase<T> Imported
        {
            get
            {
                if (_imported == null)
                {
                    lock (SyncRoot)
                    {
                        if (_imported == null)
                        {
                            var imported = new WmiImportedBase<T>();
                            MefWmiAdapter.SatisfyImportsOnce(imported);
                            _imported = imported;
                        }
                    }
                }
                return _imported;
            }
        }

        #endregion

        #region Safe run

        /// <summary>
        /// Runs the task once the service is ready and the caller has the access asked for.
        /// </summary>
        /// <returns>0, or the status of the exception that stopped the task.</returns>
        protected static int SafeRunWmiTask(Action task, SecureString password = null, bool passwordProtected = false,
                                            bool serviceConfigured = false, bool isAdmin = false)
        {
            try
            {
                ValidateAccess(password, passwordProtected, serviceConfigured, isAdmin);
                task();
                return (int)Status.Success;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return ex.ToIntCommunicationLayerStatus();
            }
        }

        /// <summary>
        /// Same as SafeRunWmiTask(Action, ...), for a task that returns its own status: once the
        /// task has run, its status is the one the WMI method returns.
        /// </summary>
        protected static int SafeRunWmiTask(Func<int> task, SecureString password = null, bool passwordProtected = false,
                                            bool serviceConfigured = false, bool isAdmin = false)
        {
            var status = (int)Status.Success;
            var result = SafeRunWmiTask(() => { status = task(); }, password, passwordProtected, serviceConfigured, isAdmin);
            return result == (int)Status.Success ? status : result;
        }

        /// <summary>
        /// Same as SafeRunWmiTask(Action, ...), for a task with a result; on failure the result is
        /// the default of its type.
        /// </summary>
        protected static int SafeRunWmiTask<TResult>(Func<TResult> task, out TResult result, SecureString password = null,
                                                     bool passwordProtected = false, bool serviceConfigured = false, bool isAdmin = false)
        {
            result = default(TResult);
            try
            {
                ValidateAccess(password, passwordProtected, serviceConfigured, isAdmin);
                result = task();
                return (int)Status.Success;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return ex.ToIntCommunicationLayerStatus();
            }
        }

        /// <summary>
        /// Runs a task that anyone may call at any time, also before the service is ready.
        /// </summary>
        protected static int SafeRunWmiTaskNoAuthRequired<TResult>(Func<TResult> task, out TResult result)
        {
            result = default(TResult);
            try
            {
                result = task();
                return (int)Status.Success;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return ex.ToIntCommunicationLayerStatus();
            }
        }

        /// <summary>
        /// Runs a task of the ISV SDK once the service is ready; the task checks the ISV's own
        /// access. The status is one that the SDK's proxy turns back into its exceptions.
        /// </summary>
        protected static int IsvSafeRunWmiTask(Action task)
        {
            try
            {
                ServiceManager.ValidateServiceReady();
                task();
                return (int)IsvStatus.Success;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return ToIsvStatus(ex);
            }
        }

        protected static int IsvSafeRunWmiTask<TResult>(Func<TResult> task, out TResult result)
        {
            var taskResult = default(TResult);
            var status = IsvSafeRunWmiTask(() => { taskResult = task(); });
            result = taskResult;
            return status;
        }

        private static void ValidateAccess(SecureString password, bool passwordProtected, bool serviceConfigured, bool isAdmin)
        {
            ServiceManager.ValidateServiceReady();
            ServiceManager.ValidateAccess(password, passwordProtected, isAdmin, serviceConfigured);
        }

        private static int ToIsvStatus(Exception ex)
        {
            if (ex is ServiceNotReadyException)
            {
                // The proxy knows this code as "service not running".
                return (int)Status.ServiceNotReady;
            }
            if (ex is UnauthorizedAccessException)
            {
                return (int)IsvStatus.UnauthorizedAccess;
            }
            if (ex is ServiceNotConfiguredException)
            {
                return (int)IsvStatus.EvleviaNotConfigured;
            }
            if (ex is AppDoesntExistException)
            {
                return (int)IsvStatus.AppDoesntExistException;
            }
            if (ex is ApplicationAlreadyExistException)
            {
                return (int)IsvStatus.AppAlreadyExistException;
            }
            if (ex is ArgumentException)
            {
                return (int)IsvStatus.NullOrEmptyApplicationRegistrationInfo;
            }
            if (ex is InvalidOperationException)
            {
                return (int)IsvStatus.InvalidOperation;
            }
            return (int)IsvStatus.Fail;
        }

        private static void LogError(Exception ex)
        {
            // An exception from filling the imports has no logger to go to.
            if (_imported != null && _imported._logger != null)
            {
                _imported._logger.Error(ex);
            }
        }

        #endregion
    }
}
