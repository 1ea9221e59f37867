using System.Collections.Generic;

namespace Intel.EVLEVIA.UI.ViewModels
{
    class AlertsComparer : IEqualityComparer<AlertTaskViewModel>
    {
        #region Implementation of IEqualityComparer<in AlertTaskViewModel>

        public bool Equals(AlertTaskViewModel x, AlertTaskViewModel y)
        {
            //Check whether the compared objects reference the same data.
            if (ReferenceEquals(x, y)) return true;

            //Check whether any of the compared objects is null.
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
                return false;
            return x.Message.Equals(y.Message);
        }

        public int GetHashCode(AlertTaskViewModel obj)
        {
            return null != obj.Message ? obj.Message.GetHashCode() : 0;
        }

        #endregion
    }
}
