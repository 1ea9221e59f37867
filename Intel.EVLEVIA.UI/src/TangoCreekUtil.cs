/*
 * Tells the update agent that the user accepted the licence agreement; 0 means the event was
 * sent. The update agent is not part of this product's source (see UpdateUtils), so the event is
 * never sent and the answer is UpdateServiceNotInstalled; MainViewModel keeps it pending and tries
 * again on its next start.
 */
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.UI
{
    internal class TangoCreekUtil : TangoCreekBaseClass
    {
        public static int EulaAcceptanceEvent()
        {
            return (int)CommandStatus.UpdateServiceNotInstalled;
        }
    }
}
