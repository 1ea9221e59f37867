/*
 * Holds the licence text for the terms dialog and provides an accept command that closes the given
 * window with a true dialog result.
 */
namespace Intel.EVLEVIA.UI.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Common.UI;

    /// <summary>
    /// TermsAndConditions Details model implementation
    /// </summary>
    class TermsAndConditionsDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// AcceptanceCommand
        /// </summary>
        public ICommand AcceptanceCommand
        {
            get
            {
                return new RelayCommand<Window>(
                    param =>
                    {
                        // A null window parameter makes the command do nothing.
                        if (param != null)
                        {
                            param.DialogResult = true;
                            param.Close();
                        }
                    });
            }
        }

        /// <summary>
        /// Eula
        /// </summary>
        public String Eula { get; set; }
    }
}
