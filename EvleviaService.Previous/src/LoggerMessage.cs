// <summary>
// Writes custom action messages to the console.
// </summary>
namespace EvleviaService
{
    using System;

    /// <summary>
    /// Defines the <see cref="LoggerMessage" />
    /// </summary>
    public class LoggerMessage : CustomAction.IMesssages
    {
        /// <summary>
        /// The LogMessage
        /// </summary>
        /// <param name="mesage">The mesage<see cref="string"/></param>
        public void LogMessage(string mesage)
        {
            // Writes each progress message from the custom-action helpers as one console line.
            Console.WriteLine(mesage);
        }

        /// <summary>
        /// The ErrorMessageBox
        /// </summary>
        /// <param name="errorMessage">The errorMessage<see cref="string"/></param>
        public void ErrorMessageBox(string errorMessage)
        {
            // Errors that would go to a message box are printed as plain console lines instead, so
            // console runs never block on a dialog.
            Console.WriteLine(errorMessage);
        }
    }
}
