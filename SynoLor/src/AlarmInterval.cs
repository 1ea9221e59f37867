/*
 * Holds a repeat interval as days, hours and minutes with no range checks of its own;
 * AlarmClockSettings.Valid applies them.
 */
namespace SynoLor
{
    public class AlarmInterval
    {
        private int m_Days;
        private int m_Hours;
        private int m_Minutes;

        public AlarmInterval(int days, int hours, int minutes)
        {
            Days = days;
            Hours = hours;
            Minutes = minutes;
        }

        public int Days { get { return m_Days; } set { m_Days = value; } }
        public int Hours { get { return m_Hours; } set { m_Hours = value; } }
        public int Minutes { get { return m_Minutes; } set { m_Minutes = value; } }

        public override string ToString()
        {
            // Builds the manageability library's interval from the same three values, so the text
            // matches the library's format.
            Intel.Manageability.AlarmClock.AlarmInterval underlyingInterval = new Intel.Manageability.AlarmClock.AlarmInterval(Days, Hours, Minutes);
            return underlyingInterval.ToString();
        }
    }
}
