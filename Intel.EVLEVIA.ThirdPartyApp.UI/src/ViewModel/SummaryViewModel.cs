/*
 * The summary of a partner's application: its name, description, description image and link, and
 * a launch button that starts the application's command with its arguments.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Contracts;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.ThirdPartyApp.UI.ViewModel
{
    public class SummaryViewModel : StatusViewModelBase<object>
    {
        /// <summary>
        /// The main program hands every summary its settings; starting the application needs none
        /// of them.
        /// </summary>
        public SummaryViewModel(ApplicationModel application, IApplicationSettings applicationSettings)
        {
            Application = application;
            SummaryTitleText = application.ApplicationName;
            SummaryText = application.Description;
            SetupEditSettingsText = Resources.SummaryViewModel_SummaryViewModel_Launch;
            ShowSetupButton = true;
        }

        public ApplicationModel Application { get; private set; }

        /// <summary>
        /// The application has no tasks: the tile shows its description.
        /// </summary>
        public override bool ShowApplicationSummary
        {
            get { return true; }
        }

        /// <summary>
        /// Starts the application.
        /// </summary>
        public override ICommand SetupCommand
        {
            get { return new RelayCommand(param => Start(Application.LaunchCommand, Application.LaunchCommandArguments)); }
        }

        /// <summary>
        /// Opens the application's link.
        /// </summary>
        public ICommand DescriptionLinkCommand
        {
            get { return new RelayCommand(param => Start(Application.DescriptionLinkUri.AbsoluteUri, null), param => Application.DescriptionLinkUri != null); }
        }

        private static void Start(string fileName, string arguments)
        {
            try
            {
                Process.Start(new ProcessStartInfo(fileName, arguments ?? string.Empty));
            }
            catch (Exception ex)
            {
                EvleviaLogger.Instance.Error(ex);
            }
        }
    }
}
