/*
 * The view model of the progress dialog that runs a lengthy operation; the dialog shows the
 * product name while the operation runs, so the base view model is all it needs.
 */
namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class ProgressBarDialogViewModel : ViewModelBase
    {
    }
}
