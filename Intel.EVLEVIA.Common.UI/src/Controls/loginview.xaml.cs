/*
 * Sign-in window that only builds its XAML content and takes all other behaviour from
 * ScalingWindow; DesignTimeVisible(false) keeps it out of the designer toolbox.
 */
using System.ComponentModel;

namespace Intel.EVLEVIA.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class LoginView: ScalingWindow
    {
        public LoginView()
        {
            InitializeComponent();
        }
    }
}
