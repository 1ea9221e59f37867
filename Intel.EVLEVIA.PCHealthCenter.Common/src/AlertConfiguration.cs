/*
 * Flag enums naming alert categories and the ways an alert can be delivered.
 */
using System;

namespace Intel.EVLEVIA.PCHealthCenter.Common
{
    [Flags]
    public enum AlertType
    {
        /// <summary>
        /// Zero sets no bits, so HasFlag(All) is true for any AlertType value.
        /// </summary>
        All = 0, 
        Critical = 1, 
        Information = 2
    }

    [Flags]
    enum AlertMethod
    {
        QuiteNotification = 0x00,
        VisualNotification = 0x01, 
        Email = 0x02
    }
}
