/*
 * The kinds of message MessageBoxView shows; the kind picks the icon, and the system message box
 * it falls back to.
 */
namespace Intel.EVLEVIA.Common.UI.Controls
{
    public enum MessageBoxType
    {
        Information,
        Confirmation,
        Warning,
        Error,
        Ok,
        OkCancel,
        YesNo
    }
}
