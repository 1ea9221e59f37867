/*
 * Defines the display and status contract for an application entry: names, descriptions, company,
 * category, a sort priority and rating, a store link, small and large bitmap images, and an
 * ApplicationStatus. Because it extends INotifyPropertyChanged, an implementer can raise change
 * events when settable members such as Status or LargeImage change.
 */
using System;
using System.ComponentModel;
using System.Windows.Media.Imaging;

namespace Intel.EVLEVIA.Common.Contracts
{
    public enum ApplicationStatus
    {
        /// <summary>
        /// Zero, so a status that is never assigned reads as DefaultNotSet.
        /// </summary>
        DefaultNotSet = 0,
        ErrorCritical,
        ErrorNonCritical,
        Success,
        OutOfSchedule,
        Neutral,
        Normal,
        Disabled,
        Inactive,
        Scanning,
        BaseConfiguration,

        // Names that callers of other versions use for the states above
        Critical = ErrorCritical,
        Warning = ErrorNonCritical,
        NonCritial = Normal
    }

    public interface IApplicationModel : INotifyPropertyChanged
    {
        string ApplicationName { get; set; }

        string CommandLineIdentifier { get; set; }

        string LongName { get; }

        string Company { get; }

        string ShortDescription { get; set; }

        string LongDescription { get; }

        string Category { get; }

        int SortPriority { get; }

        int Rating { get; }

        Uri StoreUrl { get; }

        BitmapImage SmallImage { get; }

        BitmapImage LargeImage { get; set; }

        ApplicationStatus Status { get; set; }
    }
}
