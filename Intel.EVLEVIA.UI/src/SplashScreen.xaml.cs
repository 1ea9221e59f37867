/*
 * Keeps process-wide state for a shield icon and defines a splash window. ShieldSource holds the
 * icon image and a visibility flag in static fields. Each setter stores its value and then raises
 * the static PropertyChanged event with the property's name, so listeners must subscribe before
 * either property is set. UpdateShieldSource uses whether the login service is configured to
 * decide whether the icon should exist. The SplashScreen window only loads its XAML.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Intel.EVLEVIA.Utils;
using Intel.EVLEVIA.Common.UI;
using Intel.EVLEVIA.Common;

namespace Intel.EVLEVIA.UI
{
    internal static class ShieldSource
    {
        private static bool _shieldVisible = false;
        public static bool ShieldVisible
        {
            get { return _shieldVisible; }
            set
            {
                _shieldVisible = value;
                PropertyChanged("ShieldVisible");
            }
        }
        /// <summary>
        /// Changes state only on a transition. With no icon and an unconfigured service, it creates
        /// the small stock shield icon and shows it. With an icon and a configured service, it
        /// hides the icon and drops it. In the other two cases nothing is set and no event is
        /// raised.
        /// </summary>
        public static void UpdateShieldSource()
        {
            bool isConfigured = Common.UI.LoginService.CheckServiceConfigured();
            if (null == ShieldImgSource)
            {
                if (!isConfigured)
                {
                    ShieldImgSource = WindowsUtils.CreateSystemIcon(WindowsUtils.SHSTOCKICONID.SIID_SHIELD, WindowsUtils.SHGSI.ICON | WindowsUtils.SHGSI.SMALLICON);
                    ShieldVisible = true;
                }
            }
            else
            {
                if (isConfigured)
                {
                    ShieldVisible = false;
                    ShieldImgSource = null;
                }
            }
        }

        private static BitmapSource _shieldSource;
        public static BitmapSource ShieldImgSource
        {
            get { return _shieldSource; }
            set 
            { 
                _shieldSource = value;
                PropertyChanged("ShieldImgSource");
            }
        }

        public delegate void PropertychangeNotifier(string propertyName);
        public static event PropertychangeNotifier PropertyChanged;

    }

    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public SplashScreen()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Load()
        {
        }

    }
}
