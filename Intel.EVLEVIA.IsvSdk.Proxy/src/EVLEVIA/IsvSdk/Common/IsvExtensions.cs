/*
 * Turns an IsvStatus code from the service into an exception, or returns quietly on Success. The
 * caller's version decides which exception type some statuses produce. A version that fails to
 * parse becomes Version 0.0, which sorts below every threshold, so such callers get the older
 * exception types. The string overload and the validity checks both lead into the Version
 * overload's switch.
 */
using System;
using Intel.EVLEVIA.IsvSdk.Common;

namespace Intel.EVLEVIA.IsvSdk.Common
{
    public static class IsvExtensions
    {
        public static void ThrowOnError(this IsvStatus status, string version)
        {   
            ThrowOnError(status, IsValidVersion(version) ? new Version(version) : new Version());
        }

        public static bool IsValidVersion(this string version)
        {
            try
            { 
                new Version(version);
                return true;
            }
            catch (Exception)
            {
                return false;
            }            
        }
        
        public static bool IsValidVersion(this Version version)
        {
            return version != null;
        }

        public static void ThrowOnError(this IsvStatus status, Version version)
        {
            // A null Version is replaced with 0.0, so the version-dependent cases below compare
            // against a real value and pick the older exception types.
            if(!IsValidVersion(version))
            {
                version = new Version();
            }

            if (status == IsvStatus.Success)
                return;

            // This raw code has no case in the switch, so it is tested first and mapped to
            // ServiceIsNotRunningException.
            if ((int)status == -2146893806)
                throw new ServiceIsNotRunningException(IsvResources.Service_not_running_exception);

            switch (status)
            {
                case IsvStatus.Fail:
                    throw new Exception(IsvResources.Operation_failed_exception);
                case IsvStatus.UserAborted:
                    throw new UserDeclinedException(IsvResources.User_declined_exception);
                case IsvStatus.NotAValidGuid:
                    throw new ArgumentException(status.ToString());
                case IsvStatus.InvalidOperation:
                    throw new InvalidOperationException(status.ToString());
                case IsvStatus.UnauthorizedAccess:
                    throw new UnauthorizedAccessException(status.ToString());
                case IsvStatus.InvalidEvleviaPassword:
                    throw new UnauthorizedAccessException(IsvResources.Invalid_EVLEVIA_password_exception);
                case IsvStatus.NullOrEmptyApplicationRegistrationInfo:
                    throw new ArgumentException(status.ToString());
                case IsvStatus.IsvNotAuthenticated:
                    throw new System.Security.Authentication.AuthenticationException();
                case IsvStatus.EvleviaNotConfigured:
                    throw new UnconfiguredException(IsvResources.EVLEVIA_not_configured_exception);
                case IsvStatus.NullOrEmptyapplicationId:
                    throw new ArgumentException();
                case IsvStatus.AppAlreadyExistException:
                    if (version < new Version("2.1.0.4"))
                    {
                        throw new InvalidOperationException(@"Another application with the same LaunchCommand was already registered");
                    }
                    throw new AppAlreadyExistsException(@"Another application with the same LaunchCommand was already registered");
                case IsvStatus.AppDoesntExistException:
                    if (version < new Version("2.1.0.3"))
                    {
                        throw new UnauthorizedAccessException(status.ToString());
                    }
                    throw new AppDoesntExistException();
                // Any status without a case ends here, including integer values outside the enum.
                default:
                    throw new ArgumentOutOfRangeException("status");

            }
        }
    }
}
