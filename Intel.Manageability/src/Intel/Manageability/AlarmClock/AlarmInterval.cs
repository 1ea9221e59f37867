namespace Intel.Manageability.AlarmClock
{
    /// <summary>
    /// Repeat interval of an alarm in days, hours and minutes.
    /// </summary>
    public class AlarmInterval
    {
        public AlarmInterval(int days, int hours, int minutes)
        {
            Days = days;
            Hours = hours;
            Minutes = minutes;
        }

        public int Days { get; private set; }

        public int Hours { get; private set; }

        public int Minutes { get; private set; }

        /// <summary>
        /// The interval as an xs:duration, for example P1DT2H30M.
        /// </summary>
        public override string ToString()
        {
            return "P" + Days + "DT" + Hours + "H" + Minutes + "M";
        }
    }
}
