/*
 * Reports the current UTC time as whole seconds since 1970-01-01 and turns time-synchronization
 * status codes into readable messages. Both helpers are static and keep no state.
 */
using System;
using HLAPI.General;
using Intel.Manageability.ErrorCodes;
using Intel.Manageability.Exceptions;
using Intel.Manageability.Core;
namespace HLAPI.Implementation
{
    internal class TimeSynchCommonImpl
    {

        public static uint GetTm()
        {
            // The epoch has no DateTime kind, and subtraction ignores kind, so the span is
            // measured from midnight 1970-01-01 to the current UTC time.
            DateTime baseDt = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime dt = DateTime.UtcNow; 
            TimeSpan ts = dt - baseDt;
            // Floor drops the fractional part, so 1.9 seconds after the epoch gives 1.
            // Convert.ToUInt32 throws OverflowException once the count passes uint.MaxValue.
            UInt32 timeInSeconds = Convert.ToUInt32(Math.Floor(ts.TotalSeconds));

            return timeInSeconds;
        }

        /// <summary>
        /// Convert a Time Synchronization Error Code into a string representing the error
        /// </summary>
        public static string ErrorCode(uint ReturnValue)
        {
            string Result = string.Empty;

            TIME_STATUS ErrCode = (TIME_STATUS)ReturnValue;
            switch (ReturnValue)
            {
                case ((uint)TIME_STATUS.TIME_STATUS_ERROR):
                    Result = "An internal error occurred in the Intel AMT device during this operation.";
                    break;
                case ((uint)TIME_STATUS.TIME_STATUS_INVALID_PARAMETER):
                    Result = "Specified parameter is invalid (return when Ta0>Ta3 or if any of the time values fall outside the valid TimeType range).";
                    break;
                case ((uint)TIME_STATUS.TIME_STATUS_NVRAM_WRITE_TOO_FREQUENT):
                    Result = "The operation failed because the flash wear-out protection mechanism prevented a write to an NVRAM sector.";
                    break;
                // Any code other than the three listed falls through, and the caller receives an
                // empty string.
                default:
                    break;
            }

            return Result;
        }
    }
}
