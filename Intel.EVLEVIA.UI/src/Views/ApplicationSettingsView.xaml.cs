/*
 * Code-behind for the resizable application settings window; it lets the import/export view
 * model's leaving message cancel a close and gives the ResizableWindow base its sizing values.
 */
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.UI.ViewModels;
using System.ComponentModel;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UI.Views
{
    [DesignTimeVisible(false)]
    public partial class ApplicationSettingsView : ResizableWindow
    {
        public ApplicationSettingsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no view model or details view model the flag stays true and the window closes;
        /// otherwise only a true answer from ShowLeavingWindowMessage reaches base.OnClosing, and
        /// anything else cancels the close.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            var viewModel = DataContext as ApplicationSettingsViewModel;
            bool inProgressMessageBoxResult = true;
            if (viewModel != null && viewModel.DetailsViewModel != null)
            {
                inProgressMessageBoxResult = viewModel.DetailsViewModel.ImportExportSettingsViewModel.ShowLeavingWindowMessage();
            }

            if (inProgressMessageBoxResult)
            {
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
            }
        }

        protected override double ClientAspect
        {
            // 826 / 591 gives an aspect ratio of about 1.40.
            get { return 826.0 / 591.0; }
        }

        protected override double NativeWidth
        {
            get { return 840; }
        }
    }
}
