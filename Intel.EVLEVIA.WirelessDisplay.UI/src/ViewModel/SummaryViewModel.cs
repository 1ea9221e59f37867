/*
 * Builds the summary panel view model for the wireless display applet: it copies the title and
 * description from the imported ApplicationModel, picks an executable path and exposes a command
 * that launches it. The path is chosen once in the constructor, and each run of SetupCommand hands
 * that path, an empty argument string and the _trustedSubjectCN list to
 * CommandLauncher.CheckSignatureThenLaunch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Input;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common.UI.Extentions;
using Intel.EVLEVIA.Common.UI.Properties;
using Intel.EVLEVIA.Common.UI.ViewModels;
using Intel.EVLEVIA.Security.Authenticode;
using Intel.EVLEVIA.Utils;

namespace Intel.EVLEVIA.WirelessDisplay.UI.ViewModel
{
  [Export]
  internal class SummaryViewModel : StatusViewModelBase<WirelessStatusViewModel>
  {
    private readonly string _launchCommand;

    [ImportingConstructor]
    public SummaryViewModel(ApplicationModel application)
    {
      // With a null application, the title, description and _launchCommand are all left unset.
      if (application != null)
      {
        SummaryTitleText = application.ApplicationName;
        SummaryText = application.ShortDescription;
        // The Win64 resource path is preferred whenever a file exists there on the drive returned
        // by GetcurrentWininstalledDrive; otherwise the Win32 path is used without checking that
        // it exists.
        FileInfo IntelWidiWidgetProcess = new FileInfo(WindowsUtils.GetcurrentWininstalledDrive() + Resources.Win64_IntelWiDiWidget_exe);
        if (IntelWidiWidgetProcess.Exists)
        {
          _launchCommand = WindowsUtils.GetcurrentWininstalledDrive() + Resources.Win64_IntelWiDiWidget_exe;
        }
        else
        {
          _launchCommand = WindowsUtils.GetcurrentWininstalledDrive() + Resources.Win32_IntelWiDiWidget_exe;
        }
      }
      SetupEditSettingsText = Resources.SummaryViewModel_SummaryViewModel_Launch;
      // _trustedSubjectCN is static, so these entries go into one shared list on every
      // construction.
      _trustedSubjectCN.Add(Authenticode.IntelWidiCertificateSubjectCNv3);
      _trustedSubjectCN.Add(Authenticode.IntelWidiCertificateSubjectCNv4);
      _trustedSubjectCN.Add(Authenticode.IntelWidiCertificateSubjectCNv6);
    }

    [Import]
    public override WirelessStatusViewModel TasksViewModel
    {
      get { return base.TasksViewModel; }
      set { base.TasksViewModel = value; }
    }

    /// <summary>
    /// Do not display Application name and description
    /// </summary>
    public override bool ShowApplicationSummary
    {
      get { return false; }
    }

    /// <summary>
    /// Launch WiDi after checking its signature.
    /// </summary>
    public override ICommand SetupCommand
    {
      get
      {
        return new RelayCommand(param => LaunchWiDi());
      }
    }

    private void LaunchWiDi()
    {
      CommandLauncher.CheckSignatureThenLaunch(_launchCommand, string.Empty, _trustedSubjectCN);
    }
    private static List<String> _trustedSubjectCN = new List<string>();
  }
}
