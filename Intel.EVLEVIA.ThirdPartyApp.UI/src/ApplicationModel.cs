/*
 * A partner's application in the main window's carousel: the main program fills it from what the
 * application registered with the service (name, description, images, link and launch command).
 */
using Intel.EVLEVIA.Common.Contracts;

namespace Intel.EVLEVIA.ThirdPartyApp.UI
{
    public class ApplicationModel : ApplicationModelBase
    {
        public ApplicationModel()
        {
            // A partner's application reports no state of its own, so it leaves the overall status
            // alone.
            Status = ApplicationStatus.Neutral;
        }
    }
}
