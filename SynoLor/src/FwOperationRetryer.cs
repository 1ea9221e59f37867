/*
 * Runs a firmware operation again and again until it returns a status that retrying cannot change
 * or the attempt budget runs out, sleeping between attempts. Exceptions are logged and treated as
 * InternalError, which is retried.
 */
using Intel.EVLEVIA.Utils;
using System;
using System.Threading;

namespace SynoLor
{
    public class FwOperationRetryer
    {
        public static Status RetryIfFail(string operationName, Func<Status> fwOperation, TimeSpan timeToWait, int numOfRetires, ILogger logger)
        {
            Status status;
            // i counts the attempts left, so the logged attempt number numOfRetires - i + 1 goes
            // 1/3, 2/3, 3/3 when numOfRetires is 3.
            var i = numOfRetires;
            while (true)
            {
                try
                {
                    status = fwOperation();
                }
                catch (Exception ex)
                {
                    if (logger != null) logger.Error(ex);
                    status = Status.InternalError;
                }

                if (logger != null) logger.Log(LoggingLevel.Debug, "{0} {1}/{2}: {3}", operationName, numOfRetires - i + 1, numOfRetires, status);
                // numOfRetires is the total number of attempts: with 3, the third failure brings i
                // to 0 and stops the loop. A count of zero or less still runs the operation once.
                if (!StatusRequiresRetry(status) || --i <= 0) break;

                Thread.Sleep(timeToWait);
            }

            return status;
        }

        /// <summary>
        /// These statuses are final, since a retry would give the same answer. Any other status is
        /// retried, including InternalError, UnknownError and every code not listed here.
        /// </summary>
        static bool StatusRequiresRetry(Status status)
        {
            switch (status)
            {
                case Status.Success:
                case Status.Expired:
                case Status.InputDataNotExistInFw:
                case Status.MachineDoesNotSupportEvlevia:
                case Status.MaxLimitReached:
                case Status.MeiDllBadFormat:
                case Status.MeiDllFunctionNotFound:
                case Status.MeiDllFwReturnMalformedData:
                case Status.MeiDllInvalidParameter:
                case Status.MeiDllNotFound:
                case Status.UnAuthorizedEvleviaFwUser:
                case Status.UnAuthorizedSystemUser:
                case Status.WsManFeatureNotSupportedByTheFw:
                case Status.WsManInvalidInput:
                    return false;
                default:
                    return true;
            }
        }
    }
}
