/*
 * MEF-exported startup component of the wizard: composing it creates the shell window and makes
 * it the application's main window, which the wizard program shows once its own parts are
 * composed (it starts the bootstrapper with ShowMainWindowsOnStart false); Run shows it at once.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Intel.EVLEVIA.Common.Contracts;
using Intel.EVLEVIA.UI.ConfigurationWizard.Views.Shell;
using Intel.EVLEVIA.UI.Services;

namespace Intel.EVLEVIA.UI.ConfigurationWizard.Internal
{
    /// <summary>
    /// Class representing the runnable wizard.
    /// </summary>
    [Export(Name, typeof(RunableApp))]
    public class RunableApp : IRunable
    {
        /// <summary>
        /// Contract name of the export, the name the bootstrapper asks for.
        /// </summary>
        private const string Name = "RunableApp";

        private readonly ShellView _shellView;

        [ImportingConstructor]
        public RunableApp(ShellView shellView)
        {
            _shellView = shellView;
            ThemeService.ApplyDefaultTheme(_shellView);
            Application.Current.MainWindow = _shellView;
        }

        public void Run()
        {
            _shellView.Show();
        }
    }
}
