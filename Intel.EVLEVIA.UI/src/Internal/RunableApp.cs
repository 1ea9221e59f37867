/*
 * MEF-exported startup component: Run takes the composed main window, applies the default theme,
 * tells App that initialization has ended, registers for incoming CCF conversations, then makes the
 * window the application's main window and shows it, in that order.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.ServiceManager.Common;
using Intel.EVLEVIA.UI.Services;
using Intel.EVLEVIA.UI.ViewModels;
using Intel.EVLEVIA.UI.Views;
using System.Windows.Interop;

namespace Intel.EVLEVIA.UI.Internal
{
    /// <summary>
    /// Class representing the runnable application. 
    /// </summary>
    [Export(Name, typeof(RunableApp))]
    class RunableApp : IRunable
    {
        /// <summary>
        /// Contract name of the export, so importers can ask for this part by name.
        /// </summary>
        private const string Name = "RunableApp";

        /// <summary>
        /// Filled in by MEF composition; Run does nothing while it is null.
        /// </summary>
        [Import]
        private MainWindow MainApplicationWindow { get; set; }

        public void Run()
        {
            if (MainApplicationWindow != null)
            {
                // apply the default theme first
                ThemeService.ApplyDefaultTheme(MainApplicationWindow);

                App.ApplicationInitializationEnded();

                // Incoming CCF conversations open the USB unblock windows.
                CcfOperationsMng.RegisterToNewEvleviaCcfConversation((associate, conversation) => MainViewModel.LaunchEvleviaConversation(conversation));

                // Setting this before Show makes the window Application.Current.MainWindow from
                // the moment it first appears.
                System.Windows.Application.Current.MainWindow = MainApplicationWindow;
                MainApplicationWindow.Show(); 
            }
        }
    }
}
