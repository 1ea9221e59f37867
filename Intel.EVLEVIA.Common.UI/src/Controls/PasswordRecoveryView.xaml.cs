/*
 * A password-recovery window, hidden from designer toolboxes, that hands fixed sizing values to
 * its ResizableWindow base class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Intel.EVLEVIA.Common.UI.Controls;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for PasswordRecoveryView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PasswordRecoveryView : ResizableWindow
    {
        public PasswordRecoveryView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Both sizing overrides return constants, so the window's starting width and shape are set
        /// here; the XAML declares no size.
        /// </summary>
        protected override double ClientAspect
        {
            get { return 1.6233183856502242; }
        }

        protected override double NativeWidth
        {
            get { return 730D; }
        }
    }
}
