namespace Intel.EVLEVIA.Common.Unsafe
{
    /// <summary>
    /// Password strength levels from weak to strong
    /// </summary>
    public enum PasswordStrengths : int
    {
        /// <summary>
        /// Values must stay 0 to 6 in this order, because the strength scale index is cast to this
        /// enum directly.
        /// </summary>
        Weak = 0,
        WeakMedium = 1,
        MediumWeak = 2,
        Medium = 3,
        MediumStrong = 4,
        StrongMedium = 5,
        Strong = 6,
    }
}
