/*
 * Where an installer custom action reports to: its progress messages and its errors, which the
 * installer shows in message boxes and the console host prints.
 */
namespace CustomAction
{
    public interface IMesssages
    {
        void LogMessage(string mesage);

        void ErrorMessageBox(string errorMessage);
    }
}
