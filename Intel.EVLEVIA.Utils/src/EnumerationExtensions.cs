/*
 * Bit-flag helpers for enumerations: one tests whether every bit of a value is set in an enum, and
 * the other clears those bits and casts the result back to the value's type.
 */
using System;

namespace Intel.EVLEVIA.Utils
{
    public static class EnumerationExtensions
    {
        public static bool Has<T>(this Enum targetVal, T checkVal)
        {
            try
            {
                // Unboxing to int succeeds only for ints or int-backed enums. Any other type
                // throws here and is reported as false.
                int intTargetVal = (int)(object)targetVal;
                int intCheckVal = (int)(object)checkVal;
                // True only when every bit of checkVal is set. For example, 0b0110 against 0b0100
                // gives true, and against 0b0101 gives false. A zero checkVal always gives true.
                return (intTargetVal & intCheckVal) == intCheckVal;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Removes the specified value from the source value</summary>
        /// <typeparam name="T">Type of the enumeration</typeparam>
        /// <param name="type">Source value of the enumeration</param>
        /// <param name="value">Value to be removed from the source value</param>
        /// <returns>The source value with the specified value removed</returns>
        public static T Remove<T>(this Enum type, T value)
        {
            try
            {
                // Clears value's bits from type, so 0b0111 without 0b0010 gives 0b0101. The int is
                // then unboxed back to T, which must be int or int-backed. Any cast failure is
                // rethrown as an ArgumentException.
                return (T)(object)((int)(object)type & ~(int)(object)value);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(string.Format("Could not remove value from enumerated type '{0}'.", typeof(T).Name), ex);
            }
        }
    }
}
