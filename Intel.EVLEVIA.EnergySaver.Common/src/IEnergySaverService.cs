namespace Intel.EVLEVIA.EnergySaver.Common
{
    /// <summary>
    /// The Energy Saver configuration as the UI reads and writes it (exported through MEF).
    /// </summary>
    public interface IEnergySaverService
    {
        EnergySaverConfiguration Load();
        EnergySaverConfiguration LoadDefaults();
        void Save(EnergySaverConfiguration configuration);
    }
}
