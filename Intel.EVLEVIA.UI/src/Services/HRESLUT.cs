/*
 * The results of ITrayDeskband.IsDeskBandShown that HybridPopFilterationService tells apart; any
 * other value is an error, which it reports.
 */
namespace Intel.EVLEVIA.UI.Services
{
    internal enum HRESLUT
    {
        S_OK = 0,
        S_FALSE = 1
    }
}
