namespace Intel.EVLEVIA.Common
{
    public interface IUnconfigure
    {
        /// <summary>
        /// Configures this instance.
        /// </summary>
        void Configure();

        /// <summary>
        /// Unconfigures this instance.
        /// </summary>
        void Unconfigure();
    }
}
