using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common;
using Intel.EVLEVIA.UtilsLib.Logging;
using Intel.EVLEVIA.UtilsLib.Settings;
using Intel.EVLEVIA.Common.Utils;
using Intel.EVLEVIA.Common.PlatformXml;
using Intel.EVLEVIA.Common.Loggers;
using Intel.EVLEVIA.Common.TDefines;


namespace NotifierApplication
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
    }
}
