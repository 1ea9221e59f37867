/*
 * Code-behind for the window the main program opens for a blocked USB device, with the device's
 * unblock view model as its data context. It only loads its XAML.
 */
using System.Windows;

namespace Intel.EVLEVIA.UsbBlocker.UI.View
{
    public partial class UsbLocalUnblockWindow : Window
    {
        public UsbLocalUnblockWindow()
        {
            InitializeComponent();
        }
    }
}
