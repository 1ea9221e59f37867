/*
 * Corner reminder that the suite is not set up yet. The constructor docks the window at the
 * bottom-right of the primary screen. On closing, the window copies the never-remind choice from
 * its details view model into the shared all-users settings and saves them.
 */
using System.Windows;
using System.Windows.Forms;
using Intel.EVLEVIA.Common.UI.Controls;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.UI.Views
{
    /// <summary>
    /// Interaction logic for UnConfiguredPopUpView.xaml.
    /// </summary>
    internal partial class UnConfiguredPopUpView : ScalingWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnConfiguredPopUpView" /> class.
        /// </summary>
        public UnConfiguredPopUpView()
        {
            this.InitializeComponent();
            // This runs after InitializeComponent so that Width and Height hold their markup
            // values. WorkArea excludes the taskbar, so a 1920x1040 area and a 300x150 window
            // give Left 1620 and Top 890.
            Rect workingArea = SystemParameters.WorkArea;
            Left = workingArea.Right - Width;
            Top = workingArea.Bottom - Height;
        }
        
        /// <summary>
        /// Hande the closing of the window.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The cast expects an UnConfiguredPopUpViewModel as DataContext. With no details view
            // model there is no choice to store, so the window closes without saving.
            UnConfiguredPopUpDetailsViewModel popUp = ((UnConfiguredPopUpViewModel)DataContext).DetailsViewModel;
            if (popUp == null)
            {
                return;
            }

            // Save errors are logged and swallowed, and e.Cancel is never set, so a settings
            // failure never stops the close.
            try
            {
                AllUsersGuiData.Instance.NeverRemindEvleviaUnconfigured = popUp.NeverRemindMe;
                AllUsersGuiData.Instance.Save();
            }
            catch (System.Exception ex)
            {
                Utils.EvleviaLogger.Instance.Error(ex);
            }
        }
    }
}
