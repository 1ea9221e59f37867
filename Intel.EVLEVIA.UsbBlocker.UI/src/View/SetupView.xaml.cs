/*
 * Code-behind for the USB blocker's setup dialog, which the summary's setup command opens modally
 * with a setup view model as its data context. It only loads its XAML.
 */
using System.ComponentModel;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.UsbBlocker.UI.View
{
    [DesignTimeVisible(false)]
    internal partial class SetupView : ResizableWindow
    {
        public SetupView()
        {
            InitializeComponent();
        }
    }
}
