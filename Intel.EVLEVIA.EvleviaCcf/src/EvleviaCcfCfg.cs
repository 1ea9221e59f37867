using System;
using System.Threading.Tasks;
using CcfRuntime;

namespace Intel.EVLEVIA.EvleviaCcf
{
  /// <summary>
  /// The collaboration runtime on this machine: whether it is installed, EVLEVIA's registration
  /// with it, and its dashboard, where the user gets a CCF identity.
  /// </summary>
  public static class EvleviaCcfCfg
  {
    /// <summary>
    /// The application under which EVLEVIA registers and opens its sessions.
    /// </summary>
    public const string ApplicationName = "EVLEVIA";

    public static bool IsCcfInstalled()
    {
      return CcfHost.IsInstalled;
    }

    public static bool RegisterEvleviaIntoCcf()
    {
      if (!IsCcfInstalled())
      {
        return false;
      }

      CcfHost.RegisterApplication(ApplicationName);
      return IsEvleviaRegistryToCcf();
    }

    public static bool IsEvleviaRegistryToCcf()
    {
      return IsCcfInstalled() && CcfHost.IsApplicationRegistered(ApplicationName);
    }

    /// <summary>
    /// Runs the runtime's dashboard; with waitForExit the call returns when the dashboard is done.
    /// </summary>
    public static void RunCcfDashboard(bool waitForExit)
    {
      Task dashboard = Task.Run(new Action(CcfHost.RunDashboard));
      if (waitForExit)
      {
        dashboard.Wait();
      }
    }
  }

}  // end EvleviaCcf namespace
