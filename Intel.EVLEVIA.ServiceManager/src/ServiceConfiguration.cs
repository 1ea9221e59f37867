using System;
using System.Security;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.Utils;
using Status = Intel.EVLEVIA.ServiceManager.Common.Status;

namespace Intel.EVLEVIA.ServiceManager
{
    /// <summary>
    /// The ServiceConfiguration class acts as a wrapper over various methods of the Service Manager.
    /// </summary>
    public sealed class ServiceConfiguration : IDisposable
    {
        private MessageEventWatcherImpl _messageEventWatcher;
        private static readonly Guid _serviceManagerId = Common.ServiceManager.ApplicationId;

        /// <summary>
        /// Delegate method to allow encapsulation of a handler.
        /// </summary>
        /// <param name="message">An instance of the EvleviaMessage class.</param>
        public delegate void MessageEventHandler(EvleviaMessage message);

        /// <summary>
        /// Gets the Service Manager ID.
        /// </summary>
        public static Guid ServiceManagerId
        {
            get { return _serviceManagerId; }
        }

        /// <summary>
        /// Configure the ServiceManager
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <param name="remediationQuestion">A remediation question.</param>
        /// <param name="remediationAnswer">An answer to the question.</param>
        /// <param name="isManager">A value indicating whether the machine is to be configured as manager.</param>
        /// <param name="forceFwReconfigure">forcing reconfiguration of  firewall rules for CSME applications</param>
        ///<param name="computerName">User computer name</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status ConfigureService(SecureString servicePassword, string remediationQuestion, SecureString remediationAnswer, bool isManager, bool forceFwReconfigure, string computerName)
        {
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                mgr.EnrollServiceFull(remediationAnswer, remediationQuestion, servicePassword, isManager, forceFwReconfigure, computerName);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Unconfigure the Service Manager.
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status UnconfigureService(SecureString servicePassword)
        {
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                mgr.UnconfigureService(servicePassword);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Verifies the service password.
        /// </summary>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <param name="isServicePasswordOk">A value indicating whether the servie password is valid or not.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status IsServicePasswordOK(SecureString servicePassword, out bool isServicePasswordOk)
        {
            isServicePasswordOk = false;

            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                isServicePasswordOk = mgr.IsServicePasswordOk(servicePassword);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Tests if the machine is an EVLEVIA machine.
        /// </summary>
        /// <param name="isEvleviaMachine">A value indicating whether or not the machine is an EVLEVIA machine.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status IsEvleviaMachine(out bool isEvleviaMachine)
        {
            isEvleviaMachine = false;
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                isEvleviaMachine = mgr.IsEvleviaMachine();
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }


            return Status.Success;
        }

        /// <summary>
        /// Tests if the machine is configured with the Service Manager.
        /// </summary>
        /// <param name="isServiceConfigured">A value indicating whether or not the Service Manager is configured.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status IsServiceConfigured(out bool isServiceConfigured)
        {
            isServiceConfigured = false;
            try
            {
                Intel.EVLEVIA.ServiceManager.Common.ServiceManager mgr = new Common.ServiceManager();
                isServiceConfigured = mgr.IsServiceConfigured();
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }


            return Status.Success;
        }

        /// <summary>
        /// Gets the remediation question that was configured.
        /// </summary>
        /// <param name="remediationQuestion">A string that points to a remediation question.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status GetRemediationQuestion(out string remediationQuestion)
        {
            remediationQuestion = String.Empty;
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                mgr.GetRemediationQuestion(out remediationQuestion);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Resets the service password.
        /// </summary>
        /// <param name="newServicePassword">The new service password.</param>
        /// <param name="remediationAnswer">A remediation answer.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status ResetServicePassword(SecureString newServicePassword, SecureString remediationAnswer)
        {
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                mgr.ResetServicePassword(newServicePassword, remediationAnswer);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Modifies the service password.
        /// </summary>
        /// <param name="currentServicePassword">Current service password.</param>
        /// <param name="newServicePassword">New service password.</param>
        /// <param name="isManager">Is the machine a manager.</param>
        ///<param name="computerName">User computer name</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status ChangeServicePassword(SecureString currentServicePassword, SecureString newServicePassword, bool isManager, string computerName)
        {
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                mgr.ChangeServicePassword(currentServicePassword, newServicePassword, isManager, computerName);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Resets the remediation information.
        /// </summary>
        /// <param name="remediationAnswer">A remediation answer.</param>
        /// <param name="remediationQuestion">The remediation question.</param>
        /// <param name="servicePassword">A password securely passed to the service.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status ResetRemediationInfo(SecureString remediationAnswer, string remediationQuestion, SecureString servicePassword)
        {
            try
            {
                Common.ServiceManager mgr = new Common.ServiceManager();
                mgr.ResetRemediationInfo(remediationAnswer, remediationQuestion, servicePassword);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Switches the service culture.
        /// </summary>
        /// <param name="languageTag">A culture string.</param>
        /// <returns>A value of Status enumeration.</returns>
        public static Status SwitchServiceCulture(string languageTag)
        {
            try
            {
                var mgr = new Common.ServiceManager();
                mgr.SwitchServiceCulture(languageTag);
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }
            return Status.Success;
        }

        /// <summary>
        /// Starts the MessageEventWatcher instance.
        /// </summary>
        /// <param name="handler">Method handler to be invoked when the event is triggered.</param>
        /// <returns>A value of Status enumeration.</returns>
        public Status StartMessageEventWatcher(MessageEventHandler handler)
        {
            try
            {
                Dispose();
                _messageEventWatcher = new MessageEventWatcherImpl();
                _messageEventWatcher.EventArrived += handler.Invoke; 
                _messageEventWatcher.Start();
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Starts the MessageEventWatcher instance.
        /// </summary>
        /// <param name="handler">Method handler to be invoked when the event is triggered.</param>
        /// <param name="applicationId">An application ID.</param>
        /// <returns>A value of Status enumeration.</returns>
        public Status StartMessageEventWatcher(MessageEventHandler handler, Guid applicationId)
        {
            try
            {
                Dispose();
                _messageEventWatcher = new MessageEventWatcherImpl(applicationId.ToString());
                _messageEventWatcher.EventArrived += handler.Invoke;
                _messageEventWatcher.Start();
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Stops the MessageEventWatcher instance.
        /// </summary>
        /// <returns>A value of Status enumeration.</returns>
        public Status StopMessageEventWatcher()
        {
            try
            {
                if (_messageEventWatcher != null)
                {
                    _messageEventWatcher.Stop();
                }
            }
            catch (CommunicationLayerException e)
            {
                return e.Status;
            }
            catch (Exception e)
            {
                return (Status)e.ToIntCommunicationLayerStatus();
            }

            return Status.Success;
        }

        /// <summary>
        /// Closes MessageEventWatcher instance to release all resources.
        /// </summary>
        public void Dispose()
        {
            if (_messageEventWatcher != null)
            {
                _messageEventWatcher.Stop();
                _messageEventWatcher.Dispose();
                _messageEventWatcher = null;
            }
        }
    }
}
