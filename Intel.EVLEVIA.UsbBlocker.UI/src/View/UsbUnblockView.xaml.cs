/*
 * Code-behind for the window a colleague's conversation opens on this computer (an unblock or an
 * authentication request). Each window opened while others are open is moved down and to the
 * right, so that none hides another.
 */
using System.ComponentModel;
using System.Windows;

namespace Intel.EVLEVIA.UsbBlocker.UI.View
{
    [DesignTimeVisible(false)]
    internal partial class UsbUnblockView : Window
    {
        private const double WindowOffset = 30;

        public UsbUnblockView(int openedWindows)
        {
            InitializeComponent();
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = (SystemParameters.WorkArea.Width - Width) / 2 + openedWindows * WindowOffset;
            Top = SystemParameters.WorkArea.Height / 4 + openedWindows * WindowOffset;
        }
    }
}
