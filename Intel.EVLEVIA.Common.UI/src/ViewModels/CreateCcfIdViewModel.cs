/*
 * Offers to create the CCF identity that a manager computer needs: the collaboration runtime's
 * dashboard is where the user gets one.
 */
using System.Windows;
using System.Windows.Input;
using Intel.EVLEVIA.EvleviaCcf;

namespace Intel.EVLEVIA.Common.UI.ViewModels
{
    public class CreateCcfIdViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts the dashboard and closes the window.
        /// </summary>
        public ICommand CreateAnIdCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    EvleviaCcfCfg.RunCcfDashboard(false);
                    if (window != null)
                    {
                        window.Close();
                    }
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new RelayCommand<Window>(window =>
                {
                    if (window != null)
                    {
                        window.Close();
                    }
                });
            }
        }
    }
}
