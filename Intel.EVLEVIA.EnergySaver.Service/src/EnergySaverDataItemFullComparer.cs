/*
 * Decides whether two schedule entries count as the same. Unselected entries on the same day match
 * whatever their times. Selected entries must also agree on wake and sleep minutes. Hashing by day
 * alone fits this, since any equal pair shares a day.
 */
using System.Collections.Generic;
using Intel.EVLEVIA.EnergySaver.Common;

namespace Intel.EVLEVIA.EnergySaver.Service
{
    internal class EnergySaverDataItemFullComparer : IEqualityComparer<EnergySaverDataItem>
    {
        #region IEqualityComparer<EnergySaverDataItem> Members

        public bool Equals(EnergySaverDataItem x, EnergySaverDataItem y)
        {
            return (x != null && y != null && !x.IsSelected && !y.IsSelected && x.DayOfWeek.Equals(y.DayOfWeek))
                || x == y
                || (x != null && y != null && x.IsSelected.Equals(y.IsSelected) && x.DayOfWeek.Equals(y.DayOfWeek)
                && x.WakeTimeOfDayInMinutes.Equals(y.WakeTimeOfDayInMinutes) && x.SleepTimeOfDayInMinutes.Equals(y.SleepTimeOfDayInMinutes));
        }

        public int GetHashCode(EnergySaverDataItem obj)
        {
            return obj.DayOfWeek.GetHashCode();
        }

        #endregion
    }
}
