/*
 * Converts exceptions into integer codes of the Status enumeration, and converts a Status back
 * into an exception. Both converters first look up the exception's exact runtime type in Map. For
 * EVLEVIAException instances they then inspect the subtype and EventId, and otherwise fall back to
 * FW_CommunicationFail_Exception. ThrowOnError reverses part of this, so a
 * ProvisioningModeException passed through ToIntCommunicationLayerStatus becomes
 * FW_CommunicationFail_NotAdmin and is thrown again as ProvisioningModeException.
 */
using System;
using System.Collections.Generic;
using Intel.EVLEVIA.ServiceManager.Common;

namespace Intel.EVLEVIA.Utils
{
    public static class CommunicationLayerStatusExtensions
    {
        public static int ToIntCommunicationLayerStatus(this Exception ex)
        {
            Status status;
            // Map is keyed by exact runtime type, so a derived type that is not listed misses here
            // and falls through to the checks below. ex must not be null, because GetType on a
            // null reference throws NullReferenceException.
            if (Map.TryGetValue(ex.GetType(), out status))
            {
                return (int)status;
            }

            var exception = ex as EVLEVIAException;
            if (exception != null)
            {
                // Unlike the Map lookup, these type tests also match derived types, but only for
                // exceptions that are also EVLEVIAException instances. Their order decides the
                // result when more than one test matches.
                if (exception is ServiceNotReadyException)
                {
                    return (int) Status.FW_CommunicationFail_ServiceNotReady;
                }
                if (exception is ServiceNotConfiguredException)
                {
                    return (int) Status.FW_CommunicationFail_ServiceNotConfigured;
                }
                if (exception is FwException)
                {
                    return (int) Status.FW_CommunicationFail_Exception;
                }
                if (exception is ProvisioningModeException)
                {
                    return (int)Status.FW_CommunicationFail_NotAdmin;
                }
                // An EVLEVIAException with an unlisted EventId yields
                // FW_CommunicationFail_SystemError, not the generic fallback. Two different event
                // ids both give FW_CommunicationFail_FwIntegrationIncompatible.
                switch (exception.EventId)
                {
                    case MessagesId.MessagePasswordLock:
                        return (int)Status.FW_CommunicationFail_BIOSPasswordLocked;
                    case MessagesId.MessagePasswordLockReboot:
                        return (int)Status.FW_CommunicationFail_BIOSPasswordLockReboot;
                    case MessagesId.MessageSecurityAnswerLock:
                        return (int)Status.FW_CommunicationFail_BIOSSecurityAnswerLocked;
                    case MessagesId.MessageSecurityAnswerReboot:
                        return (int)Status.FW_CommunicationFail_BIOSSecurityAnswerReboot;
                    case MessagesId.FwInIntegrationError:
                        return (int)Status.FW_CommunicationFail_FwInIntegration;
                    case MessagesId.FwIntegrationIncompatibleError:
                        return (int)Status.FW_CommunicationFail_FwIntegrationIncompatible;
                    case MessagesId.InteropIntegrationIncompatible:
                        return (int)Status.FW_CommunicationFail_FwIntegrationIncompatible;
                    default:
                        return (int) Status.FW_CommunicationFail_SystemError;
                }
            }
            
            // Reached only for exceptions that are neither an exact Map key nor an
            // EVLEVIAException.
            return (int) Status.FW_CommunicationFail_Exception;
        }

        /// <summary>
        /// Each entry matches one exact type, which is why ArgumentNullException and
        /// ArgumentOutOfRangeException sit beside ArgumentException. For example, an
        /// ArgumentNullException hits its own key and yields
        /// TLK_CommunicationFail_BadParameter_Exception.
        /// </summary>
        private static readonly Dictionary<Type, Status> Map = new Dictionary<Type, Status>
        {
            {typeof (UnauthorizedAccessException), Status.FW_CommunicationFail_AccessDenied},
            {typeof (ServiceNotConfiguredException), Status.FW_CommunicationFail_ServiceNotConfigured},
            {typeof (ArgumentOutOfRangeException), Status.TLK_CommunicationFail_BadParameter_Exception},
            {typeof (ArgumentException), Status.TLK_CommunicationFail_BadParameter_Exception},
            {typeof (ArgumentNullException), Status.TLK_CommunicationFail_BadParameter_Exception},
            {typeof (InvalidOperationException), Status.FW_CommunicationFail_ServiceNotConfigured},
            {typeof (SuspendNotSupportedException), Status.TLK_CommunicationFail_UnknownState},
            {typeof (PlatformNotSupportedException), Status.FW_CommunicationFail_CommandNotSupported},
            {typeof (ServiceNotReadyException), Status.FW_CommunicationFail_ServiceNotReady},
        };

        /// <summary>
        /// Logs the exception first when a logger is given, then converts it. It checks no
        /// EVLEVIAException subtypes and only two event ids, so a ProvisioningModeException yields
        /// FW_CommunicationFail_Exception here unless its EventId is one of those two.
        /// </summary>
        public static int ToCommunicationLayerStatus(this Exception ex, ILogger logger)
        {
            if (logger != null)
            {
                logger.Error(ex);
            }

            Status status;
            if (Map.TryGetValue(ex.GetType(), out status))
            {
                return (int)status;
            }

            var exception = ex as EVLEVIAException;
            if (exception != null)
            {
                switch (exception.EventId)
                {
                    case MessagesId.MessagePasswordLock:
                        return (int)Status.FW_CommunicationFail_BIOSPasswordLocked;
                    case MessagesId.MessagePasswordLockReboot:
                        return (int)Status.FW_CommunicationFail_BIOSPasswordLockReboot;
                }
            }
            
            return (int)Status.FW_CommunicationFail_Exception;
        }

        /// <summary>
        /// Success returns without throwing. Two statuses map to their own exception types, and any
        /// other status is wrapped in a CommunicationLayerException that carries the value.
        /// </summary>
        public static void ThrowOnError(this Status status)
        {
            if (status == Status.Success)
            {
                return;
            }

            if (status == Status.FW_CommunicationFail_NotAdmin)
            {
                throw new ProvisioningModeException();
            }

            if (status == Status.FW_CommunicationFail_ServiceNotReady)
            {
                throw new ServiceNotReadyException();
            }

            throw new CommunicationLayerException(status);
        }
    }
}
